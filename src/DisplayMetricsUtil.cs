using UnityEngine;

public class DisplayMetricsUtil {
	/// <summary>
	/// Density-independent pixels to screen pixels, 160 dpi being one pixel per dp.
	/// </summary>
	public static float DpToPixel(float dp) {
		return dp * Screen.dpi / 160f;
	}
}
