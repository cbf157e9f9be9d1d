/*
 * Load wipes the scene and rebuilds it, filling the shared statics (Game, Bike, Rider, the
 * cameras, SeeSaw, Explosion) that the zone builders, Touch and State then read, so Load must run
 * before any other member. TagZone and ScriptZone each replace Zone, the single zone that Touch,
 * Enter, Ride and State work on. Ride chains the steps: it builds a zone, snapshots State, sends
 * enter, a second of stay messages with steps between them, and exit. Changes then turns two
 * snapshots into text. Every builder ends with one Host.Step, so Start has run before the caller
 * acts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EZCameraShake;

// The level, built in code with the game's own scripts where Unity loads a scene, and the contacts that its
// physics would send; the example and the tests share it.
public static class Level
{
	/// <summary>
	/// Seconds per step. Frames and Ride count in this unit, so one second is 50 steps.
	/// </summary>
	public const float Frame = 0.02f;
	/// <summary>
	/// Set by Load and replaced on every reload. A reference kept from before a reload points at a
	/// destroyed object, which compares equal to null.
	/// </summary>
	public static GameManager Game;
	public static Motorcycle_Controller Bike;
	public static BodyTrigger Rider;
	public static GameObject MainCamera, Intro, Camera2D, SeeSaw, Explosion, Zone;
	public static Camera RenderCamera;

	public static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
	{
		var g = new GameObject(name) { tag = tag };
		// Parenting comes before SetActive, so an object made active under an inactive parent is
		// not woken until that parent is.
		g.transform.SetParent(parent);
		g.SetActive(active);
		return g;
	}

	static Rigidbody Body(string name, Transform parent, string tag = "Untagged")
	{
		var rb = Make(name, parent, tag).AddComponent<Rigidbody>();
		// Only z movement is frozen. CrashOnceOnly expects a crash to set this back to None on all
		// five bike bodies.
		rb.constraints = RigidbodyConstraints.FreezePositionZ;
		rb.gameObject.AddComponent<BoxCollider>();
		return rb;
	}

	// Sets the level as the main menu does and loads it, up to its first frame; PlayerPrefs and statics stay.
	public static void Load(int level, bool respawn = false)
	{
		MainMenu.CurrentLevel = level;
		GameManager.isRespawn = respawn;
		Host.LoadScene();

		MainCamera = Make("Main Camera", null, "MainCamera");
		MainCamera.transform.position = new Vector3(0, 3, -10);
		MainCamera.transform.rotation = Quaternion.Euler(15, 0, 0);
		var animator = MainCamera.AddComponent<Animator>();
		// Layer 1 starts at full weight. The cam ride reads 0 inside, and NormilizeWait brings it
		// back to 1 (CameraZone).
		animator.SetLayerWeight(1, 1f);
		var rig = Make("Rig", MainCamera.transform);
		// State reports this rig's local position. Its child, the render camera, is what
		// CameraShaker moves, so any non-zero local position there reads as shaking.
		rig.transform.localPosition = new Vector3(0, 1, -2);
		RenderCamera = Make("Render Camera", rig.transform).AddComponent<Camera>();
		RenderCamera.gameObject.AddComponent<CameraShaker>();

		Game = Make("GameManager").AddComponent<GameManager>();
		var canvas = Make("Canvas").transform;
		Game.HUDPanel = Make("HUD", canvas);
		// Panels start hidden, so opening one shows up as a change in State.
		Game.tutorialPanel = Make("Tutorial", canvas, active: false);
		Game.brakeTutorialControls = Make("Brake Controls", canvas, active: false);
		Game.completePanel = Make("Complete", canvas, active: false);
		Game.failPanel = Make("Fail", canvas, active: false);
		Game.CompleteSound = Game.gameObject.AddComponent<AudioSource>();
		Game.FireWorkSound = Game.gameObject.AddComponent<AudioSource>();
		Game.tubeTransparent = new Material { name = "Transparent" };
		Game.mainCamera = MainCamera;
		// This object is an active root, so Awake runs inside AddComponent and sets
		// Checkpoint.inst at once.
		Make("Checkpoint").AddComponent<Checkpoint>();
		SeeSaw = Make("SeeSaw");
		var seeSaw = SeeSaw.AddComponent<EnableSeeSaw>();
		seeSaw.seeSaw = SeeSaw.AddComponent<Rigidbody>();
		// Starts kinematic. The animatorEnabler1 ride on level 10 is expected to release it
		// (ObstaclesSetOff).
		seeSaw.seeSaw.isKinematic = true;

		var body = Body("Bike", null, "Player");
		// Mass 2, drag 1 and angular drag 2.5 are what BrakeTutorialOnceAnInstall expects back
		// after BrakeTutorialDisable.
		body.mass = 2f;
		body.drag = 1f;
		body.angularDrag = 2.5f;
		Bike = body.gameObject.AddComponent<Motorcycle_Controller>();
		Bike.body = body;
		Bike.frontFork = Body("Front Fork", body.transform);
		Bike.frontWheel = Body("Front Wheel", body.transform);
		Bike.rearFork = Body("Rear Fork", body.transform);
		// Only the rear wheel carries the tyre tag, and Touch() sends the TNT contact from it.
		Bike.rearWheel = Body("Rear Wheel", body.transform, "tyre");
		Bike.leftHand = Make("Left Hand", body.transform);
		Bike.rightHand = Make("Right Hand", body.transform);
		Bike.leftFoot = Make("Left Foot", body.transform);
		Bike.rightFoot = Make("Right Foot", body.transform);
		Bike.hips = Make("Hips", body.transform);
		var rider = Make("Rider", body.transform);
		// Every Enter, stay and exit message comes from this collider.
		rider.AddComponent<BoxCollider>();
		Rider = rider.AddComponent<BodyTrigger>();
		Rider.bonesCrackSound = new AudioClip { name = "Bones" };
		Rider.hitSound = new AudioClip { name = "Hit" };
		Rider.oohCrowdSound = new AudioClip { name = "Crowd" };

		MainCamera.AddComponent<SmoothFollow>().target = body.transform;
		Intro = Make("Intro");
		Intro.AddComponent<CameraaaaEnabler>().animms = animator;
		Camera2D = Make("2D Camera");
		Camera2D.transform.position = new Vector3(0, 0, -10);
		Camera2D.AddComponent<CameraFollow2D>().target = body.transform;

		// A prefab is out of the scene: it waits under an inactive holder.
		Explosion = Make("Explosion", Make("Prefabs", active: false).transform);
		Explosion.AddComponent<CFX_AutodestructWhenNoChildren>();
		// Flash lives 0.5 s and Smoke 1.5 s. An instantiated copy therefore has one child left at
		// 1.1 s and none at 2.1 s (EffectsCleanUp).
		foreach (var (effect, seconds) in new[] { ("Flash", 0.5f), ("Smoke", 1.5f) })
		{
			var e = Make(effect, Explosion.transform);
			e.AddComponent<ParticleSystem>().duration = seconds;
			e.AddComponent<CFX_AutoDestructShuriken>();
			// SpinningEffect expects 45 degrees about z after 0.5 s, so the flash's x axis has a y
			// of 0.71.
			e.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
		}
		// One step runs every Start first, so the scripts have reset their static flags before the
		// caller acts.
		Host.Step(Frame);
	}

	public static void Frames(float seconds)
	{
		// Rounds to whole steps. For example, 3.9 s is 195 steps and 0.2 s is 10, while a span
		// under half a step, such as 0.009 s, runs none.
		for (int i = (int)System.MathF.Round(seconds / Frame); i > 0; i--)
			Host.Step(Frame);
	}

	static GameObject Part(string name, Transform parent)
	{
		var part = Make(name, parent);
		// Every part starts kinematic with its torque and animator off, so State shows which ones
		// a trigger turned on.
		part.AddComponent<Rigidbody>().isKinematic = true;
		part.AddComponent<torque>().enabled = false;
		part.AddComponent<Animator>().enabled = false;
		return part;
	}

	// A zone built alike for every tag, with the parts that BodyTrigger's branches reach for, after its first frame.
	public static GameObject TagZone(string tag, string name = "Zone")
	{
		// The hierarchy is Heli, then Holder, then Rotor as child 0 and the zone as child 1. State
		// walks these exact indexes, so reordering the Make calls breaks it.
		var heli = Make("Heli");
		heli.AddComponent<Animator>().enabled = false;
		var holder = Make("Holder", heli.transform);
		// Only the rotor starts spinning, which gives rotateroff something to switch off.
		Part("Rotor", holder.transform).GetComponent<torque>().enabled = true;
		Zone = Make(name, holder.transform, tag);
		Zone.AddComponent<BoxCollider>();
		Zone.AddComponent<Animator>().enabled = false;
		Zone.AddComponent<MeshRenderer>().material = new Material { name = "Opaque" };
		Zone.AddComponent<AudioSource>();
		// Firework sits at child 0 of the zone's child 0 and starts inactive. State and FinishLine
		// read it at that path.
		Make("Firework", Part("Part", Zone.transform).transform, active: false);
		// End Pose is child 1 of the zone. FinishLine expects the camera rig to end level with it
		// in z.
		Part("End Pose", Zone.transform).transform.position = new Vector3(0, 5, -5);
		Host.Step(Frame);
		return Zone;
	}

	// A zone carrying one of the trigger scripts, after its first frame.
	public static GameObject ScriptZone(string script)
	{
		Zone = Make(script);
		Zone.AddComponent<BoxCollider>();
		// The script is found by name in BodyTrigger's assembly. An unknown name gives a null
		// type, and Activator.CreateInstance throws on it.
		var c = Zone.AddComponent(typeof(BodyTrigger).Assembly.GetType(script));
		if (c is Bombbb bomb)
		{
			bomb.tnt = Zone;
			bomb.explosion = Explosion;
		}
		if (c is BrakeTutorialEnable brake)
			brake.hurdles = new[] { Make("Hurdle"), Make("Hurdle") };
		Host.Step(Frame);
		return Zone;
	}

	// The TNT is met by the bike's rear tyre, the other scripts' zones by its body.
	public static void Touch() => Touch("OnTriggerEnter", (Zone.GetComponent<Bombbb>() ? Bike.rearWheel : Bike.body).GetComponent<Collider>());

	// Both sides get the contact if both are active with their colliders on, as in Unity.
	public static void Touch(string message, Collider by)
	{
		var zone = Zone.GetComponent<Collider>();
		if (zone.enabled && by.enabled && zone.gameObject.activeInHierarchy && by.gameObject.activeInHierarchy)
		{
			zone.SendMessage(message, by);
			by.SendMessage(message, zone);
		}
	}

	public static void Enter() => Touch("OnTriggerEnter", Rider.GetComponent<Collider>());

	// The rider enters a fresh zone with TAG or TAG:NAME, stays a second of physics steps and leaves; gives what
	// changed inside and after leaving.
	public static (string inside, string after) Ride(string item)
	{
		// 'tutorial:brake' gives tag tutorial with zone name brake, and a plain 'boost' keeps the
		// name Zone.
		var tag = item.Split(':');
		TagZone(tag[0], tag.Length > 1 ? tag[1] : "Zone");
		var before = State();
		Enter();
		// 1 / Frame is a constant 50, so this sends fifty stay messages with a step after each.
		for (int i = 0; i < 1 / Frame; i++)
		{
			Touch("OnTriggerStay", Rider.GetComponent<Collider>());
			Host.Step(Frame);
		}
		var inside = State();
		Touch("OnTriggerExit", Rider.GetComponent<Collider>());
		// The after snapshot is taken straight after the exit message, with no step between, so it
		// shows only what the exit handling changed.
		return (Changes(before, inside), Changes(inside, State()));
	}

	/// <summary>
	/// Lists each key of now whose value differs from before, in now's order. A key absent from
	/// before counts as changed, and a key absent from now is not listed. For example, boost 1 then
	/// 2 gives 'boost 2'.
	/// </summary>
	public static string Changes(Dictionary<string, string> before, Dictionary<string, string> now) =>
		string.Join(", ", now.Where(p => before.GetValueOrDefault(p.Key) != p.Value).Select(p => p.Key + " " + p.Value));

	public static Dictionary<string, string> State()
	{
		var animator = MainCamera.GetComponent<Animator>();
		// Find skips inactive objects, so the prefab under its inactive holder is not counted,
		// only the first live copy.
		var explosion = GameObject.Find("Explosion");
		var s = new Dictionary<string, object>
		{
			["boost"] = Bike.boost, ["velocity"] = Bike.body.velocity, ["mass"] = Bike.body.mass, ["drag"] = Bike.body.drag,
			["crash"] = Motorcycle_Controller.crash, ["controllable"] = Motorcycle_Controller.isControllable,
			["HUD"] = Game.HUDPanel.activeSelf, ["complete screen"] = Game.completePanel.activeSelf, ["fail screen"] = Game.failPanel.activeSelf,
			["tutorial panel"] = Game.tutorialPanel.activeSelf, ["brake controls"] = Game.brakeTutorialControls.activeSelf,
			["gravity"] = Physics.gravity, ["timeScale"] = Time.timeScale, ["see-saw kinematic"] = SeeSaw.GetComponent<Rigidbody>().isKinematic,
			["camera animator"] = animator.enabled, ["cam"] = animator.GetBool("cam"), ["layer 1"] = animator.GetLayerWeight(1),
			["render camera"] = RenderCamera.enabled, ["field of view"] = RenderCamera.fieldOfView,
			["shaking"] = !RenderCamera.transform.localPosition.Equals(Vector3.zero), ["rig"] = MainCamera.transform.GetChild(0).localPosition,
			["view height"] = SmoothFollow.ins.height, ["2D camera"] = Camera2D.transform.position, ["intro"] = Intro.activeSelf,
			["live effects"] = explosion ? explosion.transform.childCount : 0,
		};
		// A Zone left over from an earlier load is destroyed and false here, so its keys drop out.
		if (Zone)
		{
			var z = Zone.transform;
			s["zone"] = Zone.activeSelf;
			s["zone collider"] = Zone.GetComponent<Collider>().enabled;
			// Only TagZone's zones have children. ScriptZone's have none, so the part keys are
			// left out for them.
			if (z.childCount > 0)
			{
				s["zone animator"] = Zone.GetComponent<Animator>().enabled;
				s["zone material"] = Zone.GetComponent<MeshRenderer>().material.name;
				s["zone sound"] = Zone.GetComponent<AudioSource>().isPlaying;
				s["firework"] = z.GetChild(0).GetChild(0).gameObject.activeSelf;
				s["heli animator"] = z.parent.parent.GetComponent<Animator>().enabled;
				foreach (var (part, t) in new[] { ("rotor", z.parent.GetChild(0)), ("part", z.GetChild(0)), ("end pose", z.GetChild(1)) })
				{
					s[part + " torque"] = t.GetComponent<torque>().enabled;
					s[part + " kinematic"] = t.GetComponent<Rigidbody>().isKinematic;
					s[part + " animator"] = t.GetComponent<Animator>().enabled;
				}
				// Only a zone that has gained a Rigidbody reports velocity, for example (0, -10,
				// 0) after stones.
				if (Zone.GetComponent<Rigidbody>())
					s["zone body"] = Zone.GetComponent<Rigidbody>().velocity;
			}
		}
		// Floats keep at most two decimals, so 1.25 reads '1.25' and 0.999 reads '1'. Vectors
		// round the same way through their ToString.
		return s.ToDictionary(p => p.Key, p => p.Value is float f ? f.ToString("0.##") : $"{p.Value}");
	}
}
