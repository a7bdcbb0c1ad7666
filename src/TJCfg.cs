using System;
using System.Collections.Generic;

/// <summary>
/// The game's view of the remote configuration that redsystem.Manager applies.
/// </summary>
public static class TJCfg
{
	static List<Action> waiters = new List<Action> ();
	static Dictionary<string, string> moduleStates = new Dictionary<string, string> ();

	public static float testPrice;

	public static string onlineParam;

	public static bool adOpen {
		get { return !VELMENEX.CFG.Api.shield; }
	}

	/// <summary>
	/// Runs the action now once the configuration is synced, else when it is; null runs the waiting ones.
	/// </summary>
	public static void WaitForData (Action action)
	{
		if (action != null) {
			if (VELMENEX.CFG.Api.synced)
				action ();
			else
				waiters.Add (action);
			return;
		}
		var list = waiters;
		waiters = new List<Action> ();
		foreach (var a in list)
			a ();
	}

	public static void SetModuleState (string type, string state)
	{
		moduleStates [type] = state;
	}

	/// <summary>
	/// True when the configuration turned the module on.
	/// </summary>
	public static bool GetModuleState (string type)
	{
		string state;
		return moduleStates.TryGetValue (type, out state) && state == "on";
	}
}
