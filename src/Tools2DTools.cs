using UnityEngine;

public class Tools2DTools {

	// Resize object while keep parent and children transform
	// Unity object can not change size, so make it like changed size
	// No parm child because Object2D component dont has child property.
	public static void setSize(Object2D obj, Vector2 newScale, bool notChangeChildSize) {
		// If notChangeChildSize on child
		Transform[] childs = new Transform[obj.transform.childCount];
		int i = 0;
		if (notChangeChildSize) {
			foreach (Transform child in obj.transform) {
				childs[i++] = child;
			}
			// Children are detached and reattached so their world scale is not altered by the new
			// size.
			obj.transform.DetachChildren();
		}
		
		Transform parent = obj.transform.parent;
		obj.transform.parent = null;
		obj.transform.localScale = new Vector3(newScale.x, newScale.y, 1f);
		obj.transform.parent = parent;
		
		if (notChangeChildSize) {
			// Order is lost only if the same-length array was left unfilled; it is filled only
			// when notChangeChildSize is true.
			foreach (Transform child in childs) {
				child.parent = obj.transform;
			}
		}
	}

	public static void setPosition (Object2D obj, Vector2 newPosition) {
		obj.transform.position = new Vector3(newPosition.x, newPosition.y, obj.transform.position.z);
	}

	public static Vector2 vector3To2(Vector3 v) {
		return new Vector2(v.x, v.y);
	}

	public static Vector2 getScreenSize() {
		return new Vector2(Screen.width, Screen.height);
	}
}
