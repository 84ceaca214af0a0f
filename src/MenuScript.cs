/*
 * Runs the menu scene of a train game. Start finds each UI object by name, restores saved choices
 * from PlayerPrefs, loads downloaded train bundles into a preview container and opens the screen
 * chosen by the static menuEntry. Screens are numbered 0-10, and menuStateCheck is the one switch
 * between them: it activates a single MenuState panel and runs that screen's setup, and Update
 * swipes, backButton, nextButton and the home buttons all route through it. Lock checks compare
 * items against tierUnlocked and per-item prefs, then send locked items to the store and missing
 * bundles to the download menu, which loads scene 0 once downloading ends. Purchase and download
 * results arrive through event handlers that unsubscribe themselves, and the results screen
 * animates scores and XP in coroutines before saving level and unlock progress; handlers rely on
 * fields that Start fills, so Start must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class MenuScript : MonoBehaviour {

	/// <summary>
	/// The three rating prompts are found in Start while still active and then hidden. enjoyPop
	/// opens on the tenth normal entry, and its yes and no handlers pass on to ratePop or
	/// suggestPop.
	/// </summary>
	public static GameObject enjoyPop;
	public static GameObject ratePop;
	public static GameObject suggestPop;

	/// <summary>
	/// Created only while AdScript.adscriptInit is still set and ads are on, and kept across scene
	/// loads with DontDestroyOnLoad. Later entries reuse this static to hide the banner and to show
	/// interstitials.
	/// </summary>
	public static AdScript adObject;
	/// <summary>
	/// assetInitialized is an instance field that starts false, so each Start of this scene
	/// instantiates assetManagerObject and stores the new AssetsManager in this static.
	/// </summary>
	public static AssetsManager assetManager;
	public GameObject assetManagerObject;
	bool assetInitialized = false;

	GameObject sampleButton;
	/// <summary>
	/// Scenario grid buttons cloned from sampleButton by ArrangeButtons. Only indices below
	/// maxScenarios[LevelManagement.tier] are filled, and destroyButtons destroys exactly that
	/// range.
	/// </summary>
	private Button[] scenarioB = new Button[50];
	/// <summary>
	/// Set by allAssetLoaded one second after the last bundle check. Until then homeScreenFunc
	/// ignores every home button.
	/// </summary>
	private bool assetLoadedFlag = false;
	/// <summary>
	/// Swipe gate. Update sets it on press and clears it on release or as soon as one swipe fires,
	/// so one drag moves at most one tier or page. menuStateCheck also clears it, so the tap that
	/// opened a state is not read as a drag.
	/// </summary>
	private bool inputFlag = true;

	GameObject trainContainer;
	/// <summary>
	/// Static, so the list lives across scene loads. importOnlineAssets unloads every bundle still
	/// listed and clears the list before loading again.
	/// </summary>
	public static System.Collections.Generic.List<AssetBundle> assetBundles_loaded = new System.Collections.Generic.List<AssetBundle> ();
	/// <summary>
	/// Used as a pending-load counter, not for its values. checkAndLoad adds one entry before
	/// starting a local load, OnLoadComplete removes one, and importOnlineAssets waits for an empty
	/// list before checking the next bundle.
	/// </summary>
	public static System.Collections.Generic.List<int> loadedAsset = new System.Collections.Generic.List<int> ();
	/// <summary>
	/// Suffix for the names of instantiated MenuTrain copies. It is static, so the numbers keep
	/// counting up across reloads of this scene.
	/// </summary>
	public static int trainContainerCount = 0;
	Ray r;
	RaycastHit hitinfo;
	Camera mainCam;
	
	Text nextLabel;

	GameObject resolution0;
	GameObject resolution1;
	GameObject resolution2;
	GameObject resolution3;
	private Button[] homeScreenButton = new Button[4];
	/// <summary>
	/// Scale change per second in the shrink and grow animations. At 30 fps (deltaTime about 0.033)
	/// each frame moves the scale by about 0.167.
	/// </summary>
	float scaleFactor = 5;
	/// <summary>
	/// One panel per menu state 0-10, indexed by menuState; menuStateCheck leaves exactly one of
	/// them active.
	/// </summary>
	GameObject[] MenuState = new GameObject[11];

	/// <summary>
	/// Horizontal drag in world units since the press, measured at depth 1 through mainCam. Update
	/// fires a swipe once it goes past -2 or 2.
	/// </summary>
	float diff = 0;
	Vector2 initPos;
	Vector3 point1;
	Vector3 point2;
	Vector3 point0;
	/// <summary>
	/// Scenario count per tier, indexed by the 0-based LevelManagement.tier. It sizes the grid, the
	/// destroy loop and the search for the first playable scenario.
	/// </summary>
	int[] maxScenarios = new int[4] {
		15, 
		15,
		15, 
		15
	};
	/// <summary>
	/// Entry mode read by Start. 0 opens home and counts toward the rating prompt, 1 opens state 7,
	/// and 2 returns to specialPreviousState. State 0's setup resets it to 0, and state 2's setup
	/// resets it after using the value 1.
	/// </summary>
	public static int menuEntry = 0;
	/// <summary>
	/// menuState is the active screen. previousState is the return target of the store (state 5)
	/// and also marks a return from the penalty screen (8). specialPreviousState is static, so the
	/// download menu's return target and menuEntry 2 survive a scene reload.
	/// </summary>
	int menuState = 0;
	int previousState = 0;
	static int specialPreviousState = 0;
	/// <summary>
	/// Set to 1 on entering state 2 and to 2 on entering state 4. It picks the leaderboardIDs
	/// column, the meter shown after a run, and where nextButton goes from state 7.
	/// </summary>
	public static int gameType = 0;
	bool alphaFlag = true;
	
	/// <summary>
	/// Slots 1-3 are filled in Start. topBarSwitch and unlockTier show slot i only while i is at
	/// most tierUnlocked.
	/// </summary>
	public static GameObject[] tierUnImage = new GameObject[4];
	Text tbLevelValue;
	Text tbLevelLabel;
	Text bottomBarText;
	public static int previous = 0;
	/// <summary>
	/// 1-based tier shown on the scenario grid, kept equal to LevelManagement.tier + 1. Swipes keep
	/// it within 1..3.
	/// </summary>
	int tierCount = 1;
	/// <summary>
	/// Indexed by tierCount - 1 in MS2lockCheck.
	/// </summary>
	string[] routeNameWide = new string[4]{
		"AUGSBURG      ⇌       MUNICH", 
		"COLOGNE      ⇌       FRANKFURT", 
		"PARIS      ⇌       MILAN", 
		"MADRID      ⇌       PARIS"
		};
	GameObject topBarMain;
	GameObject bottomBarMain;
	GameObject LevelProgress;
	GameObject storeButtons;
	/// <summary>
	/// Preview models looked up by the name "Train n". Slots 1-3 come from the Resources train;
	/// 4-7, 8-10 and 11-14 are filled as bundles 3, 2 and 4 finish loading. Slots not loaded yet
	/// stay null, and selectTrain skips them.
	/// </summary>
	private GameObject[] trains = new GameObject[15];
	Button back;
	Button next;
	GameObject ms0bottomBar;

	/// <summary>
	/// scaling is true while panelScaling runs and makes scenarioSelected ignore taps. swiping is
	/// true while scenarioScaling runs and makes tierSwitch do nothing. Both are static, so Start
	/// resets them.
	/// </summary>
	static bool scaling = false;
	static bool swiping = false;
	GameObject ms1LockMenu;
	GameObject ms1SoonMenu;

	GameObject careerBar;
	GameObject scenarioButtons;
	GameObject ms2Scrollbar;
	GameObject trainPanel;
	GameObject weatherPanel;
	GameObject timePanel;
	GameObject stationPanel;

	/// <summary>
	/// True while the shown tier is above tierUnlocked. nextButton in state 2 then opens the store
	/// instead of a route.
	/// </summary>
	bool CareerLockFlag = true;
	int previousScenario;
	int previousTier;
	/// <summary>
	/// Blink alpha stepped by alphaOscillate: 0, 10, ... 150, then back down to 0, so it never
	/// leaves the byte range.
	/// </summary>
	byte alpha;
	Image CtrainImage;
	Image CweatherImage;
	
	GameObject panelLocked;
	GameObject panelUnlocked;
	GameObject downloadMenu;
	GameObject lockMenu;
	Text tierName;
	Text tierValue;
	Text CfromValue;
	Text CtoValue;
	Text CstationValue;
	Text CtimeValue;
	Text CxpValue;
	Text CscenarioValue;
	Text panelLockedValue;

	Image freeRoamLight;
	/// <summary>
	/// Strip of train buttons. Each page is 550 units wide, so page p sits at x = 800 - 550*(p -
	/// 1).
	/// </summary>
	GameObject trainButtonParent;
	GameObject previewButton;
	
	Text carValue;
	Text MS3TierValue;
	Text previewText;
	public static int carCount;
	public static int roamCount = 0;
	float origX;
	/// <summary>
	/// True while QRtrainSwitch slides the strip; swipes in state 3 are ignored until the slide
	/// ends.
	/// </summary>
	bool QRflag = false;
	/// <summary>
	/// Only slots 2-4 are looked up, and unlockTier toggles slots 2 and 3.
	/// </summary>
	public static GameObject[] QRrouteLock = new GameObject[5];
	/// <summary>
	/// Highest unlocked tier, copied from the "tierUnlocked" pref by unlockTier. Most lock checks
	/// compare against this copy rather than the pref.
	/// </summary>
	public static int tierUnlocked;
	public static int QRtrainsUnlocked;
	Image weatherImage;
	Button trainP;
	Button trainN;

	/// <summary>
	/// Quick-selection values, each mirrored to a "...QR" pref by its check method. They are
	/// static, so the static SendEmail(string) can report them. The buttons keep weather and time
	/// within 1..5 and from/to within 1..totalStations.
	/// </summary>
	public static int weatherCount;
	public static int timeCount;
	public static int fromCount;
	public static int toCount;
	public static int trainPage;
	public static int trainCount;
	public static int routeCount;
	public static int totalStations = 6;

	bool MS3lockFlag = true;
	bool MS4lockFlag = true;
	Text tierTitle;
	Text weatherValue;
	Text timeValue;
	Text fromValue;
	Text toValue;
	Text routeValue;
	Text stopValue;
	Text stopLabel;
	/// <summary>
	/// Filled in Start. stationName is indexed [route, station]; row 0 is blank and columns 1..6
	/// match totalStations.
	/// </summary>
	public static string[] weatherName; 
	public static string[] timeNumber;
	public static string[] timeName;
	public static string[,] stationName;

	/// <summary>
	/// Indexed by routeCount in routeInit. Index 0 is blank, so routes are numbered from 1.
	/// </summary>
	string[] routeName = new string[]{
		string.Empty, 
		"AUGSBURG ⇌ MUNICH", 
		"FRANKFURT ⇌ COLOGNE", 
		"PARIS ⇌ MILAN", 
		"LYON ⇌ MADRID"
		};
	/// <summary>
	/// menuSel marks the chosen item; menuUnsel and menuUnselGrey reset the other items.
	/// </summary>
	Color32 menuSel = new Color32(56, 85, 107, 255);
	Color32 menuUnsel = new Color32(255, 255, 255, 255);
	Color32 menuUnselGrey = new Color32(111, 111, 111, 255);
	Button[] route = new Button[4];
	
	public Sprite[] storeBanner = new Sprite[4];
	Image storeImage;
	Button[] storeTab = new Button[2];
	Button[] storeRoute = new Button[4];
	Button[] storeTrain = new Button[15];
 
	Text storeTierLabel;
	Text storeTrainLabel;
	Text purchaseLabel;
	GameObject routePageBase;
	GameObject[] storePage = new GameObject[2];
	GameObject[] routePage = new GameObject[4];
	/// <summary>
	/// Static so the static OnPurchased can hide it when ads are turned off.
	/// </summary>
	static Button removead;
	/// <summary>
	/// The store item that nextButton in state 5 tries to buy: a tier 1-3 set by storeRouteFunc, or
	/// an extra train 11-14 set by buyAddlTrain.
	/// </summary>
	public static int selButton;
	GameObject storeBar;
	

	/// <summary>
	/// Options sub-page 0-6, or an action code 7-16 passed to switchOption. While it is nonzero,
	/// backButton returns to the options root instead of leaving options.
	/// </summary>
	int optionState = 0;
	Button[] optionButton = new Button[16];
	GameObject[] optionMenu = new GameObject[7];
	private Button optionUI1;
	private Button optionUI4;
	private Button signinB;
	private Button clearB;
	/// <summary>
	/// The row is AdScript.platform and the column is gameType: 1 for the XP total, 2 for completed
	/// simulations. Column 0 is blank.
	/// </summary>
	string[,] leaderboardIDs = new string[2, 3]{{string.Empty, "CareerXP", "SimCompleted"}, {string.Empty, "GOOGLE_PLAY_LEADERBOARD_CAREER_XP", "GOOGLE_PLAY_LEADERBOARD_SIM_COMPLETED"}};
	private Button leaderboardB;
	private Button achievementB;
	Button[] hint;
	Button[] autohide;
	Button[] tutorial;
	Button[] unit;
	Button[] braking;
	Button[] playService;
	Button[] graphics;
	public static Toggle[] angle = new Toggle[8];
	Slider engine;
	Slider master;

	Text engineV;
	Text masterV;

	/// <summary>
	/// The first call of OnAngleChange or OnSliderChange loads saved values into the controls, and
	/// later calls save the controls. Start clears both flags before making that first call.
	/// </summary>
	private bool angleFlag = false;
	private bool sliderFlag = false;
	public static Text playServiceValue;
	
	/// <summary>
	/// Set for each queued download and cleared by OnIndividualDownloadComplete;
	/// assetQueuedDownload polls it every frame.
	/// </summary>
	public static bool downloading = false;

	/// <summary>
	/// True while the results animate. leaderboardFunc and penaltyBoxFunc do nothing until it
	/// clears.
	/// </summary>
	public static bool debriefing = false;
	int level;
	int difference;
	int overflow;
	int previousTotal;
	int careerLevel;
	int scenarioScore;
	int finishScore;
	int timeliScore;
	int accuracyScore;
	int penaltyScore;
	int totalScore;

	private GameObject RouteLineT1;
	private GameObject RouteLineT2;
	private GameObject RouteLineT3;
	private GameObject finishBox;
	private GameObject timeliBox;
	private GameObject stoppingBox;
	private GameObject penaltyBox;
	private GameObject totalBox;
	private GameObject routeLine;
	private GameObject xpMeter;
	private GameObject playMeter;
	private GameObject circleOld;
	private GameObject circleNew;
	private GameObject playCircle;
	private GameObject[] stationCyl = new GameObject[20];

	/// <summary>
	/// XP needed to pass each career level, indexed by level. Index 0 is 0, levels 1-10 need 400,
	/// each next ten levels need 100 more, and from level 61 on every level needs 1000.
	/// </summary>
	private int[] MaxXPperLevel = new int[]
	{
		0,
		400, 400, 400, 400, 400, 400, 400, 400, 400, 400,
		500, 500, 500, 500, 500, 500, 500, 500, 500, 500,
		600, 600, 600, 600, 600, 600, 600, 600, 600, 600,
		700, 700, 700, 700, 700, 700, 700, 700, 700, 700,
		800, 800, 800, 800, 800, 800, 800, 800, 800, 800,
		900, 900, 900, 900, 900, 900, 900, 900, 900, 900,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000,
		1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000
	};

	private Text xpMeterLevValue;
	private Text playMeterValue;
	private Text RtoValue;
	private Text RfromValue;
	private Text scenarioValue;
	private Text timelinessValue;
	private Text accuracyValue;
	private Text penaltyValue;
	private Text finishValue;
	private Text tXPValue;
	private Text speedValue;
	private Text stationValue;
	private Text signalValue;
	private Text emBrakeValue;
	private Text speedTotal;
	private Text stationTotal;
	private Text signalTotal;
	private Text emBrakeTotal;
	private Image LtrainImage;
	private Image LweatherImage;
	private Text LfromValue;
	private Text LtoValue;
	private Text LstationValue;
	private Text LtimeValue;
	/// <summary>
	/// Sprites indexed by weather id and by train id, the same ids the scenario tables and the
	/// quick selections use.
	/// </summary>
	public Sprite[] weather;
	public Sprite[] train;
	private Text assetMessage;
	public static GameObject downloadingM;
	public static GameObject standbyM;
	public static GameObject deleteAssets;
	/// <summary>
	/// Asset ids that the next download menu must tick and lock; ms10lockCheck uses them and then
	/// clears the list.
	/// </summary>
	System.Collections.Generic.List<int> compulsoryAsset = new System.Collections.Generic.List<int> ();
	/// <summary>
	/// Asset ids 0-4 that are not downloaded yet, rebuilt in ascending order by checkAssetStatus.
	/// Toggle i stands for unavailableAssets[i].
	/// </summary>
	public static System.Collections.Generic.List<int> unavailableAssets = new System.Collections.Generic.List<int> ();
	public static Toggle[] assetToggle = new Toggle[5];
	public static Text[] assetToggleLabel = new Text[5];
	/// <summary>
	/// Label for each asset id, reached through unavailableAssets.
	/// </summary>
	public static string[] assetText = new string[]{
		"Route 3 Environment", 
		"Route 2 Environment", 
		"Tier 3 Trains", 
		"Tier 2 Trains", 
		"Additional Train Package 1"
	};
	/// <summary>
	/// Handle of the running scenarioBlink, so a new selection can stop the old blink.
	/// </summary>
	Coroutine blinker;
	/// <summary>
	/// Progress state of assetQueuedDownload: the toggle index, the count of downloads started, and
	/// the number of ticked toggles counted by nextButton.
	/// </summary>
	int iterator = 0;
	int currentAsset = 0;
	int selectedAssets;

	// Use this for initialization
	IEnumerator Start () {
		// All setup runs in one try. The first scene object that Find cannot locate throws, which
		// skips the rest of the setup and only reports the stack trace through
		// PluginManager.handleException. Start is a coroutine only so it can yield once at the
		// end.
		try{
		SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode ();
		// Caps the menu at 30 fps and keeps the screen from sleeping.
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Language setup runs before the label checks below, which translate text through
		// SelectLanguage.messageTranslate.
		GameObject.Find ("ScriptObject").GetComponent<SelectLanguage> ().Init ();
			if (!assetInitialized) {
				assetManager = ((GameObject)Instantiate (assetManagerObject)).GetComponent<AssetsManager> ();
				assetInitialized = true;
			}
		
		// Compares the stored bundle code with AdScript.bundleCode. A stored 3 against a current 4
		// deletes local data for ids 0 and 1, whose assetText labels are the two route
		// environments, and then stores 4. A first run only stores the code, and if the check
		// throws the current code is stored as well.
		if (PlayerPrefs.HasKey ("BundleCode")) {
			try{
				if (AdScript.bundleCode > PlayerPrefs.GetInt ("BundleCode")) {
					//Delete old data,Download afresh
					assetManager.deleteLocalData (0);
					assetManager.deleteLocalData (1);
					PlayerPrefs.SetInt ("BundleCode", AdScript.bundleCode);
				}
				
			}catch(System.Exception e){
				PluginManager.handleException(e.StackTrace.ToString());
				PlayerPrefs.SetInt ("BundleCode", AdScript.bundleCode);
			}
		} else {
			PlayerPrefs.SetInt ("BundleCode", AdScript.bundleCode);
		}
		purchaseLabel = GameObject.Find ("purchaseLabel").GetComponent<Text> ();
		trainContainer = GameObject.Find ("TrainContainer");
		// StartCoroutine runs importOnlineAssets immediately, up to its first yield.
		// trainContainer must therefore be found beforehand, and bundle loading may begin before
		// the rest of this setup.
		StartCoroutine (importOnlineAssets ());
		mainCam = GameObject.Find ("Main Camera").GetComponent<Camera> ();
				// GameObject.Find returns only active objects, so each popup is found first and
				// deactivated afterwards. Later code reaches the popups through these statics.
				enjoyPop = GameObject.Find ("EnjoyPop");
				enjoyPop.SetActive (false);
				suggestPop = GameObject.Find ("SuggestPop");
				suggestPop.SetActive (false);
				ratePop = GameObject.Find ("RatePop");
				ratePop.SetActive (false);
		topBarMain = GameObject.Find ("topBarMain");
		bottomBarMain = GameObject.Find ("bottomBarMain");

		for (int i = 1; i < tierUnImage.Length; i++) {
			tierUnImage [i] = GameObject.Find ("maintb" + i);
		}
		LevelProgress = GameObject.Find ("LevelProgress");
		tbLevelValue = GameObject.Find ("tbLevelValue").GetComponent<Text> ();
		tbLevelLabel = GameObject.Find ("tbLevelLabel").GetComponent<Text> ();
		back = GameObject.Find ("Back").GetComponent<Button>();
		next = GameObject.Find ("Next").GetComponent<Button>();
		nextLabel = GameObject.Find ("NextLabel").GetComponent<Text>();
		bottomBarText = GameObject.Find ("bottomBarText").GetComponent<Text> ();
		storeButtons = GameObject.Find ("storeButtons");
		// Rebuilt with eleven slots, one per state 0-10, each found by the name "MenuState" plus
		// its index.
		MenuState = new GameObject[11];
				for (int j = 0; j < MenuState.Length; j++) {
					MenuState [j] = GameObject.Find ("MenuState" + j);
				}

		for(int i=0; i<homeScreenButton.Length;i++)
		{
			homeScreenButton[i] = GameObject.Find("button"+i).GetComponent<Button>();
		}
		
		ms0bottomBar = GameObject.Find ("ms0bottomBar");

		// Static flags survive a scene reload, so they are cleared here in case an animation was
		// cut off.
		scaling = false;
		swiping = false;
		careerBar = GameObject.Find ("careerBar");
		sampleButton = GameObject.Find ("sampleScenario");
		stationPanel = GameObject.Find ("stationPanel");
		trainPanel = GameObject.Find ("trainPanel");
		weatherPanel = GameObject.Find ("weatherPanel");
		timePanel = GameObject.Find ("timePanel");
		panelLocked = GameObject.Find ("panelLocked");
		panelUnlocked = GameObject.Find ("panelUnlocked");
		scenarioButtons = GameObject.Find ("ScenarioButtons");
		downloadMenu = GameObject.Find ("downloadMenu");
		lockMenu = GameObject.Find ("lockMenu");
		ms2Scrollbar = GameObject.Find ("ms2Scrollbar");
		tierName = GameObject.Find ("tierName").GetComponent<Text> ();
		tierValue = GameObject.Find ("tierValue").GetComponent<Text> ();
		panelLockedValue = GameObject.Find ("panelLockedValue").GetComponent<Text> ();
		CstationValue = GameObject.Find ("CstationValue").GetComponent<Text> ();
		CtimeValue = GameObject.Find ("CtimeValue").GetComponent<Text> ();
		CxpValue = GameObject.Find ("CxpValue").GetComponent<Text> ();
		CscenarioValue = GameObject.Find ("CscenarioValue").GetComponent<Text> ();
		CtoValue = GameObject.Find ("CtoValue").GetComponent<Text> ();
		CfromValue = GameObject.Find ("CfromValue").GetComponent<Text> ();
		CtrainImage = GameObject.Find ("CtrainImage").GetComponent<Image> ();
		CweatherImage = GameObject.Find ("CweatherImage").GetComponent<Image> ();
		previewButton = GameObject.Find ("previewButton");
		
		// Restores the selected train and its page, then places the button strip on that page. A
		// saved train 9 gives page 3, so x = 800 - 550*2 = -300.
		trainCount = PlayerPrefs.GetInt ("trainQR");
		trainPage = getTrainPage ();
		MS3TierValue = GameObject.Find ("trainTierValue").GetComponent<Text> ();
		trainButtonParent = GameObject.Find ("trainButtonParent");
		trainButtonParent.GetComponent<RectTransform> ().localPosition = new Vector3((800-550*(trainPage-1)), -52, 0);
		QRflag = false;
		previewText = GameObject.Find ("previewText").GetComponent<Text> ();
		
		carValue = GameObject.Find ("carValue").GetComponent<Text> ();
		// carCheck and frCheck set their labels and write the values straight back to prefs.
		carCount = PlayerPrefs.GetInt ("carQR");
		carCheck (carCount);
		freeRoamLight = GameObject.Find ("freeRoamLight").GetComponent<Image> ();
		roamCount = PlayerPrefs.GetInt ("roamCount");
		frCheck (roamCount);
		for (int i = 2; i < QRrouteLock.Length; i++) {
			QRrouteLock [i] = GameObject.Find ("QRrouteLock" + i);
		}

		tierTitle = GameObject.Find ("tierTitle").GetComponent<Text> ();
		// The weather buttons step only between 1 and 5, so entry 0 is never reached through them.
		weatherName = new string[6] {
			"Blood Rain",
			"CLEAR",
			"OVERCAST",
			"FOG",
			"RAIN",
			"THUNDERSTORM"
		};
		timeNumber = new string[6] {
			string.Empty,
			"09:00",
			"12:00",
			"15:00",
			"18:00",
			"21:00"
		};
		timeName = new string[6] {
			string.Empty,
			"MORNING",
			"NOON",
			"AFTERNOON",
			"EVENING",
			"NIGHT"
		};
		
		// Each row is one route. Rows 4-6 list rows 1-3 in reverse, and column 0 is the same in
		// every filled row. A trip's stop count is |to - from| on one row.
		stationName = new string[7, 7] {
			{
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty
			},
			{
				"Dockyard",
				"Munich",
				"Gröbenzell",
				"Olching",
				"Mammendorf",
				"Merring",
				"Augsburg"
			},
			{
				"Dockyard",
				"Cologne",
				"Troisdorf",
				"Montabaur",
				"Limburg Süd",
				"Breckenheim",
				"Frankfurt"
			},
			{
				"Dockyard",
				"Milano Centrale",
				"Turin",
				"Modane",
				"Chambéry",
				"Lyon St Exupéry",
				"Paris-Gare de Lyon"
			},
			{
				"Dockyard",
				"Augsburg",
				"Merring",
				"Mammendorf",
				"Olching",
				"Gröbenzell",
				"Munich"
			},
			{
				"Dockyard",
				"Frankfurt",
				"Breckenheim",
				"Limburg Süd",
				"Montabaur",
				"Troisdorf",
				"Cologne"
			},
			{
				"Dockyard",
				"Paris-Gare de Lyon",
				"Lyon St Exupéry",
				"Chambéry",
				"Modane",
				"Turin",
				"Milano Centrale"
			}
		};
		
		for(int i=1; i<route.Length;i++)
		{
			route[i] = GameObject.Find("tier"+i).GetComponent<Button>();
		}
		
		weatherImage = GameObject.Find ("weatherImage").GetComponent<Image> ();
		weatherValue = GameObject.Find ("weatherValue").GetComponent<Text> ();
		// Each restored quick selection is shown at once. fromCheck and toCheck use whatever
		// routeCount currently holds; on a first run that is 0, a blank row, until state 4 calls
		// routeInit.
		weatherCount = PlayerPrefs.GetInt ("weatherQR");
		weatherCheck (weatherCount);
		timeValue = GameObject.Find ("timeValue").GetComponent<Text> ();
		timeCount = PlayerPrefs.GetInt ("timeQR");
		timeCheck (timeCount);
		stopLabel = GameObject.Find ("stopLabel").GetComponent<Text> ();
		stopValue = GameObject.Find ("stopValue").GetComponent<Text> ();
		fromValue = GameObject.Find ("fromValue").GetComponent<Text> ();
		fromCount = PlayerPrefs.GetInt ("fromQR");
		fromCheck (fromCount);
		toValue = GameObject.Find ("toValue").GetComponent<Text> ();
		toCount = PlayerPrefs.GetInt ("toQR");
		toCheck (toCount);
		trainN = GameObject.Find ("trainN").GetComponent<Button>();
		trainP = GameObject.Find ("trainP").GetComponent<Button>();
		
		routePageBase = GameObject.Find ("routePageBase");

		
		storeBar = GameObject.Find ("storeBar");
		storeTierLabel = GameObject.Find ("storeTierLabel").GetComponent<Text> ();
		storeTrainLabel = GameObject.Find ("storeTrainLabel").GetComponent<Text> ();
		// Looks up store tabs 0-1 with their pages, route buttons and pages 1-3, and train buttons
		// 11-14; the lower slots stay null.
		for (int i = 0; i < storeTab.Length; i++) {
			storeTab [i] = GameObject.Find ("storeType" + i).GetComponent<Button> ();
			storePage [i] = GameObject.Find ("storePage" + i);
		}
		for(int i=1; i<storeRoute.Length; i++)
		{
			storeRoute[i]= GameObject.Find("storeRoute"+i).GetComponent<Button>();
			routePage[i]= GameObject.Find("routePage"+i);
		}
		for(int i=11; i<storeTrain.Length; i++)
		{
			storeTrain[i]= GameObject.Find("storeTrain"+i).GetComponent<Button>();
		}

		// Hides the route detail page until storeRouteFunc shows it again.
		closeButton();
		removead = GameObject.Find ("RemoveAd").GetComponent<Button> ();
		// With ads off, the remove-ad button is hidden from the start.
		if (PlayerPrefs.GetInt ("showAd") == 0) {
				removead.gameObject.SetActive (false);
			}
	
		hint = new Button[2];
		autohide = new Button[2];
		tutorial = new Button[2];
		unit = new Button[2];
		braking = new Button[2];
		graphics = new Button[2];
		playService = new Button[2];
		// Index 13 is not looked up, so optionButton[13] stays null; index 0 is never used.
		for (int i = 1; i < optionButton.Length; i++) {
			if (i != 13) {//13 has been skipped as it belongs to log in, which has been requested to be removed by Google Inc.
				optionButton [i] = GameObject.Find ("optionButton" + i).GetComponent<Button> ();
			}
		}
		
		for (int i = 0; i < optionMenu.Length; i++) {
			optionMenu [i] = GameObject.Find ("optionMenu" + i);
		}
		   
		// Each two-way option has a button 0 and a button 1; buttonClickDown highlights the one
		// that matches the saved pref.
		for(int i = 0; i< 2; i++)
		{
			hint[i] = GameObject.Find("hint"+i).GetComponent<Button>();
			autohide[i] = GameObject.Find("autohide"+i).GetComponent<Button>();
			tutorial[i] = GameObject.Find("tutorial"+i).GetComponent<Button>();
			unit[i] = GameObject.Find("unit"+i).GetComponent<Button>();
			braking[i] = GameObject.Find("braking"+i).GetComponent<Button>();
			graphics[i] = GameObject.Find("graphics"+i).GetComponent<Button>();
			playService[i] = GameObject.Find("playService"+i).GetComponent<Button>();
		}

		for(int i = 0; i<angle.Length; i++)
		{
			angle[i] = GameObject.Find("angle"+i).GetComponent<Toggle>();
		}

		engine = GameObject.Find ("engine").GetComponent<Slider> ();
		master = GameObject.Find ("master").GetComponent<Slider> ();
		engineV = GameObject.Find ("engineValue").GetComponent<Text>();
		masterV = GameObject.Find ("masterValue").GetComponent<Text> ();
		playServiceValue = GameObject.Find ("playServiceValue").GetComponent<Text> ();
		// Both flags are cleared so the next two calls take their load branch and fill the
		// controls from prefs, rather than saving the controls' defaults over the prefs.
		angleFlag = false;
		sliderFlag = false;
		OnSliderChange ();
		OnAngleChange ();
		optionButtonInit ();
		switchOption (0);

		//Debriefing Initial load 

		RouteLineT1 = GameObject.Find ("RouteLineT1");
		RouteLineT2 = GameObject.Find ("RouteLineT2");
		RouteLineT3 = GameObject.Find ("RouteLineT3");

		circleNew = GameObject.Find ("CircleBar - New");
		circleOld = GameObject.Find ("CircleBar - Old");
		routeLine = GameObject.Find ("RouteLine");
		playCircle = GameObject.Find ("playCicle");
		xpMeter = GameObject.Find ("xpMeter");
		playMeter = GameObject.Find ("playMeter");

		finishBox = GameObject.Find ("Finish Bonus");
		penaltyBox = GameObject.Find ("Penalties");
		stoppingBox = GameObject.Find ("StoppingAccuracy");
		totalBox = GameObject.Find ("TotalXP");
		timeliBox = GameObject.Find ("Timeliness");
		
		// Only station markers 1-11 are looked up.
		for (int i =1;i<12;i++) {
			stationCyl[i] = GameObject.Find ("StationCyl"+i);
		}
		scenarioValue = GameObject.Find ("scenarioValue").GetComponent<Text>();
		timelinessValue = GameObject.Find ("timelinessValue").GetComponent<Text>();
		finishValue = GameObject.Find ("finishValue").GetComponent<Text>();
		accuracyValue = GameObject.Find ("accuracyValue").GetComponent<Text>();
		penaltyValue = GameObject.Find ("penaltiesValue").GetComponent<Text>();
		tXPValue = GameObject.Find ("tXPValue").GetComponent<Text>();
		playMeterValue = GameObject.Find ("playMeterValue").GetComponent<Text> ();
		xpMeterLevValue = GameObject.Find ("xpMeterLevValue").GetComponent<Text>();
		
		speedTotal = GameObject.Find ("speedTotal").GetComponent<Text> ();
		speedValue = GameObject.Find ("speedValue").GetComponent<Text> ();
		signalTotal = GameObject.Find ("signalTotal").GetComponent<Text> ();
		signalValue = GameObject.Find ("signalValue").GetComponent<Text> ();
		stationTotal = GameObject.Find ("stationTotal").GetComponent<Text> ();
		stationValue = GameObject.Find ("stationValue").GetComponent<Text> ();
		emBrakeTotal = GameObject.Find ("emBrakeTotal").GetComponent<Text> ();
		emBrakeValue = GameObject.Find ("emBrakeValue").GetComponent<Text> ();
			
		LtimeValue = GameObject.Find ("LtimeValue").GetComponent<Text>();
		LstationValue = GameObject.Find ("LstationValue").GetComponent<Text>();
		LtoValue = GameObject.Find ("LtoValue").GetComponent<Text>();
		LfromValue = GameObject.Find ("LfromValue").GetComponent<Text>();
		LtrainImage = GameObject.Find ("LtrainImage").GetComponent<Image>();
		LweatherImage = GameObject.Find ("LweatherImage").GetComponent<Image>();
		
		assetMessage = GameObject.Find ("assetMessage").GetComponent<Text>();
		downloadingM = GameObject.Find ("downloadingM");
		standbyM = GameObject.Find ("standbyM");
		deleteAssets = GameObject.Find ("DeleteAssets");

		// Five toggles, one per possible asset id 0-4.
		for (int i = 0; i<5 ; i++) {
			assetToggle [i] = GameObject.Find ("assetToggle" + i).GetComponent<Toggle> ();
			assetToggleLabel [i] = GameObject.Find ("assetToggleLabel" + i).GetComponent<Text> ();
		}
		// Applies the saved train's highlight and model, then syncs the unlock state before the
		// first screen is drawn.
		selectTrain(trainCount);
		unlockTier ();
		// popCount counts normal entries. The enjoy prompt opens only when the count is exactly
		// 10, so it appears once.
		if (menuEntry == 0) {
				int p = PlayerPrefs.GetInt("popCount");
				p = p+1;
				PlayerPrefs.SetInt("popCount",p);
				if(p==10){
					enjoyPop.SetActive(true);
				}
			menuStateCheck (0);
		} else if (menuEntry == 1) {
			menuStateCheck (7);
		} else if (menuEntry == 2) {
			//scenario play successful, check for tier and scenario completion status
			menuStateCheck (specialPreviousState);
		}

		
		
		aspectRatioInit ();
		// adscriptInit is cleared after the first entry, so the ad object is created once. Later
		// entries with ads on stop the banner refresh and hide the banner.
		if (AdScript.adscriptInit) {
			AdScript.adscriptInit = false;
			if (PlayerPrefs.GetInt ("showAd") == 1) {
				GameObject adObjectGameObj = ((GameObject)GameObject.Instantiate(Resources.Load("AdObject")));
				DontDestroyOnLoad(adObjectGameObj);
				adObject = adObjectGameObj.GetComponent<AdScript> ();
			}
		} else {
			if (PlayerPrefs.GetInt ("showAd") == 1) {
				adObject.bannerRefresh =false;
				adObject.bannerHide ();
			}
		}
	}catch(System.Exception e){
			PluginManager.handleException(e.StackTrace.ToString());
		}
		yield return null;
	}
	
	/// <summary>
	/// Loads a bundle only if it is already downloaded. The handler is subscribed and a pending
	/// marker added before the load starts, so OnLoadComplete always has a marker to remove. For id
	/// 4, allAssetLoaded is scheduled one second later whether or not bundle 4 exists or has
	/// finished loading.
	/// </summary>
	void checkAndLoad(int id){
		if (assetManager.checkIfExists (id) == CheckResult.downloaded) {
			assetManager.downloadResultEvent += OnLoadComplete;
			loadedAsset.Add (1);
			StartCoroutine (assetManager.LoadAssetFromLocal (id));
		}
		if (id == 4) {//Last bundle loaded
			Invoke("allAssetLoaded",1);
		}
	}

	/// <summary>
	/// Lets the home buttons respond.
	/// </summary>
	void allAssetLoaded(){
		assetLoadedFlag = true;
	}
	
	IEnumerator importOnlineAssets() {
		//Clear previous loaded assets
		//Sample Train is loaded from the initial Resources folder.
		//All other trains are loaded from here.
		for (int i=0 ; i<assetBundles_loaded.Count; i++)
		{
			// Unload(true) also destroys the objects created from each bundle, so earlier menu
			// trains go away before new copies are made.
			if (assetBundles_loaded[i]!=null)
				assetBundles_loaded[i].Unload(true);
			
		}
		assetBundles_loaded.Clear ();
		
		// The first train set comes from Resources, not from a bundle. Once the copy exists and is
		// reset to the container origin, its "Train 1" to "Train 3" objects are found by name.
		GameObject g = (GameObject)Instantiate (Resources.Load<GameObject>("Tier1Trains").transform.FindChild ("MenuTrain").gameObject);
		g.name = "MenuTrain" + trainContainerCount;
		trainContainerCount++;
		g.transform.parent = trainContainer.transform;
		g.transform.localPosition = new Vector3 (0, 0, 0);
		g.transform.localEulerAngles = new Vector3 (0, 0, 0);
		g.transform.localScale = new Vector3 (1, 1, 1);
		for(int i=1; i<4; i++)
			trains[i]= GameObject.Find("Train "+i);

		// Bundles load one at a time in the order 2, 3, 4. Each wait ends when OnLoadComplete
		// empties loadedAsset, and a bundle that is not downloaded adds no marker, so its wait
		// ends at once.
		checkAndLoad (2);
		while (loadedAsset.Count > 0) {
			yield return null;
		}
		checkAndLoad (3);
		while (loadedAsset.Count > 0) {
			yield return null;
		}
		checkAndLoad (4);
		yield return null;
	}
	
	/// <summary>
	/// Unsubscribes itself and removes one pending marker whether or not the load worked, so
	/// importOnlineAssets moves on even after a failure. On success it copies the bundle's
	/// MenuTrain child and fills the train slots for that bundle id: 3 fills 4-7, 2 fills 8-10, and
	/// 4 fills 11-14.
	/// </summary>
	public void OnLoadComplete(DownloadResultData data){
		try{
			assetManager.downloadResultEvent -= OnLoadComplete;
			loadedAsset.RemoveAt (0);
			if (data.success) {
				//Instantiate a new train
				
				GameObject g = (GameObject)Instantiate (data.asset.transform.FindChild ("MenuTrain").gameObject);
				g.name = "MenuTrain" + trainContainerCount;
				trainContainerCount++;
				if(data.id == 3){
					for (int i=4; i<8; i++)
						trains[i]= GameObject.Find("Train "+i);
				}
				if(data.id == 2){
					for (int i=8; i<11; i++)
						trains[i]= GameObject.Find("Train "+i);
				}
				if(data.id == 4){
					for (int i=11; i<15; i++)
						trains[i]= GameObject.Find("Train "+i);
				}
				// Find searches the whole scene, so parenting after the lookups does not affect
				// them. The transform reset places the copy exactly on the container.
				g.transform.parent = trainContainer.transform;
				g.transform.localPosition = new Vector3 (0, 0, 0);
				g.transform.localEulerAngles = new Vector3 (0, 0, 0);
				g.transform.localScale = new Vector3 (1, 1, 1);
			}
		}catch(System.Exception e){
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}

	/// <summary>
	/// Chooses one of four layouts from Camera.main.aspect: below 1.34 (4:3 is 1.333), below 1.51
	/// (3:2), below 1.61 (16:10), and anything wider. For example, 1280x800 gives 1.6 and takes the
	/// third layout, with the bars at ±61 and the career bar at y 360.
	/// </summary>
	private void aspectRatioInit(){
		float aspect = Camera.main.aspect;
		if (aspect < 1.34f) {
			topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0, 181, 0);
			bottomBarMain.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -181, 0);
			
			ms0bottomBar.GetComponent<RectTransform> ().localPosition = new Vector3 (-8, -655, 0);
			storeBar.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 78, 0);
			LevelProgress.GetComponent<EnergyBarRenderer>().screenPosition = new Vector2(0.38f,0.019f);
			LevelProgress.GetComponent<EnergyBarRenderer>().size = new Vector2(0.2f,0.03f);
			careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 466,0);
		} else if(aspect<1.51f){
			topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0, 100, 0);
			bottomBarMain.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -100, 0);
			
			ms0bottomBar.GetComponent<RectTransform> ().localPosition = new Vector3 (-8, -574, 0);
			storeBar.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 43, 0);
			LevelProgress.GetComponent<EnergyBarRenderer>().screenPosition = new Vector2(0.38f,0.022f);
			LevelProgress.GetComponent<EnergyBarRenderer>().size = new Vector2(0.2f,0.032f);
			careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 400,0);
		} 
		else if(aspect<(1.61f)){
			topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0, 61, 0);
			bottomBarMain.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -61, 0);
			
			ms0bottomBar.GetComponent<RectTransform> ().localPosition = new Vector3 (-8, -534, 0);
			storeBar.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 26.9f, 0);
			LevelProgress.GetComponent<EnergyBarRenderer>().screenPosition = new Vector2(0.38f,0.023f);
			LevelProgress.GetComponent<EnergyBarRenderer>().size = new Vector2(0.2f,0.036f);
			careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 360,0);
		}else {
			topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
			bottomBarMain.GetComponent<RectTransform> ().localPosition = new Vector3 (0, -1, 0);
			
			ms0bottomBar.GetComponent<RectTransform> ().localPosition = new Vector3 (-8, -474, 0);
			storeBar.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 0, 0);
			LevelProgress.GetComponent<EnergyBarRenderer>().screenPosition = new Vector2(0.38f,0.027f);
			LevelProgress.GetComponent<EnergyBarRenderer>().size = new Vector2(0.2f,0.04f);
			careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 320,0);
		}
		
	}
	
	/// <summary>
	/// Copies the chosen run to the loading screen's L labels. Mode 1 copies from the scenario
	/// panel and takes the train sprite from the scenario table; mode 2 copies from the quick
	/// selections. In mode 2 the time label is set twice and the saved time number wins, so timeQR
	/// 4 shows "18:00". The stop count is |to - from|, so from 2 to 5 gives 3.
	/// </summary>
	void loadReset(int i){
		if (i == 1) {
			LtoValue.text = CtoValue.text;
			LfromValue.text = CfromValue.text;
			LtimeValue.text = CtimeValue.text;
			LstationValue.text = CstationValue.text;
			LtrainImage.sprite = train[LevelManagement.train[LevelManagement.tier,LevelManagement.scenario]];
			LweatherImage.sprite = CweatherImage.sprite;
		} else if (i == 2) {
			LtoValue.text = toValue.text;
			LfromValue.text = fromValue.text;
			LtimeValue.text = timeValue.text;
			LtimeValue.text = timeNumber[PlayerPrefs.GetInt("timeQR")];
			LstationValue.text = string.Empty + Mathf.Abs (toCount - fromCount);
			LtrainImage.sprite = train[trainCount];
			LweatherImage.sprite = weather[weatherCount];
		}
	}

	/// <summary>
	/// Ping-pongs alpha in steps of 10: it rises while below 150, flips direction at 150, falls
	/// while above 0, and flips again at 0.
	/// </summary>
	void alphaOscillate(){
		if (alphaFlag) {
			if (alpha < 150)
				alpha += 10;
			else
				alphaFlag = false;
		}else {
			if(alpha > 0)
				alpha -= 10;
			else
				alphaFlag = true;
		}
	}

	/// <summary>
	/// Handles one store result and unsubscribes first, so each buy or restore request must
	/// subscribe it again; the restored branch re-subscribes so the next restored item still
	/// arrives. Both new and restored tier results set the tier pref, turn ads off, and call
	/// unlockTier to refresh the lock UI. A restored tier 2 never lowers a saved tier 3.
	/// </summary>
	private static void OnPurchased(InAppResult result){
		PluginManager.buyProductResult -= OnPurchased;
		if (result.purchaseState == PurchaseState.purchased) {
			//The user bought the product for the first time
			if (result.identifier == ("removead")) {
				PlayerPrefs.SetInt ("showAd", 0);
			} else if (result.identifier == "Tier2" || result.identifier == "Tier3") {
				PluginManager.Analytics(1);
				if(result.identifier == "Tier2"){
					PlayerPrefs.SetInt ("tierUnlocked", 2);
				} else if(result.identifier == "Tier3"){
					PlayerPrefs.SetInt ("tierUnlocked", 3);
				}
				unlockTier ();
				PlayerPrefs.SetInt ("showAd", 0);
			}
			// Extra trains arrive as identifiers "Train11" to "Train14", and each is stored under
			// its own addlTrain pref.
			for (int i=11; i<15; i++) {
				if(result.identifier == "Train"+i){
					PlayerPrefs.SetInt ("addlTrain"+i, 1);
				}
			}
			PluginManager.showMessage ("PURCHASED", "Your purchase was successful.");
		} else {
			if (result.purchaseState == PurchaseState.restored) {
				PluginManager.buyProductResult += OnPurchased;
				//The user already bought the product, restored it
				PluginManager.Analytics(2);
				if (result.identifier == "Tier2") {
					PlayerPrefs.SetInt ("showAd", 0);
					if (PlayerPrefs.GetInt ("tierUnlocked") != 3)
						PlayerPrefs.SetInt ("tierUnlocked", 2);
				} else if (result.identifier == "Tier3") {
					PlayerPrefs.SetInt ("showAd", 0);
					PlayerPrefs.SetInt ("tierUnlocked", 3);
				} else if (result.identifier == ("removead")) {
					PlayerPrefs.SetInt ("showAd", 0);
				}
				for (int i=11; i<15; i++) {
					if(result.identifier == "Train"+i){
						PlayerPrefs.SetInt ("addlTrain"+i, 1);
					}
				}
				unlockTier ();
			} else {
				if (result.purchaseState == PurchaseState.declined) {
					PluginManager.Analytics(3);
					// A declined result with identifier "none" is dropped silently; other declined
					// results get a retry message.
					if(result.identifier != "none")
						PluginManager.showMessage ("PRODUCT NOT PURCHASED", "The product was not purchased. Please try again.");
				}
			}
		}
		// Runs for every result, so any path that turned ads off hides the remove-ad button at
		// once.
		if (PlayerPrefs.GetInt ("showAd") == 0) {
			removead.gameObject.SetActive (false);
		}
	}


	/// <summary>
	/// Sets up the scenario grid for tierCount in one of three layouts. A tier above tierUnlocked
	/// shows the lock panel with UNLOCK NOW, and nextButton then opens the store. An unlocked tier
	/// whose environment bundle is missing shows the download menu with DOWNLOAD. Otherwise the
	/// grid and the detail panel show with BEGIN. For example, tierUnlocked 1 with tierCount 2
	/// shows the lock panel and asks for tier 1 progress.
	/// </summary>
	private void MS2lockCheck(){
		next.gameObject.SetActive(true);
		tierName.text = routeNameWide [tierCount-1];
		tierValue.text = SelectLanguage.messageTranslate ("TIER") + " " + tierCount;
		// Scrolls the grid back to its top edge.
		ms2Scrollbar.GetComponent<Scrollbar> ().value = 1;
		if (tierCount > tierUnlocked) {
			lockMenu.SetActive (true);
			downloadMenu.SetActive (false);
			CareerLockFlag = true;
			panelLockedValue.text = SelectLanguage.messageTranslate("COMPLETE 10 SCENARIOS OF TIER")+" "+(tierCount-1)+"\n"+SelectLanguage.messageTranslate("TO UNLOCK TIER")+" "+tierCount;
			nextLabel.text = SelectLanguage.messageTranslate("UNLOCK NOW");
			scenarioButtons.transform.localScale = Vector3.zero;
			panelLocked.transform.localScale = new Vector3 (1, 1, 1);
			panelUnlocked.transform.localScale = Vector3.zero;
			ms2Scrollbar.gameObject.SetActive (false);
		} else {
			lockMenu.SetActive (false);
			CareerLockFlag = false;
			if(isAssetAvailable(getEnvironmentAssetID(tierCount))){
				downloadMenu.SetActive (false);
				scenarioButtons.transform.localScale = new Vector3 (1, 1, 1);
				panelLocked.transform.localScale = Vector3.zero;
				panelUnlocked.transform.localScale = new Vector3 (1, 1, 1);
				ms2Scrollbar.gameObject.SetActive (true);
				nextLabel.text = SelectLanguage.messageTranslate("BEGIN");
			}else{
				downloadMenu.SetActive (true);
				scenarioButtons.transform.localScale = Vector3.zero;
				panelLocked.transform.localScale = Vector3.zero;
				panelUnlocked.transform.localScale = Vector3.zero;
				ms2Scrollbar.gameObject.SetActive (false);
				nextLabel.text = SelectLanguage.messageTranslate("DOWNLOAD");
			}
		}
	}
	
	/// <summary>
	/// Saves the train choice, hides the arrow that would move past page 1 or page 4, and titles
	/// pages 1-3 by tier and page 4 as extra trains. A playable train clears MS3lockFlag and shows
	/// SELECT, or shows DOWNLOAD and a preview button when its bundle is missing. A locked train
	/// sets the flag so nextButton opens the store, with a hint naming its tier (trains 1-10) or
	/// the store (11 and up).
	/// </summary>
	private void MS3lockCheck(){
		bottomBarText.text = SelectLanguage.messageTranslate ("SELECT TRAIN");
		PlayerPrefs.SetInt ("trainQR", trainCount);
		if (trainPage == 1) {
			trainN.gameObject.SetActive (false);
			trainP.gameObject.SetActive (true);
		} else if (trainPage == 4) {
			trainN.gameObject.SetActive (true);
			trainP.gameObject.SetActive (false);
		} else {
			trainN.gameObject.SetActive (true);
			trainP.gameObject.SetActive (true);
		}
		next.gameObject.SetActive (true);
		if (trainPage <= 3) {
			MS3TierValue.text = SelectLanguage.messageTranslate ("TIER") + " " + trainPage;
		} else {
			MS3TierValue.text = SelectLanguage.messageTranslate ("ADDITIONAL TRAINS");
		}
		if (isThisTrainPlayable (trainCount)) {
			bottomBarText.text = string.Empty;
			MS3lockFlag = false;
			if(isTrainPreviewAvailable(trainCount)){
				previewText.text = string.Empty;
				nextLabel.text = SelectLanguage.messageTranslate("SELECT");
				previewButton.SetActive (false);
			}else{
				previewText.text = "Preview is unavailable.";
				nextLabel.text = SelectLanguage.messageTranslate("DOWNLOAD");
				previewButton.SetActive (true);
			}
		} else {
			if (trainCount <= 10) {
				bottomBarText.text = SelectLanguage.messageTranslate ("PLAY THIS TRAIN BY UNLOCKING TIER") + " " + trainPage + " " + SelectLanguage.messageTranslate ("IN CAREER MODE");
			} else {
				bottomBarText.text = SelectLanguage.messageTranslate ("PLAY THIS TRAIN BY PURCHASING IT IN STORE");
			}
			MS3lockFlag = true;
			if(isTrainPreviewAvailable(trainCount)){
				previewText.text = string.Empty;
				previewButton.SetActive (false);
			}else{
				previewText.text = "Preview is unavailable.";
				previewButton.SetActive (true);
			}
			nextLabel.text = SelectLanguage.messageTranslate("UNLOCK NOW");
		}

	}

	/// <summary>
	/// Trains 1-3 need tier 1, 4-7 need tier 2, 8-10 need tier 3, and each of 11-15 needs its own
	/// "addlTrain" pref set to 1; any other id is not playable. For example, tierUnlocked 2 makes
	/// train 6 playable but not train 9.
	/// </summary>
	private bool isThisTrainPlayable(int trainID){
		if (trainID == 1 || trainID == 2 || trainID == 3) {
			if (tierUnlocked >= 1)
				return true;
			else
				return false;
		} else if (trainID == 4 || trainID == 5 || trainID == 6 || trainID == 7) {
			if (tierUnlocked >= 2)
				return true;
			else
				return false;
		} else if (trainID == 8 || trainID == 9 || trainID == 10) {
			if (tierUnlocked >= 3)
				return true;
			else
				return false;
		} else if (trainID == 11 || trainID == 12 || trainID == 13 || trainID == 14 || trainID == 15) {
			if (PlayerPrefs.GetInt ("addlTrain" + trainID) == 1)
				return true;
			else
				return false;
		}
		return false;
	}

	/// <summary>
	/// True when the train's bundle is downloaded or the train ships with the game (id -1).
	/// </summary>
	private bool isTrainPreviewAvailable(int trainID){
		if (isAssetAvailable (getTrainAssetID (trainID))) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Bundle that holds the trains a tier's scenarios use. Tier 2 maps to 3 and tier 3 maps to 2,
	/// the same bundles getTrainAssetID gives for trains 4-7 and 8-10. -1 means shipped with the
	/// game, which isAssetAvailable treats as present.
	/// </summary>
	private int getCareerTrainAssetID (int tier){
		if (tier == 1) {
			return -1;
		} else if (tier == 2) {
			return 3;
		} else if (tier == 3) {
			return 2;
		}
		return -1;
	}

	/// <summary>
	/// Bundle id for each train: 4-7 are in bundle 3, 8-10 in bundle 2, and 11-15 in bundle 4,
	/// matching the slots OnLoadComplete fills.
	/// </summary>
	private int getTrainAssetID(int trainID){
		if (trainID == 1 || trainID == 2 || trainID == 3) {
			return -1;//All Tier 1 trains are present in initial load
		} else if (trainID == 4 || trainID == 5 || trainID == 6 || trainID == 7) {
			return 3;
		} else if (trainID == 8 || trainID == 9 || trainID == 10) {
			return 2;
		} else if (trainID == 11 || trainID == 12 || trainID == 13 || trainID == 14 || trainID == 15) {
			return 4;
		}
		return -1;
	}

	/// <summary>
	/// Environment bundle per tier or route. 2 maps to 1 and 3 maps to 0, the ids whose assetText
	/// labels name the route 2 and route 3 environments; any other value returns -1.
	/// </summary>
	private int getEnvironmentAssetID(int t){
		if (t == 1) {
			return -1;//Tier 1 environment included in initial load
		} else if (t == 2) {
			return 1;
		} else if (t == 3) {
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Page of trainCount: 1-3 go to page 1, 4-7 to page 2, 8-10 to page 3, and 11 and above to
	/// page 4; 0 also gives page 1. setTrainCount does the reverse, choosing the first train of
	/// each page.
	/// </summary>
	private int getTrainPage(){
		if(trainCount > 10){
			return 4;
		}else if(trainCount > 7){
			return 3;
		}else if(trainCount > 3){
			return 2;
		}else
			return 1;
	}
	/// <summary>
	/// Does nothing if the bundle is present. Otherwise the bundle is pre-ticked and locked, the
	/// current state is stored so back returns here, and the download menu opens.
	/// </summary>
	public void previewButtonFunc(){
		if(!isAssetAvailable(getTrainAssetID (trainCount))){
			compulsoryAsset.Add(getTrainAssetID (trainCount));
			specialPreviousState = menuState;
			menuStateCheck(10);
		}
	}
	/// <summary>
	/// A route above tierUnlocked sets MS4lockFlag, so nextButton opens the store. Otherwise the
	/// flag clears and the label reads BEGIN or DOWNLOAD depending on the route's environment
	/// bundle; with DOWNLOAD, nextButton opens the download menu.
	/// </summary>
	private void MS4lockCheck(){
		next.gameObject.SetActive (true);
		
		if (routeCount > tierUnlocked) {
			MS4lockFlag = true;
			nextLabel.text = SelectLanguage.messageTranslate("UNLOCK NOW");
			bottomBarText.text = SelectLanguage.messageTranslate ("PLAY THIS ROUTE BY UNLOCKING TIER") + " " + routeCount + " " + SelectLanguage.messageTranslate ("IN CAREER MODE");
		} else if (isAssetAvailable (getEnvironmentAssetID (routeCount))) {
			MS4lockFlag = false;
			bottomBarText.text = string.Empty;
			nextLabel.text = SelectLanguage.messageTranslate("BEGIN");
		}else{
			MS4lockFlag = false;
			bottomBarText.text = "DOWNLOAD ADDITIONAL FILES FIRST";
			nextLabel.text = SelectLanguage.messageTranslate("DOWNLOAD");
			next.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Tints home button a through its renderer material when pressed; the matching release method
	/// restores the default color.
	/// </summary>
	void buttonPressDown(int a){
		homeScreenButton[a].renderer.material.color = menuSel;
	}
	void buttonPressUp(int a){
		homeScreenButton[a].renderer.material.color = menuUnsel;
	}

	/// <summary>
	/// Shows the back button on every state except home. States 3 and 4 show the completed
	/// simulations count; other states show the career level, with the bar filled from the saved
	/// "previousTotal" out of MaxXPperLevel for the saved level (level 12 with 250 saved shows 250
	/// of 500). States 7-9 hide the top bar, and the tier icons are checked against tierUnlocked
	/// each time.
	/// </summary>
	private void topBarSwitch (int state){
		back.gameObject.SetActive (true);
		topBarMain.SetActive (true);
		if (state == 0) {
			back.gameObject.SetActive (false);
		}
		
		if (state == 3 || state == 4) {
			LevelProgress.GetComponent<EnergyBarRenderer>().enabled = false;
			tbLevelLabel.text = SelectLanguage.messageTranslate("SIMULATIONS COMPLETED");
			tbLevelValue.text = string.Empty+PlayerPrefs.GetInt("playMeterValue");
		}else {
			LevelProgress.GetComponent<EnergyBarRenderer>().enabled = true;
			tbLevelLabel.text = SelectLanguage.messageTranslate("LEVEL");
			tbLevelValue.text = string.Empty+PlayerPrefs.GetInt("careerLevel");
			LevelProgress.GetComponent<EnergyBar>().valueMax = MaxXPperLevel[PlayerPrefs.GetInt("careerLevel")];
			LevelProgress.GetComponent<EnergyBar>().valueCurrent = PlayerPrefs.GetInt("previousTotal");
		}
		if (state == 7 || state == 8 || state == 9) {
			topBarMain.SetActive (false);
			LevelProgress.GetComponent<EnergyBarRenderer>().enabled = false;
		}
		
		for (int i = 1; i < tierUnImage.Length; i++) {
			tierUnImage [i].SetActive (true);
			if (i > tierUnlocked)
				tierUnImage [i].SetActive (false);
		}
		
	}
	/// <summary>
	/// Starts each state from a visible bar with next shown and an empty hint. It then hides next
	/// in states 1 and 5, shows the store buttons in 5 and the delete button in 10, and hides both
	/// in any state other than 1, 5 and 10. States 0 and 6-9 hide the whole bar.
	/// </summary>
	private void bottomBarSwitch (int state){
		bottomBarText.text = string.Empty;
		next.gameObject.SetActive (true);
		bottomBarMain.SetActive (true);
		if (state == 1) {
			next.gameObject.SetActive (false);//For menuState 1
		} else if (state == 5) {
			storeButtons.gameObject.SetActive (true);
			next.gameObject.SetActive (false);
		} else if(state == 10){
			deleteAssets.SetActive(true);
		} else {
			storeButtons.gameObject.SetActive (false);
			deleteAssets.SetActive(false);
		}
		if (state == 0 || state == 6 || state == 7 || state == 8 || state == 9) {
			bottomBarMain.SetActive (false);
		} else {
			bottomBarMain.SetActive (true);
		}
	}

	/// <summary>
	/// Greys buttons 1-14 and highlights t, then scales every loaded preview model to zero and
	/// shows model t at full scale, skipping slots not loaded yet. The buttons are found by name,
	/// so state 3's panel must be active. Only extra trains (t above 10) re-run MS3lockCheck here,
	/// and the choice is saved.
	/// </summary>
	public void selectTrain(int t){
		trainCount = t;
		for (int i = 1; i<15; i++) {
			GameObject.Find ("trainButton" + i).GetComponent<Button> ().image.color = menuUnselGrey;
		}
		GameObject.Find ("trainButton" + t).GetComponent<Button> ().image.color = menuSel;

		for (int i = 1; i<15; i++) {
			if(trains[i])
				trains[i].transform.localScale = Vector3.zero;
		}
		if(trains[trainCount])
			trains[trainCount].transform.localScale = new Vector3(1,1,1);
		
		if (t > 10) {
			MS3lockCheck ();
		}
		PlayerPrefs.SetInt("trainQR",trainCount);
	}
	
	/// <summary>
	/// The one entry point for switching screens. It records the old state in previous, updates
	/// both bars, activates only MenuState[state], and then runs that state's setup. The setup
	/// comes after activation because several helpers use GameObject.Find, which skips inactive
	/// objects. ForceUpdateCanvases makes the new screen's layout take effect right away.
	/// </summary>
	private void menuStateCheck(int state){
		previous = menuState;
		inputFlag = false;
		menuState = state;
		topBarSwitch (menuState);
		bottomBarSwitch (menuState);
		for (int i = 0; i < MenuState.Length; i++) {
			MenuState [i].SetActive (false);
		}
		MenuState [menuState].SetActive (true);


		//menuState 0 Initial Load
		//menu State 1 Quick Mode
		//menu State 2 Min Scenario Battle
		//menu State 3 Train Selection
		//menu State 4 Route Selection
		//menu State 5 Store
		//menu State 6 Option
		//menu State 7 Player Debriefing
		//menu State 8 Penalty Screen
		//menu State 9 screen controllers/ exception, orientation
		//menu State 10 Asset Download / Delete Menu
		switch(menuState){
		case 0:
			menuEntry = 0;//Set the entry point type as normal load
			previous = 0;
			break;
		case 1:
			previous = 0;
			break;
		case 2:
			gameType = 1;
			ArrangeButtons();
			// Restores the last scenario pressed in this tier, so the grid opens on it.
			LevelManagement.scenario = PlayerPrefs.GetInt("LastPressedScenario"+LevelManagement.tier);
			tierCount = LevelManagement.tier+1;
			// After a debriefing entry (menuEntry 1), the first playable but not completed
			// scenario is chosen instead. With scenario 0 completed (2) and scenario 1 playable
			// (1), scenario 1 is selected. menuEntry is reset, so this happens only once.
			if(menuEntry==1){
				menuEntry = 0;
				for(int i = 0; i< maxScenarios[LevelManagement.tier]; i++){
					if(PlayerPrefs.GetInt("Tier"+LevelManagement.tier+"Scenario"+i) == 1){
						LevelManagement.scenario = i;
						break;
					}
				}
				tierSwitch();
			}else{
				tierSwitch();
			}
			break;
		case 3:
			//Display Train
			trainCount = PlayerPrefs.GetInt ("trainQR");
			// Redraws the lock text for the saved train before selectTrain highlights it.
			MS3lockCheck ();
			selectTrain(trainCount);
			break;
		case 4:
			gameType = 2;
			MS4lockCheck();
			routeInit(PlayerPrefs.GetInt ("routeQR"));
			break;
		case 5:
			// Opening the store from home starts on the tier tab; nextButton sets the tab itself
			// before switching to the store.
			if(previous == 0){
				storeTabFunc(0);
			}
			break;
		case 7:
			debriefing = true;
			if (MainController.spline == 1 || MainController.spline == 4) {
				RouteLineT1.SetActive (true);
				RouteLineT2.SetActive (false);
				RouteLineT3.SetActive (false);
			} else if (MainController.spline == 2 || MainController.spline == 5) {
				RouteLineT1.SetActive (false);
				RouteLineT2.SetActive (true);
				RouteLineT3.SetActive (false);
			} else {
				RouteLineT1.SetActive (false);
				RouteLineT3.SetActive (true);
				RouteLineT2.SetActive (false);
			}
			// penaltyBackFunc sets previousState to 8, so a return from the penalty screen keeps
			// the results already shown instead of recalculating them and adding XP again.
			if (previousState != 8) {
				StartCoroutine (xpValueCalculation ());
			} else {
				debriefing = false;
			}
			break;
		case 10:
			// Opens on the standby view; nextButton switches to the progress view when a download
			// starts.
			downloadingM.SetActive (false);
			standbyM.SetActive (true);
			ms10lockCheck ();
			break;
		}
		Canvas.ForceUpdateCanvases ();
	}
	void Update () {
		// Escape on the home screen reports the session length in whole minutes
		// (realtimeSinceStartup / 60, so 754 s gives 12) and quits. The Escape check below still
		// calls backButton, which does nothing in state 0.
		if (menuState == 0 && Input.GetKeyDown (KeyCode.Escape)) {
			//Back button on home screen quits the game
			long sec = (long)(Time.realtimeSinceStartup / 60);
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendTiming("Full Session",sec);
			Application.Quit();
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			backButton();
		}
		// Swipes are read only on the scenario grid and in the train picker. A press records the
		// start point, holding updates diff, and release disarms the gate. Dragging left past 2
		// units calls swipeP (next tier or page), and dragging right past 2 calls swipeN.
		if (menuState == 2 || menuState==3) {
			//Tap case Initial Tap
			if (Input.GetMouseButtonDown (0)) {
				diff = 0;
				point1 = mainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
				inputFlag = true;
			}
			//Load touchDrag amount
			if (Input.GetMouseButton (0)) {
				point2 = mainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
				diff = point2.x - point1.x;
			}
			//Final step, check touchDrag and SwipeN or SwipeP. No inputs after swiping happens
			if (Input.GetMouseButtonUp (0)) {
				inputFlag = false;
			}
			if (inputFlag) {
				if (diff < -2) {
				swipeP (menuState);
				inputFlag = false;
				}
				if (diff > 2) {
					swipeN (menuState);
					inputFlag = false;
				}
			}
		}
		// While downloading, the progress text shows the manager's percentage truncated to an int,
		// so 47.9 shows "47%".
		if (menuState == 10 && MenuScript.downloadingM.activeInHierarchy) {
			MenuScript.downloadingM.transform.FindChild("downloadProgress").GetComponent<Text>().text = ((int)MenuScript.assetManager.percentage).ToString()+"%";
		} 
	}

	/// <summary>
	/// Outside the options sub-pages, back maps states as follows: 1, 3, 6 and 7 go home; 2
	/// destroys the grid and goes to state 1; 4 goes to 3; 5 goes to previousState; and 10 goes to
	/// specialPreviousState. States 0, 8 and 9 ignore back. Inside a sub-page, back returns to the
	/// options root.
	/// </summary>
	public void backButton(){
		if (optionState == 0) {
			switch (menuState) {
			case 1:
				menuStateCheck (0);
				break;
			case 2:
				destroyButtons();
				menuStateCheck (1);
				break;
			case 3:
				menuStateCheck (0);
				break;
			case 4:
				menuStateCheck (3);
				break;
			case 5:
				menuStateCheck (previousState);
				break;
			case 6:
				menuStateCheck (0);
				break;
			case 7:
				menuStateCheck (0);
				break;
			case 10:
				menuStateCheck (specialPreviousState);
				break;
			default:
				break;
			}	
		} else {
			menuStateCheck (6);
			switchOption (0);
		}
	}

	//TAP methods being called for specific menu states
	public void tierSelect(int tierPressed){
		// tierPressed is 0-based; state 2's setup derives tierCount from it.
		LevelManagement.tier = tierPressed;
		menuStateCheck(2);
	}

	/// <summary>
	/// Acts on the current screen's main button. In state 2 the grid is destroyed first, because
	/// every branch leaves it. A locked tier opens the store on that tier. A missing environment or
	/// train bundle is queued as compulsory and the download menu opens. Otherwise the loading view
	/// shows and the scenario's route scene loads.
	/// </summary>
	public void nextButton(){
		switch (menuState) {

		case 2:
			//Go to menuState 9
			destroyButtons();
			if(CareerLockFlag){
				storeTabFunc(0);
				previousState = menuState;
				storeRouteFunc(tierCount);
				menuStateCheck(5);
			}else if(!isAssetAvailable(getEnvironmentAssetID(tierCount)) || !isAssetAvailable(getCareerTrainAssetID(tierCount))){
				specialPreviousState = menuState;
				if(!isAssetAvailable(getEnvironmentAssetID(tierCount)))
					compulsoryAsset.Add(getEnvironmentAssetID(tierCount));
				if(!isAssetAvailable(getCareerTrainAssetID(tierCount)))
					compulsoryAsset.Add(getCareerTrainAssetID(tierCount));
				menuStateCheck(10);
			}else{
				PluginManager.Analytics(4);
				// Loading labels are filled from the scenario panel before the scene switch.
				loadReset(1);
				menuStateCheck(9);
				Application.LoadLevel("Route" + LevelManagement.route[LevelManagement.tier,LevelManagement.scenario]);
			}
			break;
		case 3:
			//Go to menuState 4
			if(MS3lockFlag){
				
				// A locked base train sends the store to its tier page (train 6 is on page 2, so
				// tier 2). A locked train from 11 up opens the train tab with that train chosen. A
				// missing train bundle opens the download menu; otherwise the route picker
				// follows.
				previousState = menuState;
				if(trainCount < 11){
					storeTabFunc(0);
					storeRouteFunc(getTrainPage());
					menuStateCheck(5);
				}else{
					storeTabFunc(1);
					menuStateCheck(5);
					buyAddlTrain(trainCount);
				}
			}else if(!isAssetAvailable(getTrainAssetID (trainCount))){
				compulsoryAsset.Add(getTrainAssetID (trainCount));
				specialPreviousState = menuState;
				menuStateCheck(10);
			}else{
				menuStateCheck(4);
			}
			break;
		case 4:
			//Go to menuState 9
			if(MS4lockFlag){
				// A locked route opens the store on its tier, and a missing environment opens the
				// download menu. Otherwise the quick selections are copied to the loading view and
				// scene "Route" + routeCount loads.
				storeTabFunc(0);
				previousState = menuState;
				storeRouteFunc(routeCount);
				menuStateCheck(5);
			} else if(!isAssetAvailable(getEnvironmentAssetID (routeCount))){
				compulsoryAsset.Add(getEnvironmentAssetID (routeCount));
				specialPreviousState = menuState;
				menuStateCheck(10);
			}else{
				loadReset (2);
				menuStateCheck(9);
				Application.LoadLevel ("Route" + routeCount);
			}
			
			break;
		case 5:
			// Each purchase is for the selected item, and tier 3 can be bought only once tier 2 is
			// owned. OnPurchased is subscribed before each request so the result reaches it.
			PluginManager.Analytics (8);
			if (selButton == 1) {
				PluginManager.showMessage ("TIER 1 IS ALREADY OWNED", "TIER 1 of Euro Train Simulator is already owned by you.");
			} 
			if (selButton == 2) {
				if(PlayerPrefs.GetInt("tierUnlocked")<2){
					PluginManager.buyProductResult += OnPurchased;
					PluginManager.buyProduct ("tier2");
				}else{
					PluginManager.showMessage ("TIER 2 IS ALREADY OWNED", "TIER 2 of Euro Train Simulator is already owned by you.");
				}
			} 
			if (selButton == 3) {
				if(PlayerPrefs.GetInt("tierUnlocked")==2){
					PluginManager.buyProductResult += OnPurchased;
					PluginManager.buyProduct ("tier3");
				}else if(PlayerPrefs.GetInt("tierUnlocked")>2) {
					PluginManager.showMessage("TIER 3 IS ALREADY OWNED","TIER 3 of Euro Train Simulator is already owned by you.");
				}else{
					PluginManager.showMessage("UNLOCK TIER 2 FIRST","You need to unlock TIER 2 to purchase TIER 3 of Euro Train Simulator.");
				}
			} 
			if (selButton == 4) {//This condition will not execute anymore. 
				if(PlayerPrefs.GetInt("tierUnlocked")<4){
					PluginManager.buyProductResult += OnPurchased;
					PluginManager.buyProduct ("tier4");
				}else{
					PluginManager.showMessage ("TIER 4 IS ALREADY OWNED", "TIER 4 of Euro Train Simulator is already owned by you.");
				}
			} 
			if(selButton ==11 || selButton == 12 || selButton == 13 || selButton == 14){
				if(PlayerPrefs.GetInt("addlTrain"+selButton) == 0){
					PluginManager.buyProductResult += OnPurchased;
					PluginManager.buyProduct ("train"+selButton);
				}else{
					PluginManager.showMessage ("THIS TRAIN IS ALREADY OWNED", "This Train of Euro Train Simulator is already owned by you.");
				}
			}
			break;
		case 7:
			// After the results screen, gameType 1 goes to state 1 and any other value goes to the
			// route picker.
			if (gameType == 1) {
				menuStateCheck (1);
			} else {
				menuStateCheck (4);
			}
			break;
		case 10:
			//If file is already there, the files will overwrite themselves
			downloadingM.SetActive (true);
			standbyM.SetActive (false);
			next.gameObject.SetActive (false);
			deleteAssets.SetActive(false);
			// Counts the ticked toggles into selectedAssets; the count drives the "(k/m)" text and
			// tells the queue which download is last.
			for(int i=0; i<unavailableAssets.Count; i++){
				if(assetToggle[i].isOn){
					selectedAssets++;
				}
			}
			StartCoroutine (assetQueuedDownload ());
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Moves back one step. In state 2 it goes to the previous tier (not below 1) and rebuilds the
	/// grid. The old buttons are destroyed before tierCount changes, because destroyButtons uses
	/// the current tier's count, and previousTier records the old tier so scenarioSelected treats
	/// the change as a tier switch. In state 3, unless a slide is running, it slides the strip one
	/// page right and jumps to that page's first train.
	/// </summary>
	public void swipeN(int state){
		if (state == 2) {
			StopCoroutine(blinker);
			if (tierCount != 1) {
				destroyButtons();//Destroy the existing buttons
				tierCount--;
				previousTier = LevelManagement.tier;
				LevelManagement.tier = tierCount-1;
				LevelManagement.scenario = PlayerPrefs.GetInt("LastPressedScenario"+LevelManagement.tier);
				ArrangeButtons();
				tierSwitch();
				inputFlag = false;
			}
		} else if (state == 3) {
			if(trainPage != 1){
				if(!QRflag){
					QRflag = true;
					origX = trainButtonParent.GetComponent<RectTransform>().localPosition.x;
					StartCoroutine(QRtrainSwitch(-1));
					trainPage--;
					setTrainCount();
					MS3lockCheck();
					selectTrain (trainCount);
				}
			}
		}
	}

	/// <summary>
	/// Mirror of swipeN: the next tier, up to 3, in state 2, and the next page, up to 4, in state
	/// 3. origX is captured before the slide starts, so QRtrainSwitch ends exactly one page over.
	/// </summary>
	public void swipeP(int state){
		if (state == 2) {
			StopCoroutine(blinker);
			if (tierCount != 3) {
				destroyButtons();
				tierCount++;
				previousTier = LevelManagement.tier;
				LevelManagement.tier = tierCount-1;
				LevelManagement.scenario = PlayerPrefs.GetInt("LastPressedScenario"+LevelManagement.tier);
				ArrangeButtons();
				tierSwitch();
				inputFlag = false;
			}
		} else if (state == 3) {
			if (trainPage != 4) {
				if(!QRflag){
					QRflag = true;
					origX = trainButtonParent.GetComponent<RectTransform>().localPosition.x;
					StartCoroutine(QRtrainSwitch(1));
					trainPage++;
					setTrainCount();
					MS3lockCheck ();
					selectTrain (trainCount);
				}
			}
		}
	}

	/// <summary>
	/// Uses the scenario count of the current LevelManagement.tier, so callers run it before
	/// changing the tier.
	/// </summary>
	public void destroyButtons ()
	{
		
		for (int i = 0; i < maxScenarios[LevelManagement.tier]; i++) {
			if(scenarioB[i].gameObject)
				Destroy (scenarioB [i].gameObject);
		}
	}

	/// <summary>
	/// Home buttons do nothing until allAssetLoaded sets assetLoadedFlag. Button 0 opens state 1, 1
	/// opens the train picker, 2 opens the store with home as its return state, and 3 opens
	/// options.
	/// </summary>
	public void homeScreenFunc(int i){
		if (assetLoadedFlag) {
			switch (i) {
			case 0:
				menuStateCheck (1);
				break;
			case 1:
				menuStateCheck (3);
				break;
			case 2:
				previousState = menuState;
				menuStateCheck (5);
				break;
			case 3:
				menuStateCheck (6);
				break;
			}
		}
	}
		
	/// <summary>
	/// Ignored during the panel animation or for a locked scenario (pref 0). Only the clicked
	/// button's Activated child is shown, which also ends the old blink loop. The previous choice
	/// is kept before the new one is saved per tier, and the panel animation restarts with the new
	/// data. In both branches the old highlight is cleared and a fresh blink starts on the clicked
	/// button; the branches differ only in the order of those steps.
	/// </summary>
	public void scenarioSelected(int clickedScenario){
		if(!scaling && PlayerPrefs.GetInt("Tier"+LevelManagement.tier+"Scenario"+clickedScenario)>0){
			
			for (int i = 0; i < maxScenarios[LevelManagement.tier]; i++) {
				if(scenarioB[i].gameObject){
					if(i==clickedScenario)
						scenarioB[i].transform.FindChild("Activated").gameObject.SetActive(true);
					else
						scenarioB[i].transform.FindChild("Activated").gameObject.SetActive(false);
				}
			}
			previousScenario = PlayerPrefs.GetInt("LastPressedScenario"+LevelManagement.tier);
			LevelManagement.scenario = clickedScenario;
			PlayerPrefs.SetInt("LastPressedScenario"+LevelManagement.tier,clickedScenario);
			
			StartCoroutine (panelScaling ());
			
			if(previousTier != LevelManagement.tier){
				//remove blink from previous stage
				if(blinker!=null)
					StopCoroutine(blinker);
				
				if(scenarioB[previousScenario].gameObject){
					scenarioB[previousScenario].transform.FindChild("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
					scenarioB[previousScenario].transform.FindChild("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
				}
				//resume blink for new state
				blinker= StartCoroutine (scenarioBlink (clickedScenario));
			}else{
				if(blinker!=null)
					StopCoroutine(blinker);
				blinker= StartCoroutine (scenarioBlink (clickedScenario));
				if(scenarioB[previousScenario].gameObject){
					scenarioB[previousScenario].transform.FindChild("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
					scenarioB[previousScenario].transform.FindChild("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Skipped entirely while the grid animation runs. Otherwise it redraws the lock view,
	/// reselects the saved scenario and replays the grid animation.
	/// </summary>
	void tierSwitch(){
		if (!swiping) {
			MS2lockCheck();
			scenarioSelected (PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier));
			StartCoroutine (scenarioScaling ());
		}
	}


	/// <summary>
	/// Shrinks all grid buttons together until button 1 is below 0.01 in x, snaps them to zero,
	/// grows them until button 1 passes 0.18, then snaps them to the layout scale ArrangeButtons
	/// uses. At 30 fps a step is about 0.167, so the shrink takes about 13 frames and the grow
	/// about 2.
	/// </summary>
	IEnumerator scenarioScaling(){
		swiping = true;
		while(scenarioB[1].transform.localScale.x>0.01f){
			for (int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
				scenarioB[i].transform.localScale = new Vector3 (scenarioB[i].transform.localScale.x - scaleFactor * Time.deltaTime, scenarioB[i].transform.localScale.y - scaleFactor * Time.deltaTime, 1);
			}
			yield return null;
		}
		for (int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
			scenarioB[i].transform.localScale =Vector3.zero;
		}
		while (scenarioB[1].transform.localScale.x<0.18f) {
			for (int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
				scenarioB[i].transform.localScale = new Vector3 (scenarioB[i].transform.localScale.x + scaleFactor * Time.deltaTime, scenarioB[i].transform.localScale.y + scaleFactor * Time.deltaTime, 1);
			}
			yield return null;
		}
		for (int i =0; i<maxScenarios[LevelManagement.tier]; i++) {
			scenarioB[i].gameObject.transform.localScale = new Vector3 (2.176002f, 1.681023f, 0.7471251f);
		}
		swiping = false;
		
		
	}
	/// <summary>
	/// Loads the new scenario text first, then shrinks the four detail panels to zero and grows
	/// them back to 1.758, snapping at each end; each way takes about 11 frames at 30 fps. scaling
	/// stays true throughout, so scenarioSelected ignores taps.
	/// </summary>
	IEnumerator panelScaling(){
		loadScenarioData (LevelManagement.tier, LevelManagement.scenario);
		scaling = true;
		while(stationPanel.transform.localScale.x >0.01f) {
			stationPanel.transform.localScale = new Vector3(stationPanel.transform.localScale.x - scaleFactor*Time.deltaTime,  stationPanel.transform.localScale.y - scaleFactor*Time.deltaTime,1.758f);
			trainPanel.transform.localScale = new Vector3(trainPanel.transform.localScale.x - scaleFactor*Time.deltaTime,  trainPanel.transform.localScale.y - scaleFactor*Time.deltaTime,1.758f);
			weatherPanel.transform.localScale = new Vector3(weatherPanel.transform.localScale.x - scaleFactor*Time.deltaTime,  weatherPanel.transform.localScale.y - scaleFactor*Time.deltaTime,1.758f);
			timePanel.transform.localScale = new Vector3(timePanel.transform.localScale.x - scaleFactor*Time.deltaTime,  timePanel.transform.localScale.y - scaleFactor*Time.deltaTime,1.758f);
			yield return null;
		}
		stationPanel.transform.localScale =Vector3.zero;
		trainPanel.transform.localScale =Vector3.zero;
		weatherPanel.transform.localScale =Vector3.zero;
		timePanel.transform.localScale =Vector3.zero;
		
		while(stationPanel.transform.localScale.x < 1.758f) {
			stationPanel.transform.localScale = new Vector3(stationPanel.transform.localScale.x + scaleFactor*Time.deltaTime,  stationPanel.transform.localScale.y + scaleFactor*Time.deltaTime,1.758f);
			trainPanel.transform.localScale = new Vector3(trainPanel.transform.localScale.x + scaleFactor*Time.deltaTime,  trainPanel.transform.localScale.y + scaleFactor*Time.deltaTime,1.758f);
			weatherPanel.transform.localScale = new Vector3(weatherPanel.transform.localScale.x + scaleFactor*Time.deltaTime,  weatherPanel.transform.localScale.y + scaleFactor*Time.deltaTime,1.758f);
			timePanel.transform.localScale = new Vector3(timePanel.transform.localScale.x + scaleFactor*Time.deltaTime,  timePanel.transform.localScale.y + scaleFactor*Time.deltaTime,1.758f);
			yield return null;
		}
		stationPanel.transform.localScale = new Vector3(1.758f,1.758f,1.758f);
		trainPanel.transform.localScale = new Vector3(1.758f,1.758f,1.758f);
		weatherPanel.transform.localScale = new Vector3(1.758f,1.758f,1.758f);
		timePanel.transform.localScale = new Vector3(1.758f,1.758f,1.758f);
		scaling = false;
		yield return null;
	}

	/// <summary>
	/// Fills the detail panel from the LevelManagement tables indexed [tier, scenario]. Station
	/// names come from the scenario's route row of stationName, the station count is |to - from|
	/// (from 1 to 4 gives 3), and the scenario label is numbered from 1.
	/// </summary>
	void loadScenarioData(int a, int b){
		CtoValue.text = stationName [LevelManagement.route [a, b], LevelManagement.to [a, b]];
		CfromValue.text = stationName [LevelManagement.route [a, b], LevelManagement.from [a, b]];
		CtimeValue.text = timeNumber [LevelManagement.time [a, b]];
		CstationValue.text = string.Empty + Mathf.Abs (LevelManagement.to [a, b] - LevelManagement.from [a, b]);
		CxpValue.text = string.Empty + LevelManagement.xpPoint [a, b] + " XP";
		CtrainImage.sprite = train [LevelManagement.train [a, b]];
		CweatherImage.sprite = weather [LevelManagement.weather [a, b]];
		CscenarioValue.text = "SCENARIO " + (b + 1);
	}
	
	/// <summary>
	/// Builds one button per scenario of the current tier and lays them out five to a row. The row
	/// count is CeilToInt(n / 5) with the division done in integers first, and the content height
	/// is 850 + (rows - 3) * 235. With 15 buttons that gives 3 rows and a height of 850.
	/// </summary>
	public void ArrangeButtons(){
		float h = 100, w = 100, yinterval = -220, xinterval = 140;
		int parentx1 = 5;
		int n = maxScenarios [LevelManagement.tier];
		var parentV = new Vector3(-500, -275,0);
		
		int differ;
		int quotientHold = parentx1;
		int index = 0, remainer = 0, quotient = 0;
		quotient = Mathf.CeilToInt (n / parentx1);
		int sizeYofBound = 850+(quotient-3)*235;
		scenarioButtons.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1390.7f, sizeYofBound);
		
		
		//Instantiate for each button
		for (int i = 0; i < n; i++) {
			scenarioB [i] = ((GameObject)(Instantiate (sampleButton))).GetComponent<Button> ();
			scenarioB[i].gameObject.name = "Scenario "+i;
			scenarioB[i].transform.FindChild("scenarioText").gameObject.GetComponent<Text>().text = "Scenario "+(i+1);
			scenarioB [i].gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (w, h);
			// Copies the loop index so each click handler keeps its own scenario number instead of
			// the loop's final value.
			var scenarioNum= i;
			scenarioB[i].onClick.AddListener(() => {scenarioSelected(scenarioNum);});
			scenarioB [i].gameObject.transform.SetParent (scenarioButtons.transform);
			scenarioB[i].gameObject.transform.localScale = new Vector3 (2.176002f, 1.681023f, 0.7471251f);
			scenarioB[i].transform.FindChild("Playable").transform.FindChild ("Active").GetComponent<Image> ().color = new Color32 (255, 255, 255, 0);
			scenarioB[i].transform.FindChild("Completed").transform.FindChild ("Active").GetComponent<Image> ().color = new Color32 (255, 255, 255, 0);
			scenarioB[i].transform.FindChild("Completed").transform.FindChild("scoreText").GetComponent<Text>().text = string.Empty+PlayerPrefs.GetInt("BestScoreT"+LevelManagement.tier+"S"+i)+" XP";
			
			// Scenario pref 0 shows Locked, 1 shows Playable and 2 shows Completed; any other
			// value leaves the prefab's children as they were.
			if(PlayerPrefs.GetInt("Tier"+LevelManagement.tier+"Scenario"+i)==0){
				scenarioB[i].transform.FindChild("Locked").gameObject.SetActive (true);
				scenarioB[i].transform.FindChild("Completed").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild("Playable").gameObject.SetActive(false);
			}
			if(PlayerPrefs.GetInt("Tier"+LevelManagement.tier+"Scenario"+i)==1){
				scenarioB[i].transform.FindChild("Locked").gameObject.SetActive (false);
				scenarioB[i].transform.FindChild("Completed").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild("Playable").gameObject.SetActive(true);
			}
			if(PlayerPrefs.GetInt("Tier"+LevelManagement.tier+"Scenario"+i)==2){
				scenarioB[i].transform.FindChild("Locked").gameObject.SetActive (false);
				scenarioB[i].transform.FindChild("Completed").gameObject.SetActive(true);
				scenarioB[i].transform.FindChild("Playable").gameObject.SetActive(false);
			}
		}
		//Arrange
		for (int i = 0; i < quotient; i++) {
			while(index < parentx1){
				scenarioB[index].GetComponent<RectTransform>().anchoredPosition = new Vector3(parentV.x +remainer++ * (xinterval + w) + i, parentV.y + i * yinterval, parentV.z);
				index++;
			}
			remainer = 0;
			differ = n - parentx1;
			if (differ > quotientHold) {
				parentx1 += quotientHold;
			} else {
				parentx1 = n;
			}
		}
	}

	/// <summary>
	/// Runs while button i's Activated child stays active, pulsing the Active overlay of whichever
	/// of Playable or Completed is showing. Once another selection hides Activated, it clears both
	/// overlays and ends.
	/// </summary>
	IEnumerator scenarioBlink(int i){
		while(scenarioB[i].transform.FindChild("Activated").gameObject.activeInHierarchy){
			//TWO CASES
			alphaOscillate();
			if(scenarioB[i].transform.FindChild("Playable").gameObject.activeInHierarchy)
				scenarioB[i].transform.FindChild("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, alpha);
			else if(scenarioB[i].transform.FindChild("Completed").gameObject.activeInHierarchy)
				scenarioB[i].transform.FindChild("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255, 255, 255, alpha);
			// (A) if playable, set the active colour as normal
			// (B) if completed, set the active colour as normal
			yield return null;
		}
		scenarioB[i].transform.FindChild("Playable").transform.FindChild ("Active").GetComponent<Image> ().color = new Color32 (255, 255, 255, 0);
		scenarioB[i].transform.FindChild("Completed").transform.FindChild ("Active").GetComponent<Image> ().color = new Color32 (255, 255, 255, 0);
		yield return null;
	}

	/// <summary>
	/// State 1 lights the indicator green and any other value lights it red; the state is saved.
	/// </summary>
	void frCheck(int state){
		if (state == 1) {
			freeRoamLight.color = new Color32(44,216,30,255);
		} else {
			freeRoamLight.color = new Color32(244,5,5,255);
		}
		PlayerPrefs.SetInt ("roamCount", state);
	}

	void carCheck(int state){
		carValue.text = string.Empty +state;
		PlayerPrefs.SetInt ("carQR", state);
	}

	/// <summary>
	/// The compartment count stays within 1-5.
	/// </summary>
	public void carNFunc(){
		if(carCount != 1){
			carCount--;
			carCheck (carCount);
		}
	}

	public void carPFunc(){
		if(carCount != 5){
			carCount++;
			carCheck(carCount);
		}
	}

	/// <summary>
	/// Toggles between 0 and 1.
	/// </summary>
	public void freeRoamFunc(){
		if (roamCount == 0) {
			roamCount = 1;
		}else{
			roamCount = 0;
		}
		frCheck (roamCount);
	}

	/// <summary>
	/// Picks the first train of the current page (1, 4, 8 or 11), the lower bounds getTrainPage
	/// uses, and saves it.
	/// </summary>
	void setTrainCount(){
		if(trainPage == 4){
			trainCount = 11;
		}else if(trainPage == 3){
			trainCount = 8;
		}else if(trainPage == 2){
			trainCount = 4;
		}else if(trainPage == 1){
			trainCount = 1;
		}
		PlayerPrefs.SetInt ("trainQR", trainCount);
	}
	/// <summary>
	/// Slides the strip 550 units per second, about one second per page. -1 moves it right toward
	/// earlier pages and any other value moves it left. It snaps to exactly origX ± 550 at the end
	/// so frame-time rounding does not build up over many swipes, then clears QRflag.
	/// </summary>
	IEnumerator QRtrainSwitch(int pos){
		//Move it backwards
		if(pos == -1){
			while(trainButtonParent.GetComponent<RectTransform>().localPosition.x < origX + 550) {
				trainButtonParent.GetComponent<RectTransform> ().localPosition = new Vector3 (trainButtonParent.GetComponent<RectTransform> ().localPosition.x + 550 * Time.deltaTime, -52, 0);
				yield return null;
			}
			trainButtonParent.GetComponent<RectTransform> ().localPosition = new Vector3 (origX+550,-52,0);
			QRflag = false;
		}else{
			while(trainButtonParent.GetComponent<RectTransform>().localPosition.x > origX - 550) {
				trainButtonParent.GetComponent<RectTransform> ().localPosition = new Vector3 (trainButtonParent.GetComponent<RectTransform> ().localPosition.x - 550 * Time.deltaTime, -52, 0);
				yield return null;
			}
			trainButtonParent.GetComponent<RectTransform> ().localPosition = new Vector3 (origX-550,-52,0);
			QRflag = false;
		}
		yield return null;
	}

	/// <summary>
	/// The label and the sprite share the same weather id; the choice is saved.
	/// </summary>
	void weatherCheck(int state){
		weatherValue.text = SelectLanguage.messageTranslate(weatherName [state]);
		weatherImage.sprite = weather [state];
		PlayerPrefs.SetInt ("weatherQR", state);
	}

	void timeCheck(int state){
		timeValue.text = SelectLanguage.messageTranslate(timeName [state]);
		PlayerPrefs.SetInt ("timeQR", state);
	}

	/// <summary>
	/// Reads the to and from fields rather than only the argument, so callers set them first. From
	/// 2 and to 5 shows "3 STOPS", and a gap of 1 uses the singular. The name comes from the
	/// current route's row, and the choice is saved.
	/// </summary>
	void toCheck (int state){
		stopValue.text = string.Empty + Mathf.Abs (toCount - fromCount);
		if (Mathf.Abs (toCount - fromCount) == 1) {
			stopLabel.text = SelectLanguage.messageTranslate ("STOP");
		} else {
			stopLabel.text = SelectLanguage.messageTranslate ("STOPS");
		}
		toValue.text = stationName [routeCount, state];
		PlayerPrefs.SetInt ("toQR", state);
	}

	/// <summary>
	/// Same as toCheck, for the start station.
	/// </summary>
	void fromCheck (int state){
		stopValue.text = string.Empty + Mathf.Abs (toCount - fromCount);
		if (Mathf.Abs (toCount - fromCount) == 1) {
			stopLabel.text = SelectLanguage.messageTranslate ("STOP");
		} else {
			stopLabel.text = SelectLanguage.messageTranslate ("STOPS");
		}
		fromValue.text = stationName [routeCount, state];
		PlayerPrefs.SetInt ("fromQR", state);
	}

	/// <summary>
	/// Weather steps within 1-5; the time buttons below work the same way.
	/// </summary>
	public void weatherNFunc(){
		if(weatherCount != 1){
			weatherCount--;
			weatherCheck (weatherCount);
		}
	}
	
	public void weatherPFunc(){
		if(weatherCount != 5){
			weatherCount++;
			weatherCheck (weatherCount);
		}
	}

	public void timeNFunc(){
		if(timeCount != 1){
			timeCount--;
			timeCheck (timeCount);
		}
	}

	public void timePFunc(){
		if(timeCount != 5){
			timeCount++;
			timeCheck (timeCount);
		}
	}

	/// <summary>
	/// Steps down one station, skipping the destination: from 3 with to 2 lands on 1. If skipping
	/// would leave the range, it steps back instead, so from 2 with to 1 ends at 2 again.
	/// </summary>
	public void fromNFunc(){
		if(fromCount != 1){
			fromCount--;
			if(fromCount == toCount){
				if(fromCount != 1){
					fromCount--;
				}else
					fromCount++;
			}
			fromCheck (fromCount);
		}
	}
	
	/// <summary>
	/// Mirror of fromNFunc going up, bounded by totalStations: from 4 with to 5 lands on 6, and
	/// from 5 with to 6 stays at 5.
	/// </summary>
	public void fromPFunc(){
		if(fromCount != totalStations){
			fromCount++;
			if(fromCount == toCount){
				if(fromCount != totalStations){
					fromCount++;
				}else
					fromCount--;
			}
			fromCheck (fromCount);
		}
	}

	/// <summary>
	/// Same rule for the destination: it steps down and skips the start station.
	/// </summary>
	public void toNFunc(){
		if(toCount != 1){
			toCount--;
			if(fromCount == toCount){
				if(toCount != 1){
					toCount--;
				}else
					toCount++;
			}
			toCheck (toCount);
		}
	}
	
	/// <summary>
	/// Same rule for the destination going up, bounded by totalStations.
	/// </summary>
	public void toPFunc(){
		if(toCount != totalStations){
			toCount++;
			if(fromCount == toCount){
				if(toCount != totalStations){
					toCount++;
				}else
					toCount--;
			}
			toCheck (toCount);
		}
	}

	/// <summary>
	/// Sets and saves the route, then reloads the saved start and destination so their labels come
	/// from the new route's row. It then highlights route button r, sets the title and re-checks
	/// the lock. r must be 1-3, because only those buttons are looked up.
	/// </summary>
	public void routeInit(int r){
		routeCount = r;
		PlayerPrefs.SetInt ("routeQR", routeCount);
		fromCount = PlayerPrefs.GetInt ("fromQR");
		fromCheck (fromCount);
		toCount = PlayerPrefs.GetInt ("toQR");
		toCheck (toCount);
		for (int i = 1; i < route.Length; i++) {
			route[i].gameObject.GetComponent<Image>().color = menuUnsel;
		}
		route [r].gameObject.GetComponent<Image> ().color = menuSel;
		tierTitle.text = routeName [r];
		MS4lockCheck ();
	}

	/// <summary>
	/// Selects extra train 11-14 in the store and sets its label. Its price label reads OWNED when
	/// its pref is 1, and otherwise FREE for trains 13 and 14 and PURCHASE for 11 and 12. Its
	/// button is highlighted.
	/// </summary>
	public void buyAddlTrain(int trainID){
		selButton = trainID;
		switch (trainID) {
		case 11:
			storeTrainLabel.text = "FRENCH TRAIN 1";
			break;
		case 12:
			storeTrainLabel.text = "FRENCH TRAIN 2";
			break;
		case 13:
			storeTrainLabel.text = "RUSSIAN TRAIN 1";
			break;
		case 14:
			storeTrainLabel.text = "SPANISH TRAIN 1";
			break;
		}
		if(trainID == 13 || trainID == 14){
			if(PlayerPrefs.GetInt("addlTrain"+selButton) == 1){
				purchaseLabel.text = SelectLanguage.messageTranslate("OWNED");
			}else{
				purchaseLabel.text = SelectLanguage.messageTranslate("FREE");	
			}
		}else{
			if(PlayerPrefs.GetInt("addlTrain"+selButton) == 1){
				purchaseLabel.text = SelectLanguage.messageTranslate("OWNED");
			}else{
				purchaseLabel.text = SelectLanguage.messageTranslate("PURCHASE");	
			}
		}
		
		for (int i=11; i <storeTrain.Length;i++) {
			storeTrain[i].image.color = menuUnselGrey;
		}
		storeTrain[trainID].gameObject.GetComponent<Button> ().image.color = menuSel;
	}

	/// <summary>
	/// Selects tier a (1-3) in the store: only that tier's route page is shown, it is labelled
	/// OWNED when a is at most tierUnlocked, and its button is highlighted.
	/// </summary>
	public void storeRouteFunc(int a){
		selButton = a;
		storeTierLabel.text = "TIER "+a;
		for (int i=1; i<routePage.Length; i++) {
			routePage[i].SetActive(false);
		}
		routePageBase.SetActive (true);
		routePage [a].SetActive (true);

		if(selButton <= tierUnlocked){
			purchaseLabel.text = SelectLanguage.messageTranslate("OWNED");
		}else{
			purchaseLabel.text = SelectLanguage.messageTranslate("PURCHASE");
		}
		for (int i=1; i<4; i++) {
			storeRoute[i].gameObject.GetComponent<Button> ().image.color = menuUnsel;
			

		}
		storeRoute[a].gameObject.GetComponent<Button> ().image.color = menuSel;
	}
	/// <summary>
	/// Shows only store page a and highlights its tab; tab 1 preselects train 11.
	/// </summary>
	public void storeTabFunc(int a){
		for (int i=0; i<storePage.Length; i++) {
			 storeTab[i].image.color = menuUnsel;
			 storePage[i].SetActive(false);
		}
		storeTab[a].image.color = menuSel;
		storePage [a].SetActive (true);
		if(a==1){
			buyAddlTrain(11);
		}
	}

	/// <summary>
	/// Deletes local data for all five asset ids and rebuilds the download list, which then lists
	/// every bundle.
	/// </summary>
	public void deleteAssetFunc(){
		assetManager.deleteLocalData (0);
		assetManager.deleteLocalData (1);
		assetManager.deleteLocalData (2);
		assetManager.deleteLocalData (3);
		assetManager.deleteLocalData (4);
		ms10lockCheck ();
	}

	/// <summary>
	/// As with restoreFunc below, OnPurchased is subscribed before the request so it receives the
	/// result.
	/// </summary>
	public void removeAdFunc()
	{
		PluginManager.buyProductResult += OnPurchased;
		PluginManager.buyProduct ("removead");
	}
	public void restoreFunc()
	{
		PluginManager.buyProductResult += OnPurchased;
		PluginManager.restoreProduct ();
	}

	//TAP methods being called for specific menu states
	public void closeButton(){
		routePageBase.SetActive(false);
	}

	/// <summary>
	/// Values 0-6 show that options sub-page, and 7-16 run an action. Actions 7-11 reset
	/// optionState to 0, so back then leaves options. Actions 12-16 keep it nonzero, so back from
	/// the download menu that 12 opens goes through backButton's options branch to the options
	/// root. Action 14 submits both scores before showing the boards.
	/// </summary>
	public void switchOption (int i){
		optionState = i;
		if (optionState < 7) {
			for (int j = 0; j < optionMenu.Length; j++) {
				optionMenu [j].gameObject.SetActive (false);
			}

			optionMenu [i].gameObject.SetActive (true);
		}else {
			switch(optionState){
			case 7:
				showLangSelection();
				break;
			case 8:
				PluginManager.Analytics(13);
				Application.OpenURL(AdScript.rateIt[AdScript.game]);
				break;
			case 9:
				PluginManager.Analytics(16);
				Application.OpenURL("https://www.facebook.com/ExampleStudio");
				break;
			case 10:
				PluginManager.Analytics(12);
				Application.OpenURL(AdScript.moreGames[AdScript.platform]);
				break;
			case 11:
				PluginManager.Analytics(11);
				SendEmail(2);
				break;
			case 12:
				previousState = menuState;
				menuStateCheck(10);
				break;
			case 13:
				PluginManager.clearAccount();
				break;
			case 14:
				PluginManager.Analytics(14);
				PluginManager.submitScore(PlayerPrefs.GetInt("totalXPValue"),leaderboardIDs[AdScript.platform,1]);
				PluginManager.submitScore(PlayerPrefs.GetInt("playMeterValue"),leaderboardIDs[AdScript.platform,2]);
				PluginManager.showLeaderboards();
				break;
			case 15:
				PluginManager.Analytics(15);
				PluginManager.showAchievements();
				break;
			case 16:
				Application.OpenURL("https://twitter.com/exampleuser?lang=en");
				break;
			}
			if(optionState == 7 || optionState == 8 || optionState == 9 || optionState == 10 || optionState == 11)
				optionState = 0;
		}
		Canvas.ForceUpdateCanvases ();
	}

	/// <summary>
	/// Highlights b[0] when i is 0 and b[1] for any other value, and greys the other button.
	/// </summary>
	void buttonClickDown(Button[] b, int i){
		if (i == 0) {
			b[0].gameObject.GetComponent<Image>().color = menuSel;
			b[1].gameObject.GetComponent<Image>().color = new Color32(54,54,54,255);
		} else {
			b[1].gameObject.GetComponent<Image>().color = menuSel;
			b[0].gameObject.GetComponent<Image>().color = new Color32(54,54,54,255);
		}
	}

	/// <summary>
	/// Draws each two-way option from its saved pref.
	/// </summary>
	void optionButtonInit(){
		buttonClickDown(hint, PlayerPrefs.GetInt ("hint"));
		buttonClickDown (autohide, PlayerPrefs.GetInt ("autohide"));
		buttonClickDown (tutorial, PlayerPrefs.GetInt ("tutorial"));
		buttonClickDown (unit, PlayerPrefs.GetInt ("unit"));
		buttonClickDown (braking, PlayerPrefs.GetInt ("braking"));
		buttonClickDown (graphics, PlayerPrefs.GetInt ("graphics"));
		buttonClickDown (playService, PlayerPrefs.GetInt ("playService"));
	}

	public void optionToggleHint(int i){
		PlayerPrefs.SetInt ("hint", i);
		buttonClickDown(hint, i);
	}
	
	public void optionToggleAutohide(int i){
		PlayerPrefs.SetInt ("autohide", i);
		buttonClickDown(autohide, i);
	}
	
	public void optionToggleTutorial(int i){
		PlayerPrefs.SetInt ("tutorial", i);
		buttonClickDown(tutorial, i);
	}
	
	public void optionToggleUnit(int i){
		PlayerPrefs.SetInt ("unit", i);
		buttonClickDown(unit, i);
	}
	
	public void optionToggleBraking(int i){
		PlayerPrefs.SetInt ("braking", i);
		buttonClickDown(braking, i);
	}

	public void optionToggleGraphics(int i){
		PlayerPrefs.SetInt ("graphics", i);
		buttonClickDown(graphics, i);
	}

	public void optionTogglePlayService(int i){
		PlayerPrefs.SetInt ("playService", i);
		buttonClickDown(playService, i);
		// Choosing 0 starts PluginManager.PrimaryInit unless the connection is already up or in
		// progress.
		if (i == 0 && GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED && GooglePlayConnection.State != GPConnectionState.STATE_CONNECTING) {
			StartCoroutine(PluginManager.PrimaryInit(true));
		}
	}

	/// <summary>
	/// The first call loads the saved volumes into the sliders; later calls save them as ints, so
	/// 7.6 is stored as 7. The labels always show the sliders' current values.
	/// </summary>
	public void OnSliderChange(){
		if (!sliderFlag) {
			engine.value = PlayerPrefs.GetInt ("engineV");
			master.value = PlayerPrefs.GetInt ("masterV");
			sliderFlag = true;
		}else {
			PlayerPrefs.SetInt("engineV",(int)engine.value);
			PlayerPrefs.SetInt("masterV",(int)master.value);
		} 
		engineV.text = string.Empty + engine.value;
		masterV.text = string.Empty + master.value;
	}
	
	/// <summary>
	/// Same load-first, then save, scheme for the eight angle toggles, each stored as 0 or 1 under
	/// its index.
	/// </summary>
	public void OnAngleChange(){
		for (int i = 0; i<angle.Length; i++) {
			if (!angleFlag) {
				if (PlayerPrefs.GetInt ("angleisOn" + i) == 0) {
					angle [i].isOn = false;
				} else {
					angle [i].isOn = true;
				}
			}else{
				if(angle[i].isOn){
					PlayerPrefs.SetInt("angleisOn"+i,1);
				}else{
					PlayerPrefs.SetInt("angleisOn"+i,0);
				}
			}
		}
		angleFlag = true;
	}
	
	/// <summary>
	/// The gameType column picks the board for the last mode played.
	/// </summary>
	public void leaderboardFunc(){
		if (!debriefing) {
			PluginManager.showLeaderboard (leaderboardIDs [AdScript.platform, gameType]);
		}
	}
	
	/// <summary>
	/// Opens the penalty screen only after the results animation ends.
	/// </summary>
	public void penaltyBoxFunc(){
		if (!debriefing) {
			menuStateCheck (8);
		}
	}
	/// <summary>
	/// Storing 8 as previousState makes state 7's setup skip recalculation on the way back.
	/// </summary>
	public void penaltyBackFunc(){
		previousState = menuState;
		menuStateCheck(7);
		debriefing = false;
	}

	/// <summary>
	/// Resets all five toggles, rebuilds the missing list, and shows one toggle per missing id. Ids
	/// in compulsoryAsset are ticked and locked: with 0 and 3 missing and 3 compulsory, toggle 0
	/// ("Route 3 Environment") stays free and toggle 1 ("Tier 2 Trains") is ticked and locked. The
	/// message shows and next stays hidden only when nothing is missing, and compulsoryAsset is
	/// cleared for the next visit.
	/// </summary>
	private void ms10lockCheck(){
		for(int i=0 ; i<5; i++){
			assetToggle[i].gameObject.SetActive(false);
			assetToggleLabel[i].text = string.Empty;
			assetToggle[i].isOn = false;
			assetToggle[i].interactable = true;
		}
		nextLabel.text = "Download";
		checkAssetStatus ();
		next.gameObject.SetActive (false);
		assetMessage.gameObject.SetActive (true);
		for (int i=0 ; i<unavailableAssets.Count; i++) {
			assetToggle[i].gameObject.SetActive(true);
			assetToggleLabel[i].text = assetText[unavailableAssets[i]];
			assetToggle[i].isOn = false;
			for(int j = 0; j<compulsoryAsset.Count; j++){
				if(unavailableAssets[i] == compulsoryAsset[j]){
					assetToggle[i].interactable = false;
					assetToggle[i].isOn = true;
				}
			}
			assetMessage.gameObject.SetActive (false);
			next.gameObject.SetActive (true);
		}
		compulsoryAsset.Clear ();
	}
	/// <summary>
	/// Collects the ids 0-4 that are not downloaded, in ascending order.
	/// </summary>
	private void checkAssetStatus(){
		unavailableAssets.Clear ();
		for (int i=0 ; i<5; i++) {
			if(!isAssetAvailable(i)){
				unavailableAssets.Add(i);
			}
		}
	}
	//contains all asset ids to be downloaded, sort of download queue
	//function calls all the asset into cache and downloads all the assets if they are not already downloaded
	private
	IEnumerator assetQueuedDownload(){
		// Downloads the ticked items one after another. For each item it shows "(k/m)", subscribes
		// the per-item handler (and, on the last item, the final message handler), starts the
		// load, and waits until downloading clears. When the queue is done, scene index 0 loads.
		currentAsset = 0;
		iterator = 0;
		while(iterator < unavailableAssets.Count) {
			if(assetToggle[iterator].isOn){
				currentAsset++;
				//Until all assets are loaded do not proceed
				downloadingM.transform.FindChild("downloadAsset").GetComponent<Text>().text = "("+currentAsset+"/"+selectedAssets+")";
				Debug.Log("currentAsset: "+currentAsset+" selectedAssets"+selectedAssets);
				assetManager.downloadResultEvent += OnIndividualDownloadComplete;
				if(currentAsset == selectedAssets)
					assetManager.downloadResultEvent += OnDownloadComplete;
				StartCoroutine (assetManager.LoadAsset(unavailableAssets[iterator]));//Add those assets which are not downloaded
				downloading = true;
				while(downloading){
					yield return null;
				}
			}
			iterator++;
		}
		Application.LoadLevel(0);
	}
	/// <summary>
	/// Releases assetQueuedDownload's wait whatever the result, and unsubscribes so each download
	/// is counted once.
	/// </summary>
	public void OnIndividualDownloadComplete (DownloadResultData data)
	{
		assetManager.downloadResultEvent -= OnIndividualDownloadComplete;
		downloading = false;
	}
	/// <summary>
	/// Reports the outcome of the last queued download only.
	/// </summary>
	public void OnDownloadComplete (DownloadResultData data)
	{
		assetManager.downloadResultEvent -= OnDownloadComplete;
		if (data.success) {
			PluginManager.showMessage("Download Successful","The selected files have been downloaded.");
		}else{
			PluginManager.showMessage("Download Failed","Please try downloading the files again.");
		}
	}

	/// <summary>
	/// -1 marks content that ships with the game and is always available; any other id must report
	/// downloaded.
	/// </summary>
	private bool isAssetAvailable(int assetID){
		if (assetID == -1)
			return true;
		else if (assetManager.checkIfExists (assetID) != CheckResult.downloaded) {
			return false;
		}
		return true;
	}

	public void showLangSelection(){
		LevelManagement.languageMenu.SetActive(true);
	}
	public void hideLangSelection(){
		LevelManagement.languageMenu.SetActive(false);
	}

	/// <summary>
	/// Yes on the enjoy prompt leads to the rating prompt; no leads to the suggestion prompt.
	/// </summary>
	public void enjoyPopYes(){
				enjoyPop.SetActive(false);
				ratePop.SetActive(true);
	}
	public void enjoyPopNo(){
				enjoyPop.SetActive(false);
				suggestPop.SetActive(true);
	}
	public void suggestPopYes(){
				suggestPop.SetActive(false);
				SendEmail(1);
	}
	public void suggestPopNo(){
				suggestPop.SetActive(false);
	}
	/// <summary>
	/// Opens the rating page that AdScript selects for this game.
	/// </summary>
	public void ratePopYes(){
				ratePop.SetActive(false);
				Application.OpenURL(AdScript.rateIt[AdScript.game]);
	}
	public void ratePopNo(){
				ratePop.SetActive(false);
	}

	/// <summary>
	/// Builds a mailto link. Mode 1 is a suggestion carrying the version and device; mode 2 is an
	/// issue report that adds display and hardware details; other values send an empty subject and
	/// body. Both fields are escaped with MyEscapeURL.
	/// </summary>
	public static void SendEmail(int a){
		string email = "support@studio.example";
		string subject=string.Empty;
		string body=string.Empty;
		if(a == 1){
			subject = MyEscapeURL("Suggestions for Euro Train Simulator");
			body = MyEscapeURL("Game Version: "+AdScript.version+"\n"+"Device Model: "+SystemInfo.deviceModel+"\n"+"Device OS: "+SystemInfo.operatingSystem+"\n"+"\n\n\n\n\n\n");
		}
		if(a == 2){
			subject = MyEscapeURL("Reporting Issue in Euro Train Simulator");
			body = MyEscapeURL("Game Version: "+AdScript.version+"\n"+"Screen Resoution: "+Camera.main.aspect+"\n"+"Device Model: "+SystemInfo.deviceModel+"\n"+"Device OS: "+SystemInfo.operatingSystem+"\n"+"Graphics Device Name: "+SystemInfo.graphicsDeviceName+"\n"+"Graphics Memory Size: "+SystemInfo.graphicsMemorySize+"\n"+"System Memory Size: "+SystemInfo.systemMemorySize+"\n"+"Processor Type: "+SystemInfo.processorType+"\n"+"\n\n\n\n\n\n");
			}
		Application.OpenURL("mailto:"+email+"?subject="+subject+"&body="+body);
	}

	/// <summary>
	/// Exception report with the exception text and the option prefs, plus either MainController's
	/// tier and scenario (gameType 0) or the quick selections (any other gameType).
	/// </summary>
	public static void SendEmail(string s){
		string email = "support@studio.example";
		
		string subject=string.Empty;
		
		string body=string.Empty;
		
		string gameExcepSetting = string.Empty;
		
		string playerExcepSetting = string.Empty;
		if(gameType == 0){
			gameExcepSetting = "gameType: Career"+"\n"+"tier: "+MainController.tier+"\n"+"scenario: "+MainController.scenario;
			playerExcepSetting = "hint: "+PlayerPrefs.GetInt("hint") +"\n"+"autohide: "+
				PlayerPrefs.GetInt("autohide") +"\n"+ "tutorial: "+
				PlayerPrefs.GetInt("tutorial") +"\n"+ "unit: "+
				PlayerPrefs.GetInt("unit") +"\n"+ "graphics: "+
				PlayerPrefs.GetInt("graphics") +"\n"+
				"braking: "+PlayerPrefs.GetInt("braking");
		}else{
			gameExcepSetting = "gameType: Quick Mode"+"\n"+"route: "+
				routeCount +"\n"+
				"from: "+fromCount +"\n"+
				"to: "+toCount +"\n"+
				"train: "+trainCount +"\n"+
				"weather: "+weatherCount +"\n"+
				"time: "+timeCount +"\n"+
				"compartments: "+carCount;
			playerExcepSetting = "hint: "+PlayerPrefs.GetInt("hint") +"\n"+
				"autohide: "+PlayerPrefs.GetInt("autohide") +"\n"+
				"tutorial: "+PlayerPrefs.GetInt("tutorial") +"\n"+
				"unit: "+PlayerPrefs.GetInt("unit") +"\n"+
				"graphics: "+PlayerPrefs.GetInt("graphics") +"\n"+
				"braking: "+PlayerPrefs.GetInt("braking") +"\n"+
				"roamCount: "+PlayerPrefs.GetInt("roamCount") +"\n"+
				"carQR: "+PlayerPrefs.GetInt("carQR");
		}
		subject = MyEscapeURL("Exception in Euro Train Simulator");
		body = MyEscapeURL("Game Version: "+AdScript.version+"\n"+"Screen Resoution: "+Screen.currentResolution+"\n"+"Device Model: "+SystemInfo.deviceModel+"\n"+"Device OS: "+SystemInfo.operatingSystem+"\n"+"Graphics Device Name: "+SystemInfo.graphicsDeviceName+"\n"+"Graphics Memory Size: "+SystemInfo.graphicsMemorySize+"\n"+"System Memory Size: "+SystemInfo.systemMemorySize+"\n"+"Processor Type: "+SystemInfo.processorType+"\n"+"\n\n\n\n\n\n"+"Exception: "+s+"\n\n\n\n\n\n"+"Player Setting Info: "+playerExcepSetting+"\n\n\n\n\n\n"+"Game Setting Info: "+gameExcepSetting);
		Application.OpenURL("mailto:"+email+"?subject="+subject+"&body="+body);
	}


	public static string MyEscapeURL (string url)
	{
		//Using WWW.EscapeUrl() instead of UnityWebRequest.EscapeURL() because the latter doesn't work in Unity 5.0.3
		return WWW.EscapeURL(url).Replace ("+", "%20");
	}

	/// <summary>
	/// Keeps the best score per tier and scenario; only a strictly higher score replaces it.
	/// </summary>
	void saveScore(int score)
	{
		if (score > PlayerPrefs.GetInt("BestScoreT" + LevelManagement.tier + "S" + LevelManagement.scenario))
			PlayerPrefs.SetInt("BestScoreT" + LevelManagement.tier + "S" + LevelManagement.scenario, score);
	}
	
	/// <summary>
	/// Computes the results and reveals them one line at a time with short waits, then starts the
	/// matching meter. Both XP circles start at the saved total out of the level's maximum, and
	/// difference is the XP left to the next level: a max of 500 with 320 saved gives 180.
	/// Timeliness and accuracy are summed over the stations after the start up to the end, and each
	/// average uses integer division by totalStops.
	/// </summary>
	IEnumerator xpValueCalculation()
	{
		if (gameType == 1) {
			xpMeter.SetActive (true);
			playMeter.SetActive (false);
		} else {
			xpMeter.SetActive (false);
			playMeter.SetActive (true);
			playMeterValue.text = string.Empty+PlayerPrefs.GetInt("playMeterValue");
			playCircle.GetComponent<EnergyBarRenderer>().effectSmoothChange = false;
			playCircle.GetComponent<EnergyBar>().valueCurrent = 0;
		}
		int totalStops;
		int firstStop;
		int lastStop;
		previousTotal = PlayerPrefs.GetInt ("previousTotal");
		careerLevel = PlayerPrefs.GetInt ("careerLevel");
		difference = 0;
		
		scenarioValue.text = string.Empty;
		timelinessValue.text = string.Empty;
		accuracyValue.text = string.Empty;
		finishValue.text = string.Empty;
		penaltyValue.text = string.Empty;
		tXPValue.text = string.Empty;
		xpMeterLevValue.text = string.Empty + careerLevel;
		
		circleNew.GetComponent<EnergyBar> ().valueMax = MaxXPperLevel [careerLevel];
		circleOld.GetComponent<EnergyBar> ().valueMax = MaxXPperLevel [careerLevel];
		circleNew.GetComponent<EnergyBarRenderer> ().guiDepth = 0;
		circleNew.GetComponent<EnergyBarRenderer> ().textureBarColor = new Color32 (225, 90, 0, 255);
		circleOld.GetComponent<EnergyBarRenderer> ().guiDepth = 1;
		circleOld.GetComponent<EnergyBarRenderer> ().textureBarColor = new Color32 (225, 90, 0, 255);
				
		circleNew.GetComponent<EnergyBarRenderer> ().effectSmoothChange = false;
		circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = false;
			
		circleNew.GetComponent<EnergyBar> ().valueCurrent = previousTotal;
		circleOld.GetComponent<EnergyBar> ().valueCurrent = previousTotal;
		circleOld.GetComponent<EnergyBarRenderer> ().textureBarColor = new Color32 (225, 207, 8, 255);
		
		difference = circleOld.GetComponent<EnergyBar> ().valueMax - circleOld.GetComponent<EnergyBar> ().valueCurrent;
		
		totalStops = MainController.totalStation;
		firstStop = MainController.startingStation;
		lastStop = MainController.endingStation;
		int stationCount = MainController.stCount;
		for (int i = firstStop + 1; i <= lastStop; i++) {
			timeliScore = timeliScore + MainController.timeliness [i];
			accuracyScore = accuracyScore + MainController.accuracy [i];
		}
		// The progress score counts stations reached past the start: stCount 4, start 1 and 6
		// stops gives 100 * 3 / 6 = 50. It is 0 unless MainController.stopped is set.
		if (MainController.stopped) {
			scenarioScore = (100 * (stationCount - firstStop)) / totalStops;
		} else {
			scenarioScore = 0;
		}
		
		if (MainController.successState == 1) {
			finishScore = 100;
		} else
			finishScore = 0;
		
		//WAIT
		yield return new WaitForSeconds (0.3f);
		scenarioValue.text = string.Empty+scenarioScore;
		yield return new WaitForSeconds (0.3f);
		finishValue.text = string.Empty+finishScore;
		yield return new WaitForSeconds (0.3f);
		timeliScore /= totalStops;
		timelinessValue.text = string.Empty+timeliScore;
		yield return new WaitForSeconds (0.3f);
		accuracyScore /= totalStops;
		accuracyValue.text = string.Empty+accuracyScore;
		yield return new WaitForSeconds (0.3f);
		// In the penalty breakdown, each total is 10 per speed count, 30 per signal count, 50 per
		// station count and 20 per emergency brake count.
		penaltyScore = SignalMechanism.totalPenalty;
		penaltyValue.text = string.Empty+penaltyScore;
		
		speedValue.text = string.Empty + SignalMechanism.speedP;
		signalValue.text = string.Empty+ SignalMechanism.signalP;
		stationValue.text = string.Empty + SignalMechanism.stationP;
		emBrakeValue.text = string.Empty + SignalMechanism.brakeP;
		speedTotal.text = string.Empty + SignalMechanism.speedP * 10;
		signalTotal.text = string.Empty + SignalMechanism.signalP * 30;
		stationTotal.text = string.Empty + SignalMechanism.stationP * 50;
		emBrakeTotal.text = string.Empty + SignalMechanism.brakeP * 20;
		
		//WAIT
		yield return new WaitForSeconds (0.5f);
		// Total = progress + finish + timeliness + accuracy - penalties, so 50 + 100 + 80 + 70 -
		// 30 = 270. Only a successful run saves the total, adds it to totalXPValue, submits the
		// mode's leaderboard score and, for gameType 1, completes the scenario.
		totalScore = scenarioScore + finishScore + timeliScore + accuracyScore - penaltyScore;
		if (MainController.successState == 1) {
			saveScore (totalScore);
			PlayerPrefs.SetInt ("totalXPValue", PlayerPrefs.GetInt ("totalXPValue") + totalScore);
			if(gameType ==1 ){
				PluginManager.submitScore(PlayerPrefs.GetInt("totalXPValue"),leaderboardIDs[AdScript.platform,gameType]);
				completeScenario (LevelManagement.tier, LevelManagement.scenario);
			}else{
				PluginManager.submitScore(PlayerPrefs.GetInt("playMeterValue"),leaderboardIDs[AdScript.platform,gameType]);
			}
		}
		tXPValue.text = string.Empty+totalScore;
		// A negative total is shown briefly, then shown as 0 and passed to the meter as 0.
		if(totalScore<0){
			yield return new WaitForSeconds (0.3f);
			totalScore = 0;
			tXPValue.text = string.Empty+totalScore;
		}
		//WAIT
		yield return new WaitForSeconds (0.3f);
		if (gameType == 1) {
			StartCoroutine (xpMeterCalculation (totalScore));
		} else {
			StartCoroutine(playMeterCalculation());
		}
		yield return null;
	}

	/// <summary>
	/// On success, the play circle fills to its maximum, and the loop waits until the drawn value
	/// is within 0.001 of the target before adding one to the saved simulation count. An
	/// interstitial follows when ads are on, and debriefing then clears.
	/// </summary>
	IEnumerator playMeterCalculation(){
		if (MainController.successState == 1) {
			//WAIT
			int pp = PlayerPrefs.GetInt("playMeterValue");
			playCircle.GetComponent<EnergyBarRenderer>().effectSmoothChange = true;
			playCircle.GetComponent<EnergyBar>().valueCurrent = playCircle.GetComponent<EnergyBar>().valueMax;
			while(playCircle.GetComponent<EnergyBar>().ValueF- playCircle.GetComponent<EnergyBarRenderer>().actualDisplayValue >0.001f){
				yield return null;
			}
			pp++;
			playMeterValue.text = string.Empty+pp;
			PlayerPrefs.SetInt("playMeterValue",pp);
			yield return new WaitForSeconds (0.1f);
		}
		if (PlayerPrefs.GetInt ("showAd") == 1) {
			adObject.ShowInterstitial ();
		}
		debriefing = false;
		yield return null;
	}
	
	/// <summary>
	/// Handles three cases against difference, the XP left in the level. Below it, the gain is
	/// added and saved: 320 of 500 plus 100 gives 420. At or above it, the circle fills first. If
	/// the gain is past difference, the level rises, both circles reset, the new level's maximum
	/// applies, and the overflow is shown and saved: a gain of 250 gives level + 1 with 70. An
	/// exactly equal gain keeps the level and saves the full bar (500).
	/// </summary>
	IEnumerator xpMeterCalculation(int newTotal)
	{
		if (newTotal < difference && newTotal < circleOld.GetComponent<EnergyBar> ().valueCurrent) {
			circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = true;
			circleOld.GetComponent<EnergyBar> ().valueCurrent = circleOld.GetComponent<EnergyBar> ().valueCurrent + newTotal;
			PlayerPrefs.SetInt ("previousTotal", circleOld.GetComponent<EnergyBar> ().valueCurrent);
		} else if (newTotal >= difference) {
			overflow = newTotal - difference;
			
			circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = true;
			circleOld.GetComponent<EnergyBar> ().valueCurrent = circleOld.GetComponent<EnergyBar> ().valueMax;
			while (circleOld.GetComponent<EnergyBar> ().ValueF - circleOld.GetComponent<EnergyBarRenderer> ().actualDisplayValue > 0.001f) {
				yield return null;
			}
			if (newTotal != difference) {
				careerLevel = careerLevel + 1;
				
				circleNew.GetComponent<EnergyBarRenderer> ().guiDepth = 1;
				circleOld.GetComponent<EnergyBarRenderer> ().guiDepth = 0;
				circleNew.GetComponent<EnergyBarRenderer> ().effectSmoothChange = false;
				circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = false;
				circleNew.GetComponent<EnergyBar> ().valueCurrent = 0;
				circleOld.GetComponent<EnergyBar> ().valueCurrent = 0;
				
				//WAIT
				yield return new WaitForSeconds (0.2f);
				xpMeterLevValue.text = string.Empty+careerLevel;
				circleOld.GetComponent<EnergyBarRenderer> ().textureBarColor = new Color32 (225, 207, 8, 255);
				circleOld.GetComponent<EnergyBar> ().valueMax = MaxXPperLevel [careerLevel];
				
				yield return new WaitForSeconds (0.2f);
				circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = true;
				circleOld.GetComponent<EnergyBar> ().valueCurrent = overflow;
				PlayerPrefs.SetInt ("previousTotal", overflow);
			} else {
				PlayerPrefs.SetInt ("previousTotal", circleOld.GetComponent<EnergyBar> ().valueCurrent);
			}
		} else {
			// Reached when the gain is below difference but not below the saved total, e.g. 50 of
			// 400 plus 100 gives 150. It does the same as the first case.
			circleOld.GetComponent<EnergyBarRenderer> ().effectSmoothChange = true;
			circleOld.GetComponent<EnergyBar> ().valueCurrent = circleOld.GetComponent<EnergyBar> ().valueCurrent + newTotal;
			PlayerPrefs.SetInt ("previousTotal", circleOld.GetComponent<EnergyBar> ().valueCurrent);
		}
		// Saves the level and re-checks tier unlocks before the ad and before debriefing clears.
		PlayerPrefs.SetInt ("careerLevel", careerLevel);
		unlockTier();
		// I am assuming user Backs out after he sees this UI
		yield return new WaitForSeconds (0.1f);
		if (PlayerPrefs.GetInt ("showAd") == 1) {
			adObject.ShowInterstitial ();
		}
		debriefing = false;
		yield return null;
	}

	/// <summary>
	/// Static so purchase callbacks can call it. With tier 1 unlocked, any tier-0 scenario from
	/// index 11 to 14 that is playable or completed grants tier 2; with tier 2 unlocked, the same
	/// check on tier 1 grants tier 3. The break stops the loop after one grant, so one call raises
	/// the tier by at most one. It then mirrors the pref, looks up the unlocked train count, and
	/// sets route locks 2-3 and tier icons 1-3 against the new value.
	/// </summary>
	public static void unlockTier(){
		try{
			//If no tiers are unlocked, current tier is tier  1, read tier2 values and set that 
			//else read next tier values and set that
			for(int i=11; i<15; i++){
				if(PlayerPrefs.GetInt("tierUnlocked") == 1){
					if(PlayerPrefs.GetInt("Tier0Scenario"+i) == 1 || PlayerPrefs.GetInt("Tier0Scenario"+i) == 2){
						PlayerPrefs.SetInt("tierUnlocked",2);
						PluginManager.showMessage("TIER 2 UNLOCKED","You have successfully unlocked TIER 2 of Euro Train Simulator.");
						Debug.Log("You have successfully unlocked TIER 2 of Euro Train Simulator");
						break;
						}
				}else if(PlayerPrefs.GetInt("tierUnlocked") == 2){
					if(PlayerPrefs.GetInt("Tier1Scenario"+i) == 1 || PlayerPrefs.GetInt("Tier1Scenario"+i) == 2){
						PlayerPrefs.SetInt("tierUnlocked",3);
						PluginManager.showMessage("TIER 3 UNLOCKED","You have successfully unlocked TIER 3 of Euro Train Simulator.");
						Debug.Log("You have successfully unlocked TIER 3 of Euro Train Simulator");
						break;
					}
				}
			}
			tierUnlocked = PlayerPrefs.GetInt ("tierUnlocked");
			QRtrainsUnlocked = LevelManagement.QRtrainsPerTier [tierUnlocked];
			for (int i = 2; i <= 3; i++) {
				QRrouteLock[i].gameObject.SetActive(false);
				if (i > tierUnlocked){
					QRrouteLock[i].gameObject.SetActive(true);
				}
			}
			for (int i = 1; i < tierUnImage.Length; i++) {
				tierUnImage [i].SetActive (true);
				if (i > tierUnlocked)
					tierUnImage [i].SetActive (false);
			}
		

		}catch(System.Exception e){
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	/// <summary>
	/// A scenario is marked completed (2) only once, and only that first completion unlocks the
	/// next scenario.
	/// </summary>
	void completeScenario(int tier, int scenario){
		if(PlayerPrefs.GetInt("Tier"+tier+"Scenario"+scenario) != 2){
			PlayerPrefs.SetInt("Tier"+tier+"Scenario"+scenario, 2);
			unlockScenario (tier, scenario);
		}
	}
	
	/// <summary>
	/// Walks forward from j to the first locked scenario and makes it playable, passing over
	/// completed or playable ones up to index 14. Called with the scenario just completed, it first
	/// steps past that one: completing 3, with 4 completed and 5 locked, unlocks 5.
	/// </summary>
	void unlockScenario(int i, int j){
		if (PlayerPrefs.GetInt ("Tier" + i + "Scenario" + j) == 0) {
			PlayerPrefs.SetInt ("Tier" + i + "Scenario" + j, 1);
		} else if (j < 14) {
			j = j + 1;
			unlockScenario (i, j);
		}
	}

}
