// Stand-in for Unity's UnityEngine.Input (touches, touchCount, acceleration, GetKeyDown), Touch,
// TouchPhase and KeyCode: called members only. There is no device: tests and the start feed it as a
// device would (SetTouches, acceleration, PressKey); EngineLoop calls EndFrame at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static List<Touch> s_touches = new List<Touch>();
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

		/// <summary>Device tilt; set by the test or the start.</summary>
		public static Vector3 acceleration { get; set; }

		public static Touch[] touches
		{
			get { return s_touches.ToArray(); }
		}

		public static int touchCount
		{
			get { return s_touches.Count; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keysDown.Contains(key);
		}

		/// <summary>
		/// The fingers on the screen from this frame on, as the device reports them. At the end of
		/// each frame a Began or Moved touch becomes Stationary (no movement) and an Ended or Canceled
		/// one is lifted, as a device reports a finger that is held still or gone.
		/// </summary>
		public static void SetTouches(params Touch[] newTouches)
		{
			s_touches = new List<Touch>(newTouches);
		}

		/// <summary>Makes GetKeyDown(key) true until the end of the current frame.</summary>
		public static void PressKey(KeyCode key)
		{
			s_keysDown.Add(key);
		}

		/// <summary>Called by EngineLoop at the end of each frame.</summary>
		public static void EndFrame()
		{
			s_keysDown.Clear();
			List<Touch> held = new List<Touch>();
			foreach (Touch touch in s_touches)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					continue;
				Touch next = touch;
				next.phase = TouchPhase.Stationary;
				next.deltaPosition = Vector2.zero;
				held.Add(next);
			}
			s_touches = held;
		}

		/// <summary>Called by EngineLoop.Reset between tests: no finger, no key, no tilt.</summary>
		public static void Reset()
		{
			s_touches.Clear();
			s_keysDown.Clear();
			acceleration = Vector3.zero;
		}
	}
}
