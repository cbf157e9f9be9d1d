/*
 * Runs the brake tutorial until the "TutorialBrake" preference is set. Start shows this trigger
 * and its hurdles only while the preference is 0. Entering the trigger stores the preference,
 * stops the rear wheel through BodyTrigger.ins and makes the body heavy and draggy.
 */
using UnityEngine;

public class BrakeTutorialEnable : MonoBehaviour 
{
	public static bool isBrakeTutorialEnable;
	public GameObject[] hurdles;
	public Rigidbody body;

	void Start () 
	{
		isBrakeTutorialEnable = false;

		if(PlayerPrefs.GetInt("TutorialBrake",0) == 0)
		{
			gameObject.SetActive(true);
			for(int i =0;i<=hurdles.Length-1;i++)
			{
				hurdles[i].SetActive(true);
			}	
		}
		else
		{
			for(int i =0;i<=hurdles.Length-1;i++)
			{
				hurdles[i].SetActive(false);
			}
			gameObject.SetActive(false);
		}

		body = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
	}

	public void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameManager.instance.EnableBrakeTutorialControls();
			PlayerPrefs.SetInt("TutorialBrake",1);

			isBrakeTutorialEnable = true;
			BodyTrigger.ins.Level8DownTraining();

			if(body != null)
			{
				body.drag = 2f;
				body.angularDrag = 2f;
				body.mass = 15f;
			}
		
			// Pauses the game until BrakeTutorialDisable sets the time scale back to 1.
			Time.timeScale = 0f;
			
			gameObject.SetActive(false);
		}
	}
}
