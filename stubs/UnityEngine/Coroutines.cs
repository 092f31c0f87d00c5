// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal float m_ResumeTime;
		internal int m_LastStepFrame;
		internal bool m_Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// The engine loop gives WaitForFixedUpdate no handling of its own, so it resumes like a plain
	/// one-frame wait, in the coroutine pass after Update. Unity resumes it after the fixed step.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntil;
		public WaitForSecondsRealtime(float time) { m_WaitUntil = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntil; } }
	}

	public class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	/// <summary>Advanced once a frame by the engine loop through its step, until it completes.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal Action<AsyncOperation> m_Step;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;

		protected internal AsyncOperation() { }
		internal AsyncOperation(Action<AsyncOperation> step) { m_Step = step; EngineLoop.s_Operations.Add(this); }

		internal void Complete()
		{
			if (isDone) return;
			progress = 1f;
			isDone = true;
			EngineLoop.s_Operations.Remove(this);
			if (completed != null) completed(this);
		}
	}
}
