/*
 * Switches SmoothFollow to its top camera angle when the player enters.
 */
using UnityEngine;

public class CameraAngleChanger : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			SmoothFollow.ins.ChangeCameraAngleTop();
		}	
	}
}
