// Stand-in for the maker's shared framework, state and update part (Renrebex.Logic): the singleton base,
// the per-frame updater and the scene state machine, small and working.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Renrebex.Logic
{
    /// <summary>
    /// Behaviour that gets OnPreUpdate with the frame's delta time every frame it is awake and active.
    /// </summary>
    public class BucketUpdateBehaviour : MonoBehaviour
    {
        protected virtual void Awake() {}

        public virtual void OnPreUpdate(float deltaTime) {}

        private void Update()
        {
            OnPreUpdate(Time.deltaTime);
        }
    }

    /// <summary>
    /// Singleton component: Instance is the last one that woke.
    /// </summary>
    public class Manager<T> : BucketUpdateBehaviour where T : Manager<T>
    {
        public static T Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = (T)this;
        }
    }

    public class SceneStatePersistentData {}

    public class MessageEvent
    {
        public int EventId;
        public int IntData0;
        public object ObjectData1;

        public MessageEvent(int eventId, int intData0 = 0, object objectData1 = null)
        {
            EventId = eventId;
            IntData0 = intData0;
            ObjectData1 = objectData1;
        }
    }

    /// <summary>
    /// A state of the scene's state graph.
    /// </summary>
    public class SceneStateBehaviour : MonoBehaviour
    {
        protected internal virtual void OnStateEnter(Type previousStateType, object userData) {}

        protected internal virtual void OnStateExit(Type nextStateType) {}

        public virtual bool OnMessageEvent(MessageEvent msgEvent)
        {
            return false;
        }

        public virtual void OnPreUpdate(float deltaTime) {}
    }

    /// <summary>
    /// The scene's state graph, which the host registers: a (parameter, value) trigger enters the state
    /// registered for it on that state's layer, exiting the one active there; one registered to no state
    /// leaves that layer empty, as a dialog closing does. Every trigger is recorded.
    /// </summary>
    public class SceneStateManager : Manager<SceneStateManager>
    {
        public struct Trigger
        {
            public int Parameter;
            public int Value;
            public object Data;
        }

        private readonly Dictionary<KeyValuePair<int, int>, KeyValuePair<int, SceneStateBehaviour>> Graph = new Dictionary<KeyValuePair<int, int>, KeyValuePair<int, SceneStateBehaviour>>();
        private readonly SortedDictionary<int, SceneStateBehaviour> Active = new SortedDictionary<int, SceneStateBehaviour>();

        public readonly List<Trigger> Triggers = new List<Trigger>();

        public void Register(int parameter, int value, int layer, SceneStateBehaviour state)
        {
            Graph[new KeyValuePair<int, int>(parameter, value)] = new KeyValuePair<int, SceneStateBehaviour>(layer, state);
        }

        public void SetParameterIntTrigger(int parameter, int value)
        {
            SetParameterIntTrigger(parameter, value, null);
        }

        public void SetParameterIntTrigger(int parameter, int value, object data)
        {
            Triggers.Add(new Trigger { Parameter = parameter, Value = value, Data = data });
            if (!Graph.TryGetValue(new KeyValuePair<int, int>(parameter, value), out KeyValuePair<int, SceneStateBehaviour> target))
            {
                return;
            }
            Active.TryGetValue(target.Key, out SceneStateBehaviour previous);
            if (previous != null)
            {
                previous.OnStateExit(target.Value?.GetType());
            }
            if (target.Value == null)
            {
                Active.Remove(target.Key);
                return;
            }
            Active[target.Key] = target.Value;
            target.Value.OnStateEnter(previous == null ? null : previous.GetType(), data);
        }

        public SceneStateBehaviour GetActiveStateBehaviour(int layer)
        {
            Active.TryGetValue(layer, out SceneStateBehaviour state);
            return state;
        }

        /// <summary>
        /// Offers the event to the active states, top layer first, until one handles it.
        /// </summary>
        public bool SendMessageEvent(MessageEvent msgEvent)
        {
            return Active.Values.Reverse().ToArray().Any(state => state.OnMessageEvent(msgEvent));
        }

        public override void OnPreUpdate(float deltaTime)
        {
            base.OnPreUpdate(deltaTime);
            foreach (SceneStateBehaviour state in Active.Values.ToArray())
            {
                state.OnPreUpdate(deltaTime);
            }
        }
    }
}

namespace Renrebex.Logic.TutorialSM.Enum
{
    public enum TutorialTriggerTypeEnum
    {
        OnLevelRestart,
        OnAngelaBackgroundClicked,
        OnLevelClicked
    }
}
