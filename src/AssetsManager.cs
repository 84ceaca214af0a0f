/*
 * On Start, restores an XML asset list from PlayerPrefs into current_asset_bundles, then starts a
 * coroutine that fetches the server list into online_asset_bundles and sets isInitialized. The
 * loading, checking and deleting methods all take an index into asset_bundles_temp and use its
 * link and label. LoadAsset downloads a bundle, loads the GameObject named by the label, caches
 * the bundle bytes under persistentDataPath/assets and reports through downloadResultEvent.
 * LoadAssetFromLocal reads that cached file back the same way. Progress and errors build up in the
 * status string.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

public class AssetsManager : MonoBehaviour {
	
	/// <summary>
	/// Server location of the XML asset list read by downloadWhatsRequired.
	/// </summary>
	public string online_XML_URL= "http://assets.example/OnlineAssets/OnlineAssetProject/Android/AssetVersions.txt";
	
	
	public AssetType[] current_asset_bundles;//assets currently downloaded
	public AssetType[] online_asset_bundles; //assets available on server
	public AssetBundle[] AssetBundles;

	[SerializeField] public List<AssetType> asset_bundles=new List<AssetType>();
	/// <summary>
	/// Entries indexed by the load, check and delete methods; an index past its count throws before
	/// any download starts.
	/// </summary>
	[SerializeField] public List<AssetTypeMono> asset_bundles_temp=new List<AssetTypeMono>();
	/// <summary>
	/// XML text of the cached asset list; syncLocalXML moves it to and from the PlayerPrefs key
	/// "XMLString".
	/// </summary>
	public string localXML;
	/// <summary>
	/// Becomes true once the server list has been parsed; WrapperClass enables its buttons from it.
	/// </summary>
	public bool isInitialized=false;
	public AssetBundle assetBundle;
	/// <summary>
	/// Log text that only ever grows, with each message starting on a new line.
	/// </summary>
	public string status;
	public bool flag=false;

	/// <summary>
	/// Progress of the current web download from 0 to 100, updated once per frame by LoadAsset.
	/// </summary>
	public float percentage;

	public delegate void DownloadResult(DownloadResultData result);
	/// <summary>
	/// Raised for each load attempt. Failures carry success false and a null asset.
	/// </summary>
	public event DownloadResult downloadResultEvent ;

	// Use this for initialization
	void Start () {
		// Runs before the parse so that a stored list replaces the inspector value of localXML.
		syncLocalXML();
		current_asset_bundles=Deserialize<AssetType[]>(localXML); //load assets
		Initialize();
	}

	public void Initialize(){
		StartCoroutine(downloadWhatsRequired());
	}

	void Update () {
		
	}

	//Save and Retrieve XMLfile
	public void syncLocalXML(bool store=false){
		// With store true, the current text is saved. Otherwise a stored value is loaded, or the
		// current text is saved as the first stored value.
		if(store)
			PlayerPrefs.SetString("XMLString",localXML);
		else
		{
			if(PlayerPrefs.HasKey("XMLString"))
				localXML=PlayerPrefs.GetString("XMLString");
			else
				PlayerPrefs.SetString("XMLString",localXML);
		}
	}

	/*
	 * this function downloads xml info from server and lists assets which are available
	 */
	public IEnumerator downloadWhatsRequired(){
		
		WWW www= new WWW(online_XML_URL);
		
		if(!www.isDone)
			yield return www;

		// An error only adds a status line and does not stop the method. The parse below still
		// runs, and its failure is caught.
		if(www.error!=null)
		{
			status+="\nError Downloading XML";
		}

		try{
			online_asset_bundles=Deserialize<AssetType[]>(www.text);
			isInitialized=true;
			// On an empty list, indexing [0] throws after isInitialized was already set, and the
			// catch records the error.
			status+="\nSerialized"+online_asset_bundles[0].label;
		}catch(Exception e){
			status+="\nSerialize  error"+e.StackTrace;
		}

		yield return null;
		
	}

	public static T Deserialize<T>(string xml)
	{
		T objout=default(T);
		XmlSerializer ser = new XmlSerializer(typeof(T));
		XmlReaderSettings settings=new XmlReaderSettings();
		// DTDs are rejected and no resolver is set, so the parse never loads external entities.
		settings.ProhibitDtd=true;
		settings.XmlResolver=null;
		using(TextReader reader = new StringReader(xml))
		using(XmlReader xmlReader = XmlReader.Create(reader,settings))
		{
			objout =(T)ser.Deserialize(xmlReader);
		}
		return objout;
	}


	public static string Serialize(object obj)
	{
		StringBuilder builder = new StringBuilder();
		// Uses the runtime type of obj, so a null argument throws here.
		XmlSerializer ser = new XmlSerializer(obj.GetType());
		using(TextWriter stream = new StringWriter(builder))
		{
			ser.Serialize(stream, obj);
		}
		return builder.ToString();
	}

	/*
	 * Assets should have same link and name as online XML file
	 */

	public IEnumerator LoadAsset(int i)
	{	
		status+="\nload:"+asset_bundles_temp[i].link;

		DownloadResultData result=new DownloadResultData();
		result.id=i;

		// The using block disposes the WWW on every exit, including the yield break and the throw
		// below.
		using (WWW www = new WWW(asset_bundles_temp[i].link)) {
			while(!www.isDone){
				// Progress runs from 0 to 1 and is scaled to a percentage, so 0.42 shows as 42.
				percentage=(www.progress*100);
				yield return null;
			}

			if (www.error != null)
			{
				status+="\nAsset loading Error";
				if(downloadResultEvent!=null)
					downloadResultEvent(result);
				// Subscribers hear of the failure before the throw ends the coroutine.
				throw new Exception("WWW download had an error:" + www.error);
			}
			status+="\ndownload complete"+www.isDone;//test

			AssetBundle bundle = www.assetBundle;
			assetBundle=bundle;
			status+="\nloaded from web";

			// Loads the asset named by the label as a GameObject and waits for the request to
			// finish.
			AssetBundleRequest request = bundle.LoadAsync(asset_bundles_temp[i].label, typeof(GameObject));
			yield return request;

			// If caching fails, the load counts as a failure even though the asset loaded.
			if(SaveDownloadedAsset(www,asset_bundles_temp[i].label)==false) //save asset for local
			{
				if(downloadResultEvent!=null)
					downloadResultEvent(result);
				bundle.Unload(false);
				yield break;
			}

			status+="\nAsset loaded"+asset_bundles_temp[i].label;

			flag=true;
			if(downloadResultEvent!=null)//this is callback event
			{
				// The cast and the success flag are set only when someone is subscribed.
				result.asset=(GameObject)request.asset;
				result.success=true;
				downloadResultEvent(result);
			}
			// Unload(false) frees the bundle but keeps loaded objects, so the asset handed to
			// subscribers remains usable.
			bundle.Unload(false);
		}
	}


	public IEnumerator LoadAssetFromLocal(int index){

		DownloadResultData result=new DownloadResultData();
		result.id=index;
		string path="file://" + Application.persistentDataPath + "/assets" + "/"+asset_bundles_temp[index].label+".assetBundles";

		using (WWW www = new WWW(path)) {
			yield return www;
			if (www.error != null)
			{
				if(downloadResultEvent!=null)
					downloadResultEvent(result);
				throw new Exception("WWW download had an error:" + www.error);
			}
			AssetBundle bundle = www.assetBundle;
			AssetBundleRequest request = bundle.LoadAsync(asset_bundles_temp[index].label, typeof(GameObject));
			yield return request;

			if(downloadResultEvent!=null)
			{
				result.asset=(GameObject)request.asset;
				result.success=true;
				downloadResultEvent(result);
			}

			bundle.Unload(false);
		}
	}

	
	//save contents of www to local persistent cache as file system
	public bool SaveDownloadedAsset(WWW obj,string asset_name){
		
		try{
			status+="\nEntered save";
			if(Directory.Exists(Application.persistentDataPath+"/assets")==false)//check if Folder exists
			{
				Directory.CreateDirectory(Application.persistentDataPath+"/assets/");
				status+="\ncreate new folder";
			}

			string path=Application.persistentDataPath+"/assets"+"/"+asset_name+".assetBundles";
			byte[] bytes=obj.bytes;
			status+="\n before write";
			File.WriteAllBytes(path,bytes);
			status+="\n after write";
			Debug.Log("Saved to local");
			
			return true;
		}catch(Exception e){
			// Any failure, such as a directory or write error, becomes false; LoadAsset then
			// reports failure.
			return false;
		}
	}

	//delete assets that have been downloaded
	public bool deleteLocalData(int index){
		
		string path=Application.persistentDataPath+"/assets"+"/"+asset_bundles_temp[index].label+".assetBundles";
		try{
			// File.Delete does not throw on a missing file, so that case still returns true.
			File.Delete(path);
		}catch(Exception e){
			return false;
		}
		return true;//give failed if it is not able to delete
	}

	public CheckResult checkIfExists(int index){

		string path=Application.persistentDataPath+"/assets"+"/"+asset_bundles_temp[index].label+".assetBundles";
		
		// Only checks that the file exists; its version and content are not compared.
		if(File.Exists(path)){
			return CheckResult.downloaded; //name exists and is downloaded
		}
		else
			return CheckResult.not_downloaded; // name does not exist
	
	}


}
