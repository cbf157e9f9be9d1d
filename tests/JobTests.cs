/*
 * Each test starts from a fresh level 5 with time at normal speed, then builds zones through Level
 * and checks the scripts' statics and State keys. Timed checks bracket a delay by stepping just
 * short of it and then just past it, for example 3.9 s and then 0.2 s for a screen due four
 * seconds after the finish. Load keeps statics, PlayerPrefs and Time.time, so a test that relies
 * on one of them sets it first.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Level;

// The scripts share static state (instances, Time, Physics, PlayerPrefs), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the scripts, started as Unity starts it, through the example's level; then the rules they rest on.
public class JobTests
{
	public JobTests()
	{
		// timeScale survives Load, and some tests set it to 0, so it is reset before loading.
		Time.timeScale = 1f;
		Load(5);
	}

	static void Crash()
	{
		// Entering a wall zone with the rider is how these tests cause a crash.
		TagZone("wall");
		Enter();
	}

	[Fact]
	public void FinishLine()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		Bike.is_OverrideControls = true;
		// The wheel is set spinning so the finish can be seen stopping it.
		Bike.rearWheel.angularVelocity = Vector3.right;
		var zone = TagZone("Complete").transform;
		var firework = zone.GetChild(0).GetChild(0).gameObject;
		Enter();
		Assert.True(BodyTrigger.finish && Game.isCompleted && Game.isFinished && Bike.rearWheel.freezeRotation && firework.activeSelf);
		// 15, 4 and 5 replace the 2, 1 and 2.5 that Load gave the body.
		Assert.Equal((15f, 4f, 5f, Vector3.zero), (Bike.body.mass, Bike.body.drag, Bike.body.angularDrag, Bike.rearWheel.angularVelocity));
		Assert.False(Game.HUDPanel.activeSelf || Motorcycle_Controller.isControllable);
		Assert.True(Game.CompleteSound.isPlaying && Game.FireWorkSound.isPlaying);
		Assert.Contains("level 5", log.ToString());
		Frames(3.9f);
		Assert.False(Game.completePanel.activeSelf);
		// Hidden at 3.9 s and shown at 4.1 s, so the complete screen appears between the two.
		Frames(0.2f);
		Assert.True(Game.completePanel.activeSelf);
		Assert.Equal(0f, (MainCamera.transform.GetChild(0).position - zone.GetChild(1).position).z, 1);
		Assert.False(firework.activeSelf || Bike.is_OverrideControls);
	}

	[Fact]
	public void CrashOnceOnly()
	{
		Crash();
		Assert.True(Motorcycle_Controller.crash && Motorcycle_Controller.crashed && Game.isCompleted);
		Assert.False(Motorcycle_Controller.isControllable || Game.HUDPanel.activeSelf);
		Assert.All(new[] { Bike.body, Bike.frontFork, Bike.frontWheel, Bike.rearFork, Bike.rearWheel }, rb => Assert.Equal(RigidbodyConstraints.None, rb.constraints));
		Assert.True(Rider.bonesCrackSC.isPlaying && Rider.hitSC.isPlaying && Rider.oohCrowdSC.isPlaying);
		// The HUD is turned back on before the second crash to show that this crash changes
		// nothing.
		Game.HUDPanel.SetActive(true);
		Crash();
		Frames(2);
		Assert.True(Game.HUDPanel.activeSelf);
		// The limbs are destroyed within the two seconds, so each one compares equal to null.
		Assert.All(new[] { Bike.leftHand, Bike.rightHand, Bike.leftFoot, Bike.rightFoot, Bike.hips }, g => Assert.True(g == null));
		Assert.False(MainCamera.GetComponent<Animator>().enabled || RenderCamera.GetComponent<EZCameraShake.CameraShaker>().enabled);
		Assert.InRange(RenderCamera.fieldOfView, 40f, 43f);
		Assert.InRange(MainCamera.transform.GetChild(0).localPosition.y, 0f, 0.1f);
		Game.failPanel.SetActive(false);
		Rider.SendMessage("Fail");
		Assert.True(Game.failPanel.activeSelf);
	}

	[Theory]
	[InlineData(19)]
	[InlineData(20)]
	public void FailPathByLevel(int level)
	{
		Load(level);
		Crash();
		// At 1.5 s only levels below 20 show the fail screen, and by 3.5 s both levels do.
		Frames(1.5f);
		Assert.Equal(level < 20, Game.failPanel.activeSelf);
		Frames(2);
		Assert.True(Game.failPanel.activeSelf);
	}

	[Fact]
	public void NoFailScreenAfterTheFinish()
	{
		Ride("Complete");
		Crash();
		Frames(2);
		Assert.False(Game.failPanel.activeSelf);
	}

	[Theory]
	[InlineData(1, "tutorial:brake")]
	[InlineData(1, "tutorial:tilt")]
	[InlineData(1, "tutorial:jump")]
	[InlineData(2, "tutorial:jump")]
	[InlineData(2, "tutorial:other")]
	public void TutorialPromptsFireOnce(int level, string item)
	{
		Load(level);
		// 'other' is expected to change nothing. Only on level 2 does jump also set all three
		// tutorial flags.
		bool fires = item != "tutorial:other";
		Assert.Equal(fires ? "tutorial panel True, zone collider False" : "", Ride(item).inside);
		Assert.Equal(fires, Game.isTutorialInProgress);
		Assert.Equal(level > 1 && item == "tutorial:jump", Motorcycle_Controller.isAccelerateTurorial && Motorcycle_Controller.isBrakeTurorial && Motorcycle_Controller.isLeftRightTurorial);
		Game.tutorialPanel.SetActive(false);
		// The first ride turned the zone's collider off, and Touch sends nothing through a
		// disabled collider, so the prompt cannot show a second time.
		Enter();
		Assert.False(Game.tutorialPanel.activeSelf);
	}

	[Theory]
	[InlineData(5, "animatorEnabler", "zone animator True")]
	[InlineData(5, "spikes", "zone animator True")]
	[InlineData(5, "animatorEnabler1", "zone animator True")]
	[InlineData(10, "animatorEnabler1", "see-saw kinematic False, zone animator True")]
	[InlineData(5, "DontFail", "zone collider False")]
	[InlineData(5, "rotater", "shaking True, zone collider False, part torque True, end pose torque True")]
	[InlineData(5, "rotateroff", "rotor torque False, rotor kinematic False")]
	[InlineData(5, "rotater2", "part torque True")]
	[InlineData(5, "rotatenow", "part animator True")]
	[InlineData(5, "rigidoff", "part kinematic False")]
	[InlineData(5, "heliTakeAway", "heli animator True")]
	[InlineData(5, "RollingDrums", "zone sound True")]
	[InlineData(5, "stones", "shaking True, zone collider False, zone body (0, -10, 0)")]
	[InlineData(5, "SketchFab", "")]
	[InlineData(5, "Checkpoint", "")]
	public void ObstaclesSetOff(int level, string tag, string inside)
	{
		Load(level);
		// An empty expectation means the ride changed nothing that State reports.
		Assert.Equal(inside, Ride(tag).inside);
	}

	[Fact]
	public void SeeThroughTube() => Assert.Equal(("zone material Transparent", "zone material Opaque"), Ride("tube"));

	[Fact]
	public void CameraZone()
	{
		Assert.Equal(("cam True, layer 1 0", "cam False"), Ride("cam"));
		Rider.SendMessage("NormilizeWait");
		Assert.Equal(1f, MainCamera.GetComponent<Animator>().GetLayerWeight(1));
	}

	[Fact]
	public void LowGravity() => Assert.Equal(("gravity (0, -5, 0)", "gravity (0, -9.8, 0)"), Ride("gravity"));

	[Theory]
	[InlineData(22, "1.9")]
	[InlineData(30, "1.6")]
	[InlineData(5, "1.3")]
	public void BoostByLevel(int level, string after)
	{
		Load(level);
		// Boost reads 2 inside the zone, and each level leaves its own value after exit.
		Assert.Equal(("boost 2", "boost " + after), Ride("boost"));
	}

	[Theory]
	[InlineData("fly", "(25, 50, 0)")]
	[InlineData("flyJungle", "(0, 50, 0)")]
	[InlineData("flyleft", "(-25, 50, 0)")]
	[InlineData("left", "(-75, 0, 0)")]
	[InlineData("right", "(75, 0, 0)")]
	[InlineData("flyDown", "(0, -75, 0)")]
	public void PushZones(string tag, string velocity) => Assert.Equal(("velocity " + velocity, ""), Ride(tag));

	[Fact]
	public void TNT()
	{
		var tnt = ScriptZone("Bombbb");
		// An off-origin position lets the explosion's position be matched to the TNT's.
		tnt.transform.position = new Vector3(3, 1, 0);
		Touch();
		Frames(0.2f);
		Assert.Equal(tnt.transform.position, GameObject.Find("Explosion").transform.position);
		Assert.True(tnt.activeSelf);
		// The explosion is found by 0.2 s, and the TNT is deactivated by 0.3 s.
		Frames(0.1f);
		Assert.False(tnt.activeSelf);
	}

	[Fact]
	public void BrakeTutorialOnceAnInstall()
	{
		// PlayerPrefs outlive Load and earlier tests, so the flag is cleared to start as a fresh
		// install.
		PlayerPrefs.SetInt("TutorialBrake", 0);
		Load(8);
		ScriptZone("BrakeTutorialEnable");
		Load(8);
		// Kept from this load so the checks after disabling still read the same body.
		var body = Bike.body;
		ScriptZone("BrakeTutorialEnable");
		Touch();
		Assert.True(BrakeTutorialEnable.isBrakeTutorialEnable && Game.brakeTutorialControls.activeSelf && Bike.rearWheel.freezeRotation);
		Assert.Equal((2f, 2f, 15f, 0f), (body.drag, body.angularDrag, body.mass, Time.timeScale));
		Assert.False(Zone.activeSelf);
		ScriptZone("BrakeTutorialDisable");
		Touch();
		Assert.False(BrakeTutorialEnable.isBrakeTutorialEnable || Game.brakeTutorialControls.activeSelf || Zone.activeSelf);
		Assert.Equal((1f, 1f, 2.5f, 2f), (Time.timeScale, body.drag, body.angularDrag, body.mass));
		// A load after the tutorial has been done shows neither the zone nor the hurdles.
		Load(8);
		var hurdles = ScriptZone("BrakeTutorialEnable").GetComponent<BrakeTutorialEnable>().hurdles;
		Assert.False(Zone.activeSelf || hurdles[0].activeSelf || hurdles[1].activeSelf);
	}

	[Fact]
	public void TimeScaleZeroHoldsTheFinish()
	{
		Ride("Complete");
		Time.timeScale = 0f;
		// Steps at timeScale 0 add nothing to Time.time. Ride had already stepped one second, so
		// 3.1 s more reaches 4.1 s and shows the screen.
		Frames(5);
		Assert.False(Game.completePanel.activeSelf);
		Time.timeScale = 1f;
		Frames(3.1f);
		Assert.True(Game.completePanel.activeSelf);
	}

	static GameObject Explode() => UnityEngine.Object.Instantiate(Explosion, Vector3.zero, Quaternion.identity);

	[Fact]
	public void EffectsCleanUp()
	{
		var explosion = Explode();
		// At 1.1 s Flash (0.5 s) has gone and Smoke (1.5 s) remains. At 2.1 s both have gone and
		// the copy is destroyed.
		Frames(1.1f);
		Assert.Equal(1, explosion.transform.childCount);
		Frames(1);
		Assert.True(explosion == null);
	}

	[Fact]
	public void OnlyDeactivateAndAgain()
	{
		// Set on the prefab's child, and the Instantiate copy clones this field.
		Explosion.transform.GetChild(0).GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		var flash = Explode().transform.GetChild(0).gameObject;
		Frames(1.1f);
		Assert.False(flash.activeSelf || flash == null);
		flash.SetActive(true);
		// Reactivating restarts the particle clock, so the flash turns itself off again.
		Frames(1.1f);
		Assert.False(flash.activeSelf);
	}

	[Fact]
	public void SpinningEffect()
	{
		var flash = Explode().transform.GetChild(0);
		Frames(0.5f);
		Assert.Equal(0.71f, (flash.rotation * Vector3.right).y, 2);
	}

	[Fact]
	public void CameraAngleZones()
	{
		ScriptZone("CameraAngleChanger");
		Touch();
		Assert.Equal(12f, SmoothFollow.ins.height);
		ScriptZone("CameraAngleChangeNormal");
		Touch();
		Assert.Equal(3f, SmoothFollow.ins.height);
	}

	[Fact]
	public void FollowCamera2D()
	{
		Bike.transform.position = new Vector3(4, 5, 6);
		// Frames(Frame) is exactly one step.
		Frames(Frame);
		// x and y follow the bike, while z stays at the camera's -10.
		Assert.Equal(new Vector3(4, 5, -10), Camera2D.transform.position);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void IntroCamera(bool respawn)
	{
		Load(5, respawn);
		// On respawn the render camera is on and the intro is skipped.
		Assert.Equal((respawn, !respawn, false), (RenderCamera.enabled, Intro.activeSelf, MainCamera.GetComponent<Animator>().enabled));
		Intro.SendMessage("EnebalerMainCamera");
		Assert.True(RenderCamera.enabled && MainCamera.activeSelf && MainCamera.GetComponent<Animator>().enabled);
		Assert.False(Intro.activeSelf);
	}
}
