/*
 * Moves its object along a spline over time like the regular animator, and also tints it by the
 * spline's custom value at the same parameter. The required MeshRenderer guarantees that the
 * renderer used for tinting exists.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[AddComponentMenu("")] // Hide, for test uses only
public class SplineAnimatorCustomValue : MonoBehaviour {
	public Spline spline;
	public float offSet = 0.0f; 
	public float passedTime = 0.0f;
	public WrapMode wrapMode = WrapMode.Once;
	public float speed = 1;  // how many units per second for objects to travel on the Spline
	
	void  Update ()
	{
		passedTime += Time.deltaTime*speed;
		float pos = WrapValue(passedTime+offSet, 0, 1, wrapMode );    
		float val = spline.GetCustomValueOnSpline(pos);
		transform.position = spline.GetPositionOnSpline(pos);
		transform.rotation = spline.GetOrientationOnSpline(pos);
		// Blends from red at 0 to blue at 1; for val 0.25 the color is (0.75, 0, 0.25) with alpha
		// 1. Reading renderer.material gives this object its own material instance.
		renderer.material.color = Color.red * (1 - val) + Color.blue * (val);
	}
		
	/// <summary>
	/// Clamps for Once and ClampForever, wraps for Default and Loop, reflects for PingPong, and
	/// passes v through for any other mode.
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
