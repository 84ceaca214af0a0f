// Stand-in for the Android native plugin's Play Games saved games (see README.md).
// Each snapshot is a file Snapshots/<name>.snapshot under Application.persistentDataPath holding,
// one per line: title, description, last-modified timestamp (ms since 1970, UTC), played time, and
// the string data (the rest of the file). The cover image is not kept. Every answer comes a frame
// after the request. A save raises a conflict when the snapshot's file was changed since this
// manager last loaded or wrote it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager> {
	public static event Action ActionNewGameSaveRequest;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SnapshotConflict> ActionConflict;

	// Each snapshot file's text as last loaded or written here, by snapshot name.
	private readonly Dictionary<string, string> seen = new Dictionary<string, string>();

	private static string Folder {
		get { return Path.Combine(Application.persistentDataPath, "Snapshots"); }
	}

	private static string FileOf(string name) {
		return Path.Combine(Folder, name + ".snapshot");
	}

	/// <summary>Loads the newest snapshot, or asks for a new save when there is none.</summary>
	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete) {
		GP_Snapshot newest = null;
		if (Directory.Exists(Folder)) {
			foreach (string file in Directory.GetFiles(Folder, "*.snapshot")) {
				GP_Snapshot s = GP_Snapshot.Parse(File.ReadAllText(file));
				if (newest == null || s.meta.LastModifiedTimestamp > newest.meta.LastModifiedTimestamp) {
					newest = s;
				}
			}
		}
		Debug.Log("[saved games] " + title + ": " + (newest != null ? "loading " + newest.meta.Title : "no saved games"));
		NextFrame(() => {
			if (newest != null) {
				seen[newest.meta.Title] = newest.Text;
				ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(true, newest.meta.Title, newest));
			} else {
				ActionNewGameSaveRequest?.Invoke();
			}
		});
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime) {
		GP_Snapshot snapshot = new GP_Snapshot(name, description, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), PlayedTime, spanshotData);
		string file = FileOf(name);
		string known;
		if (File.Exists(file) && seen.TryGetValue(name, out known) && File.ReadAllText(file) != known) {
			GP_Snapshot other = GP_Snapshot.Parse(File.ReadAllText(file));
			Debug.Log("[saved games] conflict: " + name);
			NextFrame(() => ActionConflict?.Invoke(new GP_SnapshotConflict(this, snapshot, other)));
		} else {
			NextFrame(() => Save(snapshot));
		}
	}

	/// <summary>Writes the snapshot's file and reports the save.</summary>
	internal void Save(GP_Snapshot snapshot) {
		Directory.CreateDirectory(Folder);
		File.WriteAllText(FileOf(snapshot.meta.Title), snapshot.Text);
		seen[snapshot.meta.Title] = snapshot.Text;
		Debug.Log("[saved games] saved " + snapshot.meta.Title);
		ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(true, snapshot.meta.Title, snapshot));
	}
}

public class GP_SpanshotLoadResult {
	public bool isSuccess { get; }
	public string message { get; }
	public GP_Snapshot Snapshot { get; }

	internal GP_SpanshotLoadResult(bool isSuccess, string message, GP_Snapshot snapshot) {
		this.isSuccess = isSuccess;
		this.message = message;
		Snapshot = snapshot;
	}
}

public class GP_Snapshot {
	public string stringData { get; }
	public GP_SnapshotMeta meta { get; }

	internal GP_Snapshot(string title, string description, long timestamp, long playedTime, string data) {
		meta = new GP_SnapshotMeta(title, description, timestamp, playedTime);
		stringData = data;
	}

	/// <summary>The snapshot's file text.</summary>
	internal string Text {
		get { return meta.Title + "\n" + meta.Description + "\n" + meta.LastModifiedTimestamp + "\n" + meta.PlayedTime + "\n" + stringData; }
	}

	internal static GP_Snapshot Parse(string text) {
		string[] f = text.Split('\n', 5);
		return new GP_Snapshot(f[0], f[1], long.Parse(f[2]), long.Parse(f[3]), f[4]);
	}
}

public class GP_SnapshotMeta {
	public string Title { get; }
	public long LastModifiedTimestamp { get; }
	internal string Description { get; }
	internal long PlayedTime { get; }

	internal GP_SnapshotMeta(string title, string description, long timestamp, long playedTime) {
		Title = title;
		Description = description;
		LastModifiedTimestamp = timestamp;
		PlayedTime = playedTime;
	}
}

public class GP_SnapshotConflict {
	private readonly GooglePlaySavedGamesManager manager;

	/// <summary>The snapshot being written.</summary>
	public GP_Snapshot Snapshot { get; }
	/// <summary>The snapshot in the file, changed since it was loaded.</summary>
	public GP_Snapshot ConflictingSnapshot { get; }

	internal GP_SnapshotConflict(GooglePlaySavedGamesManager manager, GP_Snapshot snapshot, GP_Snapshot conflicting) {
		this.manager = manager;
		Snapshot = snapshot;
		ConflictingSnapshot = conflicting;
	}

	/// <summary>Writes the chosen snapshot and reports the save.</summary>
	public void Resolve(GP_Snapshot snapshot) {
		manager.Save(snapshot);
	}
}
