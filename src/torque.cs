using UnityEngine;

/// <summary>
/// Spins its Rigidbody while enabled; the triggers turn it on and off.
/// </summary>
public class torque : MonoBehaviour
{
	public Vector3 force;

	void FixedUpdate()
	{
		GetComponent<Rigidbody>().AddTorque(force);
	}
}
