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
		Time.timeScale = 1f;
		Load(5);
	}

	[Fact]
	public void FinishLine()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		Bike.is_OverrideControls = true;
		Bike.rearWheel.angularVelocity = Vector3.right;
		var zone = TagZone("Complete").transform;
		var firework = zone.GetChild(0).GetChild(0).gameObject;
		Enter();
		Assert.True(BodyTrigger.finish && Game.isCompleted && Game.isFinished && Bike.rearWheel.freezeRotation && firework.activeSelf);
		Assert.Equal((15f, 4f, 5f, Vector3.zero), (Bike.body.mass, Bike.body.drag, Bike.body.angularDrag, Bike.rearWheel.angularVelocity));
		Assert.False(Game.HUDPanel.activeSelf || Motorcycle_Controller.isControllable);
		Assert.True(Game.CompleteSound.isPlaying && Game.FireWorkSound.isPlaying);
		Assert.Contains("level 5", log.ToString());
		Frames(3.9f);
		Assert.False(Game.completePanel.activeSelf);
		Frames(0.2f);
		Assert.True(Game.completePanel.activeSelf);
		Assert.Equal(0f, (MainCamera.transform.GetChild(0).position - zone.GetChild(1).position).z, 1);
		Assert.False(firework.activeSelf || Bike.is_OverrideControls);
	}
}
