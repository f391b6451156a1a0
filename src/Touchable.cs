using UnityEngine;

/// <summary>
/// Relays touch events to target by SendMessage; with no target every event is dropped.
/// </summary>
public class Touchable : MonoBehaviour, ITouchEvent {

	public GameObject target; // if target is set, send all messages to target
	public string onTapOverride;
	public object param;

	/// <summary>
	/// Set before each relay so the receiver can tell which Touchable sent it; null after a release
	/// with no hit.
	/// </summary>
	public static GameObject onTouchReceiver;

	void Start() {

	}

	// Called when first touch this object
	// OnTouchXXX, send message to targets
	public void OnTouchBegin() {
		if (target != null) {
			onTouchReceiver = this.gameObject;
			target.SendMessage ("OnTouchBegin", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Called when touch release
	public void OnTouchEnd() {
		if (target != null) {
			onTouchReceiver = this.gameObject;
			target.SendMessage ("OnTouchEnd", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Called when draged moved 
	public void OnTouchMoved() {
		if (target != null) {
			onTouchReceiver = this.gameObject;
			target.SendMessage ("OnTouchMoved", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnTap() {
		if (target != null) {
			onTouchReceiver = this.gameObject;

			string onTapMessageName;
			// A null or empty override falls back to the "OnTap" message.
			if (!string.IsNullOrEmpty(onTapOverride)) {
				onTapMessageName = onTapOverride;
			} else {
				onTapMessageName = "OnTap";
			}
			
			// A null param sends the message without an argument, so handlers need no parameter.
			if (param == null) {
				target.SendMessage (onTapMessageName, SendMessageOptions.DontRequireReceiver);
			} else {
				target.SendMessage (onTapMessageName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Called when touch released without hitting this object
	// target receives OnTouchEnd with no touch receiver set
	public void OnTouchEndNoHit() {
		if (target != null) {
			onTouchReceiver = null;
			target.SendMessage ("OnTouchEnd", SendMessageOptions.DontRequireReceiver);
		}
	}
}
