// In-process tests of the components that scenes use on their own (saved games, screenshots, rotators,
// spline animators, mesh combining, screen placement, the preview helpers, bundles): each builds a small
// scene on the engine stand-in, runs frames and device input, and checks what the component did. The
// engine is static, so every test here runs in the one "engine" collection.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using FluffyUnderware.Curvy;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ComponentTests
{
	// A fresh engine and data folder, then the scene "Test" made by build, loaded. Returns the folder.
	static string Scene(Action build)
	{
		Engine.Reset();
		string dir = Play.NewDataDir();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		Engine.AddScene("Test", build);
		Application.LoadLevel("Test");
		Engine.Frame();
		return dir;
	}

	static GameObject Obj(string name, Vector3 position = default(Vector3), Transform parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent);
		g.transform.localPosition = position;
		return g;
	}

	static T Find<T>() where T : Component { return (T)Engine.FindComponent(typeof(T)); }

	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
	}

	// What the console prints while act runs.
	static string Said(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter said = new StringWriter();
		Console.SetOut(said);
		try {
			act();
		} finally {
			Console.SetOut(console);
		}
		return said.ToString();
	}

	// Runs frames until done, for downloads that take real time.
	static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 20)
			Engine.Frame();
		Assert.True(done());
	}

	// With the status bar: a new save, a load, and a conflict with an older snapshot.
	[Fact]
	public void SaveGameSavesLoadsAndKeepsTheNewerSnapshot()
	{
		string dir = Scene(() => {
			Obj("Saves").AddComponent<SaveGame>();
			SA_StatusBar bar = Obj("Status").AddComponent<SA_StatusBar>();
			bar.title = Obj("Title").AddComponent<TextMesh>();
			bar.shadow = Obj("Shadow").AddComponent<TextMesh>();
		});
		string file = Path.Combine(dir, "Snapshots", "Save data.snapshot");
		PlayerPrefs.SetInt("tierUnlocked", 3);
		Find<SaveGame>().saveInit();
		Engine.Run(0.5f);
		Assert.Equal("3", File.ReadAllLines(file).Last());
		Assert.Equal("Games Saved: Save data", Find<SA_StatusBar>().shadow.text);
		// Opened again in the same scene: the saved game is loaded once.
		Find<SaveGame>().saveInit();
		Assert.Single(Regex.Matches(Said(() => Engine.Run(0.5f)), "Snapshot Loaded"));

		PlayerPrefs.SetInt("tierUnlocked", 0);
		Application.LoadLevel("Test");
		Engine.Frame();
		Find<SaveGame>().saveInit();
		Engine.Run(0.5f);
		Assert.Equal(3, PlayerPrefs.GetInt("tierUnlocked"));

		// The loaded snapshot is replaced elsewhere by an older one while a new save is under way.
		Application.LoadLevel("Test");
		Engine.Frame();
		File.Delete(file);
		Find<SaveGame>().saveInit();
		File.WriteAllText(file, "Save data\nelsewhere\n1000\n0\n7");
		Assert.Contains("Conflict Detected", Said(() => Engine.Run(0.5f)));
		Assert.Equal("3", File.ReadAllLines(file).Last());
	}

	[Fact]
	public void ScreenshotKeyWritesNumberedImagesAtFourTimesTheScreenSize()
	{
		string dir = Scene(() => Obj("Camera").AddComponent<Screenshot>());
		for (int i = 0; i < 2; i++) {
			Engine.Key(KeyCode.S);
			Engine.Run(0.1f);
		}
		foreach (string name in new[] { "Image 0", "Image 1" }) {
			byte[] png = File.ReadAllBytes(Path.Combine(dir, name));
			Assert.Equal(Screen.width * 4, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
			Assert.Equal(Screen.height * 4, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
		}
	}

	[Fact]
	public void RotatorsTurnFortyDegreesASecond()
	{
		Scene(() => {
			Obj("Flag").AddComponent<FlagRotation>();
			Obj("Train").AddComponent<trainRotation>();
		});
		Engine.Run(1);
		Assert.Equal(40f, GameObject.Find("Flag").transform.eulerAngles.z, 0.01f);
		Assert.Equal(40f, GameObject.Find("Train").transform.eulerAngles.y, 0.01f);
	}

	[Fact]
	public void TierSelectionSlidesTheTrainsTheSecondAfterFiveSeconds()
	{
		Scene(() => {
			Obj("Level select").AddComponent<TierSelection>();
			for (int i = 1; i < 4; i++)
				for (int j = 1; j < 3; j++)
					Obj("Tier" + i + "Train" + j);
		});
		Engine.Frame();
		Func<string, float> x = name => GameObject.Find(name).transform.position.x;
		Find<TierSelection>().StartCoroutine(TierSelection.tierSwitch(1, 2));
		Assert.Equal(800, x("Tier1Train1"));
		Assert.Equal(586, x("Tier2Train1"));
		Engine.Run(4.9f);
		Assert.Equal(0, x("Tier2Train2"));
		Engine.Run(0.2f);
		Assert.Equal(300, x("Tier1Train2"));
		Assert.Equal(574, x("Tier2Train2"));
	}

	// A straight spline along x; the animators face along it.
	[Fact]
	public void SplineAnimatorsMoveTurnAndTintAlongASpline()
	{
		Scene(() => {
			Spline spline = Obj("Spline").AddComponent<Spline>();
			spline.ControlPoints = new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0) };
			spline.CustomValues = new[] { 0f, 0.5f, 1f };
			SplineAnimator runner = Obj("Runner").AddComponent<SplineAnimator>();
			runner.spline = spline;
			runner.speed = 0.5f;
			GameObject tinted = Obj("Tinted");
			tinted.AddComponent<MeshRenderer>();
			SplineAnimatorCustomValue tint = tinted.AddComponent<SplineAnimatorCustomValue>();
			tint.spline = spline;
			tint.speed = 1.5f;
			tint.wrapMode = WrapMode.Loop;
			SplineAnimatorClosestPoint follower = Obj("Follower").AddComponent<SplineAnimatorClosestPoint>();
			follower.spline = spline;
			follower.target = Obj("Target", new Vector3(7, 5, 0)).transform;
		});
		Engine.Run(1);
		Transform runs = GameObject.Find("Runner").transform;
		Near(new Vector3(10, 0, 0), runs.position);
		Near(Vector3.right, runs.forward, 0.01f);
		Near(new Vector3(10, 0, 0), GameObject.Find("Tinted").transform.position);
		Color c = GameObject.Find("Tinted").renderer.material.color;
		Assert.True(c == new Color(0.5f, 0, 0.5f, 1), $"tint ({c.r}, {c.g}, {c.b}, {c.a})");
		Transform follows = GameObject.Find("Follower").transform;
		Near(new Vector3(7, 0, 0), follows.position);
		Near(Vector3.right, follows.forward, 0.01f);
	}

	// Two children share one material, a third has another.
	[Fact]
	public void CombineChildrenMergesMeshesPerMaterial()
	{
		Material red = new Material(), blue = new Material();
		Scene(() => {
			GameObject root = Obj("Root", new Vector3(5, 0, 0));
			root.AddComponent<CombineChildren>();
			for (int i = 1; i <= 3; i++) {
				GameObject part = Obj("Part", new Vector3(i, 0, 0), root.transform);
				Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } };
				mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
				part.AddComponent<MeshFilter>().sharedMesh = mesh;
				part.AddComponent<MeshRenderer>().materials = new[] { i < 3 ? red : blue };
			}
		});
		Engine.Frame();
		Assert.All(Engine.Objects.Where(g => g.name == "Part"), g => Assert.False(g.renderer.enabled));
		GameObject[] merged = Engine.Objects.Where(g => g.name == "Combined mesh").ToArray();
		Assert.Equal(2, merged.Length);
		Mesh reds = merged.Single(g => g.renderer.material == red).GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, reds.GetTriangles(0));
		Near(new Vector3(2, 0, 0), reds.vertices[3]);
		Assert.Equal(3, merged.Single(g => g.renderer.material == blue).GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	// An orthographic camera 10 units back with size 5, so a world unit is 108 pixels.
	[Fact]
	public void XScaleModifayerAndScreenPlacementSizeAndPlaceByScreen()
	{
		Scene(() => {
			GameObject cam = Obj("Main Camera", new Vector3(0, 0, -10));
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject bar = Obj("Bar");
			bar.AddComponent<BoxCollider>();
			bar.AddComponent<XScaleModifayer>().XMaxSize = 25;
		});
		Engine.Run(0.2f);
		GameObject scaled = GameObject.Find("Bar");
		Assert.Equal(Screen.width * 0.25f / 108, scaled.transform.localScale.x, 0.001f);
		scaled.ScreenPlacement(ScreenPosition.UpperRight, new Vector2(10, 20));
		Near(new Vector3((Screen.width / 2 - 10) / 108f, (Screen.height / 2 - 20) / 108f, 0), scaled.transform.position, 0.001f);
	}

	// The label and texture in the first scene; the back button hidden there, shown in another.
	[Fact]
	public void SaHelpersSetTextsCopyTheMaterialAndGoBackToTheFirstScene()
	{
		SA_BackButton.firstLevel = string.Empty;
		Material shared = new Material { mainTexture = new Texture() };
		Scene(() => {
			GameObject back = Obj("Back");
			back.AddComponent<MeshRenderer>();
			back.AddComponent<BoxCollider>();
			back.AddComponent<SA_BackButton>();
			GameObject label = Obj("Label");
			label.AddComponent<SA_Label>();
			Obj("Text", parent: label.transform).AddComponent<TextMesh>();
			Obj("Text shadow", parent: label.transform).AddComponent<TextMesh>();
			GameObject picture = Obj("Picture");
			picture.AddComponent<MeshRenderer>().material = shared;
			picture.AddComponent<SA_Texture>();
		});
		Engine.AddScene("Other", () => {
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
		});
		Engine.Frame();
		Find<SA_Label>().text = "Hello";
		Assert.All(Find<SA_Label>().GetComponentsInChildren(typeof(TextMesh)), t => Assert.Equal("Hello", ((TextMesh)t).text));
		Material own = GameObject.Find("Picture").renderer.material;
		Assert.NotSame(shared, own);
		Assert.Same(shared.mainTexture, own.mainTexture);

		GameObject button = GameObject.Find("Back");
		Assert.False(button.renderer.enabled);
		Application.LoadLevel("Other");
		Engine.Run(0.1f);
		Assert.True(button.renderer.enabled);
		Engine.PointerDown(100, 100, button);
		Engine.Frame();
		Assert.Equal("Test", Application.loadedLevelName);
		Engine.Run(0.1f);
		Assert.Single(Engine.Objects, g => g.name == "Back");
		Assert.False(button.renderer.enabled);
	}

	// With the asset list serialized: the buttons of asset 0 (from web, from local, delete) on a
	// 1920 x 1080 screen, clicked at GUI x 100 and y 300, 600 and 900 from the top; asset 1's from
	// web at x 700.
	[Fact]
	public void WrapperClassDownloadsLoadsFromLocalAndDeletesABundle()
	{
		string server = Play.AssetServer();
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);   // takes asset 1's request and never answers
		silent.Start();
		string dir = Scene(() => {
			AssetsManager manager = Obj("AssetsManager").AddComponent<AssetsManager>();
			AssetTypeMono item = Obj("Asset 0").AddComponent<AssetTypeMono>();
			item.setValues(new AssetType { link = server + "/Tier3Trains.bundle", version = 1, changes = "First release", label = "Tier3Trains" });
			manager.asset_bundles_temp.Add(item);
			AssetTypeMono waits = Obj("Asset 1").AddComponent<AssetTypeMono>();
			waits.setValues(new AssetType { link = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/Tier2Trains.bundle", label = "Tier2Trains" });
			manager.asset_bundles_temp.Add(waits);
			manager.localXML = AssetsManager.Serialize(new[] { item.getValue() });
			manager.online_XML_URL = server + "/AssetVersions.txt";
			Obj("Asset test screen").AddComponent<WrapperClass>().assMan = manager;
		});
		Engine.Asset("Tier3Trains");
		AssetsManager assets = Find<AssetsManager>();
		Until(() => assets.isInitialized);
		Assert.Equal("Tier3Trains", assets.current_asset_bundles.Single().label);
		Assert.Equal(5, assets.online_asset_bundles.Length);

		string saved = Path.Combine(dir, "assets", "Tier3Trains.assetBundles");
		Func<int> clones = () => Engine.Objects.Count(g => g.name == "Tier3Trains(Clone)");
		Action<float, float> click = (guiX, guiY) => {
			Engine.PointerDown(guiX, Screen.height - guiY, null);
			Engine.Frame();
			Engine.PointerUp();
			Engine.Frame();
		};
		click(100, 300);
		Until(() => clones() == 1);
		Assert.True(File.Exists(saved));
		click(100, 600);
		Until(() => clones() == 2);
		click(100, 900);
		Assert.False(File.Exists(saved));

		// Asset 0 downloaded while asset 1 still waits: each result is handled once, asset 1's failure too.
		click(700, 300);
		click(100, 300);
		Until(() => clones() >= 3);
		Engine.Run(0.2f);
		Assert.Equal(3, clones());
		silent.Stop();
		Assert.Contains("download failure", Said(() => Until(() => assets.status.Contains("Asset loading Error"))));
	}

	[Fact]
	public void CheckFrameRateMeasuresFramesPerSecond()
	{
		Scene(() => Obj("Meter").AddComponent<CheckFrameRate>());
		Application.targetFrameRate = 60;
		Engine.Run(2);
		float fps = (float)typeof(CheckFrameRate).GetField("m_lastFramerate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<CheckFrameRate>());
		Assert.Equal(60f, fps, 0.5f);
	}

	[Fact]
	public void CurvyVectorRelativeClampsPositionAndDirection()
	{
		CurvyVectorRelative v = new CurvyVectorRelative();
		v.Position = 1.5f;
		v.Direction = -3;
		Assert.Equal(1f, v.Position);
		Assert.Equal(-1, v.Direction);
	}
}
