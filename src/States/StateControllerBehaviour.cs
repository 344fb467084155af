using System;
using Renrebex.Logic;
using UnityEngine;

namespace Renrebex.ColorSwitch.States
{
    /// <summary>
    /// A scene state with its UI controller: entering, exiting and each pre-update are passed on to the
    /// UI controller.
    /// </summary>
    public class StateControllerBehaviour<TUi, TData> : SceneStateBehaviour where TUi : StateControllerUiBehaviour where TData : SceneStatePersistentData, new()
    {
        [SerializeField]
        private TUi m_UiController;

        public TUi UiController
        {
            get
            {
                return m_UiController;
            }
        }

        protected override void OnStateEnter(Type previousStateType, object userData)
        {
            UiController.OnStateEnter(previousStateType, userData);
        }

        protected override void OnStateExit(Type nextStateType)
        {
            UiController.OnStateExit(nextStateType);
        }

        public override void OnPreUpdate(float deltaTime)
        {
            UiController.OnPreUpdate(deltaTime);
        }
    }
}
