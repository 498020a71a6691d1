/*
 * Tints this object's particle system by LevelLoader.difficulty, outside the Menu scene only.
 * Start applies the colour, then schedules Check 0.1 seconds later to apply the same mapping
 * again. Any change to the difficulty within that interval is therefore picked up.
 */
using UnityEngine;

public class ParticleColorChange : MonoBehaviour {
	
	private ParticleSystem thisSystem;
	
	private void Start() {
        // In the Menu scene thisSystem stays unset and Check is never scheduled.
        if(Application.loadedLevelName == "Menu"){
            return;
        }
		thisSystem = GetComponent<ParticleSystem>();
		switch(LevelLoader.difficulty){
		case "Very Easy":
			thisSystem.startColor = new Color(0f, 0.42352942f, 0.65882355f);
			break;
		case "Easy":
			thisSystem.startColor = new Color(0.1254902f, 0.5882353f, 0.33333334f);
			break;
		case "Moderate":
			thisSystem.startColor = new Color(0.37254903f, 0.28235295f, 0.5764706f);
			break;
		case "Hard":
			thisSystem.startColor = new Color(0.83137256f, 0.7176471f, 0.16078432f);
			break;
		case "Very Hard":
			thisSystem.startColor = new Color(0.8784314f, 0.5254902f, 0.101960786f);
			break;
		case "Super Hard":
			thisSystem.startColor = new Color(0.8509804f, 0.27450982f, 0.21960784f);
			break;
		default:
			// An unknown difficulty string falls back to the same colour as Very Easy.
			thisSystem.startColor = new Color(0f, 0.42352942f, 0.65882355f);
			break;
		}
		Invoke("Check", 0.1f);
	}
	
	/// <summary>
	/// This relies on Start having assigned thisSystem, and Start is the only place that schedules
	/// it.
	/// </summary>
	private void Check(){
		switch(LevelLoader.difficulty){
		case "Very Easy":
			thisSystem.startColor = new Color(0f, 0.42352942f, 0.65882355f);
			break;
		case "Easy":
			thisSystem.startColor = new Color(0.1254902f, 0.5882353f, 0.33333334f);
			break;
		case "Moderate":
			thisSystem.startColor = new Color(0.37254903f, 0.28235295f, 0.5764706f);
			break;
		case "Hard":
			thisSystem.startColor = new Color(0.83137256f, 0.7176471f, 0.16078432f);
			break;
		case "Very Hard":
			thisSystem.startColor = new Color(0.8784314f, 0.5254902f, 0.101960786f);
			break;
		case "Super Hard":
			thisSystem.startColor = new Color(0.8509804f, 0.27450982f, 0.21960784f);
			break;
		default:
			thisSystem.startColor = new Color(0f, 0.42352942f, 0.65882355f);
			break;
		}
	}
}
