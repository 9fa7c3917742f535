// Stand-in for the game engine's running part: the frame loop, input, screen, application and
// prefs. One World is one running game; the static engine classes act on World.Current.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
	/// <summary>A control drawn in the last repaint: kind, rectangle (y from the top) and text or texture name.</summary>
	public class Drawn
	{
		/// <summary>
		/// Tests queue taps, back keys and typed text as per-frame actions, and each Step applies
		/// one of them. Step then calls lifecycle methods by reflection and runs the GUI twice:
		/// once for the pending event and once to repaint into Screen.
		/// </summary>
		public string kind;
		public Rect rect;
		public string text;
		public override string ToString() { return kind + " [" + (int)rect.x + "," + (int)rect.y + "," + (int)rect.width + "," + (int)rect.height + "] " + text; }
	}

	public class World
	{
		public const float FrameTime = 0.02f;
		[ThreadStatic] static World current;
		public static World Current { get { return current; } set { current = value; } }

		internal readonly List<GameObject> objects = new List<GameObject>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
		readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		readonly Loop context;
		readonly string prefsPath;
		internal readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
		public TextWriter Out = Console.Out;
		public float time;
		public bool quit;
		internal int width = 800, height = 480;

		// input of the current frame
		internal Vector2 mouse;
		internal bool buttonDown, touching, backKey;
		internal EventType? pendingEvent;
		readonly Queue<Action> inputFrames = new Queue<Action>();
		internal Vector2? pressedAt;
		internal Rect? focus;
		internal string typed;
		internal GUISkin skin = new GUISkin();
		internal List<Drawn> drawing = new List<Drawn>();
		public List<Drawn> Screen { get; private set; } = new List<Drawn>();

		public World(string prefsPath)
		{
			this.prefsPath = prefsPath;
			context = new Loop();
			if (prefsPath != null && File.Exists(prefsPath))
			{
				prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(prefsPath));
			}
			Current = this;
		}

		internal void SavePrefs()
		{
			if (prefsPath != null) { File.WriteAllText(prefsPath, JsonSerializer.Serialize(prefs)); }
		}

		/// <summary>A tap at a GUI point (y from the top): a press in one frame, the release in the next.</summary>
		public void Tap(float x, float y)
		{
			inputFrames.Enqueue(() => { mouse = new Vector2(x, y); buttonDown = true; touching = true; pendingEvent = EventType.MouseDown; });
			inputFrames.Enqueue(() => { touching = true; pendingEvent = EventType.MouseUp; });
			inputFrames.Enqueue(() => { });
		}

		public void Back()
		{
			inputFrames.Enqueue(() => { backKey = true; });
			inputFrames.Enqueue(() => { });
		}

		public void Type(string text) { typed = text; inputFrames.Enqueue(() => { }); }

		/// <summary>True while taps, keys or typed text wait to reach the game.</summary>
		public bool InputPending { get { return inputFrames.Count > 0; } }

		/// <summary>Where an active object (its collider's centre, or the first collider below it) shows, in GUI points.</summary>
		public Vector2? ScreenPointOf(string objectName)
		{
			Current = this;
			GameObject found = GameObject.Find(objectName);
			BoxCollider box = found == null ? null : Below(found.transform).Select(t => t.GetComponent<BoxCollider>()).FirstOrDefault(b => b != null);
			if (box == null || Camera.main == null) { return null; }
			Vector3 p = Camera.main.WorldToScreenPoint(box.transform.TransformPoint(box.center));
			bool shows = p.z > 0 && p.x >= 0 && p.x < width && p.y >= 0 && p.y < height;
			return shows ? new Vector2(p.x, height - p.y) : (Vector2?)null;
		}

		static IEnumerable<Transform> Below(Transform t)
		{
			yield return t;
			foreach (Transform child in t.children.ToList()) { foreach (Transform d in Below(child)) { yield return d; } }
		}

		/// <summary>One frame of game time: start, posted callbacks, FixedUpdate (one tick a frame), Update, coroutines, OnGUI, destroys.</summary>
		public void Step()
		{
			Current = this;
			SynchronizationContext.SetSynchronizationContext(context);
			buttonDown = touching = backKey = false;
			pendingEvent = null;
			if (inputFrames.Count > 0) { inputFrames.Dequeue()(); }
			List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			// Awake, OnEnable and LateUpdate are never called in this stub, unlike Unity.
			foreach (MonoBehaviour b in behaviours.Where(b => started.Add(b)).ToList()) { Call(b, "Start"); }
			Action callback;
			while (!quit && context.queue.TryDequeue(out callback)) { callback(); }
			foreach (MonoBehaviour b in behaviours) { if (!quit && b.gameObject.activeInHierarchy) { Call(b, "FixedUpdate"); } }
			foreach (MonoBehaviour b in behaviours) { if (!quit && b.gameObject.activeInHierarchy) { Call(b, "Update"); } }
			// These coroutines keep running while their object is inactive, whereas Unity stops
			// them when it is deactivated.
			foreach (Coroutine c in coroutines.Where(c => c.resumeAt <= time).ToList())
			{
				if (!c.Advance(time)) { coroutines.Remove(c); }
			}
			drawing = new List<Drawn>();
			// No Layout event comes before these passes, whereas Unity sends one to OnGUI ahead of
			// each event.
			if (pendingEvent != null) { Gui(behaviours, pendingEvent.Value); }
			drawing = new List<Drawn>();
			Gui(behaviours, EventType.Repaint);
			Screen = drawing;
			foreach (GameObject o in destroyed) { Remove(o); }
			destroyed.Clear();
			time += FrameTime;
		}

		void Gui(List<MonoBehaviour> behaviours, EventType type)
		{
			Event.current = new Event { type = type, mousePosition = mouse };
			foreach (MonoBehaviour b in behaviours) { if (!quit && b.gameObject.activeInHierarchy) { Call(b, "OnGUI"); } }
			typed = null;
		}

		void Remove(GameObject o)
		{
			foreach (Transform child in o.transform.children.ToList()) { Remove(child.gameObject); }
			if (o.transform.parent != null) { o.transform.parent.children.Remove(o.transform); }
			objects.Remove(o);
			coroutines.RemoveAll(c => c.owner.gameObject == o);
		}

		static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo method;
			lock (methods)
			{
				if (!methods.TryGetValue((b.GetType(), name), out method))
				{
					method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
					methods[(b.GetType(), name)] = method;
				}
			}
			if (method != null) { method.Invoke(b, null); }
		}

		/// <summary>Runs frames until the condition holds or the game time runs out; false on time-out.</summary>
		public bool RunUntil(Func<bool> condition, float seconds, double speed = 0)
		{
			float end = time + seconds;
			DateTime start = DateTime.UtcNow;
			float startTime = time;
			while (!quit && !condition())
			{
				if (time >= end) { return false; }
				Step();
				if (speed > 0)
				{
					double ahead = (time - startTime) / speed - (DateTime.UtcNow - start).TotalSeconds;
					if (ahead > 0.001) { Thread.Sleep(TimeSpan.FromSeconds(ahead)); }
				}
			}
			return true;
		}

		/// <summary>Posted callbacks wait here until the loop's next frame runs them.</summary>
		class Loop : SynchronizationContext
		{
			internal readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
			public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(() => d(state)); }
			public override void Send(SendOrPostCallback d, object state) { queue.Enqueue(() => d(state)); }
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { World w = World.Current; return new Vector3(w.mouse.x, w.height - w.mouse.y, 0); } }
		public static int touchCount { get { return World.Current.touching ? 1 : 0; } }
		/// <summary>
		/// Only Fire1 is known here and any other name gives false, whereas Unity reads buttons
		/// from the input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && World.Current.buttonDown; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && World.Current.backKey; }
	}

	public static class Screen
	{
		public static int width { get { return World.Current.width; } }
		public static int height { get { return World.Current.height; } }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			World.Current.width = width;
			World.Current.height = height;
		}
	}

	public static class Application
	{
		public static bool runInBackground;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void Quit() { World.Current.quit = true; }
		public static void OpenURL(string url) { World.Current.Out.WriteLine("open url: " + url); }
	}

	public static class PlayerPrefs
	{
		public static int GetInt(string key, int defaultValue)
		{
			string value;
			return World.Current.prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return World.Current.prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			World.Current.prefs[key] = value;
			// Prefs are written to the file on every set, whereas Unity writes them on quit or on
			// Save.
			World.Current.SavePrefs();
		}
	}
}
