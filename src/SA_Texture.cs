/*
 * Replaces the renderer's material with a new copy on Awake. The texture property then reads and
 * writes that copy's main texture.
 */
using UnityEngine;

public class SA_Texture : MonoBehaviour {

	void Awake () {
		//Instantiate the material;
		GetComponent<Renderer>().material =  new Material(GetComponent<Renderer>().material);
	}

	public Texture texture { 

		get {
			return GetComponent<Renderer>().material.mainTexture;
		} 

		set {
			GetComponent<Renderer>().material.mainTexture = value;
		}
	}
}
