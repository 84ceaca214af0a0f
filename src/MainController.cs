/*
 * Sets up and runs one driving session of the train scene. On Start it resets shared static state,
 * then a coroutine waits for the train prefabs and reads the level or free-play choices. It
 * applies weather and lighting, picks a route spline, builds the player's train car by car along
 * it and places a stopper marker at the next station. Each frame Update moves the reported train
 * position along the route, refreshes the distance, signal and speed-limit readouts, guards both
 * route ends and detects a stop near the station, which triggers scoring and the stop coroutine.
 * HUD messages pass through a static queue shown one at a time, and finishing, failing or crashing
 * ends in endGame, which loads the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Instance fields hold scene references for one session, while the many public statics are shared
/// with InputController, SignalMechanism and other scripts; because static values outlive a scene
/// reload, Start sets them back before each session.
/// </summary>
public class MainController : MonoBehaviour
{

    /// <summary>
    /// Edge-trigger flags: revCheck1 and revCheck2 make the reverse lever change state once per
    /// crossing of the 0.1 speed threshold, and signalFlag lets the next-stop message be queued
    /// only once per approached signal.
    /// </summary>
    bool revCheck1 = true, revCheck2 = true, signalFlag = true;
    /// <summary>
    /// Shared materials tinted in Start and timeInit; at night trainInit reads nightTextures
    /// indices 0 to 5 for car sides, so the array needs at least six entries whenever night can be
    /// chosen.
    /// </summary>
    public Material[] nightTextures,tree;
    /// <summary>
    /// Indexed by the spline number picked in splineInit; the lead car, every other car and the
    /// stopper all walk route[spline], and route[3] and route[6] are switched off against each
    /// other.
    /// </summary>
    public CurvySpline[] route;
    /// <summary>
    /// Options copied from PlayerPrefs in optionInit: hint decides which ids messageQueue accepts,
    /// unit 0 shows MPH labels and anything else KMPH, and autohide enables or disables the
    /// AutoHide component.
    /// </summary>
    public static int detail, shadow, hint, autohide,tutorial, unit, braking;
    public static bool trainLoading = false;
    /// <summary>
    /// Pending HUD message ids, taken first-in first-out by Update; duplicate ids are kept and each
    /// is shown in turn.
    /// </summary>
    public static List<int> queue = new List<int>();
    /// <summary>
    /// Every message is written to both messageText and messageText2, and only messageText2 is
    /// coloured; neither is assigned in this class, so both must be set before the first message is
    /// shown.
    /// </summary>
    public static Text messageText;
    public static Text messageText2;
    public static Text loadingText;
    /// <summary>
    /// Row index into route, stationPos, limitPos and MenuScript.stationName for the current run.
    /// </summary>
    public static int spline;
    /// <summary>
    /// stopper is the marker moved to the next stop, trainObject is the instantiated player train,
    /// signalDisp is the HUD signal panel toggled by signalDisplay, and loading is the loading menu
    /// that endGame shows again.
    /// </summary>
    public static GameObject signalDisp, stopper, trainObject,loading;
    public static Light dirLight;
    /// <summary>
    /// stCount is the next station to stop at and starts one past startingStation; stCamCount
    /// counts stations reached; successState is 1 after a completed run and 0 after a failure or
    /// crash.
    /// </summary>
    public static int startingStation, endingStation, totalStation, tier, scenario, weatherIndex, timeIndex, stCount, stCamCount, successState, train;
    /// <summary>
    /// Set per stop by accuracyCheck (1 best to 3) and timeliCheck (1 to 5) and read by the station
    /// report in hudMessage; totalDoors is the door count found by doorInit.
    /// </summary>
    public static int compartments = 0,accuracyScore = 0, timelinessScore = 0, totalDoors =0;
    /// <summary>
    /// isRunning gates the driving logic in Update, initFlag gates arrival detection in forward,
    /// finalStation marks the last stop, loadPeople is true while doors are open, and
    /// messageDisplayed blocks the queue while a message is up.
    /// </summary>
    public static bool stopTrain = false, finalStation = false, loadPeople = false, isRunning = false, initFlag = false, timeSpinFlag = false, cam5flag = false, stopped = false, messageDisplayed =false;
    public static List<GameObject> trainDoor = new List<GameObject>();
    /// <summary>
    /// Per-station scores indexed by stCount, twenty slots each from Start: accuracy holds 100
    /// minus the stop distance, timeliness holds 100 minus the time offset, clamped at 0 in the
    /// outer bands.
    /// </summary>
    public static int[] timeliness, accuracy;
    public static float[] splineLength = { 0, 12000, 12000, 12868, 11992, 11992, 12868, 5101, 1557, 1214, 3969 };
    /// <summary>
    /// Distances from the train front to the next HUD signal and to the next speed-limit change,
    /// recomputed on each running frame and public for other scripts.
    /// </summary>
    public static float signalDistance, limitChangeDistance;
    /// <summary>
    /// Absolute distance from the train front to the next stop; forward counts a distance above 0
    /// and at most 15, with the train almost still, as an arrival.
    /// </summary>
    public static float stationDistance;

    // front arrangement,middle arrangement,rear arrangement
    public static float[,] trainArrangement =   { { 0, 0, 0 },
                                                 /*J1*/{ 7.4f, 13.3f, 0.1f },
                                                 /*J2*/{ 7.1f, 20.1f, 0.1f },
                                                 /*J3*/{ 6.9f, 18.2f, 0.1f },
                                                 /*J4*/{ 7.1f, 20.1f, 0.1f },
                                                 /*J5*/{ 6.9f, 18.2f, 0.1f },
												/*KTM1*/{ 9.5f, 19.0f, 0.1f },
												/*KTM2*/{ 7.1f, 20.1f, 0.1f },
											    /*KTM3*/{ 9.2f, 17.7f, 0.2f },
												/*KTM4*/{ 9.45f, 18.54f, 0.2f },
												/*KTM5*/{ 9.8f, 13.7f, 0.2f },
												/*KTM6*/{ 9.45f, 18.54f, 0.2f },
												/*KTM7*/{ 9.45f, 18.54f, 0.2f },
												/*KTM8*/{ 7.4f, 13.3f, 0.1f },
												/*KTM9*/{ 7.4f, 13.3f, 0.1f },
	                                                  };

	//inital station position under train id 
	public static float[,] stationPos = {
										{ 0, 0, 0, 0, 0, 0, 0 },
                                        /*J1*/{ 0, 180, 1498, 5436, 7450, 9220, 11860 },
                                        /*J2*/{ 0, 180, 1498, 5436, 7450, 9220, 11860 },
                                        /*J3*/{ 0, 150, 2244, 4934, 7085, 9688, 12761 },
                                        /*J4*/{ 0, 230, 2832, 4610, 6615, 10544, 11900 },
                                        /*J5*/{ 0, 230, 2832, 4610, 6615, 10544, 11900 },
                                        /*J6*/{ 0, 250, 3300, 5906, 8056, 10737, 12800 },
                                        };

    /// <summary>
    /// Overrun limits, laid out like stationPos above: one row per route number, one column per
    /// station, with row 0 and column 0 as zero padding. Each limit lies a few hundred units beyond
    /// its stop, and nearing it within 100 units fails the level in forward or skips the station in
    /// forwardFR. Example: route 1, station 2 has its stop at 1498 and limit at 1900, so a front at
    /// 1810 gives limitDistance 90.
    /// </summary>
    public static float[,] limitPos = {
										{ 0, 0, 0, 0, 0, 0, 0 },
                                        /*J1*/{ 0, 520, 1900, 5836, 7850, 9620, 12288 },
                                        /*J2*/{ 0, 520, 1900, 5836, 7850, 9620, 12288 },
                                        /*J3*/{ 0, 500, 2550, 5200, 7370, 9988, 13000 },
                                        /*J4*/{ 0, 570, 3232, 5010, 8015, 10944, 12330 },
                                        /*J5*/{ 0, 570, 3232, 5010, 8015, 10944, 12330 },
                                        /*J6*/{ 0, 550, 3600, 6206, 8315, 11044, 13100 },
                                        };

    /// <summary>
    /// Cars of the player's train: SecondCar and SecondLastCar are set only for train ids 8, 9, 11
    /// and 12, and LastCar is not set for ids 2, 3, 4, 5 and 7.
    /// </summary>
    GameObject signBoard, Rain,  Storm, NightLight,FirstCar, LastCar, SecondCar, SecondLastCar;
    /// <summary>
    /// MidCar has five slots, so compartments must be 1 to 5: trainInit writes MidCar[0] to
    /// MidCar[compartments - 1] and then reads MidCar[compartments - 1].
    /// </summary>
    GameObject[] MidCar,temptrainDoor;
    Camera mainCamera;
    /// <summary>
    /// trainlength comes from getTrainLength and gives the rear of the train at the route ends;
    /// limitDistance is limitPos minus the front position, positive while the limit is ahead.
    /// </summary>
    float endTime, startingTime, limitDistance, trainlength;
    Material sunnySkybox, moonShineSkybox, overMountainSkybox;
    /// <summary>
    /// Alpha of the stopper's inner marker, pulsed up and down around the 50 to 150 band by
    /// stopperBlink.
    /// </summary>
    byte alpha;
    bool alphaFlag = true,blinkFlag = true;

    /// <summary>
    /// Resets every static flag and counter first, because static fields keep their values when the
    /// scene is loaded again from the main menu, then finds scene objects by name and hands the
    /// remaining setup to startGame. Any exception is passed as a stack trace to
    /// PluginManager.handleException, and in that case startGame is never started.
    /// </summary>
    void Start()	//starting function
    {
        try
      {
          //insitializing variables
          InputController.inited = false;
          stopTrain = false;
          finalStation = false;
          loadPeople = false;
          isRunning = false;
          initFlag = false;
          timeSpinFlag = false;
          cam5flag = false;
          stopped = false;
          messageDisplayed = false;
          trainLoading = false;

          // Instance flags go back to their first state so the reverse lever, next-stop message
          // and blink logic start fresh.
          revCheck1 = true;
          revCheck2 = true;
          signalFlag = true;
          alphaFlag = true;
          blinkFlag = true;

          totalDoors = 0;
          MidCar = new GameObject[5];

          //initializing night light/night textures
          for (int i = 0; i < nightTextures.Length; i++)
          {
              // The night materials are shared, so a night tint raised by timeInit in an earlier
              // session is set back to black here before timeInit runs again.
              nightTextures[i].SetColor("_TintColor", new Color32(0, 0, 0, 255));
          }


          //initializing tree color
          for (int i = 0; i < tree.Length; i++)
          {
              // Tree colour returns to white for the same reason; timeInit darkens it for evening,
              // bad weather or night.
              tree[i].color = new Color32(255, 255, 255, 255);
          }

          // Default ambient light; only the night branch of timeInit lowers it.
          RenderSettings.ambientLight = new Color32(100, 100, 100, 255);


          /*Fog initializations*/
          mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
          // Fog starts off, both as a render setting and as the camera's Fog child; weatherInit
          // turns both on for foggy weather.
          RenderSettings.fog = false;
          mainCamera.transform.FindChild("Fog").gameObject.SetActive(false);


          //loading menu objects
          loading = GameObject.Find("LoadingMenu");
          // GameObject.Find returns active objects only, so the loading menu, its text and the
          // other objects found here must be active when Start runs.
          loadingText = GameObject.Find("loadingText").GetComponent<Text>();

          //Train stopper
          stopper = GameObject.Find("Stopper");

          // Rain, Storm and NightLight are found while active and switched off at once; the
          // references are kept because Find could not locate them once inactive.
          Rain = GameObject.Find("Rain");
          Rain.SetActive(false);

          Storm = GameObject.Find("Storm");
          Storm.SetActive(false);

          NightLight = GameObject.Find("NightLight");
          NightLight.SetActive(false);

          // Twenty slots each, indexed by stCount, which also indexes the seven-column station
          // tables.
          timeliness = new int[20];
          accuracy = new int[20];
          // The directional light is the sun that timeInit rotates and dims.
          dirLight = GameObject.Find("Directional light").GetComponent<Light>();


          /*skybox initializations*/
          sunnySkybox = (Material)Resources.Load("Sunny1 Skybox");
          moonShineSkybox = (Material)Resources.Load("MoonShine Skybox");
          overMountainSkybox = (Material)Resources.Load("OverMountain Skybox");


          isRunning = false;
          initFlag = false;
          alphaFlag = true;
          alpha = 150;
          finalStation = false;

          //load pathway for level
          tier = LevelManagement.tier;
          scenario = LevelManagement.scenario;
          loadPeople = false;
          timeSpinFlag = false;
          messageDisplayed = false;
          // Drops messages left over from a previous session; TrimExcess also releases the list's
          // spare capacity.
          queue.Clear();
          queue.TrimExcess();

          //assign level parameters
          StartCoroutine(startGame(MenuScript.gameType));
      }
      catch (System.Exception e)
      {
          PluginManager.handleException(e.StackTrace.ToString());
      }
    }

    /// <summary>
    /// Runs setup in a fixed order once the train prefabs are ready. weatherInit comes before
    /// timeInit because timeInit reads weatherIndex; timeInit and splineInit come before trainInit,
    /// which reads timeIndex and route[spline]; trainInit comes before doorInit, routeInit and
    /// soundInit, which use trainObject, stCount and FirstCar. The helper scripts start only after
    /// the train, doors and stopper exist.
    /// </summary>
    IEnumerator startGame(int type)
    {
        // endGame sets menuEntry to 1 on leaving, and it is set back to 0 here.
        MenuScript.menuEntry = 0;
        // Cleared before waiting, so the loop below advances one frame at a time until the fetch
        // sets the flag again.
        DummyTrainFetch.trainsFetched = false;

        while (!DummyTrainFetch.trainsFetched)
            yield return null;

        // Cleared once more so the next session also waits for its own fetch.
        DummyTrainFetch.trainsFetched = false;

        assetInit();
        optionInit();
        weatherInit(type);
        timeInit(type);
        splineInit(type);
        trainInit(type);
        doorInit();
        routeInit(type);
        soundInit();

        helpScript.init();
        DummyTrain.init();
        SignalMechanism.init();
        InputController.init();

        // Starting front position: the lead car's InitialDistance plus this train id's front
        // spacing; Update recomputes it from mDistance on every running frame.
        SignalMechanism.trainPos = trainArrangement[InputController.trainNumber, 0] + FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance;

        // The ad object is set up only when the showAd preference is exactly 1.
        if (PlayerPrefs.GetInt("showAd") == 1)
        {
            StartCoroutine(MenuScript.adObject.Init());
        }

        yield return null;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that was never saved, so a fresh install gets hints
    /// off, MPH units and AutoHide disabled.
    /// </summary>
    private void optionInit()
    {
        detail = PlayerPrefs.GetInt("detail");
        shadow = PlayerPrefs.GetInt("shadow");
        hint = PlayerPrefs.GetInt("hint");
        autohide = PlayerPrefs.GetInt("autohide");
        tutorial = PlayerPrefs.GetInt("tutorial");
        unit = PlayerPrefs.GetInt("unit");
        braking = PlayerPrefs.GetInt("braking");


        if (autohide == 0)
        {
            GameObject.Find("ScriptObject").GetComponent<AutoHide>().enabled = false;
        }
        else
        {
            GameObject.Find("ScriptObject").GetComponent<AutoHide>().enabled = true;
        }


        // Four unit labels are looked up by name on each session and must exist and be active.
        if (unit == 0)
        {
            GameObject.Find("unit1").GetComponent<Text>().text = "MPH";
            GameObject.Find("unit2").GetComponent<Text>().text = "MPH";
            GameObject.Find("unit3").GetComponent<Text>().text = "MPH";
            GameObject.Find("unit4").GetComponent<Text>().text = "MPH";
        }
        else
        {
            GameObject.Find("unit1").GetComponent<Text>().text = "KMPH";
            GameObject.Find("unit2").GetComponent<Text>().text = "KMPH";
            GameObject.Find("unit3").GetComponent<Text>().text = "KMPH";
            GameObject.Find("unit4").GetComponent<Text>().text = "KMPH";
        }
    }

    /// <summary>
    /// Parents the sound object to the lead car at zero local offset so its audio moves with the
    /// train; it must run after trainInit has set FirstCar.
    /// </summary>
    void soundInit()
    {
        try
        {
            GameObject.Find("SoundObject").transform.parent = FirstCar.transform;
            GameObject.Find("SoundObject").transform.localPosition = new Vector3(0, 0, 0);
        }
        catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Tier 2 loads downloadable asset 1 and tier 3 loads asset 0; any other tier loads nothing
    /// here.
    /// </summary>
    void assetInit()
    {
        if (getTier() == 2)
        {
            checkAndLoad(1);
        }
        else if (getTier() == 3)
        {
            checkAndLoad(0);
        }
    }

    /// <summary>
    /// Loads from local storage only when the asset manager reports the bundle as downloaded; the
    /// handler is attached before loading starts so it is in place for the result, and
    /// OnLoadComplete detaches it.
    /// </summary>
    void checkAndLoad(int id)
    {
        if (MenuScript.assetManager.checkIfExists(id) == CheckResult.downloaded)
        {
            MenuScript.assetManager.downloadResultEvent += OnLoadComplete;
            StartCoroutine(MenuScript.assetManager.LoadAssetFromLocal(id));
        }
    }

    /// <summary>
    /// Picks the route: level mode takes LevelManagement.path for this tier and scenario; free play
    /// uses routeCount for a forward trip (from below to) and routeCount + 3 for a backward one, so
    /// routeCount 1 runs on spline 1 forward and spline 4 backward. Routes 3 and 6 each disable the
    /// other's spline component.
    /// </summary>
    public void splineInit(int type)
    {
        try
        {
            /*check Game type to identify spline*/
            if (type == 1)
            {
                spline = LevelManagement.path[tier, scenario];
            }
            else if (MenuScript.fromCount < MenuScript.toCount)
            {
                spline = MenuScript.routeCount;
            }
            else
            {
                spline = (MenuScript.routeCount) + 3;
            }

            if (spline == 3)
            {
                route[6].enabled = false;
            }
            else if (spline == 6)
            {
                route[3].enabled = false;
            }
        }
        catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Detaches first so the handler runs once per request; a failed load does nothing more,
    /// leaving the loading menu as it is.
    /// </summary>
    public void OnLoadComplete(DownloadResultData data)
    {
        MenuScript.assetManager.downloadResultEvent -= OnLoadComplete;
        if (data.success)
        {
            StartCoroutine(loadingAssets(data.asset));
        }
    }

    /// <summary>
    /// Instantiates the loaded asset's children one per frame so the loading text can update
    /// between them; with the graphics preference at 1 a child named High Detail is skipped. Then
    /// it clears the text, hides the loading menu, refreshes terrains and turns on the camera's
    /// audio listener.
    /// </summary>
    IEnumerator loadingAssets(GameObject asset)
    {
        loadingText.text = "LOADER IS INITIALIZING..";


        for (int i = 0; i < asset.transform.childCount; i++)
        {
            if (PlayerPrefs.GetInt("graphics") == 1)
            {
                if (asset.transform.GetChild(i).name != "High Detail")
                {
                    loadingText.text = "LOADING " + asset.transform.GetChild(i).gameObject.name.ToUpper() + "...";
                    Instantiate(asset.transform.GetChild(i).gameObject);
                }
            }
            else
            {
               
                loadingText.text = "LOADING " + asset.transform.GetChild(i).gameObject.name.ToUpper() + "...";
                Instantiate(asset.transform.GetChild(i).gameObject);
            }

            yield return null;
        }

        loadingText.text = string.Empty;
        loading.SetActive(false);

        /*updating terrain type*/
        if (Application.loadedLevel == 2 || Application.loadedLevel == 3)
        {
            for (int i = 0; i < Terrain.activeTerrains.Length; i++)
            {
                Terrain.activeTerrains[i].terrainData.RefreshPrototypes();
                Terrain.activeTerrains[i].Flush();
            }
        }

        mainCamera.GetComponent<AudioListener>().enabled = true;
        yield return null;
    }

    /// <summary>
    /// Sums spacing from trainArrangement, whose columns are front, middle and rear. Ids 2, 3, 4, 5
    /// and 7 count two front spacings and one middle plus rear per compartment; ids 8, 9, 11 and 12
    /// count four front spacings and two extra middles; any other id counts four front spacings.
    /// Example: id 2 with 3 compartments gives 7.1*2 + 20.1*3 + 0.1*3 = 74.8; id 8 with 2
    /// compartments gives 9.2*4 + 17.7*4 + 0.2*4 = 108.4.
    /// </summary>
    float getTrainLength()
    {
        /*check Train ID and train length*/

        if (train == 2 || train == 3 || train == 4 || train == 5 || train == 7)
            return trainArrangement[train, 0] * 2 + trainArrangement[train, 1] * (compartments) + trainArrangement[train, 2] * (compartments);
        else if (train == 8 || train == 9 || train == 11 || train == 12)
            return trainArrangement[train, 0] * 4 + trainArrangement[train, 1] * (compartments + 2) + trainArrangement[train, 2] * (compartments + 2);
        else
            return trainArrangement[train, 0] * 4 + trainArrangement[train, 1] * (compartments) + trainArrangement[train, 2] * (compartments);
    }

    /// <summary>
    /// Maps a train id to an asset id: 4 to 7 give 3, 8 to 10 give 2, 11 to 15 give 4, and 1 to 3
    /// or any other id give -1.
    /// </summary>
    int getTrainAssetID(int trainID)
    {
        if (trainID == 1 || trainID == 2 || trainID == 3)
            return -1;
        else if (trainID == 4 || trainID == 5 || trainID == 6 || trainID == 7)
            return 3;
        else if (trainID == 8 || trainID == 9 || trainID == 10)
            return 2;
        else if (trainID == 11 || trainID == 12 || trainID == 13 || trainID == 14 || trainID == 15)
            return 4;
        else
            return -1;
    }

    /// <summary>
    /// Reads car count, stations and train id, instantiates the player's train from the fetched
    /// prefab and gives each car a SplineWalkerDistance on route[spline]. Each car's start is found
    /// by subtracting spacing from the car ahead, and at night the side materials gain a night
    /// texture. Needs spline and timeIndex set first.
    /// </summary>
    void trainInit(int type)
    {
        DoorsOpen.initialized = false;

        /* check game type to identify train type*/
        if (type == 1)
        {
            compartments = LevelManagement.carCount[tier, scenario];
            startingStation = LevelManagement.from[tier, scenario];
            endingStation = LevelManagement.to[tier, scenario];
            // The hop count is taken before any mirroring and is the same in either direction.
            totalStation = Mathf.Abs(startingStation - endingStation);
            train = LevelManagement.train[tier, scenario];
        }
        else
        {
            compartments = MenuScript.carCount;
            startingStation = MenuScript.fromCount;
            endingStation = MenuScript.toCount;
            totalStation = Mathf.Abs(startingStation - endingStation);
            train = MenuScript.trainCount;
        }

        // Backward trips are mirrored onto ascending numbers on the reversed route: start becomes
        // 7 - start and end becomes 7 - end, so from 5 to 2 becomes from 2 to 5.
        if (startingStation > endingStation)
        {
            startingStation = 6 - (startingStation - 1);
            endingStation = 7 - endingStation;
        }

        // The next stop is one past the start; routeInit, Update and forward index the station
        // tables with it.
        stCount = (startingStation) + 1;
        stCamCount = startingStation;

        StationScript.checkPeopleCall = true;

        // InputController keeps its own copy of the id, which Update uses for the front spacing in
        // trainPos.
        InputController.trainNumber = train;
        trainObject = (GameObject)Instantiate(DummyTrainFetch.trains[train].gameObject);
        trainObject.name = "User Train";
        // The lead car's walker provides the mDistance that Update turns into the train position.
        FirstCar = trainObject.transform.FindChild("FirstCar").gameObject;
        FirstCar.name = "FirstCarMain";
        FirstCar.AddComponent<SplineWalkerDistance>();
        FirstCar.GetComponent<SplineWalkerDistance>().Spline = route[spline];
        // Must run after compartments and train are set above.
        trainlength = getTrainLength();


        /* command : check starting station
         * result : if starting station is out side of the track, then adjust the first car
         *          to approporate staring position */
        if (startingStation == 1)
        {
            // From the first station the train is placed so its rear clears a per-route offset:
            // InitialDistance = offset + trainlength, so route 1 with a 74.8-long train starts at
            // 57.7 + 74.8 = 132.5. Routes outside 1 to 6 use an offset of 0.
            float extra = 0;
            switch (spline)
            {
                case 1: extra = 57.7f;
                    break;
                case 2: extra = 57.7f;
                    break;
                case 3: extra = 50.0f;
                    break;
                case 4: extra = 110.5f;
                    break;
                case 5: extra = 110.5f;
                    break;
                case 6: extra = 77.0f;
                    break;
            }
            FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance = extra + trainlength;
            // mDistance is set equal to InitialDistance so the walker starts where it was placed.
            FirstCar.GetComponent<SplineWalkerDistance>().mDistance = FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance;
        }
        else
        {
            // From any other station the lead car starts at that station's stop position.
            FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance = stationPos[spline, startingStation];
            FirstCar.GetComponent<SplineWalkerDistance>().mDistance = stationPos[spline, startingStation];
        }

        /* Command : check train id
         * result : check Time level (night light,night textures)
         */
        if (timeIndex == (int)Timings.night)
        {
            // Lead car night textures: index 0 for ids 1, 13 and 14, 1 for ids 2, 3, 4, 5 and 7, 2
            // for id 6; other ids keep their materials. Each side gets two materials, the Left
            // side's first material plus the night texture.
            if (train == 1 || train == 13 || train == 14)
            {
                Material[] temp = FirstCar.transform.FindChild("Left").renderer.materials;
                FirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[0] };
                FirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[0] };
            }
            else if (train == 2 || train == 3 || train == 4 || train == 5 || train == 7)
            {
                Material[] temp = FirstCar.transform.FindChild("Left").renderer.materials;
                FirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[1] };
                FirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[1] };
            }
            else if (train == 6)
            {
                Material[] temp = FirstCar.transform.FindChild("Left").renderer.materials;
                FirstCar.transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[2] };
                FirstCar.transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[2] };
            }
        }

        /* Command : check train id
         * result : if train id is 2car train, then initialize second car
         */
        if (train == 8 || train == 9 || train == 11 || train == 12)
        {
            // Ids 8, 9, 11 and 12 get a SecondCar one front spacing, half a middle spacing and one
            // rear spacing behind the lead car.
            SecondCar = trainObject.transform.FindChild("SecondCar").gameObject;
            SecondCar.name = "SecondCarMain";
            SecondCar.AddComponent<SplineWalkerDistance>();
            SecondCar.GetComponent<SplineWalkerDistance>().Spline = route[spline];
            SecondCar.GetComponent<SplineWalkerDistance>().InitialDistance = FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance - trainArrangement[train, 0] - ((0.5f) * trainArrangement[train, 1]) - trainArrangement[train, 2];
        }

        /* command : check number of compartments
         * result : create instance of mid car
         */
        for (int i = 0; i < compartments; i++)
        {
            // Earlier passes clone the prefab's MidCar child, and the last pass reuses that child
            // itself; because FindChild looks it up by the name MidCar each pass, it must not be
            // renamed before the last clone is made. One compartment therefore needs no clone.
            if (i == compartments - 1)
            {
                MidCar[i] = trainObject.transform.FindChild("MidCar").gameObject;
            }
            else
            {
                MidCar[i] = (GameObject)Instantiate(trainObject.transform.FindChild("MidCar").gameObject);
                MidCar[i].transform.parent = trainObject.transform;
            }
            MidCar[i].name = "MidCar" + i;
            MidCar[i].AddComponent<SplineWalkerDistance>();
            MidCar[i].GetComponent<SplineWalkerDistance>().Spline = route[spline];

            // Mid car i sits behind its anchor (SecondCar for the two-car ids, the lead car
            // otherwise) by one front spacing, half a middle spacing and i middle-plus-rear
            // spacings. Example id 2 with the anchor at 200: car 0 at 200 - 7.1 - 10.05 = 182.85,
            // car 1 at 182.85 - 20.1 - 0.1 = 162.65.
            if (train == 8 || train == 9 || train == 11 || train == 12)
            {
                MidCar[i].GetComponent<SplineWalkerDistance>().InitialDistance =
                    SecondCar.GetComponent<SplineWalkerDistance>().InitialDistance - trainArrangement[train, 0] - ((i) * trainArrangement[train, 1]) - ((0.5f) * trainArrangement[train, 1]) - ((i) * trainArrangement[train, 2]);
            }
            else
            {
                MidCar[i].GetComponent<SplineWalkerDistance>().InitialDistance =
                    FirstCar.GetComponent<SplineWalkerDistance>().InitialDistance - trainArrangement[train, 0] - ((i) * trainArrangement[train, 1]) - ((0.5f) * trainArrangement[train, 1]) - ((i) * trainArrangement[train, 2]);
            }


            /* Command : check train id
             * result : check Time level (night light,night textures)
             */
            if (timeIndex == (int)Timings.night)
            {
                // Mid car night textures: index 3 for ids 1, 13 and 14, 4 for ids 2, 4 and 7, 5
                // for ids 3, 5 and 6.
                if (train == 1 || train == 13 || train == 14)
                {
                    Material[] temp = MidCar[i].transform.FindChild("Left").renderer.materials;
                    MidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[3] };
                    MidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[3] };
                }
                else if (train == 2 || train == 4 || train == 7)
                {
                    Material[] temp = MidCar[i].transform.FindChild("Left").renderer.materials;
                    MidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[4] };
                    MidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[4] };
                }
                else if (train == 3 || train == 5 || train == 6)
                {
                    Material[] temp = MidCar[i].transform.FindChild("Left").renderer.materials;
                    MidCar[i].transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[5] };
                    MidCar[i].transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[5] };
                }
            }
        }

        /* command : check train id
        * result : rename camera object
        */
        if (train == 2 || train == 3 || train == 4 || train == 5 || train == 7)
        {
            // Ids 2, 3, 4, 5 and 7 have no LastCar, so the final mid car's CamObject takes the
            // name CamPos3Main instead.
            MidCar[compartments - 1].transform.FindChild("CamObject").name = "CamPos3Main";
        }
        else
        {
            /* Command : check train id
             * result : if train id is 2car train, then initialize second last car before last car (first car)
             */
            if (train == 8 || train == 9 || train == 11 || train == 12)
            {
                // SecondLastCar sits one middle and one rear spacing behind the final mid car.
                SecondLastCar = trainObject.transform.FindChild("SecondLastCar").gameObject;
                SecondLastCar.name = "SecondLastCarMain";
                SecondLastCar.AddComponent<SplineWalkerDistance>();
                SecondLastCar.GetComponent<SplineWalkerDistance>().Spline = route[spline];
                SecondLastCar.GetComponent<SplineWalkerDistance>().InitialDistance = MidCar[compartments - 1].GetComponent<SplineWalkerDistance>().InitialDistance - trainArrangement[train, 1] - trainArrangement[train, 2];

            }

            /*command : create instance for last car (first car if 2 car train)*/
            LastCar = trainObject.transform.FindChild("LastCar").gameObject;
            LastCar.name = "LastCarMain";
            // LastCar's CamPos3 child gets the same CamPos3Main name given to the mid-car anchor
            // in the other branch.
            LastCar.transform.FindChild("CamPos3").name = "CamPos3Main";
            LastCar.AddComponent<SplineWalkerDistance>();
            LastCar.GetComponent<SplineWalkerDistance>().Spline = route[spline];

            /* Command : check train id
            * result : assign appoproate position for last car
            */
            if (train == 8 || train == 9 || train == 11 || train == 12)
            {
                // Two-car ids place LastCar behind SecondLastCar, the others behind the final mid
                // car, in both cases by half a middle spacing plus one front and one rear spacing.
                LastCar.GetComponent<SplineWalkerDistance>().InitialDistance = SecondLastCar.GetComponent<SplineWalkerDistance>().InitialDistance - (0.5f * trainArrangement[train, 1]) - trainArrangement[train, 0] - trainArrangement[train, 2];
            }
            else
            {
                LastCar.GetComponent<SplineWalkerDistance>().InitialDistance = MidCar[compartments - 1].GetComponent<SplineWalkerDistance>().InitialDistance - trainArrangement[train, 0] - ((0.5f) * trainArrangement[train, 1]) - trainArrangement[train, 2];
            }

            /* Command : check train id
             * result : check Time level (night light,night textures)
             */
            if (timeIndex == (int)Timings.night)
            {
                // Last car night textures: index 0 for ids 1, 13 and 14, index 2 for other ids
                // reaching here except 8 to 12, which keep their materials.
                if (train == 1 || train == 13 || train == 14)
                {
                    Material[] temp = LastCar.transform.FindChild("Left").renderer.materials;
                    LastCar.transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[0] };
                    LastCar.transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[0] };
                }
                else if (train != 8 && train != 9 && train != 10 && train != 11 && train != 12)
                {
                    Material[] temp = LastCar.transform.FindChild("Left").renderer.materials;
                    LastCar.transform.FindChild("Left").renderer.materials = new Material[2] { temp[0], nightTextures[2] };
                    LastCar.transform.FindChild("Right").renderer.materials = new Material[2] { temp[0], nightTextures[2] };
                }
            }
        }
    }

    /// <summary>
    /// Collects the player's doors from everything tagged trainDoor: for ids 3, 5 and 6 a door
    /// counts when its great-grandparent is the train, for other ids when its grandparent is.
    /// Matches are retagged MainTrainDoor, which sets them apart from doors still carrying the old
    /// tag, then handed as arrays to a new DoorsOpen component and to
    /// HumanMovement.possibleTargets.
    /// </summary>
    void doorInit()
    {
        // FindGameObjectsWithTag returns active objects only, so the doors must be active when
        // this runs.
        temptrainDoor = GameObject.FindGameObjectsWithTag("trainDoor");

        for (int i = 0; i < temptrainDoor.Length; i++)
        {
            if (train == 3 || train == 5 || train == 6)
            {
                // Each tagged door must be nested at least this deep, or the parent chain hits a
                // null and throws.
                if (temptrainDoor[i].transform.parent.transform.parent.transform.parent.gameObject ==
                   trainObject)
                    trainDoor.Add(temptrainDoor[i]);
            }
            else
            {
                if (temptrainDoor[i].transform.parent.transform.parent.gameObject ==
                    trainObject)
                    trainDoor.Add(temptrainDoor[i]);
            }

        }

        // totalDoors keeps the count after the list is cleared below.
        totalDoors = trainDoor.Count;

        for (int i = 0; i < totalDoors; i++)
        {
            trainDoor[i].tag = "MainTrainDoor";
        }

        trainObject.AddComponent<DoorsOpen>();
        trainObject.GetComponent<DoorsOpen>().door = trainDoor.ToArray();
        HumanMovement.possibleTargets = trainDoor.ToArray();

        // The list is static, so it is emptied for the next session; DoorsOpen and HumanMovement
        // hold arrays made by ToArray and keep their doors.
        trainDoor.Clear();

    }

    /// <summary>
    /// Puts the stopper on the route at the next stop, stationPos[spline, stCount]; needs trainInit
    /// to have set stCount.
    /// </summary>
    void routeInit(int type)
    {
        try
        {
            /*route initialization*/
            stopper.GetComponent<SplineWalkerDistance>().Spline = route[spline];
            stopper.GetComponent<SplineWalkerDistance>().InitialDistance = stationPos[spline, stCount];
            stopper.GetComponent<SplineWalkerDistance>().mDistance = stationPos[spline, stCount];
        }
        catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Chooses sky and effects: clear uses the sunny sky, overcast the mountain sky, fog adds
    /// render fog at density 0.005 and the camera's Fog child, rain and storm turn on their object
    /// and its audio and set SignalMechanism.rainDomeFlag. Any other value keeps the current
    /// skybox.
    /// </summary>
    void weatherInit(int type)
    {
        try
        {
            /*weather Initialization*/
            if (type == 1)
            {
                weatherIndex = LevelManagement.weather[tier, scenario];
            }
            else
            {
                weatherIndex = MenuScript.weatherCount;
            }

            if (weatherIndex == (int)Weather.clear)
            {
                RenderSettings.skybox = sunnySkybox;
            }
            else if (weatherIndex == (int)Weather.overcast)
            {
                RenderSettings.skybox = overMountainSkybox;
            }
            else if (weatherIndex == (int)Weather.fog)
            {
                RenderSettings.skybox = sunnySkybox;
                RenderSettings.fog = true;
                RenderSettings.fogDensity = 0.005f;
                mainCamera.transform.FindChild("Fog").gameObject.SetActive(true);
            }
            else if (weatherIndex == (int)Weather.rain)
            {
                RenderSettings.skybox = overMountainSkybox;
                Rain.SetActive(true);
                Rain.GetComponent<AudioSource>().Play();
                SignalMechanism.rainDomeFlag = true;

            }
            else if (weatherIndex == (int)Weather.storm)
            {
                RenderSettings.skybox = overMountainSkybox;
                Storm.SetActive(true);
                Storm.GetComponent<AudioSource>().Play();
                SignalMechanism.rainDomeFlag = true;
            }
        }
        catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }
    /// <summary>
    /// Level mode returns LevelManagement.tier + 1, so tiers count from 1 there; free play returns
    /// routeCount. assetInit uses this to choose the download.
    /// </summary>
    public static int getTier()
    {
        /*retriving tier level based on type of game played*/


        if (MenuScript.gameType == 1)
        {
            return LevelManagement.tier + 1;
        }
        else
        {
            return MenuScript.routeCount;
        }
    }

    /// <summary>
    /// Sets the sun per time of day (45, 90, 135 or 180 degrees about x, intensity 0.5, 0.45, 0.55
    /// or 0.4), then bad weather overrides it, then night overrides both. Example: a storm at
    /// evening ends with trees at 70 grey and intensity 0.3; at night the intensity ends at 0
    /// whatever the weather, and the sun angle is left as it was.
    /// </summary>
    void timeInit(int type)
    {
        try
        {
            /*time based initialization*/
            if (type == 1)
                timeIndex = LevelManagement.time[tier, scenario];
            else
                timeIndex = MenuScript.timeCount;

            if (timeIndex == (int)Timings.morning)
            {
                dirLight.transform.eulerAngles = new Vector3(45, 0, 0);
                dirLight.intensity = 0.5f;
            }
            else if (timeIndex == (int)Timings.noon)
            {
                dirLight.transform.eulerAngles = new Vector3(90, 0, 0);
                dirLight.intensity = 0.45f;
            }
            else if (timeIndex == (int)Timings.afternoon)
            {
                dirLight.transform.eulerAngles = new Vector3(135, 0, 0);
                dirLight.intensity = 0.55f;
            }
            else if (timeIndex == (int)Timings.evening)
            {
                for (int i = 0; i < tree.Length; i++)
                {
                    tree[i].color = new Color32(200, 200, 200, 255);
                }
                dirLight.transform.eulerAngles = new Vector3(180, 0, 0);
                dirLight.intensity = 0.4f;
            }

            if (weatherIndex == (int)Weather.overcast || weatherIndex == (int)Weather.rain || weatherIndex == (int)Weather.storm)
            {
                for (int i = 0; i < tree.Length; i++)
                {
                    tree[i].color = new Color32(70, 70, 70, 255);
                }
                dirLight.intensity = 0.3f;
            }

            if (timeIndex == (int)Timings.night)
            {

                for (int i = 0; i < nightTextures.Length; i++)
                {
                    nightTextures[i].SetColor("_TintColor", new Color32(100, 100, 100, 255));
                }

                for (int i = 0; i < tree.Length; i++)
                {
                    tree[i].color = new Color32(25, 25, 25, 255);
                }

                NightLight.SetActive(true);

                RenderSettings.ambientLight = new Color32(25, 25, 25, 255);
                RenderSettings.skybox = moonShineSkybox;
                dirLight.intensity = 0f;

                // Fog colour is set to near black only when night and fog come together.
                if (weatherIndex == (int)Weather.fog)
                {
                    RenderSettings.fogColor = new Color32(15, 15, 15, 255);
                }
            }
        }
        catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Runs once per contact with a route end: stopTrain latches it until Update clears it when the
    /// train is back inside the limits. Above speed 20 it plays the crash sound and queues message
    /// 14, which shows the crash and ends with endGame(3); a slower contact only plays the small
    /// crash.
    /// </summary>
    void stopTrainProcedure()
    {
        if (!stopTrain)
        {
            if (InputController.appliedSpeed > 20)
            {
                SoundManager.crash.Play();
                MainController.messageQueue(14);

            }
            else
            {
                SoundManager.crashSmall.Play();
            }
             stopTrain = true;
        }
    }

    /// <summary>
    /// Each frame shows the next queued message and the countdown time, and while isRunning runs,
    /// in order: stopper pulse, route-end guard, position and distances, distance blink and colour,
    /// signal approach, limit readout, camera reposition, signal passing, reverse lever, and
    /// arrival detection.
    /// </summary>
    void Update()	//called at each frame
    {
        try
      {
          // StartCoroutine runs hudMessage up to its first yield at once, and it sets
          // messageDisplayed before then, so only one message starts even when several are queued.
          if (queue.Count > 0 && !messageDisplayed)
          {
              StartCoroutine(hudMessage(queue[0]));
              queue.RemoveAt(0);
              queue.TrimExcess();
          }

          //time disp
          if (timeSpinFlag)
          {
              // Concatenating with an empty string turns the float timeLeft into text.
              InputController.timeText.text = string.Empty + SignalMechanism.timeLeft;
              InputController.timeText2.text = string.Empty + SignalMechanism.timeLeft;
          }

          //train control functinos
          if (isRunning)
          {
              //stopper blinking routine
              stopperBlink();

              //monitors train course to stop2 train in case of no signals in advance
              if (spline == 1 || spline == 2)
              {
                  // && binds tighter than ||, so this reads: the rear (front minus trainlength) is
                  // below the start limit with mDir[2] at -1, or the front is past the far limit
                  // with mDir[2] at 1. Example: a front at 120 with trainlength 74.8 gives a rear
                  // of 45.2, below 57.63.
                  if ((SignalMechanism.trainPos - trainlength) < 57.63f && SplineWalkerDistance.mDir[2] == -1 || SignalMechanism.trainPos > 11890.3f && SplineWalkerDistance.mDir[2] == 1)	
                  {
                      stopTrainProcedure();
                  }
                  else
                  {
                      stopTrain = false;
                  }
              }
              else if (spline == 4 || spline == 5)
              {
                  // Same test with this route's own end limits.
                  if ((SignalMechanism.trainPos - trainlength) < 110.6f && SplineWalkerDistance.mDir[2] == -1 || SignalMechanism.trainPos > 11934f && SplineWalkerDistance.mDir[2] == 1)	
                  {
                      stopTrainProcedure();
                  }
                  else
                  {
                      stopTrain = false;
                  }
              }
              else if (spline == 3)
              {
                  if ((SignalMechanism.trainPos - trainlength) < 48 && SplineWalkerDistance.mDir[2] == -1 || SignalMechanism.trainPos > 12785f && SplineWalkerDistance.mDir[2] == 1)	
                  {
                      stopTrainProcedure();
                  }
                  else
                  {
                      stopTrain = false;
                  }
              }
              else if (spline == 6)
              {
                  if ((SignalMechanism.trainPos - trainlength) < 77.3f && SplineWalkerDistance.mDir[2] == -1 || SignalMechanism.trainPos > 12814f && SplineWalkerDistance.mDir[2] == 1)	
                  {
                      stopTrainProcedure();
                  }
                  else
                  {
                      stopTrain = false;
                  }
              }

              // Front of the train: the lead car's walked distance plus the front spacing for this
              // train id.
              SignalMechanism.trainPos = trainArrangement[InputController.trainNumber, 0] + FirstCar.GetComponent<SplineWalkerDistance>().mDistance;
              limitDistance = limitPos[spline, stCount] - SignalMechanism.trainPos;
              stationDistance = Mathf.Abs(stationPos[spline, stCount] - SignalMechanism.trainPos);
              InputController.distanceText.text = string.Empty + (int)(stationDistance);
              InputController.distanceText2.text = string.Empty + (int)(stationDistance);

              //Distance label blink
              if (stationDistance < 300 && stationDistance > 15)
              {
                  // The blink coroutine starts on entering the 15 to 300 band only if the flag was
                  // cleared before; leaving the band clears the flag, which ends the blink chain.
                  if (!blinkFlag)
                  {
                      blinkFlag = true;
                      StartCoroutine(blink(InputController.distanceLabelPack));
                  }
              }
              else
              {
                  if (blinkFlag)
                  {
                      blinkFlag = false;
                  }

              }

              //distance disp label color
              if (stationDistance < 15)
              {
                  // Swaps yellow (255,207,0) and green (134,255,0) only when the label holds the
                  // other of these two, so any other colour set elsewhere is left alone.
                  if (InputController.distanceText2.color == new Color32(255, 207, 000, 255))
                  {
                      InputController.distanceText2.color = new Color32(134, 255, 000, 255);
                  }
              }
              else
              {
                  if (InputController.distanceText2.color == new Color32(134, 255, 000, 255))
                  {
                      InputController.distanceText2.color = new Color32(255, 207, 000, 255);
                  }
              }

              // Distance from the front to HUD signal hudCounter; the counter advances when this
              // drops below 1.
              signalDistance = SignalMechanism.hudSig[SignalMechanism.hudCounter] - SignalMechanism.trainPos;
              limitChangeDistance = SignalMechanism.speedDistance[spline, SignalMechanism.speedCounter] - SignalMechanism.trainPos;

              if (signalDistance < 350)
              {
                  // Within 350 units of a signal other than hudCounterInit[startingStation],
                  // signals 4, 7, 10 and 13 queue the next-stop message once and set
                  // SignalMechanism's missedFlag and statPenFlag.
                  if (SignalMechanism.hudCounter != SignalMechanism.hudCounterInit[startingStation])
                  {
                      if (SignalMechanism.hudCounter == 4 || SignalMechanism.hudCounter == 7 || SignalMechanism.hudCounter == 10 || SignalMechanism.hudCounter == 13)
                      {
                          if (signalFlag)
                          {
                              MainController.messageQueue(4);
                              signalFlag = false;
                              SignalMechanism.missedFlag = true;
                              SignalMechanism.statPenFlag = true;
                          }
                      }
                  }

                  // The signal panel and distance show in level mode, or in free play with
                  // roamCount 0; its texture is copied from the matching signal's second material.
                  if (MenuScript.gameType == 1 || (MenuScript.gameType == 2 && MenuScript.roamCount == 0))
                  {
                      signalDisplay(1);
                      signalDisp.renderer.materials[1].mainTexture = SignalMechanism.hudSignal[SignalMechanism.hudCounter].transform.renderer.materials[1].mainTexture;
                      InputController.signalText.text = string.Empty + (int)(signalDistance);
                      InputController.signalText2.text = string.Empty + (int)(signalDistance);
                  }
              }

              // The limit text shows over the last 200 units before a change while speedCounter is
              // below 19, and hides once the distance is under 1.
              if (limitChangeDistance < 200 && SignalMechanism.speedCounter < 19)
              {
                  InputController.limitDistanceText.gameObject.SetActive(true);
                  InputController.limitDistanceText.text = string.Empty + (int)(limitChangeDistance);
                  InputController.limitDistanceText2.text = string.Empty + (int)(limitChangeDistance);
              }
              if (limitChangeDistance < 1)
              {
                  InputController.limitDistanceText.gameObject.SetActive(false);
              }

              // In camera 4 the view is repositioned once per signal, after the front is more than
              // 300 past signal origHUDcounter; cam5flag is set again when the next signal is
              // passed.
              if (InputController.camCount == 4)
              {
                  if ((SignalMechanism.trainPos - SignalMechanism.hudSig[InputController.origHUDcounter]) > 300 && cam5flag)
                  {
                      InputController.camRepos();
                      cam5flag = false;
                  }
              }

              //signal reached update
              if (signalDistance < 1)
              {
                  // Passing a signal hides the panel and steps hudCounter, which stops at 15.
                  signalDisplay(0);

                  if (SignalMechanism.hudCounter < 15)
                  {
                      SignalMechanism.hudCounter++;
                  }

                  signalFlag = true;
                  cam5flag = true;
              }

              // The reverse lever works only below speed 0.1 and is dimmed to alpha 100 while
              // moving; the paired flags make each change happen once per crossing.
              if (InputController.appliedSpeed < 0.1f)
              {
                  if (revCheck1)
                  {
                      InputController.reverse.collider.enabled = true;
                      InputController.reverse.transform.FindChild("Fr").renderer.material.color = new Color32(255, 255, 255, 255);
                      InputController.reverse.transform.FindChild("Re").renderer.material.color = new Color32(255, 255, 255, 255);
                      revCheck1 = false;
                      revCheck2 = true;
                  }
              }
              else
              {
                  if (revCheck2)
                  {
                      InputController.reverse.collider.enabled = false;
                      InputController.reverse.transform.FindChild("Fr").renderer.material.color = new Color32(255, 255, 255, 100);
                      InputController.reverse.transform.FindChild("Re").renderer.material.color = new Color32(255, 255, 255, 100);
                      revCheck2 = false;
                      revCheck1 = true;
                  }
              }

              // Free play with roamCount 1 uses forwardFR, which skips an overrun station instead
              // of queuing level failed.
              if (MenuScript.gameType == 2 && MenuScript.roamCount == 1)
              {
                  forwardFR();
              }
              else
              {
                  forward();
              }
          }
      }
      catch (System.Exception e)
      {
          PluginManager.handleException(e.StackTrace.ToString());
      }
    }
 
    /// <summary>
    /// Hides g for 0.4 s and shows it for 0.5 s, then starts a fresh copy of itself, repeating
    /// every 0.9 s while blinkFlag is true; once it is false the next copy ends at once, leaving g
    /// active.
    /// </summary>
    public IEnumerator blink(GameObject g)
    {
        if (blinkFlag)
        {
            g.SetActive(false);
            yield return new WaitForSeconds(0.4f);
            g.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            StartCoroutine(blink(g));
        }
        else
        {
            yield return null;
        }

    }

    /// <summary>
    /// Blinks g count times with the same 0.4 s off and 0.5 s on, so count 3 takes 2.7 s; zero or a
    /// negative count does nothing.
    /// </summary>
    public IEnumerator blink(GameObject g, int count)
    {
        if (count > 0)
        {
            count--;
            g.SetActive(false);
            yield return new WaitForSeconds(0.4f);
            g.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            StartCoroutine(blink(g, count));
        }
        else
        {
            yield return null;
        }

    }
    /// <summary>
    /// Filters by the hint option: with hints off, or in free play with roamCount 1, only 5
    /// (station report), 12 (level failed) and 14 (crash) are queued; otherwise every id is queued.
    /// </summary>
    public static void messageQueue(int q)
    {
        if (hint == 0)
        {
            if (q == 5 || q == 12 || q == 14)
            {
                queue.Add(q);
            }
        }
        else
        {
            if ((MenuScript.gameType == 2 && MenuScript.roamCount == 1))
            {
                if (q == 5 || q == 12 || q == 14)
                {
                    queue.Add(q);
                }
            }
            else
            {
                queue.Add(q);
            }
        }
    }

    /// <summary>
    /// Arrival check for normal runs, active only while initFlag is set: within 15 units of the
    /// stop and slower than 0.01 the train is held, both scores are computed, and stCount moves to
    /// the next stop with the stopper following, or the run is marked final when stCount equals
    /// endingStation. Nearing the overrun limit queues level failed.
    /// </summary>
    void forward()
    {
        try
      {
          if (initFlag)
          {
              if (stationDistance > 0 && stationDistance <= 15 && InputController.appliedSpeed < 0.01f)
              {
                  InputController.appliedSpeed = 0;
                  InputController.inputFlag = false;
                  stCamCount++;

                  // Scores are computed before stCount advances, so they are stored at the index
                  // of the station just reached.
                  accuracyCheck();
                  timeliCheck();

                  if (stCount < endingStation)
                  {
                      stCount++;
                      stopper.GetComponent<SplineWalkerDistance>().mDistance = stationPos[spline, stCount];
                  }
                  else if (stCount == endingStation)
                  {
                      finalStation = true;
                      // Clearing initFlag means the final stop is handled only once.
                      initFlag = false;
                  }
                  StartCoroutine(stopRoutine());
              }

              if (limitDistance < 100)
              {
                  MainController.messageQueue(12);
              }
          }
      }
      catch (System.Exception e)
      {
          PluginManager.handleException(e.StackTrace.ToString());
      }
    }

    /// <summary>
    /// Free-play arrival check: the run goes on to station 6 whatever endingStation is, and coming
    /// within 100 of a station's limit skips that station by advancing stCount and stCamCount and
    /// moving the stopper, except at station 6.
    /// </summary>
    void forwardFR()
    {
        try
      {
          if (initFlag)
          {
              if (stationDistance > 0 && stationDistance <= 15 && InputController.appliedSpeed < 0.01f)
              {
                  InputController.appliedSpeed = 0;
                  InputController.inputFlag = false;
                  stCamCount++;

                  accuracyCheck();
                  timeliCheck();

                  if (stCount < 6)
                  {
                      stCount++;
                      stopper.GetComponent<SplineWalkerDistance>().mDistance = stationPos[spline, stCount];
                  }
                  else if (stCount == 6)
                  {
                      finalStation = true;
                      initFlag = false;
                  }
                  StartCoroutine(stopRoutine());
              }

              if (limitDistance < 100)
              {
                  if (stCount != 6)
                  {
                      stCount++;
                      stCamCount++;
                      stopper.GetComponent<SplineWalkerDistance>().mDistance = stationPos[spline, stCount];
                  }
              }
          }
      }
      catch (System.Exception e)
      {
          PluginManager.handleException(e.StackTrace.ToString());
      }
    }

    /// <summary>
    /// Pulses the stopper's inner alpha: each frame it changes by 500 times the frame time cast to
    /// a byte, about 8 at 60 fps, rising until it reaches 150 and falling until it reaches 50. The
    /// colour is applied before the step, so the shown alpha lags one frame.
    /// </summary>
    void stopperBlink()
    {
        stopper.transform.FindChild("Inner").gameObject.renderer.material.color = new Color32(0, 0, 0, alpha);

        if (alphaFlag)
        {
            alpha += (byte)(500 * Time.deltaTime);
        }
        else
        {
            alpha -= (byte)(500 * Time.deltaTime);
        }

        if (alpha >= 150)
        {
            alphaFlag = false;
        }

        if (alpha <= 50)
        {
            alphaFlag = true;
        }
    }

    /// <summary>
    /// Stores 100 minus the whole-number stop distance; callers reach here only within 15 units, so
    /// the value lies from 85 to 100. Example: 3.7 gives 97 and score 1, 7 gives 93 and score 2,
    /// 12.4 gives 88 and score 3.
    /// </summary>
    void accuracyCheck()
    {
        //accuracy check
        accuracy[stCount] = 100 - (int)(stationDistance);

        if ((accuracy[stCount]) >= 95)
        {
            accuracyScore = 1;
        }
        else if ((accuracy[stCount]) >= 90)
        {
            accuracyScore = 2;
        }
        else if ((accuracy[stCount]) >= 85)
        {
            accuracyScore = 3;
        }
    }

    /// <summary>
    /// Rates timing with val, the remaining time minus 10: above 20 is score 1, 11 to 20 is 2, 1 to
    /// 10 is 3, 0 to -10 is 4, and lower is 5. Early stores 100 - val and late stores 100 + val,
    /// clamped at 0 only in the outer bands. Example: timeLeft 25.5 gives val 15, timeliness 85,
    /// score 2; timeLeft 3 gives val -7, timeliness 93, score 4.
    /// </summary>
    void timeliCheck()
    {
        //timeliness check
        int val = (int)(SignalMechanism.timeLeft - 10);

        if (val > 20)
        {
            timeliness[stCount] = 100 - val;

            if (timeliness[stCount] < 0)
            {
                timeliness[stCount] = 0;
            }

            timelinessScore = 1;
        }
        else if (val > 10)
        {
            timeliness[stCount] = 100 - val;
            timelinessScore = 2;
        }
        else if (val > 0)
        {
            timeliness[stCount] = 100 - val;
            timelinessScore = 3;
        }
        else if (val >= -10)
        {
            timeliness[stCount] = 100 + val;
            timelinessScore = 4;
        }
        else if (val >= -20)
        {
            timeliness[stCount] = 100 + val;
            timelinessScore = 5;
        }
        else
        {
            timeliness[stCount] = 100 + val;
            if (timeliness[stCount] < 0)
            {
                timeliness[stCount] = 0;
            }

            timelinessScore = 5;
        }
    }

    //coroutine for train stop
    IEnumerator stopRoutine()
    {
        // Handles a stop: input halts, the camera switches to view 7 if the angleisOn7 preference
        // is 1 or view 6 otherwise, message 5 reports arrival and scores, and the menus hide. At
        // the final station it waits 7 s, clears the texts and ends the game as a success.
        InputController.isRunning = false;
        stopped = true;                     //train is stopped

        // The earlier camera view is restored after the doors close.
        int prevCam = InputController.camCount;

        if (PlayerPrefs.GetInt("angleisOn7") == 1)
        {
            InputController.camCount = 7;
        }
        else
        {
            InputController.camCount = 6;
        }
        InputController.camRepos();

        messageQueue(5);

        InputController.GameMenu.SetActive(false);
        InputController.TextMenu.SetActive(false);

        if (finalStation)
        {
            InputController.timeText.gameObject.SetActive(false);
            InputController.doorB.gameObject.SetActive(false);
            yield return new WaitForSeconds(7);
            messageText.text = string.Empty;
            messageText2.text = string.Empty;

            endGame(1);

            yield return null;
        }

        // The door button shows; the routine waits while doorState is -1, keeps loadPeople true
        // for at least 8 s, then waits while doorState is 1 before bringing the menus back.
        InputController.doorB.gameObject.SetActive(true);

        while (trainObject.GetComponent<DoorsOpen>().doorState == -1)
            yield return null;

        loadPeople = true;
        yield return new WaitForSeconds(8);

        while (trainObject.GetComponent<DoorsOpen>().doorState == 1)
            yield return null;

        loadPeople = false;
        InputController.doorB.gameObject.SetActive(false);
        InputController.GameMenu.SetActive(true);
        InputController.TextMenu.SetActive(true);

        if (MenuScript.gameType == 2 && MenuScript.roamCount == 1)
        {
            signalDisplay(0);
        }

        yield return new WaitForSeconds(1);
        InputController.camCount = prevCam;
        InputController.camRepos();
        InputController.isRunning = true;

        // If the signal for the next leg has not cleared, remaining time above 5 runs TimeSpin;
        // otherwise the signal turns green at once, signalCounter advances and initTime is reset
        // to now.
        if (SignalMechanism.signalCounter < stCount)
        {
            if (SignalMechanism.timeLeft > 5)
            {
                StartCoroutine(TimeSpin());
                timeSpinFlag = true;
            }
            else
            {
                loadPeople = false;
                SignalMechanism.signal[SignalMechanism.signalCounter].transform.renderer.materials[1].mainTexture = SignalMechanism.green;
                SignalMechanism.signalCounter++;
                SignalMechanism.initTime = Time.time;
                stationDistance = Mathf.Abs(stationPos[spline, stCount] - SignalMechanism.trainPos);
            }
        }

        yield return null;
    }

    IEnumerator TimeSpin()
    {
        // Moves the time label, then counts timeLeft down by 2 every 0.1 s, about 20 per second:
        // 37 takes 19 steps, roughly 1.9 s, and ends at -1 before being set to 0. After a 1 s
        // pause the label returns, the waiting signal turns green, signalCounter advances,
        // stationDistance is refreshed and input resumes.
        Vector3 oldTimePos = InputController.timeText.transform.localPosition;
        InputController.timeText.rectTransform.anchoredPosition = new Vector3(0, 1326, 0);

        while (SignalMechanism.timeLeft > 0)
        {
            SignalMechanism.timeLeft -= 2f;
            yield return new WaitForSeconds(0.1f);
        }

        SignalMechanism.timeLeft = 0;
        yield return new WaitForSeconds(1);

        InputController.timeText.transform.localPosition = oldTimePos;
        timeSpinFlag = false;

        SignalMechanism.signal[SignalMechanism.signalCounter].transform.renderer.materials[1].mainTexture = SignalMechanism.green;
        SignalMechanism.signalCounter++;
        stationDistance = Mathf.Abs(stationPos[spline, stCount] - SignalMechanism.trainPos);
        loadPeople = false;
        InputController.isRunning = true;
        SignalMechanism.initTime = Time.time;
    }
    //coroutine for hud messages
    public static IEnumerator hudMessage(int a)
    {
        // Shows one message on both texts with the panel at y 470 by default, keeping
        // messageDisplayed true for the whole display so Update waits. Most texts go through
        // SelectLanguage.messageTranslate and only messageText2 is coloured; afterwards the panel
        // and texts reset, and ids 12 and 14 end the game as failures.
        InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 470, 0);
        messageDisplayed = true;

        switch (a)
        {
            //warning yellow signal ahead
            case 1:
                {
                    messageText.text = "CAUTION AHEAD";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(255, 207, 000, 255);
                    yield return new WaitForSeconds(3);
                    break;
                }
            //warning missed red signal
            case 2:
                {
                    messageText.text = "BROKE SIGNAL";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(208, 016, 003, 255);
                    SoundManager.NotifSound[0].Play();
                    yield return new WaitForSeconds(3);
                    break;
                }
            //good going, after change speed limit
            case 3:
                {
                    messageText.text = "GOOD GOING";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(003, 240, 072, 255);
                    SoundManager.NotifSound[1].Play();
                    yield return new WaitForSeconds(3);
                    break;
                }
            //next station warning
            case 4:
                {
                    // Names the station at stCount, the next stop.
                    messageText.text = "NEXT STOP: " + MenuScript.stationName[spline, stCount];
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(050, 083, 159, 255);
                    yield return new WaitForSeconds(3);
                    break;
                }
            //check train status at each station
            case 5:
                {
                    // The station report moves the panel to y 0 and shows three 2 s lines,
                    // arrival, accuracy and timing, plus a 10 s completion line at the final
                    // station.
                    InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                    messageText2.color = new Color32(022, 128, 143, 255);

                    // forward advances stCount before this runs except at the final stop, so the
                    // station just reached is stCount there and stCount - 1 otherwise.
                    if (finalStation)
                    {
                        messageText.text = "REACHED " + MenuScript.stationName[spline, stCount];
                        messageText.text = SelectLanguage.messageTranslate("REACHED") + " " + MenuScript.stationName[spline, stCount];
                        messageText2.text = messageText.text;
                    }
                    else
                    {
                        messageText.text = "REACHED " + MenuScript.stationName[spline, stCount - 1];
                        messageText.text = SelectLanguage.messageTranslate("REACHED") + " " + MenuScript.stationName[spline, stCount - 1];
                        messageText2.text = messageText.text;
                    }
                    yield return new WaitForSeconds(2);

                    messageText2.color = new Color32(022, 128, 143, 255);

                    // The scores hold whatever the latest stop computed; a score outside these
                    // values leaves the arrival text on screen.
                    if (accuracyScore == 1)
                    {
                        messageText.text = "EXCELLENT ACCURACY";
                        messageText2.text = messageText.text;
                    }
                    else if (accuracyScore == 2)
                    {
                        messageText.text = "GOOD ACCURACY";
                        messageText2.text = messageText.text;
                    }
                    else if (accuracyScore == 3)
                    {
                        messageText.text = SelectLanguage.messageTranslate("AVERAGE ACCURACY");
                        messageText2.text = messageText.text;
                    }

                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    yield return new WaitForSeconds(2);

                    messageText2.color = new Color32(022, 128, 143, 255);

                    // Scores 2 and 4 both read GOOD TIMING; 4 covers arrivals up to 10 behind.
                    if (timelinessScore == 1)
                    {
                        messageText.text = "EARLY ARRIVAL";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                    }
                    else if (timelinessScore == 2)
                    {
                        messageText.text = "GOOD TIMING";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                    }
                    else if (timelinessScore == 3)
                    {
                        messageText.text = "PERFECT TIMING";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                    }
                    else if (timelinessScore == 4)
                    {
                        messageText.text = "GOOD TIMING";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                    }
                    else if (timelinessScore == 5)
                    {
                        messageText.text = "LATE ARRIVAL";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                    }

                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    yield return new WaitForSeconds(2);

                    if (finalStation)
                    {
                        messageText.text = "SCENARIO COMPLETED";
                        messageText.text = SelectLanguage.messageTranslate(messageText.text);
                        messageText2.text = messageText.text;
                        yield return new WaitForSeconds(10);
                    }

                    break;
                }
            //high speed section warning
            case 6:
                {
                    messageText.text = "HIGH SPEED ZONE BEGINS";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(003, 240, 072, 255);
                    yield return new WaitForSeconds(2);
                    break;
                }
            //high speed section warning 2
            case 7:
                {
                    messageText.text = "HIGH SPEED ZONE ENDS";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(208, 016, 003, 255);
                    yield return new WaitForSeconds(2);
                    break;
                }
            //red signal skip
            case 8:
                {
                    messageText.text = "STATION MISSED";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(073, 073, 073, 255);
                    yield return new WaitForSeconds(1);
                    messageText.text = string.Empty;
                    messageText2.text = string.Empty;
                    yield return new WaitForSeconds(0.5f);
                    // missedFlag is set only after the message has finished showing.
                    SignalMechanism.missedFlag = true;
                    break;
                }
            //wait for green light
            case 9:
                {
                    messageText.text = "WAIT FOR GREEN LIGHT";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(000, 152, 1, 255);
                    yield return new WaitForSeconds(2);
                    break;
                }
            //over speeding
            case 10:
                {
                    // Shows the warning twice with a 0.5 s gap, 2.5 s in all.
                    messageText.text = "OVERSPEEDING";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(202, 093, 022, 255);
                    yield return new WaitForSeconds(1);
                    messageText.text = string.Empty;
                    messageText2.text = string.Empty;
                    yield return new WaitForSeconds(0.5f);
                    messageText.text = "OVERSPEEDING";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    yield return new WaitForSeconds(1);
                    messageText.text = string.Empty;
                    messageText2.text = string.Empty;
                    break;
                }
            // Countdown from 5 to 1, one second each, not translated.
            case 11:
                {
                    InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 470, 0);

                    messageText.text = "5";
                    messageText2.text = "5";
                    yield return new WaitForSeconds(1);

                    messageText.text = "4";
                    messageText2.text = "4";
                    yield return new WaitForSeconds(1);

                    messageText.text = "3";
                    messageText2.text = "3";
                    yield return new WaitForSeconds(1);

                    messageText.text = "2";
                    messageText2.text = "2";
                    yield return new WaitForSeconds(1);

                    messageText.text = "1";
                    messageText2.text = "1";
                    yield return new WaitForSeconds(1);
                    break;
                }
            // Hides the game menus; after the 3 s message the code after the switch calls
            // endGame(2).
            case 12:
                {
                    InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 470, 0);

                    InputController.GameMenu.SetActive(false);
                    InputController.TextMenu.SetActive(false);
                    messageText.text = "LEVEL FAILED";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(208, 016, 003, 255);
                    yield return new WaitForSeconds(3);
                    break;
                }
            case 13:
                {
                    messageText.text = "EMERGENCY BRAKE APPLIED";

                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(208, 016, 003, 255);
                    yield return new WaitForSeconds(2);
                    break;
                }
            // Crash report then level failed, 2 s each, followed by endGame(3).
            case 14:
                {
                    InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                    InputController.GameMenu.SetActive(false);
                    InputController.TextMenu.SetActive(false);
                    messageText.text = "CRASHED INTO BUFFER";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;

                    yield return new WaitForSeconds(2);
                    messageText.text = "LEVEL FAILED";
                    messageText.text = SelectLanguage.messageTranslate(messageText.text);
                    messageText2.text = messageText.text;
                    messageText2.color = new Color32(208, 016, 003, 255);
                    yield return new WaitForSeconds(2);
                    break;
                }
        }

        // The reset runs for every id, and messageDisplayed is cleared before endGame, so Update
        // may start another queued message.
        InputController.MessageMenu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 470, 0);
        messageText.text = string.Empty;
        messageText2.text = string.Empty;
        messageDisplayed = false;

        if (a == 12)
        {
            messageText.text = string.Empty;
            messageText2.text = string.Empty;
            endGame(2);
        }

        if (a == 14)
        {
            messageText.text = string.Empty;
            messageText2.text = string.Empty;
            endGame(3);
        }

        yield return null;
    }

    /// <summary>
    /// Shows the loading menu and sets menuEntry to 1, then for state 1 records success, for 2
    /// (level failed) or 3 (crash) records failure, and loads MainMenu; any other state loads
    /// nothing.
    /// </summary>
    public static void endGame(int state)
    {
        loading.SetActive(true);
        MenuScript.menuEntry = 1;

        if (state == 1)
        {
            successState = 1;
            Application.LoadLevel("MainMenu");
        }

        if (state == 2)
        {
            successState = 0;
            Application.LoadLevel("MainMenu");
        }

        if (state == 3)
        {
            successState = 0;
            Application.LoadLevel("MainMenu");
        }
    }

    //0-> don't display, 1-> display
    public static void signalDisplay(int a)
    {
        // Any value other than 0 shows the panel.
        if (a == 0)
        {
            InputController.signalText.gameObject.SetActive(false);
            signalDisp.SetActive(false);
        }
        else
        {
            InputController.signalText.gameObject.SetActive(true);
            signalDisp.SetActive(true);
        }
    }
}
