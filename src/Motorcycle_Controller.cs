using UnityEngine;

/// <summary>
/// The bike's parts and the flags that the triggers set; the driving itself is not part of these scripts.
/// </summary>
public class Motorcycle_Controller : MonoBehaviour
{
	public static Motorcycle_Controller instance;
	public static bool isControllable;
	public static bool crash;
	public static bool crashed;
	public static bool isAccelerateTurorial;
	public static bool isBrakeTurorial;
	public static bool isLeftRightTurorial;
	public Rigidbody body;
	public Rigidbody frontFork;
	public Rigidbody frontWheel;
	public Rigidbody rearFork;
	public Rigidbody rearWheel;
	public GameObject leftHand;
	public GameObject rightHand;
	public GameObject leftFoot;
	public GameObject rightFoot;
	public GameObject hips;
	public float boost = 1f;
	public bool is_OverrideControls;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Static flags outlive the scene, so they are reset here on each load.
		isControllable = true;
		crash = false;
		crashed = false;
		isAccelerateTurorial = false;
		isBrakeTurorial = false;
		isLeftRightTurorial = false;
	}
}
