/*
 * Keeps its object on the spline at the point nearest the target, shifted by offset along the
 * parameter and wrapped into 0 to 1, and turns it to the spline's orientation there. Each frame
 * does nothing until both spline and target are set.
 */
using UnityEngine;

[AddComponentMenu( "SuperSplines/Animation/Closest Point Animator" ) ]
public class SplineAnimatorClosestPoint : MonoBehaviour {
	
	public Spline spline;
	public Transform target;
	public float offset = 0.0f;    
	public WrapMode wMode = WrapMode.Once;  
	public int iterations = 5;  // iterations to find closest point, for better precision upp this value
	public float diff = 0.5f; // the shifting value for comparing positions at past and next places on spline
	
	void Update () 
	{
		if( target == null || spline == null )
			return;
		
		float pos = WrapValue( (spline.GetClosestPointParam(target.position, iterations )+offset), 0, 1, wMode );    
		
		transform.position = spline.GetPositionOnSpline(pos);
		transform.rotation = spline.GetOrientationOnSpline(pos);
	}
	
	/// <summary>
	/// Example: a closest parameter of 0.9 with offset 0.2 gives 1.1. Once clamps this to the end
	/// at 1, while Loop wraps it to 0.1.
	/// </summary>
	float WrapValue(float v, float start, float end, WrapMode wMode)
	{
	   switch (wMode)
	   {
	      case WrapMode.ClampForever:
	      case WrapMode.Once:
	         return Mathf.Clamp(v, start, end);
	      case WrapMode.Default:
	      case WrapMode.Loop:
	         return Mathf.Repeat(v, end - start) + start;
	      case WrapMode.PingPong:
	         return Mathf.PingPong(v, end - start) + start;
	   }
	 
	   return v;
	}
}
