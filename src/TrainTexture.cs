/*
 * Holds an inspector-assigned array of night materials; its Start and Update do nothing.
 */
using UnityEngine;

public class TrainTexture : MonoBehaviour {

	public Material[] nightMaterial;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
