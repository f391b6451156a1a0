// Stand-in for iTween (a Unity tween script carried as source): the "From" tweens of scale, position and alpha, each a component run by the engine's frame loop.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One running tween on its GameObject. A From tween puts the named values on the object at once and
/// brings them back to the object's own values (taken at the call) over "time" seconds after "delay"
/// seconds; then the values are exactly the own ones and the component destroys itself.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeOutBack, easeOutExpo }

	enum Kind { Scale, Move, Fade }

	Kind kind;
	bool hasX, hasY;
	float fromX, fromY, toX, toY, fromAlpha;
	Renderer[] renderers;
	float[] toAlpha;
	float time, delay, elapsed;
	EaseType ease;
	bool done;

	/// <summary>Key, value, key, value... into a table.</summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key and value pairs");
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Nothing to prepare here.</summary>
	public static void Init(GameObject target) { }

	/// <summary>Tweens on the object not yet finished, those still waiting for their delay included.</summary>
	public static int Count(GameObject target)
	{
		if (target == null) return 0;
		int n = 0;
		foreach (iTween t in target.GetComponents<iTween>())
			if (t != null && !t.done) n++;
		return n;
	}

	/// <summary>Keys "x", "y": the local scale to start from.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		if (target == null) return;
		Vector3 own = target.transform.localScale;
		Begin(target, args, Kind.Scale, own.x, own.y);
	}

	/// <summary>Keys "x", "y": the world position to start from.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		if (target == null) return;
		Vector3 own = target.transform.position;
		Begin(target, args, Kind.Move, own.x, own.y);
	}

	/// <summary>Key "alpha": the alpha to start from, on the object's renderer and every renderer below it.</summary>
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		if (target == null) return;
		iTween t = Begin(target, args, Kind.Fade, 0f, 0f);
		t.renderers = target.GetComponentsInChildren<Renderer>();
		t.toAlpha = new float[t.renderers.Length];
		for (int i = 0; i < t.renderers.Length; i++)
			t.toAlpha[i] = t.renderers[i].material.color.a;
		t.fromAlpha = args.ContainsKey("alpha") ? Number(args["alpha"]) : 0f;
		t.Apply(0f, false);
	}

	static iTween Begin(GameObject target, Hashtable args, Kind kind, float ownX, float ownY)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.toX = ownX;
		t.toY = ownY;
		t.hasX = args.ContainsKey("x");
		t.hasY = args.ContainsKey("y");
		t.fromX = t.hasX ? Number(args["x"]) : ownX;
		t.fromY = t.hasY ? Number(args["y"]) : ownY;
		t.time = args.ContainsKey("time") ? Number(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? Number(args["delay"]) : 0f;
		t.ease = EaseType.easeOutExpo;
		object e = args["easetype"];
		if (e is EaseType) t.ease = (EaseType)e;
		else if (e is string) Enum.TryParse((string)e, true, out t.ease);
		if (kind != Kind.Fade) t.Apply(0f, false);
		return t;
	}

	static float Number(object o) { return Convert.ToSingle(o, CultureInfo.InvariantCulture); }

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float p = time > 0f ? (elapsed - delay) / time : 1f;
		if (p < 1f)
		{
			Apply(Ease(ease, p), false);
			return;
		}
		done = true;
		Apply(1f, true);
		Destroy(this);
	}

	/// <summary>Puts the values at k of the way from the start values to the own ones (exactly the own ones at the end).</summary>
	void Apply(float k, bool end)
	{
		if (kind == Kind.Fade)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] == null) continue;
				Color c = renderers[i].material.color;
				c.a = end ? toAlpha[i] : fromAlpha + (toAlpha[i] - fromAlpha) * k;
				renderers[i].material.color = c;
			}
			return;
		}
		Vector3 v = kind == Kind.Scale ? transform.localScale : transform.position;
		if (hasX) v.x = end ? toX : fromX + (toX - fromX) * k;
		if (hasY) v.y = end ? toY : fromY + (toY - fromY) * k;
		if (kind == Kind.Scale) transform.localScale = v;
		else transform.position = v;
	}

	static float Ease(EaseType e, float t)
	{
		float u;
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: u = 1f - t; return 1f - u * u * u;
			case EaseType.easeInOutCubic:
				if (t < 0.5f) return 4f * t * t * t;
				u = 2f - 2f * t;
				return 1f - u * u * u / 2f;
			case EaseType.easeOutBack:
				const float s = 1.70158f;
				u = t - 1f;
				return 1f + (s + 1f) * u * u * u + s * u * u;
			default: return 1f - (float)Math.Pow(2, -10 * t);
		}
	}
}
