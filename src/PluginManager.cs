/*
 * Static bridge between the game and the Android billing, Play Games and analytics plugins.
 * PrimaryInit does its first-run work once: it starts analytics, may show a loading panel and
 * connect to Play Games after a two-second wait, then registers the store products. Billing setup
 * leads to a product details request whose success sets isInited. Purchase, restore and connection
 * handlers subscribe just before their call and unsubscribe when they fire. Purchase and restore
 * outcomes reach the game only through buyProductResult as InAppResult values.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// identifier is "Tier2" or "Train11" style for known SKUs, "removead" for ad removal, "none" to
/// close a restore and empty for a failed purchase.
/// </summary>
public class InAppResult
{
	public string identifier;
	public PurchaseState purchaseState;
}

public class PluginManager : MonoBehaviour
{
    public delegate void BuyProductResult(InAppResult result);
	
    /// <summary>
    /// Raised once per restored product, once per purchase result, and once more with a declined
    /// "none" result at the end of every restore.
    /// </summary>
    public static event BuyProductResult buyProductResult;
	
	/// <summary>
	/// loadingFlag is set when a connection attempt starts; exceptionFlag starts true and is
	/// cleared by the first handleException call.
	/// </summary>
	public static bool loadingFlag = false, exceptionFlag = true;
	
	//1
	public static IEnumerator PrimaryInit(bool isConnect = true)
	{
		// Analytics start and the connection attempt happen only while LevelManagement.initFlag is
		// set; it is cleared at once, so later calls only register the store.
		if(LevelManagement.initFlag)
		{
			LevelManagement.initFlag = false;
			
			//Init Analytics
			AndroidGoogleAnalytics.Instance.StartTracking();
			
			// Connects only when asked and when the state is disconnected or unconfigured; the
			// handler is attached before Connect so the result reaches
			// ActionConnectionResultReceived.
			if(isConnect && (GooglePlayConnection.State == GPConnectionState.STATE_DISCONNECTED || GooglePlayConnection.State == GPConnectionState.STATE_UNCONFIGURED))
			{
				LevelManagement.loadingPlane.SetActive(true);
				loadingFlag = true;
				GameObject.Find("ScriptObject").GetComponent<LevelManagement>().rotate();
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
				
				//Start our Services after 2.0 seconds
				yield return new WaitForSeconds(2f);
				//Init GC
				GooglePlayConnection.Instance.Connect ();
			}
			// The store is set up whatever the connection outcome, after the wait when a
			// connection was started.
			storeInit ();
		}
		else
		{
			storeInit ();
		}
		
		yield return null;
	}
	
	public static void disconnect()
	{
		GooglePlayConnection.Instance.Disconnect();
	}
	
	public static void clearAccount()
	{
		GooglePlusAPI.Instance.ClearDefaultAccount();
	}
	
	//2
	public static void secondaryInit()
	{
		// OnLeaderBoardsLoaded removes this subscription when it fires.
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.Instance.LoadLeaderBoards();
	}
	
	public static void storeInit()
	{
		// These IDs are the SKUs that the restore and purchase handlers below check by name.
		AndroidInAppPurchaseManager.Instance.AddProduct("train11");
		AndroidInAppPurchaseManager.Instance.AddProduct("train12");
		AndroidInAppPurchaseManager.Instance.AddProduct("train13");
		AndroidInAppPurchaseManager.Instance.AddProduct("train14");
		AndroidInAppPurchaseManager.Instance.AddProduct("tier2");
		AndroidInAppPurchaseManager.Instance.AddProduct("tier3");
		AndroidInAppPurchaseManager.Instance.AddProduct("removead");
		
		// OnBillingConnected receives the setup result and then requests product details.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        
		AndroidInAppPurchaseManager.Instance.LoadStore("YOUR_BASE64_LICENSE_KEY");
	}
	
	public static void loadStore()
	{
		AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
	}
	
	public static void buyProduct(string name)
	{
		// OnProductPurchased removes one subscription when it fires, so each purchase is followed
		// by one handler call.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		
		AndroidInAppPurchaseManager.Instance.Purchase(name);
	}
	
	public static void restoreProduct()
	{
		// Restore refreshes product details first; onRetrieved then reads the inventory.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += onRetrieved;
		AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
	}
	
	public static void showMessage(string title, string message)
	{
		AndroidMessage.Create(title,message);
	}
	
        
	
	public static void submitScore(int score, string id)
	{
            try
            {
		// Play Games calls here and below are skipped unless connected, and any exception is
		// passed to handleException as its stack trace.
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.Instance.SubmitScoreById(id,score);
		}
            }
            catch (Exception exp)
            {
                handleException(exp.StackTrace.ToString());
            }
	}
	
	
	public static void showLeaderboard(string id)
	{
        try
        {
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.Instance.ShowLeaderBoardById(id);
		}
        }
        catch (Exception exp)
        {
            handleException(exp.StackTrace.ToString());
        }
	}
	
	public static void showLeaderboards()
	{
            try
            {
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.Instance.ShowLeaderBoardsUI();
		}
            }
            catch (Exception exp)
            {
                handleException(exp.StackTrace.ToString());
            }
	}
	
	public static void showAchievements()
	{
        try
        {
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayManager.Instance.ShowAchievementsUI();
		}
        }
        catch (Exception exp)
        {
            handleException(exp.StackTrace.ToString());
        }
	}
	
	public static void handleException(string s)
	{
            // Only the first exception per run shows the message and calls MenuScript.SendEmail;
            // later ones are dropped.
            if (exceptionFlag)
            {
                exceptionFlag = false;
                showMessage("Exception Encountered", "An exception has been encountered. Please help us resolve it by sending the mail");
                MenuScript.SendEmail(s);
            }
	}
	
	private static void AndroidRestoreCalled()
	{
		InAppResult result = new InAppResult();
		
		// Each owned SKU fires its own restored result with a display identifier, and each check
		// starts from a new InAppResult.
		if(AndroidInAppPurchaseManager.Instance.IsConnected)
		{
			bool isRestored = false;
		
			//restore state initialization
		
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("tier2")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Tier2";
				if(buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("tier3")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Tier3";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("removead"))
			{
				result.purchaseState = PurchaseState.restored;
				result.identifier = "removead";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("train11")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Train11";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("train12")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Train12";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("train13")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Train13";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
			
			result = new InAppResult();
			if(AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased("train14")) {
				result.purchaseState = PurchaseState.restored;
				result.identifier = "Train14";
				if (buyProductResult != null)
				buyProductResult(result);
				isRestored = true;
			}
		
			// isRestored only chooses the message text; it is true when at least one SKU was found
			// owned.
			if(!isRestored) {
				showMessage("RESTORE UNSUCCESSFUL","There are no purchases to restore.");
			} else {
				showMessage("RESTORE COMPLETED","Your purchases, if any, have been restored.");
			}
			
			// A declined "none" result always closes the restore, after any restored results.
			result.purchaseState = PurchaseState.declined;
			result.identifier = "none";
			if (buyProductResult != null)
			buyProductResult(result);
		}
		else
		{
			// When billing is not connected, listeners get only the declined "none" result and no
			// message is shown.
			result.purchaseState = PurchaseState.declined;
			result.identifier = "none";
			if (buyProductResult != null)
			buyProductResult(result);
		}
	}
	
	#region Analytics
	
	/// <summary>
	/// Maps a code from 1 to 18 to a fixed category, action and label; other codes send nothing.
	/// Codes 5 to 8 take their label from MenuScript, so code 5 with routeCount 3 sends label "3".
	/// </summary>
	public static void Analytics (int a)
	{
		switch(a)
		{
		case 1:AndroidGoogleAnalytics.Instance.SendEvent("InApp","Purchase","Success");
			break;
		case 2:AndroidGoogleAnalytics.Instance.SendEvent("InApp","Restore","Success");
			break;
		case 3:AndroidGoogleAnalytics.Instance.SendEvent( "InApp","Purchase","Declined");
			break;
		case 4:AndroidGoogleAnalytics.Instance.SendEvent("Career","Pressed","Route");
			break;
		case 5:AndroidGoogleAnalytics.Instance.SendEvent("Quick Mode","Route Selection",""+MenuScript.routeCount);
			break;
		case 6:AndroidGoogleAnalytics.Instance.SendEvent("Quick Mode","Weather Selection",MenuScript.weatherName[MenuScript.weatherCount]);
			break;
		case 7:AndroidGoogleAnalytics.Instance.SendEvent("Quick Mode","Time Selection",MenuScript.timeName[MenuScript.timeCount]);
			break;
		case 8:AndroidGoogleAnalytics.Instance.SendEvent("Store","Pressed","Purchase Tier"+MenuScript.selButton);
			break;
		case 9:AndroidGoogleAnalytics.Instance.SendEvent("Store","Pressed","Restore");
			break;
		case 10:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Make a Suggestion");
			break;
		case 11:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Report Issue");
			break;
		case 12:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","More Games");
			break;
		case 13:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Rate the Game");
			break;
		case 14:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Leaderboard");
			break;
		case 15:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Achievements");
			break;
		case 16:AndroidGoogleAnalytics.Instance.SendEvent("Options","Pressed","Facebook Button");
			break;
		case 17:AndroidGoogleAnalytics.Instance.SendEvent("Debriefing","Pressed","Penalty Box");
			break;
		case 18:AndroidGoogleAnalytics.Instance.SendEvent("Debriefing","Pressed","Leaderboard");
			break;
		}
	}
	
	#endregion
	
	#region Events
	private static void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		// Hides the loading panel whatever the result and sets the sign-in button text; on success
		// it goes on to load leaderboards.
		LevelManagement.loadingPlane.SetActive(false);
		LevelManagement.loadingFlag = false;
		if(result.IsSuccess) {
			Debug.Log("Connected!");
			MenuScript.playServiceValue.text = "SIGN OUT";
			secondaryInit ();
		} else {
			Debug.Log("Cnnection failed with code: " + result.code);
			MenuScript.playServiceValue.text = "SIGN IN";
		}
		
		// Removing the handler here means it runs once per connection attempt.
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}
	
	private static void onRetrieved(BillingResult result)
	{
		// Unsubscribing first keeps a later details request, such as the one after billing setup,
		// from starting another restore.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= onRetrieved;
		if(result.isSuccess)
		{
			AndroidRestoreCalled();
		}
		else
		{
			showMessage("Not Connected","Please check your internet connection");
		}
	}
	
	private static void OnLeaderBoardsLoaded(GooglePlayResult result) {
		
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		
		if(result.isSuccess) {
			
		}
	}
	#endregion
	
	/// <summary>
	/// True only after billing setup and product details both succeed; nothing in this class sets
	/// it back to false.
	/// </summary>
	public static bool isInited
	{
		get {
			return _isInited;
		}
	}
	private static bool _isInited = false;
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		
		InAppResult result = new InAppResult();
		result.purchaseState = PurchaseState.purchased;
		// Known SKUs are renamed to their capitalised identifiers; any other SKU, such as
		// "removead", is passed on unchanged.
		result.identifier = purchase.SKU;
		
		if(purchase.SKU == "tier2")
			result.identifier = "Tier2";
		else if(purchase.SKU == "tier3")
			result.identifier = "Tier3";
		else if(purchase.SKU == "train11")
			result.identifier = "Train11";
		else if(purchase.SKU == "train12")
			result.identifier = "Train12";
		else if(purchase.SKU == "train13")
			result.identifier = "Train13";
		else if(purchase.SKU == "train14")
			result.identifier = "Train14";
		
		if (buyProductResult != null)
		buyProductResult(result);
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
	}
	
	private static void OnProductPurchased(BillingResult result) {
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		
		// On failure listeners get a declined result with an empty identifier.
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			InAppResult response = new InAppResult();
			response.purchaseState = PurchaseState.declined;
			response.identifier = string.Empty;
			
			if (buyProductResult != null)
			buyProductResult(response);
		}
	}
	
	/// <summary>
	/// Runs once after LoadStore; on success it requests product details, and their result decides
	/// isInited.
	/// </summary>
	private static void OnBillingConnected(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			
		}
	}
	
	/// <summary>
	/// Unsubscribes itself; isInited stays false when the details request fails.
	/// </summary>
	private static void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if(result.isSuccess) {
			_isInited = true;
		}
	}
}
