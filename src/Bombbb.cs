/*
 * When an object tagged "tyre" enters, spawns the explosion prefab at the TNT's position and
 * rotation, then hides the TNT a quarter second later.
 */
using UnityEngine;

public class Bombbb : MonoBehaviour 
{
	
	public GameObject tnt;
	public GameObject explosion;

	
	void OnTriggerEnter (Collider other) 
	{
		if (other.tag =="tyre")
		{
			Invoke("TNTExploder", 0f);
		}
	}
	
	void TNTExploder()
	{
		Instantiate(explosion, tnt.transform.position, tnt.transform.rotation);
		Invoke("HideTNT", 0.25f);
	}

	void HideTNT()
	{
		tnt.SetActive (false);
		
		if (tnt.activeSelf) 
		{
			tnt.SetActive (false);
			Destroy (tnt);
		}
	}
}
