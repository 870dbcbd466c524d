/*
 * Generic bases that tie the enum-keyed state machine and its states to a MonoBehaviour owner and
 * a shared context object. The machine stores the owner, lets a subclass build its states and
 * context, then forces the starting state. Each state's Init copies the context and its own enum
 * value, and caches the owner's transform and GameObject.
 */
using System;
using UnityEngine;
using EnumFSM;

namespace EnumFSM_Ex
{
    public class Context<T> where T : MonoBehaviour
    {
        //状态机使用方
        public T owner;
    }

    public class StateMachine<TEnum,TOwner, TContext> : StateMachine<TEnum>
        where TEnum : Enum
        where TOwner : MonoBehaviour
        where TContext : Context<TOwner>
    {
        //方便子类访问
        protected TOwner owner;
        public TContext ctx;

        /// <summary>
        /// InitStateAndContext is virtual and called from this constructor, so an override runs
        /// before the derived class's constructor body. Anything the override uses must already
        /// exist by then, and a ctx assigned there is in place before the first state change.
        /// </summary>
        public StateMachine(TOwner owner, TEnum startState)
        {
            this.owner = owner;
            InitStateAndContext();
            ChangeStateForce(startState);
        }

        protected virtual void InitStateAndContext()
        {
        }
    }

    public class State<TEnum,TOwner, TContext>:State<TEnum>
        where TEnum : Enum
        where TOwner : MonoBehaviour
        where TContext : Context<TOwner>
    {
        protected TContext ctx;
        protected TOwner owner;
        protected Transform transform;
        protected GameObject gameObject;

        /// <summary>
        /// ctx.owner must already be set, because transform and gameObject are read from it.
        /// Returns the state so creation and Init can be chained.
        /// </summary>
        public virtual State<TEnum> Init(TContext ctx,TEnum state)
        {
            this.ctx = ctx;
            this.type = state;
            owner = ctx.owner;
            transform = owner.transform;
            gameObject = owner.gameObject;
            return this;
        }
    }

}
