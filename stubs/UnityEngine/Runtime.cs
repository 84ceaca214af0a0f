// Stand-in for the Unity engine (see README.md): application, time, screen, device input, saved
// preferences, resources, downloads and asset bundles, picking and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		static int frameRate = -1;
		internal static bool quit;
		// A frame lasts 1/targetFrameRate s (30 when unset), unless the device is slower: DEVICE_FPS in
		// the environment is the most frames a second this phone manages.
		internal static float FrameRate
		{
			get
			{
				float target = frameRate > 0 ? frameRate : 30;
				return float.TryParse(Environment.GetEnvironmentVariable("DEVICE_FPS"), out float device) && device > 0 ? Math.Min(target, device) : target;
			}
		}
		internal static void Reset() { frameRate = -1; quit = false; loadedLevel = -1; loadedLevelName = ""; }

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get { return frameRate; } set { frameRate = value; } }
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".train-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static void CaptureScreenshot(string filename, int superSize)
		{
			// The file is always a blank image of the screen size times superSize, whereas Unity
			// saves the rendered frame.
			Png.WriteBlank(Path.Combine(persistentDataPath, filename), Screen.width * superSize, Screen.height * superSize);
		}
		/// <summary>
		/// OpenURL only prints the address, and Quit only prints and sets a flag. Unity opens the
		/// address and closes the player.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("[open] " + url); }
		public static void Quit() { Engine.Print("[quit]"); quit = true; }
		public static bool HasQuit { get { return quit; } }
	}

	/// <summary>A blank (black) PNG of the given size: 1-bit greyscale, so large screenshots stay small.</summary>
	static class Png
	{
		internal static void WriteBlank(string path, int width, int height)
		{
			var raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + (width + 7) / 8];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new MemoryStream();
			ihdr.Write(BigEndian(width)); ihdr.Write(BigEndian(height));
			ihdr.Write(new byte[] { 1, 0, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(path, png.ToArray());
		}
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian(data.Length));
			s.Write(t); s.Write(data);
			uint crc = 0xffffffff;
			foreach (byte b in t.Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = BigEndian((int)~crc);
			s.Write(c);
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1920 by 1080 and the refresh rate at 60.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in phone"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int systemMemorySize { get { return 2048; } }
		public static string processorType { get { return "stand-in"; } }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}

	public enum KeyCode { Escape, C, O, S }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static bool mouseHeld, mouseDown, mouseUp;
		internal static Vector3 mousePos;
		internal static Vector2 delta;
		internal static TouchPhase phase;
		internal static GameObject hit;
		internal static Touch? second;   // the second finger, while it is down and in the frame it is lifted

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		/// <summary>
		/// Only button 0 is ever reported as pressed, whereas Unity also reports the other buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Vector3 mousePosition { get { return mousePos; } }
		/// <summary>
		/// The mouse counts as the first touch while held or in the frame it is lifted, unlike
		/// Unity, where a mouse makes no touch. GetTouch gives that touch for any index except a
		/// present second finger, rather than throwing as Unity does.
		/// </summary>
		public static int touchCount { get { return (mouseHeld || mouseUp ? 1 : 0) + (second != null ? 1 : 0); } }
		public static Touch GetTouch(int index) { return index == 1 && second != null ? second.Value : new Touch { phase = phase, position = mousePos, deltaPosition = delta }; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The device says what is under the finger; the ray is not traced.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (!Input.hit || !Input.hit.activeInHierarchy) return false;
			Collider c = Input.hit.GetComponent<Collider>();
			if (!c.enabled) return false;
			hitInfo.collider = c;
			return true;
		}
	}

	public static class GUI
	{
		public static bool enabled { get; set; } = true;
		public static bool Button(Rect position, string text)
		{
			// True in the frame the mouse goes down inside the rect, with y flipped since GUI
			// rects count from the top. Unity reports the click on release, and here nothing is
			// drawn.
			Vector3 p = Input.mousePosition;
			return enabled && Input.GetMouseButtonDown(0) && p.x >= position.x && p.x <= position.x + position.width
				&& Screen.height - p.y >= position.y && Screen.height - p.y <= position.y + position.height;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
	}

	public static class PlayerPrefs
	{
		internal static SortedDictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static SortedDictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						prefs[p[0]] = p[1] == "i" ? int.Parse(p[2]) : p[2].Replace("\\n", "\n");
					}
				return prefs;
			}
		}

		static void Set(string key, object value)
		{
			// Each Set rewrites the whole file at once, whereas Unity holds changes in memory
			// until Save or quit.
			Prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : "s") + "\t"
				+ kv.Value.ToString().Replace("\n", "\\n")));
		}

		public static int GetInt(string key) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		/// <summary>For the host: every saved preference as "key=value".</summary>
		public static IEnumerable<string> Dump() { return Prefs.Select(kv => kv.Key + "=" + kv.Value); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			if (cache.TryGetValue(path, out Object known)) return known;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			if (file == null) return null;
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				// Fonts, images and materials are made blank without reading the file, an image
				// always 1 by 1, whereas Unity loads their content.
				case ".ttf": case ".otf": o = new Font(); break;
				case ".png": case ".jpg": case ".tga": o = new Texture2D(1, 1, TextureFormat.RGB24, false); break;
				case ".mat": o = new Material(); break;
				default: o = new TextAsset { bytes = File.ReadAllBytes(file) }; break;
			}
			o.name = Path.GetFileName(path);
			return cache[path] = o;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task fetch;
		byte[] data;
		long received, length = -1;

		public WWW(string url)
		{
			Engine.downloads++;
			fetch = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://")) { data = await File.ReadAllBytesAsync(url.Substring(7)); return; }
					using (HttpResponseMessage r = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
					{
						if (!r.IsSuccessStatusCode) { error = (int)r.StatusCode + " " + r.ReasonPhrase; return; }
						length = r.Content.Headers.ContentLength ?? -1;
						var buffer = new MemoryStream();
						using (Stream s = await r.Content.ReadAsStreamAsync())
						{
							byte[] chunk = new byte[8192];
							int n;
							while ((n = await s.ReadAsync(chunk, 0, chunk.Length)) > 0) { buffer.Write(chunk, 0, n); received += n; }
						}
						data = buffer.ToArray();
					}
				}
				catch (Exception e) { error = e.Message; }
				finally { Engine.downloads--; }
			});
		}

		public bool isDone { get { return fetch.IsCompleted; } }
		public string error { get; private set; }
		public float progress { get { return isDone ? 1 : length > 0 ? (float)received / length : 0; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Any received data gives an empty bundle here, whereas Unity builds the bundle from the
		/// downloaded bytes.
		/// </summary>
		public AssetBundle assetBundle { get { return data == null ? null : new AssetBundle(); } }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
		void IDisposable.Dispose() { }
	}

	public class AssetBundle : Object
	{
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Engine.bundleAssets.TryGetValue(name, out GameObject asset);
			return new AssetBundleRequest { asset = asset };
		}
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest
	{
		public Object asset { get; internal set; }
	}
}

namespace UnityEngine
{
	public enum TextAnchor { LowerCenter }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}

// The scripts only name these two namespaces in a using; a namespace exists when it holds a type.
namespace UnityEngine.SceneManagement { class Namespace { } }

namespace UnityEngine.EventSystems { class Namespace { } }
