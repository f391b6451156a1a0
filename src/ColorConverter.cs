using System.Globalization;
using UnityEngine;

public class ColorConverter {
	/// <summary>
	/// Six hex digits RRGGBB to an opaque colour, e.g. "FF4444".
	/// </summary>
	public static Color HexToColor(string hex) {
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}
}
