/*
 * On start, loads the scene named InGameScene through Application.LoadLevel.
 */
using UnityEngine;

public class GotoGame : MonoBehaviour {
	void Start () {
		Application.LoadLevel("InGameScene");
	}
}
