/*
 * Both sequence modes default to NoTransition, so nothing plays unless a subclass overrides them;
 * without a transition, OnStateExit calls OnExitTransitionStart and then OnExitTransitionEnd at
 * once.
 */
using System;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.States
{
    /// <summary>
    /// UI controller with a transition sequence: UiSequence plays its "Enter" part on entry and its
    /// "Exit" part on exit when the mode asks for a transition; OnExitTransitionEnd follows the exit.
    /// </summary>
    public class StateSequencerUiBehaviour : StateControllerUiBehaviour
    {
        [SerializeField]
        protected RavenSequence UiSequence;

        public virtual SequenceMode GetEnterSequenceMode(Type previousStateType)
        {
            return SequenceMode.NoTransition;
        }

        public virtual SequenceMode GetExitSequenceMode(Type nextStateType)
        {
            return SequenceMode.NoTransition;
        }

        public override void OnStateEnter(Type previousStateType, object userData)
        {
            base.OnStateEnter(previousStateType, userData);
            if (GetEnterSequenceMode(previousStateType) == SequenceMode.Transition)
            {
                UiSequence.Play("Enter");
            }
        }

        public override void OnStateExit(Type nextStateType)
        {
            base.OnStateExit(nextStateType);
            // This runs before either branch, so OnExitTransitionStart always comes before
            // OnExitTransitionEnd, whether the end comes at once or after the Exit sequence.
            OnExitTransitionStart(nextStateType);
            if (GetExitSequenceMode(nextStateType) == SequenceMode.Transition)
            {
                // Assigning, not adding, replaces any other end handler on UiSequence;
                // OnExitSequenceEnd clears it again so that the end of a later Enter play does not
                // call OnExitTransitionEnd.
                UiSequence.e_OnEndDelegate = OnExitSequenceEnd;
                UiSequence.Play("Exit");
            }
            else
            {
                OnExitTransitionEnd();
            }
        }

        private void OnExitSequenceEnd(RavenSequence sequence)
        {
            sequence.e_OnEndDelegate = null;
            OnExitTransitionEnd();
        }

        public virtual void OnExitTransitionStart(Type nextStateType) {}

        public virtual void OnExitTransitionEnd() {}
    }
}
