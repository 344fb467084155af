/*
 * Base of a state's UI controller: the state controller forwards enter, exit and pre-update here;
 * defaults do nothing.
 */
using System;
using UnityEngine;

namespace Renrebex.ColorSwitch.States
{
    public class StateControllerUiBehaviour : MonoBehaviour
    {
        public virtual void OnStateEnter(Type previousStateType, object userData) {}

        public virtual void OnStateExit(Type nextStateType) {}

        public virtual void OnPreUpdate(float deltaTime) {}
    }
}
