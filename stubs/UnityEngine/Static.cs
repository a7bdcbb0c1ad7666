// Stand-in for Unity's static services: Time, Debug, PlayerPrefs (kept in a file), Random, Input,
// Screen, SystemInfo, Application, LayerMask, WWW (a real HTTP request) and AndroidJavaClass (refused off Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return World.time; } }
		public static float deltaTime { get { return World.deltaTime; } }
		public static float unscaledTime { get { return World.unscaledTime; } }
		public static float unscaledDeltaTime { get { return World.unscaledDeltaTime; } }
		public static float timeScale { get { return World.timeScale; } set { World.timeScale = value; } }
	}

	/// <summary>Writes to the console as it comes; UnityStandIn.Host keeps the lines and the exceptions.</summary>
	public static class Debug
	{
		public static void Log (object message) { UnityStandIn.Host.Write (message == null ? "Null" : message.ToString ()); }
		public static void LogWarning (object message) { Log ("Warning: " + message); }
		public static void LogError (object message) { Log ("Error: " + message); }

		public static void LogException (Exception exception)
		{
			UnityStandIn.Host.Errors.Add (exception);
			Log ("Exception: " + exception);
		}
	}

	/// <summary>Saved values, written to UnityStandIn.Host.PrefsFile on every change when it is set.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();
		internal static string file;

		internal static void Open (string path)
		{
			file = path;
			values = new Dictionary<string, object> ();
			if (path == null || !File.Exists (path))
				return;
			foreach (var p in JsonConvert.DeserializeObject<Dictionary<string, object>> (File.ReadAllText (path)))
				values[p.Key] = p.Value is long ? (object)(int)(long)p.Value : p.Value is double ? (object)(float)(double)p.Value : p.Value;
		}

		static T Get<T> (string key, T defaultValue)
		{
			object v;
			return values.TryGetValue (key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set (string key, object value)
		{
			values[key] = value;
			Save ();
		}

		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }
		public static bool HasKey (string key) { return values.ContainsKey (key); }

		public static void Save ()
		{
			if (file != null)
				File.WriteAllText (file, JsonConvert.SerializeObject (values, Formatting.Indented));
		}
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random ();
		public static void InitState (int seed) { rng = new System.Random (seed); }

		/// <summary>An int from min up to but not including max.</summary>
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
	}

	public enum KeyCode { None = 0, Space = 32, R = 114 }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode> ();
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static void OpenURL (string url) { Debug.Log ("Application.OpenURL: " + url); }
		/// <summary>Logged: the host's player loop ends with its input, not here.</summary>
		public static void Quit () { Debug.Log ("Application.Quit"); }

		/// <summary>Reloads the host's scene of that index at the end of the frame.</summary>
		public static void LoadLevel (int index) { SceneManagement.SceneManager.LoadScene (index); }
	}

	/// <summary>Names get layers 8, 9, ... the first time they are asked for; "Default" is 0.</summary>
	public static class LayerMask
	{
		static List<string> names = new List<string> { "Default" };

		public static int NameToLayer (string layerName)
		{
			if (!names.Contains (layerName))
				names.Add (layerName);
			int i = names.IndexOf (layerName);
			return i == 0 ? 0 : i + 7;
		}
	}

	/// <summary>A real HTTP request, GET, or POST when there is data; the standard http_proxy setting applies.</summary>
	public class WWW : IDisposable
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		internal static int pending;
		volatile bool done;
		string _text = "", _error;

		public WWW (string url) : this (url, null) { }

		public WWW (string url, byte[] postData)
		{
			var request = new HttpRequestMessage (postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) {
				request.Content = new ByteArrayContent (postData);
				request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue ("application/x-www-form-urlencoded");
			}
			Interlocked.Increment (ref pending);
			Task.Run (async () => {
				try {
					var response = await client.SendAsync (request);
					_text = await response.Content.ReadAsStringAsync ();
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				} catch (Exception e) {
					_error = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
				Interlocked.Decrement (ref pending);
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? _text : ""; } }
		public string error { get { return done ? _error : null; } }
		public void Dispose () { }
	}

	/// <summary>Java classes exist only on Android: off Android the constructor throws, as Unity's does.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject (string className, params object[] args)
		{
			throw new Exception ("AndroidJavaObject " + className + ": Java is only available on Android");
		}
		public T Call<T> (string methodName, params object[] args) { throw new InvalidOperationException (); }
		public void CallStatic (string methodName, params object[] args) { throw new InvalidOperationException (); }
		public T CallStatic<T> (string methodName, params object[] args) { throw new InvalidOperationException (); }
		public T GetStatic<T> (string fieldName) { throw new InvalidOperationException (); }
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the host's scene of that index at the end of the frame.</summary>
		public static void LoadScene (int sceneBuildIndex) { World.pendingLevel = sceneBuildIndex; }
	}
}
