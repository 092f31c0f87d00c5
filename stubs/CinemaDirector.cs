// Stand-in for Cinema Director, the cutscene sequencer (CinemaDirector.Cutscene, TimelineAction, AudioTrack,
// CinemaAudio, CutsceneEventArgs, CutsceneHandler): called members only. A cutscene's RunningTime advances with
// the frames while it plays, its audio items play their AudioSource while the time lies in their span, and
// CutsceneFinished is raised once when RunningTime reaches Duration.
using System;
using UnityEngine;

namespace CinemaDirector
{
	public class CutsceneEventArgs : EventArgs
	{
	}

	public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

	public class Cutscene : MonoBehaviour
	{
		enum CutsceneState { Inactive, Playing, Paused }

		float m_Duration;
		float m_RunningTime;
		CutsceneState m_State = CutsceneState.Inactive;

		public event CutsceneHandler CutsceneFinished;

		/// <summary>Length in seconds; scene data.</summary>
		public float Duration { get { return m_Duration; } set { m_Duration = value; } }

		public float RunningTime { get { return m_RunningTime; } }

		/// <summary>Plays from the current time, or from the start when the cutscene had reached its end.</summary>
		public void Play()
		{
			if (m_State == CutsceneState.Inactive && m_RunningTime >= m_Duration)
				m_RunningTime = 0f;
			m_State = CutsceneState.Playing;
			UpdateItems();
		}

		public void Pause()
		{
			m_State = CutsceneState.Paused;
			UpdateItems();
		}

		/// <summary>Stops and rewinds to the start.</summary>
		public void Stop()
		{
			m_State = CutsceneState.Inactive;
			m_RunningTime = 0f;
			UpdateItems();
		}

		/// <summary>Moves the time without changing the play state.</summary>
		public void ScrubToTime(float newTime)
		{
			m_RunningTime = Mathf.Clamp(newTime, 0f, m_Duration);
			UpdateItems();
		}

		/// <summary>Prepares the timeline before play; nothing to precompute here.</summary>
		public void Optimize()
		{
		}

		void Update()
		{
			if (m_State != CutsceneState.Playing)
				return;
			m_RunningTime = Mathf.Min(m_RunningTime + Time.deltaTime, m_Duration);
			if (m_RunningTime >= m_Duration)
			{
				m_State = CutsceneState.Inactive;
				UpdateItems();
				if (CutsceneFinished != null)
					CutsceneFinished(this, new CutsceneEventArgs());
			}
			else
			{
				UpdateItems();
			}
		}

		void UpdateItems()
		{
			foreach (CinemaAudio item in GetComponentsInChildren<CinemaAudio>(true))
				item.SetTime(m_RunningTime, m_State == CutsceneState.Playing);
		}
	}

	/// <summary>An item of the timeline: it fires at Firetime and lasts Duration seconds of the cutscene it is under.</summary>
	public class TimelineAction : MonoBehaviour
	{
		float m_Firetime;
		float m_Duration;

		public float Firetime { get { return m_Firetime; } set { m_Firetime = value; } }

		public float Duration { get { return m_Duration; } set { m_Duration = value; } }

		public Cutscene Cutscene { get { return GetComponentInParent<Cutscene>(); } }
	}

	/// <summary>An audio item: plays its object's AudioSource while the cutscene plays inside [Firetime, Firetime + Duration).</summary>
	public class CinemaAudio : TimelineAction
	{
		float m_InTime;
		float m_OutTime;
		bool m_Started;

		/// <summary>Where in the clip the item starts and ends.</summary>
		public float InTime { get { return m_InTime; } set { m_InTime = value; } }

		public float OutTime { get { return m_OutTime; } set { m_OutTime = value; } }

		internal void SetTime(float runningTime, bool playing)
		{
			AudioSource source = GetComponent<AudioSource>();
			if (source == null)
				return;
			bool inside = playing && runningTime >= Firetime && runningTime < Firetime + Duration;
			if (inside && !m_Started)
				source.Play();
			else if (!inside && m_Started)
				source.Stop();
			m_Started = inside;
		}
	}

	/// <summary>A track of audio items, its children.</summary>
	public class AudioTrack : MonoBehaviour
	{
		public CinemaAudio[] AudioClips { get { return GetComponentsInChildren<CinemaAudio>(); } }
	}
}
