/*
 * Sends analytics events to the Java class tj.GSA.ExApi. Each public method logs its own name,
 * serializes the whole Param to JSON and calls the static Java method with the same name, passing
 * that text. Off Android, the JSON is written to the Unity log instead, so the payload of each
 * event can be checked in the editor. No state is kept between calls, and nothing returns a
 * result.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.GSA
{
	/// <summary>
	/// Every field is always sent. Numbers left unset are sent as 0 and a null id as null, so the
	/// receiving side cannot tell an unset value from a real zero.
	/// </summary>
	public class Param
	{
		public string id;

		public float cash;

		public float coin;

		public int amount;

		public float price;

		public int source;

		/// <summary>
		/// Initialized to an empty dictionary, so it is serialized as {} rather than null unless a
		/// caller assigns null.
		/// </summary>
		public Dictionary<string, string> dic = new Dictionary<string, string>();
	}

	public class Api
	{
		/// <summary>
		/// Unlike the ADS and IAP bridges, no callback key or conversion step is involved; the
		/// public fields map straight to JSON properties with the same names.
		/// </summary>
		private static string Param2Json(Param param)
		{
			return JsonConvert.SerializeObject (param);
		}

		/// <summary>
		/// Param2Json runs after the platform check in both branches, so a null param leads to a
		/// serialization of null rather than an early failure.
		/// </summary>
		public static void Event(Param param)
		{
			Debug.Log ("GSA.Event");
			if (Application.platform != RuntimePlatform.Android) {
				// The editor log shows the exact string that Android would receive.
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("Event", new object[] {
				Param2Json (param)
			});
		}

		/// <summary>
		/// EventBegin and EventEnd have the same body apart from their names. Any link between the
		/// two calls, such as matching ids, is left to the caller and the Java side.
		/// </summary>
		public static void EventBegin(Param param)
		{
			Debug.Log ("GSA.EventBegin");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("EventBegin", new object[] {
				Param2Json (param)
			});
		}

		public static void EventEnd(Param param)
		{
			Debug.Log ("GSA.EventEnd");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("EventEnd", new object[] {
				Param2Json (param)
			});
		}

		/// <summary>
		/// PageBegin and PageEnd follow the same pattern. Nothing here checks whether they are
		/// paired.
		/// </summary>
		public static void PageBegin(Param param)
		{
			Debug.Log ("GSA.PageBegin");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("PageBegin", new object[] {
				Param2Json (param)
			});
		}

		public static void PageEnd(Param param)
		{
			Debug.Log ("GSA.PageEnd");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("PageEnd", new object[] {
				Param2Json (param)
			});
		}

		/// <summary>
		/// LevelStart, LevelFinish and LevelFail differ only in the Java method name and the log
		/// text.
		/// </summary>
		public static void LevelStart(Param param)
		{
			Debug.Log ("GSA.LevelStart");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("LevelStart", new object[] {
				Param2Json (param)
			});
		}

		public static void LevelFinish(Param param)
		{
			Debug.Log ("GSA.LevelFinish");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("LevelFinish", new object[] {
				Param2Json (param)
			});
		}

		public static void LevelFail(Param param)
		{
			Debug.Log ("GSA.LevelFail");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("LevelFail", new object[] {
				Param2Json (param)
			});
		}

		/// <summary>
		/// Pay, Buy, Use and Bonus all send the same Param shape. The fields each one needs, such
		/// as cash, coin, amount or price, are chosen by the caller.
		/// </summary>
		public static void Pay(Param param)
		{
			Debug.Log ("GSA.Pay");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("Pay", new object[] {
				Param2Json (param)
			});
		}

		public static void Buy(Param param)
		{
			Debug.Log ("GSA.Buy");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("Buy", new object[] {
				Param2Json (param)
			});
		}

		public static void Use(Param param)
		{
			Debug.Log ("GSA.Use");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("Use", new object[] {
				Param2Json (param)
			});
		}

		public static void Bonus(Param param)
		{
			Debug.Log ("GSA.Bonus");
			if (Application.platform != RuntimePlatform.Android) {
				Debug.Log (Param2Json (param));
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.GSA.ExApi");
			androidJavaClass.CallStatic ("Bonus", new object[] {
				Param2Json (param)
			});
		}
	}
}
