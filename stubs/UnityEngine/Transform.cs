// Stand-in for the Unity engine (UnityEngine): Transform without rotation (position and scale down a parent chain).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NoCopy] internal readonly List<Transform> children = new List<Transform>();
		[NoCopy] Transform _parent;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 position
		{
			// World position here ignores rotation, unlike Unity, where a parent's rotation also
			// turns the child's offset.
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale); }
		}
		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (Transform t = p; t != null; t = t._parent) if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				localScale = p == null ? scale : Div(scale, p.lossyScale);
			}
			Player.WakeTree(gameObject);
		}

		// Clone building: attach keeping the local values.
		internal void AttachLocal(Transform p) { _parent = p; p.children.Add(this); }
		internal void DetachFromParent() { if (_parent != null) _parent.children.Remove(this); _parent = null; }

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
