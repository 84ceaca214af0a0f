/*
 * Runs the driving screen of a Unity train game: it takes taps and drags, drives the train's
 * speed, and switches camera views. init looks up scene objects by name, caches them in static
 * fields, resets the HUD, sets the layout from the screen aspect and starts OpeningShot, which
 * plays a door open and close sequence before setting isRunning. Each frame after init, Update
 * raycasts clicks from the HUD camera to hit buttons and turns vertical drags on the throttle and
 * brake colliders into accCounter and brakeCounter. It clamps them in limitAccCounter, draws them
 * in shaftMovement and eases appliedSpeed toward a target in speedChangeSimple or
 * speedChangeAdvanced. The camera mode lives in camCount: camSwitch and checkIfSelected choose it
 * and camRepos applies it. Nearly all state is static, so Update does nothing until init has
 * finished and set inited; instance-only work such as coroutines, rainP and doorButton goes
 * through the InputController component on "ScriptObject".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InputController : MonoBehaviour {

	public static Button doorB;
	/// <summary>
	/// Indexed by door state in doorFunction: sprite 0 for state -1, sprite 1 for state 0 and
	/// sprite 2 for state 1.
	/// </summary>
	public UnityEngine.Sprite[] doorButton = new UnityEngine.Sprite[3];
	private static bool emergencyBrake = false;

	/// <summary>
	/// Indexed by MainController.spline to build the stop camera names; spline 4 gives "C", so init
	/// finds StopCamC1 to StopCamC6, and a spline outside 0..6 would fall outside this array.
	/// </summary>
	public static string[] path = {"0","A","A","A","C","C","C"};

	public static GameObject scriptObject;
	private static Camera Camera_HUD;
	public static Camera mainCamera;
	public float perspectiveZoomSpeed = 0.3f;
	private Ray r;
	private RaycastHit hitinfo;

	public static int speed, limit;
	private static GameObject hud0, hud1, hud2, hud3;

	/// <summary>
	/// posFactor is set from appliedSpeed, mapping 0..100 onto factormax..factormin, so speed
	/// changes get slower as the train gets faster; the emergency-brake branches reuse the value
	/// left from the last normal frame.
	/// </summary>
	private float factormax = 1f, factormin = 0.2f, posFactor;

	/// <summary>
	/// Counter units per pixel of vertical drag: a 100 pixel upward drag adds 20 to accCounter (or
	/// brakeCounter, with brakeFactor).
	/// </summary>
	private float accFactor = 0.2f;
	private float brakeFactor = 0.2f;
	/// <summary>
	/// Mouse positions where the press on the throttle or brake collider started; each drag is
	/// measured from here.
	/// </summary>
	private Vector2 initPos;
	private Vector2 binitPos;
	private Vector3 point1;

	/// <summary>
	/// The headlight's own local position and the position it takes in the cabin view; camRepos
	/// swaps between them.
	/// </summary>
	private static Vector3 origVLightPos, cabinVLightPos;
	public static bool inputFlag;
	public static bool binputFlag;
	public static bool doorOpen;
	public static bool isRunning = false;
	public static bool inited = false;

	public static bool gameMenuWasActive,textMenuWasActive;

	/// <summary>
	/// Camera mode used by camRepos: -1 orbits the first car, 0 is the cabin, 1 to 5 are follow or
	/// look-at views, and 6 and 7 are the stop views used during OpeningShot.
	/// </summary>
	public static int camCount; 

	public static GameObject FirstCar, LastCar, camPos0, camPos1, camPos2, camPos3;
	/// <summary>
	/// Filled from index 1 to 6 by init; index 0 stays null, so MainController.stCamCount must be
	/// 1..6 when camera mode 6 is used.
	/// </summary>
	public static GameObject[] stopCamPos = new GameObject[7];

	public static GameObject acceleration, shaft, accCollider;
	public static GameObject brake, brakeShaft, brakeCollider;

	public static GameObject cabinView;

	public static GameObject PauseMenu, GameMenu, MessageMenu, TextMenu, textBottom;
	public static GameObject horn, headlight, cabinLight, reverse, cam, pause, emBrake, lightButton;
	public static GameObject resume, exit,cabin;

	public static GameObject distanceLabelPack,limitLabelPack;
	public ParticleEmitter[] rainP = new ParticleEmitter[6];
	public static GameObject freeRoamExit;

	public static int aspectRatio = 0;//0-custom1366x768


	public static float scaleToAngle;
	/// <summary>
	/// Indexed by trainNumber; this is the displayed speed when appliedSpeed equals
	/// upperSpeedLimit/2.
	/// </summary>
	public static int[] trainMaxSpeed ={0,150,120,120,150,150,150,150,150,150,150,150,150,150,150,150,150,150};
	/// <summary>
	/// upperSpeedLimit caps both lever counters; trainSpeed is the target that appliedSpeed moves
	/// toward each frame.
	/// </summary>
	public static float upperSpeedLimit = 100f, appliedSpeed = 0.0f, trainSpeed = 0.0f, riskValue = 0f, riskLimit = 0f;
	/// <summary>
	/// The old counters hold each lever's value when the mouse was released, so the next drag
	/// continues from there rather than from zero.
	/// </summary>
	public static float diff = 0f, bdiff = 0f, oldAccCounter = 0f, accCounter = 0f, oldBrakeCounter = 0f, brakeCounter = 0.0f;
	public static float accCounterTranslation = 0f, brakeCounterTranslation = 0.0f;
	public static float masterVolume;

	public static float[,] speedObject;
	public static int maxSpeedObject;
	/// <summary>
	/// origHUDcounter records which HUD signal the camera was placed at when mode 4 was chosen.
	/// </summary>
	public static int spinCounterPos, spinCounterNeg, origHUDcounter = 0;
	public static int dir,trainNumber,pathNumber;

	public static Text distanceLeft, dangerText;
	public static Text trainSpeedText,trainSpeedText2, currentLimitText,currentLimitText2,limitDistanceText,limitDistanceText2,nextLimitText;
	public static Text distanceText,distanceText2,signalText,signalText2,timeText,timeText2,adTimeText,adTimeText2;
	public static Text accText, accText2;
	/// <summary>
	/// Must finish before Update does any work, because inited is set only on its last line. Any
	/// exception, such as an object missing from the scene, ends it early and is passed to
	/// PluginManager.handleException, and inited then stays false.
	/// </summary>
	public static void init(){//risk change
		try{
			emergencyBrake = false;
			isRunning = false;
			upperSpeedLimit = 100f; appliedSpeed = 0.0f; trainSpeed = 0.0f; riskValue = 0f; riskLimit = 0f;
			diff = 0f; bdiff = 0f; oldAccCounter = 0f; accCounter = 0f; oldBrakeCounter = 0f; brakeCounter = 0.0f;
			accCounterTranslation = 0f; brakeCounterTranslation = 0.0f;
			
			// soundVol
			masterVolume = PlayerPrefs.GetInt("masterV")/10f;
			AudioListener.volume = masterVolume;
			
			isRunning = false; 
			emergencyBrake = false;

			mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
			scriptObject = GameObject.Find("ScriptObject"); 			limit = 0; speed = 0;
			scriptObject.GetComponent<SelectLanguage> (). Init ();
			SoundManager.NotifSound = GameObject.Find("NotificationSound").GetComponents<AudioSource>();
			MainController.signalDisp = GameObject.Find("SignalDisp");
			
			signalText = GameObject.Find("signalText").GetComponent<Text>(); 			signalText.text = "0";
			signalText2 = GameObject.Find("signalText2").GetComponent<Text>(); 			signalText2.text = "0";
			Camera_HUD = GameObject.Find("Camera_HUD").GetComponent<Camera>();			
			Camera_HUD.GetComponent<Camera>().enabled = true;
			distanceLabelPack = GameObject.Find("distanceLabelPack");
			limitLabelPack = GameObject.Find("limitLabelPack");
			
			distanceText = GameObject.Find("distanceText").GetComponent<Text>();			distanceText.text = "0";
			distanceText2 = GameObject.Find("distanceText2").GetComponent<Text>();			distanceText2.text = "0";
			timeText = GameObject.Find("timeText").GetComponent<Text>();					timeText.text = "0";
			timeText2 = GameObject.Find("timeText2").GetComponent<Text>();					timeText2.text = "0";
			adTimeText = GameObject.Find("adTimeText").GetComponent<Text>();
			adTimeText2 = GameObject.Find("adTimeText2").GetComponent<Text>();
			// The time texts stay hidden here; nothing in this class shows them again.
			adTimeText.gameObject.SetActive(false);
			timeText.gameObject.SetActive(false);
			
			MainController.messageText = GameObject.Find("messageText").GetComponent<Text>();
			MainController.messageText2 = GameObject.Find("messageText2").GetComponent<Text>();
			SelectLanguage.changeFont(MainController.messageText);
			SelectLanguage.changeFont(MainController.messageText2);
			
			trainSpeedText = GameObject.Find("trainSpeedText").GetComponent<Text>();		trainSpeedText.text = "0.0";
			trainSpeedText2 = GameObject.Find("trainSpeedText2").GetComponent<Text>();		trainSpeedText2.text = "0.0";			
			currentLimitText = GameObject.Find("currentSpeedLimit").GetComponent<Text>();	currentLimitText.text = "0";
			currentLimitText2 = GameObject.Find("currentSpeedLimit2").GetComponent<Text>();	currentLimitText2.text = "0";
			limitDistanceText = GameObject.Find("limitDistanceText").GetComponent<Text>(); 	limitDistanceText.text = "0";
			limitDistanceText2 = GameObject.Find("limitDistanceText2").GetComponent<Text>(); limitDistanceText2.text = "0";
			nextLimitText = GameObject.Find("nextLimitText").GetComponent<Text>();			nextLimitText.text = "0";
			limitDistanceText.gameObject.SetActive(false);

			accText = GameObject.Find("accText").GetComponent<Text>();						accText.text = "0%";
			accText2 = GameObject.Find("accText2").GetComponent<Text>();					accText2.text = "0%";
			
			// The same scale goes on the three HUD texts; OpeningShot sets them to zero scale in
			// free roam.
			currentLimitText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
			distanceText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
			limitDistanceText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
			
			//canvas
			TextMenu = GameObject.Find("textRegion");
			textBottom = GameObject.Find("textBottom");
			TextMenu.SetActive(false);

			doorB = GameObject.Find("DoorB").GetComponent<Button>();
			reverse = GameObject.Find("Reverse");
			cam = GameObject.Find("CameraAngle");
			//controllers
			
			AutoHide.sidebar = GameObject.Find("ButtonRegion");
			
			acceleration = GameObject.Find("Acceleration");
			shaft = GameObject.Find("Shaft");
			accCollider = GameObject.Find("AccCollider");
			
			brake = GameObject.Find("Brake");
			brakeShaft = GameObject.Find("BrakeShaft");
			brakeCollider = GameObject.Find("brakeCollider");
			
			freeRoamExit = GameObject.Find("freeRoamExit");
			freeRoamExit.SetActive(false);
			
			// The brake lever is shown only when MainController.braking is 0, the mode where
			// speedChangeAdvanced reads brakeCounter.
			if(MainController.braking == 0){
				brake.SetActive(true);
			}else{
				brake.SetActive(false);
			}
			
			cabin = GameObject.Find("cabin");
			pause = GameObject.Find("Pause");
			lightButton = GameObject.Find("LightB");
			horn = GameObject.Find("Horn");
			emBrake = GameObject.Find("emBrake");

			PauseMenu = GameObject.Find("PauseMenu");
			GameMenu = GameObject.Find("GameMenu");
			MessageMenu = GameObject.Find("MessageMenu");
			MessageMenu.transform.localPosition = new Vector3(0f,0f,25f);
			resume = GameObject.Find("Resume");
			exit = GameObject.Find("Exit");
			
			// The aspect picks a layout band: below 1.34 (4:3 is 1.333) gives 0, 1.34 to 1.51 (3:2
			// is 1.5) gives 1, 1.51 to 1.61 (16:10 is 1.6) gives 2, and anything wider (16:9 is
			// 1.78) gives 3.
			float aspect = mainCamera.aspect;
			
			if(aspect < 1.34f){
				aspectRatio = 0;
				Camera_HUD.orthographicSize = 4f;
				timeText.rectTransform.anchoredPosition = new Vector3(297f,4402f,0);
				textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,-580f,0);
			}else if(aspect < 1.51f && aspect >= 1.34f){
				aspectRatio = 1;
				Camera_HUD.orthographicSize = 3.55f;
				timeText.rectTransform.anchoredPosition = new Vector3(297f,4142f,0);
				textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,-360.9f,0);
			}else if(aspect < 1.61f && aspect >= 1.51f){
				aspectRatio = 2;
				Camera_HUD.orthographicSize = 3.33f;
				timeText.rectTransform.anchoredPosition = new Vector3(297f,3996f,0);
				textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,-160f,0);
			}else{
				aspectRatio = 3;
				Camera_HUD.orthographicSize = 3f;
				timeText.rectTransform.anchoredPosition = new Vector3(290f,3758f,0);
				textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,0f,0);
			}
			// PauseMenu is found above while it is still active and only then hidden, because
			// GameObject.Find cannot find an inactive object.
			PauseMenu.SetActive(false);
			
			// A zero lever height and a 340 degree shaft match what shaftMovement draws for a
			// counter of 0.
			acceleration.transform.localScale = new Vector3(acceleration.transform.localScale.x,0f,acceleration.transform.localScale.z);
			shaft.transform.localEulerAngles = new Vector3(340f,0,0);
			
			appliedSpeed = 0f; trainSpeed = 0f; 		accCounter = 0f; 		oldAccCounter = 0f; 		accCounterTranslation = 0f; 
			SplineWalkerDistance.Speed[2] = 0;
			inputFlag = false;
			MainController.messageText.text = string.Empty;
			MainController.messageText2.text = string.Empty;
			// Fr hidden and Re shown is the state revButtonColor sets when
			// SplineWalkerDistance.mDir[2] is positive.
			reverse.transform.FindChild("Fr").renderer.enabled = false;
			reverse.transform.FindChild("Re").renderer.enabled = true;
			Time.timeScale = 1f;
			
			// MainController.spline must be 0..6 to index path.
			pathNumber = MainController.spline;
			for(int i = 1; i <= 6; i++){
				stopCamPos[i] = GameObject.Find("StopCam"+path[pathNumber]+i);
			}
			
			FirstCar = GameObject.Find("FirstCarMain");
			LastCar = GameObject.Find("LastCarMain");
			// The child is renamed after it is found, so a later FindChild("Light") on the first
			// car no longer returns it.
			headlight = FirstCar.transform.FindChild("Light").gameObject; headlight.name = "LightMain"; headlight.SetActive(false);
			origVLightPos = headlight.transform.localPosition; cabinVLightPos = new Vector3(0f,-0.14f,23f);
			// The cabin view goes on layer 15 together with all its children; cabinLightInit's
			// culling mask 32768 is 1 << 15, so the cabin light lights only this layer.
			cabinView = FirstCar.transform.FindChild("CabinView").gameObject; cabinView.layer = 15; cabinView.name = "cabinViewMain"; cabinView.SetActive(false);
			SetLayerRecursively(cabinView,15);
			camPos0 = FirstCar.transform.FindChild("CamPos0").gameObject; camPos0.name = "CamPos0Main";
			camPos1 = FirstCar.transform.FindChild("CamPos1").gameObject; camPos1.name = "CamPos1Main";
			camPos2 = FirstCar.transform.FindChild("CamPos2").gameObject; camPos2.name = "CamPos2Main";
			// Unlike the other camera anchors, camPos3 is looked up in the whole scene, not under
			// FirstCar.
			camPos3 = GameObject.Find("CamPos3Main");
			
			MainController.signalDisplay(0);
			// cabinLightInit parents the light to camPos0, so it must run after camPos0 is
			// assigned.
			cabinLightInit();
			
			//start train doors
			scriptObject.GetComponent<InputController>().StartCoroutine(OpeningShot());
			inited = true;
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren with true also returns inactive children and go's own Transform, so
	/// the root is included.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, int layerNumber)
	{
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layerNumber;
		}
	}
	
	/// <summary>
	/// Creates a point light at the origin of camPos0. Its colour depends on trainNumber and its
	/// intensity is higher at night. The light starts inactive and cabinLightToggle switches it
	/// when the cabin object is tapped.
	/// </summary>
	private static void cabinLightInit(){
		cabinLight = new GameObject();
		cabinLight.name = "Cabin Light";
		cabinLight.transform.parent = InputController.camPos0.transform; 
		cabinLight.transform.localPosition = Vector3.zero;
		cabinLight.AddComponent<Light>();
		if(trainNumber == 1){
			cabinLight.GetComponent<Light>().color = new Color32(255,255,255,255);
		}else if(trainNumber == 6){
			cabinLight.GetComponent<Light>().color = new Color32(144,144,144,255);
		}else{
			cabinLight.GetComponent<Light>().color = new Color32(255,242,186,255);
		}
		cabinLight.GetComponent<Light>().type = LightType.Point;
		if(MainController.timeIndex == (int)Timings.night){
			cabinLight.GetComponent<Light>().intensity = 0.9f;
		}else{
			cabinLight.GetComponent<Light>().intensity = 0.5f;
		}
		// 32768 is bit 15, the layer that init puts the cabin view on.
		cabinLight.GetComponent<Light>().cullingMask = 32768;
		cabinLight.SetActive(false);
	}

	/// <summary>
	/// Plays the start of a run: hides GameMenu, shows the door button without letting it be
	/// pressed, waits one second, then points the camera at a stop view and sets doorState to -1.
	/// It then waits for the doors to open, loads passengers, and waits for the doors to close.
	/// After that it restores the menus and cabin camera and sets isRunning on both this class and
	/// MainController.
	/// </summary>
	public static IEnumerator OpeningShot(){

		GameMenu = GameObject.Find("GameMenu");
		GameMenu.SetActive(false);
		doorB.gameObject.SetActive(true);
		doorB.interactable = false;
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		yield return new WaitForSeconds(1.0f);
		// The loading screen is hidden and the listener enabled here only for tiers 1 and 2.
		if(MainController.getTier() == 1 || MainController.getTier() == 2){
			MainController.loading.SetActive(false);
			mainCamera.GetComponent<AudioListener>().enabled = true;
		}
		//doorOpening
		if(PlayerPrefs.GetInt("angleisOn7") == 1){
			camCount = 7;
		}else{
			camCount = 6;
		}
		camRepos();
		MainController.trainObject.GetComponent<DoorsOpen>().doorState = -1;
		doorFunction();
		// The button becomes usable only after the door state and its sprite have been set.
		doorB.interactable = true;
		// Waits one frame at a time until doorState leaves -1; doorOpenButton is what asks the
		// doors to open.
		while(MainController.trainObject.GetComponent<DoorsOpen>().doorState == -1){
			yield return null;
		}
		MainController.loadPeople = true;
		yield return new WaitForSeconds(3.0f);
		// After a 3 second pause, waits until doorState is no longer 1, which is when the doors
		// have been asked to close.
		while(MainController.trainObject.GetComponent<DoorsOpen>().doorState == 1){
			yield return null;
		}
		MainController.loadPeople = false;
		yield return new WaitForSeconds(3.0f);
		GameMenu.SetActive(true);
		doorB.gameObject.SetActive(false);
		//doorOpening
		camCount = 0;
		camRepos();
		TextMenu.SetActive(true);
		MainController.signalDisplay(1);
		isRunning = true;
		SignalMechanism.osSignal();
		MainController.isRunning = true;
		MainController.initFlag = true;
		// The frame-rate check runs only on tier 3.
		if(MainController.getTier() == 3){
			scriptObject.GetComponent<InputController>().frInit();
		}
		// In free roam with roamCount 1, the exit button appears and the limit and distance texts
		// are scaled to zero.
		if(MenuScript.gameType == 2 && MenuScript.roamCount == 1){
			freeRoamExit.SetActive(true);
			currentLimitText.gameObject.transform.localScale = Vector3.zero;
			distanceText.gameObject.transform.localScale = Vector3.zero;
			limitDistanceText.gameObject.transform.localScale = Vector3.zero;
			MainController.signalDisplay(0);
		}
		yield return null;
	}

	/// <summary>
	/// Runs only while graphicDefault is 0: it adds the frame-rate sampler and starts
	/// frameRateCheck, which can lower the setting once.
	/// </summary>
	public void frInit(){
		if(PlayerPrefs.GetInt("graphicDefault") == 0){
			scriptObject.AddComponent<CalculateFrameRate>();
			CalculateFrameRate.running = true;
			StartCoroutine(frameRateCheck());
		}
	}

	/// <summary>
	/// Steps through -1, 0, 1, 2, 3, 4, 5 and back to -1, skipping 5 in rain or storm; from -1 the
	/// first branch gives 0. Modes 6 and 7 match no branch and are left as they are.
	/// checkIfSelected then either applies the new mode or calls back here to skip it.
	/// </summary>
	public static void camSwitch(){
		try{
			if(camCount < 4){
				camCount++;
			}else if(camCount == 4){
				if(MainController.weatherIndex == (int)Weather.rain || MainController.weatherIndex == (int)Weather.storm){
					camCount = -1;
				}else{
					camCount++;
				}
			}else if(camCount == 5){
				camCount = -1;
			}
			// This call and checkIfSelected call each other until they reach a mode whose
			// preference is 1.
			checkIfSelected();
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}

	/// <summary>
	/// Each mode has its own preference key, and the numbers differ: mode -1 uses angleisOn5, 2
	/// uses angleisOn3, 3 uses angleisOn2, 5 uses angleisOn6, and 0, 1 and 4 use their own numbers.
	/// </summary>
	public static void checkIfSelected(){
		if(camCount == -1){
			if(PlayerPrefs.GetInt("angleisOn5") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 0){
			if(PlayerPrefs.GetInt("angleisOn0") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 1){
			if(PlayerPrefs.GetInt("angleisOn1") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 2){
			if(PlayerPrefs.GetInt("angleisOn3") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 3){
			if(PlayerPrefs.GetInt("angleisOn2") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 4){
			if(PlayerPrefs.GetInt("angleisOn4") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}else if(camCount == 5){
			if(PlayerPrefs.GetInt("angleisOn6") == 1){
				camRepos();	
			}else{
				camSwitch();
			}
		}
	}

	/// <summary>
	/// First puts everything back to a neutral state: world-space rain, the headlight in its own
	/// position, no cabin view, the camera unparented at 60 degree FOV and all four camera scripts
	/// off. Then the switch turns on the parts the current camCount needs.
	/// </summary>
	public static void camRepos(){
		try{
			for(int i = 0; i < 6 ; i++){
				scriptObject.GetComponent<InputController>().rainP[i].useWorldSpace = true;
			}
			headlight.transform.localPosition = origVLightPos;
			cabinView.SetActive(false);
			
			mainCamera.transform.parent = null;
			mainCamera.fieldOfView = 60f;
			// At night, on trains other than 8 to 12, material 1 of the Left and Right meshes gets
			// tint alpha 255; modes 0 and 1 below set the alpha back to 0.
			if(MainController.timeIndex == (int)Timings.night && trainNumber != 8 && trainNumber != 9 && trainNumber != 10 && trainNumber != 11 && trainNumber != 12)
			{
				FirstCar.transform.FindChild("Left").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 255));
				FirstCar.transform.FindChild("Right").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 255));
			}
			mainCamera.GetComponent<MouseOrbit>().enabled = false;
			mainCamera.GetComponent<SmoothLookAt>().enabled = false;
			mainCamera.GetComponent<SmoothFollow>().enabled = false;
			mainCamera.GetComponent<CamRotate>().enabled = false;
			// Sound 2 is stopped here because mode 5 starts it and no other mode does.
			if(SoundManager.NotifSound[2].isPlaying){
				SoundManager.NotifSound[2].Stop();
			}
			switch(camCount)
			{
			case -1	:
				mainCamera.GetComponent<MouseOrbit>().enabled = true;
				mainCamera.GetComponent<MouseOrbit>().Target = FirstCar.transform;		mainCamera.GetComponent<MouseOrbit>().Distance = 15f;
				mainCamera.GetComponent<MouseOrbit>().yMinLimit = 10f; 					mainCamera.GetComponent<MouseOrbit>().yMaxLimit = 80f;
				SoundManager.volumeControl(1);
				break;
			case 0	:
				headlight.transform.localPosition = cabinVLightPos;
				if(MainController.timeIndex == (int)Timings.night && trainNumber != 8 && trainNumber != 9 && trainNumber != 10 && trainNumber != 11 && trainNumber != 12)
				{
					FirstCar.transform.FindChild("Left").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 0));
					FirstCar.transform.FindChild("Right").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 0));
				}
				mainCamera.transform.parent = camPos0.transform;
				mainCamera.transform.position = camPos0.transform.position;
				mainCamera.GetComponent<CamRotate>().enabled = true;

				if(MainController.weatherIndex == (int)Weather.rain || MainController.weatherIndex == (int)Weather.storm){
					// In rain both limits are 0, so the cabin camera cannot tilt up or down, and
					// the rain emitters switch to local space, so their particles move with the
					// emitters' transforms.
					mainCamera.GetComponent<CamRotate>().yMinLimit = 000000f;
					mainCamera.GetComponent<CamRotate>().yMaxLimit = 000000f;
					for(int i = 0; i < 6 ; i++){
						scriptObject.GetComponent<InputController>().rainP[i].useWorldSpace = false;
					}
				}else{
					mainCamera.GetComponent<CamRotate>().yMinLimit = -15f;
					mainCamera.GetComponent<CamRotate>().yMaxLimit = 5f;
				}
				cabinView.SetActive(true);
				SoundManager.volumeControl(0);
				break;
			case 1	:
				if(MainController.timeIndex == (int)Timings.night && trainNumber != 8 && trainNumber != 9 && trainNumber != 10 && trainNumber != 11 && trainNumber != 12)
				{
					FirstCar.transform.FindChild("Left").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 0));
					FirstCar.transform.FindChild("Right").renderer.materials[1].SetColor("_TintColor", new Color32(100, 100, 100, 0));
				}
				mainCamera.GetComponent<SmoothFollow>().enabled = true;
				mainCamera.GetComponent<SmoothFollow>().target = camPos1.transform;		mainCamera.GetComponent<SmoothFollow>().distance = 0.1f;
				mainCamera.GetComponent<SmoothFollow>().height = 0f; 						
				SoundManager.volumeControl(1);
				break;
			case 2	:
				mainCamera.GetComponent<SmoothFollow>().enabled = true;
				mainCamera.GetComponent<SmoothFollow>().target = camPos2.transform;		mainCamera.GetComponent<SmoothFollow>().distance = 12.4f;
				mainCamera.GetComponent<SmoothFollow>().height = 0.4f;
				SoundManager.volumeControl(1);
				break;
			case 3	:
				mainCamera.GetComponent<SmoothFollow>().enabled = true;
				mainCamera.GetComponent<SmoothFollow>().target = camPos3.transform;		mainCamera.GetComponent<SmoothFollow>().distance = 1.0f;
				mainCamera.GetComponent<SmoothFollow>().height = 0f;
				SoundManager.volumeControl(1);
				break;
			case 4	:
				origHUDcounter = SignalMechanism.hudCounter;
				mainCamera.GetComponent<SmoothLookAt>().enabled = true;
				// The camera is placed 4 units left, 3 up and 7 back from the current HUD signal,
				// then turns to follow the first car.
				mainCamera.gameObject.transform.position = new Vector3(SignalMechanism.hudSignal[SignalMechanism.hudCounter].transform.position.x-4f,SignalMechanism.hudSignal[SignalMechanism.hudCounter].transform.position.y+3f,SignalMechanism.hudSignal[SignalMechanism.hudCounter].transform.position.z-7f);
				mainCamera.GetComponent<SmoothLookAt>().target = FirstCar.transform;
				SoundManager.volumeControl(1);
				break;
			case 5	:
				mainCamera.GetComponent<SmoothFollow>().enabled = true;
				mainCamera.GetComponent<SmoothFollow>().target = camPos2.transform;		mainCamera.GetComponent<SmoothFollow>().distance = 10.0f;
				mainCamera.GetComponent<SmoothFollow>().height = 130f;
				SoundManager.NotifSound[2].Play();
				SoundManager.volumeControl(1);
				break;
			case 6	:
				mainCamera.GetComponent<MouseOrbit>().enabled = true;
				mainCamera.GetComponent<MouseOrbit>().Target = stopCamPos[MainController.stCamCount].transform;				mainCamera.GetComponent<MouseOrbit>().Distance = 20f;
				mainCamera.GetComponent<MouseOrbit>().yMinLimit = 0f; 													mainCamera.GetComponent<MouseOrbit>().yMaxLimit = 90f;
				if(MainController.stCamCount == 1 || MainController.stCamCount == 6){
					mainCamera.GetComponent<MouseOrbit>().Distance = 10f;
				}
				// During OpeningShot isRunning is still false, so the volume is left as it is.
				if(isRunning){
					SoundManager.volumeControl(1);
				}
				break;
			case 7	:
				mainCamera.GetComponent<SmoothFollow>().enabled = true;
				// The target name is the stop index followed by the spline; above spline 5 the
				// index is mirrored, so stCamCount 2 on spline 6 gives "walkCamPerson56".
				if(MainController.spline <= 5){
					mainCamera.GetComponent<SmoothFollow>().target = GameObject.Find("walkCamPerson"+MainController.stCamCount+MainController.spline).transform;		
				}else{
					mainCamera.GetComponent<SmoothFollow>().target = GameObject.Find("walkCamPerson"+(7-MainController.stCamCount)+MainController.spline).transform;		
				}
				mainCamera.GetComponent<SmoothFollow>().distance = 0.01f;
				mainCamera.GetComponent<SmoothFollow>().height = 0f;
				if(isRunning){
					SoundManager.volumeControl(1);
				}
				break;
			default	:
				break;
			}
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}

	/// <summary>
	/// Shows Re when the train's direction is positive and Fr otherwise; Update calls it after
	/// flipping the direction.
	/// </summary>
	private void revButtonColor(){
		if(SplineWalkerDistance.mDir[2] > 0){
			reverse.transform.FindChild("Fr").renderer.enabled = false;
			reverse.transform.FindChild("Re").renderer.enabled = true;
		}else{
			reverse.transform.FindChild("Fr").renderer.enabled = true;
			reverse.transform.FindChild("Re").renderer.enabled = false;
		}
	}
	
	
	
	/// <summary>
	/// After 20 seconds, if 1 divided by CalculateFrameRate.average is below 24, it saves the
	/// low-detail setting, pauses the game, destroys the high-detail object, shows a message and
	/// removes the sampler.
	/// </summary>
	private IEnumerator frameRateCheck(){
		yield return new WaitForSeconds(20f);
		if(1f/CalculateFrameRate.average < 24){
			PlayerPrefs.SetInt("graphics",1);
			PlayerPrefs.SetInt("graphicDefault",1);
			pauseCall();
			Destroy(GameObject.Find("High Detail(Clone)"));
			PluginManager.showMessage("GRAPHIC SETTING CHANGED","Your level of detail was reduced. Change it in Advanced Options menu.");
			Destroy(scriptObject.GetComponent<CalculateFrameRate>());
		}
		yield return null;
	}

	/// <summary>
	/// Toggles pause only when timeScale is exactly 1 or 0; any other value does nothing. It
	/// records which menus were open before hiding them, so resuming brings back only those menus.
	/// </summary>
	public void pauseCall(){
		try{
			if(Time.timeScale == 1f){
				gameMenuWasActive = GameMenu.activeInHierarchy;
				textMenuWasActive = TextMenu.activeInHierarchy;
				Time.timeScale = 0f; GameMenu.SetActive(false); TextMenu.SetActive(false); PauseMenu.SetActive(true);
				AudioListener.volume = 0f;
			}else if(Time.timeScale == 0f){
				Time.timeScale = 1f;
				if(gameMenuWasActive){
					GameMenu.SetActive(true);
				}
				if(textMenuWasActive){
					TextMenu.SetActive(true);
				}
				PauseMenu.SetActive(false);
				AudioListener.volume = masterVolume;
			}
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
		
	}

	/// <summary>
	/// Maps value linearly from the range from1..to1 onto from2..to2 and does not clamp: Remap(50,
	/// 0, 100, 1, 0.2) is 50/100 × (0.2 - 1) + 1 = 0.6.
	/// </summary>
	public static float Remap(float value, float from1, float to1, float from2, float to2) {return (value - from1) / (to1 - from1) * (to2 - from2) + from2;}


	/// <summary>
	/// Door states other than -1, 0 and 1 leave the sprite unchanged.
	/// </summary>
	public static void doorFunction(){
		try{
			if(MainController.trainObject.GetComponent<DoorsOpen>().doorState == -1){
				doorB.image.sprite = scriptObject.GetComponent<InputController>().doorButton[0];
			}else if(MainController.trainObject.GetComponent<DoorsOpen>().doorState == 0){
				doorB.image.sprite = scriptObject.GetComponent<InputController>().doorButton[1];
			}else if(MainController.trainObject.GetComponent<DoorsOpen>().doorState == 1){
				doorB.image.sprite = scriptObject.GetComponent<InputController>().doorButton[2];
			}
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}
	/// <summary>
	/// Fingers spreading apart lower the field of view, which zooms in. If the distance between
	/// them grows from 200 to 220 pixels, the FOV drops by 20 × 0.3 = 6, so 60 becomes 54. The
	/// result is then kept between 30 and 60.
	/// </summary>
	private void pinchZoom(){
		Touch touchOne = Input.GetTouch(0);
		Touch touchTwo = Input.GetTouch(1);
		
		Vector2 touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;
		Vector2 touchTwoPreviousPosition = touchTwo.position - touchTwo.deltaPosition;
		
		float prevMagnitude = (touchOnePreviousPosition - touchTwoPreviousPosition).magnitude;
		float currentMagnitude = (touchOne.position - touchTwo.position).magnitude;
		
		float differenceInMagnitude = prevMagnitude - currentMagnitude;
		
		mainCamera.fieldOfView += differenceInMagnitude * perspectiveZoomSpeed;
		
		if(mainCamera.fieldOfView > 60){
			mainCamera.fieldOfView = 60;
		}
		if(mainCamera.fieldOfView < 30){
			mainCamera.fieldOfView = 30;
		}
	}

	private void Update(){
		try{
			if(inited){
				
				if (Input.GetKeyDown (KeyCode.Escape)) { 
					pauseCall();
				}
				
				// While the train is made to stop, the throttle is forced to zero and redrawn each
				// frame; inputFlag is set so that shaftMovement draws the change.
				if(MainController.stopTrain){
					inputFlag = true;
					accCounter = 0.0f;
					shaftMovement();
				}
				
				// Very small speeds are snapped to 0 so the train comes to a full stop.
				if(appliedSpeed < 0.01f){
					appliedSpeed = 0f;
				}
				
				// The ray comes from the HUD camera, so clicks are tested against HUD objects.
				r = Camera_HUD.ScreenPointToRay(Input.mousePosition);
				
				
				if (isRunning){
					// Pinch zoom works only in the cabin view and camera mode 1.
					if(Input.touchCount == 2){
						if(InputController.camCount == 0 || InputController.camCount == 1){
							pinchZoom();
						}
					}
					
					if(Input.GetMouseButtonDown(0)){
						if(Physics.Raycast(r,out hitinfo)){
							if(hitinfo.collider.gameObject == horn){
								if(trainNumber == 1){
									SoundManager.horn_s[2].Play();
								}else if(trainNumber == 2 || trainNumber == 3 || trainNumber == 4){
									SoundManager.horn_s[3].Play();
								}else if(trainNumber == 5 || trainNumber == 7){
									SoundManager.horn_s[3].Play();
								}else if(trainNumber == 6){
									SoundManager.horn_s[1].Play();
								}else{
									SoundManager.horn_s[2].Play();
								}
							}
							if(hitinfo.collider.gameObject == cam){
								camSwitch();
							}
							if(hitinfo.collider.gameObject == lightButton){
								if(headlight.activeInHierarchy){
									headlight.SetActive(false);
								}else{
									headlight.SetActive(true);
								}
							}
							if(hitinfo.collider.gameObject == reverse){
								SplineWalkerDistance.mDir[2] = -SplineWalkerDistance.mDir[2];
								revButtonColor();
							}
							// The emergency brake works only above appliedSpeed 10; the
							// speedChange method does the actual braking while emergencyBrake is
							// set.
							if(hitinfo.collider.gameObject == emBrake && appliedSpeed > 10f){
								trainSpeed = 0f;
								MainController.messageQueue(13);
								emergencyBrake = true;
							}
							if(hitinfo.collider.gameObject == cabin){
								cabinLightToggle();
							}
						}
					}
					
					
					// With upperSpeedLimit 100, appliedSpeed 25 on train 1 (top speed 150) shows
					// 25/50 × 150 = 75; when unit is 0 it becomes (int)(75 × 0.621371) = 46.
					speed = (int)Remap(appliedSpeed,0f,upperSpeedLimit/2f,0f,trainMaxSpeed[trainNumber]);
					limit = (int)Remap(SignalMechanism.speedLimit[MainController.spline,SignalMechanism.speedCounter],0f,upperSpeedLimit/2f,0f,trainMaxSpeed[trainNumber]);
					if(MainController.unit == 0){
						speed = (int)(speed * 0.621371f);
						limit = (int)(limit * 0.621371f);
					}
					trainSpeedText.text = string.Empty + speed;	trainSpeedText2.text = string.Empty + speed;
					currentLimitText.text = string.Empty + limit; currentLimitText2.text = string.Empty + limit;
					// Only yellow and red are swapped, so a speed text with any other colour is
					// left alone.
					if(MenuScript.gameType == 1 || (MenuScript.gameType == 2 && MenuScript.roamCount == 0)){
						if(speed > limit){
							if(trainSpeedText2.color == new Color32(255, 207, 0, 255))
								trainSpeedText2.color = new Color32(255, 0, 0, 255);
						}else{
							if(trainSpeedText2.color == new Color32(255, 0, 0, 255))
								trainSpeedText2.color = new Color32(255, 207, 0, 255);
						}
					}
					
					// A press that starts on a lever collider begins a drag for that lever; both
					// levers are tested against the same hit.
					if(Input.GetMouseButtonDown(0)){
						if(Physics.Raycast(r,out hitinfo)){
							//accCollider
							if(hitinfo.collider.gameObject == accCollider){
								initPos = Input.mousePosition; 					inputFlag = true;
							}
							//brakeCollider
							if(hitinfo.collider.gameObject == brakeCollider){
								binitPos = Input.mousePosition;					binputFlag = true;
							}
						}
					}
					
					
					// While the button is held, the counter is the value saved at release plus the
					// scaled drag: 30 plus a 50 pixel upward drag gives 30 + 0.2 × 50 = 40.
					if(Input.GetMouseButton(0)){
						if(inputFlag){
							diff = accFactor * (Input.mousePosition.y - initPos.y);
							accCounter = oldAccCounter + diff;
							
						}
						if(binputFlag){
							bdiff = brakeFactor * (Input.mousePosition.y - binitPos.y);
							brakeCounter = oldBrakeCounter + bdiff;
						}
					}
					// On release each counter is saved as the starting point for the next drag and
					// both drags end.
					if(Input.GetMouseButtonUp(0)){
						oldAccCounter = Mathf.Abs(accCounter);
						inputFlag = false;
						oldBrakeCounter = Mathf.Abs(brakeCounter);
						binputFlag = false;
					}
					
					// Clamp first so that both the drawing and the speed step use counters within
					// range.
					limitAccCounter();
					shaftMovement();
					//SIMPLE
					if(MainController.braking == 1){
						speedChangeSimple();
					}
					//ADVANCED
					if(MainController.braking == 0){
						speedChangeAdvanced();
					}
				}
				// Written every frame after init, even when not running, so the spline walker
				// always has the current speed.
				SplineWalkerDistance.Speed[2] = appliedSpeed;
			}
		}catch (System.Exception ex){
			PluginManager.handleException(ex.StackTrace.ToString());
		}
	}

	/// <summary>
	/// State -1 opens the doors and state 1 closes them; state 0 is ignored.
	/// </summary>
	public void doorOpenButton(){
		if(MainController.trainObject.GetComponent<DoorsOpen>().doorState == -1){
			MainController.trainObject.GetComponent<DoorsOpen>().openDoors();
		}else if(MainController.trainObject.GetComponent<DoorsOpen>().doorState == 1){
			MainController.trainObject.GetComponent<DoorsOpen>().closeDoors();
		}
	}

	private void cabinLightToggle(){
		if(cabinLight.activeInHierarchy){
			cabinLight.SetActive(false);
		}else{
			cabinLight.SetActive(true);
		}
	}
	
	/// <summary>
	/// Puts back the volume and timeScale that pauseCall may have set to 0 before loading the menu
	/// scene.
	/// </summary>
	public void exitToMenu(){
		if(PlayerPrefs.GetInt("showAd") == 1){
			MenuScript.adObject.ShowInterstitial();
		}
		AudioListener.volume = masterVolume;
		Time.timeScale = 1;
		MainController.loading.SetActive(true);
		Application.LoadLevel("MainMenu");
	}

	/// <summary>
	/// The target speed is half the throttle counter. appliedSpeed rises toward it at 1.5 ×
	/// posFactor per second and falls at 2.5 × posFactor. At appliedSpeed 50, posFactor is 0.6, so
	/// it rises by 0.9 per second. The emergency branch brakes at 6 × posFactor per second and
	/// copies the speed into the throttle so the lever moves down with it. It ends below 0.1 and
	/// applies penalty 4.
	/// </summary>
	private void speedChangeSimple(){
		//sim
		if(emergencyBrake){
			appliedSpeed -= 6f * posFactor * Time.deltaTime;
			accCounter = appliedSpeed;
			inputFlag = true;
			if(appliedSpeed < 0.1f){
				appliedSpeed = 0f;
				emergencyBrake = false;
				SignalMechanism.setPenalty(4);
			}
		}else{
			
			posFactor = Remap(appliedSpeed,0f,100f, factormax, factormin);
			trainSpeed = accCounter / 2f;
			
			if(appliedSpeed < trainSpeed){
				appliedSpeed +=  1.5f * posFactor * Time.deltaTime;
			}
			
			if(appliedSpeed > trainSpeed){
				appliedSpeed -=  2.5f * posFactor * Time.deltaTime;
			}
		}
	}
	/// <summary>
	/// The target is (throttle - brake) / 2, but never below 0. When the train is slower than the
	/// target it speeds up at accCounter/60 - brakeCounter/100 × posFactor. When faster, it slows
	/// by the gap/100 plus brakeCounter/30, scaled by posFactor. From rest with throttle 60 and
	/// brake at its minimum of 1, the target is 29.5 and the rate is 1 - 0.01 = 0.99 per second.
	/// The emergency branch is the same as in speedChangeSimple.
	/// </summary>
	private void speedChangeAdvanced(){
		//adv
		if(emergencyBrake){
			appliedSpeed -= 6f * posFactor * Time.deltaTime;
			accCounter = appliedSpeed;
			inputFlag = true;
			if(appliedSpeed < 0.1f){
				appliedSpeed = 0f;
				emergencyBrake = false;
				SignalMechanism.setPenalty(4);
			}
		}else{
			
			posFactor = Remap(appliedSpeed, 0f,100f, factormax, factormin);
			trainSpeed = (accCounter - brakeCounter ) / 2f;
			
			if(trainSpeed < 0f){
				trainSpeed = 0f;
			}
			if(appliedSpeed < trainSpeed){
				appliedSpeed +=  (accCounter / 60f - brakeCounter / 100f * posFactor) * Time.deltaTime;
			}
			
			if(appliedSpeed > trainSpeed){
				appliedSpeed -=  ((appliedSpeed - trainSpeed) / 100f + brakeCounter / 30f) * posFactor * Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Keeps the throttle within 0..upperSpeedLimit and the brake within 1..upperSpeedLimit;
	/// because the brake never drops below 1, full throttle in advanced mode gives a target of
	/// 49.5.
	/// </summary>
	private void limitAccCounter(){
		if(accCounter > upperSpeedLimit){
			accCounter = upperSpeedLimit;
		}
		if(accCounter < 0){
			accCounter = 0;
		}
		if(brakeCounter > upperSpeedLimit){
			brakeCounter = upperSpeedLimit;
		}
		if(brakeCounter < 1){
			brakeCounter = 1;
		}
	}
	
	/// <summary>
	/// Turns each counter into a fraction of upperSpeedLimit and redraws a lever only while its
	/// drag flag is set. The throttle sets the lever height, the shaft angle (340 at 0 down to 240
	/// at 1) and the percent text, so accCounter 50 gives 290 degrees and "50%". The brake shaft
	/// turns from 0 to 100 degrees.
	/// </summary>
	private void shaftMovement(){
		//animation movements
		accCounterTranslation = accCounter / upperSpeedLimit;
		if(accCounter <= upperSpeedLimit || accCounter >= 0f){
			if(inputFlag){
				acceleration.transform.localScale = new Vector3(acceleration.transform.localScale.x, accCounterTranslation, acceleration.transform.localScale.z);	
				scaleToAngle = Remap(accCounterTranslation,0f,1f,340.0f,240.0f);
				shaft.transform.localEulerAngles = new Vector3(scaleToAngle,0,0);	
				accText.text = string.Empty+ (int)Remap(accCounterTranslation,0f,1f,0f,100f) + "%";
				accText2.text = accText.text;
			}
		}
		
		//brake counter
		brakeCounterTranslation = brakeCounter / upperSpeedLimit;
		if(brakeCounter <= upperSpeedLimit || brakeCounter >= 0f){
			if(binputFlag){
				scaleToAngle = Remap(brakeCounterTranslation,0f,1f,0.0f,100.0f);
				brakeShaft.transform.localEulerAngles = new Vector3(scaleToAngle,0,0);
			}
		}
	}
	
}
