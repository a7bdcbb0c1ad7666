using System.Collections.Generic;

namespace VELMENEX
{
	/// <summary>
	/// Keeps each request's callbacks under a token; only the token crosses to Java.
	/// </summary>
	public static class CallbackManager
	{
		static int next;
		static Dictionary<string, CallbackInfo> callbacks = new Dictionary<string, CallbackInfo> ();

		public static string Set (CallbackInfo cbi)
		{
			var token = (++next).ToString ();
			callbacks [token] = cbi;
			return token;
		}
	}
}
