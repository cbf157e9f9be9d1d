// The start: plays Unity's part for the game's scripts; loads the level and rides the bike through the items.
using System;
using System.Linq;

if (args.Length == 0 || !int.TryParse(args[0], out int level))
{
	Console.WriteLine("usage: dotnet run --project example -- LEVEL ITEM... (the items: see README.md)");
	return;
}
Level.Load(level);
var before = Level.State();
foreach (var item in args.Skip(1))
{
	// Numbers are tried first, so an item such as 2 always means two seconds of steps.
	if (float.TryParse(item, out float seconds))
		Level.Frames(seconds);
	else if (item == "reload" || item == "respawn")
		Level.Load(level, item == "respawn");
	else if (item == "Fail" || item == "NormilizeWait")
		Level.Rider.SendMessage(item);
	else if (item == "EnebalerMainCamera")
		Level.Intro.SendMessage(item);
	else if (new[] { "Bombbb", "BrakeTutorialEnable", "BrakeTutorialDisable", "CameraAngleChanger", "CameraAngleChangeNormal" }.Contains(item))
	{
		Level.ScriptZone(item);
		Level.Touch();
	}
	else
	{
		// Any other item is a TAG or TAG:NAME ridden through a fresh zone. Ride prints its own two
		// change lists, so before is re-read here instead.
		var (inside, after) = Level.Ride(item);
		Console.WriteLine($"{item} inside: {inside}\n{item} after leaving: {after}");
		before = Level.State();
		continue;
	}
	var now = Level.State();
	Console.WriteLine($"{item}: {Level.Changes(before, now)}");
	before = now;
}
