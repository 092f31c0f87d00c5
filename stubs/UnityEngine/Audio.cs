// Stand-in for Unity's audio: UnityEngine.Audio (AudioMixer, AudioMixerGroup,
// AudioMixerSnapshot) and UnityEngine's AudioSource, AudioClip and AudioListener: called members
// only. No sound is made: a source keeps its play state and position, advanced each frame by
// real (unscaled) time, so it stops by itself once its clip has played or is taken away.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>The snapshot last transitioned to (stand-in only, for tests to read).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; private set; }

        public AudioMixerSnapshot(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        /// <summary>The transition is immediate here; the mixer records the snapshot.</summary>
        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>Pauses every source but those with ignoreListenerPause.</summary>
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_Delay;
        private List<float> m_OneShotsLeft = new List<float>();

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerPause;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Position in the clip, in seconds.</summary>
        public float time;

        /// <summary>True from Play (a delay included) to the end of the clip, or while a one-shot plays.</summary>
        public bool isPlaying
        {
            get { return m_Playing || m_OneShotsLeft.Count > 0; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            time = 0f;
            m_Delay = delay;
            m_Playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                m_OneShotsLeft.Add(clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            time = 0f;
            m_OneShotsLeft.Clear();
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            if (AudioListener.pause && !ignoreListenerPause)
                return;
            float deltaTime = Time.unscaledDeltaTime;
            for (int i = m_OneShotsLeft.Count - 1; i >= 0; --i)
            {
                m_OneShotsLeft[i] -= deltaTime;
                if (m_OneShotsLeft[i] <= 0f)
                    m_OneShotsLeft.RemoveAt(i);
            }
            if (!m_Playing)
                return;
            if (m_Delay > 0f)
            {
                m_Delay -= deltaTime;
                if (m_Delay > 0f)
                    return;
                deltaTime = -m_Delay;
                m_Delay = 0f;
            }
            time += deltaTime;
            if (clip == null || time >= clip.length)
            {
                if (clip != null && loop && clip.length > 0f)
                    time %= clip.length;
                else
                {
                    m_Playing = false;
                    time = 0f;
                }
            }
        }
    }
}
