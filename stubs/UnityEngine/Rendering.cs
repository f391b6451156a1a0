// Stand-in for the Unity engine (UnityEngine): materials, renderers, text meshes and sound (nothing is drawn; state is kept).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name, unlike Unity, which returns null for an
		/// unknown name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		[NoCopy] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; colors["_Color"] = Color.white; }
		public Material(Material source)
		{
			shader = source.shader; mainTexture = source.mainTexture; name = source.name;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
		}
		public Color color { get { return colors["_Color"]; } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
	}

	public class Renderer : Component
	{
		Material shared;
		[NoCopy] bool ownsInstance;
		public bool enabled = true;
		public bool receiveShadows = true;
		public bool castShadows = true;

		public Material sharedMaterial { get { return shared; } set { shared = value; ownsInstance = false; } }
		public Material material
		{
			get
			{
				if (!ownsInstance)
				{
					shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null) { name = "Default-Material (Instance)" };
					ownsInstance = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[NoCopy] List<Vector3> points = new List<Vector3>();

		internal override void AfterCopy(Component source) { points = new List<Vector3>(((LineRenderer)source).points); }
		/// <summary>
		/// Ignores both widths, unlike Unity, which sets the line's start and end widths.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) { while (points.Count < count) points.Add(Vector3.zero); if (points.Count > count) points.RemoveRange(count, points.Count - count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool mute;
		/// <summary>
		/// Prints the clip name instead of playing it.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { if (!mute) Player.Output("[sound] " + (clip == null ? "Null" : clip.name)); }
	}
}
