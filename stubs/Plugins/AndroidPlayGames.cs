// Stand-in for the Android native plugin's Play Games connection, leaderboards and account
// (see README.md). Connect signs in a local player a frame later; submitted scores are kept in
// memory (the best per leaderboard) and the leaderboard and achievement screens print them.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult {
	public bool IsSuccess { get; }
	public string code { get; }

	internal GooglePlayConnectionResult(bool isSuccess, string code) {
		IsSuccess = isSuccess;
		this.code = code;
	}
}

public class GooglePlayResult {
	public bool isSuccess { get; }

	internal GooglePlayResult(bool isSuccess) {
		this.isSuccess = isSuccess;
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	// Kept on the instance, so a new run of the engine (a new launch) starts disconnected.
	private GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState State {
		get { return Instance.state; }
	}

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void Connect() {
		state = GPConnectionState.STATE_CONNECTING;
		NextFrame(() => {
			state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("[play games] signed in");
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(true, "SUCCESS"));
		});
	}

	public void Disconnect() {
		state = GPConnectionState.STATE_DISCONNECTED;
		Debug.Log("[play games] signed out");
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

	private readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>();

	public void LoadLeaderBoards() {
		NextFrame(() => ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult(true)));
	}

	public void SubmitScoreById(string leaderboardId, long score) {
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best) {
			scores[leaderboardId] = score;
		}
		Debug.Log("[play games] score " + score + " submitted to " + leaderboardId);
	}

	public void ShowLeaderBoardById(string leaderboardId) {
		long best;
		Debug.Log("[play games] leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score"));
	}

	public void ShowLeaderBoardsUI() {
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, long> s in scores) {
			lines.Add(s.Key + " " + s.Value);
		}
		Debug.Log("[play games] leaderboards: " + (lines.Count > 0 ? string.Join(", ", lines) : "no scores"));
	}

	public void ShowAchievementsUI() {
		Debug.Log("[play games] achievements: none unlocked");
	}
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI> {
	public void ClearDefaultAccount() {
		Debug.Log("[play games] default account cleared");
		GooglePlayConnection.Instance.Disconnect();
	}
}
