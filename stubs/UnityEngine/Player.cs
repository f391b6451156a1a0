// Stand-in for the Unity engine (UnityEngine): the player itself (object registry, scenes, prefabs, frame loop, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Null, Seconds, Fixed, EndOfFrame, Nested }
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal Wait wait;
		internal float until;
		internal int frame;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	// Stand-in API for the program that plays the game (not part of Unity).
	public static class Player
	{
		public static Action<string> Output = Console.WriteLine;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool HasQuit { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int objectCounter, componentCounter;
		static bool building, quitRequested;
		static string pendingLoad;
		static double clock;

		internal static int Register(GameObject go) { objects.Add(go); return ++objectCounter; }
		internal static int NextComponentOrder() { return ++componentCounter; }
		internal static void Track(Component c) { components.Add(c); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (go.InScene) yield return go;
		}

		internal static List<Object> FindAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		public static GameObject[] RootObjects
		{
			get
			{
				var roots = new List<GameObject>();
				foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) roots.Add(go);
				return roots.ToArray();
			}
		}

		// That object and everything under it becomes a prefab (detached from any parent): kept out of the scene until Instantiate copies it.
		public static void MakePrefab(GameObject go)
		{
			go.prefab = true;
			go.transform.SetParent(null, true);
		}

		// ---- waking ----

		internal static bool CanWake(GameObject go) { return !building && go.InScene && go.activeInHierarchy; }

		internal static void Wake(Component c)
		{
			if (c.woken || c.destroyed) return;
			c.woken = true;
			Messages.Call(c, "Awake", false, null);
		}

		internal static void WakeTree(GameObject go)
		{
			if (!CanWake(go)) return;
			foreach (Component c in go.components.ToArray()) if (go.activeInHierarchy) Wake(c);
			foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
		}

		// ---- scenes ----

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

		// Loads a scene now: destroys the old scene objects (except DontDestroyOnLoad ones), builds, wakes.
		public static void LoadScene(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
			foreach (GameObject root in RootObjects) if (!root.persistent) pendingDestroy.Add(root);
			ProcessDestroys();
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			int mark = componentCounter;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (Component c in components.ToArray())
				if (c.order > mark && CanWake(c.gameObject)) Wake(c);
		}

		internal static void QueueLoad(string name)
		{
			if (name == null) { Debug.LogError("Application.LoadLevel: no scene with that index"); return; }
			pendingLoad = name;
		}
		internal static void QueueQuit() { quitRequested = true; }
		internal static void QueueDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

		// ---- messages ----

		// Sends a message (with arg unless it is null) to every woken behaviour on an active scene object.
		public static void SendToAll(string message, object arg)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && c.woken && c.Live) Messages.Call(c, message, arg != null, arg);
		}

		static void CallAll(string message, bool needStarted)
		{
			foreach (Component c in components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b == null || !b.woken || (needStarted && !b.started) || !b.enabled || !Messages.Has(b, message) || !b.Live) continue;
				Messages.Call(b, message, false, null);
			}
		}

		// ---- frame loop ----

		public static void Frame()
		{
			if (HasQuit) return;
			Time.frameCount++;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			StartWoken();
			// FixedUpdate runs exactly once per frame here, whatever the time step, whereas Unity
			// runs it zero or more times per frame to keep a fixed rate.
			CallAll("FixedUpdate", true);
			Resume(co => co.wait == Coroutine.Wait.Fixed);
			CallAll("Update", true);
			Resume(co => co.frame < Time.frameCount && (co.wait == Coroutine.Wait.Null || (co.wait == Coroutine.Wait.Seconds && Time.time + 1e-4f >= co.until)));
			StartWoken(); // as the engine does, behaviours made during the frame start before its end
			// No LateUpdate pass runs before the end-of-frame step, whereas Unity calls LateUpdate
			// after Update and its coroutines.
			Resume(co => co.wait == Coroutine.Wait.EndOfFrame);
			ProcessDestroys();
			if (pendingLoad != null) { string name = pendingLoad; pendingLoad = null; LoadScene(name); }
			Input.EndFrame();
			if (quitRequested)
			{
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour && c.woken && c.Live) Messages.Call(c, "OnApplicationQuit", false, null);
				PlayerPrefs.Save();
				HasQuit = true;
			}
		}

		static void StartWoken()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (Component c in components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null || !b.woken || b.started || !b.enabled || !b.Live) continue;
					b.started = again = true;
					Messages.Call(b, "Start", false, null);
				}
			}
		}

		// Runs frames for that much game time (whole frames, at least one), stopping if the app quits.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
			for (int i = 0; i < frames && !HasQuit; i++) Frame();
		}

		static void ProcessDestroys()
		{
			for (int guard = 0; pendingDestroy.Count > 0 && guard < 100; guard++)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			foreach (Coroutine co in coroutines) if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.gameObject, all);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				// Only OnDestroy is called here, and only on woken components, whereas Unity calls
				// OnDisable first.
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c.woken && !c.destroyed) Messages.Call(c, "OnDestroy", false, null);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				go.transform.DetachFromParent();
			}
			else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c.woken) Messages.Call(c, "OnDestroy", false, null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && (only == null || co == only)) co.done = true;
		}

		static void Resume(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.wait != Coroutine.Wait.Nested && ready(co)) Step(co);
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception ex) { Messages.LogException(ex); Finish(co); return; }
				if (!more || co.done) { Finish(co); return; }
				object y = co.routine.Current;
				co.frame = Time.frameCount;
				Coroutine inner = y as Coroutine;
				if (y is IEnumerator e) inner = StartCoroutine(co.owner, e);
				if (inner != null)
				{
					if (inner.done) continue;
					co.wait = Coroutine.Wait.Nested;
					inner.waiters.Add(co);
				}
				else if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.time + w.seconds; }
				else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.Fixed;
				else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
				else co.wait = Coroutine.Wait.Null;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			foreach (Coroutine w in co.waiters.ToArray())
				if (!w.done && w.wait == Coroutine.Wait.Nested) { w.wait = Coroutine.Wait.Null; Step(w); }
			co.waiters.Clear();
		}
	}
}
