/*
 * Runs the states of an enum-driven machine. A subclass registers its states under their enum
 * value; a forced change ends the current state and starts the new one.
 */
using System;
using System.Collections.Generic;

namespace EnumFSM
{
    public class StateMachine<TEnum> where TEnum : Enum
    {
        protected Dictionary<TEnum, State<TEnum>> states = new Dictionary<TEnum, State<TEnum>>();

        // The running state, or null before the first change or when its value has no state.
        protected State<TEnum> curState;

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
    }
}
