using UnityEngine;

namespace DALTETEC.Core.FSM
{
    /// <summary>
    /// Component that holds an int state machine and runs its current state every frame.
    /// Subclasses add their states to fsmObject.
    /// </summary>
    public class FiniteStateMachine : MonoBehaviour
    {
        protected FSMObject fsmObject = new FSMObject();

        public int State
        {
            get { return fsmObject.State; }
            set { fsmObject.State = value; }
        }

        protected void Update()
        {
            fsmObject.Update();
        }
    }
}
