using System;

namespace VELMENEX.CFG
{
	/// <summary>
	/// State of the remote configuration: synced once redsystem has applied it; ads stay shielded
	/// until it turns them on.
	/// </summary>
	public class Api
	{
		public static bool synced;

		public static bool shield = true;

		/// <summary>
		/// Runs the action that reads the native SDK's synced result; the launcher holds it from the
		/// app's start, so it runs at once.
		/// </summary>
		public static void WaitSync (Action action)
		{
			action ();
		}
	}
}
