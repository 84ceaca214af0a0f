// Stand-in for the energy bar toolkit's bar and renderer (see README.md). The bar holds the value;
// the renderer on the same object moves the value it displays toward the bar's fraction, at one
// full bar per second when effectSmoothChange is set, else at once.
using UnityEngine;

public class EnergyBar : MonoBehaviour {
	public int valueCurrent;
	public int valueMax = 100;

	public float ValueF {
		get { return (float)valueCurrent / valueMax; }
	}
}

public class EnergyBarRenderer : MonoBehaviour {
	private const float SmoothSpeed = 1;  // bar fraction per second

	public Vector2 screenPosition;
	public Vector2 size;
	public bool effectSmoothChange;
	public int guiDepth;
	public Color textureBarColor;

	public float actualDisplayValue { get; private set; }

	void Update() {
		float target = GetComponent<EnergyBar>().ValueF;
		float step = SmoothSpeed * Time.deltaTime;
		if (!effectSmoothChange || System.Math.Abs(target - actualDisplayValue) <= step) {
			actualDisplayValue = target;
		} else {
			actualDisplayValue += target > actualDisplayValue ? step : -step;
		}
	}
}
