// The main menu's jobs (language, career, quick mode, store, options, sign-in, downloadable content, rating, the back
// button, exception mails, ads), each played through the example as a player would, with its own data folder.
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Play;

/// <summary>
/// Each test drives the example through Play.Run with a newline-separated script of waits, calls,
/// input and show or prefs dumps, and reads the returned console text. Tests that need state to
/// survive a relaunch pass the same data folder to more than one run.
/// </summary>
public class MainMenuTests
{
	/// <summary>
	/// Counts output lines that begin with part, comparing ordinally. For output "RatePop:
	/// A\nx\nRatePop: B" and part "RatePop:" the result is 2. A match only counts at the start of a
	/// line, so text that appears mid-line is ignored.
	/// </summary>
	static int Count(string output, string part)
	{
		return output.Split('\n').Count(l => l.StartsWith(part, StringComparison.Ordinal));
	}

	[Fact]
	public void FirstLaunchWritesDefaultsAndAsksTheLanguageLaterLaunchesDoNot()
	{
		// One folder serves both runs, so the second run starts from what the first one saved.
		string dir = Play.NewDataDir();
		string first = Play.Run("wait 0.1\ncall MenuScript.homeScreenFunc 1\nshow\nwait 2\ncall MenuScript.homeScreenFunc 1\nshow\ncall MenuScript.optionToggleHint 0\nprefs", dir);
		InOrder(first, "[scene] MainMenu", "[analytics] tracking started", "LanguageMenu: SELECT LANGUAGE", "NextLabel: SELECT");
		// homeScreenFunc 1 is called twice here, yet the SELECT label must appear only once.
		Assert.Equal(1, Count(first, "NextLabel: SELECT"));
		Assert.DoesNotContain("Exception", first);   // the asset list's fetch fails without the asset server
		// Each pref is wrapped in newlines so it must match a whole line of the dump. "unit=1"
		// cannot then be satisfied by a longer key or value such as "unit=10".
		foreach (string pref in new[] { "tierUnlocked=1", "Language=English", "showAd=1", "Tier0Scenario2=1", "Tier0Scenario3=0",
			"Tier2Scenario0=1", "engineV=5", "masterV=10", "angleisOn6=1", "unit=1", "braking=1", "playService=1", "addlTrain13=1", "popCount=1" })
			Assert.Contains("\n" + pref + "\n", first);

		// A second launch in the same folder. hint=0 comes from the first run's optionToggleHint 0
		// call, and popCount has moved from 1 to 2.
		string second = Play.Run("wait 2\nshow\nprefs", dir);
		Assert.DoesNotContain("LanguageMenu: SELECT LANGUAGE", second);
		Assert.Contains("\nhint=0\n", second);
		Assert.Contains("\npopCount=2\n", second);
	}

	[Fact]
	public void ChosenLanguageTranslatesLabelsNowAndMessagesNextLaunch()
	{
		string dir = Play.NewDataDir();
		// The language is chosen in the first run. The labels on the screen are expected in German
		// in that same run, before any relaunch.
		string first = Play.Run("wait 2\ncall SelectLanguage.chooseLanguage German\ncall MenuScript.hideLangSelection\nshow\nprefs", dir);
		InOrder(first, "careerLabel: KARRIERE", "quickLabel: SCHNELLES SPIEL", "tierLabel: STUFE 1", "Language=German");
		Assert.DoesNotContain("LanguageMenu: SELECT LANGUAGE", first);

		// The second run in the same folder expects German in the locked-tier message and in the
		// weather and time values as well.
		string second = Play.Run("wait 2\ncall MenuScript.homeScreenFunc 0\ncall MenuScript.tierSelect 1\nshow", dir);
		InOrder(second, "careerLabel: KARRIERE", "NextLabel: JETZT FREISCHALTEN", "tierValue: STUFE 2",
			"panelLockedValue: BEENDE 10 SZENARIEN VON STUFE 1\nZUM FREISCHALTEN VON STUFE 2", "weatherValue: KLAR", "timeValue: MORGEN");
	}

	[Fact]
	public void CareerShowsScenariosSwipesToALockedTierThatOffersTheStoreAndStartsTheRoute()
	{
		// The drag from x 1500 to 1000 at y 500 is a 500-pixel leftward swipe, which brings up the
		// locked tier 2. The reverse drag later returns to tier 1 so that nextButton starts the
		// route.
		string output = Play.Run(string.Join("\n",
			"wait 2", "call MenuScript.homeScreenFunc 0", "call MenuScript.tierSelect 0", "wait 1",
			"call MenuScript.scenarioSelected 1", "call MenuScript.scenarioSelected 5", "wait 1", "show", "prefs",
			"down 1500 500", "move 1000 500", "up", "wait 1", "show", "call MenuScript.nextButton", "show",
			"call MenuScript.backButton", "wait 1", "down 1000 500", "move 1500 500", "up", "wait 1", "show",
			"call MenuScript.nextButton", "wait 1"));
		InOrder(output, "tierValue: TIER 1", "CtimeValue: 18:00", "CxpValue: 400 XP", "CscenarioValue: SCENARIO 2",
			"CtoValue: Munich", "CfromValue: Gröbenzell", "scenarioText: Scenario 15", "LastPressedScenario0=1",
			"NextLabel: UNLOCK NOW", "tierValue: TIER 2", "panelLockedValue: COMPLETE 10 SCENARIOS OF TIER 1\nTO UNLOCK TIER 2",
			"purchaseLabel: PURCHASE", "storeTierLabel: TIER 2",
			"NextLabel: BEGIN", "tierValue: TIER 1", "CscenarioValue: SCENARIO 2",
			"[analytics] event Career / Pressed / Route", "[scene] Route1");
		// Scenarios 4 to 15 of a new career are locked; the locked scenario 6 was not taken.
		Assert.Equal(3 * 12, Count(output, "Locked: LOCKED"));
		// scenarioSelected 1 shows as SCENARIO 2, so scenarioSelected 5 is scenario 6. Because it
		// never appears, selecting a locked scenario left the earlier choice in place.
		Assert.DoesNotContain("SCENARIO 6", output);
	}

	[Fact]
	public void QuickModeTrainAndRouteChoicesAreSavedAndStartTheRoute()
	{
		// Swipes and swipeN step through the trains, and the P functions step through weather,
		// time, destination and cars. The prefs dump after routeInit 1 holds the QR values that
		// are saved before the route starts.
		string output = Play.Run(string.Join("\n",
			"wait 2", "call MenuScript.homeScreenFunc 1", "down 1500 500", "move 1000 500", "up", "wait 1", "show",
			"call MenuScript.nextButton", "show", "call MenuScript.backButton", "call MenuScript.swipeN 3", "wait 1",
			"call MenuScript.nextButton", "show", "call MenuScript.weatherPFunc", "call MenuScript.timePFunc",
			"call MenuScript.toPFunc", "call MenuScript.carPFunc", "call MenuScript.freeRoamFunc", "show",
			"call MenuScript.routeInit 2", "show", "call MenuScript.routeInit 1", "prefs", "call MenuScript.nextButton", "wait 1"));
		InOrder(output, "NextLabel: UNLOCK NOW", "bottomBarText: PLAY THIS TRAIN BY UNLOCKING TIER 2 IN CAREER MODE",
			"trainTierValue: TIER 2", "storeTierLabel: TIER 2",
			"NextLabel: BEGIN", "trainTierValue: TIER 1", "tierTitle: AUGSBURG ⇌ MUNICH", "fromValue: Munich", "toValue: Gröbenzell",
			"carValue: 4", "weatherValue: OVERCAST", "timeValue: NOON", "stopValue: 2", "toValue: Olching",
			"NextLabel: UNLOCK NOW", "bottomBarText: PLAY THIS ROUTE BY UNLOCKING TIER 2 IN CAREER MODE", "tierTitle: FRANKFURT ⇌ COLOGNE",
			"carQR=4", "roamCount=1", "routeQR=1", "timeQR=2", "toQR=3", "trainQR=1", "weatherQR=2", "[scene] Route1");
	}

	[Fact]
	public void StoreSaysWhatIsOwnedAndTheUnpaidBillingBuysAndRestoresNothing()
	{
		// Store tabs and routes are chosen by index. Tier 1 is owned, tier 3 needs tier 2, and
		// buying tier 2, buying removead and restoring all fail.
		string output = Play.Run(string.Join("\n",
			"wait 2", "call MenuScript.homeScreenFunc 2", "call MenuScript.storeRouteFunc 1", "show", "call MenuScript.nextButton",
			"call MenuScript.storeRouteFunc 3", "call MenuScript.nextButton", "call MenuScript.storeRouteFunc 2", "show",
			"call MenuScript.nextButton", "wait 1", "call MenuScript.storeTabFunc 1", "show", "call MenuScript.buyAddlTrain 13", "show",
			"call MenuScript.nextButton", "call MenuScript.removeAdFunc", "wait 1", "call MenuScript.restoreFunc", "wait 1", "prefs"));
		// The final showAd=1 and tierUnlocked=1 confirm that the failed purchases and the empty
		// restore changed no prefs.
		InOrder(output, "purchaseLabel: OWNED", "storeTierLabel: TIER 1",
			"[dialog] TIER 1 IS ALREADY OWNED: TIER 1 of ",
			"[dialog] UNLOCK TIER 2 FIRST: You need to unlock TIER 2 to purchase TIER 3 of ",
			"purchaseLabel: PURCHASE", "storeTierLabel: TIER 2",
			"[store] purchase failed: tier2", "[dialog] PRODUCT NOT PURCHASED: The product was not purchased. Please try again.",
			"purchaseLabel: PURCHASE", "storeTrainLabel: FRENCH TRAIN 1", "purchaseLabel: OWNED", "storeTrainLabel: RUSSIAN TRAIN 1",
			"[dialog] THIS TRAIN IS ALREADY OWNED: This Train of ",
			"[store] purchase failed: removead", "[dialog] PRODUCT NOT PURCHASED",
			"[dialog] RESTORE UNSUCCESSFUL: There are no purchases to restore.",
			"showAd=1", "tierUnlocked=1");
	}

	[Fact]
	public void OptionsAreSavedAndShownAndOpenTheirPages()
	{
		// The folder is kept so that a later launch can read the options this run saved.
		string dir = Play.NewDataDir();
		// Each "set" gives a named control a value, and the matching callback (OnSliderChange,
		// OnAngleChange) is then called to store it.
		string output = Play.Run(string.Join("\n",
			"wait 2", "call MenuScript.hideLangSelection", "call MenuScript.homeScreenFunc 3", "call MenuScript.switchOption 1",
			"call MenuScript.optionToggleHint 0", "call MenuScript.optionToggleUnit 0", "call MenuScript.optionToggleBraking 0",
			"call MenuScript.switchOption 2", "set engine 8", "call MenuScript.OnSliderChange", "set angle3 0",
			"call MenuScript.OnAngleChange", "show", "call MenuScript.switchOption 8", "call MenuScript.switchOption 9",
			"call MenuScript.switchOption 10", "call MenuScript.switchOption 11", "call MenuScript.switchOption 16",
			"call MenuScript.switchOption 7", "show", "call MenuScript.switchOption 12", "show"), dir);
		InOrder(output, "engineValue: 8", "masterValue: 10",
			"[analytics] event Options / Pressed / Rate the Game", "[open] http://play.google.com/store/apps/details?id=com.examplegames.",
			"[open] https://www.facebook.com/ExampleStudio", "[open] http://play.google.com/store/apps/developer?id=Example%20Games",
			"[open] mailto:support@studio.example?subject=Reporting%20Issue%20in%20", "&body=Game%20Version%3A%202.3.1",
			"[open] https://twitter.com/exampleuser?lang=en", "LanguageMenu: SELECT LANGUAGE",
			"assetToggleLabel0: Route 3 Environment", "assetToggleLabel4: Additional Train Package 1");
		// The language menu must be shown exactly twice in this run.
		Assert.Equal(2, Count(output, "LanguageMenu: SELECT LANGUAGE"));

		string next = Play.Run("wait 2\nshow\nprefs", dir);
		// The slider and toggle values set in the previous run are read back at launch.
		// angleisOn3=0 comes from "set angle3 0".
		InOrder(next, "engineValue: 8", "angleisOn2=1", "angleisOn3=0", "braking=0", "engineV=8", "hint=0", "unit=0");
	}

	[Fact]
	public void PlayServiceOnSignsInNextLaunchWithLeaderboardsAndAchievements()
	{
		string dir = Play.NewDataDir();
		// The play service is toggled off here, so this run's prefs hold playService=0 and no
		// play-games line may appear.
		string first = Play.Run("wait 2\ncall MenuScript.homeScreenFunc 3\ncall MenuScript.switchOption 14\ncall MenuScript.optionTogglePlayService 0\nwait 3\nprefs", dir);
		InOrder(first, "[analytics] event Options / Pressed / Leaderboard", "playService=0");
		Assert.DoesNotContain("[play games]", first);

		// The same folder is used again. The wait of 4 leaves time for the sign-in before the
		// leaderboard, achievement and sign-out options are opened.
		string second = Play.Run(string.Join("\n", "wait 4", "show", "call MenuScript.homeScreenFunc 3", "call MenuScript.switchOption 14",
			"call MenuScript.switchOption 15", "call MenuScript.switchOption 13"), dir);
		InOrder(second, "[play games] signed in", "Connected!", "playServiceValue: SIGN OUT",
			"[play games] score 0 submitted to GOOGLE_PLAY_LEADERBOARD_CAREER_XP",
			"[play games] leaderboards: GOOGLE_PLAY_LEADERBOARD_CAREER_XP 0",
			"[play games] achievements: none unlocked", "[play games] default account cleared");
	}

	[Fact]
	public void DownloadMenuFetchesAMissingBundleThatThenServesTheMenuAndCanBeDeleted()
	{
		string dir = Play.NewDataDir();
		// assets: true runs with the asset server. Three swipeP 3 steps reach the additional
		// trains, and the 20-second wait covers the download.
		string first = Play.Run(string.Join("\n", "wait 2", "call MenuScript.homeScreenFunc 1",
			"call MenuScript.swipeP 3", "wait 1", "call MenuScript.swipeP 3", "wait 1", "call MenuScript.swipeP 3", "wait 1",
			"call MenuScript.selectTrain 13", "show", "call MenuScript.nextButton", "show", "call MenuScript.nextButton", "wait 20"), dir, assets: true);
		InOrder(first, "NextLabel: DOWNLOAD", "trainTierValue: ADDITIONAL TRAINS", "previewText: Preview is unavailable.",
			"NextLabel: Download", "assetToggleLabel0: Route 3 Environment", "assetToggleLabel1: Route 2 Environment",
			"assetToggleLabel2: Tier 3 Trains", "assetToggleLabel3: Tier 2 Trains", "assetToggleLabel4: Additional Train Package 1",
			"Saved to local", "[dialog] Download Successful: The selected files have been downloaded.", "[scene] MainMenu");

		string second = Play.Run(string.Join("\n", "wait 2", "call MenuScript.homeScreenFunc 1", "show", "call MenuScript.backButton",
			"call MenuScript.homeScreenFunc 3", "call MenuScript.switchOption 12", "show", "call MenuScript.deleteAssetFunc", "show"), dir, assets: true);
		// The bundle saved in the first run is now local, so the preview is no longer unavailable.
		Assert.DoesNotContain("Preview is unavailable.", second);
		InOrder(second, "NextLabel: SELECT", "trainTierValue: ADDITIONAL TRAINS",
			"assetToggleLabel3: Tier 2 Trains", "NextLabel: Download", "assetToggleLabel4: Additional Train Package 1");
		// Across both shows and the delete, the fifth toggle's label must appear on exactly one
		// line.
		Assert.Equal(1, Count(second, "assetToggleLabel4:"));
	}

	[Fact]
	public void TenthLaunchAsksForARatingYesRatesNoSuggests()
	{
		string dir = Play.NewDataDir();
		// Launches one to nine in the same folder must never show the enjoy popup.
		for (int i = 1; i < 10; i++)
			Assert.DoesNotContain("EnjoyPop:", Play.Run("wait 0.5\nshow", dir));
		string other = Play.NewDataDir();
		// The folder after nine launches is copied so that the tenth launch can be played once
		// with yes and once with no from the same state. Only top-level files are copied.
		foreach (string file in Directory.GetFiles(dir))
			File.Copy(file, Path.Combine(other, Path.GetFileName(file)));

		string yes = Play.Run("wait 1\nshow\ncall MenuScript.enjoyPopYes\nshow\ncall MenuScript.ratePopYes\nshow", dir);
		InOrder(yes, "EnjoyPop: ENJOYING THE GAME?", "RatePop: RATE THE GAME",
			"[open] http://play.google.com/store/apps/details?id=com.examplegames.");
		// The yes path must show each popup once, not again after the answer.
		Assert.Equal(1, Count(yes, "EnjoyPop:"));
		Assert.Equal(1, Count(yes, "RatePop:"));

		string no = Play.Run("wait 1\nshow\ncall MenuScript.enjoyPopNo\nshow\ncall MenuScript.suggestPopYes\nshow", other);
		InOrder(no, "EnjoyPop: ENJOYING THE GAME?", "SuggestPop: MAKE A SUGGESTION",
			"[open] mailto:support@studio.example?subject=Suggestions%20for%20");
		Assert.Equal(1, Count(no, "SuggestPop:"));

		// An eleventh launch in the folder answered with yes asks no more.
		Assert.DoesNotContain("EnjoyPop:", Play.Run("wait 1\nshow", dir));
	}

	[Fact]
	public void EscapeGoesBackAMenuAndOnTheHomeScreenQuits()
	{
		// Escape is pressed three times: from options, from a menu after nextButton, and on the
		// home screen.
		string output = Play.Run(string.Join("\n", "wait 2", "call MenuScript.homeScreenFunc 3", "key Escape", "wait 1",
			"call MenuScript.homeScreenFunc 1", "call MenuScript.nextButton", "show",
			"key Escape", "wait 1", "show", "call MenuScript.backButton", "key Escape", "wait 1", "show"));
		InOrder(output, "NextLabel: BEGIN", "NextLabel: SELECT", "[analytics] timing Full Session: 0", "[quit]");
		// Everything printed after [quit] is searched, so the later show must list no menu labels.
		Assert.DoesNotContain("NextLabel", output.Substring(output.IndexOf("[quit]")));
	}

	[Fact]
	public void AnExceptionTheMenuCatchesShowsTheMessageOnceAndMailsTheSettings()
	{
		// A career past level 250, the last the XP table knows, makes the menu's level meter throw.
		string dir = Play.NewDataDir();
		// A first run creates PlayerPrefs.txt.
		Play.Run("wait 1", dir);
		// The appended line adds a pref with tab-separated key, type marker and value, so the next
		// launch reads a career level of 251.
		File.AppendAllText(Path.Combine(dir, "PlayerPrefs.txt"), "careerLevel\ti\t251\n");
		// The career screen is opened, then options, so the failing meter is reached twice; the
		// two IndexOutOfRangeException lines reflect this.
		string output = Play.Run("wait 2\ncall MenuScript.homeScreenFunc 0\nwait 1\ncall MenuScript.homeScreenFunc 3", dir);
		InOrder(output, "[dialog] Exception Encountered: An exception has been encountered. Please help us resolve it by sending the mail",
			"[open] mailto:support@studio.example?subject=Exception%20in%20", "&body=Game%20Version%3A%202.3.1",
			"Exception%3A", "MenuScript.topBarSwitch", "Player%20Setting%20Info%3A%20hint%3A%201%0Aautohide%3A%200", "Game%20Setting%20Info%3A%20gameType%3A%20Career",
			"IndexOutOfRangeException", "IndexOutOfRangeException");
		// Even though the exception is met twice, the dialog and the mail must each appear once.
		Assert.Equal(1, Count(output, "[dialog] Exception Encountered"));
		Assert.Equal(1, Count(output, "[open] mailto:"));
	}

	[Fact]
	public void AdsAreHiddenInTheMenuShownAndRefreshedInARunAndTheInterstitialShownOnExit()
	{
		// removeAdFunc fails, so ads stay on. The 25-second wait in the route gives time for
		// banner refreshes before exitToMenu shows the interstitial.
		string output = Play.Run(string.Join("\n", "wait 2", "call MenuScript.removeAdFunc", "wait 1",
			"call MenuScript.homeScreenFunc 0", "call MenuScript.tierSelect 0", "wait 1", "call MenuScript.nextButton",
			"wait 25", "call InputController.exitToMenu", "wait 2", "prefs"));
		InOrder(output, "[ads] banner hidden", "[dialog] PRODUCT NOT PURCHASED", "[scene] Route1",
			"[ads] banner shown", "[ads] banner refreshed", "[ads] banner refreshed",
			"[ads] interstitial shown", "[scene] MainMenu", "[ads] banner hidden", "showAd=1");
		// The route's 25 seconds must produce exactly two banner refreshes.
		Assert.Equal(2, Count(output, "[ads] banner refreshed"));
	}
}
