/*
 * Keeps a minimap camera centred in x and y on a target while keeping its own z. The target is the
 * object tagged Start, found after one second; it becomes Char once StartPress.pressed and returns
 * to Start on death.
 */
using System;
using System.Collections;
using UnityEngine;

public class MiniMapCameraFollow : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.StartDelay());
	}

	private IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(1f);
		this.target = GameObject.FindGameObjectWithTag("Start");
	}

	private void Update()
	{
		if (StartPress.pressed && (this.target == null || this.target.tag != "Char"))
		{
			this.target = GameObject.FindGameObjectWithTag("Char");
		}
		if (DeathCollide.died)
		{
			this.target = GameObject.FindGameObjectWithTag("Start");
		}
		if (MiniMapCameraFollow.restartedLevel)
		{
			if (this.target == null || this.target.tag != "Start")
			{
				this.target = GameObject.FindGameObjectWithTag("Start");
			}
			// restartedLevel is a one-shot static flag, cleared once handled.
			MiniMapCameraFollow.restartedLevel = false;
		}
		if (this.target)
		{
			base.transform.position = new Vector3(this.target.transform.position.x, this.target.transform.position.y, base.transform.position.z);
		}
	}

	public static bool restartedLevel = false;

	private GameObject target;
}
