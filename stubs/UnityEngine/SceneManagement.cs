// Stand-in for Unity's UnityEngine.SceneManagement. Scenes are not written here: a loaded scene holds
// what EngineLoop.sceneBuilders makes for its name (a test may register one), else it is empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		public string name { get { return SceneManager.NameOf(m_Handle); } }
		public bool IsValid() { return SceneManager.NameOf(m_Handle) != null; }
		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.AllObjects())
				if (go.transform.parent == null && go.m_Scene.m_Handle == m_Handle) list.Add(go);
			return list.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<int, string> s_Loaded = new Dictionary<int, string>();
		static int s_NextHandle;
		static Scene s_Active;
		internal static Scene DontDestroyScene;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static string NameOf(int handle) { string n; return s_Loaded.TryGetValue(handle, out n) ? n : null; }

		internal static void Reset(string firstSceneName)
		{
			s_Loaded.Clear();
			DontDestroyScene = Add("DontDestroyOnLoad");
			s_Active = Add(firstSceneName);
		}

		static Scene Add(string name) { Scene s = new Scene(++s_NextHandle); s_Loaded[s.m_Handle] = name; return s; }

		public static Scene GetActiveScene() { return s_Active; }
		public static Scene GetSceneByName(string name)
		{
			foreach (KeyValuePair<int, string> p in s_Loaded) if (p.Value == name && p.Key != DontDestroyScene.m_Handle) return new Scene(p.Key);
			return new Scene(0);
		}

		public static Scene CreateScene(string sceneName) { return Add(sceneName); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// Loads at once, before returning; Unity's LoadScene finishes loading on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Activate(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// <summary>Progress stops at 0.9 while allowSceneActivation is false; once allowed, the scene becomes active on the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!EngineLoop.sceneNames.Contains(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			return new AsyncOperation(op =>
			{
				// The first tick jumps straight to 0.9; Unity raises progress gradually as the
				// scene loads.
				if (op.progress < 0.9f) { op.progress = 0.9f; return; }
				if (!op.allowSceneActivation) return;
				Activate(sceneName, mode);
				op.Complete();
			});
		}

		static void Activate(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (int handle in new List<int>(s_Loaded.Keys))
					if (handle != DontDestroyScene.m_Handle) Unload(new Scene(handle));
			}
			Scene scene = Add(sceneName);
			Scene previous = s_Active;
			s_Active = scene;
			Action build;
			if (EngineLoop.sceneBuilders.TryGetValue(sceneName, out build)) build();
			if (mode == LoadSceneMode.Additive && previous.IsValid()) s_Active = previous;
			if (sceneLoaded != null) sceneLoaded(scene, mode);
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.IsValid() || scene == DontDestroyScene) return null;
			return new AsyncOperation(op => { Unload(scene); op.Complete(); });
		}

		static void Unload(Scene scene)
		{
			if (!scene.IsValid()) return;
			foreach (GameObject go in scene.GetRootGameObjects()) EngineLoop.DestroyNow(go);
			s_Loaded.Remove(scene.m_Handle);
			if (s_Active == scene)
			{
				s_Active = new Scene(0);
				foreach (int h in s_Loaded.Keys) if (h != DontDestroyScene.m_Handle) s_Active = new Scene(h);
			}
			if (sceneUnloaded != null) sceneUnloaded(scene);
		}
	}
}
