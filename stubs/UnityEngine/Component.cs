// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and message dispatch by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NoCopy] GameObject owner;
		[NoCopy] internal bool woken, started;
		[NoCopy] internal int order;

		internal void Attach(GameObject go) { owner = go; order = Player.NextComponentOrder(); Player.Track(this); }
		internal virtual void AfterCopy(Component source) { }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Camera camera { get { return owner.camera; } }
		public AudioSource audio { get { return owner.audio; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		// Live now: not destroyed, on an active object of the scene.
		internal bool Live { get { return !destroyed && owner.InScene && owner.activeInHierarchy; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Here this is a plain field, so switching it calls no OnEnable or OnDisable, as Unity
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Player.StopCoroutines(this, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	// Finds message methods by name at any access level, most derived class first.
	internal static class Messages
	{
		struct Target { public MethodInfo method; public Type param; public int count; }
		static readonly Dictionary<(Type, string), Target[]> cache = new Dictionary<(Type, string), Target[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Target[] Lookup(Type type, string name)
		{
			Target[] found;
			if (cache.TryGetValue((type, name), out found)) return found;
			var list = new List<Target>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name == name && !m.IsGenericMethodDefinition && ps.Length <= 1)
						list.Add(new Target { method = m, count = ps.Length, param = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			return cache[(type, name)] = list.ToArray();
		}

		internal static bool Has(Component c, string name) { return Lookup(c.GetType(), name).Length > 0; }

		// Calls the method; true if there was one to call. With an argument a one-parameter method
		// that accepts it is preferred, else a parameterless one; the most derived class wins.
		internal static bool Call(Component c, string name, bool hasArg, object arg)
		{
			Target[] targets = Lookup(c.GetType(), name);
			int chosen = -1;
			if (hasArg)
				for (int i = 0; i < targets.Length && chosen < 0; i++)
					if (targets[i].count == 1 && (arg == null ? !targets[i].param.IsValueType : targets[i].param.IsInstanceOfType(arg))) chosen = i;
			for (int i = 0; i < targets.Length && chosen < 0; i++)
				if (targets[i].count == 0) chosen = i;
			if (chosen < 0) return false;
			try
			{
				object result = targets[chosen].method.Invoke(c, targets[chosen].count == 1 ? new object[] { arg } : null);
				if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
			return true;
		}

		internal static void LogException(Exception ex)
		{
			string trace = ex.StackTrace ?? "";
			int nl = trace.IndexOf('\n');
			string first = (nl >= 0 ? trace.Substring(0, nl) : trace).Trim();
			// Only the exception's type, its message and the first stack-trace line are printed,
			// whereas Unity's console keeps the whole trace.
			Player.Output("[error] " + ex.GetType().Name + ": " + ex.Message + (first.Length > 0 ? " | " + first : ""));
		}
	}
}
