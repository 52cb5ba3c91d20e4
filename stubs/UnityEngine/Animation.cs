/*
 * Stand-in for Unity's Animator, Animation and ParticleSystem. The Animator keeps its parameters
 * and the state last played (there are no clips, so no animation events fire); ParticleSystem
 * keeps its play state and settings.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        internal float lengthValue;

        public float length => lengthValue;
        public float normalizedTime => 1f;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>The state last played (Play, CrossFade).</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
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
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        /// <summary>Whether a trigger was set and not reset.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = CurrentState, lengthValue = 0f };
        }

        public void StopPlayback()
        {
        }

        public void Rebind()
        {
        }

        public void Update(float deltaTime)
        {
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public bool Play(string animation)
        {
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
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

            public bool loop
            {
                get { return system.loopValue; }
                set { system.loopValue = value; }
            }

            public float duration => 5f;
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        internal bool prewarmValue;
        internal bool loopValue = true;
        internal bool emissionEnabled = true;

        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public int particleCount { get; private set; }

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Clear()
        {
            particleCount = 0;
        }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }
}
