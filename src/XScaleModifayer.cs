/*
 * Scales the object so its on-screen width becomes XMaxSize percent of the screen width. This runs
 * on Awake and on each physics step unless calulateStartOnly is set, and scaleDownOnly leaves
 * narrower objects unchanged.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
	
	public bool scaleDownOnly;
	public bool calulateStartOnly;

	public float XMaxSize = 10f;
	
	void Awake(){
		Calculate();
	}

	void FixedUpdate(){
		if(!calulateStartOnly) {
			Calculate();
		}
	}

	public void Calculate() {

		Rect rect = PreviewScreenUtil.getObjectBounds (gameObject);
		
		
		float XSizeInPixels = Screen.width / 100f * XMaxSize;


		
		if(rect.width < XSizeInPixels && scaleDownOnly) {
			return;
		}
		
		
		// Example: a 1000 px screen with XMaxSize 10 gives 100 px, so an object 200 px wide has
		// its scale multiplied by 0.5.
		float delta = XSizeInPixels / rect.width;
		

			transform.localScale = transform.localScale * delta;
		

		
	}
	
}
