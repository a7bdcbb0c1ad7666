// The host's side of the Unity stand-in, for the example and the tests: load a scene from a builder
// (running the [RuntimeInitializeOnLoadMethod] hooks around the first load), step frames, hold keys,
// make prefabs, and read what Debug wrote.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace UnityStandIn
{
	public static class Host
	{
		/// <summary>Game time of one frame: 60 frames a second.</summary>
		public const float FrameTime = 1 / 60f;
		public static readonly List<string> Log = new List<string> ();
		public static readonly List<Exception> Errors = new List<Exception> ();
		public static bool Echo = true;
		static bool started;

		static Host () { Reset (); }

		internal static void Write (string line)
		{
			Log.Add (line);
			if (Echo)
				Console.WriteLine (line);
		}

		/// <summary>A new start: no objects, time 0, no keys held, saved values read from prefsFile (none kept when null).</summary>
		public static void Reset (string prefsFile = null, int seed = 0)
		{
			World.Clear ();
			Input.held.Clear ();
			PlayerPrefs.Open (prefsFile);
			UnityEngine.Random.InitState (seed);
			Screen.width = 1080;
			Screen.height = 1920;
			AudioListener.volume = 1;
			Log.Clear ();
			Errors.Clear ();
			started = false;
		}

		/// <summary>
		/// Loads a scene: at the first load the BeforeSceneLoad hooks run first, then the builder makes the
		/// objects, they wake (Awake, OnEnable), then the AfterSceneLoad hooks run. Application.LoadLevel(i)
		/// loads the i-th scene loaded here again.
		/// </summary>
		public static void LoadScene (Action build)
		{
			if (!World.scenes.Contains (build))
				World.scenes.Add (build);
			var hooks = started ? new List<MethodInfo> () : Hooks (build.Method.Module.Assembly);
			started = true;
			RunHooks (hooks, RuntimeInitializeLoadType.BeforeSceneLoad);
			World.Load (build);
			RunHooks (hooks, RuntimeInitializeLoadType.AfterSceneLoad);
		}

		static List<MethodInfo> Hooks (Assembly from)
		{
			var seen = new HashSet<string> ();
			var queue = new Queue<Assembly> ();
			queue.Enqueue (from);
			var found = new List<MethodInfo> ();
			while (queue.Count > 0) {
				var a = queue.Dequeue ();
				if (!seen.Add (a.FullName) || a.FullName.StartsWith ("System") || a.FullName.StartsWith ("Microsoft"))
					continue;
				foreach (var r in a.GetReferencedAssemblies ())
					queue.Enqueue (Assembly.Load (r));
				foreach (var t in a.GetTypes ())
					found.AddRange (t.GetMethods (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where (m => m.IsDefined (typeof (RuntimeInitializeOnLoadMethodAttribute), false)));
			}
			return found;
		}

		static void RunHooks (List<MethodInfo> hooks, RuntimeInitializeLoadType when)
		{
			foreach (var m in hooks.Where (m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute> ().loadType == when)) {
				try {
					m.Invoke (null, null);
				} catch (TargetInvocationException e) {
					UnityEngine.Debug.LogException (e.InnerException);
				}
			}
		}

		/// <summary>Runs frames; while a WWW request is out, each frame also takes its time on the clock.</summary>
		public static void Step (int frames = 1)
		{
			for (int i = 0; i < frames; i++) {
				if (WWW.pending > 0)
					Thread.Sleep ((int)(FrameTime * 1000));
				World.Frame (FrameTime);
			}
		}

		public static void Run (float seconds) { Step ((int)Math.Round (seconds / FrameTime)); }

		/// <summary>Steps until the condition holds, at most maxSeconds of game time; says whether it held.</summary>
		public static bool RunUntil (Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds; t += FrameTime) {
				if (condition ())
					return true;
				Step ();
			}
			return condition ();
		}

		public static void SetKey (KeyCode key, bool down)
		{
			if (down)
				Input.held.Add (key);
			else
				Input.held.Remove (key);
		}

		/// <summary>An object kept outside the scene, as a prefab asset is: it gets no messages until it is instantiated.</summary>
		public static GameObject Prefab (string name, params Type[] components)
		{
			var go = new GameObject (name) { asset = true };
			foreach (var t in components)
				go.AddComponent (t);
			return go;
		}

		public static void SetScreen (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
