// Stand-in for UnityEngine's GameObject: a named node of the scene carrying components, with active state and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject constructingOwner;

		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, keepOnLoad, isAsset;
		// A blank object the scene filler made: it carries whichever component the game asks of it, as the scene's object would.
		internal bool sceneBlank;
		readonly Transform tr;

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			constructingOwner = this;
			tr = new Transform();
			tr.go = this;
			this.components.Add(tr);
			if (!asset) PlayerLoop.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentT) if (!t.go.activeFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value || destroyed) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			if (was != activeInHierarchy) PlayerLoop.ActiveChanged(this, !was);
		}

		public Component AddComponent(Type componentType) { return AddComponent(componentType, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), true); }

		internal Component AddComponent(Type type, bool fill)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
			{
				Debug.LogError("AddComponent failed: " + type);
				return null;
			}
			if (fill)
			{
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (need != null && GetComponent(need) == null) AddComponent(need, true);
				}
			}
			constructingOwner = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { constructingOwner = null; }
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				if (fill) SceneData.Fill(mb, this, SceneData.ambientLevel);
				if (!isAsset) PlayerLoop.Added(mb);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return Grow(type);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return Grow(typeof(T)) is T grown ? grown : default(T);
		}

		/// <summary>
		/// On a blank object from the scene filler, a missing component is created, filled and
		/// returned. Unity's GetComponent and the child lookups that fall back to this never add a
		/// component and give null or an empty array.
		/// </summary>
		Component Grow(Type type)
		{
			if (!sceneBlank || destroyed || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
			return AddComponent(type, true);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive, true);
			return list.Count > 0 ? list[0] : Grow(typeof(T)) is T grown ? grown : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive, false);
			if (list.Count == 0 && Grow(typeof(T)) is T grown) list.Add(grown);
			return list.ToArray();
		}

		static bool Collect<T>(GameObject g, List<T> list, bool includeInactive, bool firstOnly)
		{
			if (!includeInactive && !g.activeInHierarchy) return false;
			foreach (Component c in g.components)
			{
				if (c is T t) { list.Add(t); if (firstOnly) return true; }
			}
			foreach (Transform child in g.tr.children.ToArray())
				if (Collect(child.go, list, includeInactive, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!t.go.activeInHierarchy) continue;
				T found = t.go.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && PlayerLoop.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject g in PlayerLoop.Subtree(this)) if (g.activeInHierarchy) received |= PlayerLoop.Send(g, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = tr; t != null; t = t.parentT) if (t.go.activeInHierarchy) received |= PlayerLoop.Send(t.go, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject g in PlayerLoop.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in PlayerLoop.objects)
			{
				if (g.destroyed || g.tr.parentT != null || g.name != first) continue;
				Transform t = slash < 0 ? g.tr : g.tr.Find(path.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in PlayerLoop.objects) if (!g.destroyed && g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
