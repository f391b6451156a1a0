using UnityEngine;

public class Root2D : MonoBehaviour {
	
	// Root is a rectangle that represent everything will draw
	public int designWidth = 1080;
	public int designHeight = 1920;
	
	/// <summary>
	/// Screen-to-design ratio per axis, e.g. a 540x960 screen gives (0.5, 0.5).
	/// </summary>
	public Vector2 designRatio {
		get {
			return new Vector2((float)Screen.width / designWidth, 
				(float)Screen.height / designHeight);
		}
	}
}
