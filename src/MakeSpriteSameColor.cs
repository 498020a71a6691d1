/*
 * Copies another sprite's color onto this object's UISprite every frame while active, keeping the
 * two matched.
 */
using UnityEngine;

public class MakeSpriteSameColor : MonoBehaviour
{
	private void Start()
	{
		this.thisSprite = base.gameObject.GetComponent<UISprite>();
	}

	private void Update()
	{
		if (this.thisSprite != null && this.colorFromThisObject != null && base.gameObject.activeInHierarchy)
		{
			this.thisSprite.color = this.colorFromThisObject.color;
		}
	}

	public UISprite colorFromThisObject;

	private UISprite thisSprite;
}
