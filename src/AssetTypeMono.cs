/*
 * Unity component that holds AssetType's four fields as serialized fields and converts to and from
 * an AssetType.
 */
using System.Xml.Serialization;
using UnityEngine;

[SerializeField]
public class AssetTypeMono :MonoBehaviour{

	[SerializeField] public string link;
	[SerializeField] public int version;
	[SerializeField] public string changes;
	[SerializeField] public string label;

	// Use this for initialization
	void Start () {
	
	}
	
	public void setValues(AssetType at){
		link=at.link;
		version=at.version;
		changes=at.changes;
		label=at.label;
	}

	/// <summary>
	/// Builds a new AssetType on each call, so editing the result leaves this component unchanged.
	/// </summary>
	public AssetType getValue(){
		return new AssetType{
			link=link,
			version=version,
			changes=changes,
			label=label
		};
	}
}
