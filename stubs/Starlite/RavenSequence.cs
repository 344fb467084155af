// Stand-in for the Starlite Raven sequencer (Starlite.Raven): a sequence plays for Length seconds of
// engine time and then ends, calling e_OnEndDelegate. It animates nothing; it keeps the parameters,
// actors and the last label it was given so the host can read them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Starlite.Raven
{
    public class RavenSequence : MonoBehaviour
    {
        public Action<RavenSequence> e_OnEndDelegate;

        /// <summary>
        /// Seconds from Play to the end.
        /// </summary>
        public float Length = 0.5f;

        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public int PlayCount { get; private set; }
        public string LastLabel { get; private set; }

        private float EndTime;

        public bool Playing { get; private set; }

        public void Play()
        {
            Play(true, false);
        }

        public void Play(bool fromStart)
        {
            Play(fromStart, false);
        }

        /// <summary>
        /// With jumpToEnd, the sequence ends at once.
        /// </summary>
        public void Play(bool fromStart, bool jumpToEnd)
        {
            PlayCount++;
            Playing = true;
            EndTime = Time.time + Length;
            if (jumpToEnd)
            {
                End();
            }
        }

        public void Play(string label)
        {
            LastLabel = label;
            Play(true, false);
        }

        public void Stop()
        {
            Playing = false;
        }

        private void Update()
        {
            if (Playing && Time.time >= EndTime)
            {
                End();
            }
        }

        private void End()
        {
            Playing = false;
            e_OnEndDelegate?.Invoke(this);
        }

        public void SetBoolParameter(string name, bool value) { Parameters[name] = value; }
        public void SetIntParameter(string name, int value) { Parameters[name] = value; }
        public void SetFloatParameter(string name, float value) { Parameters[name] = value; }
        public void SetVectorParameter(string name, Vector4 value) { Parameters[name] = value; }
        public void SetActorParameter(string name, GameObject actor) { Parameters[name] = actor; }
        public void SetObjectParameter(string name, UnityEngine.Object value) { Parameters[name] = value; }
    }
}
