/*
 * Spawns an AI train on a companion spline that runs alongside the player's route. init caches the
 * spline group and the night materials, disables the splines the player's route cannot pair with,
 * then raises waitFlag. Update consumes that flag and runs SplineInit, TrainInit, doorInit and
 * soundInit in that order, each step reading the statics the previous one set. TrainInit picks a
 * random model from the downloaded packs, clones it, and gives each car a DummyTrainWalker spaced
 * back from the first car using trainArrangement. Outside tier 3, the attached DummyTrainDestroy
 * later removes the train and raises waitFlag for the next one; tier 3 re-raises it on a 45-second
 * timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DummyTrain : MonoBehaviour {
	/// <summary>
	/// Scratch list that is filled and emptied within each doorInit call, holding doors only
	/// between the tag search and the hand-off to DoorsOpen.
	/// </summary>
	public static List<GameObject> trainDoor = new List<GameObject>();	
	private static GameObject dFirstCar;
	private static GameObject dLastCar;
	private static GameObject dSecondCar;
	private static GameObject dSecondLastCar;
	private static GameObject dsoundObject;
	private static GameObject dummyLight;
	private static GameObject dtrain;
	/// <summary>
	/// Has room for five middle cars, but TrainInit fills at most three slots, and the last slot
	/// used is always the prefab's own MidCar.
	/// </summary>
	private static GameObject[] dMidCar;
	public GameObject[] temptrainDoor;
	/// <summary>
	/// Spawn request: Update spawns at most once per true value and clears it. It is set by init,
	/// tier3Wait and DummyTrainDestroy.
	/// </summary>
	public static bool waitFlag = false;
	private static int cars = 3;
	/// <summary>
	/// Incremented on every spawn and used as the walker index, so all cars of one train share
	/// DummyTrainWalker.Speed[count] and DummyTrainDestroy gets the same value as trainNumber.
	/// </summary>
	private static int count = 0;
	private static int trainIndex;
	private static int dSpline;
	private static int totalDoors;
	public static Material[] nightTextures = new Material[6];
	/// <summary>
	/// One row per trainIndex, read as [trainIndex, column] in TrainInit's spacing formulas. Column
	/// 1 is stepped once per middle car and column 2 once per gap.
	/// </summary>
	private static float[,] trainArrangement = new float[,]{{0,0,0},{7.4f,13.3f,0.1f},{7.1f,20.1f,0.1f},{6.9f,18.2f,0.1f},{7.1f,20.1f,0.1f},{6.9f,18.2f,0.1f},{9.5f,19.0f,0.1f},{7.1f,20.1f,0.1f},{9.2f,17.7f,0.2f},{9.45f,18.54f,0.2f},{9.8f,13.7f,0.2f},{9.45f,18.54f,0.2f},{9.45f,18.54f,0.2f},{7.4f,13.3f,0.1f},{7.4f,13.3f,0.1f},{7.4f,13.3f,0.1f}};
	private static CurvySplineGroup dummy;	

	
	/// <summary>
	/// Must run before any spawn. waitFlag becomes true only after every lookup here succeeds, so
	/// an exception leaves spawning switched off.
	/// </summary>
	public static void init() {
		try {
			waitFlag = false;
			count = 0;
			dMidCar = new GameObject[5];
			dummy = GameObject.Find ("Dummy Spline Group").GetComponent<CurvySplineGroup>();
			// Player spline 3 only pairs with companion splines 4 to 7, and spline 6 only with 0
			// to 3 (see SplineInit), so the half of the group that cannot be used is disabled.
			if (MainController.spline == 3) {
				dummy [0].enabled = false;
				dummy [1].enabled = false;
				dummy [2].enabled = false;
				dummy [3].enabled = false;
			} else if (MainController.spline == 6) {
				dummy [4].enabled = false;
				dummy [5].enabled = false;
				dummy [6].enabled = false;
				dummy [7].enabled = false;
			}
			// Copies the six night materials from MainController, doing one Find per slot.
			for(int i=0;i<nightTextures.Length;i++){
				nightTextures[i] =  GameObject.Find ("ScriptObject").GetComponent<MainController> ().nightTextures [i];
			}
			waitFlag = true;
		}catch(Exception e){
			PluginManager.handleException (e.StackTrace.ToString());
		}
	}
	
	/// <summary>
	/// Clearing waitFlag first makes each request spawn at most one train. Outside tier 3, a
	/// request that arrives when the player is within 500 of the end of its spline is consumed
	/// without spawning.
	/// </summary>
	void Update() {
		if (waitFlag){
			waitFlag = false;
			if (MainController.getTier() == 3){
				StartCoroutine(tier3Wait());
			}
			else if(SignalMechanism.trainPos < (MainController.splineLength[MainController.spline] - 500)){
				SplineInit();
				TrainInit();
				doorInit();
				soundInit();
			}
		}
	}
	
	/// <summary>
	/// Tier 3 spawns without the position check and requests a new train every 45 seconds, so it
	/// does not rely on DummyTrainDestroy raising the flag.
	/// </summary>
	public IEnumerator tier3Wait(){
		SplineInit();
		TrainInit();
		doorInit();
		soundInit();
		yield return new WaitForSeconds(45.0f);
		waitFlag = true;
	}
	
	/// <summary>
	/// Maps the player's spline to the companion spline dSpline. Splines 1 and 2 go to 4 and 5,
	/// splines 4 and 5 go to 1 and 2, and splines 3 and 6 choose by trainPos band. For example,
	/// spline 3 at trainPos 5000 gives 5, and spline 6 at 5000 gives 2. Any other spline value, or
	/// a trainPos of 12000 or more on 3 or 6, leaves dSpline at its previous value.
	/// </summary>
	static void SplineInit(){
		try {
			if (MainController.spline == 1 || MainController.spline == 2) {
				dSpline = MainController.spline + 3;
			} else if (MainController.spline == 4 || MainController.spline == 5) {
				dSpline = MainController.spline - 3;
			}
			if (MainController.spline == 3) {
				if (SignalMechanism.trainPos < 4000) {
					dSpline = 4;
				} else if (SignalMechanism.trainPos < 6000) {
					dSpline = 5; 
				} else if (SignalMechanism.trainPos < 7400) {
					dSpline = 6;
				} else if (SignalMechanism.trainPos < 12000){
					dSpline = 7;
				}
			} else if (MainController.spline == 6) {
				if (SignalMechanism.trainPos < 3300) {
					dSpline = 3;
				} else if (SignalMechanism.trainPos < 6000) {
					dSpline = 2; 
				} else if (SignalMechanism.trainPos < 7500) {
					dSpline = 1;
				} else if (SignalMechanism.trainPos < 12000)  {
					dSpline = 0;
				}
			}
		}catch(Exception e){
			PluginManager.handleException (e.StackTrace.ToString());
		}
	}
	
	/// <summary>
	/// Builds one train from DummyTrainFetch.trains. It needs dSpline from SplineInit and leaves
	/// dtrain and dFirstCar set for doorInit and soundInit.
	/// </summary>
	public void TrainInit(){
		try {
			count++;
			// index counts the always-present set plus each downloaded pack among 2, 3 and 4, so
			// the random roll below spans 0 to index-1.
			int index = 1;
			for (int i = 2; i < 5; i++){
				if (MenuScript.assetManager.checkIfExists(i) == CheckResult.downloaded) {
					index++;
				}
			}	
			// Each roll picks a trainIndex range: 0 gives 1-3, 1 gives 4-7 from pack 3, 2 gives
			// 8-10 from pack 2, and 3 gives 11-14. A missing pack pushes the roll on to the next
			// range. For example, with only pack 4 downloaded, index is 2, and a roll of 1 falls
			// through 2 to 3.
			int AssetLocalStatus = UnityEngine.Random.Range (0, index);
			if (AssetLocalStatus == 0) {
				trainIndex = UnityEngine.Random.Range (1, 4);
			}
			if (AssetLocalStatus == 1) {
				if(MenuScript.assetManager.checkIfExists(3) == CheckResult.downloaded){
					trainIndex = UnityEngine.Random.Range (4, 8);
				} else {
					AssetLocalStatus++;
				}
			}
			if (AssetLocalStatus == 2) {
				if(MenuScript.assetManager.checkIfExists(2) == CheckResult.downloaded){
					trainIndex = UnityEngine.Random.Range (8, 11);
				} else {
					AssetLocalStatus++;
				}
			}
			if (AssetLocalStatus == 3) {
				trainIndex = UnityEngine.Random.Range (11, 15);
			}
			dtrain = (GameObject)UnityEngine.Object.Instantiate (DummyTrainFetch.trains[trainIndex].gameObject);
			dtrain.name = "DummyTrain" + count;
			dtrain.tag = "DummyTrain";
			dFirstCar = dtrain.transform.FindChild ("FirstCar").gameObject;	
			dFirstCar.name = "FirstCarDummy";
			dFirstCar.tag = "DummyTrain";
			dFirstCar.AddComponent<DummyTrainWalker>().Spline = dummy[dSpline];
			dFirstCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
			// In tiers 1 and 2, the start distance is the companion spline's length minus the
			// player's position and a 1000-1999 roll, never below 200. For example, length 10000,
			// trainPos 3000 and roll 1500 give 5500, while length 4000 gives -500 and so 200.
			int randomCount = UnityEngine.Random.Range(1000,2000);
			if(MainController.getTier() == 1 || MainController.getTier() == 2){
				if((MainController.splineLength[dSpline] - (SignalMechanism.trainPos + randomCount)) > 200){
					dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance = (MainController.splineLength[dSpline] - (SignalMechanism.trainPos + randomCount));
				}else{
					dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance = 200;
				}
			}else if(SignalMechanism.trainPos > 0 && SignalMechanism.trainPos < 2000){
				dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance = 1200;
			}else if(SignalMechanism.trainPos > 7500 && SignalMechanism.trainPos < 9500){
				dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance = 1500;
			}else{
				dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance = 200;
			}
			// For the night look, keeps the first material of the Left mesh and appends a lit
			// material chosen by trainIndex, writing the same pair to both Left and Right. Front
			// and rear cars use night materials 0 to 2.
			if (MainController.timeIndex == (int)Timings.night) {
				if(trainIndex==1 || trainIndex==13 || trainIndex==14 || trainIndex==15){
					Material[] tempMaterials = dFirstCar.transform.FindChild("Left").renderer.materials;
					dFirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[0]};
					dFirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[0]};
				}else if(trainIndex==2 || trainIndex==3 || trainIndex==4 || trainIndex==5 || trainIndex==7){
					Material[] tempMaterials = dFirstCar.transform.FindChild("Left").renderer.materials;
					dFirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[1]};
					dFirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[1]};
				}else if(trainIndex==6){
					Material[] tempMaterials = dFirstCar.transform.FindChild("Left").renderer.materials;
					dFirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[2]};
					dFirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[2]};
				}
			}
			
			// Models 8, 9, 11 and 12 have a separate SecondCar placed behind the first car, and
			// their middle cars are measured from it instead.
			if(trainIndex == 8 || trainIndex == 9 || trainIndex == 11 || trainIndex == 12){
				dSecondCar = dtrain.transform.FindChild("SecondCar").gameObject;
				dSecondCar.name = "SecondCarDummy";
				dSecondCar.tag = "DummyTrain";
				dSecondCar.AddComponent<DummyTrainWalker>().Spline = dummy[dSpline];				
				dSecondCar.GetComponent<DummyTrainWalker> ().walkerIndex = count;
				dSecondCar.GetComponent<DummyTrainWalker> ().InitialDistance = dFirstCar.GetComponent<DummyTrainWalker> ().InitialDistance - trainArrangement [trainIndex, 0] - (0.5f * trainArrangement [trainIndex, 1]) - trainArrangement [trainIndex, 2];
			}
			
			// cars is the number of middle cars: one for models 6, 8, 9, 11 and 12, and three for
			// all others.
			if (trainIndex == 6 || trainIndex == 8 || trainIndex == 9 || trainIndex == 11 || trainIndex == 12) {
				cars = 1;
			} else {
				cars = 3;
			}
			for (int i = 0; i < cars; i++) {
				// Clones are made first and the prefab's own MidCar is reused last. Renaming it
				// earlier would stop FindChild("MidCar") from finding it for the remaining clones.
				if (i == cars - 1) {
					dMidCar [i] = dtrain.transform.FindChild ("MidCar").gameObject;
				} else {
					dMidCar[i] = (GameObject)UnityEngine.Object.Instantiate (dtrain.transform.FindChild ("MidCar").gameObject);
					dMidCar[i].transform.parent = dtrain.transform;
					// Resets the clone's scale after it is reparented under the train.
					dMidCar[i].transform.localScale = new Vector3(1, 1, 1);
				}
				dMidCar[i].name = "MidCarDummy" + i;
				dMidCar[i].tag = "DummyTrain";
				dMidCar[i].AddComponent<DummyTrainWalker>().Spline = dummy[dSpline];
				dMidCar[i].GetComponent<DummyTrainWalker>().walkerIndex = count;
				
				if (trainIndex == 8 || trainIndex == 9 || trainIndex == 11 || trainIndex == 12) {
					dMidCar [i].GetComponent<DummyTrainWalker> ().InitialDistance = dSecondCar.GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (i * trainArrangement[trainIndex,1]) - (0.5f * trainArrangement[trainIndex,1]) - (i*trainArrangement[trainIndex,2]);
				} else {
					// Car i sits column0 + (i + 0.5) * column1 + i * column2 behind the reference
					// car. For trainIndex 1 (row 7.4, 13.3, 0.1) with a first car at 1000, car 0
					// lands at 985.95 and car 2 at 959.15.
					dMidCar [i].GetComponent<DummyTrainWalker> ().InitialDistance = dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (i * trainArrangement[trainIndex,1]) - (0.5f * trainArrangement[trainIndex,1]) - (i*trainArrangement[trainIndex,2]);
				}

				// Middle cars use night materials 3 to 5.
				if (MainController.timeIndex == (int)Timings.night) {
					if(trainIndex==1 || trainIndex==13 || trainIndex==14 || trainIndex==15){
						Material[] tempMaterials = dMidCar[i].transform.FindChild("Left").renderer.materials;
						dMidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[3]};
						dMidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[3]};
					}else if(trainIndex==2 || trainIndex==4 || trainIndex==7){
						Material[] tempMaterials = dMidCar[i].transform.FindChild("Left").renderer.materials;
						dMidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[4]};
						dMidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[4]};
					}if(trainIndex==3 || trainIndex==5 || trainIndex==6){
						Material[] tempMaterials = dMidCar[i].transform.FindChild("Left").renderer.materials;
						dMidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[5]};
						dMidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[5]};
					}
				}
			}
			
			// Only these models get their LastCar set up with a walker; other models have no
			// LastCar handling here.
			if (trainIndex == 1 || trainIndex == 6 || trainIndex == 8 || trainIndex == 9 || trainIndex == 10 || trainIndex == 11 || trainIndex == 12 || trainIndex == 13 || trainIndex == 14 || trainIndex == 15) {
				if(trainIndex == 8 || trainIndex == 9 || trainIndex == 11 || trainIndex == 12){
					dSecondLastCar = dtrain.transform.FindChild ("SecondLastCar").gameObject;
					dSecondLastCar.name = "SecondLastCarDummy";
					dSecondLastCar.tag = "DummyTrain";
					dSecondLastCar.AddComponent<DummyTrainWalker> ().Spline = dummy [dSpline];
					dSecondLastCar.GetComponent<DummyTrainWalker> ().walkerIndex = count;					
					dSecondLastCar.GetComponent<DummyTrainWalker> ().InitialDistance = dMidCar [cars - 1].GetComponent<DummyTrainWalker> ().InitialDistance - trainArrangement[trainIndex,1] - trainArrangement[trainIndex,2];
				}
				dLastCar = dtrain.transform.FindChild ("LastCar").gameObject;	
				dLastCar.name = "LastCarDummy";
				dLastCar.tag = "DummyTrain";
				dLastCar.AddComponent<DummyTrainWalker>().Spline = dummy[dSpline];
				dLastCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
				if(trainIndex == 8 || trainIndex == 9 || trainIndex == 11 || trainIndex == 12){
					dLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dSecondLastCar.GetComponent<DummyTrainWalker>().InitialDistance - (0.5f * trainArrangement[trainIndex,1]) - trainArrangement[trainIndex,0] - trainArrangement[trainIndex,2];
				}else{
					// Continuing the trainIndex 1 example, the last car is placed at 959.15 - 7.4
					// - 6.65 - 0.1 = 945.0.
					dLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dMidCar[cars-1].GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (0.5f * trainArrangement[trainIndex,1]) - trainArrangement[trainIndex,2];
				}
				if (MainController.timeIndex == (int)Timings.night) {
					if(trainIndex==1 || trainIndex==13 || trainIndex==14 || trainIndex==15){
						Material[] tempMaterials = dLastCar.transform.FindChild("Left").renderer.materials;
						dLastCar.transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[0]};
						dLastCar.transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[0]};
					}else if(trainIndex==6){
						Material[] tempMaterials = dLastCar.transform.FindChild("Left").renderer.materials;
						dLastCar.transform.FindChild("Left").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[2]};
						dLastCar.transform.FindChild("Right").renderer.materials = new Material[2] { tempMaterials[0],nightTextures[2]};
					}
				}
			}
			
			// Sets the starting speed that every walker of this train reads from Speed[count].
			// DummyTrainDestroy later changes it through trainNumber.
			DummyTrainWalker.Speed[count] = 30;
			dtrain.AddComponent<DummyTrainDestroy>();
			dtrain.GetComponent<DummyTrainDestroy>().splineNumber = dSpline;
			dtrain.GetComponent<DummyTrainDestroy>().trainNumber = count;	
			dummyLight = dFirstCar.transform.FindChild("Light").gameObject;
			dummyLight.name = "DummyLight";
			Destroy(dFirstCar.transform.FindChild("CabinView").gameObject);
			// The headlight is on at night or in a storm and off otherwise.
			if (MainController.timeIndex == (int)Timings.night || MainController.weatherIndex == (int)Weather.storm) {
				dummyLight.SetActive (true);
			} else {
				dummyLight.SetActive (false);
			}			
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
		
	/// <summary>
	/// Collects the doors whose grandparent is the new train and retags them DummyTrainDoor, so
	/// later searches for trainDoor no longer return them. It then passes them to a DoorsOpen on
	/// the train, which DummyTrainDestroy uses to open and close them at stops.
	/// </summary>
	private void doorInit(){
		try {
			temptrainDoor = GameObject.FindGameObjectsWithTag ("trainDoor");
			for (int i = 0; i < temptrainDoor.Length; i++) {
				if (temptrainDoor [i].transform.parent.transform.parent.gameObject == dtrain) {
					trainDoor.Add (temptrainDoor [i]);
				}
			}
			totalDoors = trainDoor.Count;
			for(int i=0; i < totalDoors; i++) {
				trainDoor[i].tag = "DummyTrainDoor";
			}	
			dtrain.AddComponent<DoorsOpen>();
			dtrain.GetComponent<DoorsOpen>().door = trainDoor.ToArray();
			// Emptying the static list keeps one spawn's doors out of the next spawn.
			trainDoor.Clear();
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
	
	/// <summary>
	/// Depends on dFirstCar from TrainInit: the cloned sound object is placed at the first car's
	/// origin, and the first car gets an AudioSource.
	/// </summary>
	static void soundInit(){
		try {
			dsoundObject = (GameObject)UnityEngine.Object.Instantiate (GameObject.Find("DummySoundObject"));
			dsoundObject.transform.parent = dFirstCar.transform;
			dsoundObject.transform.localPosition = new Vector3(0, 0, 0);
			dsoundObject.AddComponent<DummySoundManager> ();
			dFirstCar.AddComponent<AudioSource> ();
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}	
}
