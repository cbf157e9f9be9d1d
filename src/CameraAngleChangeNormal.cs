/*
 * Switches SmoothFollow to its normal camera angle when the player enters.
 */
using UnityEngine;

public class CameraAngleChangeNormal : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			SmoothFollow.ins.ChangeCameraAngleNormal();
		}
	}
}
