/*
 * Purchase bridge to the Java class tj.IAP.ExApi. Param2Json reduces a Param to Args JSON, with
 * the callbacks registered through CallbackManager and the order date written as a tick count.
 * QueryAll adds a handler that turns the JSON reply back into Param objects. Off Android, Purchase
 * runs the Reward callback at once, and QueryAll and Consume do nothing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Order = VELMENEX.IAP.Order;

namespace VELMENEX.IAP
{
	public class Param
	{
		public CallbackInfo cbi = new CallbackInfo ();
		public Product product = new Product();
		/// <summary>
		/// Default DateTime here means the order date is sent as tick count 0.
		/// </summary>
		public Order order = new Order ();
	}

    public class Product
    {
        public string id;
        public string name;
        public string description;
        public float price;
        public bool restore;
        public bool subs;
    }

    public class Order
    {
        public string id;
        public DateTime date;
    }

	public class Api
	{
		/// <summary>
		/// The date is sent as the decimal text of DateTime.Ticks; new DateTime(1) becomes "1".
		/// QueryAll reverses this with long.Parse.
		/// </summary>
		private static string Param2Json(Param param)
		{
			Args args = new Args ();
			args.cbi = CallbackManager.Set (param.cbi);
			args.product = param.product;
			args.order.id = param.order.id;
			args.order.date = string.Empty + param.order.date.Ticks;
			return JsonConvert.SerializeObject (args);
		}

		public static void Purchase(Param param)
		{
			Debug.Log ("IAP.Purchase");
			if (Application.platform != RuntimePlatform.Android) {
                // Simulates a successful purchase synchronously; no Complete or Close callback
                // runs.
                param.cbi.Run(EventType.Reward);
                return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.IAP.ExApi");
			androidJavaClass.CallStatic ("Purchase", new object[] {
				Param2Json (param)
			});
		}

		public static void QueryAll (Param param)
		{
			Debug.Log ("IAP.QueryAll");
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			using var cls = new AndroidJavaClass ("tj.IAP.ExApi");
			// The clone must be taken before the Set below. That Set replaces Complete in
			// callbacks1, which would otherwise hold the caller's List<Param> handler. The clone
			// keeps that handler for the final Run.
			var cbi = param.cbi.Clone ();
			param.cbi.Set<string> (EventType.Complete, (string json) => {
				var ps = new List<Param> ();
				foreach (Args args in JsonConvert.DeserializeObject<List<Args>>(json)) {
					var e = new Param ();
					e.product = args.product;
					e.order.id = args.order.id;
					// long.Parse throws on text that is not a tick count, and the Kind of the
					// rebuilt date is Unspecified.
					e.order.date = new DateTime (long.Parse (args.order.date));
					ps.Add (e);
				}
				// Runs only the handlers registered as Action<List<Param>>. Handlers for Complete
				// with any other argument type get null from Get and are skipped.
				cbi.Run (EventType.Complete, ps);
			});
			cls.CallStatic ("QueryAll", new object[] {
				Param2Json (param)
			});
		}

		public static void Consume (Param param)
		{
			Debug.Log ("IAP.Consume");
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			using AndroidJavaClass androidJavaClass = new AndroidJavaClass ("tj.IAP.ExApi");
			androidJavaClass.CallStatic ("Consume", new object[] {
				Param2Json (param)
			});
		}

		public static bool exist
		{
			get
			{
				if (Application.platform == RuntimePlatform.Android) {
					using var cls = new AndroidJavaClass ("tj.IAP.ExApi");
					return cls.CallStatic<bool> ("Exist", new object[0]);
				}
				return UnityEngine.Random.Range (0, 2) > 0;
			}
		}

		private class Args_Order
		{
			public string id;

			public string date;
		}

		/// <summary>
		/// Product is passed through as an object, while order goes through Args_Order so that its
		/// date travels as a string.
		/// </summary>
		private class Args
		{
			public string cbi;

			public Product product;

			public Args_Order order = new Args_Order ();
		}
	}
}
