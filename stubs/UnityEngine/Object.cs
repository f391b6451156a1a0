// Stand-in for the Unity engine (UnityEngine): the base Object (null-equality after Destroy, Instantiate, Destroy, finding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Fields the engine keeps for itself: Instantiate does not copy them.
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NoCopyAttribute : Attribute { }

	public class Object
	{
		[NoCopy] string _name = "";
		[NoCopy] internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name; }
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return ReferenceEquals(this, other);
		}
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { if (!IsNull(obj)) Player.QueueDestroy(obj); }
		/// <summary>
		/// The delay is ignored, so the object goes at the end of the current frame, whereas Unity
		/// waits that many seconds.
		/// </summary>
		public static void Destroy(Object obj, float delay) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Given a child, this stub keeps its whole root hierarchy, whereas Unity acts only on
			// root objects and warns for others.
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Player.FindAll(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Player.FindAll(type).ToArray(); }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			return Clone(original, go.transform.position);
		}
		/// <summary>
		/// The rotation argument is ignored in this stub, whereas Unity applies it to the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position); }

		static Object Clone(Object original, Vector3 position)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("Instantiate supports GameObjects and Components only");
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneTree(src, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position;
			Player.WakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = go.AddComponentNoWake(c.GetType());
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.AttachLocal(go.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			List<FieldInfo> fields;
			if (!fieldCache.TryGetValue(type, out fields))
			{
				fields = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NoCopyAttribute)) && !f.IsInitOnly) fields.Add(f);
				fieldCache[type] = fields;
			}
			// Every non-readonly instance field without NoCopy whose value passes Copyable is
			// copied, private and NonSerialized fields included, whereas Unity's Instantiate
			// carries over only serialized fields.
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(src);
				if (Copyable(v)) f.SetValue(dst, Remap(v, map));
			}
			dst.AfterCopy(src);
		}

		// Values a scene file would keep; others (delegates, dictionaries, caches) keep the new object's own initial value.
		static bool Copyable(object v)
		{
			if (v == null || v is string || v is Object || v is Array || v is Events.UnityEventBase) return true;
			Type t = v.GetType();
			if (t.IsValueType) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			if (v is Delegate) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array arr)
			{
				Array na = (Array)arr.Clone();
				if (typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
				return na;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) nl.Add(Remap(e, map));
				return nl;
			}
			if (v is Events.UnityEventBase ev) return ev.Copy();
			return v;
		}
	}
}
