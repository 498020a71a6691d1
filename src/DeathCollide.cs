/*
 * Any trigger contact sets a static death flag, which other scripts read.
 */
using UnityEngine;

public class DeathCollide : MonoBehaviour {
	public static bool died;
	public static bool deathFinal;

	private void OnTriggerEnter(Collider other) {
		died = true;
	}
}
