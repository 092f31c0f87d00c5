// The stand-in engine's own driver (no Unity counterpart): it plays the engine's part of a frame.
// Frame(dt): FixedUpdate at a fixed step, Start once, Update, coroutines and Invoke timers,
// LateUpdate, end-of-frame coroutines, then the destroys asked for during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static float s_FixedAccumulator;

		/// <summary>The build's list of scene names (Application.CanStreamedLevelBeLoaded answers from it).</summary>
		public static readonly List<string> sceneNames = new List<string>();
		/// <summary>What a scene holds when it is loaded, by name; scenes without an entry load empty.</summary>
		public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

		class InvokeEntry { public MonoBehaviour owner; public string name; public float remaining; public float repeat; }

		static EngineLoop() { SceneManager.Reset("Boot"); }

		/// <summary>Drops every object, coroutine and timer, and starts again with one empty scene of that name.</summary>
		public static void Reset(string firstSceneName = "Boot")
		{
			// As at quit: every live object is disabled and destroyed, so statics that OnDisable clears are cleared.
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Operations.Clear();
			sceneNames.Clear(); sceneBuilders.Clear();
			Time.timeScale = 1f; Time.time = 0f; Time.unscaledTime = 0f; Time.realtimeSinceStartup = 0f; Time.frameCount = 0;
			Time.deltaTime = 0f; Time.unscaledDeltaTime = 0f; Time.fixedTime = 0f; s_FixedAccumulator = 0f;
			Application.ResetRequests();
			Input.Reset();
			SceneManager.Reset(firstSceneName);
		}

		/// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.unscaledTime += deltaTime;
			// Real time here is only the sum of the frame lengths passed to Frame, not the wall
			// clock as in Unity. So WaitForSecondsRealtime and audio driven by it advance only as
			// frames are run.
			Time.realtimeSinceStartup += deltaTime;
			Time.time += Time.deltaTime;

			foreach (AsyncOperation op in s_Operations.ToArray()) if (!op.isDone && op.m_Step != null) op.m_Step(op);

			s_FixedAccumulator += Time.deltaTime;
			// Unlike Unity, nothing caps the frame time by a maximum delta, so a long frame runs
			// every fixed step it covers. For example, one Frame(1f) with a fixed step of 0.02
			// runs about fifty FixedUpdate passes in a row.
			while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				ForEachActive("FixedUpdate");
			}

			foreach (Component c in ActiveComponents())
				if (!c.m_Started && IsLive(c)) { c.m_Started = true; Message(c, "Start"); }
			ForEachActive("Update");
			RunInvokes();
			RunCoroutines(false);
			ForEachActive("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
		}

		/// <summary>Runs frames of deltaTime seconds until the condition holds; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> condition, float deltaTime = 1f / 30f, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame(deltaTime);
			}
			return condition();
		}

		/// <summary>Runs frames for the given seconds.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds; t += deltaTime) Frame(deltaTime);
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static List<GameObject> AllObjects() { return s_Objects.FindAll(go => !go.m_Destroyed); }

		static bool IsLive(Component c) { return !c.m_Destroyed && c.m_GameObject.activeInHierarchy && c.IsEnabledSelf && c.m_Awoken; }

		static List<Component> ActiveComponents()
		{
			var list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					list.AddRange(go.m_Components);
			return list;
		}

		static void ForEachActive(string method)
		{
			foreach (Component c in ActiveComponents())
				if (c.m_Started && IsLive(c)) Message(c, method);
		}

		// --- messages ---

		internal static MethodInfo FindMessage(Type type, string name, bool allowOneParameter)
		{
			string key = type.FullName + ":" + name + ":" + allowOneParameter;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethod && (m.GetParameters().Length == 0 || allowOneParameter && m.GetParameters().Length == 1))
					{
						if (found == null || m.GetParameters().Length == 0) found = m;
					}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>Calls a lifecycle method by name, public or not; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static void Message(Component c, string name)
		{
			MethodInfo m = FindMessage(c.GetType(), name, false);
			if (m != null) Call(c, m, null);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				if (args != null && args.Length == 1 && args[0] == null && m.GetParameters()[0].ParameterType.IsValueType)
					args = new[] { Activator.CreateInstance(m.GetParameters()[0].ParameterType) };
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// --- Invoke ---

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, name = name, remaining = time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name) { s_Invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name)); }
		internal static bool IsInvoking(MonoBehaviour owner, string name) { return s_Invokes.Exists(e => e.owner == (object)owner && (name == null || e.name == name)); }

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				e.remaining -= Time.deltaTime;
				if (e.remaining > 0f) continue;
				if (e.repeat > 0f) e.remaining += e.repeat; else s_Invokes.Remove(e);
				MethodInfo m = FindMessage(e.owner.GetType(), e.name, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else Call(e.owner, m, null);
			}
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.m_LastStepFrame = Time.frameCount;
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.m_Done) { Finish(co); return; }
			object wait = co.m_Routine.Current;
			if (wait is WaitForSeconds w) co.m_ResumeTime = Time.time + w.m_Seconds;
			else if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) wait = StartCoroutine(co.m_Owner, nested, null);
			co.m_Wait = wait;
		}

		static void Finish(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.m_Wait;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= co.m_ResumeTime;
			if (wait is Coroutine nested) return nested.m_Done;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
			return Time.frameCount > co.m_LastStepFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null && co.m_Owner == (object)owner) Finish(co); }
		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) if (co.m_Owner == (object)owner && co.m_Routine == routine) Finish(co);
		}
		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Finish(co);
		}
		internal static void StopCoroutinesOf(Component owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) if (co.m_Owner == (object)owner) Finish(co);
		}

		// --- destroy ---

		internal static void ScheduleDestroy(Object obj, float delay) { s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in s_Destroys.ToArray())
			{
				if (p.Value > Time.time) continue;
				s_Destroys.Remove(p);
				DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) DisableTree(go);
				DestroyTree(go);
				go.transform.SetParentSilently(null);
			}
			else if (obj is Component c)
			{
				// Unity refuses to destroy a Transform and logs an error. In this stub, destroying
				// a Transform destroys its whole game object instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.m_GameObject.activeInHierarchy && c.IsEnabledSelf && c.m_Awoken) Message(c, "OnDisable");
				StopCoroutinesOf(c);
				if (c.m_Awoken) Message(c, "OnDestroy");
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DisableTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) if (!c.m_Destroyed) c.BecameInactive();
			foreach (Transform child in go.transform.Children()) if (child.gameObject.activeSelf) DisableTree(child.gameObject);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.Children()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray())
			{
				StopCoroutinesOf(c);
				if (c.m_Awoken && !(c is Transform)) Message(c, "OnDestroy");
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}
	}
}
