/*
 * Stand-in for Unity's Animator and ParticleSystem. The Animator keeps its parameters, the
 * triggers set and the state last played (there are no clips, so states have no length and no
 * animation events fire); the ParticleSystem keeps its play state, settings and emitted count.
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
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        /// <summary>The state last played (Play, CrossFade).</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            CurrentState = stateName;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);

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
