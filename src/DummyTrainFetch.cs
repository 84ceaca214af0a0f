/*
 * Fills the static trains table used by DummyTrain. Slots 1-3 come from the built-in Tier1Trains
 * resource, then packs 3, 2 and 4 are loaded in turn, each only if downloaded and each awaited
 * before the next. trainsFetched becomes true at the end, and slot 0 is never filled.
 */
using UnityEngine;
using System.Collections;
using System;

public class DummyTrainFetch : MonoBehaviour {
	private GameObject FetchedTrains;
	public static bool trainsFetched = false;
	private bool trainLoading;
	public static GameObject[] trains;
	
	IEnumerator Start(){
		trains = new GameObject[15];
		FetchedTrains = GameObject.Find ("FetchedTrains");
		trainLoading = false;
		for (int i = 1; i < 4; i++) {
			trains[i] = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Tier1Trains").transform.FindChild("GameTrain").gameObject.transform.FindChild("Train "+ i).gameObject);
			trains[i].transform.parent = FetchedTrains.transform;
		}
		checkAndLoad (3);
		// checkAndLoad sets trainLoading only when it actually starts a load, so a pack that is
		// not downloaded is skipped without waiting.
		while (trainLoading) {
			yield return null;
		}
		checkAndLoad (2);
		while (trainLoading) {
			yield return null;
		}
		checkAndLoad (4);
		while (trainLoading) {
			yield return null;
		}
		trainsFetched = true;
		yield return null;
	}
	
	public void OnTrainLoadComplete(DownloadResultData data){
		try {
			// Unsubscribes first so this handler is not called again for a later load. Clearing
			// trainLoading lets Start continue even if the load failed, in which case that pack's
			// slots stay empty.
			MenuScript.assetManager.downloadResultEvent -= OnTrainLoadComplete;
			trainLoading = false;
			if (data.success) {
				// Pack 2 fills slots 8-10, pack 3 fills 4-7 and pack 4 fills 11-14, matching the
				// ranges TrainInit draws from.
				if(data.id == 2){
					for (int i = 8; i < 11; i++) {
						trains[i] = (GameObject)GameObject.Instantiate(data.asset.transform.FindChild("GameTrain").gameObject.transform.FindChild("Train " + i).gameObject);
						trains[i].transform.parent = FetchedTrains.transform;
					}
				}else if(data.id == 3){
					for (int i = 4; i < 8; i++) {
						trains[i] = (GameObject)GameObject.Instantiate(data.asset.transform.FindChild("GameTrain").gameObject.transform.FindChild("Train " + i).gameObject);
						trains[i].transform.parent = FetchedTrains.transform;
					}
				}else if(data.id == 4){
					for (int i = 11; i < 15; i++) {
						trains[i] = (GameObject)GameObject.Instantiate(data.asset.transform.FindChild("GameTrain").gameObject.transform.FindChild("Train " + i).gameObject);
						trains[i].transform.parent = FetchedTrains.transform;
					}
				}
			}	
		}catch(Exception e){
			PluginManager.handleException (e.StackTrace.ToString());
		}
	}
	
	private void checkAndLoad(int id){
		try {
			if (MenuScript.assetManager.checkIfExists (id) == CheckResult.downloaded) {
				trainLoading = true;
				MenuScript.assetManager.downloadResultEvent += OnTrainLoadComplete;
				StartCoroutine (MenuScript.assetManager.LoadAssetFromLocal (id));
			}
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
}
