/*
 * Unity component holding a numeric id, a category value and integer IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetInfo : MonoBehaviour {

	public int id;
	public category myCategory;
	public List<int> trainIDs=new List<int>();
}
