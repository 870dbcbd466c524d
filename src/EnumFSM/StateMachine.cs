/*
 * Runs the states of an enum-driven machine. States are registered under their enum value; a
 * change ends the current state and starts the new one, and Update forwards to the current
 * state. ChangeState asks the current state's CanSwitchTo first, ChangeStateForce does not.
 */
using System;
using System.Collections.Generic;

namespace EnumFSM
{
    public class StateMachine<TEnum> where TEnum : Enum
    {
        protected Dictionary<TEnum, State<TEnum>> states = new Dictionary<TEnum, State<TEnum>>();

        /// <summary>
        /// The running state, or null before the first change or when its value has no state.
        /// </summary>
        public State<TEnum> curState { get; private set; }

        public StateMachine()
        {
        }

        /// <summary>
        /// Registers the state under its type, replacing one registered under the same value.
        /// </summary>
        public void AddState(State<TEnum> state)
        {
            states[state.type] = state;
        }

        public bool ChangeState(TEnum state)
        {
            if (curState != null && !curState.CanSwitchTo(state))
            {
                return false;
            }
            ChangeStateForce(state);
            return true;
        }

        public void ChangeStateForce(TEnum state)
        {
            State<TEnum> next;
            states.TryGetValue(state, out next);

            if (curState != null)
            {
                curState.OnEnd();
            }
            curState = next;
            if (next != null)
            {
                next.OnStart();
            }
        }

        public void Update()
        {
            if (curState != null)
            {
                curState.OnUpdate();
            }
        }
    }
}
