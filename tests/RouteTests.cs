// The route scenes' jobs and the debriefing, each played from the main menu through the example as a player would,
// with the asset server on (as on a phone that is online). The jobs whose effect is not printed are played in this
// process by RouteStateTests, with these command lines.
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Play;

public class RouteTests
{
	// Tier 1's career scenario s from the home screen, up to the opening shot's door button.
	internal static string Career(int s)
	{
		return "wait 2\ncall MenuScript.homeScreenFunc 0\ncall MenuScript.tierSelect 0\nwait 1\ncall MenuScript.scenarioSelected " + s
			+ "\nwait 1\ncall MenuScript.nextButton\nwait 3\n";
	}

	// Quick mode: the first train, then the route screen's buttons, then BEGIN; up to the opening shot's door button.
	internal static string Quick(params string[] buttons)
	{
		return "wait 2\ncall MenuScript.homeScreenFunc 1\ncall MenuScript.nextButton\n" + string.Concat(buttons.Select(b => "call MenuScript." + b + "\n"))
			+ "show\ncall MenuScript.nextButton\nwait 3\n";
	}

	// The opening shot: doors opened, passengers aboard, doors closed, then the run begins.
	internal const string Doors = "call InputController.doorOpenButton\nwait 5\ncall InputController.doorOpenButton\nwait 8\n";

	// A finger drags the throttle (or the named lever) by dy pixels: 100 pixels are 20 %.
	internal static string Drag(int dy, string lever = "AccCollider")
	{
		return "down " + lever + " 1700 500\nmove 1700 " + (500 + dy) + "\nup\n";
	}

	static string Repeat(int times, string commands)
	{
		return string.Concat(Enumerable.Repeat(commands, times));
	}

	// The seed of every route run: signal timings, AI trains and passengers repeat (the limits and signals run passes a caution signal at yellow).
	internal const string Seed = "8";

	static string Run(string commands, string dir = null, params (string, string)[] env)
	{
		string output = Play.Run(commands, dir, true, env.Append(("RANDOM_SEED", Seed)).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	[Fact]
	public void OpeningShotOpensAndClosesTheDoorsThenTheRunBegins()
	{
		string o = Run(Career(0) + "show\ncall InputController.doorOpenButton\nwait 5\nshow\ncall InputController.doorOpenButton\nwait 8\nshow");
		InOrder(o, "[scene] Route1", "helpText: PRESS BUTTON TO OPEN DOOR", "helpText: PRESS BUTTON TO CLOSE DOOR",
			"helpText: PUSH ACCELERATOR UP TO MOVE TRAIN", "signalText: 89", "distanceText: 1363", "trainSpeedText: 0\n",
			"currentSpeedLimit: 30", "nextLimitText: 60", "accText: 0%");

		// A downloaded train bundle that can't be read from storage: its failed load still lets the run start.
		string dir = Play.NewDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "assets"));
		File.CreateSymbolicLink(Path.Combine(dir, "assets", "Tier2Trains.assetBundles"), Path.Combine(dir, "gone"));
		InOrder(Play.Run(Career(0) + "show", dir, true), "[scene] Route1", "helpText: PRESS BUTTON TO OPEN DOOR");
	}

	[Fact]
	public void ThrottleAndAdvancedBrakeSetTheSpeedShownInMph()
	{
		string o = Run("wait 2\ncall MenuScript.homeScreenFunc 3\ncall MenuScript.optionToggleBraking 0\ncall MenuScript.optionToggleUnit 0\n"
			+ "call MenuScript.backButton\n" + Career(0) + Doors + Drag(200) + "wait 20\nshow\n" + Drag(200, "brakeCollider") + "wait 10\nshow");
		InOrder(o, "[scene] Route1", "unit1: MPH", "distanceText: 1230", "trainSpeedText: 24", "currentSpeedLimit: 37", "accText: 40%",
			"distanceText: 1164", "trainSpeedText: 0\n");
	}

	[Fact]
	public void CabControlsBrakePauseReverseWhenStoppedAndExit()
	{
		string o = Run(Career(0) + Doors + Drag(200) + "wait 10\nshow\n"
			+ "down Reverse 1800 400\nup\nwait 2\nshow\n"          // ignored while moving
			+ "down emBrake 1800 500\nup\nwait 1\nshow\nwait 9\nshow\n"
			+ "key Escape\nwait 5\nshow\nkey Escape\n"
			+ "down Reverse 1800 400\nup\n" + Drag(100) + "wait 10\nshow\n"
			+ "down Horn 1800 900\nup\ndown LightB 1800 800\nup\ndown cabin 1800 700\nup\ndown CameraAngle 1800 600\nup\nwait 1\n"
			+ "call InputController.exitToMenu\nwait 1\n"
			+ Career(0) + Doors + Drag(200) + "wait 10\nshow");   // the next run, after a reversed one, starts forward
		InOrder(o, "distanceText: 1289", "distanceText: 1256", "messageText: EMERGENCY BRAKE APPLIED", "distanceText: 1227",
			"trainSpeedText: 0\n", "distanceText: 1227", "timeText: 82", "trainSpeedText: 0\n", "distanceText: 1294", "[ads] interstitial shown",
			"[scene] MainMenu", "[scene] Route1", "distanceText: 1289");
	}

	[Fact]
	public void LimitsOverspeedingAndSignalsShowTheirMessages()
	{
		string o = Run(Career(0) + Doors + Drag(200) + Repeat(10, "wait 1\nshow\n") + Drag(-100) + "wait 20\nshow\n" + Repeat(40, "wait 2\nshow\n")
			+ "wait 100\nshow\n" + Career(0) + Doors + Drag(200) + "wait 1\nshow");   // a replay's time, as the first run's: the caution's delay is not kept
		InOrder(o, "currentSpeedLimit: 30", "nextLimitText: 60", "messageText: OVERSPEEDING", "currentSpeedLimit: 60", "nextLimitText: 90",
			"currentSpeedLimit: 90", "messageText: CAUTION AHEAD", "messageText: BROKE SIGNAL", "nextLimitText: 60", "[scene] MainMenu",
			"signalTotal: 30", "signalValue: 1", "[scene] Route1", "timeText: 103");
	}

	[Fact]
	public void StopWithinFifteenMetresLetsPassengersBoardAndFreeRoamRunsOnPastAStation()
	{
		string o = Run(Career(2) + Doors + Drag(100) + "wait 137\n" + Drag(-200) + "wait 6\nshow\n"
			+ "call InputController.doorOpenButton\nwait 10\ncall InputController.doorOpenButton\nwait 5\nshow");
		InOrder(o, "[scene] Route1", "distanceText: 3949", "messageText: REACHED Gröbenzell", "distanceText: 3949", "timeText: 16");

		string free = Run(Quick("freeRoamFunc") + Doors + Drag(100) + "wait 150\nshow\nwait 30\nshow");
		InOrder(free, "[scene] Route1", "distanceText: 97", "distanceText: 3540");
		Assert.DoesNotContain("LEVEL FAILED", free);
	}

	[Fact]
	public void PassingTheLimitOrHittingTheBufferFailsTheRun()
	{
		string limit = Run(Career(0) + Doors + Drag(100) + "wait 150\n" + Repeat(30, "wait 1\nshow\n"));
		InOrder(limit, "messageText: STATION MISSED", "messageText: LEVEL FAILED", "[scene] MainMenu", "finishValue: 0", "stationValue: 1");

		string buffer = Run(Quick("toPFunc", "toPFunc", "toPFunc", "toPFunc", "fromPFunc", "fromPFunc", "fromPFunc", "fromPFunc") + Doors
			+ Drag(300) + "wait 85\n" + Repeat(30, "wait 1\nshow\n"));
		InOrder(buffer, "fromValue: Merring", "toValue: Augsburg", "messageText: CRASHED INTO BUFFER", "messageText: LEVEL FAILED",
			"[scene] MainMenu", "finishValue: 0");
	}

	[Fact]
	public void HintsShowOnFirstLaunchesStopWhenSkippedAndReturnWithTheTutorial()
	{
		string dir = Play.NewDataDir();
		string first = Run(Career(0) + "show\n" + Doors + "show\ncall helpScript.removeHelp\n" + Drag(300) + "wait 20\nshow\nprefs", dir);
		InOrder(first, "helpText: PRESS BUTTON TO OPEN DOOR", "helpText: PUSH ACCELERATOR UP TO MOVE TRAIN", "helpCounter=10");
		Assert.DoesNotContain("helpText: ALWAYS DRIVE WITHIN SPEED LIMITS", first);

		string skipped = Run(Career(0) + "show\n", dir);
		Assert.DoesNotContain("helpText:", skipped);

		string tutorial = Run("wait 2\ncall MenuScript.homeScreenFunc 3\ncall MenuScript.optionToggleTutorial 1\ncall MenuScript.backButton\n"
			+ Career(0) + "show\nprefs", dir);
		InOrder(tutorial, "helpText: PRESS BUTTON TO OPEN DOOR", "tutorial=0");
	}

	[Fact]
	public void FrameRateGuardDropsTheGraphicsOnASlowPhoneOnly()
	{
		// The guard runs by itself only in tier 3; here it is started on Route1 after the opening shot.
		string guard = Career(0) + Doors + "call InputController.frInit\nwait 21\nprefs";
		string slow = Run(guard, null, ("DEVICE_FPS", "20"));
		InOrder(slow, "[scene] Route1", "[dialog] GRAPHIC SETTING CHANGED");
		Assert.Contains("\ngraphics=1", slow);
		Assert.Contains("\ngraphicDefault=1", slow);

		string fast = Run(guard);
		Assert.Contains("\ngraphics=0", fast);
		Assert.DoesNotContain("graphicDefault=1", fast);
		Assert.DoesNotContain("GRAPHIC SETTING CHANGED", fast);
	}

	[Fact]
	public void FinalStationCompletesTheScenarioAndTheDebriefingAddsItsXp()
	{
		string o = Run(Career(0) + Doors + Drag(100) + "wait 137\n" + Drag(-200) + "wait 6\nshow\nwait 4.8\nshow\nwait 10\nshow\nprefs");
		InOrder(o, "messageText: REACHED Gröbenzell", "messageText: SCENARIO COMPLETED", "[scene] MainMenu", "[ads] interstitial shown",
			"scenarioValue: 100", "finishValue: 100", "accuracyValue: 90", "tXPValue: ", "xpMeterLevValue: 1", "BestScoreT0S0=", "Tier0Scenario0=2",
			"Tier0Scenario3=1", "careerLevel=1", "totalXPValue=");
	}
}
