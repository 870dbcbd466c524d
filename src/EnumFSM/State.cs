/*
 * Base for one state of an enum-driven machine. It records which enum value it stands for and
 * offers empty start, update and end hooks, plus a switch check that allows any target.
 */
using System;
using UnityEngine;

namespace EnumFSM
{
    public class State<T> where T : Enum
    {
        public T type;

        /// <summary>
        /// The member name of the enum value, for example for logging.
        /// </summary>
        public string name { get { return type.ToString(); } }

        //是否允许自己切换到type状态,可以传今天自己，要看业务需求
        public virtual bool CanSwitchTo(T type)
        {
            return true;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnEnd()
        {
        }
    }
}
