// The Route1 to Route3 scenes, as their scene files would hold them: the scripts on their objects, their inspector
// values, the two tracks with their splines, signals, stations and people, the sound objects and the weather. Route n
// drives spline n forward along +z on the track at x 0 and spline n+3 backward along -z on the track at x 4; objects
// the scripts only look up by name (the HUD's texts and buttons, the lights, the rain) are left to the engine's placeholders.
using UnityEngine;

public static class RouteScenes
{
	const float Gap = 4;   // between the two tracks

	public static void Build(int route)
	{
		GameObject scripts = new GameObject("ScriptObject");
		MainController main = scripts.AddComponent<MainController>();
		InputController input = scripts.AddComponent<InputController>();
		SignalMechanism signals = scripts.AddComponent<SignalMechanism>();
		scripts.AddComponent<helpScript>();
		scripts.AddComponent<AutoHide>();
		scripts.AddComponent<SelectLanguage>();
		scripts.AddComponent<DummyTrain>();
		scripts.AddComponent<DummyTrainFetch>();
		main.nightTextures = Materials("Night", 6);
		main.tree = Materials("Tree", 2);
		main.route = new CurvySpline[7];
		GameObject splines = new GameObject("Route Splines");
		for (int s = 1; s <= 6; s++)
			main.route[s] = Track(splines, "Route Spline " + s, s > 3, MainController.splineLength[s]);
		input.doorButton = new Sprite[] { new Sprite { name = "DoorOpen" }, new Sprite { name = "DoorMoving" }, new Sprite { name = "DoorClose" } };

		// The camera, with the rain and storm domes that follow it.
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		foreach (Behaviour b in new Behaviour[] { cam.AddComponent<CamRotate>(), cam.AddComponent<SmoothFollow>(), cam.AddComponent<SmoothLookAt>(), cam.AddComponent<MouseOrbit>() })
			b.enabled = false;
		Part(cam, "Fog", Vector3.zero);
		input.rainP = new ParticleEmitter[6];
		for (int i = 0; i < 6; i++)
			input.rainP[i] = Part(Dome(cam, i < 3 ? "RainParent" : "StormParent"), "Drops" + i, Vector3.zero).AddComponent<ParticleEmitter>();
		GameObject storm = Part(null, "Storm", Vector3.zero);
		storm.AddComponent<AudioSource>();
		GameObject flash = Part(storm, "Lightning", new Vector3(0, 200, 0));
		flash.AddComponent<Light>().enabled = false;
		flash.AddComponent<Lightning>().LightningSounds = new System.Collections.Generic.List<AudioClip> { new AudioClip { name = "Thunder" } };
		Part(null, "FetchedTrains", new Vector3(0, -1000, 0));

		// Rain shelters and a tunnel over both tracks; the tunnel's lights come on inside it.
		signals.tunnelBounds = Part(null, "Tunnel Lights", Vector3.zero);
		signals.tunnelBounds.SetActive(false);
		signals.bounds = new GameObject[] { Box("Tunnel", 750, 300), Box("Station Roof", MainController.stationPos[route, 1], 60) };
		signals.bounds[0].tag = "Tunnel";

		GameObject stopper = Part(null, "Stopper", Vector3.zero);
		stopper.AddComponent<SplineWalkerDistance>().walkerIndex = 0;
		Part(stopper, "Inner", Vector3.zero);

		GameObject sound = Part(null, "SoundObject", Vector3.zero);
		sound.AddComponent<SoundManager>();
		Sources(sound, 13);
		Sources(Part(null, "NotificationSound", Vector3.zero), 5);
		Sources(Part(null, "DummySoundObject", new Vector3(0, -1000, 0)), 13);

		// The AI trains' tracks: 0 to 3 along the forward track, 4 to 7 along the other.
		GameObject group = Part(null, "Dummy Spline Group", Vector3.zero);
		group.AddComponent<CurvySplineGroup>();
		for (int k = 0; k < 8; k++)
			Track(group, "Dummy Spline " + k, k > 3, MainController.splineLength[k > 3 ? route + 3 : route]);

		// Signals, stop cameras and stations: A along the forward spline, C along the backward one. A station's exit
		// signal shows red until its stop is done (the scripts turn it green); the others start green.
		Texture green = Resources.Load("Signal Green") as Texture, red = Resources.Load("Signal Red") as Texture;
		for (int s = route; s <= route + 3; s += 3) {
			string path = s > 3 ? "C" : "A";
			for (int j = 1; j <= 6; j++) {
				Signal("Signal" + path + j, s, SignalMechanism.signalID[s, j], red);
				Signal("Caution" + path + j, s, SignalMechanism.cautionID[s, j], green);
				Signal("Inter" + path + j, s, SignalMechanism.interID[s, j], green);
				Part(null, "StopCam" + path + j, At(s, MainController.stationPos[s, j], 4, 2));
				// Route 3 (tier 3) numbers one set of stations along its forward spline for both directions.
				if (route < 3 || s == 3)
					Station(s, j);
			}
		}
	}

	// A point d along spline s, off metres to its left (the platform side), y up.
	static Vector3 At(int s, float d, float off, float y)
	{
		return s > 3 ? new Vector3(Gap + off, y, MainController.splineLength[s] - d) : new Vector3(-off, y, d);
	}

	// A new object under parent (or at the root) at a local position; the scene builders make their objects with it.
	internal static GameObject Part(GameObject parent, string name, Vector3 local)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = local;
		return g;
	}

	static GameObject Dome(GameObject cam, string name)
	{
		Transform t = cam.transform.FindChild(name);
		return t != null ? t.gameObject : Part(cam, name, Vector3.zero);
	}

	static Material[] Materials(string name, int count)
	{
		Material[] m = new Material[count];
		for (int i = 0; i < count; i++)
			m[i] = new Material { name = name + i };
		return m;
	}

	static void Sources(GameObject g, int count)
	{
		for (int i = 0; i < count; i++)
			g.AddComponent<AudioSource>();
	}

	// A straight spline of the given length with a control point about every 500 m.
	static CurvySpline Track(GameObject parent, string name, bool backward, float length)
	{
		CurvySpline spline = Part(parent, name, Vector3.zero).AddComponent<CurvySpline>();
		int n = Mathf.CeilToInt(length / 500);
		spline.ControlPoints = new Vector3[n + 1];
		for (int i = 0; i <= n; i++)
			spline.ControlPoints[i] = backward ? new Vector3(Gap, 0, length * (n - i) / n) : new Vector3(0, 0, length * i / n);
		return spline;
	}

	static GameObject Box(string name, float z, float length)
	{
		GameObject g = Part(null, name, new Vector3(Gap / 2, 0, z));
		g.AddComponent<BoxCollider>().size = new Vector3(20, 20, length);
		return g;
	}

	static void Signal(string name, int s, float d, Texture light)
	{
		Renderer r = Part(null, name, At(s, d, 2.5f, 3)).AddComponent<MeshRenderer>();
		r.materials[1].mainTexture = light;
	}

	// Station j of spline s: nine people (each with a phone) standing on the platform behind the stopping point,
	// twenty idle points, twenty seats and three walking paths.
	static void Station(int s, int j)
	{
		float d = MainController.stationPos[s, j];
		GameObject root = Part(null, "Station " + s + "-" + j, At(s, d, 4, 0));
		StationScript st = root.AddComponent<StationScript>();
		st.station = j;
		st.spline = s;
		st.peopleParent = Part(root, "People", Vector3.zero);
		st.idleParent = Part(root, "Idle", Vector3.zero);
		st.sittingParent = Part(root, "Seats", Vector3.zero);
		for (int i = 0; i < 9; i++) {
			GameObject ai = Part(st.peopleParent, "AI" + i, Vector3.zero);
			ai.transform.position = At(s, d - 5 * i, 4, 0);
			Part(ai, "Phone", new Vector3(0, 1.5f, 0));
		}
		for (int i = 0; i < 20; i++) {
			Part(st.idleParent, "cp" + i, Vector3.zero).transform.position = At(s, d - 3 * i, 3.5f, 0);
			Part(st.sittingParent, "Sit" + i, Vector3.zero).transform.position = At(s, d - 3 * i, 6, 0);
		}
		st.walkingParent = new GameObject[4];
		for (int w = 1; w <= 3; w++) {
			st.walkingParent[w] = Part(root, "Path" + w, Vector3.zero);
			for (int i = 0; i < 4; i++)
				Part(st.walkingParent[w], "" + i, Vector3.zero).transform.position = At(s, d - 15 * w - 5 * i, 3 + w, 0);
		}
	}
}
