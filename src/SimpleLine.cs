/*
 * Creates a GameObject with a two-point LineRenderer of constant width, optionally parented, and
 * uses the shared GUI/Text Shader material when no material is given.
 */
using UnityEngine;

public class SimpleLine {
	public SimpleLine () {}
	public static Material mat = new Material(Shader.Find("GUI/Text Shader"));

	public static void DrawByLineRenderer(Vector3 startPoint, Vector3 endPoint, float width, Material m, GameObject parentObj) {
		GameObject line = new GameObject();
		if(parentObj) {
			line.transform.parent = parentObj.transform;
		}
		LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
		lineRenderer.receiveShadows = false;
		lineRenderer.castShadows = false;
		// Unity's bool conversion treats a null or destroyed material as false, which selects the
		// shared material.
		lineRenderer.material = m ? m : mat;
		lineRenderer.SetWidth(width, width);
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, startPoint);
		lineRenderer.SetPosition(1, endPoint);
	}
}
