// The prefabs and downloadable bundles' assets, as blank placeholders with the parts the scripts
// look up, and the AssetsManager prefab with its asset list pointing at the asset server.
using System;
using UnityEngine;

public static class Prefabs
{
	public static GameObject AssetManagerObject;

	// Bundles 0 to 4: label and content, as AssetsManager's list orders them.
	static readonly string[] labels = { "Route3Environment", "Route2Environment", "Tier3Trains", "Tier2Trains", "AdditionalTrains1" };

	public static void Register()
	{
		TrainSet(Engine.Prefab("Tier1Trains"), 1, 3);
		TrainSet(Engine.Asset(labels[2]), 8, 10);
		TrainSet(Engine.Asset(labels[3]), 4, 7);
		TrainSet(Engine.Asset(labels[4]), 11, 14);
		for (int i = 0; i < 2; i++) {
			GameObject env = Engine.Asset(labels[i]);
			RouteScenes.Part(env, "Route " + (3 - i) + " Landscape", Vector3.zero);
			RouteScenes.Part(env, "High Detail", Vector3.zero);
		}
		Engine.Prefab("AdObject").AddComponent<AdScript>();

		string server = (Environment.GetEnvironmentVariable("ASSET_SERVER") ?? "http://127.0.0.1:8765").TrimEnd('/');
		AssetManagerObject = Engine.Prefab("AssetsManager");
		AssetsManager manager = AssetManagerObject.AddComponent<AssetsManager>();
		AssetType[] list = new AssetType[labels.Length];
		for (int i = 0; i < labels.Length; i++) {
			AssetTypeMono item = RouteScenes.Part(AssetManagerObject, labels[i], Vector3.zero).AddComponent<AssetTypeMono>();
			item.setValues(new AssetType { link = server + "/" + labels[i] + ".bundle", version = 1, changes = "First release", label = labels[i] });
			manager.asset_bundles_temp.Add(item);
			list[i] = item.getValue();
		}
		manager.localXML = AssetsManager.Serialize(list);
		manager.online_XML_URL = server + "/AssetVersions.txt";
	}

	// A train set: MenuTrain with the menu's trains, GameTrain with the trains a route drives.
	static void TrainSet(GameObject set, int first, int last)
	{
		GameObject menu = RouteScenes.Part(set, "MenuTrain", Vector3.zero);
		GameObject game = RouteScenes.Part(set, "GameTrain", Vector3.zero);
		for (int n = first; n <= last; n++) {
			RouteScenes.Part(menu, "Train " + n, Vector3.zero);
			Trains.Game(game.transform, n);
		}
	}
}
