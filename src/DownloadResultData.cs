/*
 * Result sent to downloadResultEvent; it starts as failure, with no asset and id -1.
 */
using UnityEngine;

public class DownloadResultData  {

	public GameObject asset;
	public bool success;
	public int id;

	public DownloadResultData(){
		success=false;
		asset=null;
		id=-1;
	}
}
