// Stand-in for the Android native plugin's preview-scene helpers (see README.md): a button that
// calls OnClick when its object is clicked, a scene loader, screen bounds of an object and the
// nine screen positions.
using UnityEngine;

public class DefaultPreviewButton : MonoBehaviour {
	/// <summary>Calls OnClick when the pointer goes down on this object's collider.</summary>
	protected void Update() {
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject) {
			OnClick();
		}
	}

	protected virtual void OnClick() {
	}
}

public class SALevelLoader : SA_Singleton<SALevelLoader> {
	public void LoadLevel(string levelName) {
		Application.LoadLevel(levelName);
	}
}

public static class PreviewScreenUtil {
	/// <summary>
	/// The screen rectangle, in pixels, around the eight corners of the object's collider bounds,
	/// projected the way the main camera maps screen points to the world (ScreenToWorldPoint):
	/// the screen centre on its axis, orthographicSize world units to half the screen height.
	/// </summary>
	public static Rect getObjectBounds(GameObject obj) {
		Bounds b = obj.GetComponent<Collider>().bounds;
		Transform cam = Camera.main.transform;
		Quaternion toCamera = Quaternion.Inverse(cam.rotation);
		float unit = 2 * Camera.main.orthographicSize / Screen.height;
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		for (int i = 0; i < 8; i++) {
			Vector3 e = b.extents;
			Vector3 corner = b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
			Vector3 p = toCamera * (corner - cam.position);
			xMin = System.Math.Min(xMin, p.x);
			yMin = System.Math.Min(yMin, p.y);
			xMax = System.Math.Max(xMax, p.x);
			yMax = System.Math.Max(yMax, p.y);
		}
		return new Rect(Screen.width / 2f + xMin / unit, Screen.height / 2f + yMin / unit, (xMax - xMin) / unit, (yMax - yMin) / unit);
	}
}

public enum ScreenPosition {
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
}
