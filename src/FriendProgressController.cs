using UnityEngine;

public class FriendProgressController : MonoBehaviour {
	public UITexture	profilePic;
	public UISprite		sprite;
	
	private float count;
	private bool picLoaded;
	
	public void Init(string fbID){
		// Resetting here restarts the fade when the controller is reused for another friend.
		count = 0;
		picLoaded = false;
		
		if (FB.IsLoggedIn){
			FB.API(Util.GetPictureURL(fbID, 50,50), Facebook.HttpMethod.GET, FriendPictureCallback);
		}
	}
	
	void Update(){
		// Fades the sprite in once the picture arrives, adding 0.05 alpha per frame, so about
		// twenty frames to full opacity.
		if (picLoaded && count < 1){
			count += 0.05f;
			sprite.alpha = count;
		}
	}
	
	public void FriendPictureCallback(FBResult result){
        if(result.Error != null){
            Debug.LogError(result.Error);
            return;
        }

		profilePic.mainTexture = result.Texture;	
		picLoaded = true;
    }
}
