/*
 * Keeps an orthographic camera at one world unit per screen pixel, with the view's top-left corner
 * at the world origin and a Content child placed at that corner. Awake sets up the camera and runs
 * Calculate once. FixedUpdate repeats it every 50th frame, so later screen size changes rescale
 * Content.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour {

	public bool calculatePosition = true;
	public bool detectScreenSizeChange = true;
	
	#region --- Private ---
	private Transform content;
	private Transform _transform;
	private Camera _camera;
	
	private int frameCounter;
	private int inverseFrameRate;
	
	// detect screen size change
	private Vector2 oldScreenSize;
	private Vector2 originalScreenSize;

	private void Awake() {
		_transform = transform;
		
		_camera = camera;
		_camera.isOrthoGraphic = true;
		_camera.nearClipPlane = 0f;
		
		originalScreenSize = Tools2DTools.getScreenSize();
		oldScreenSize = originalScreenSize;
		
		content = _transform.Find("Content");
		if (content == null) {
			content = new GameObject("Content").GetComponent<Transform>();
		}
		content.parent = _transform;

		Calculate();
	}

	private void FixedUpdate() {
		if (!detectScreenSizeChange || Time.frameCount % 50 != 0) {
			return;
		}
		// check screen size change
		// if screen size change content scale change
		Calculate();
	}

	private void Calculate() {
		float vSize = Screen.height / 2;
		_camera.orthographicSize = vSize;
		
		// Set camera position
		// If camera can set position, set camera position
		Vector3 cameraPos = new Vector3(vSize * _camera.aspect, -vSize, -1);
		if (calculatePosition) {
			_transform.position = cameraPos;
		}
		
		// Content need no Z position
		content.position = _transform.position - cameraPos;
		
		
		// Set content size
		Vector2 newScreenSize = Tools2DTools.getScreenSize();
		if (newScreenSize == oldScreenSize) {
			return;
		}
		
		float contentWidthRatio = newScreenSize.x / originalScreenSize.x;
		float contentHeightRatio = newScreenSize.y / originalScreenSize.y;
		// Content scales uniformly by the smaller ratio. For example, a 1080x1920 screen becoming
		// 2160x1920 gives ratios 2 and 1, so the scale is 1.
		float contentScaleRatio = Mathf.Min(contentWidthRatio, contentHeightRatio);
		
		content.transform.localScale = 
			new Vector3(contentScaleRatio, contentScaleRatio, 1f);
		
		oldScreenSize = newScreenSize;
	}
	#endregion
}
