// Stand-in for the Unity player's frame loop: the scene list, object lifecycle messages, coroutines, end-of-frame destroy and level loads.
// The start program registers the scenes, calls Application.LoadLevel and then Run (or Tick once per frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// Frame length of the clock; Run sleeps so frames keep pace with the wall clock while Paced is set.
		public static float FrameTime = 1f / 30f;
		public static bool Paced = true;

		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly HashSet<object> destroyQueued = new HashSet<object>(ReferenceEqualityComparer.Instance);
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static bool quitSent;

		public static void RegisterScene(string name, params Type[] rootComponents) { scenes[name] = rootComponents; }

		public static int Run(int maxFrames)
		{
			var clock = Stopwatch.StartNew();
			int n = 0;
			while (!quitSent && (maxFrames <= 0 || n < maxFrames))
			{
				Tick();
				n++;
				double ahead = n * FrameTime - clock.Elapsed.TotalSeconds;
				if (Paced && ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
			// The player stops as at quit: the frame limit reached, as when the app is closed.
			SendQuit();
			return n;
		}

		public static void Tick()
		{
			// Each Tick hands the clock the fixed FrameTime, unlike Unity, where deltaTime is the
			// measured length of the previous frame; Run's sleep only keeps the count of frames
			// near wall-clock pace.
			Time.BeginFrame(FrameTime);
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					CallAll("FixedUpdate");
					Resume(Coroutine.Wait.FixedUpdate);
				}
				finally { Time.inFixedStep = false; }
			}
			CallAll("Update");
			Resume(Coroutine.Wait.NextFrame);
			CallAll("LateUpdate");
			Resume(Coroutine.Wait.EndOfFrame);
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				destroyQueued.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			ProcessLoads();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			if (Application.quitRequested)
				SendQuit();
		}

		// Unity's quit: OnApplicationQuit to every behaviour, then PlayerPrefs written to their file.
		static void SendQuit()
		{
			if (quitSent) return;
			quitSent = true;
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationPause", paused, true);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !b.enableCalled || b.destroyed) continue;
				b.started = true;
				Call(b, "Start");
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enableCalled && !b.destroyed) Call(b, message);
		}

		// ---- lifecycle ----

		internal static void Added(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (!b.go.activeInHierarchy) return;
			Awake(b);
			if (b.go.activeInHierarchy) Enable(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		static void Enable(MonoBehaviour b)
		{
			if (b.enableCalled || !b.enabledFlag || b.destroyed) return;
			b.enableCalled = true;
			Call(b, "OnEnable");
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour b) || b.go == null || b.go.isAsset || !b.awoken || b.destroyed) return;
			if (b.enabledFlag && b.go.activeInHierarchy) Enable(b);
			else Disable(b);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (g.isAsset) return;
			foreach (GameObject o in Subtree(g))
			{
				foreach (Component c in o.components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.destroyed) continue;
					if (!nowActive)
					{
						Disable(b);
						StopCoroutines(b, null);
					}
					else if (o.activeInHierarchy)
					{
						Awake(b);
						if (o.activeInHierarchy) Enable(b);
					}
				}
			}
		}

		internal static List<GameObject> Subtree(GameObject g)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(g.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.go);
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
			return list;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object o)
		{
			if (Object.IsNull(o) || !destroyQueued.Add(o)) return;
			destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g) DestroyTree(g);
			else if (o is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			List<GameObject> all = Subtree(g);
			foreach (GameObject o in all)
				foreach (Component c in o.components.ToArray()) if (c is MonoBehaviour b) Disable(b);
			foreach (GameObject o in all)
			{
				foreach (Component c in o.components.ToArray()) DestroyComponent(c);
				o.destroyed = true;
			}
			Transform tr = g.transform;
			if (tr.parentT != null) tr.parentT.children.Remove(tr);
			tr.parentT = null;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				Disable(b);
				if (b.awoken) Call(b, "OnDestroy");
				StopCoroutines(b, null);
			}
			c.destroyed = true;
		}

		// ---- level loads ----

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			if (name == null || !scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation { sceneName = name, additive = additive };
			loads.Add(op);
			return op;
		}

		static void ProcessLoads()
		{
			for (int n = loads.Count; n > 0 && loads.Count > 0; n--)
			{
				AsyncOperation op = loads[0];
				if (!op.allowSceneActivation)
				{
					op.progress = 0.9f;
					return;
				}
				loads.RemoveAt(0);
				LoadNow(op.sceneName, op.additive);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// Told of each scene once its root objects are in place (the start program prints it).
		public static Action<string, bool> SceneLoaded;

		static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) DestroyTree(g);
				Application.loadedLevelName = name;
			}
			var roots = new List<GameObject>();
			// Unlike Unity, which builds a scene from the objects saved in it, a load here makes
			// one root GameObject per registered type, named after that type; every root starts
			// inactive and all are switched on together afterwards, so each Awake and OnEnable
			// runs only once every root exists.
			foreach (Type t in scenes[name])
			{
				// The scene's root objects are as blank as the rest of the scene: each carries its registered component
				// and grows what the code asks of it.
				var g = new GameObject(t.Name) { sceneBlank = true };
				g.activeFlag = false;
				g.AddComponent(t);
				roots.Add(g);
			}
			foreach (GameObject g in roots) g.SetActive(true);
			if (SceneLoaded != null) SceneLoaded(name, additive);
		}

		// ---- messages by reflection ----

		internal static MethodInfo[] Methods(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				}
				return methods[(type, name)] = list.ToArray();
			}
		}

		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == argCount) return m;
			return null;
		}

		static MethodInfo Pick(MethodInfo[] candidates, object arg, bool hasArg)
		{
			if (hasArg)
			{
				foreach (MethodInfo m in candidates)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
				}
			}
			foreach (MethodInfo m in candidates) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Pick(Methods(b.GetType(), name), arg, hasArg);
			if (m == null) return false;
			object result;
			try { result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null); }
			catch (Exception e)
			{
				Debug.LogException(e);
				return true;
			}
			if (result is IEnumerator routine) StartCoroutine(b, routine);
			return true;
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			bool received = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, value, true);
			return received;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.destroyed || owner.go == null || owner.go.isAsset || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (!c.done && c.owner == (object)owner && (match == null || match(c))) c.done = true;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count > 0) continue;
					c.done = true;
					if (c.waiters != null) foreach (Coroutine w in c.waiters) if (!w.done && w.wait == Coroutine.Wait.Child) Step(w);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.frame = Time.frameCount;
				if (y is Coroutine child)
				{
					if (child.done) continue;
					(child.waiters ?? (child.waiters = new List<Coroutine>())).Add(c);
					c.wait = Coroutine.Wait.Child;
				}
				else if (y is WaitForSeconds ws)
				{
					c.wait = Coroutine.Wait.Seconds;
					c.until = Time.time + ws.seconds;
				}
				else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.FixedUpdate;
				else if (y is WWW www)
				{
					c.wait = Coroutine.Wait.Poll;
					c.poll = () => www.isDone;
				}
				else if (y is AsyncOperation op)
				{
					c.wait = Coroutine.Wait.Poll;
					c.poll = () => op.isDone;
				}
				else c.wait = Coroutine.Wait.NextFrame;
				return;
			}
		}

		static void Resume(Coroutine.Wait phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool later = c.frame < Time.frameCount;
				bool ready;
				switch (c.wait)
				{
					case Coroutine.Wait.NextFrame: ready = phase == c.wait && later; break;
					case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.NextFrame && later && Time.time >= c.until; break;
					case Coroutine.Wait.Poll: ready = phase == Coroutine.Wait.NextFrame && later && c.poll(); break;
					case Coroutine.Wait.Child: ready = false; break;
					default: ready = phase == c.wait; break;
				}
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
