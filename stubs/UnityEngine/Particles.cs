// Stand-in for Unity's ParticleSystem (with its main and emission modules): called members only.
// No particle is made: a system keeps its play state and time, which advance with scaled time
// each frame; a non-looping system ends after main.duration.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>A view on the system's settings, as Unity's module structs are.</summary>
        public struct MainModule
        {
            private ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }
        }

        public struct EmissionModule
        {
            private ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public float rateOverTimeMultiplier
            {
                get { return m_System.m_RateOverTimeMultiplier; }
                set { m_System.m_RateOverTimeMultiplier = value; }
            }
        }

        private bool m_PlayOnAwake = true;
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private float m_RateOverTimeMultiplier = 10f;
        private bool m_Playing;
        private bool m_Paused;

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Seconds since Play.</summary>
        public float time { get; private set; }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public bool isEmitting
        {
            get { return isPlaying && (m_Loop || time < m_Duration); }
        }

        /// <summary>
        /// No particles exist here, so a non-looping system stops being alive as soon as its time
        /// reaches duration. Children are never checked. Unity's IsAlive, by default, also counts
        /// children and stays true until the last emitted particle has died.
        /// </summary>
        public bool IsAlive()
        {
            return m_Playing && (m_Loop || time < m_Duration);
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in _Systems(withChildren))
            {
                if (!system.m_Playing)
                    system.time = 0f;
                system.m_Playing = true;
                system.m_Paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in _Systems(withChildren))
            {
                system.m_Playing = false;
                system.m_Paused = false;
                system.time = 0f;
            }
        }

        /// <summary>Advances by t seconds and leaves the system paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem system in _Systems(withChildren))
            {
                if (restart)
                    system.time = 0f;
                system.m_Playing = true;
                system.m_Paused = true;
                system._Advance(t);
            }
        }

        private ParticleSystem[] _Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        private void _Advance(float deltaTime)
        {
            time += deltaTime;
            if (!m_Loop && time >= m_Duration)
            {
                m_Playing = false;
                m_Paused = false;
            }
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
                Play(false);
        }

        private void Update()
        {
            if (m_Playing && !m_Paused)
                _Advance(Time.deltaTime);
        }
    }
}
