// Stand-in for the maker's shared framework outside the game (Renrebex.Event, .Text.Localization,
// .Audio, .Util): the event bus, the localized strings, sound events and small utilities, each small and
// working.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Renrebex.Event
{
    public class EventBus
    {
        private readonly Dictionary<int, List<Action<object>>> Listeners = new Dictionary<int, List<Action<object>>>();

        public void AddListener(int eventId, Action<object> listener)
        {
            if (!Listeners.TryGetValue(eventId, out List<Action<object>> list))
            {
                list = new List<Action<object>>();
                Listeners[eventId] = list;
            }
            list.Add(listener);
        }

        public void RemoveListener(int eventId, Action<object> listener)
        {
            if (Listeners.TryGetValue(eventId, out List<Action<object>> list))
            {
                list.Remove(listener);
            }
        }

        public int ListenerCount(int eventId)
        {
            return Listeners.TryGetValue(eventId, out List<Action<object>> list) ? list.Count : 0;
        }

        public void Raise(int eventId, object eventData = null)
        {
            if (Listeners.TryGetValue(eventId, out List<Action<object>> list))
            {
                foreach (Action<object> listener in list.ToArray())
                {
                    listener(eventData);
                }
            }
        }
    }
}

namespace Renrebex.Text.Localization
{
    /// <summary>
    /// The game's strings, read from Resources/Localization/strings.json; a missing key reads as itself.
    /// </summary>
    public static class L10n
    {
        private static Dictionary<string, string> Texts;

        public static string GetText(string key)
        {
            if (Texts == null)
            {
                TextAsset strings = Resources.Load<TextAsset>("Localization/strings");
                Texts = strings == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(strings.text);
            }
            return Texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}

namespace Renrebex.Audio
{
    /// <summary>
    /// A sound event; no sound is made, plays are counted.
    /// </summary>
    public class AudioEventObject : UnityEngine.Object
    {
        public int PlayCount { get; private set; }

        public void Play()
        {
            PlayCount++;
        }
    }
}

namespace Renrebex.Util
{
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message) {}
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                throw new AssertionException(string.Format(format, args));
            }
        }

        public static void NotNull(object obj, string name)
        {
            if (obj == null)
            {
                throw new AssertionException(name + " is null");
            }
        }
    }

    public static class FloatingPointUtils
    {
        public static bool AreAlmostEqual(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }

    public static class GameObjectUtils
    {
        /// <summary>
        /// A new instance of the prefab at the resource path, named name and not yet active.
        /// </summary>
        public static GameObject CreateFromResource(string path, string name)
        {
            GameObject instance = Resources.Load<GameObject>(path);
            instance.name = name;
            return instance;
        }
    }

    /// <summary>
    /// Runs posted actions on the next frame it is run.
    /// </summary>
    public class Executor
    {
        private readonly List<Action> Pending = new List<Action>();

        public void Post(Action action)
        {
            Pending.Add(action);
        }

        public void Run()
        {
            Action[] actions = Pending.ToArray();
            Pending.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }
    }

    /// <summary>
    /// Reference to an asset bundle entry; bundles are not loaded here, so it is a blank placeholder.
    /// </summary>
    public class AssetReference {}
}
