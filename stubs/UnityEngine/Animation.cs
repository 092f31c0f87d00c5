// Stand-in for Unity's animation types (Animator, AnimatorStateInfo, StateMachineBehaviour,
// AnimationCurve, Keyframe): called members only.
// There is no controller asset: Play(name) switches to the named state, whose normalizedTime
// then advances with the frames (state length 1 s unless stateLengths says otherwise). The
// StateMachineBehaviours in `behaviours` get Enter, Update and Exit for every state. Triggers are
// stored as bool parameters; with no transitions they stay set until reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public int shortNameHash
        {
            get { return m_Name != null ? Animator.StringToHash(m_Name) : 0; }
        }

    }

    /// <summary>Base of the state callbacks; they run for the state the Animator is in.</summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private string m_State;
        private float m_StateTime;

        public float speed = 1f;

        /// <summary>The state callbacks (stand-in only: a test adds them here).</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Length in seconds of each named state (stand-in only); 1 s when absent.</summary>
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();

        /// <summary>FNV-1a of the name: the same name always gives the same hash.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetTrigger(string name) { SetBool(name, true); }

        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(StringToHash(name), out value) && value;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }

        public void SetFloat(int id, float value) { m_Floats[id] = value; }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public float GetFloat(int id)
        {
            float value;
            return m_Floats.TryGetValue(id, out value) ? value : 0f;
        }

        /// <summary>
        /// Enters the named state from its start; the state already playing goes on where it is,
        /// as in Unity when no normalized time is given.
        /// </summary>
        public void Play(string stateName, int layer = -1)
        {
            if (m_State == stateName)
                return;
            if (m_State != null)
            {
                AnimatorStateInfo exitInfo = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
                    behaviour.OnStateExit(this, exitInfo, 0);
            }
            m_State = stateName;
            m_StateTime = 0f;
            AnimatorStateInfo enterInfo = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
                behaviour.OnStateEnter(this, enterInfo, 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (m_State != null)
            {
                float length = _Length(m_State);
                info.m_Name = m_State;
                info.length = length;
                info.normalizedTime = length > 0f ? m_StateTime / length : 0f;
            }
            return info;
        }

        /// <summary>There are no transitions, so there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        private float _Length(string stateName)
        {
            float length;
            return stateLengths.TryGetValue(stateName, out length) ? length : 1f;
        }

        private void Update()
        {
            if (m_State == null)
                return;
            m_StateTime += Time.deltaTime * speed;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
                behaviour.OnStateUpdate(this, info, 0);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Linear between keys, held at the first and last key outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; ++i)
            {
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
