/*
 * Animates Material colors over time. Each request registers a from color, a to color, a duration
 * and a delay per material. Update interpolates each registered material every frame and drops it
 * once complete, and OnDestroy snaps any unfinished tweens to their targets. The static entry
 * points go through the instance set in Awake, so a MaterialTween component must exist before they
 * are called. GameObject overloads walk the hierarchy and tween each renderer's sharedMaterial,
 * which is shared by every renderer using that material.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 材质动画
/// </summary>
public class MaterialTween : MonoBehaviour {
	class Args {
		public float time;
		public float delay;
		/// <summary>
		/// Seconds elapsed since the tween was registered, delay included; it grows only while the
		/// tween is not paused.
		/// </summary>
		public float deltaTime;
		public Color fromColor;
		public Color toColor;
		public bool pause;

		public Args() {

		}

		public Args setFromColor(Color c) {
			fromColor = c;
			return this;
		}

		public Args setToColor(Color c) {
			toColor = c;
			return this;
		}

		public Args setPause(bool p) {
			pause = p;
			return this;
		}

		public Args setTime(float t) {
			time = t;
			return this;
		}

		public Args setDelay(float d) {
			delay = d;
			return this;
		}
	}

	private static MaterialTween _instance;
	public static MaterialTween instance {
		get {
			return _instance;
		}
	}
	private Dictionary<Material, Args> materialDict = new Dictionary<Material, Args>();

	void Awake() {
		if(_instance == null)
			_instance = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		List<Material> removeMaterials = new List<Material>();

		foreach (KeyValuePair<Material, Args> pair in materialDict) {
			Material mat = pair.Key;
			Args args    = pair.Value;
			if(args.pause) {
				continue ;
			}
			// Example: time 2, delay 1 and 2 seconds elapsed give t = (2 - 1) / 2 = 0.5; before
			// the delay ends t is negative and clamps to 0.
			float t = (args.deltaTime - args.delay) / args.time;
			t = Mathf.Clamp(t, 0.0f, 1.0f); 
			mat.color = Color.Lerp(args.fromColor, args.toColor, t);
			if (t >= 1.0f) {
				removeMaterials.Add(mat);
			}
			// Elapsed time is added after interpolating, so the first frame shows the start color.
			args.deltaTime += Time.deltaTime;
		}
		// Finished entries are removed after the loop because a Dictionary cannot be modified
		// while it is being enumerated.
		foreach (Material mat in removeMaterials) {
			materialDict.Remove(mat);
		}
	}

	void OnDestroy() {
		foreach (KeyValuePair<Material, Args> pair in materialDict) {
			Material mat = pair.Key;
			Args args    = pair.Value;
			mat.color = args.toColor;
		}
		materialDict.Clear();
	}

	void _colorTo(Material mat, Color c, float t, float d = 0.0f) {
		// A material that is already being tweened keeps its current tween, and the new request is
		// dropped.
		if(materialDict.ContainsKey(mat)) {
			return ;
		}
		Args args = new Args();
		args.setFromColor(mat.color).setToColor(c).setTime(t).setDelay(d);
		materialDict[mat] = args;
	}

	void _colorFrom(Material mat, Color c, float t, float d = 0.0f) {
		if(materialDict.ContainsKey(mat)) {
			return ;
		}
		Args args = new Args();
		args.setFromColor(c).setToColor(mat.color).setTime(t).setDelay(d);
		// The start color is applied immediately, and the material then animates back to the color
		// it had at call time.
		mat.color = c;
		materialDict[mat] = args;
	}

	void _pause(Material mat) {
		if(materialDict.ContainsKey(mat)) {
			materialDict[mat].pause = true;
		}
	}

	void _resume(Material mat) {
		if(materialDict.ContainsKey(mat)) {
			materialDict[mat].pause = false;
		}
	}

	void _stop(Material mat) {
		if(materialDict.ContainsKey(mat)) {
			materialDict.Remove(mat);
		}
	}

	public static void ColorTo(Material mat, Color c, float t, float d = 0.0f) {
		instance._colorTo(mat, c, t, d);
	}

	public static void ColorFrom(Material mat, Color c, float t, float d = 0.0f) {
		instance._colorFrom(mat, c, t, d);
	}

	public static void Pause(Material mat) {
		instance._pause(mat);
	}

	public static void Resume(Material mat) {
		instance._resume(mat);
	}

	public static void Stop(Material mat) {
		instance._stop(mat);
	}

	public static void ColorTo(GameObject gameObj, Color c, float t, float d = 0.0f, bool cascade = true) {
		// When cascade is set, children are tweened first, recursively; because materials are
		// shared, the first renderer to reach a material claims it and the duplicate check skips
		// the rest.
		if (cascade) {
			foreach (Transform trans in gameObj.transform) {
				ColorTo(trans.gameObject, c, t, d, cascade);
			}
		}
		if (gameObj.renderer != null) {
			instance._colorTo(gameObj.renderer.sharedMaterial, c, t, d);
		}
	}

	public static void ColorFrom(GameObject gameObj, Color c, float t, float d = 0.0f, bool cascade = true) {
		if (cascade) {
			foreach (Transform trans in gameObj.transform) {
				ColorFrom(trans.gameObject, c, t, d, cascade);
			}
		}
		if (gameObj.renderer != null) {
			instance._colorFrom(gameObj.renderer.sharedMaterial, c, t, d);
		}
	}

	public static void Pause(GameObject gameObj) {
		foreach (Transform trans in gameObj.transform) {
			Pause(trans.gameObject);
		}
		if(gameObj.renderer != null) {
			instance._pause(gameObj.renderer.sharedMaterial);
		}
	}

	public static void Resume(GameObject gameObj) {
		foreach (Transform trans in gameObj.transform) {
			Resume(trans.gameObject);
		}
		if(gameObj.renderer != null) {
			instance._resume(gameObj.renderer.sharedMaterial);
		}
	}

	public static void FadeFrom(Material mat, float from, float to, float d = 0.0f) {
		Color c = mat.color;
		c.a = from;
		// The third argument, named to, is passed as the duration; alpha is set to from and
		// animates back to the material's current alpha.
		instance._colorFrom(mat, c, to, d);
	}

	public static void FadeTo(Material mat, float to, float t, float d = 0.0f) {
		Color c = mat.color;
		c.a = to;
		instance._colorTo(mat, c, t, d);
	}
}
