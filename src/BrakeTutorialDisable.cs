/*
 * Ends the brake tutorial when the player enters. It clears the static flag, restores normal time,
 * resets the player's drag, angular drag and mass, then deactivates this trigger.
 */
using UnityEngine;

public class BrakeTutorialDisable : MonoBehaviour 
{
	public Rigidbody body;

	void Start()
	{
		body = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
	}

	void OnTriggerEnter(Collider obj)
	{
		if(obj.gameObject.CompareTag("Player"))
		{
			BrakeTutorialEnable.isBrakeTutorialEnable = false;

			GameManager.instance.DisableBrakeTutorialControls();

			Time.timeScale = 1f;

			if(body != null)
			{
				body.drag = 1f;
				body.angularDrag = 2.5f;
				body.mass = 2f;
			}

			gameObject.SetActive(false);
		}
	}
}
