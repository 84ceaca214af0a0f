/*
 * Tracks a train run against fixed per-route tables: each row is a route (MainController.spline)
 * and each column a step, giving the positions of speed-limit changes, signals, caution signals
 * and intermediate signals. Every frame Update compares trainPos with the entry at each running
 * counter, advances the counter, queues messages and adds penalties. init must run before
 * osSignal, which finds the route's signal objects through signalInit and starts InterSignal, a
 * self-restarting coroutine that flips the next intermediate signal until a caution is passed and
 * ResetInter takes over. A second loop, boundCheck, switches rain and tunnel lighting from the
 * camera position.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SignalMechanism : MonoBehaviour
{

	public GameObject tunnelBounds;
	public GameObject[] bounds;
	public static int boundsLength;
	private bool signalFlag = false;
	public static GameObject rainParent, stormParent, rainOutside, stormOutside;
	/// <summary>
	/// Letter per route row used to build scene object names; for row 1 the loop in signalInit
	/// looks up "SignalA1" to "SignalA6".
	/// </summary>
	private string[] path = {"0", "A", "A", "A", "C", "C", "C"};
	/// <summary>
	/// Starting speedCounter per route row and starting station, read once in signalInit.
	/// </summary>
	private int[,] speedCounterInit = new int[,]{
			{0, 0, 0, 0, 0, 0}, 
			{0, 1, 5, 11, 14, 16}, 		//A1
			{0, 1, 5, 11, 14, 16}, 		//A2
			{0, 1, 3, 5, 7, 9}, 		//A3
			{0, 1, 4, 6, 10, 16}, 		//C1
			{0, 1, 4, 6, 10, 16}, 		//C2
			{0, 1, 6, 8, 10, 12}}; 		//C3
	//STORY MODE
	public static float trainPos;
	/// <summary>
	/// Track distance at which the limit steps to the next speedLimit column, read as [spline,
	/// speedCounter]; Update moves at most one column per frame, once trainPos passes the current
	/// entry.
	/// </summary>
	public static int[,] speedDistance = new int[,]{
			{0, 220, 500, 1100, 1400, 1530, 1900, 4500, 4700, 5300, 5500, 6400, 7200, 7530, 9000, 9300, 9800, 11700, 12000}, 		//A1
			{0, 220, 500, 1100, 1400, 1530, 1900, 4200, 4700, 5300, 5500, 6400, 7200, 7530, 9000, 9300, 9800, 11700, 12000}, 		//A2
			{0, 220, 500, 1100, 1400, 1530, 1900, 4200, 4700, 5300, 5500, 6400, 7200, 7530, 9000, 9300, 9800, 11700, 12000}, 		//A3
			{0, 500, 1750, 2500, 4084, 5100, 6600, 7900, 8700, 11300, 11600, 11900, 12100, 12300, 15000, 15000, 15000, 15000, 15000}, 			//C1
			{0, 310, 2200, 2700, 3000, 4500, 4800, 5600, 6500, 6700, 7000, 9500, 9900, 10470, 10600, 10900, 11500, 11780, 12000}, 		//C2
			{0, 310, 2200, 2700, 3000, 4500, 4800, 5600, 6500, 6700, 7000, 9500, 9900, 10470, 10600, 10900, 11500, 11780, 12000}, 		//C3
			{0, 562, 762, 962, 1262, 1562, 4162, 4900, 6200, 7700, 8716, 10300, 11050, 12300, 15000, 15000, 15000, 15000, 15000}}; 	//C4
	public static float startTime, initTime, timeLeft; 
	/// <summary>
	/// Position of each main signal, read as [spline, signalCounter]; Update runs its signal checks
	/// whenever trainPos is beyond the current entry.
	/// </summary>
	public static float[,] signalID = new float[,] {
			{0, 0, 0, 0, 0, 0, 0}, 						//counter = 0
			{0, 224, 1530, 5473, 7481.7f, 9255, 11993}, //A1
			{0, 224, 1530, 5473, 7481.7f, 9255, 11993}, //A2
			{0, 361, 2278, 4953, 7110, 9709, 12854}, 	//A3
			{0, 270.7f, 2850, 4624, 6634, 10570, 11948}, //C1
			{0, 270.7f, 2850, 4624, 6634, 10570, 11948}, //C2 
			{0, 384, 3329, 5930, 8087, 10762, 12866}}; 	//C3
	public static float[,] cautionID = new float[,] {
			{0, 0, 0, 0, 0, 0, 0}, 						//counter = 0
			{0, 700, 4100, 6187, 8153, 10461, 11991}, 			//A1
			{0, 700, 4100, 6187, 8153, 10461, 11991}, 			//A2
			{0, 1000, 3548, 6084, 7889, 10990, 12812}, 	//A3
			{0, 1400, 3179, 5300, 8300, 11056, 11948}, 			//C1
			{0, 1400, 3179, 5300, 8300, 11056, 11948}, 			//C2 
			{0, 1551, 4324, 6824, 9835, 11363, 12867}};
	public static float[,] interID = new float[,] {
			{0, 0, 0, 0, 0, 0, 0}, 						//counter = 0
			{0, 1000, 4500, 6470, 8507, 10861, 11992}, 			//A1
			{0, 1000, 4500, 6470, 8507, 10861, 11992}, 			//A2
			{0, 1500, 4048, 6584, 8518, 11513, 12799}, 	//A3
			{0, 1800, 3411, 5622, 8700, 11392.9f, 11948}, 			//C1
			{0, 1800, 3411, 5622, 8700, 11392.9f, 11948}, 			//C2 
			{0, 2051, 4824, 7324, 10338, 11860, 12868}};
	public static int pathNumber;
	public static int signalCounter, interCounter, cautionCounter, speedCounter, hudCounter;
	public static bool cautionFlag, interFlag;
	public static Texture red, green, yel1, yel2;
	public static GameObject[] signal;
	public static float[] hudSig = new float[20];
	public static bool missedFlag = false;
	public static GameObject[] caution;
	public static GameObject[] inter;
	public static GameObject[] hudSignal = new GameObject[20];
	public static bool onComingTrain = false;
	public static int speedP, signalP, brakeP, stationP, totalPenalty;

	/// <summary>
	/// statPenFlag is cleared after the first missed-station penalty, speedPenFlag keeps a single
	/// overspeeding check running, and rainDomeFlag starts boundCheck on the first Update.
	/// </summary>
	public static bool statPenFlag = true, speedPenFlag = true, rainDomeFlag = true, tunnelFlag = false;
	public static int nextlimit;
	/// <summary>
	/// Seconds allowed for each leg, read as [spline, signalCounter]; Update subtracts the time
	/// elapsed since initTime to drive the countdown.
	/// </summary>
	public static float[,] travelTime = new float[,]{
			{0, 0, 0, 0, 0, 0, 0}, 		
			{0, 0, 110, 170, 150, 180, 120},		//A1
			{0, 0, 110, 170, 150, 180, 120},		//A2
			{0, 0, 110, 110, 150, 140, 150},		//A3
			{0, 0, 120, 180, 150, 150, 110},		//C1
			{0, 0, 120, 180, 150, 150, 110},		//C2
			{0, 0, 150, 140, 100, 110, 110}};		//C3
	/// <summary>
	/// Raw limits per route and step; Update and signalInit remap the entry one ahead of
	/// speedCounter to show the upcoming limit.
	/// </summary>
	public static int[,] speedLimit = new int[,]{
			{0, 10, 20, 30, 20, 10, 20, 50, 50, 20, 10, 40, 25, 10, 40, 10, 20, 45, 10}, 		//A1
			{0, 10, 20, 30, 20, 10, 20, 50, 50, 20, 10, 40, 25, 10, 40, 10, 20, 45, 10}, 		//A2
			{0, 10, 20, 30, 20, 10, 20, 50, 50, 20, 10, 40, 25, 10, 40, 10, 20, 45, 10}, 		//A3
			{0, 15, 30, 20, 50, 30, 20, 40, 35, 50, 40, 30, 20, 10, 10, 50, 50, 50, 50}, 		//C1
			{0, 10, 45, 20, 10, 40, 10, 25, 40, 10, 15, 50, 50, 20, 10, 20, 30, 20, 10}, 		//C2
			{0, 10, 45, 20, 10, 40, 10, 25, 40, 10, 15, 50, 50, 20, 10, 20, 30, 20, 10}, 		//C3
			{0, 10, 20, 30, 40, 50, 35, 40, 20, 30, 35, 40, 50, 20, 10, 50, 50, 50, 50}};		//C4		
	/// <summary>
	/// First HUD slot per starting station; entries 1, 4, 7, 10 and 13 match the slots where
	/// signalInit places each signal's triple.
	/// </summary>
	public static int[] hudCounterInit = new int[]{0, 1, 4, 7, 10, 13, 15}; 

	/// <summary>
	/// Must run before osSignal and Update: loads the signal textures, clears penalties and
	/// allocates the ten-slot signal arrays that signalInit fills at indices 1 to 6.
	/// </summary>
	public static void init(){
		try{
			boundsLength = GameObject.Find("ScriptObject").GetComponent<SignalMechanism>().bounds.Length;
			green = Resources.Load("Signal Green") as Texture;
			red = Resources.Load("Signal Red") as Texture;
			yel1 = Resources.Load("Signal Yellow1") as Texture;
			speedP = 0;
			signalP = 0;
			brakeP = 0;
			stationP = 0;
			totalPenalty = 0;
			signal = new GameObject[10];
			caution = new GameObject[10];
			inter = new GameObject[10];
			rainParent = GameObject.Find("RainParent");
			stormParent = GameObject.Find("StormParent");
			rainOutside = GameObject.Find("RainOutside");
			// GameObject.Find only returns active objects, so each outside effect is looked up
			// before it is switched off; staticRain and dynamicRain switch them back later.
			rainOutside.SetActive (false);
			stormOutside = GameObject.Find("StormOutside");
			stormOutside.SetActive (false);
		}catch (Exception exp){
			// Failures are only reported with their stack trace, so every step after the failing
			// one is skipped and the remaining state stays as it was.
			PluginManager.handleException(exp.StackTrace.ToString());
		}
	}
	/// <summary>
	/// Starts a run: signalInit sets signalCounter to the starting station, then that station's
	/// signal turns green and the counter moves to the next signal.
	/// </summary>
	public static void osSignal(){
		GameObject.Find("ScriptObject").GetComponent<SignalMechanism>().signalInit();
		signal[signalCounter].transform.renderer.materials[1].mainTexture = green;
		signalCounter++;
	}
	void signalInit ()
	{
		try{
			startTime = Time.time;
			initTime = startTime;
			startingStation = MainController.startingStation;
			endingStation = MainController.endingStation;
			signalCounter = startingStation;
			interCounter = startingStation;
			cautionCounter = startingStation;
			speedCounter = speedCounterInit[MainController.spline, startingStation];
			hudCounter = hudCounterInit[startingStation];
			pathNumber = MainController.spline;
			for(int j = 1; j <= 6; j++){
				signal[j] = GameObject.Find("Signal" + path[pathNumber] + j);
				caution[j] = GameObject.Find("Caution" + path[pathNumber] + j);
				inter[j] = GameObject.Find("Inter" + path[pathNumber] + j);
			}
			if(MenuScript.timeCount == (int)Timings.night){
				for(int j = 1; j <= 6; j++){
					signal[j].renderer.material.color = new Color32(100, 100, 100, 255);
					caution[j].renderer.material.color = new Color32(100, 100, 100, 255);
					inter[j].renderer.material.color = new Color32(100, 100, 100, 255);
				}
			}else{
				for(int j = 1; j <= 6; j++){
					signal[j].renderer.material.color = new Color32(255, 255, 255, 255);
					caution[j].renderer.material.color = new Color32(255, 255, 255, 255);
					inter[j].renderer.material.color = new Color32(255, 255, 255, 255);
				}
			}
			// Packs five signals into HUD slots in triples: j = 1, 4, 7, 10, 13 takes signal,
			// caution and inter i = 1 to 5 with their positions, so slot 4 holds signal 2.
			int i = 1;
			for(int j = 1; j <= 15; j = j+3){			
				hudSignal[j] =  signal[i];
				hudSig[j] = signalID[MainController.spline, i];
				hudSignal[j+1] =  caution[i];
				hudSig[j+1] = cautionID[MainController.spline, i];
				hudSignal[j+2] =  inter[i];
				hudSig[j+2] = interID[MainController.spline, i]; 
				i++;
			}
			// Shows the limit of the next step, speedLimit at speedCounter+1, scaled onto the
			// selected train's top speed.
			nextlimit = (int)InputController.Remap (speedLimit[MainController.spline, speedCounter+1], 0.0f, InputController.upperSpeedLimit/2f, 0.0f, InputController.trainMaxSpeed[InputController.trainNumber]);
			// Unit 0 converts km/h to mph and the int cast truncates, so 40 becomes 24.
			if (MainController.unit == 0)
				nextlimit = (int) (nextlimit * 0.621371f);
			InputController.nextLimitText.text = "" + nextlimit;
			InputController.appliedSpeed = 0.0f;
			StartCoroutine(InterSignal());
		}catch (Exception exp){
			PluginManager.handleException(exp.StackTrace.ToString());
		}
	}
	public static int startingStation, endingStation;

	/// <summary>
	/// Codes 1 to 4 add one signal, station, speed or brake error; any other code only recomputes
	/// the total. Example: one signal error and two speed errors give 30 + 2 × 10 = 50.
	/// </summary>
	public static void setPenalty( int k){
		if (k == 1)
			signalP++;    //signal error
		else if (k == 2)
			stationP++;   //station error
		else if (k == 3)
			speedP++;     //overspeeding error
		else if (k == 4)
			brakeP++;    //brakof error
		totalPenalty = signalP *30 + stationP * 50 + speedP * 10 + brakeP * 20;
	}

	/// <summary>
	/// Queues a warning, then charges a speed penalty only if the train is still over the limit
	/// after five seconds; resetting speedPenFlag afterwards allows the next check.
	/// </summary>
	IEnumerator overspeeding(){
		MainController.messageQueue(10);
		yield return new WaitForSeconds(5);
		if(InputController.speed > InputController.limit){
			setPenalty (3);
		}
		speedPenFlag = true;
		yield return null;
	}

	void Update ()
	{
		try{
			
			if(rainDomeFlag){
				rainDomeFlag = false;
				StartCoroutine(boundCheck ());
			}
			if(MainController.isRunning){
				// Advances at most one speed step per frame; the bound of 18 keeps speedCounter
				// inside the 19 columns of speedDistance.
				if(speedCounter < 18 && trainPos > speedDistance[MainController.spline, speedCounter]){
					speedCounter++;
					// && binds tighter than ||, so the sound plays for gameType 1, or for gameType
					// 2 with roamCount 0; the same test guards the timer and station penalty
					// below.
					if(MenuScript.gameType == 1 || MenuScript.gameType == 2 && MenuScript.roamCount == 0)
						SoundManager.NotifSound[1].Play();
					StartCoroutine(GameObject.Find("ScriptObject").GetComponent<MainController>().blink(InputController.limitLabelPack, 5));
					if((MainController.spline == 1 || MainController.spline == 2) && speedCounter == 7){
						MainController.messageQueue(6);
					}
					if((MainController.spline == 4 || MainController.spline == 5) && speedCounter == 11){
						MainController.messageQueue(6);
					}
					if((MainController.spline == 1 || MainController.spline == 2) && speedCounter == 8){
						MainController.messageQueue(7);
					}
					if((MainController.spline == 4 || MainController.spline == 5) && speedCounter == 12){
						MainController.messageQueue(7);
					}
					if(speedCounter < 18){
						nextlimit = (int)InputController.Remap (speedLimit[MainController.spline, speedCounter+1], 0.0f, InputController.upperSpeedLimit/2f, 0.0f, InputController.trainMaxSpeed[InputController.trainNumber]);
						if (MainController.unit == 0)
							nextlimit = (int) (nextlimit * 0.621371f);
						InputController.nextLimitText.text = "" + nextlimit;
					}
				}
				if(InputController.speed > InputController.limit && speedPenFlag){
					speedPenFlag = false;
					StartCoroutine(overspeeding());
				}
				// The countdown is hidden at the starting station, shown while signalCounter is up
				// to endingStation, and hidden past it.
				if(signalCounter == startingStation){
					if(InputController.timeText.gameObject.activeInHierarchy)
						InputController.timeText.gameObject.SetActive(false);
				}
				else if(signalCounter <= endingStation){
					if(!InputController.timeText.gameObject.activeInHierarchy){
						if(MenuScript.gameType == 1 || MenuScript.gameType == 2 && MenuScript.roamCount == 0)
							InputController.timeText.gameObject.SetActive(true);
					}
					if(!MainController.timeSpinFlag){
						// Example: 110 seconds allowed and 30.7 elapsed give timeLeft 79 after the
						// int cast; a value of zero or below turns the second text red.
						timeLeft = (int) (travelTime[MainController.spline, signalCounter] - (Time.time - initTime));
						InputController.timeText.text = "" + timeLeft;
						InputController.timeText2.text = "" + timeLeft;
						if(timeLeft > 0)
							InputController.timeText2.color = new Color32(255, 207, 0, 255);
						else
							InputController.timeText2.color = new Color32(255, 0, 0, 255);
					}
				}
				else if(InputController.timeText.gameObject.activeInHierarchy){
					InputController.timeText.gameObject.SetActive(false);
				}
				// This block repeats every frame while trainPos stays beyond the current signal's
				// position, since signalCounter is not advanced here.
				if(trainPos > signalID[MainController.spline, signalCounter]){
					if(signal[signalCounter].transform.renderer.materials[1].mainTexture == red){
					}
					else if(signal[signalCounter].transform.renderer.materials[1].mainTexture == green){
						MainController.messageQueue(3);
					}
					if(missedFlag){
						if(MenuScript.gameType == 1 || MenuScript.gameType == 2 && MenuScript.roamCount == 0){
							MainController.messageQueue(8);
							missedFlag = false;
							if(statPenFlag){
								SoundManager.NotifSound[0].Play();
								setPenalty(2);
								statPenFlag = false;
							}
						}
					}
				}
				// After the increment, cautionCounter-1 is the caution just passed; a yellow one
				// reports an oncoming train and arms interFlag for ResetInter.
				if(cautionCounter < 6 && trainPos > cautionID[MainController.spline, cautionCounter]){
					cautionCounter++;
					cautionFlag = true;
					if(caution[cautionCounter-1].transform.renderer.materials[1].mainTexture == yel1){
						interFlag = true;
						onComingTrain = true;
						MainController.messageQueue(1);
					}
					if(caution[cautionCounter-1].transform.renderer.materials[1].mainTexture == green){
						MainController.messageQueue(3);
					}
				}
				// Once applied speed drops below 0.01 with an oncoming train reported, message 9
				// is queued a single time.
				if(onComingTrain && InputController.appliedSpeed < 0.01f){
					MainController.messageQueue(9);
					onComingTrain = false;
				}
				// Passing an intermediate signal ends the caution section and lets InterSignal
				// resume flipping; passing it at red costs a 30-point signal penalty.
				if(interCounter < 6 && trainPos > interID[MainController.spline, interCounter]){
					interCounter++;
					cautionFlag = false;
					onComingTrain = false;
					if(inter[interCounter-1].transform.renderer.materials[1].mainTexture == red){
						MainController.messageQueue(2);
						setPenalty (1);
					}
					if(inter[interCounter-1].transform.renderer.materials[1].mainTexture == green){
						MainController.messageQueue(3);
					}
				}
			}
		}catch (Exception exp){
			PluginManager.handleException(exp.StackTrace.ToString());
		}
	}
	/// <summary>
	/// While no caution is active, flips the upcoming inter signal and its caution: green becomes
	/// red with a yellow caution, red becomes green with both green. Index 2 on rows 1 and 2 and
	/// index 4 on rows 4 and 5 stay green. With cautionFlag set it hands over to ResetInter on each
	/// pass.
	/// </summary>
	IEnumerator InterSignal(){
		if(interCounter != 6){
			if(cautionFlag){
				StartCoroutine(ResetInter());
			}else{
				if(inter[interCounter].transform.renderer.materials[1].mainTexture == green){
					if(MainController.spline == 1  || MainController.spline == 2){
						if(interCounter == 2){
						}
						else{
							inter[interCounter].transform.renderer.materials[1].mainTexture = red;
							caution[interCounter].transform.renderer.materials[1].mainTexture = yel1;
						}
					}
					else if (MainController.spline == 4 || MainController.spline == 5) {
						if(interCounter == 4){
						}
						else{
							inter[interCounter].transform.renderer.materials[1].mainTexture = red;
							caution[interCounter].transform.renderer.materials[1].mainTexture = yel1;
						}
					}
					else{
						inter[interCounter].transform.renderer.materials[1].mainTexture = red;
						caution[interCounter].transform.renderer.materials[1].mainTexture = yel1;
					}
				}else if(inter[interCounter].transform.renderer.materials[1].mainTexture == red){
					inter[interCounter].transform.renderer.materials[1].mainTexture = green;
					caution[interCounter].transform.renderer.materials[1].mainTexture = green;
				}
				// Integer Range gives 10 to 29; the loop below counts it down by 0.1 every 0.1
				// seconds, so the signal holds for about that many seconds unless a caution is
				// passed first.
				float counter = UnityEngine.Random.Range(10, 30);
				while(counter >= 0){
					counter -= 0.1f;
					if(cautionFlag)
						break;
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		yield return new WaitForSeconds(1);
		StartCoroutine(InterSignal());
	}
	

	/// <summary>
	/// Only the first call after a yellow caution does work, because interFlag is cleared here;
	/// repeated calls from InterSignal pass straight through.
	/// </summary>
	IEnumerator ResetInter(){
		if(interFlag){
			interFlag = false;
			// 20 to 29 seconds; when time is still left, the same number is shown and added to
			// initTime, extending the countdown by that much.
			int counter = UnityEngine.Random.Range(20, 30);
			if(timeLeft > 1){
				InputController.adTimeText.gameObject.SetActive(true);
				InputController.adTimeText.text = "" + counter;
				InputController.adTimeText2.text = "" + counter;
				yield return new WaitForSeconds(2);
				initTime += counter;
				InputController.adTimeText.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(counter);
			inter[interCounter].transform.renderer.materials[1].mainTexture = green;
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Inside a bound box, swaps the active rain or storm effect for its outside version; the
	/// activeInHierarchy check makes repeat calls do nothing.
	/// </summary>
	void staticRain(){
		if (MainController.weatherIndex == (int)Weather.rain) {
			if (rainParent.activeInHierarchy) {
				rainParent.SetActive (false);
				rainOutside.SetActive (true);
			}
		} else if (MainController.weatherIndex == (int)Weather.storm) {
			if (stormParent.activeInHierarchy) {
				stormParent.SetActive (false);
				stormOutside.SetActive (true);
			}
		}
	}

	void dynamicRain(){
		if (MainController.weatherIndex == (int)Weather.rain) {
			if (!rainParent.activeInHierarchy) {
				rainParent.SetActive (true);
				rainOutside.SetActive (false);
			}
		} else if (MainController.weatherIndex == (int)Weather.storm) {
			if (!stormParent.activeInHierarchy) {
				stormParent.SetActive (true);
				stormOutside.SetActive (false);
			}
		}
	}

	/// <summary>
	/// tunnelBounds' active state doubles as the inside-tunnel flag; lighting is left alone at
	/// night.
	/// </summary>
	void insideTunnel(){
		if(!tunnelBounds.activeInHierarchy && MainController.timeIndex != (int)Timings.night){
			RenderSettings.ambientLight = new Color32(25, 25, 25, 255);
			GameObject.Find("Directional light").GetComponent<Light>().enabled = false;
			tunnelBounds.SetActive(true);
		}
	}

	void outsideTunnel(){
		if(tunnelBounds.activeInHierarchy && MainController.timeIndex != (int)Timings.night){
			RenderSettings.ambientLight = new Color32(100, 100, 100, 255);
			GameObject.Find("Directional light").GetComponent<Light>().enabled = true;
			tunnelBounds.SetActive(false);
		}
	}

	/// <summary>
	/// Finds the first bound box containing the camera, waiting a frame after each miss, then
	/// applies rain and lighting for state 0 (none), 1 (plain box) or 2 (box tagged Tunnel); it
	/// then waits half a second and starts itself again.
	/// </summary>
	IEnumerator boundCheck() {
		int boundState = 0;
		for (int i = 0; i < boundsLength; i++) {
			if (bounds[i].GetComponent<BoxCollider> ().bounds.Contains (InputController.mainCamera.transform.position)) {
				boundState = 1;
				if(bounds[i].tag == "Tunnel")
					boundState = 2;
				break;
			}
			yield return null;
		}
		if (boundState == 1) {
			staticRain();
			outsideTunnel();
		}
		else if (boundState == 2) {
			staticRain();
			insideTunnel();
		}
		else{
			dynamicRain();
			outsideTunnel();
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine (boundCheck ());
	}
}
