// The MainMenu scene, as its scene file would hold it: the scripts on their objects, their inspector
// values and the parts the scripts use. Objects the scripts only look up by name are left to the
// engine's placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class MainMenu
{
	public static void Build()
	{
		GameObject scripts = new GameObject("ScriptObject");
		scripts.AddComponent<LevelManagement>();
		MenuScript menu = scripts.AddComponent<MenuScript>();
		scripts.AddComponent<SelectLanguage>();
		menu.assetManagerObject = Prefabs.AssetManagerObject;
		menu.train = Sprites("train", 14);
		menu.weather = Sprites("weather", 5);

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		foreach (string bar in new[] { "LevelProgress", "CircleBar - New", "CircleBar - Old", "playCicle" }) {
			GameObject g = new GameObject(bar);
			g.AddComponent<EnergyBar>();
			g.AddComponent<EnergyBarRenderer>();
		}

		// The scenario button that ArrangeButtons copies 15 times.
		GameObject sample = new GameObject("sampleScenario");
		sample.AddComponent<Button>();
		Label(sample, "scenarioText", string.Empty);
		RouteScenes.Part(RouteScenes.Part(sample, "Playable", Vector3.zero), "Active", Vector3.zero).AddComponent<Image>();
		GameObject completed = RouteScenes.Part(sample, "Completed", Vector3.zero);
		RouteScenes.Part(completed, "Active", Vector3.zero).AddComponent<Image>();
		Label(completed, "scoreText", string.Empty);
		Label(sample, "Locked", "LOCKED").SetActive(false);
		RouteScenes.Part(sample, "Activated", Vector3.zero);

		// Static labels: the English text is the translation key.
		string[,] labels = { { "careerLabel", "CAREER" }, { "quickLabel", "QUICK MODE" }, { "storeLabel", "STORE" },
			{ "optionsLabel", "OPTIONS" }, { "tierLabel", "TIER 1" } };
		for (int i = 0; i < labels.GetLength(0); i++)
			Label(null, labels[i, 0], labels[i, 1]).tag = "LabelsMainMenu";

		// Panels the scripts show and hide, with the text they show.
		Label(null, "LanguageMenu", "SELECT LANGUAGE");
		Label(null, "EnjoyPop", "ENJOYING THE GAME?");
		Label(null, "RatePop", "RATE THE GAME");
		Label(null, "SuggestPop", "MAKE A SUGGESTION");
	}

	static Sprite[] Sprites(string name, int count)
	{
		Sprite[] s = new Sprite[count + 1];
		for (int i = 1; i <= count; i++)
			s[i] = new Sprite { name = name + i };
		return s;
	}

	static GameObject Label(GameObject parent, string name, string text)
	{
		GameObject g = RouteScenes.Part(parent, name, Vector3.zero);
		g.AddComponent<Text>().text = text;
		return g;
	}
}
