// Stand-in for the Android native plugin's core: its singleton base, analytics, dialogs and
// immersive mode (see README.md). What a phone would show is printed, one line each.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The one live component of type T: made on first use on a new object named after T, kept across
/// scenes, and made again once it has been destroyed.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				_instance = go.AddComponent<T>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	public static T instance {
		get { return Instance; }
	}

	/// <summary>Runs action in the next frame, as the device answers a request.</summary>
	protected void NextFrame(Action action) {
		StartCoroutine(Later(action));
	}

	private static IEnumerator Later(Action action) {
		yield return null;
		action();
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics> {
	public void StartTracking() {
		Debug.Log("[analytics] tracking started");
	}

	public void SendEvent(string category, string action, string label) {
		Debug.Log("[analytics] event " + category + " / " + action + " / " + label);
	}

	public void SendTiming(string category, long time) {
		Debug.Log("[analytics] timing " + category + ": " + time);
	}
}

public class AndroidMessage {
	public static void Create(string title, string message) {
		Debug.Log("[dialog] " + title + ": " + message);
	}
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode> {
	/// <summary>Hides the phone's system bars; nothing to show here.</summary>
	public void EnableImmersiveMode() {
	}
}
