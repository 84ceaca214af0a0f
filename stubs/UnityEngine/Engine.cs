// Stand-in for the Unity engine (see README.md): the player loop. Scenes built by the host, script
// messages, coroutines, game time, Instantiate/Destroy, and the device the host feeds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int frame;
		internal float since;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	/// <summary>The host's side of the engine: what Unity's player and the phone do.</summary>
	public static class Engine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, GameObject> bundleAssets = new Dictionary<string, GameObject>();
		static readonly List<Action> device = new List<Action>();
		static readonly List<KeyCode> releaseNext = new List<KeyCode>();
		static string pendingScene;
		static int holdAwake;
		static float fixedTime;
		internal static int frameCount, downloads;

		public static IEnumerable<GameObject> Objects { get { return all.Where(g => g.InScene); } }

		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

		public static GameObject Prefab(string name) { return prefabs[name] = MakeAsset(name); }
		public static GameObject Asset(string name) { return bundleAssets[name] = MakeAsset(name); }
		static GameObject MakeAsset(string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			return go;
		}

		public static void Print(string line) { Console.WriteLine(line); }

		public static Component FindComponent(Type t)
		{
			foreach (GameObject g in Objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) return c;
			return null;
		}

		public static void Key(KeyCode k)
		{
			device.Add(() => { Input.held.Add(k); Input.down.Add(k); releaseNext.Add(k); });
		}
		public static void PointerDown(float x, float y, GameObject hit)
		{
			device.Add(() =>
			{
				Input.mouseHeld = Input.mouseDown = true;
				Input.mousePos = new Vector3(x, y, 0);
				Input.hit = hit;
				Input.phase = TouchPhase.Began;
			});
		}
		public static void PointerMove(float x, float y)
		{
			device.Add(() =>
			{
				Input.delta = new Vector2(x - Input.mousePos.x, y - Input.mousePos.y);
				Input.mousePos = new Vector3(x, y, 0);
				Input.phase = TouchPhase.Moved;
			});
		}
		public static void PointerUp()
		{
			device.Add(() => { Input.mouseHeld = false; Input.mouseUp = true; Input.phase = TouchPhase.Ended; });
		}
		// The second finger: down (Began) at x,y, moved (Moved) to x,y, or lifted (Ended) where it is.
		public static void SecondFinger(TouchPhase phase, float x = 0, float y = 0)
		{
			device.Add(() =>
			{
				Vector2 at = phase == TouchPhase.Ended ? Input.second.Value.position : new Vector2(x, y);
				Input.second = new Touch { phase = phase, position = at, deltaPosition = phase == TouchPhase.Moved ? at - Input.second.Value.position : Vector2.zero };
			});
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * Application.FrameRate);
			for (int i = 0; i < frames && !Application.quit; i++) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject g in all) g.destroyed = true;
			all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
			scenes.Clear(); prefabs.Clear(); bundleAssets.Clear(); device.Clear(); releaseNext.Clear();
			Input.held.Clear(); Input.down.Clear(); Input.up.Clear();
			Input.mouseHeld = Input.mouseDown = Input.mouseUp = false;
			Input.hit = null;
			Input.second = null;
			pendingScene = null;
			frameCount = 0; fixedTime = 0;
			Time.time = 0; Time.realtimeSinceStartup = 0; Time.timeScale = 1;
			Application.Reset();
			Random.generator = Random.Seeded();
			Resources.cache.Clear();
			PlayerPrefs.prefs = null;
		}

		// ---- the frame ----

		public static void Frame()
		{
			frameCount++;
			// While a download or file load is pending, a frame lasts its real time, as on a phone.
			if (downloads > 0) System.Threading.Thread.Sleep((int)(1000 / Application.FrameRate));
			// Unlike Unity, where deltaTime follows the real length of each frame, every frame
			// here lasts exactly one FrameRate tick scaled by timeScale. For example, at a
			// FrameRate of 30 and a timeScale of 0.5, each frame adds 1/60 s to Time.time.
			Time.deltaTime = Time.timeScale / Application.FrameRate;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1f / Application.FrameRate;

			Input.down.Clear(); Input.up.Clear();
			Input.mouseDown = Input.mouseUp = false;
			Input.delta = Vector2.zero;
			if (Input.mouseHeld) Input.phase = TouchPhase.Stationary;
			if (Input.second is Touch t) Input.second = t.phase == TouchPhase.Ended ? null : new Touch { phase = TouchPhase.Stationary, position = t.position };
			foreach (KeyCode k in releaseNext.ToList()) { Input.held.Remove(k); Input.up.Add(k); releaseNext.Remove(k); }
			foreach (Action a in device.ToList()) a();
			device.Clear();

			foreach (MonoBehaviour mb in Live())
				if (!mb.started)
				{
					mb.started = true;
					MethodInfo start = Method(mb.GetType(), "Start");
					if (start == null) continue;
					if (start.ReturnType == typeof(IEnumerator)) Guard(mb, () => StartCoroutine(mb, (IEnumerator)start.Invoke(mb, null)));
					else Send(mb, "Start");
				}
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "FixedUpdate");
			}
			foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "Update");
			foreach (var inv in invokes.ToList())
				if (Time.time >= inv.at)
				{
					invokes.Remove(inv);
					if (inv.mb) Guard(inv.mb, () => Method(inv.mb.GetType(), inv.method).Invoke(inv.mb, null));
				}
			Resume(false);
			foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "LateUpdate");
			GUI.enabled = true;
			// OnGUI is sent once per frame in this stub. Unity calls it several times per frame,
			// once for layout, once for repaint and once per input event, so code that counts
			// OnGUI calls behaves differently here.
			foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "OnGUI");
			Resume(true);

			foreach (Object o in doomed.ToList()) Kill(o);
			doomed.Clear();
			if (pendingScene != null) LoadScene();
		}

		static List<MonoBehaviour> Live()
		{
			return behaviours.Where(mb => !mb.destroyed && mb.enabled && mb.go.InScene && mb.go.activeInHierarchy).ToList();
		}

		static MethodInfo Method(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		static void Send(MonoBehaviour mb, string message)
		{
			if (mb.messages == null) mb.messages = new Dictionary<string, Action>();
			if (!mb.messages.TryGetValue(message, out Action call))
			{
				MethodInfo m = Method(mb.GetType(), message);
				call = m == null ? null : () => m.Invoke(mb, null);
				mb.messages[message] = call;
			}
			if (call != null) Guard(mb, call);
		}

		static void Guard(MonoBehaviour mb, Action call)
		{
			try { call(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				string at = new System.Diagnostics.StackTrace(e).GetFrames()?.Select(f => f.GetMethod()).FirstOrDefault(m => m != null && m.DeclaringType?.Assembly != typeof(Engine).Assembly) is MethodBase mm ? " (at " + mm.DeclaringType?.Name + "." + mm.Name + ")" : "";
				Print(e.GetType().Name + ": " + e.Message + at);
			}
		}

		// ---- objects ----

		internal static void Register(GameObject go) { all.Add(go); }

		internal static void AddBehaviour(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (holdAwake == 0) AwakeAll(new[] { mb });
		}

		internal static void AwakeAll(IEnumerable<MonoBehaviour> list)
		{
			foreach (MonoBehaviour mb in list.ToList())
				if (!mb.awoken && !mb.destroyed && mb.go.InScene && mb.go.activeInHierarchy)
				{
					mb.awoken = true;
					Send(mb, "Awake");
				}
		}

		internal static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			holdAwake++;
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = src.transform.position;
			copy.transform.rotation = src.transform.rotation;
			foreach (Object o in map.Values.ToList()) if (o is Component c && !(c is Transform)) Remap(c, map);
			holdAwake--;
			copy.asset = false;
			if (holdAwake == 0) AwakeAll(copy.GetComponentsInChildren<MonoBehaviour>());
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active, placeholder = src.placeholder };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.SetParent(parent);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component k = (Component)c.ShallowCopy();
				k.go = g;
				if (k is MonoBehaviour mb) { mb.awoken = mb.started = false; mb.messages = null; }
				if (k is Renderer r) r.materials = r.materials.Select(m => m == null ? null : new Material(m)).ToArray();
				g.components.Add(k);
				if (k is MonoBehaviour kb) AddBehaviour(kb);
				map[c] = k;
			}
			foreach (Transform child in src.transform.children.ToList()) CopyTree(child.go, g.transform, map);
			return g;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is Array a && !(v is string))
					{
						Array b = (Array)a.Clone();
						for (int i = 0; i < b.Length; i++)
							if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) b.SetValue(ne, i);
						f.SetValue(c, b);
					}
					else if (v is IList l && v.GetType().IsGenericType)
					{
						IList m = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) m.Add(e is Object eo && map.TryGetValue(eo, out Object ne) ? ne : e);
						f.SetValue(c, m);
					}
				}
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void Kill(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) Kill(child.go);
				foreach (Component c in g.components.ToList()) Kill(c);
				g.transform.parent?.children.Remove(g.transform);
				all.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken) Send(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		// ---- scenes ----

		internal static void LoadLevel(string name) { pendingScene = name; }
		internal static void LoadLevel(int index) { pendingScene = scenes[index].name; }

		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in all.Where(g => g.transform.parent == null && g.InScene && !g.keep).ToList()) Kill(g);
			coroutines.RemoveAll(c => !c.owner);
			int index = scenes.FindIndex(s => s.name == name);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			Print("[scene] " + name);
			holdAwake++;
			try { scenes[index].build(); }
			finally { holdAwake--; }
			AwakeAll(behaviours);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time) { invokes.Add((mb, method, Time.time + time)); }

		static void Step(Coroutine co)
		{
			bool moved = false;
			Guard(co.owner, () => moved = co.routine.MoveNext());
			co.waitFor = moved ? co.routine.Current : null;
			co.frame = frameCount;
			co.since = Time.time;
			co.done = !moved;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			switch (co.waitFor)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds w: return !endOfFrame && Time.time - co.since >= w.seconds - 1e-5f;
				case WWW www: return !endOfFrame && www.isDone;
				// A yielded AssetBundleRequest resumes on the next update pass without checking
				// isDone. That pass can come in the same frame the request was yielded in. Unity
				// waits until the load has finished.
				case AssetBundleRequest _: return !endOfFrame;
				// Anything not matched above resumes on the first update pass of a later frame,
				// because Step records the frame it yielded in. That covers null, numbers and a
				// yielded Coroutine. For a yielded Coroutine this differs from Unity, which waits
				// until that coroutine has finished.
				default: return !endOfFrame && frameCount > co.frame;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || !co.owner || !co.owner.go.activeInHierarchy || !co.owner.go.InScene) { co.done = true; coroutines.Remove(co); continue; }
				if (!Ready(co, endOfFrame)) continue;
				Step(co);
				if (co.done) coroutines.Remove(co);
			}
		}
	}
}
