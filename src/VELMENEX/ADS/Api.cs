/*
 * Bridge from C# ad calls to the static methods of the Java class tj.ADS.ExApi. Every call logs
 * its name and, on Android, sends a JSON string built by Param2Json. Off Android, nothing is
 * shown: the ready checks return random results, and the show calls run the Close (and Reward)
 * callbacks at once, so game flow can be tested in the editor.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.ADS
{
    public class Param
    {
        /// <summary>
        /// Copied into the JSON unchanged; a null id is serialized as JSON null.
        /// </summary>
        public string id;

        public Place place;

        public CallbackInfo cbi = new CallbackInfo ();

		public bool extraAd = true;

		public bool template = true;

		public bool video = true;
    }

	public class Api
	{
		/// <summary>
		/// Copies Param into Args because Args can be serialized. The CallbackInfo itself is
		/// replaced by the string that CallbackManager.Set returns for it, and the place enum is
		/// replaced by its int value.
		/// </summary>
		private static string Param2Json(Param param)
		{
			Args args = new Args ();
			args.cbi = CallbackManager.Set (param.cbi);
			args.id = param.id;
			args.place = (int)param.place;
			args.extraAd = param.extraAd;
			args.template = param.template;
			args.video = param.video;
			return JsonConvert.SerializeObject (args);
		}

		public static void ShowBanner(Param param)
		{
			Debug.Log ("ADS.ShowBanner");
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.ADS.ExApi");
			androidJavaClass.CallStatic ("ShowBanner", new object[] {
				Param2Json (param)
			});
		}

		public static void RemoveBanner (Param param)
		{
			Debug.Log ("ADS.RemoveBanner");
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.ADS.ExApi");
			androidJavaClass.CallStatic ("RemoveBanner", new object[] {
				Param2Json (param)
			});
		}

		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so it yields 0 or 1, and the check is
		/// true about half the time.
		/// </summary>
		public static bool NormalReady(Param param)
		{
			Debug.Log ("ADS.NormalReady");
			if (Application.platform != RuntimePlatform.Android) {
				return UnityEngine.Random.Range (0, 2) > 0;
			}
			using var cls = new AndroidJavaClass ("tj.ADS.ExApi");
			return cls.CallStatic<bool> ("NormalReady", new object[] {
				Param2Json (param)
			});
		}

		public static void ShowNormal (Param param)
		{
			Debug.Log ("ADS.ShowNormal");
			if (Application.platform != RuntimePlatform.Android) {
				// Simulates an ad that closes at once. Handlers run synchronously, before
				// ShowNormal returns.
				param.cbi.Run (EventType.Close);
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.ADS.ExApi");
			androidJavaClass.CallStatic ("ShowNormal", new object[] {
				Param2Json (param)
			});
		}

        public static bool RewardReady(Param param)
		{
			Debug.Log ("ADS.RewardReady");
			if (Application.platform != RuntimePlatform.Android) {
				return UnityEngine.Random.Range (0, 2) > 0;
			}
			using var cls = new AndroidJavaClass ("tj.ADS.ExApi");
			return cls.CallStatic<bool> ("RewardReady", new object[] {
				Param2Json (param)
			});
		}

        public static void ShowReward(Param param)
		{
			Debug.Log ("ADS.ShowReward");
			if (Application.platform != RuntimePlatform.Android) {
				// Reward runs before Close, so handlers that pay out on Reward have already run
				// when Close handlers run.
				param.cbi.Run (EventType.Reward);
				param.cbi.Run (EventType.Close);
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.ADS.ExApi");
			androidJavaClass.CallStatic ("ShowReward", new object[] {
				Param2Json (param)
			});
		}

		public static bool exist
		{
			get
			{
				if (Application.platform == RuntimePlatform.Android) {
					using var cls = new AndroidJavaClass ("tj.ADS.ExApi");
					return cls.CallStatic<bool> ("Exist", new object[0]);
				}
				return UnityEngine.Random.Range (0, 2) > 0;
			}
		}

		/// <summary>
		/// Same shape as Param, except that cbi is a string key and place is an int, so the Java
		/// side gets plain JSON fields.
		/// </summary>
		private class Args
		{
			public string cbi;

			public string id;

			public int place;

			public bool extraAd = true;

			public bool template = true;

			public bool video = true;
		}
	}
}
