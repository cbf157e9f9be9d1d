/*
 * A trigger on the rider's body, a child of the motorcycle, reacts to whatever it touches
 * according to that object's tag. Tagged zones complete the level, drive scripted props
 * (animators, torque, kinematic switches), start tutorials, set boost and gravity, or push the
 * bike while it stays inside. Any tag not handled and not in the exclusion list counts as a crash.
 * Completion and crash set static flags (finish here, Motorcycle_Controller.crash) that Update
 * polls every frame to move the main camera. Start must run before a crash because it creates the
 * audio sources played then, and it sets ins, which BrakeTutorialEnable uses.
 */
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;

public class BodyTrigger : MonoBehaviour
{
	/// <summary>
	/// Static flag set false in Start and true on reaching a "Complete" zone; while it is true,
	/// Update eases the camera toward the finish view every frame.
	/// </summary>
	public static bool finish;
	/// <summary>
	/// Set in Start, so the last instance to start is the one other scripts reach.
	/// </summary>
	public static BodyTrigger ins;
	public AudioClip bonesCrackSound;
	public AudioClip hitSound;
	public AudioClip oohCrowdSound;
	/// <summary>
	/// Animator on the main camera whose layer 1 weight is set to 0 on entering a "cam" zone and
	/// back to 1 by NormilizeWait.
	/// </summary>
	public Animator MainCameraaLayers;

	[HideInInspector]public AudioSource bonesCrackSC;
	[HideInInspector]public AudioSource hitSC;
	[HideInInspector]public AudioSource oohCrowdSC;

	/// <summary>
	/// Opaque material of the tube being passed through, saved on entry and put back on exit; only
	/// one is held at a time.
	/// </summary>
	Material tubeOpeque;
	public bool isZoomCamera;
	/// <summary>
	/// Firework object switched on at completion and switched off again in complete.
	/// </summary>
	GameObject FireWork;

	void Awake()
	{
		try {
			// Falls back to the object named "Main Camera"; a failed lookup is swallowed and
			// leaves the field null, which later null checks tolerate.
			if (MainCameraaLayers == null) 
			{
				MainCameraaLayers = GameObject.Find ("Main Camera").GetComponent<Animator> ();	
			}
		} 
		catch (System.Exception) {
			
		}

	}
	void Start()
	{
		finish = false;	
		ins = this;

		// Stops this trigger from hitting the bike's own collider; the parent must have a Collider
		// or this throws.
		Physics.IgnoreCollision (GetComponent<Collider>(), transform.parent.GetComponent<Collider>());
		
		// Three separate sources so the crash sounds can play over each other.
		bonesCrackSC = gameObject.AddComponent<AudioSource> ();
		hitSC = gameObject.AddComponent<AudioSource>();
		oohCrowdSC = gameObject.AddComponent<AudioSource>();
		bonesCrackSC.playOnAwake = false;
		hitSC.playOnAwake = false;
		oohCrowdSC.playOnAwake = false;
		bonesCrackSC.rolloffMode = AudioRolloffMode.Linear;
		hitSC.rolloffMode = AudioRolloffMode.Linear;
		oohCrowdSC.rolloffMode = AudioRolloffMode.Linear;
		bonesCrackSC.clip = bonesCrackSound;
		hitSC.clip = hitSound;
		oohCrowdSC.clip = oohCrowdSound;
		            

	}



	public void NormilizeWait()
	{
		try {
			if (MainCameraaLayers != null) {
				MainCameraaLayers.SetLayerWeight (1, 1f);
			}
		} catch (System.Exception) {
			
		}
	}

	/// <summary>
	/// Stops the rear wheel by freezing its rotation and zeroing its spin; the completion branch
	/// repeats the same steps.
	/// </summary>
	public void Level8DownTraining()
	{
		Motorcycle_Controller cont = transform.GetComponentInParent<Motorcycle_Controller>();
		cont.rearWheel.freezeRotation = true;

		cont.rearWheel.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// Heavier mass and high drag bring the bike to a quick halt at the finish line.
	/// </summary>
	void stopBike()
	{
		Motorcycle_Controller.instance.body.mass   = 15f;
		Motorcycle_Controller.instance.body.drag   = 4f;
		Motorcycle_Controller.instance.body.angularDrag   = 5f;
	}

	void OnTriggerEnter (Collider obj)
	{

		if (obj.gameObject.CompareTag("Complete"))
		{
			finish = true;
			stopBike();

			GameManager.instance.HUDPanel.SetActive(false);

			GameManager.instance.isCompleted = true;
			Motorcycle_Controller.isControllable = false;

			Motorcycle_Controller cont = transform.GetComponentInParent<Motorcycle_Controller>();
			cont.rearWheel.freezeRotation = true;
			
			cont.rearWheel.angularVelocity = Vector3.zero;

			// Expects the finish object's child 0 / child 0 to be the firework and child 1 to be
			// the camera target used by Update.
			obj.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
			FireWork = obj.transform.GetChild(0).GetChild(0).gameObject;
			GameManager.instance.completeCamPos = obj.transform.GetChild(1);

			GameManager.instance.CompleteSound.Play();
			GameManager.instance.FireWorkSound.Play();
			GameManager.instance.isFinished = true;
			
			// Four-second delay lets the fireworks and sounds play before complete shows the
			// result.
			Invoke("complete", 4f);	

			Checkpoint.inst.LevelCompleteFunnelInitilize();
		}
		else if (obj.CompareTag("animatorEnabler"))
		{
			obj.GetComponent<Animator>().enabled=true;
		}
		else if (obj.CompareTag("animatorEnabler1"))
		{
			try {
				obj.GetComponent<Animator>().enabled=true;

				// Only levels 23 and 10 also enable the see-saw; its failure is swallowed
				// separately.
				if (MainMenu.CurrentLevel == 23 || MainMenu.CurrentLevel == 10) {
					try {
						EnableSeeSaw.ins.EnableSeeSawFunction();
					} catch (System.Exception) {
						
					}
				}


			} catch (System.Exception) {
				
			}
		}
		else if (obj.tag=="DontFail")
		{
			// Disabling the collider on first contact means the zone fires once and never reaches
			// the crash branch.
			obj.GetComponent<BoxCollider>().enabled=false;

		}
		else if(obj.gameObject.tag == "SketchFab")
		{
			// Listed explicitly so these objects do not fall through to the crash branch.
			return;
		}
		else if (obj.CompareTag("tube"))
		{
			tubeOpeque = obj.GetComponent<MeshRenderer>().material;
			obj.GetComponent<MeshRenderer>().material = GameManager.instance.tubeTransparent;
		}
		else if (obj.CompareTag("tutorial"))
		{
			// "brake" and "tilt" do the same thing; "jump" also sets the three tutorial flags, but
			// only above level 1.
			if(obj.gameObject.name == "brake")
			{
				GameManager.instance.isTutorialInProgress = true;
				obj.enabled=false;
				GameManager.instance.tutorialFunction(true);
			}
			else if(obj.gameObject.name == "tilt")
			{
				GameManager.instance.isTutorialInProgress = true;
				obj.enabled=false;
				GameManager.instance.tutorialFunction(true);
			}
			else if(obj.gameObject.name == "jump")
			{
				if(MainMenu.CurrentLevel > 1)
				{
					Motorcycle_Controller.isAccelerateTurorial = true;
					Motorcycle_Controller.isBrakeTurorial = true;
					Motorcycle_Controller.isLeftRightTurorial = true;
				}
				GameManager.instance.isTutorialInProgress = true;
				GameManager.instance.tutorialFunction(true);
				obj.enabled=false;
			}
		}
		else if (obj.CompareTag("rotater"))
		{
			try {
				// Each child must have a torque component; if one does not, the catch skips the
				// collider disable and the shake as well.
				foreach (Transform child in obj.transform) {
					child.GetComponent<torque>().enabled=true;
				}

				obj.GetComponent<BoxCollider>().enabled=false;

				EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 3f, 0f, 5f);

			} catch (System.Exception) {
				
			}
		}
		else if (obj.CompareTag("rotateroff"))
		{
			try {
				// Child 0 of the trigger's parent is the spinning body whose torque is switched
				// off.
				obj.transform.parent.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
				obj.transform.parent.GetChild(0).GetComponent<torque>().enabled=false;
				obj.transform.parent.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
			} catch (System.Exception) {
				
			}
		}
		else if (obj.CompareTag("rotater2"))
		{
			obj.transform.GetChild(0).GetComponent<torque>().enabled=true;
		}
		else if (obj.CompareTag("rotatenow"))
		{
			obj.transform.GetChild(0).GetComponent<Animator>().enabled=true;
		}
		else if (obj.CompareTag("boost"))
		{
			Motorcycle_Controller m = transform.GetComponentInParent<Motorcycle_Controller>();
			
			// Boost stays at 2 while inside; OnTriggerExit lowers it by level.
			m.boost=2f;
		}
		else if (obj.CompareTag("rigidoff"))
		{
			obj.transform.GetChild(0).GetComponent<Rigidbody>().isKinematic=false;
			
		}
		else if (obj.CompareTag("spikes"))
		{
			obj.GetComponent<Animator>().enabled=true;
		}
		else if (obj.CompareTag("heliTakeAway"))
		{
			obj.transform.parent.parent.GetComponent<Animator>().enabled=true;
		}
		else if (obj.CompareTag("cam"))
		{
			try {
				GameManager.instance.mainCamera.GetComponent<Animator>().SetBool("cam", true);
			} catch (System.Exception) {
				
			}

			try {
				if (MainCameraaLayers != null) {
					MainCameraaLayers.SetLayerWeight (1, 0f);
				}
			} catch (System.Exception) {
				
			}
			
		}
		else if (obj.CompareTag("RollingDrums"))
		{
			try {
				if (obj.gameObject.GetComponent<AudioSource>() != null) {
					obj.gameObject.GetComponent<AudioSource>().Play();
				}
			} catch (System.Exception) {
				
			}

		}
		else if (obj.gameObject.CompareTag("gravity"))
		{
			// Lighter gravity inside the zone; OnTriggerExit restores -9.8.
			Physics.gravity = new Vector3(0, -5, 0);
		}
		else if(obj.gameObject.CompareTag("stones"))
		{
			try {
				obj.gameObject.GetComponent<BoxCollider>().enabled = false;
				EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 2f, 0f, 5f);
			} catch (System.Exception) {
				
			}
			try {
				// Only stones that have no Rigidbody yet get one. The impulse of 10000 on a mass
				// of 1000 gives a downward velocity change of 10 m/s.
				if(!obj.gameObject.GetComponent<Rigidbody>()){
					obj.gameObject.AddComponent<Rigidbody>().mass = 1000;
					obj.gameObject.GetComponent<Rigidbody>().AddForce(-Vector3.up * 10000, ForceMode.Impulse);
				}
			} catch (System.Exception) {
				
			}
		}
		else if(!obj.CompareTag("Checkpoint") && !obj.CompareTag("Breakable") && !obj.CompareTag("fly")&& !obj.CompareTag("flyJungle") && !obj.CompareTag("left")&& !obj.CompareTag("flyleft")&& !obj.CompareTag("flyDown")&& !obj.CompareTag("right")){
			try
			{
				
				// The static crash flag lets only the first contact run the crash sequence.
				if(!Motorcycle_Controller.crash)
				{
					Motorcycle_Controller.crash = true;

					GameManager.instance.isCompleted = true;

					Motorcycle_Controller cont = transform.GetComponentInParent<Motorcycle_Controller>();
					try {
						// Destroys the objects held in the controller's hand, foot and hips
						// fields.
						Destroy(cont.leftHand);
						Destroy(cont.rightHand);
						Destroy(cont.leftFoot);
						Destroy(cont.rightFoot);
						Destroy(cont.hips);
					} catch (System.Exception) {
						
					}

					try {
						// Turns collisions between the Motorcycle and Ragdoll layers back on.
						Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Motorcycle"), LayerMask.NameToLayer("Ragdoll"), false);
					} catch (System.Exception) {
						
					}

					try {
						// Clearing all constraints lets the bike parts tumble freely.
						cont.body.constraints = RigidbodyConstraints.None;
						cont.frontFork.constraints = RigidbodyConstraints.None;
						cont.frontWheel.constraints = RigidbodyConstraints.None;
						cont.rearFork.constraints = RigidbodyConstraints.None;
						cont.rearWheel.constraints = RigidbodyConstraints.None;
						Motorcycle_Controller.isControllable = false;
						Motorcycle_Controller.crashed = true;
						GameManager.instance.HUDPanel.SetActive(false);
					} catch (System.Exception) {
						
					}

					try {
						Motorcycle_Controller.instance.is_OverrideControls=false;
						// Levels 20 and above use WaitForSeondsssFail; lower levels use
						// CheckLevelFail.
						if (MainMenu.CurrentLevel >= 20) {
							GameManager.instance.WaitForSeondsssFail ();
						} else {
							GameManager.instance.CheckLevelFail();
						}
					} catch (System.Exception) {
						
					}

					try {
						// Plays the bones, hit and crowd clips assigned in Start together.
						bonesCrackSC.Play ();
						hitSC.Play ();
						oohCrowdSC.Play ();
					} catch (System.Exception) {
						
					}
				}
			}
			catch (System.Exception)
			{
				
			}
		}
	}

	/// <summary>
	/// Reverses what OnTriggerEnter set for tube, cam, gravity and boost zones.
	/// </summary>
	void OnTriggerExit (Collider obj)
	{
		if (obj.tag=="tube")
		{
			obj.GetComponent<MeshRenderer>().material = tubeOpeque;
		}
		else if (obj.tag=="cam")
		{
			try {
				GameManager.instance.mainCamera.GetComponent<Animator>().SetBool("cam", false);
			} catch (System.Exception) {
				
			}
		}

		else if(obj.tag == "gravity")
		{
			Physics.gravity = new Vector3(0, -9.8f, 0);
		}
		else if (obj.tag == "boost")
		{
			// Boost left after a pad: 1.9 on levels 22, 23, 26 and 28, 1.6 on level 30, and 1.3
			// elsewhere.
			if(MainMenu.CurrentLevel == 26 || MainMenu.CurrentLevel == 28 || MainMenu.CurrentLevel == 22 || MainMenu.CurrentLevel == 23)
			{
				Motorcycle_Controller m = transform.GetComponentInParent<Motorcycle_Controller>();
				m.boost=1.9f;
			}
			else if(MainMenu.CurrentLevel == 30)
			{
				Motorcycle_Controller m = transform.GetComponentInParent<Motorcycle_Controller>();
				m.boost=1.6f;
			}
			else
			{
				Motorcycle_Controller m = transform.GetComponentInParent<Motorcycle_Controller>();
				m.boost=1.3f;
			}
		}
	}

	/// <summary>
	/// VelocityChange ignores mass and is applied on every physics step while inside, so speed
	/// builds up. For example, "fly" adds (0.5, 1, 0) per step and "left" adds (-1.5, 0, 0).
	/// </summary>
	void OnTriggerStay(Collider obj)
	{
		if (obj.tag == "fly")
		{

			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.up+Vector3.right/2f), ForceMode.VelocityChange);

		}
		else if (obj.tag == "flyJungle")
		{
			
			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.up), ForceMode.VelocityChange);

		}
		else if (obj.tag == "flyleft")
		{
			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.up+Vector3.left/2f), ForceMode.VelocityChange);

		}
		else if (obj.tag == "left")
		{
			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.left+Vector3.left/2f), ForceMode.VelocityChange);
			
		}
		else if (obj.tag == "right")
		{
			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.right+Vector3.right/2f), ForceMode.VelocityChange);
			
		}
		else if (obj.tag == "flyDown")
		{
			transform.parent.GetComponent<Rigidbody>().AddForce((Vector3.down+Vector3.down/2f), ForceMode.VelocityChange);

		}
	}
	
	public void Fail()
	{
		try {
			GameManager.instance.levelFailed();
		} catch (System.Exception) {
			
		}
	}

	/// <summary>
	/// After a crash, stops the camera animator and shaker, then eases the FOV toward 40 and the
	/// rig's first child back to its local origin. A factor of deltaTime*2 at 60 fps covers about
	/// 3.3% of the remaining gap each frame.
	/// </summary>
	void Update()
	{
		if(Motorcycle_Controller.crash)
		{
			GameManager.instance.mainCamera.GetComponent<Animator>().enabled = false;
			GameManager.instance.mainCamera.transform.GetChild(0).GetChild(0).GetComponent<CameraShaker>().enabled = false;
			GameManager.instance.mainCamera.transform.GetChild(0).GetChild(0).GetComponent<Camera>().fieldOfView = Mathf.Lerp(GameManager.instance.mainCamera.transform.GetChild(0).GetChild(0).GetComponent<Camera>().fieldOfView,40f,Time.deltaTime);
			GameManager.instance.mainCamera.transform.GetChild(0).localPosition = Vector3.Lerp (GameManager.instance.mainCamera.transform.GetChild(0).localPosition, Vector3.zero, Time.deltaTime * 2);
			GameManager.instance.mainCamera.transform.GetChild(0).localRotation = Quaternion.Lerp (GameManager.instance.mainCamera.transform.GetChild(0).localRotation, Quaternion.identity, Time.deltaTime * 2);
		}
		// After finishing, eases the rig's first child to completeCamPos in world space at the
		// same rate.
		if (finish) {
			GameManager.instance.mainCamera.GetComponent<Animator>().enabled = false;
			GameManager.instance.mainCamera.transform.GetChild(0).position = Vector3.Lerp (GameManager.instance.mainCamera.transform.GetChild(0).position, GameManager.instance.completeCamPos.position, Time.deltaTime * 2);
			GameManager.instance.mainCamera.transform.GetChild(0).rotation = Quaternion.Lerp (GameManager.instance.mainCamera.transform.GetChild(0).rotation, GameManager.instance.completeCamPos.rotation, Time.deltaTime * 2);
		}
	}
	
	/// <summary>
	/// Runs four seconds after the completion trigger through Invoke; any failure, such as a null
	/// FireWork, is swallowed.
	/// </summary>
	void complete()
	{		
		try {
			Motorcycle_Controller.instance.is_OverrideControls=false;
			GameManager.instance.levelComplete();		
			FireWork.SetActive(false);

		} catch (System.Exception) {
			
		}
	}
}
