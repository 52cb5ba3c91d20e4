/*
 * Stand-in for Unity's Animator and ParticleSystem. The Animator keeps its parameters, the
 * triggers set and the state last played. A state may have a clip (a length and its animation
 * events, function name and time), added by whoever builds the animator under the state's name; a
 * trigger of that name or Play of that state plays it, and the engine advances it each frame by
 * scaled time, sending each event's function to the GameObject once its time has passed. Nothing
 * is animated, there are no transitions, and GetCurrentAnimatorStateInfo has no length. The
 * ParticleSystem keeps its play state, settings and emitted count.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length => 0f;
    }

    public class Animator : Behaviour
    {
        private sealed class Clip
        {
            public string state;
            public float length;
            public (string function, float time)[] events;
        }

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private List<Clip> clips = new List<Clip>();
        private Clip playing;
        private float clipTime;

        /// <summary>The state last played (Play, CrossFade, or a trigger that has a clip).</summary>
        public string CurrentState { get; private set; }

        /// <summary>Gives a state (entered by Play or by a trigger of its name) a clip and its events.</summary>
        public void AddClip(string state, float length, params (string function, float time)[] events)
        {
            clips.Add(new Clip { state = state, length = length, events = events });
        }

        public void Play(string stateName)
        {
            Enter(stateName);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Enter(stateName);
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Enter(stateName);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (clips.Exists(c => c.state == name)) Enter(name);
        }

        private void Enter(string state)
        {
            CurrentState = state;
            playing = clips.Find(c => c.state == state);
            clipTime = 0;
        }

        /// <summary>Advances the playing clip by the frame's scaled time and sends the events passed.</summary>
        internal void Advance()
        {
            Clip clip = playing;
            if (clip == null) return;
            float from = clipTime;
            clipTime += Time.deltaTime;
            foreach (var e in clip.events)
            {
                if (e.time >= from && e.time < clipTime && playing == clip) gameObject.SendMessage(e.function, null);
            }
            if (clipTime > clip.length && playing == clip) playing = null;
        }

        /// <summary>A bool parameter as last set.</summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        /// <summary>Whether a trigger has been set.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public void StopPlayback()
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;

            public bool prewarm
            {
                get { return system.prewarmValue; }
                set { system.prewarmValue = value; }
            }
        }

        public struct EmissionModule
        {
        }

        internal bool prewarmValue;

        /// <summary>Whether Play was called last (not Stop).</summary>
        public bool isPlaying { get; private set; }

        /// <summary>How many particles Emit has made.</summary>
        public int particleCount { get; private set; }

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }
}
