namespace DALTETEC.Core.FSM
{
    /// <summary>
    /// State machine with int states, as used by FiniteStateMachine.
    /// </summary>
    public class FSMObject : Object<FSMObject, int>
    {
    }
}
