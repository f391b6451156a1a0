// Stand-in for the Unity engine (UnityEngine): orthographic Camera, box colliders and Physics.Raycast.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public int cullingMask = -1;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Player.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		float PixelSize { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>
		/// Unlike Unity, this ignores the camera's rotation and orthographic flag. Every ray runs
		/// along +Z, as if from an unrotated orthographic camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = PixelSize;
			var origin = new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + nearClipPlane);
			return new Ray(origin, new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float k = PixelSize;
			return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.y - c.y) / k + Screen.height / 2f, w.z - c.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// World-space box: min and max corners.
		public void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			// Rotation is ignored, so the box always stays axis-aligned, unlike Unity's
			// BoxCollider, which turns with its transform.
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.position + Vector3.Scale(center, s);
			Vector3 h = Vector3.Scale(size, s);
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) / 2f;
			min = c - h; max = c + h;
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 min, max;
			GetWorldBox(out min, out max);
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (exit < enter || exit < 0) return false;
			// A ray that starts inside the box hits it at distance 0 here, whereas Unity's Raycast
			// does not detect colliders that contain the ray's origin.
			distance = Math.Max(0, enter);
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2); // every layer but Ignore Raycast
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			Collider best = null;
			float bestDistance = float.PositiveInfinity;
			foreach (Collider c in Player.FindAll(typeof(Collider)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float dist;
				if (c.Intersect(ray, out dist) && dist <= maxDistance && dist < bestDistance) { best = c; bestDistance = dist; }
			}
			if (best == null) return false;
			hit = new RaycastHit { collider = best, distance = bestDistance, point = ray.GetPoint(bestDistance) };
			return true;
		}
	}
}
