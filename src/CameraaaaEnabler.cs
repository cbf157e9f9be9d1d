/*
 * Starts a level with the main rig's camera off and this animator stopped. EnebalerMainCamera then
 * hands over to the main camera and starts the animator. On a respawn, Start skips straight to the
 * main camera.
 */
using UnityEngine;

public class CameraaaaEnabler : MonoBehaviour 
{
	public GameObject cameraaaaa;
	public Animator animms;

	void Start () 
	{
		cameraaaaa = GameObject.FindGameObjectWithTag ("MainCamera");


		cameraaaaa.transform.GetChild (0).GetChild (0).GetComponent<Camera> ().enabled = false;
		animms.enabled = false;

		if(GameManager.isRespawn)
		{
			gameObject.SetActive(false);
			cameraaaaa.SetActive(true);
			cameraaaaa.transform.GetChild(0).GetChild(0).GetComponent<Camera>().enabled = true;
		}
	}

	public void EnebalerMainCamera()
	{
		cameraaaaa.SetActive(true);
		cameraaaaa.transform.GetChild(0).GetChild(0).GetComponent<Camera> ().enabled = true;
		gameObject.SetActive(false);
		animms.enabled = true;
	}
}
