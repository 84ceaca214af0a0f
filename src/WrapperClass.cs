/*
 * Draws three rows of buttons per package: load from the web, load from the local cache, or delete
 * the cached file. Each request goes to AssetsManager by index. A pending counter subscribes
 * onDownloaded when the first request starts and unsubscribes when the last result arrives.
 * onDownloaded instantiates each asset that loaded.
 */
using UnityEngine;

public class WrapperClass : MonoBehaviour {
	
	public AssetsManager assMan;
	private int total_packages=3;
	private float bwidth,offset;
	private float delayseconds=0.5f;
	private bool run=false;
	/// <summary>
	/// Balanced because each shown loader path raises downloadResultEvent once.
	/// </summary>
	private int pending=0;//downloads whose result has not come yet

	// Use this for initialization
	void Start () {
		// Integer division: with a 900-pixel-wide screen, offset is 10 and bwidth is 300 minus
		// 13.33, or 286.67. The buttons then start at x 10, 306.67 and 603.33.
		offset=Screen.width/(total_packages*30);
		Debug.Log("offset	"+offset);
		bwidth=(Screen.width/(total_packages))-(offset+offset/total_packages);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onDownloaded(DownloadResultData result){
		if(--pending==0)
			assMan.downloadResultEvent-=onDownloaded;

		if(result.success)
		{
			Instantiate(result.asset);
			Debug.Log("download success");
		}
		else
			Debug.Log("download failure");
	}

	void OnGUI(){
		// Buttons stay disabled until the server list has been parsed.
		GUI.enabled=assMan.isInitialized;
		
		for(int i=0;i<total_packages;i++)
		{
			if(GUI.Button(new Rect(offset*(i+1)+(bwidth*i),Screen.height/5,bwidth,Screen.height/5),"Asset "+i+"from web"))
			{
				if(pending++==0)
					assMan.downloadResultEvent+=onDownloaded;
				StartCoroutine(assMan.LoadAsset(i));


			}
		}


		for(int i=0;i<total_packages;i++)
		{
			if(GUI.Button(new Rect(offset*(i+1)+(bwidth*i),Screen.height/2,bwidth,Screen.height/5),"Asset "+i+"from local"))
			{
				// A local load is started only when the cached file exists.
				if(assMan.checkIfExists(i)==CheckResult.not_downloaded)
					Debug.Log("Does not exist");
				else
				{
					if(pending++==0)
						assMan.downloadResultEvent+=onDownloaded;
					StartCoroutine(assMan.LoadAssetFromLocal(i));
				}
			}
		}

		for(int i=0;i<total_packages;i++)
		{
			if(GUI.Button(new Rect(offset*(i+1)+(bwidth*i),Screen.height/1.3f,bwidth,Screen.height/5),"Delete Asset "+i))
			{
				if(assMan.checkIfExists(i)==CheckResult.not_downloaded)
					Debug.Log("Does not exist");
				else
					assMan.deleteLocalData(i);
			}

		}
		
		GUILayout.Label(""+assMan.percentage+"\n"+"Status:"+assMan.status);
	}
}
