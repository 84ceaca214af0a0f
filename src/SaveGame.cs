/*
 * Connects the unlocked-tier count in PlayerPrefs to Google Play saved games. saveInit subscribes
 * the handlers and opens the saved-games UI. A new-save request captures a screenshot at the end
 * of the frame and writes a snapshot whose string data is the tier count. A loaded snapshot writes
 * that count back to PlayerPrefs, a conflict keeps the newer snapshot, and OnDestroy removes the
 * handlers saveInit added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Save game.
/// </summary>
public class SaveGame : MonoBehaviour {

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	// Save game
	public void saveInit() {
		// These are static events; each handler is removed first, so calling saveInit again
		// leaves it subscribed once.
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
		SA_Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI("See My Saves", 5, true, true);
	}
	
	private void ActionNewGameSaveRequest () {

		
		try
		{
			SA_StatusBar.text =  "New  Game Save Requested, Creating new save..";



			// The screen can only be read after rendering, so the capture runs as a coroutine that
			// first waits for the end of the frame.
			StartCoroutine (MakeScreenshotAndSaveGameData ());
		

			PluginManager.showMessage("Result", "New Game Save Request");
			
		}
		catch (Exception ex)
		{
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}
	
	private static void ActionGameSaveLoaded (GP_SpanshotLoadResult result) {
		if(result.isSuccess) {
			PluginManager.showMessage("Snapshot Loaded", "Tiers unlocked: " + result.Snapshot.stringData);
			// The snapshot's string data must hold an integer for int.Parse; it is the tier count
			// written by MakeScreenshotAndSaveGameData.
			PlayerPrefs.SetInt("tierUnlocked", int.Parse(result.Snapshot.stringData));
		}
		SA_StatusBar.text =  "Games Loaded: "  + result.message;
	}

	private static void ActionGameSaveResult(GP_SpanshotLoadResult result) {
		// Unsubscribing here pairs with the subscription made just before each snapshot is
		// created, so each save reports its result once.
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		if(result.isSuccess) {
			SA_StatusBar.text =  "Games Saved: "  + result.Snapshot.meta.Title;
		} else {
			SA_StatusBar.text =  "Games Save Failed";
		}
		
		AndroidMessage.Create("Game Save Result", SA_StatusBar.text);
	}
	
	
	private static void ActionConflict(GP_SnapshotConflict result){
		Debug.Log ("Conflict Detected: ");
		GP_Snapshot local = result.Snapshot;
		GP_Snapshot server = result.ConflictingSnapshot;
		
		
		GP_Snapshot resolved = local;
		// Ties keep the local snapshot, because the server copy wins only when it is strictly
		// newer.
		if(local.meta.LastModifiedTimestamp < server.meta.LastModifiedTimestamp) {
			resolved = server;
		}
		
		
		result.Resolve(resolved);
		PluginManager.showMessage ("conflict callback", string.Empty);
	}

	IEnumerator MakeScreenshotAndSaveGameData()
	{
		//Make a screenshot and save game data
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		//Create screenshot
		Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		Screenshot.Apply();
		//Save game data to the cloud
		long TotalPlayedTime = 20000;
		string currentSaveName = "Save data";
		string description = "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

		SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(currentSaveName, description, Screenshot, "" + PlayerPrefs.GetInt("tierUnlocked"), TotalPlayedTime);
		//Destroy texture
		Destroy(Screenshot);
	}
	
	void OnDestroy() {
		GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
	}


}
