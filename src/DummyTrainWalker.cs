/*
 * Moves one car along a Curvy spline at the speed its train shares through the static Speed array,
 * indexed by walkerIndex. Start waits until the spline is initialized, then places the car at
 * InitialDistance. Each Update advances the car by speed times frame time and keeps mDistance
 * current for DummyTrainDestroy to read.
 */
using UnityEngine;
using System.Collections;

public class DummyTrainWalker : MonoBehaviour
{
  private Transform mTransform;
  
  public bool SetOrientation = true;
  public CurvySpline Spline;
  public CurvyClamping Clamping;
  public bool FastInterpolation;
  /// <summary>
  /// Static and passed by ref to MoveBy, so any direction change made there is seen by every
  /// walker.
  /// </summary>
  public static int mDir = 1;
  public int walkerIndex;
  public float InitialDistance;
  public float mDistance;
	private float tempSpeed;
  public static float[] Speed = new float[100];  
  
  public float Distance {
    get { return mDistance; }
    set { mDistance = value; }
  }

  
  IEnumerator Start() {
	tempSpeed = Speed[walkerIndex];
    mDistance = InitialDistance;
    mTransform = transform;
    if (Spline) {
      while (!Spline.IsInitialized)
        yield return null;
      InitPosAndRot();
    }
  }

  void Update(){
	tempSpeed = Speed[walkerIndex];
	SplineWalkerDistance.Speed[1] = tempSpeed;
    if (!Spline || !Spline.IsInitialized)
      return;
    if (Application.isPlaying) {
      // Converts the stored distance to a spline parameter, moves the car, then stores the
      // resulting distance back.
      var tf = Spline.DistanceToTF(mDistance);
      mTransform.position = FastInterpolation ? Spline.MoveByFast(ref tf, ref mDir, tempSpeed * Time.deltaTime, Clamping) : Spline.MoveBy(ref tf, ref mDir, tempSpeed * Time.deltaTime, Clamping);
      mDistance = Spline.TFToDistance(tf);
      if(SetOrientation)
        transform.rotation = Spline.GetOrientationFast(tf);
    } else
      InitPosAndRot();
  }

  void InitPosAndRot() {
    if (!Spline)
      return;
    var tf = Spline.DistanceToTF(InitialDistance);
    mTransform.position = Spline.Interpolate(tf);
    if (SetOrientation)
      mTransform.rotation = Spline.GetOrientationFast(tf);
    
  }
}
