/*
 * Keeps one back button alive across scenes: it records the scene it first starts in, hides itself
 * while that scene is loaded, and on click asks SALevelLoader to load that scene again.
 */
using UnityEngine;

public class SA_BackButton: DefaultPreviewButton {

	public static string firstLevel = string.Empty;
	// Use this for initialization
	void Start () {
		// Once firstLevel is set, any later copy, including the one created when the first scene
		// reloads, destroys itself so only the original survives.
		if (firstLevel != string.Empty) {
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);

			if (firstLevel == string.Empty) {
				firstLevel = Application.loadedLevelName;
			}

		}

	
	}
	
	void FixedUpdate () {

		if (Application.loadedLevelName.Equals (firstLevel)) {
			GetComponent<Renderer>().enabled = false;
			GetComponent<Collider>().enabled = false;
		} else {
			GetComponent<Renderer>().enabled = true;
			GetComponent<Collider>().enabled = true;
		}
	}


	protected override void OnClick() {
		base.OnClick ();
		
		GoBack ();

	}

	private void GoBack() {
		SALevelLoader.instance.LoadLevel (firstLevel);
	}
}
