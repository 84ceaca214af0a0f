/*
 * Extension methods move a GameObject or Transform to an anchor point on the screen, offset in
 * pixels, while keeping its depth from the camera. Every overload forwards to DoScreenPlacement
 * and fills in a zero offset or Camera.main when those are omitted. The anchor plus offset becomes
 * a screen point, which the camera converts back to world space.
 */
using UnityEngine;

public static class ScreenPlacementExtension {
	
	/// <summary>
	/// Camera.main is looked up on each call. If no camera is tagged MainCamera, null is passed and
	/// the camera access in DoScreenPlacement throws.
	/// </summary>
	public static void ScreenPlacement(this GameObject target, ScreenPosition position){
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge){
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}


	public static void ScreenPlacement(this Transform target, ScreenPosition position){
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge){
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
	
	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
		
		Vector3 worldPos = Vector3.zero;

		// ScreenToWorldPoint takes z as the distance in front of the camera, and this difference
		// keeps the target's current depth. Example: with the camera at z -10 and the target at z
		// 0, distance is 10, so a camera facing +z places the result on the plane z 0.
		float distance = - renderingCamera.transform.position.z + target.position.z;
		
		// The x offset is measured inward from the left or right edge and rightward from centre.
		// The y offset is measured downward from the top edge and from mid-height, and upward from
		// the bottom edge.
		switch(position){
		case ScreenPosition.UpperLeft:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x,  Screen.height - pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.UpperMiddle:
			// Screen.width / 2 is integer division, so an odd width such as 1081 puts the centre
			// at pixel 540.
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.UpperRight:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distance));
			break;
			
		case ScreenPosition.Left:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x , (Screen.height / 2) - pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.Middle:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3((Screen.width / 2) + pixelsFromEdge.x , (Screen.height / 2) - pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.Right:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x , (Screen.height / 2) - pixelsFromEdge.y, distance));
			break;
			
		case ScreenPosition.LowerLeft:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x , pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.LowerMiddle:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x , pixelsFromEdge.y, distance));
			break;
		case ScreenPosition.LowerRight:
			worldPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x , pixelsFromEdge.y, distance));
			break;
		}
		
		// A position matched by none of the cases leaves worldPos at Vector3.zero, so the target
		// moves to the world origin.
		target.transform.position = worldPos;
	}
}
