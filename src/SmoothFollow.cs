using UnityEngine;

/// <summary>
/// Follows the target at a distance and a height, looking down at it from its angle.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public static SmoothFollow ins;
	public Transform target;
	public float distance = 10f;
	public float height = 3f;
	public float angle = 15f;

	void Awake()
	{
		ins = this;
	}

	void LateUpdate()
	{
		transform.position = Vector3.Lerp(transform.position, target.position + new Vector3(0, height, -distance), Time.deltaTime * 2);
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(angle, 0, 0), Time.deltaTime * 2);
	}

	public void ChangeCameraAngleTop()
	{
		height = 12f;
		angle = 60f;
	}

	public void ChangeCameraAngleNormal()
	{
		height = 3f;
		angle = 15f;
	}
}
