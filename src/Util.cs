/*
 * Builds a picture path from an ID and a size. The tablet check holds when the long side of the
 * screen is under 1.5 times the short side: 768x1024 gives 1.33 (true), and 640x1136 gives 1.78
 * (false).
 */
using UnityEngine;

public class Util {
	public static string GetPictureURL(string facebookID, int width, int height) {
		return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
	}

	// A 4:3-like screen rather than a phone's.
	public static bool isTablet() {
		return (float)System.Math.Max(Screen.width, Screen.height) / System.Math.Min(Screen.width, Screen.height) < 1.5f;
	}
}
