/*
 * A component whose Start and Update methods are both empty, so it does nothing.
 */
using UnityEngine;

public class ResetSaveManager : MonoBehaviour {
	
	private void Start() {
	}
	
	private void Update() {
	}
}
