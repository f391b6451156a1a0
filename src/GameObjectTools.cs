/*
 * Destroys every child of a GameObject; Destroy takes effect after the frame, so the children stay
 * enumerable during the loop.
 */
using System;
using UnityEngine;

public class GameObjectTools {
	public GameObjectTools ()
	{
	}

	/// <summary>
	/// Removes all children.
	/// </summary>
	public static void removeAllChildren (GameObject go)
	{
		foreach (Transform child in go.transform) {
			UnityEngine.Object.Destroy (child.gameObject);
		}
	}
}
