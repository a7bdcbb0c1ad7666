using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class ScriptTests
{
	// The pools are private statics holding sources of earlier worlds; a fresh world needs them empty.
	static AudioManager LoadAudio (params AudioClip[] clips)
	{
		// The pools are found by field name, so renaming either makes GetField return null and
		// this line throw before the test body runs.
		foreach (var name in new[] { "List_SoundAS", "List_MusicAS" })
			((IList)typeof (AudioManager).GetField (name, BindingFlags.NonPublic | BindingFlags.Static).GetValue (null)).Clear ();
		AudioManager am = null;
		Host.LoadScene (() => {
			am = new GameObject ("Audio").AddComponent<AudioManager> ();
			am.AudioCp = clips;
		});
		return am;
	}

	static AudioClip[] Clips ()
	{
		// Mono clips at 44100 Hz with 22050 × (i + 1) samples last 0.5, 1, 1.5 and 2 s, so after
		// Host.Run(0.6f) only clip 0 has ended.
		return Enumerable.Range (0, 4).Select (i => AudioClip.Create ("c" + i, 22050 * (i + 1), 1, 44100, false)).ToArray ();
	}

	static AudioSource[] Sources (AudioManager am) { return am.GetComponentsInChildren<AudioSource> (true); }

	[Fact]
	public void Audio_PlaysMusicOnAwakeAndReusesFinishedSoundSources ()
	{
		Host.Reset ();
		var clips = Clips ();
		var am = LoadAudio (clips);
		var music = Sources (am).Single ();
		Assert.True (music.clip == clips[3] && music.loop && music.isPlaying && music.volume == 1);
		AudioManager.PlaySound (0);
		AudioManager.PlaySound (1);
		Assert.Equal (3, Sources (am).Length);
		Assert.True (AudioManager.IsPlayingClip (1));
		// Stop frees the clip-1 source, so the next PlaySound(2) reuses it rather than adding a
		// fourth source.
		AudioManager.Stop (1);
		Assert.False (AudioManager.IsPlayingClip (1));
		AudioManager.PlaySound (2);
		// After 0.6 s the clip-0 source has ended while clip 2 plays on, so IsPlaying stays true
		// and PlaySound(1) takes the ended source, leaving clips 1 and 2 in creation order.
		Host.Run (0.6f);
		Assert.True (AudioManager.IsPlaying);
		AudioManager.PlaySound (1);
		var sounds = Sources (am).Skip (1).ToArray ();
		Assert.Equal (new[] { clips[1], clips[2] }, sounds.Select (s => s.clip));
		Assert.True (music.clip == clips[3] && music.isPlaying);
	}

	[Fact]
	public void Audio_SwitchesAreSavedAndMute ()
	{
		Host.Reset ();
		PlayerPrefs.SetInt ("AudioSwitch", 0);
		var clips = Clips ();
		var am = LoadAudio (clips);
		Assert.Equal (0, AudioListener.volume);
		AudioManager.Switch = true;
		Assert.True (AudioListener.volume == 1 && PlayerPrefs.GetInt ("AudioSwitch") == 1);
		// PlayMusic while music is off leaves two sources, both at volume 0; switching music on
		// raises both to 1.
		AudioManager.MusicSwitch = false;
		AudioManager.PlayMusic (1);
		Assert.Equal (new float[] { 0, 0 }, Sources (am).Select (s => s.volume));
		AudioManager.MusicSwitch = true;
		Assert.Equal (new float[] { 1, 1 }, Sources (am).Select (s => s.volume));
		// Sounds started while sound is off get volume 0; after 0.6 s, clips[2] reuses the ended
		// clip-0 source at index 2.
		AudioManager.SoundSwitch = false;
		AudioManager.PlaySound (0);
		AudioManager.PlaySound (clips[1], 0.5f);
		Host.Run (0.6f);
		AudioManager.PlaySound (clips[2], 0.5f);
		// Switching sound on leaves sounds already playing at 0; only the new clips[3] source gets
		// its requested 0.5.
		AudioManager.SoundSwitch = true;
		AudioManager.PlaySound (clips[3], 0.5f);
		Assert.Equal (new[] { 0, 0, 0.5f }, Sources (am).Skip (2).Select (s => s.volume));
		Assert.Same (clips[2], Sources (am)[2].clip);
		Assert.True (PlayerPrefs.GetInt ("MusicSwitch") == 1 && PlayerPrefs.GetInt ("SoundSwitch") == 1);
		AudioManager.Switch = false;
		Assert.True (AudioListener.volume == 0 && !AudioManager.Switch && PlayerPrefs.GetInt ("AudioSwitch") == 0);
	}

	[Fact]
	public void Fps_CountsFramesOfTheLastUnscaledSecond ()
	{
		Host.Reset ();
		GUIText text = null;
		Host.LoadScene (() => text = new GameObject ("fps", typeof (GUIText), typeof (FPS)).GetComponent<GUIText> ());
		Host.Step (30);
		Assert.Equal ("29 fps", text.text);
		// At timeScale 0.25 the reading is still 60 over 2 s of run time, so frames are counted
		// per unscaled second.
		Time.timeScale = 0.25f;
		var later = new GameObject ("later");
		Host.Run (2);
		Assert.Equal ("60 fps", text.text);
		Assert.True (text.transform.GetSiblingIndex () > later.transform.GetSiblingIndex ());
	}

	[Fact]
	public void FitScreen_StretchesXOnWiderAndYOnTallerScreens ()
	{
		Host.Reset ();
		// 1440×1920 is 0.75 width/height, which is 4/3 of 9:16's 0.5625, so wide's x goes from 2
		// to 8/3 and y stays 2.
		Host.SetScreen (1440, 1920);
		var wide = new GameObject ("wide");
		wide.transform.localScale = new Vector3 (2, 2, 1);
		wide.AddComponent<FitScreen> ();
		Host.Step ();
		// 1080×2400 is 0.45, and 0.5625 / 0.45 = 1.25 on tall's y; wide keeps 8/3 after this step,
		// so its fit is not redone for the new size.
		Host.SetScreen (1080, 2400);
		var tall = new GameObject ("tall").AddComponent<FitScreen> ();
		Host.Step ();
		Assert.Equal (new Vector3 (8 / 3f, 2, 1), wide.transform.localScale);
		Assert.Equal (new Vector3 (1, 1.25f, 1), tall.transform.localScale);
	}

	[Fact]
	public void DateSetting_ChangesOneComponentAndKeepsTheOthers ()
	{
		Host.Reset ();
		var parent = new GameObject ("p").transform;
		parent.position = new Vector3 (10, 0, 0);
		var t = new GameObject ("c").transform;
		t.SetParent (parent);
		t.localPosition = new Vector3 (1, 2, 3);
		t.AddLocalPositionY (5);
		t.SetLocalPositionZ (4);
		Assert.Equal (new Vector3 (1, 7, 4), t.localPosition);
		// Sets world x to 20; with the parent at x = 10, local x becomes 10 while y and z stay.
		t.SetPositionX (20);
		Assert.Equal (new Vector3 (10, 7, 4), t.localPosition);
		t.SetLocalEulerAnglesY (30);
		t.SetLocalEulerAnglesX (10);
		t.SetLocalScaleZ (3);
		Assert.Equal (new Vector3 (10, 30, 0), t.localEulerAngles);
		Assert.Equal (new Vector3 (1, 1, 3), t.localScale);
		var rb = t.gameObject.AddComponent<Rigidbody> ();
		rb.velocity = new Vector3 (1, 2, 3);
		rb.SetVelocityX (5);
		rb.AddVelocityZ (1);
		Assert.Equal (new Vector3 (5, 2, 4), rb.velocity);
		var img = new GameObject ("i").AddComponent<Image> ();
		img.color = new Color (0.2f, 0.4f, 0.6f);
		img.SetImageA (0.5f);
		Assert.Equal (new Color (0.2f, 0.4f, 0.6f, 0.5f), img.color);
	}

	[Fact]
	public void MyFunction_AnglesDistanceAndDelayDo ()
	{
		// Only x and y count: (0, -1, 5) gives -90 on the ±180 scale, straight down gives 270 on
		// the 360 scale, and Distance ignores the z gap of 14.
		Assert.Equal (-90, MyFunction.Angle180 (new Vector3 (0, -1, 5)), 3);
		Assert.Equal (180, MyFunction.Angle180 (new Vector3 (-1, 0, 0)), 3);
		Assert.Equal (270, MyFunction.Angle360 (new Vector3 (0, -2, 0)), 3);
		Assert.Equal (45, MyFunction.Angle360 (new Vector3 (1, 1, -9)), 3);
		Assert.Equal (5, MyFunction.Distance (new Vector3 (0, 0, 7), new Vector3 (3, 4, -7)), 5);
		Host.Reset ();
		var host = new GameObject ("host").AddComponent<MonoBehaviour> ();
		int done = 0;
		// DelayDo waits in scaled time: at timeScale 0.5 a 1 s delay needs 2 s of run time, so it
		// has not fired at 1.9 s and has fired by 2.1 s.
		Time.timeScale = 0.5f;
		host.StartCoroutine (MyFunction.DelayDo (() => done++, 1));
		Host.Run (1.9f);
		Assert.Equal (0, done);
		Host.Run (0.2f);
		Assert.Equal (1, done);
	}

	[Fact]
	public void MyExtension_Helpers ()
	{
		var dic = new Dictionary<string, int> { { "a", 3 } };
		Assert.Equal (3, dic.TryGetValue ("a"));
		Assert.Equal (0, dic.TryGetValue ("b"));
		// Axes map 270 to -90 and 359 to -1, while 180 stays 180.
		Assert.Equal (new Vector3 (180, -90, 180), new Vector3 (180, 270, 180).ClampAngle180 ());
		Assert.Equal (new Vector3 (-90, 180, -1), new Vector3 (270, 180, 359).ClampAngle180 ());
		Assert.Equal (Vector3.zero, Vector3.zero.ForwardToAngle ());
		Assert.Equal (new Vector3 (0, 90, 0), Vector3.right.ForwardToAngle ());
		Assert.Equal (new Vector3 (0, 180, 0), Vector3.back.ForwardToAngle ());
		// Metres round to whole numbers, so 999.6 prints 1000m without switching unit; 1234
		// switches to km with two decimals.
		Assert.Equal ("999m", MyExtension.DistanceToString (999.4f));
		Assert.Equal ("1000m", MyExtension.DistanceToString (999.6f));
		Assert.Equal ("1.23km", MyExtension.DistanceToString (1234));
		Host.Reset (seed: 7);
		var source = Enumerable.Range (0, 10).ToList ();
		// Drawing all 10 gives a permutation and leaves source in order; 3 draws are distinct, and
		// 11 of 10 throws an ArgumentException or subclass.
		var drawn = MyExtension.GetRandomList (source, 10);
		Assert.Equal (source, drawn.OrderBy (i => i));
		Assert.Equal (Enumerable.Range (0, 10), source);
		Assert.Equal (3, MyExtension.GetRandomList (source, 3).Distinct ().Count ());
		Assert.ThrowsAny<ArgumentException> (() => MyExtension.GetRandomList (source, 11));
		Assert.True (MyExtension.GetBool (1) && !MyExtension.GetBool (0));
	}

	[Fact]
	public void FormatNum_UsesThousandSteps ()
	{
		// Each suffix is a further power of 1000 and keeps the requested decimal even as .0; 12.4
		// prints whole, without a suffix.
		Assert.Equal ("1.5k", MyExtension.FormatNum (1500, 1));
		Assert.Equal ("2.5m", MyExtension.FormatNum (2500000, 1));
		Assert.Equal ("999.0ad", MyExtension.FormatNum (999000000000000000000000000m, 1));
		Assert.Equal ("1.0ae", MyExtension.FormatNum (1000000000000000000000000000m, 1));
		Assert.Equal ("12", MyExtension.FormatNum (12.4m, 1));
	}

	[Fact]
	public void GameCar_SpaceTurnsAndDrivesTowardMinusZ_ReleaseTowardPlusX_RReloads ()
	{
		Host.Reset ();
		GameCar car = null;
		Host.LoadScene (() => {
			var go = new GameObject ("car", typeof (Rigidbody));
			car = go.AddComponent<GameCar> ();
			car.m_rigidbody = go.GetComponent<Rigidbody> ();
			car.SpeedMax = 5;
			car.maxSpeedRate = 2;
			car.speedRate = 20;
			car.rotateSpeed = 90;
		});
		// The LoadScene callback runs again on the R reload and reassigns car, so first keeps the
		// original for comparison.
		var first = car;
		Host.SetKey (KeyCode.Space, true);
		Host.Run (0.5f);
		Assert.InRange (first.transform.eulerAngles.y, 44, 46);
		Host.Run (1.5f);
		Assert.Equal (90, first.transform.eulerAngles.y, 2);
		Assert.Equal (new Vector3 (0, 0, -10), first.m_rigidbody.velocity);
		Assert.True (first.transform.position.z < -5 && first.transform.position.x == 0);
		Host.SetKey (KeyCode.Space, false);
		Host.Run (2);
		Assert.Equal (0, first.transform.eulerAngles.y, 2);
		Assert.Equal (new Vector3 (10, 0, 0), first.m_rigidbody.velocity);
		Assert.True (first.transform.position.x > 5);
		Host.SetKey (KeyCode.R, true);
		Host.Step ();
		Host.SetKey (KeyCode.R, false);
		// first == null is Unity's check for a destroyed object: the reload replaced the old car
		// with a new one at the origin.
		Assert.True (first == null && car != null && car != first);
		Assert.Same (car, UnityEngine.Object.FindObjectOfType<GameCar> ());
		Assert.Equal (Vector3.zero, car.transform.position);
		Assert.Empty (Host.Errors);
	}
}
