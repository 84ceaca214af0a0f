/*
 * Sets up persistent player settings and static scenario tables, then starts plugin initialization
 * and provides a spinning loading indicator. Start writes default PlayerPrefs in blocks, each
 * guarded by its own initPrefs marker. It then fills the static lookup arrays, finds the loading
 * objects and starts PluginManager.PrimaryInit. The static fields belong to the class rather than
 * to one instance. rotateLoading reads loading and loadingFlag, so Start must have found the
 * loading object before rotate is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class LevelManagement : MonoBehaviour
{
	public static int tier;
	public static int scenario;
	/// <summary>
	/// Null until Start runs, which fills it with five entries.
	/// </summary>
	public static int[] QRtrainsPerTier ;
	/// <summary>
	/// Each table below is filled in Start as four rows (0 to 3) of fifteen columns (00 to 14),
	/// matching the header comments, and is null until then.
	/// </summary>
	public static int[,]  carCount ;
	public static int[,]  train ;
	public static int[,]  route ;
	public static int[,]  path ;
	public static int[,]  from ;
	public static int[,]  to ;
	public static int[,]  weather ;
	public static int[,]  time ;
	public static int[,]  xpPoint ;

	public static GameObject loading;
	/// <summary>
	/// Keeps rotateLoading spinning while true, and it starts out true; setting it to false lets
	/// the coroutine finish.
	/// </summary>
	public static bool loadingFlag = true;
	public static bool initFlag= true;
	public static GameObject languageMenu;
	public static GameObject loadingPlane;

	void Start () {

		// GameObject.Find only returns an active object, so LanguageMenu must be active when Start
		// runs or the later SetActive call fails with a null reference.
		languageMenu = GameObject.Find("LanguageMenu");
		// On a launch where the marker key is missing, a block writes its defaults and then the
		// marker, so on later launches it is skipped and stored player choices are kept.
		if (!PlayerPrefs.HasKey("initPrefs")) {
			PlayerPrefs.SetInt("initPrefs", 1);
			PlayerPrefs.SetInt("tierUnlocked", 1);
			PlayerPrefs.SetInt("trainQR", 1);
			PlayerPrefs.SetInt("routeQR", 1);
			PlayerPrefs.SetInt("fromQR", 1);
			PlayerPrefs.SetInt("toQR", 2);
			PlayerPrefs.SetInt("timeQR", 1);
			PlayerPrefs.SetInt("showAd", 1);
			PlayerPrefs.SetInt("weatherQR", 1);
			PlayerPrefs.SetInt("ListenerVolume", 1);
			PlayerPrefs.SetInt("helpCounter", 0);
			// For each of tiers 0 to 2, sets scenarios 0 to 2 to 1 and scenarios 3 to 14 to 0,
			// e.g. Tier1Scenario2 becomes 1 and Tier1Scenario3 becomes 0.
			for (int i = 0; i < 3; i++) {
				for (int j = 0; j < 3; j++) {
					PlayerPrefs.SetInt("Tier" + i + "Scenario" + j, 1);
				}
				for (int j = 3; j < 15; j++) {
					PlayerPrefs.SetInt("Tier" + i + "Scenario" + j, 0);
				}
			}
		}

		if (!PlayerPrefs.HasKey("initPrefs2")) {
			PlayerPrefs.SetInt("initPrefs2", 1);
			PlayerPrefs.SetInt("carQR", 3);
		}

		if (!PlayerPrefs.HasKey("initPrefs4")) {
			PlayerPrefs.SetInt("initPrefs4", 1);
			PlayerPrefs.SetInt("engineV", 5);
			PlayerPrefs.SetInt("masterV", 10);
			PlayerPrefs.SetInt("roamCount", 0);
			for (int i = 0; i < 7; i++) {
				PlayerPrefs.SetInt("angleisOn" + i, 1);
			}
			PlayerPrefs.SetInt("detail", 0);
			PlayerPrefs.SetInt("shadow", 0);
			PlayerPrefs.SetInt("hint", 1);
			PlayerPrefs.SetInt("autohide", 0);
			PlayerPrefs.SetInt("tutorial", 0);
			PlayerPrefs.SetInt("unit", 1);
			PlayerPrefs.SetInt("braking", 1);

		}

		// The language menu stays visible only on the launch that first writes this marker; once
		// the marker exists the menu is hidden at start.
		if (!PlayerPrefs.HasKey("initPrefs5")) {
			PlayerPrefs.SetInt("initPrefs5", 1);
			PlayerPrefs.SetInt("maxPeople", 12); 
			PlayerPrefs.SetString("Language", "English");
		} else {
			languageMenu.SetActive(false);
		}

		if (!PlayerPrefs.HasKey("initPrefs6")) {
			PlayerPrefs.SetInt("initPrefs6", 1);
			PlayerPrefs.SetInt("graphics", 0);
			PlayerPrefs.SetInt("playService", 1);
		}

		// Sets braking under its own marker, so an install where the initPrefs4 block already ran
		// still gets braking set to 1 once.
		if (!PlayerPrefs.HasKey("initPrefs7")) {
			PlayerPrefs.SetInt("initPrefs7", 1);
			PlayerPrefs.SetInt("braking", 1);
		}

		if (!PlayerPrefs.HasKey("initPrefs8")) {
			PlayerPrefs.SetInt("initPrefs8", 1);
			PlayerPrefs.SetInt("addlTrain13", 1);
			PlayerPrefs.SetInt("addlTrain14", 1);
		}

		QRtrainsPerTier = new int[]{ 0, 3, 7, 10, 14 };

		// tier  
		// val  00  01  02  03  04  05  06  07  08  09  10  11  12  13  14  
		carCount =
			new int[, ] {{ 3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,},// 0
			{ 3,	3,	1,	3,	3,	3,	1,	3,	3,	3,	1,	3,	3,	3,	1,},// 1
			{ 3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,},// 2
			{ 3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,	3,}};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12  13  14               
		train =
			new int[, ] {{ 1,	2,	3,	1,	2,	3,	1,	2,	3,	1,	2,	3,	1,	2,	3,},// 0
			{ 4,	5,	6,	7,	4,	5,	6,	7,	4,	5,	6,	7,	4,	5,	6,},// 1
			{ 8,	9,	10, 8,	9,	10, 8,	9,	10, 8,	9,	10, 8,	9,	10, },// 2
			{ 8,	9,	10, 8,	9,	10, 8,	9,	10, 8,	9,	10, 8,	9,	10, }};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		route =  
			new int[, ] {{ 1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, 	1, },// 0
			{ 2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, 	2, },// 1
			{ 3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, },// 2
			{ 3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, 	3, }};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		  path =  
			new int[, ] {{ 1, 	4, 	1, 	1, 	4, 	1, 	4, 	1, 	1, 	1, 	4, 	4, 	1, 	1, 	4, },// 0
			{ 2, 	5, 	2, 	2, 	5, 	2, 	5, 	2, 	2, 	2, 	5, 	5, 	2, 	2, 	5, },// 1
			{ 3, 	6, 	3, 	3, 	6, 	3, 	6, 	3, 	3, 	3, 	6, 	6, 	3, 	3, 	6, },// 2
			{ 3, 	6, 	3, 	3, 	6, 	3, 	6, 	3, 	3, 	3, 	6, 	6, 	3, 	3, 	6, }};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		  from =  
			new int[, ] {{ 1,	2,	1,	2,	3,	2,	4,	2,	3,	3,	4,	5,	1,	1,	6},// 0
			{ 1,	2,	1,	2,	3,	2,	4,	2,	3,	3,	4,	5,	1,	1,	6},// 1
			{ 1,	2,	1,	2,	3,	2,	4,	2,	3,	3,	4,	5,	1,	1,	6},// 2
			{ 1,	2,	1,	2,	3,	2,	4,	2,	3,	3,	4,	5,	1,	1,	6}};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		  to =  
			new int[, ] {{ 2,	1,	3,	3,	1,	4,	1,	5,	5,	6,	2,	2,	5,	6,	1},// 0
			{ 2,	1,	3,	3,	1,	4,	1,	5,	5,	6,	2,	2,	5,	6,	1},// 1
			{ 2,	1,	3,	3,	1,	4,	1,	5,	5,	6,	2,	2,	5,	6,	1},// 2
			{ 2,	1,	3,	3,	1,	4,	1,	5,	5,	6,	2,	2,	5,	6,	1}};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		  weather =  
			new int[, ] {{ 1,	2,	3,	4,	1,	2,	3,	5,	1,	2,	1,	1,	5,	3,	4 },// 0
			{ 1,	2,	3,	4,	1,	2,	3,	5,	1,	2,	1,	1,	5,	3,	4 },// 1
			{ 1,	2,	3,	4,	1,	2,	3,	5,	1,	2,	1,	1,	5,	3,	4 },// 2
			{ 1,	2,	3,	4,	1,	2,	3,	5,	1,	2,	1,	1,	5,	3,	4 }};// 3
		// val   00  01  02  03  04  05  06  07  08  09  10  11  12	 13  14               
		  time =  
			new int[, ] {{ 1,	4,	3,	2,	5,	3,	1,	4,	3,	2,	4,	2,	1,	5,	3},// 0
			{ 1,	4,	3,	2,	5,	3,	1,	4,	3,	2,	4,	2,	1,	5,	3},// 1
			{ 1,	4,	3,	2,	5,	3,	1,	4,	3,	2,	4,	2,	1,	5,	3},// 2
			{ 1,	4,	3,	2,	5,	3,	1,	4,	3,	2,	4,	2,	1,	5,	3}};// 3
		// val 	00		01		02		03		04		05		06		07		08		09		10		11		12		13		14		
		  xpPoint =  
			new int[, ] {{400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,},
			{400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,	400,},
			{1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,},
			{1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,	1000,}};


		// These objects must also be active to be found, and loadingPlane is hidden straight away.
		loading = GameObject.Find("GPSloading");
		loadingPlane = GameObject.Find("loadingPlane");
		loadingPlane.SetActive(false);

		// Passes true only when playService is stored as 0; with the default of 1 from the
		// initPrefs6 block, false is passed.
		if (PlayerPrefs.GetInt("playService") == 0) {
			StartCoroutine(PluginManager.PrimaryInit(true));
		} else {
			StartCoroutine(PluginManager.PrimaryInit(false));
		}

	}

	public void rotate() {
		StartCoroutine(rotateLoading());
	}

	public static IEnumerator rotateLoading() {
		float angle = 0f; 
		// Lowers the z angle by 5 degrees each frame, so a full turn takes 72 frames and the speed
		// follows the frame rate.
		while (loadingFlag == true) {
			loading.transform.eulerAngles = new Vector3(0, 0, angle);
			angle -= 5; 
			yield return null; 
		}
		// Waits one more frame before the coroutine ends once loadingFlag is false.
		yield return null;
	}

}
