// Stand-in for the spline plugins (see README.md): CurvySpline, CurvySplineGroup and CurvyClamping
// of the one, Spline of the other. Both are Catmull-Rom curves through their control points: the
// world positions of the object's children in order, or, when the object has no children, the
// public ControlPoints array (world positions) the host sets. The points are read once, when the
// curve is first needed.
using System;
using UnityEngine;

public enum CurvyClamping {
	Clamp
}

/// <summary>
/// A Catmull-Rom curve through at least two points, with an arc-length table. tf runs from 0 to 1,
/// each segment between two points taking an equal share of it.
/// </summary>
internal class SplineCurve {
	private const int Steps = 16;   // table samples per segment
	private readonly Vector3[] p;
	private readonly float[] table; // arc length at tf = i / (table.Length - 1)

	internal static SplineCurve Of(Transform t, Vector3[] controlPoints) {
		if (t.childCount == 0) {
			return new SplineCurve(controlPoints);
		}
		Vector3[] points = new Vector3[t.childCount];
		for (int i = 0; i < points.Length; i++) {
			points[i] = t.GetChild(i).position;
		}
		return new SplineCurve(points);
	}

	private SplineCurve(Vector3[] points) {
		p = points;
		table = new float[(p.Length - 1) * Steps + 1];
		Vector3 last = Point(0);
		for (int i = 1; i < table.Length; i++) {
			Vector3 next = Point((float)i / (table.Length - 1));
			table[i] = table[i - 1] + Vector3.Distance(last, next);
			last = next;
		}
	}

	internal float Length {
		get { return table[table.Length - 1]; }
	}

	internal int Samples {
		get { return table.Length - 1; }
	}

	internal float TFToDistance(float tf) {
		float x = Mathf.Clamp01(tf) * Samples;
		int i = Math.Min((int)x, Samples - 1);
		return table[i] + (table[i + 1] - table[i]) * (x - i);
	}

	internal float DistanceToTF(float distance) {
		float d = Mathf.Clamp(distance, 0, Length);
		int lo = 0, hi = Samples;
		while (hi - lo > 1) {
			int mid = (lo + hi) / 2;
			if (table[mid] <= d) {
				lo = mid;
			} else {
				hi = mid;
			}
		}
		float span = table[hi] - table[lo];
		return (lo + (span > 0 ? (d - table[lo]) / span : 0)) / Samples;
	}

	internal Vector3 Point(float tf) {
		float t;
		Vector3 p0, p1, p2, p3;
		Segment(tf, out t, out p0, out p1, out p2, out p3);
		return (p1 * 2 + (p2 - p0) * t + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (t * t) + (p1 * 3 - p0 - p2 * 3 + p3) * (t * t * t)) * 0.5f;
	}

	internal Vector3 Tangent(float tf) {
		float t;
		Vector3 p0, p1, p2, p3;
		Segment(tf, out t, out p0, out p1, out p2, out p3);
		return ((p2 - p0) + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (2 * t) + (p1 * 3 - p0 - p2 * 3 + p3) * (3 * t * t)) * 0.5f;
	}

	private void Segment(float tf, out float t, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3) {
		int last = p.Length - 1;
		float x = Mathf.Clamp01(tf) * last;
		int i = Math.Min((int)x, last - 1);
		t = x - i;
		p0 = p[Math.Max(i - 1, 0)];
		p1 = p[i];
		p2 = p[i + 1];
		p3 = p[Math.Min(i + 2, last)];
	}
}

/// <summary>What both spline classes share: the control points and the curve through them, built when first needed.</summary>
public abstract class SplineBehaviour : MonoBehaviour {
	/// <summary>World positions of the control points, used when the object has no children.</summary>
	public Vector3[] ControlPoints;

	private SplineCurve curve;

	internal SplineCurve Curve {
		get {
			if (curve == null) {
				curve = SplineCurve.Of(transform, ControlPoints);
			}
			return curve;
		}
	}
}

public class CurvySpline : SplineBehaviour {

	/// <summary>Builds the arc-length table when it is not built yet, so it is always true.</summary>
	public bool IsInitialized {
		get { return Curve != null; }
	}

	public float Length {
		get { return Curve.Length; }
	}

	public float DistanceToTF(float distance) {
		return Curve.DistanceToTF(distance);
	}

	public float TFToDistance(float tf) {
		return Curve.TFToDistance(tf);
	}

	public Vector3 Interpolate(float tf) {
		return Curve.Point(tf);
	}

	public Quaternion GetOrientationFast(float tf) {
		return Quaternion.LookRotation(Curve.Tangent(tf));
	}

	/// <summary>
	/// Moves tf by distance along the curve in direction (1 forward, -1 back) and returns the new
	/// position. It stops at an end (Clamp).
	/// </summary>
	public Vector3 MoveBy(ref float tf, ref int direction, float distance, CurvyClamping clamping) {
		tf = Curve.DistanceToTF(Mathf.Clamp(Curve.TFToDistance(tf) + direction * distance, 0, Curve.Length));
		return Curve.Point(tf);
	}

	public Vector3 MoveByFast(ref float tf, ref int direction, float distance, CurvyClamping clamping) {
		return MoveBy(ref tf, ref direction, distance, clamping);
	}
}

/// <summary>Its splines are the CurvySpline components of its object's children, in order.</summary>
public class CurvySplineGroup : MonoBehaviour {
	public CurvySpline this[int idx] {
		get { return transform.GetChild(idx).GetComponent<CurvySpline>(); }
	}
}

/// <summary>
/// A curve on a 0..1 parameter proportional to arc length, with a custom value per control point
/// (CustomValues, set by the host) interpolated linearly between points.
/// </summary>
public class Spline : SplineBehaviour {
	/// <summary>One value per control point.</summary>
	public float[] CustomValues;

	private float TF(float param) {
		return Curve.DistanceToTF(param * Curve.Length);
	}

	public Vector3 GetPositionOnSpline(float param) {
		return Curve.Point(TF(param));
	}

	public Quaternion GetOrientationOnSpline(float param) {
		return Quaternion.LookRotation(Curve.Tangent(TF(param)));
	}

	/// <summary>
	/// The parameter of the curve point nearest to point: the nearest of the table's samples, then
	/// refined by halving the step once per iteration.
	/// </summary>
	public float GetClosestPointParam(Vector3 point, int iterations) {
		float step = 1f / Curve.Samples;
		float best = 0;
		float bestDistance = float.MaxValue;
		for (int i = 0; i <= Curve.Samples; i++) {
			float d = Vector3.Distance(GetPositionOnSpline(i * step), point);
			if (d < bestDistance) {
				bestDistance = d;
				best = i * step;
			}
		}
		for (int k = 0; k < iterations; k++) {
			step *= 0.5f;
			float around = best;
			for (int s = -1; s <= 1; s += 2) {
				float u = Mathf.Clamp01(around + s * step);
				float d = Vector3.Distance(GetPositionOnSpline(u), point);
				if (d < bestDistance) {
					bestDistance = d;
					best = u;
				}
			}
		}
		return best;
	}

	public float GetCustomValueOnSpline(float param) {
		int last = CustomValues.Length - 1;
		float x = TF(param) * last;
		int i = Math.Min((int)x, last - 1);
		return CustomValues[i] + (CustomValues[i + 1] - CustomValues[i]) * (x - i);
	}
}
