using System.Collections.Generic;
using System.Reflection;
using Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// A fresh start of the game on the example's scene, with the backend's config applied.
/// </summary>
static class Game
{
	public static PlayerCon Car {
		get { return SceneManager.instance.Scenes[(int)SceneManager.SceneName.Game].GetComponent<GameScene> ().player.GetComponent<PlayerCon> (); }
	}

	public static void Start (string prefs = null, int seed = 1)
	{
		Host.Echo = false;
		Host.Reset (prefs, seed);
		// What a new process would start with: the static state of an earlier test is dropped.
		SceneManager.SceneList.Clear ();
		foreach (var pool in new[] { "List_SoundAS", "List_MusicAS" })
			((List<AudioSource>)typeof (AudioManager).GetField (pool, BindingFlags.Static | BindingFlags.NonPublic).GetValue (null)).Clear ();
		typeof (GameManager).GetField ("CheckDataEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		VELMENEX.CFG.Api.shield = true;
		Host.LoadScene (Scene.Build);
		Assert.True (Host.RunUntil (() => VELMENEX.CFG.Api.synced && SceneManager.CurrentScene == SceneManager.SceneName.Title, 5));
		Host.Run (0.3f);
	}

	/// <summary>Starts a run and waits until the Game screen takes taps.</summary>
	public static void Play (string prefs = null, int seed = 1)
	{
		Start (prefs, seed);
		Tap ("Start");
		Host.Run (1.2f);
	}

	public static void Tap (string name)
	{
		Assert.Equal ("tapped " + name, Scene.Tap (name));
	}

	public static bool IsOpen (SceneManager.SceneName screen)
	{
		return SceneManager.SceneList.Contains (screen);
	}

	/// <summary>Plays, crashes, skips the revive and waits until Finish takes taps.</summary>
	public static void Finish (string prefs = null, int seed = 1)
	{
		Play (prefs, seed);
		CrashToFinish ();
	}

	public static void CrashToFinish ()
	{
		Crash ();
		Host.Run (1.3f);
		Tap ("Skip");
		Host.Run (1.3f);
	}

	/// <summary>Steers left into the wall and waits for the crash.</summary>
	public static void Crash ()
	{
		Assert.Equal ("holding Left", Scene.Hold ("Left", true));
		Assert.True (Host.RunUntil (() => !Car.gameObject.activeSelf, 10));
		Scene.Hold ("Left", false);
	}
}
