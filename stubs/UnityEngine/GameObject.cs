// Stand-in for Unity's UnityEngine.GameObject: components, activation with the lifecycle calls, messages, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Scene m_Scene;
		bool m_ActiveSelf = true;
		Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Scene = SceneManager.GetActiveScene();
			// Every object gets a RectTransform here, even one made with new GameObject(); Unity
			// gives such an object a plain Transform.
			m_Transform = (Transform)CreateRaw(typeof(RectTransform));
			EngineLoop.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return transform.root.gameObject.m_Scene; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) Propagate(!was);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable on this object and on the children that follow it.</summary>
		internal void Propagate(bool active)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || activeInHierarchy != active) continue;
				if (active) c.BecameActive(); else c.BecameInactive();
			}
			foreach (Transform child in m_Transform.Children())
				if (child.gameObject.m_ActiveSelf && !child.m_Destroyed) child.gameObject.Propagate(active);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = CreateRaw(type);
			if (activeInHierarchy) c.BecameActive();
			return c;
		}

		internal Component CreateRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Serialization.FillDefaults(c);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) l.Add(t); return l.ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] all = GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			CollectChildren(l, includeInactive);
			return l.ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		void CollectChildren<T>(List<T> l, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			l.AddRange(GetComponents<T>());
			foreach (Transform child in m_Transform.Children()) child.gameObject.CollectChildren(l, includeInactive);
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { T[] all = GetComponentsInParent<T>(includeInactive); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
			return l.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool found = Deliver(methodName, parameter);
			foreach (Transform child in m_Transform.Children()) found |= child.gameObject.Broadcast(methodName, parameter);
			return found;
		}

		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = EngineLoop.FindMessage(c.GetType(), methodName, true);
				if (m == null) continue;
				found = true;
				EngineLoop.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return found;
		}

		public static GameObject Find(string name)
		{
			// Only an exact match on the whole name is found here; Unity also reads a name that
			// contains '/' as a path down through the hierarchy.
			foreach (GameObject go in EngineLoop.AllObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws an
			// exception for a tag that is missing from the project's tag list.
			foreach (GameObject go in EngineLoop.AllObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		// --- cloning (Object.Instantiate) ---

		internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_ActiveSelf = false;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.m_Components)
				if (!(c is Transform) && !c.m_Destroyed) map[c] = clone.CreateRaw(c.GetType());
			foreach (Transform child in source.transform.Children())
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.transform.SetParent(clone.transform, false);
				cc.m_ActiveSelf = child.gameObject.m_ActiveSelf;
			}
			return clone;
		}

		internal void FinishClone(Dictionary<Object, Object> map, bool active)
		{
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component src) Serialization.CopyFields(src, pair.Value, map);
			SetActive(active);
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	/// <summary>Copies the serialized fields of a component, as Instantiate does, pointing references inside the copied hierarchy at their copies.</summary>
	static class Serialization
	{
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		/// <summary>As the serializer does for an object of a scene: serialized arrays, lists and [Serializable] class fields are never null.</summary>
		internal static void FillDefaults(object o)
		{
			for (Type t = o.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (!ft.IsValueType && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						f.SetValue(o, Activator.CreateInstance(ft, true));
				}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializedType(f.FieldType);
		}

		static bool IsSerializedType(Type t)
		{
			// Arrays and lists nest to any depth here, so a list of lists, a jagged array or an
			// int[,] field counts as serialized; Unity skips multidimensional arrays and arrays or
			// lists nested in one another.
			if (t.IsArray) return IsSerializedType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			// Any struct counts as serialized here, while Unity serializes a field of a custom
			// struct only when that struct is marked [Serializable].
			return t.IsValueType || t.IsSerializable;
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			object clone = Activator.CreateInstance(t, true);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
