/*
 * Shows a message on a title TextMesh and its shadow copy. The static text property searches the
 * scene on every call, so with no bar present reads return empty and writes are ignored.
 */
using UnityEngine;

public class SA_StatusBar : MonoBehaviour {

	public TextMesh title;
	public TextMesh shadow;

	public void SetText(string text) {
		title.text = text;
		shadow.text = text;
	}

	public static string text {
		get {
			SA_StatusBar statusBar = FindObjectOfType<SA_StatusBar> ();

			if(statusBar == null) {
				return string.Empty;
			} else {
				return statusBar.title.text;
			}


		}
		set {
			SA_StatusBar statusBar = FindObjectOfType<SA_StatusBar> ();

			if(statusBar == null) {
				return;
			} 

			statusBar.SetText(value);


		}
	}


}
