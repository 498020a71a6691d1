/*
 * Drives one notification panel from its appearance to its removal. Init fills the label and
 * sprite, picks how long the panel stays, slides it in and schedules Hide. Hide fades the panel
 * and slides it out, then schedules Delete, which destroys the object. The only state carried
 * between these calls is waitTime, which Init resets on every call.
 */
using UnityEngine;

public class NotificationInitializer : MonoBehaviour {
		
	//Objects
	public UILabel label;
	public UISprite sprite;
	public GameObject coll;
    public AudioSource cheerSound;
    public AudioSource yaySound;

	//Vars
	private float waitTime = 4f;
	
	public void Init(string title, string spriteName, bool dark){

		//Play Sound
		if(title == LocalizationController.Instance().LocalizedString("LOC_KEY_Menu_TrophyUnlocked")){
            if((yaySound != null) && (PlayerPrefs.GetInt("Sound", 0) == 0)){
                yaySound.volume = 0.5f;
                yaySound.Play();
            }
		}

		coll.SetActive(false);
		waitTime = 4f;
		label.text = "" + title;
		sprite.spriteName = spriteName;
        // Sprites outside this list are enlarged to 1.4; the listed ones keep whatever scale the
        // prefab gave them.
        if((spriteName != "sync") && (spriteName != "life") && (spriteName != "maxlife") && (spriteName != "noads") && (spriteName != "shieldpu") && (spriteName != "slowpu") && (spriteName != "trail") && (spriteName != "unlock") && (spriteName != "vip")){
            sprite.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        }
		if(dark){
            sprite.color = new Color(0.6f, 0.6f, 0.6f);
		}
		else{
            sprite.color = Color.white;
		}
		if(spriteName == "sync"){
			coll.SetActive(true);
		}
		else if((spriteName == "slowpu") && (Application.loadedLevelName == "Menu")){
			waitTime = 1f;
		}

		//Animation:
		float ypos = 0f;
		// The resting y is 80 when ads are removed, the tutorial isn't finished or
		// NetworkManager.ShowAds is false, and 150 otherwise. The Menu scene ignores this value
		// and tweens to y -80.
		if((PlayerPrefs.GetInt("RemoveAds", 0) == 1) || (PlayerPrefs.GetInt("TutorialFinished", 0) == 0) || (!NetworkManager.ShowAds)){
			ypos = 80f;
		}
		else{
			ypos = 150f;
		}
		TweenAlpha.Begin(gameObject, 0.35f, 1f);
		if(Application.loadedLevelName == "Menu"){
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", new Vector3(185f, -80f, -1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic)); 
		}
		else{
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", new Vector3(185f, ypos, -1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo)); 
		}
		// Hide runs waitTime seconds after the 0.5 second slide begins, so with the default of 4
		// the panel rests for about 3.5 seconds.
		Invoke("Hide", waitTime); 
	}		
	
	private void Hide(){
		TweenAlpha.Begin(gameObject, 0.2f, 0f);
		if(Application.loadedLevelName == "Menu"){
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", new Vector3(0f, 100f, -1f), "time", 0.5f, "easetype", iTween.EaseType.easeInExpo)); 
		}
		else{
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", new Vector3(0f, -100f, -1f), "time", 0.5f, "easetype", iTween.EaseType.easeInExpo)); 
		}
		// Delete waits 0.5 seconds, the length of the exit slide, so the object is destroyed only
		// after it has moved off.
		Invoke("Delete", 0.5f);
	}
	
	private void Delete(){
		Destroy(gameObject);
	}
}
