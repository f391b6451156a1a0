using UnityEngine;

/// <summary>
/// Sizes then positions this object from anchors, in world pixels, then recomputes every Object2D
/// below it.
/// </summary>
public class Object2D : MonoBehaviour {
	
	// One frame can have two circular references
	// Object can modify itself by one anchor type, and parent can modify by other anchor type
	// Pass all object is slow, so Run present frame
	// And recalculate at next frame.
	// After animation complete, set pass count add 1, that move logic complete.
	public int extraRunPasses;
	/// <summary>
	/// Remaining recalculation passes; each FixedUpdate runs one while it is above zero.
	/// </summary>
	int passCounter;

	// Root
	// If root is null, will find root component at first parent
	public Root2D root;

	
	// Anchor
	// Specify horizontal anchor
	public Object2D horizontalAnchorTarget;
	public enum HAnchor { None, LeftInside, LeftOutside, RightInside, RightOutside, Middle }
	public HAnchor horizontalAnchor = HAnchor.None;

	// Specify verical anchor
	public Object2D verticalAnchorTarget;
	public enum VAnchor { None, TopInside, TopOutside, BottomInside, BottomOutside, Middle }
	public VAnchor verticalAnchor = VAnchor.None;

	// Specify anchor offset
	public enum LengthType { TargetPercentage, AbsolutePixel, RelativePixel, DP }

	public float anchorOffsetWidth = 0f;
	public LengthType anchorOffsetWidthType = LengthType.TargetPercentage;
	public float anchorOffsetHeight = 0f;
	public LengthType anchorOffsetHeightType = LengthType.TargetPercentage;


	// Pivot config
	public bool isHorizontalAnchorTargetCenterPivot = true;// Default value is true, Will explain center pivot
	public bool isVerticalAnchorTargetCenterPivot = true;
	
	public bool isThisCenterPivot = true;

	
	// Size

	// Width
	public enum WidthLengthType { NoChange, TargetPercentage, AbsolutePixel, RelativePixel, DP }
	public float width = 1f;
	public WidthLengthType widthType = WidthLengthType.NoChange;

	public Object2D widthReferenceTarget; // If null use screen width
	public enum ReferenceType { Width, Height }
	public ReferenceType widthReferenceType = ReferenceType.Width;

	// Height
	public enum HeightLengthType { NoChange, TargetPercentage, 
		AbsolutePixel, RelativePixel, ThisWidthPercent, KeepAspect, DP }
	public float height = 1f;
	public HeightLengthType heightType = HeightLengthType.NoChange;

	public Object2D heightReferenceTarget; // If null use screen height
	public ReferenceType heightReferenceType = ReferenceType.Height;
	
	// Advenced config
	public bool scaleWithChild = false;
	public float afterScale = 1f;
	
	#region --- Unity callback
	// Use awake for init data
	// Avoid Update that queue.
	void Awake() {
		if (root == null) {
			root = this.transform.root.GetComponentInChildren<Root2D>();
		}
		
		// Set Counter
		passCounter = extraRunPasses;
		
		Calculate();
	}
	
	void Start() {

	}

	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) {
			// Coming back from pause runs five extra passes, since the screen may have changed
			// meanwhile.
			reflow(5);
		}
	}
	
	void FixedUpdate() {
		if (passCounter > 0) {
			Calculate();
		}
	}
	#endregion
	
	public void reflow(int passes = 1) {
		// Adds to the pending passes rather than replacing them, so overlapping requests all run.
		passCounter += passes;
	}
	
	// Calcuate size first, then calculate position
	// All logic should not use transform.localScale = ? and transform.position = ?
	// Directly use setSize(Vector2, Bool) setPosition(Vector2) instead
	// If needed, modify Tools2D.
	void Calculate() {
		// Size first, because positioning reads this object's lossyScale.
		CalculateSize();
		CalculatePosition();
		
		// Don't forget descease counter; it stops at zero, as a parent's pass also runs this one
		if (passCounter > 0) {
			passCounter --;
		}
		
		// Recursive calculate
		Object2D[] objs = this.GetComponentsInChildren<Object2D>();
		foreach (Object2D obj in objs) {
			if (obj == this) {
				continue;
			}
			obj.Calculate();
		}
	}

	// 1. Compute object position by anchor
	//    anchorTarget can empty, so object will always relative to screen
	// 2. Modify position by self anchor.
	//    This can used to make object always relative to screen rightbottom or 
	//    other target
 	void CalculatePosition() {
		// No anchor
		if (horizontalAnchor == HAnchor.None 
			&& verticalAnchor == VAnchor.None) {
			return;
		}

		// Anchor Target Object's position and size
		Vector2 horizontalAnchorTargetPosition;
		Vector2 verticalAnchorTargetPosition;
		Vector2 horizontalAnchorTargetSize;
		Vector2 verticalAnchorTargetSize;

		if (horizontalAnchorTarget != null) {
			horizontalAnchorTargetPosition = Tools2DTools.vector3To2(
				horizontalAnchorTarget.gameObject.transform.position);
			horizontalAnchorTargetSize = Tools2DTools.vector3To2(
				horizontalAnchorTarget.gameObject.transform.lossyScale);
			// If horizontal anchor target is not null and horizontal center, 
			// modify target's position to left top, easy to calculate horizontal position
			if (isHorizontalAnchorTargetCenterPivot) {
				// Moves a centre-pivot target's position to its top-left corner, which every
				// anchor case below assumes.
				horizontalAnchorTargetPosition.x -= horizontalAnchorTargetSize.x / 2f;
				horizontalAnchorTargetPosition.y += horizontalAnchorTargetSize.y / 2f;
			}

		}
		else {// If horizontal anchor target is null, use root position
			horizontalAnchorTargetPosition = new Vector2(0f, 0f);
			// With no target the screen is the reference: top-left at origin, screen pixels as
			// size.
			horizontalAnchorTargetSize = Tools2DTools.getScreenSize();
		}

		if (verticalAnchorTarget != null) {
			verticalAnchorTargetPosition = Tools2DTools.vector3To2(
				verticalAnchorTarget.gameObject.transform.position);
			verticalAnchorTargetSize = Tools2DTools.vector3To2(
				verticalAnchorTarget.gameObject.transform.lossyScale);
			// If vertical anchor target is not null and vertical center, 
			// modify target's position to left top, easy to calculate vertical position
			if (isVerticalAnchorTargetCenterPivot) {
				verticalAnchorTargetPosition.x -= verticalAnchorTargetSize.x / 2f;
				verticalAnchorTargetPosition.y += verticalAnchorTargetSize.y / 2f;
			}

		}
		else {// If vertical anchor target is null, use root position
			verticalAnchorTargetPosition = new Vector2(0f, 0f);
			verticalAnchorTargetSize = Tools2DTools.getScreenSize();
		}
		
		// Anchor offset
		Vector2 anchorOffset = Vector2.zero;
		
		switch (anchorOffsetWidthType) {
		case Object2D.LengthType.TargetPercentage:
			// Percentage of the target size, e.g. 0.1 of a 1080-wide screen is 108.
			anchorOffset.x = horizontalAnchorTargetSize.x * anchorOffsetWidth;
			break;
		case Object2D.LengthType.AbsolutePixel:
			anchorOffset.x = anchorOffsetWidth;
			break;
		case Object2D.LengthType.RelativePixel:
			// root must be set here, or this dereferences null.
			anchorOffset.x = anchorOffsetWidth * root.designRatio.x;
			break;
		case Object2D.LengthType.DP:
			anchorOffset.x = DisplayMetricsUtil.DpToPixel(anchorOffsetWidth);
			break;
		}
		
		switch (anchorOffsetHeightType) {
		case Object2D.LengthType.TargetPercentage:
			anchorOffset.y = verticalAnchorTargetSize.y * anchorOffsetHeight;
			break;
		case Object2D.LengthType.AbsolutePixel:
			anchorOffset.y = anchorOffsetHeight;
			break;
		case Object2D.LengthType.RelativePixel:
			anchorOffset.y = anchorOffsetHeight * root.designRatio.y;
			break;
		case Object2D.LengthType.DP:
			anchorOffset.y = DisplayMetricsUtil.DpToPixel(anchorOffsetHeight);
			break;
		}

		// Get delta, is used for detect pivot
		Vector2 delta = new Vector2(this.transform.lossyScale.x / 2f, this.transform.lossyScale.y / 2f);

		Vector3 position = this.transform.position;
		switch (horizontalAnchor) {
		case Object2D.HAnchor.LeftInside:
			position.x = horizontalAnchorTargetPosition.x;
			if (isThisCenterPivot) position.x += delta.x;
			position.x += anchorOffset.x;
			break;
		case Object2D.HAnchor.LeftOutside:
			// Outside anchors place the object beyond the target's edge; offsets push it further
			// away.
			position.x = horizontalAnchorTargetPosition.x - this.transform.lossyScale.x;
			if (isThisCenterPivot) position.x += delta.x;
			position.x -= anchorOffset.x;
			break;
		case Object2D.HAnchor.RightInside:
			position.x = horizontalAnchorTargetPosition.x + horizontalAnchorTargetSize.x 
				- this.transform.lossyScale.x;
			if (isThisCenterPivot) position.x += delta.x;
			position.x -= anchorOffset.x;
			break;
		case Object2D.HAnchor.RightOutside:
			position.x = horizontalAnchorTargetPosition.x + horizontalAnchorTargetSize.x;
			if (isThisCenterPivot) position.x += delta.x;
			position.x += anchorOffset.x;
			break;
		case Object2D.HAnchor.Middle:
			position.x = horizontalAnchorTargetPosition.x + horizontalAnchorTargetSize.x/2f;
			if (!isThisCenterPivot) position.x -= delta.x;
			position.x += anchorOffset.x;
			break;
		}
		
		switch (verticalAnchor) {
		case Object2D.VAnchor.TopInside:
			position.y = verticalAnchorTargetPosition.y;
			if (isThisCenterPivot) position.y -= delta.y;
			position.y -= anchorOffset.y;
			break;
		case Object2D.VAnchor.TopOutside:
			// Y falls downwards, so TopOutside rises above the target's top edge by this object's
			// height.
			position.y = verticalAnchorTargetPosition.y + this.transform.lossyScale.y;
			if (isThisCenterPivot) position.y -= delta.y;
			position.y += anchorOffset.y;
			break;
		case Object2D.VAnchor.BottomInside:
			position.y = verticalAnchorTargetPosition.y - verticalAnchorTargetSize.y 
				+ this.transform.lossyScale.y;
			if (isThisCenterPivot) position.y -= delta.y;
			position.y += anchorOffset.y;
			break;
		case Object2D.VAnchor.BottomOutside:
			position.y = verticalAnchorTargetPosition.y - verticalAnchorTargetSize.y;
			if (isThisCenterPivot) position.y -= delta.y;
			position.y -= anchorOffset.y;
			break;
		case Object2D.VAnchor.Middle:
			// Middle subtracts half the height because y decreases going down.
			position.y = verticalAnchorTargetPosition.y - verticalAnchorTargetSize.y/2f;
			if (!isThisCenterPivot) position.y += delta.y;
			position.y -= anchorOffset.y;
			break;
		}
		
		this.transform.position = position;
		
	}
	
 	void CalculateSize() {
		// Both NoChange skips setSize, so afterScale applies only when at least one axis is sized.
		if (widthType == Object2D.WidthLengthType.NoChange 
			&& heightType == Object2D.HeightLengthType.NoChange) {
			return;
		}
		
		// Horizontal
		Vector2 newScale = Tools2DTools.vector3To2(this.transform.lossyScale);
		switch (widthType) {
		case Object2D.WidthLengthType.TargetPercentage:
			Vector2 referenceScale;
	 		if (widthReferenceTarget == null) {
				referenceScale = Tools2DTools.getScreenSize();
			}
			else {
				// Uses world size of the reference, so its own parents' scale is included.
				referenceScale = widthReferenceTarget.transform.lossyScale;
			}
			
			if (widthReferenceType == ReferenceType.Width) {
				newScale.x = referenceScale.x * width;
			}
			else {
				newScale.x = referenceScale.y * width;
			}
			break;
		case Object2D.WidthLengthType.AbsolutePixel:
			newScale.x = width;
			break;
		case Object2D.WidthLengthType.RelativePixel:
			newScale.x = width * root.designRatio.x;
			break;
		case Object2D.WidthLengthType.DP:
			newScale.x = DisplayMetricsUtil.DpToPixel(width);
			break;
		}
		
		// Vertical
		switch (heightType) {
		case Object2D.HeightLengthType.TargetPercentage:
			Vector2 referenceScale;
			if (heightReferenceTarget == null) {
				referenceScale = Tools2DTools.getScreenSize();
			}
			else {
				referenceScale = heightReferenceTarget.transform.lossyScale;
			}
			
			if (heightReferenceType == ReferenceType.Height) {
				newScale.y = referenceScale.y * height;
			}
			else {
				newScale.y = referenceScale.x * height;
			}
			break;
		case Object2D.HeightLengthType.AbsolutePixel:
			newScale.y = height;
			break;
		case Object2D.HeightLengthType.RelativePixel:
			newScale.y = height * root.designRatio.y;
			break;
		case Object2D.HeightLengthType.ThisWidthPercent:
			newScale.y = newScale.x * height;
			break;
		case Object2D.HeightLengthType.KeepAspect:
			// Scales height by the same factor as width, e.g. 100x50 widened to 200 gives 100
			// high.
			newScale.y *= newScale.x / this.transform.lossyScale.x;
			break;
		case Object2D.HeightLengthType.DP:
			newScale.y = DisplayMetricsUtil.DpToPixel(height);
			break;
		}
		
		newScale.x *= afterScale;
		newScale.y *= afterScale;
		
		// scaleWithChild false means children are detached during resize and keep their world
		// size.
		Tools2DTools.setSize(this, newScale, !scaleWithChild);
	}
}
