// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool persistent;
		internal bool prefab;
		internal readonly int order;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			order = Player.Register(this);
			_transform = (Transform)AddComponentNoWake(typeof(Transform));
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws for a tag the project
		/// does not define.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get { return activeSelfField && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool IsPrefab { get { return _transform.root.gameObject.prefab; } }
		internal bool InScene { get { return !destroyed && !IsPrefab; } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			// Activating here only runs Awake on components not yet woken. Neither direction calls
			// OnEnable or OnDisable, as Unity does.
			if (value) Player.WakeTree(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		internal Component AddComponentNoWake(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type type)
		{
			Component c = AddComponentNoWake(type);
			if (Player.CanWake(this)) Player.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T mine = GetComponent<T>();
			if (mine != null) return mine;
			foreach (Transform child in _transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list)
		{
			if (!activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in _transform.children) child.gameObject.CollectInChildren(list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, true, value, options); }

		void Send(string methodName, bool hasArg, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed) continue;
				if (Messages.Call(c, methodName, hasArg, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
