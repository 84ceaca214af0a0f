/*
 * Moves its object along a spline over time. Each frame, passedTime grows by deltaTime times
 * speed, offSet is added, and the sum is wrapped into the 0 to 1 parameter range used for both
 * position and rotation. With speed 1, the whole range takes one second.
 */
using UnityEngine;

[AddComponentMenu( "SuperSplines/Animation/Regular Animator" ) ]
public class SplineAnimator : MonoBehaviour {
	public Spline spline;
	public float offSet = 0.0f; 
	public float passedTime = 0.0f;
	public WrapMode wrapMode = WrapMode.Once;
	public float speed = 1;  // how many units per second for objects to travel on the Spline
	
	void Update () 
	{
		passedTime += Time.deltaTime*speed;
		float pos = WrapValue(passedTime+offSet, 0, 1, wrapMode );    
		transform.position = spline.GetPositionOnSpline(pos);
		transform.rotation = spline.GetOrientationOnSpline(pos);
	}
	
	/// <summary>
	/// For v = 1.3: Once and ClampForever give 1, Default and Loop give 0.3, and PingPong gives
	/// 0.7; any other mode returns v unchanged.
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
