/*
 * Spawns a notification panel from the Resources prefab. It parents the panel to the current UI
 * camera's top anchor in the Menu scene, or to its bottom anchor elsewhere. It then passes the
 * title, sprite and dark flag to the panel's NotificationInitializer.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {
	public static void Create(string title, string spriteName, bool dark = false) {
		
		bool flip = false;
		
		if(Application.loadedLevelName == "Menu"){
			flip = false;
		}
		else{
			flip = true;
		}
		
		Transform anchor = null;
        // With no current UI camera, no notification is created at all.
        if(UICamera.currentCamera == null){
            return;
        }
        // Only the camera's direct children are searched, and the first one whose UIAnchor has the
        // wanted side is used.
        foreach(Transform t in UICamera.currentCamera.transform){
			
			if(!flip){
				if((t.GetComponent<UIAnchor>() != null) && (t.GetComponent<UIAnchor>().side == UIAnchor.Side.Top)){
					anchor = t;
					break;
				}
			}
			else{
				if((t.GetComponent<UIAnchor>() != null) && (t.GetComponent<UIAnchor>().side == UIAnchor.Side.Bottom)){
					anchor = t;
					break;
				}
			}
		}

        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/NotificationPanel"));
        go.transform.parent = anchor;
        go.transform.localScale = Vector3.one;
		go.GetComponent<NotificationInitializer>().Init(title, spriteName, dark);
		if(flip){
			// The starting position is set after Init, and the tweens Init started then carry the
			// panel from here to its resting point.
			go.transform.localPosition = new Vector3(185f, -80f, -1f);
		}
		else{
			go.transform.localPosition = new Vector3(185f, 80f, -1f);
		}
    }
}
