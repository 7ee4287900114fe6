using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Core.FSM
{
    /// <summary>
    /// Finite state machine: each state has enter, execute and exit functions. Setting State runs
    /// the old state's exit and then the new state's enter, also when the state is the same one.
    /// Before the first state is set there is none, so no exit runs. The time passed to the
    /// functions is the time since the state was entered (0 on enter).
    /// </summary>
    public class Object<TSelf, TState> where TSelf : Object<TSelf, TState>
    {
        public delegate void Function(TSelf self, float time);

        private class StateFunctions
        {
            public Function enter;
            public Function exec;
            public Function exit;
        }

        private Dictionary<TState, StateFunctions> states = new Dictionary<TState, StateFunctions>();
        private TState state;
        private bool hasState = false;
        private float stateEnterTime;

        public TState State
        {
            get { return state; }
            set
            {
                if (hasState)
                {
                    states[state].exit((TSelf)this, Time.time - stateEnterTime);
                }

                state = value;
                hasState = true;
                stateEnterTime = Time.time;
                states[state].enter((TSelf)this, 0.0f);
            }
        }

        public void AddState(TState _state, Function enter, Function exec, Function exit)
        {
            StateFunctions functions = new StateFunctions();
            functions.enter = enter;
            functions.exec = exec;
            functions.exit = exit;
            states[_state] = functions;
        }

        public void Update()
        {
            if (hasState)
            {
                states[state].exec((TSelf)this, Time.time - stateEnterTime);
            }
        }
    }
}
