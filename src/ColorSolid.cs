/*
 * At Awake, gives the renderer its own unlit material tinted with mainColor, and destroys that
 * material along with the component.
 */
using UnityEngine;

public class ColorSolid : MonoBehaviour {
	
	public Color mainColor;
	
	#region --- Private ---
	private Material customMaterial;
	private Color _mainColor; // when user change color, detect it
	
	private void Awake() {
		// _mainColor starts at the default Color, so a mainColor left at that default keeps the
		// renderer's existing material.
		if (mainColor != _mainColor) {
			if (customMaterial == null) {
				customMaterial = new Material(Shader.Find("Unlit/AlphaSelfIllumWithFade"));
			}
			customMaterial.color = _mainColor = mainColor;
			renderer.material = customMaterial;
		}
	}

	private void OnDestroy() {
		if (customMaterial != null) {
			Destroy(customMaterial);
		}
	}
	#endregion
}
