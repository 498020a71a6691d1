/*
 * Scrolls the object along its own down axis each frame, wrapping it back once local x reaches
 * 1100.
 */
using UnityEngine;

public class MenuArrow : MonoBehaviour
{

    void Update()
    {
        gameObject.transform.Translate(Vector3.down * Time.deltaTime * 0.07f);

		if(gameObject.transform.localPosition.x >= 1100.0f)
		{
			gameObject.transform.localPosition = new Vector3(-1300.0f, 0.0f, -300.0f);
		}

    }
}
