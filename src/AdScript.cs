/*
 * Sets up AdMob banner and interstitial ads through the Android AdMob controller, taking ad unit
 * IDs from the table row chosen by game. Start creates the banner and sets the interstitial unit.
 * Init is a coroutine that adds a keyword, loads the interstitial, shows the banner and starts a
 * 15-second refresh loop. Show, hide and refresh calls report exceptions to PluginManager instead
 * of throwing.
 */
using UnityEngine;
using System.Collections;

public class AdScript : MonoBehaviour
{
		public bool bannerRefresh = false;
		
		
    public static string version = "2.3.1";
    public static int bundleCode = 48;
    public static bool adscriptInit = true;


		public static int platform = 1;
		public static int game = 12;

		/// <summary>
		/// Rows are indexed by game. Column 0 holds the banner unit and column 1 the interstitial
		/// unit, so game 12 reads both IDs from row 12. game must stay between 0 and 13, or the
		/// lookup throws IndexOutOfRangeException.
		/// </summary>
		public static string[,] adUnitIDCollection = {
				{"", ""},
				{"ca-app-pub-0000000000000000/0000000001", "ca-app-pub-0000000000000000/0000000002"}, //Irish
				{"ca-app-pub-0000000000000000/0000000003", "ca-app-pub-0000000000000000/0000000004"}, //Arab
				{"ca-app-pub-0000000000000000/0000000005", "ca-app-pub-0000000000000000/0000000006"}, // Turkish
				{"ca-app-pub-0000000000000000/0000000007", "ca-app-pub-0000000000000000/0000000008"}, //Rusian
				{"ca-app-pub-0000000000000000/0000000009", "ca-app-pub-0000000000000000/0000000010"}, //Chinese
				{"ca-app-pub-0000000000000000/0000000011", "ca-app-pub-0000000000000000/0000000012"}, //Chinese HK
				{"ca-app-pub-0000000000000000/0000000013", "ca-app-pub-0000000000000000/0000000014"}, //EuroTruck Parking HD
				{"ca-app-pub-0000000000000000/0000000015", "ca-app-pub-0000000000000000/0000000016"}, //EuroTruck Traffic HD
				{"ca-app-pub-0000000000000000/0000000017", "ca-app-pub-0000000000000000/0000000018"}, //Spanish
				{"ca-app-pub-0000000000000000/0000000019", "ca-app-pub-0000000000000000/0000000020"}, // Italian
				{"ca-app-pub-0000000000000000/0000000021", "ca-app-pub-0000000000000000/0000000022"}, //German
				{"ca-app-pub-0000000000000000/0000000023", "ca-app-pub-0000000000000000/0000000024"}, //Portuguese
				{"", ""}
		};
	
		public static string[] rateIt = {
				"",  //Amzn BusDriverHK
				"http://play.google.com/store/apps/details?id=com.examplegames.ToyCarChallenge",  //Irish
				"itms-apps://itunes.apple.com/app/id000000001",  //Arab
				"http://play.google.com/store/apps/details?id=com.examplegames.BusDriverHK",  //Turkish
				"itms-apps://itunes.apple.com/app/id000000002",  //Russian
				"itms-apps://itunes.apple.com/app/id000000003",  //Chinese
				"itms-apps://itunes.apple.com/app/id000000004", //Chinese HK
				"itms-apps://itunes.apple.com/app/id000000005", // EuroTruck Parking HD
				"itms-apps://itunes.apple.com/app/id000000006", // EuroTruck Traffic HD
				"itms-apps://itunes.apple.com/app/id000000007",  //Spanish
				"http://play.google.com/store/apps/details?id=com.examplegames.TrainSimLite",  //Italian
				"itms-apps://itunes.apple.com/app/id000000008",  //German
				"http://play.google.com/store/apps/details?id=com.examplegames.EuroTrainSim",  //Portuguese
				""
		};
		 
		public static string[] moreGames = {
				"itms-apps://itunes.apple.com/artist/id000000000",
				"http://play.google.com/store/apps/developer?id=Example%20Games",
				""
		};
		 
		
		/// <summary>
		/// banner is assigned inside RequestBanner, so the handlers can only be attached after it
		/// runs; otherwise they would reach a null or previous banner.
		/// </summary>
		void Start() {
				RequestBanner();
				RequestInterstitial();
				
				banner.OnFailedLoadingAction += OnFailedLoadingAction;
				banner.OnLoadedAction += OnLoadedAction;
		}
		
		/// <summary>
		/// bannerRefresh must be true before BannerPop starts, because the loop tests it first and
		/// would exit at once.
		/// </summary>
		public IEnumerator Init() {
				createAdRequestAndroid();
				SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();	
				bannerShow ();
				bannerRefresh = true;
				StartCoroutine (BannerPop ()); 
				yield return null;
		}

    /// <summary>
    /// The field is static, so all AdScript instances share one banner and each RequestBanner call
    /// replaces it.
    /// </summary>
    public static GoogleMobileAdBanner banner;

    public void RequestBanner()
    {
        // The controller is initialised with the banner unit ID; the interstitial ID is set
        // separately in RequestInterstitial.
        SA_Singleton<AndroidAdMobController>.Instance.Init(adUnitIDCollection[game, 0]);
        if (InputController.aspectRatio == 0)
        {
					banner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter,
					                                                                      GADBannerSize.SMART_BANNER);
        }
				
        else
        {
            banner = SA_Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter,
                GADBannerSize.SMART_BANNER); 
        }
    }

  public void RequestInterstitial()
    {
        SA_Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(adUnitIDCollection[game, 1]);     
    }
    
    public void createAdRequestAndroid()
    {
        SA_Singleton<AndroidAdMobController>.Instance.AddKeyword("game");
    }
    
    public void bannerHide()
    {
				// If banner is still null because RequestBanner has not run, the
				// NullReferenceException is caught and its stack trace goes to PluginManager.
				try {
						banner.Hide ();
				} catch (System.Exception ex) {
						PluginManager.handleException (ex.StackTrace.ToString ());
				}
    }
    
    public void bannerShow()
    {
				try {
						banner.Show ();
				} catch (System.Exception ex) {
						PluginManager.handleException (ex.StackTrace.ToString ());
				}
    }
    
    public void refreshBanner()
    {
				try {
						banner.Refresh ();
				} catch (System.Exception ex) {
						PluginManager.handleException (ex.StackTrace.ToString ());
				}
    }
    
    /// <summary>
    /// Refreshes at once and then every 15 seconds. Clearing bannerRefresh ends the loop after the
    /// current wait, with no further refresh.
    /// </summary>
    public IEnumerator BannerPop() {
				while ( bannerRefresh ) {
						refreshBanner();
						yield return new WaitForSeconds(15f);
				}
				yield return null;
		}

    public void ShowInterstitial()
    {
				try {
						SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd ();

				} catch (System.Exception ex) {
						PluginManager.handleException (ex.StackTrace.ToString ());
				}
	
    }

    /// <summary>
    /// The parameter is the banner raising the event. Unsubscribing means only the first successful
    /// load is handled, and that load hides the banner when scene index 0 is active.
    /// </summary>
    private void OnLoadedAction(GoogleMobileAdBanner banner) {
        banner.OnLoadedAction -= OnLoadedAction;
				if (Application.loadedLevel == 0) bannerHide();
    }

    /// <summary>
    /// Unsubscribes itself and does nothing else, so later load failures are not handled here.
    /// </summary>
    private void OnFailedLoadingAction(GoogleMobileAdBanner banner) {
        banner.OnFailedLoadingAction -= OnFailedLoadingAction;
    }

}
