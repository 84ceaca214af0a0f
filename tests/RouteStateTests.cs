// The route jobs whose effect is not printed (AI trains, sound, weather and tunnels, the sidebar, the cameras and
// zoom): the example played in this process (Program.Setup, then the same command lines as RouteTests), then the
// scene's state read. The engine is static, so these run in the one "engine" collection.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RouteStateTests
{
	// A fresh launch with its own data folder and the asset server on, then the commands.
	static void Launch(string commands)
	{
		Environment.SetEnvironmentVariable("RANDOM_SEED", RouteTests.Seed);   // read by the reset
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Play.NewDataDir());
		Environment.SetEnvironmentVariable("ASSET_SERVER", Play.AssetServer());
		Program.Setup();
		Do(commands);
	}

	static void Do(string commands)
	{
		foreach (string line in commands.Split('\n'))
			Program.Command(line);
	}

	const string Switch = "down CameraAngle 1800 600\nup";   // the camera button
	const string Finger = "down 600 500\nmove 700 550\nup";   // a drag on the view

	static Transform Camera { get { return GameObject.Find("Main Camera").transform; } }
	static float Zoom { get { return Camera.GetComponent<UnityEngine.Camera>().fieldOfView; } }
	static Vector3 Car { get { return InputController.FirstCar.transform.position; } }

	static void Near(float expected, float actual, float within)
	{
		Assert.True(Math.Abs(expected - actual) <= within, $"expected {expected}, got {actual}");
	}

	[Fact]
	public void AiTrainsRunOnTheOtherTrackStopAtStationsWithTheirDoorsAndVanishWhenPassed()
	{
		Launch(RouteTests.Quick("freeRoamFunc") + RouteTests.Doors + RouteTests.Drag(100));
		bool slowed = false, stopped = false, passed = false;
		string last = null;
		float lastZ = 0, lastD = 0;
		DummyTrainDestroy lastRun = null;
		var horn = typeof(DummyTrainDestroy).GetField("hornFlag", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		var heard = new List<int>();   // the AI engine's speed-band loop: 0 none, 1 below 10, 2 below 20, 3 below 35, 4 above
		for (int f = 0; f < 30 * 600 && !(slowed && stopped && passed); f++) {
			GameObject ai = Engine.Objects.FirstOrDefault(g => g.tag == "DummyTrain" && g.transform.parent == null);
			if (last != null && ai?.name != last) {
				// Gone 300 m behind the user train, or at its track's end.
				Assert.True(Car.z - lastZ > 290 || lastD > MainController.splineLength[4] - 61, "vanished at " + lastZ);
				passed |= Car.z - lastZ > 290;
				// Passing the user train, its first car came within 30 m of ours: the horn's coin was tossed.
				Assert.False(Car.z - lastZ > 290 && (bool)horn.GetValue(lastRun), "no horn check");
			}
			last = ai?.name;
			DummyTrainWalker car = ai?.transform.FindChild("FirstCarDummy").GetComponent<DummyTrainWalker>();
			if (ai == null || car.mDistance == 0) {   // none, or just made and not yet on its track
				Engine.Frame();
				continue;
			}
			DummyTrainDestroy run = lastRun = ai.GetComponent<DummyTrainDestroy>();
			float speed = DummyTrainWalker.Speed[run.trainNumber];
			lastZ = car.transform.position.z;
			lastD = car.mDistance;
			Near(4, car.transform.position.x, 0.01f);   // the other track
			Assert.InRange(speed, 0, 30.31f);   // 30, give or take its 0.3 step
			if (run.state == DummyTrainDestroy.AITrainState.running) {
				Assert.Same(car.transform, DummySoundManager.SoundObject.transform.parent);
				Assert.True(DummySoundManager.engine_s[3].isPlaying);
			}
			slowed |= run.state == DummyTrainDestroy.AITrainState.slowing && speed < 29;
			// Stopped with its doors opening or open (a double-door train's doors are not found by DummyTrain.doorInit).
			if (run.state == DummyTrainDestroy.AITrainState.stopped && ai.GetComponent<DoorsOpen>().doorState >= 0) {
				Assert.Equal(0, speed);
				Assert.Contains(Enumerable.Range(1, 6), i => Math.Abs(MainController.stationPos[4, i] - car.mDistance) < 60);
				stopped = true;
			}
			Engine.Frame();
			if (!ai)
				continue;
			Near(speed / 30, lastZ - car.transform.position.z, 0.05f);   // towards the user train, at its speed
			Near(0.5f + DummyTrainWalker.Speed[run.trainNumber] / 180, DummySoundManager.engine_s[3].pitch, 0.01f);   // 0.5 to 1 over 0 to 90
			int band = 1 + Array.FindIndex(new[] { DummySoundManager.too_slow_s, DummySoundManager.slow_s, DummySoundManager.medium_s, DummySoundManager.fast_s }, a => a.isPlaying);
			if (heard.Count == 0 || heard.Last() != band)
				heard.Add(band);
		}
		Assert.True(slowed && stopped && passed, $"slowed {slowed}, stopped {stopped}, passed {passed}");
		Assert.Contains("3210", string.Concat(heard));   // the loops step down as it slows to a stop
	}

	[Fact]
	public void EngineAndSpeedBandLoopsFollowTheSpeedAndTheCamera()
	{
		Launch(RouteTests.Quick("freeRoamFunc") + RouteTests.Doors);   // free roam: full speed fails no limit
		AudioSource[] s = SoundManager.AS;
		AudioSource engine = s[0];   // train 1's engine loop
		int[] bands = { 5, 4, 6, 7 };   // below 10, 20, 35, and above
		Func<int> band = () => bands.SingleOrDefault(i => s[i].isPlaying);
		var heard = new List<int>();
		Action<float> run = seconds => {
			for (int f = 0; f < seconds * 30; f++) {
				Engine.Frame();
				Near(0.5f + Math.Abs(InputController.appliedSpeed) / 100, engine.pitch, 0.001f);
				if (heard.Count == 0 || heard.Last() != band())
					heard.Add(band());
			}
		};
		Assert.True(engine.isPlaying && engine.loop);
		Assert.Equal(0.25f, engine.volume, 3);   // in the cab: 0.05 x engineV 5
		run(1);
		Do(RouteTests.Drag(500));
		run(30);
		Assert.Equal(new[] { 0, 5, 4, 6, 7 }, heard);
		Assert.Equal(0.2f, s[7].volume);
		Assert.Equal(0.4f, engine.volume, 3);   // 0.05 x (engineV + 3)
		Do(Switch);   // outside the cab everything is louder
		Assert.Equal(0.8f, s[7].volume);
		Assert.Equal(2.4f, engine.volume, 3);
		heard.Clear();
		Do(RouteTests.Drag(-500));
		run(40);
		Assert.Equal(new[] { 7, 6, 4, 5, 0 }, heard);
		Assert.Equal(1.5f, engine.volume, 3);
	}

	[Fact]
	public void StormDomeStopsUnderShelterAndInTunnelsTunnelsDimTheLightLightningFlashes()
	{
		Launch(RouteTests.Quick("weatherPFunc", "weatherPFunc", "weatherPFunc", "weatherPFunc") + RouteTests.Doors + RouteTests.Drag(300));
		SignalMechanism signals = (SignalMechanism)Engine.FindComponent(typeof(SignalMechanism));
		Light sun = GameObject.Find("Directional light").GetComponent<Light>();
		Light flash = GameObject.Find("Lightning").GetComponent<Light>();
		var seen = new HashSet<string>();
		bool was = false;
		int flashes = 0;
		float faded = 2;
		for (int f = 0; f < 30 * 60; f++) {
			Engine.Frame();
			// Where the camera is, with a margin for the half second between two looks at the bounds.
			float z = Camera.position.z, roof = Math.Abs(z - MainController.stationPos[1, 1]), tunnel = Math.Abs(z - 750);
			string where = roof < 15 ? "shelter" : tunnel < 130 ? "tunnel" : roof > 50 && tunnel > 170 ? "outside" : null;
			if (where != null) {
				Assert.Equal(where == "outside", SignalMechanism.stormParent.activeSelf);
				Assert.Equal(where != "outside", SignalMechanism.stormOutside.activeSelf);
				seen.Add(where);
			}
			if (where == "tunnel" || where == "outside") {
				Assert.Equal(where == "tunnel" ? 25 : 100, (int)Math.Round(RenderSettings.ambientLight.r * 255));
				Assert.Equal(where == "outside", sun.enabled);
				Assert.Equal(where == "tunnel", signals.tunnelBounds.activeSelf);
			}
			if (flash.enabled && !was)
				flashes++;
			if (flash.enabled)
				faded = Math.Min(faded, flash.intensity);
			was = flash.enabled;
		}
		Assert.Equal(3, seen.Count);
		Assert.True(flashes > 0 && faded < 1.5f, $"{flashes} flashes, faded to {faded}");
	}

	[Fact]
	public void SidebarSlidesOutAfterAWhileAndBackAtALeftEdgeTouchWithAutohideOn()
	{
		foreach (int on in new[] { 0, 1 }) {
			Launch("wait 2\ncall MenuScript.homeScreenFunc 3\ncall MenuScript.optionToggleAutohide " + on + "\ncall MenuScript.backButton\n"
				+ RouteTests.Career(0) + RouteTests.Doors);
			Transform sidebar = GameObject.Find("ButtonRegion").transform;
			Do("wait 2");
			Assert.Equal(on == 1 ? -42.8f : 0, sidebar.localPosition.x, 2);
			Do("down 100 500\nup\nwait 2");
			Assert.Equal(on == 1 ? -35.2f : 0, sidebar.localPosition.x, 2);
			Do("wait 14");
			Assert.Equal(on == 1 ? -42.8f : 0, sidebar.localPosition.x, 2);
		}
	}

	[Fact]
	public void CamerasFollowTheTrainAndTheFinger()
	{
		Launch(RouteTests.Career(0) + RouteTests.Doors + RouteTests.Drag(100) + "wait 5");
		// CamRotate: the cab camera rides with the car; a drag turns it up to its limits.
		Near(0, Vector3.Distance(Car, Camera.position), 0.01f);
		Do(Finger + "\nwait 1");
		Near(0, Vector3.Distance(Car, Camera.position), 0.01f);
		Near(0, Vector3.Distance(new Vector3(345, 15, 0), Camera.localEulerAngles), 0.01f);
		// A pinch zooms the cab view: fingers spread apart narrow the field of view, down to 30; pinched together widen it, up to 60.
		Do("down 600 500\ndown2 700 500\nmove2 750 500");
		Near(45, Zoom, 0.01f);
		Do("move2 1500 500");
		Near(30, Zoom, 0.01f);
		Do("move2 620 500\nup2\nup");
		Near(60, Zoom, 0.01f);
		// SmoothFollow: a chase view 12.4 m behind the car, as it runs.
		Do(Switch + "\n" + Switch + "\nwait 2");
		Near(InputController.camPos2.transform.position.z - 12.4f, Camera.position.z, 0.1f);
		Do("wait 2");
		Near(InputController.camPos2.transform.position.z - 12.4f, Camera.position.z, 0.1f);
		// SmoothLookAt: a view from the next signal, turning round after the car as it goes by.
		Do(Switch + "\n" + Switch + "\nwait 0.5");
		Vector3 at = Camera.position;
		Assert.True(Vector3.Dot(Camera.forward, (Car - at).normalized) > 0.98f && Camera.forward.z < 0);
		Do("wait 4");
		Near(0, Vector3.Distance(at, Camera.position), 0.01f);
		Assert.True(Vector3.Dot(Camera.forward, (Car - at).normalized) > 0.98f && Camera.forward.z > 0);
		// MouseOrbit: 15 m from the car and facing it as it runs; a drag swings it round the car.
		Do(Switch + "\n" + Switch + "\nwait 1");
		Near(15, Vector3.Distance(Car, Camera.position), 0.01f);
		Vector3 offset = Camera.position - Car;
		Do(Finger + "\nwait 1");
		Near(15, Vector3.Distance(Car, Camera.position), 0.01f);
		Assert.True(Vector3.Distance(offset, Camera.position - Car) > 5);
		Assert.True(Vector3.Dot(Camera.forward, (Car - Camera.position).normalized) > 0.99f);
		Do("down 600 500\ndown2 700 500\nmove2 750 500\nup2\nup");   // no zoom in this view
		Near(60, Zoom, 0);
	}
}
