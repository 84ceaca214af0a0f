// The host's part: the game trains of the train prefabs (Tier1Trains and the train bundles), as their prefab files
// hold them: cars with the parts the scripts look up by name and doors tagged trainDoor.
using UnityEngine;

public static class Trains
{
	// "Train n": FirstCar, SecondCar (two-car ends), MidCar, SecondLastCar, LastCar (trains with a rear cab).
	public static GameObject Game(Transform parent, int n)
	{
		GameObject train = RouteScenes.Part(parent.gameObject, "Train " + n, Vector3.zero);
		bool twin = n == 8 || n == 9 || n == 11 || n == 12;
		bool rear = !(n == 2 || n == 3 || n == 4 || n == 5 || n == 7);
		bool dbl = n == 3 || n == 5 || n == 6;
		GameObject first = Car(train, "FirstCar", dbl);
		foreach (string s in new string[] { "Light", "CabinView", "CamPos0", "CamPos1", "CamPos2" })
			RouteScenes.Part(first, s, Vector3.zero);
		first.transform.FindChild("Light").gameObject.AddComponent<Light>();
		if (twin)
			Car(train, "SecondCar", dbl);
		RouteScenes.Part(Car(train, "MidCar", dbl), "CamObject", Vector3.zero);
		if (twin)
			Car(train, "SecondLastCar", dbl);
		if (rear)
			RouteScenes.Part(Car(train, "LastCar", dbl), "CamPos3", Vector3.zero);
		return train;
	}

	// A car with its side panels and a door on each side: a single door, or DoorL and DoorR under a Double part.
	static GameObject Car(GameObject train, string name, bool dbl)
	{
		GameObject car = RouteScenes.Part(train, name, Vector3.zero);
		RouteScenes.Part(car, "Left", new Vector3(-1.5f, 0, 0));
		RouteScenes.Part(car, "Right", new Vector3(1.5f, 0, 0));
		for (int side = -1; side <= 1; side += 2) {
			if (dbl) {
				GameObject d = RouteScenes.Part(car, "Double", Vector3.zero);
				RouteScenes.Part(d, "DoorL", new Vector3(side * 1.5f, 0, -0.5f)).tag = "trainDoor";   // the leaves slide apart
				RouteScenes.Part(d, "DoorR", new Vector3(side * 1.5f, 0, 0.5f)).tag = "trainDoor";
			} else
				RouteScenes.Part(car, "Door", new Vector3(side * 1.5f, 0, 1)).tag = "trainDoor";
		}
		return car;
	}
}
