/*
 * Moves its object along a spline each frame and keeps its place as a distance. Start waits until
 * the spline is initialized before placing it, and Update turns the distance into TF, advances it
 * and turns it back.
 */
using UnityEngine;
using System.Collections;

public class SplineWalkerDistance : MonoBehaviour
{
  private Transform mTransform;
  
  public CurvySpline Spline;
  public CurvyClamping Clamping;
  /// <summary>
  /// Static, so every walker with the same walkerIndex (0 to 2) shares one direction and one speed,
  /// and MoveBy takes the direction by ref.
  /// </summary>
  public static int[] mDir = new int[] {1, 1, 1};
  public int walkerIndex = 2;
  public float InitialDistance;
  public float mDistance;
  public static float[] Speed = new float[3];
  
  IEnumerator Start() {
    mDistance = InitialDistance;
    mDir[walkerIndex] = 1;
    mTransform = transform;
    if (Spline) {
      while (!Spline.IsInitialized)
        yield return null;
      InitPosAndRot();
    }
  }

  void Update(){
    if (!Spline || !Spline.IsInitialized)
      return;
    var tf = Spline.DistanceToTF(mDistance);
    mTransform.position = Spline.MoveBy(ref tf, ref mDir[walkerIndex], Speed[walkerIndex] * Time.deltaTime, Clamping);
    mDistance = Spline.TFToDistance(tf);
    mTransform.rotation = Spline.GetOrientationFast(tf);
  }

  void InitPosAndRot() {
    var tf = Spline.DistanceToTF(InitialDistance);
    mTransform.position = Spline.Interpolate(tf);
    mTransform.rotation = Spline.GetOrientationFast(tf);
  }
}
