/*
 * Exposes the text of child TextMeshes as one property. Reads return the first TextMesh found, and
 * writes update all of them. With no TextMesh, reads give an empty string.
 */
using UnityEngine;

public class SA_Label : MonoBehaviour {

	public string text {
		get {
			if(gameObject == null)  {
				return string.Empty;
			}


			TextMesh title = gameObject.GetComponentInChildren<TextMesh>();

			if(title != null) {
				return title.text;
			} else {
				return  string.Empty;
			}

		} 

		set {

			if(gameObject == null) {
				return;
			}


			TextMesh[] textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
			foreach(TextMesh texMesh in textMeshes) {
				if(texMesh != null) {
					texMesh.text = value;
				}
			}

		
		}
	}

}
