/*
 * A click on the start button sets a static flag, which other scripts read.
 */
using UnityEngine;

public class StartPress : MonoBehaviour {
	public static bool pressed;

	private void OnClick() {
		pressed = true;
	}
}
