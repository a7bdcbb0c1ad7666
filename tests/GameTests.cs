/*
 * xUnit tests that drive the whole game through the Game helpers (Start, Play, Tap, Crash, Finish)
 * and the Host's simulated time. They check which screens are open in SceneManager.SceneList, the
 * car, the road pieces, coins, revive, the finish, shop, comment and redeem screens, and saved
 * preferences. Each test begins with a fresh Game.Start, which also clears the static state an
 * earlier test left. RuleTests places the car and spawns pieces by hand to reach cases that
 * ordinary driving does not.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Name = SceneManager.SceneName;

public class GameTests
{
	[Fact]
	public void StartPlaysMusicOpensTitleAndItsButtonBeginsARun ()
	{
		Game.Start ();
		Assert.Contains ("unity_AfterSceneLoad", Host.Log);
		// Some child AudioSource must be looping the clip at index 3 of AudioCp.
		Assert.Contains (AudioManager.Instance.GetComponentsInChildren<AudioSource> (), s => s.isPlaying && s.loop && s.clip == AudioManager.Instance.AudioCp[3]);
		Assert.Equal (new[] { Name.Title }, SceneManager.SceneList);

		Game.Tap ("Start");
		// gameStart is already set by the tap, while the screen only changes to Game after 0.6 s
		// of run time.
		Assert.True (Game.Car.gameStart);
		Host.Run (0.6f);
		Assert.Equal (new[] { Name.Game }, SceneManager.SceneList);
		Assert.Empty (Host.Errors);
	}

	[Fact]
	public void RunPicksColoursBuildsTenPiecesAndCountsTenPointsASecond ()
	{
		Game.Play ();
		var game = GameScene.instance;
		// bg must be one of the bgColor choices, and the camera background must use it.
		Assert.Contains (game.bg, game.bgColor);
		Assert.Equal (game.bg, Camera.main.backgroundColor);
		Assert.Equal (10, game.mapRoot.transform.childCount);
		Assert.Equal ("Start(Clone)", game.mapRoot.transform.GetChild (0).name);
		int score = GameManager.instance.CurrentScore;
		Host.Run (2);
		// At ten points a second, 2 s add 20. The range 19 to 21 allows one tick of timing either
		// way.
		Assert.InRange (GameManager.instance.CurrentScore - score, 19, 21);
		Assert.Equal (GameManager.instance.CurrentScore.ToString (), game.timerText.text);
	}
}

public class GameTests2
{
	[Fact]
	public void HoldingTurnsTheCarAlongItsHeadingAndTheCameraFollowsAfterGameStart ()
	{
		Game.Play ();
		var car = Game.Car.transform;
		Assert.Equal ("holding Left", Scene.Hold ("Left", true));
		// Twenty steps of Left turn the car about 20 degrees.
		Host.Step (20);
		Scene.Hold ("Left", false);
		Assert.InRange (car.eulerAngles.z, 19.5f, 20.5f);
		var from = car.position;
		Host.Step (30);
		float z = car.eulerAngles.z * Mathf.Deg2Rad;
		// Over the next 30 steps the car moves along its heading vector (-sin z, cos z), within
		// half a degree.
		Assert.InRange (Vector3.Angle (car.position - from, new Vector3 (-Mathf.Sin (z), Mathf.Cos (z), 0)), 0, 0.5f);
		Scene.Hold ("Right", true);
		Host.Step (20);
		Scene.Hold ("Right", false);
		// Twenty steps of Right bring the heading back to 0.
		Assert.Equal (0, car.eulerAngles.z, 1);
		// The camera stays at its start position until cameraMove is set, which happens once the
		// car is past y 0.5. After that it keeps the car about 10 away.
		Assert.Equal (new Vector3 (0, 0, -10), Camera.main.transform.position);

		Assert.True (Host.RunUntil (() => car.position.y > 0.5f, 5));
		Assert.True (Game.Car.cameraMove);
		Assert.InRange ((Camera.main.transform.position - car.position).magnitude, 9.9f, 10.1f);
	}

	[Fact]
	public void LeavingAPieceJoinsANewOneAtTheEndAndRemovesTheOldTenSecondsLater ()
	{
		Game.Play ();
		var map = GameScene.instance.mapRoot.transform;
		var start = map.GetChild (0).GetComponent<Road> ();
		var last = map.GetChild (9).GetComponent<Road> ();
		var driver = new Driver ();
		// The Driver steers every frame until an eleventh piece joins the map.
		Assert.True (Host.RunUntil (() => { driver.Step (); return map.childCount == 11; }, 10));
		Assert.Equal (2, start.passTime);
		var added = map.GetChild (10).GetComponent<Road> ();
		// A new piece's start point sits at the old last piece's end point, in both position and
		// rotation rounded to whole degrees.
		Assert.Equal (last.endPoint.transform.position, added.startPoint.transform.position);
		Assert.Equal (Mathf.RoundToInt (last.endPoint.transform.eulerAngles.z), Mathf.RoundToInt (added.startPoint.transform.eulerAngles.z));
		Assert.All (map.GetComponentsInChildren<Road> (), r => Assert.Equal (GameScene.instance.road, r.roadRenderer.color));

		// RunUntil with false runs the full time while steering. The start piece still exists at
		// 9.8 s and is gone by 10.1 s, and the car is still active afterwards.
		Host.RunUntil (() => { driver.Step (); return false; }, 9.8f);
		Assert.True (start);
		Host.RunUntil (() => { driver.Step (); return false; }, 0.3f);
		Assert.False (start);
		Assert.True (Game.Car.gameObject.activeSelf);
	}

	[Fact]
	public void ACoinDrivenOverIsSavedSoundsRisesFadesAndGoes ()
	{
		Game.Play ();
		var coin = GameScene.instance.mapRoot.transform.GetChild (0).GetComponent<Road> ().coinPoint;
		// The coin on the start piece is switched on by hand so the car drives over it within 3 s.
		coin.SetActive (true);
		float y = coin.transform.position.y;
		Assert.True (Host.RunUntil (() => GameManager.instance.Coin == 1, 3));
		Assert.Equal (1, PlayerPrefs.GetInt ("Coin"));
		Assert.True (AudioManager.IsPlayingClip (4));
		// 0.25 s after pickup the coin has risen more than 0.5 and is partly faded. By 0.55 s it
		// is destroyed, and Coin is still 1, so it was counted only once.
		Host.Run (0.25f);
		Assert.True (coin.transform.position.y > y + 0.5f);
		Assert.InRange (coin.GetComponent<SpriteRenderer> ().color.a, 0.01f, 0.99f);
		Host.Run (0.3f);
		Assert.False (coin);
		Assert.Equal (1, GameManager.instance.Coin);
	}

	[Fact]
	public void ASideWallEndsTheRunWithBoomThenRevive ()
	{
		Game.Play ();
		Game.Crash ();
		Assert.True (AudioManager.IsPlayingClip (0));
		// The crash zeroes the velocity and clears gameStart.
		Assert.Equal (Vector2.zero, Game.Car.rig.velocity);
		Assert.False (Game.Car.gameStart);
		var boom = Object.FindObjectOfType<Boom> ();
		Assert.NotNull (boom);
		// The Boom still exists at 0.9 s and is gone by 1.1 s, at which point Revive opens over
		// Game.
		Host.Run (0.9f);
		Assert.True (boom);
		Assert.Equal (new[] { Name.Game }, SceneManager.SceneList);
		Host.Run (0.2f);
		Assert.False (boom);
		Assert.Equal (new[] { Name.Game, Name.Revive }, SceneManager.SceneList);
	}

	[Fact]
	public void ReviveByAdPutsTheCarAtTheRevivePointAndRampsItsSpeed ()
	{
		Game.Play ();
		Game.Crash ();
		Host.Run (1.3f);
		// The ad may not show, so Revive is tapped up to 20 times, and each failed tap must leave
		// the tip text asserted here.
		for (int i = 0; i < 20 && !Game.Car.gameObject.activeSelf; i++) {
			Game.Tap ("Revive");
			if (!Game.Car.gameObject.activeSelf)
				Assert.Equal ("暂无广告", GameManager.instance.tip.text);
		}
		var car = Game.Car;
		Assert.True (car.gameObject.activeSelf);
		Assert.True (GameManager.instance.HasRevive);
		Assert.Equal (new[] { Name.Game }, SceneManager.SceneList);
		var road = car.currentRoad.GetComponent<Road> ();
		Assert.Equal (road.revivePoint.transform.position, car.transform.position);
		Assert.Equal (road.transform.eulerAngles.z, car.transform.eulerAngles.z, 1);
		// Speed starts at 0.2, is between 1 and 1.4 after 1 s, and reaches 2 by 2.5 s.
		Assert.Equal (0.2f, car.runSpeed, 3);
		Host.Run (1);
		Assert.InRange (car.runSpeed, 1, 1.4f);
		Host.Run (1.5f);
		Assert.Equal (2, car.runSpeed, 3);
		Assert.True (car.gameObject.activeSelf);
	}

	[Fact]
	public void FinishShowsTheScoreKeepsTheBestAndAgainStartsANewRun ()
	{
		Game.Play ();
		Host.Run (2);
		Game.Crash ();
		Host.Run (1.3f);
		// The score is read before Skip, and the Finish screen must show that score and store it
		// as the best.
		int score = GameManager.instance.CurrentScore;
		Game.Tap ("Skip");
		Host.Run (1.3f);
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
		var finish = Object.FindObjectOfType<FinishScene> ();
		Assert.Equal (score.ToString (), finish.currentSocre.text);
		Assert.Equal ("最高纪录  " + score, finish.highScore.text);
		Assert.Equal (score, PlayerPrefs.GetInt ("HighScore"));
		Assert.Contains ("ADS.ShowNormal", Host.Log);
		Assert.True (finish.redeemBtn.activeSelf);
		Assert.True (finish.commentBtn.activeSelf);
		// Finishing empties the map of all pieces.
		Assert.Equal (0, GameScene.instance.mapRoot.transform.childCount);

		// VoiceOn turns music off and shows voiceOff. VoiceOff turns sound back on and shows
		// voiceOn.
		Game.Tap ("VoiceOn");
		Assert.False (AudioManager.MusicSwitch);
		Assert.True (finish.voiceOff.activeSelf);
		Game.Tap ("VoiceOff");
		Assert.True (AudioManager.SoundSwitch);
		Assert.True (finish.voiceOn.activeSelf);

		Game.Tap ("Again");
		Host.Run (1.2f);
		Assert.Equal (new[] { Name.Game }, SceneManager.SceneList);
		Assert.True (Game.Car.gameObject.activeSelf);
		// The new run's score restarted from 0, so after 1.2 s it is at most 10, and HasRevive is
		// cleared.
		Assert.InRange (GameManager.instance.CurrentScore, 1, 10);
		Assert.False (GameManager.instance.HasRevive);
	}
}

public class ScreenTests
{
	[Fact]
	public void ShopShowsSkinsBuysWithCoinsFromTheAdAndUsesAnOwnedSkin ()
	{
		Game.Finish ();
		Game.Tap ("Shop");
		Host.Run (0.3f);
		var shop = ShopScene.instance;
		// The first Scene.Skins children of content are the skin entries, in sibling order.
		var entries = Enumerable.Range (0, Scene.Skins).Select (i => shop.content.GetChild (i).GetComponent<Car> ()).ToList ();
		Assert.All (entries, c => Assert.Same (SpriteManager.instance.LoadSprite (c.transform.GetSiblingIndex ()), c.skin.sprite));
		// The owned skin 0 has no material, while the locked skin 1 shows its unlockMaterial.
		Assert.Null (entries[0].skin.material);
		Assert.Same (entries[1].unlockMaterial, entries[1].skin.material);
		Assert.Same (entries[0].transform, shop.usingMark.transform.parent);
		Assert.False (entries[3].use.gameObject.activeSelf);
		// Use3 is hidden, so the tap is not accepted.
		Assert.NotEqual ("tapped Use3", Scene.Tap ("Use3"));

		// The ad is tapped until coins arrive, up to 20 times, and one ad gives 100.
		for (int i = 0; i < 20 && GameManager.instance.Coin == 0; i++)
			Game.Tap ("Ad");
		Assert.Equal (100, GameManager.instance.Coin);
		Assert.Equal ("恭喜获得100金币", GameManager.instance.tip.text);

		// Buying skin 1 spends all 100 coins, selects it, clears its lock material and moves the
		// using mark to it.
		Game.Tap ("Buy1");
		Assert.Equal (0, GameManager.instance.Coin);
		Assert.Equal (1, GameManager.instance.CurrentSkin);
		Assert.Null (entries[1].skin.material);
		Assert.False (entries[1].buy.gameObject.activeSelf);
		Assert.False (entries[1].use.gameObject.activeSelf);
		Assert.True (entries[0].use.gameObject.activeSelf);
		Assert.Same (entries[1].transform, shop.usingMark.transform.parent);

		// Using skin 0 moves the mark back and shows skin 1's Use button again.
		Game.Tap ("Use0");
		Assert.Equal (0, GameManager.instance.CurrentSkin);
		Assert.Same (entries[0].transform, shop.usingMark.transform.parent);
		Assert.True (entries[1].use.gameObject.activeSelf);

		Game.Tap ("Close");
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
	}

	[Fact]
	public void RateSavesCommentOpensTheRatingPageAndGivesCoinsLater ()
	{
		Game.Finish ();
		Game.Tap ("Comment");
		Host.Run (0.3f);
		Game.Tap ("Rate");
		Assert.Equal (1, PlayerPrefs.GetInt ("Comment"));
		Assert.Contains ("RateApp: rating page of haoyou opened", Host.Log);
		// With timeScale 60, coins are still 0 after Run (9.9) and 100 after 0.2 more, so the
		// award falls between those two points. timeScale is reset so later runs are at normal
		// speed.
		Time.timeScale = 60;
		Host.Run (9.9f);
		Assert.Equal (0, GameManager.instance.Coin);
		Host.Run (0.2f);
		Time.timeScale = 1;
		Assert.Equal (100, GameManager.instance.Coin);
		Assert.Equal ("恭喜获得100金币", GameManager.instance.tip.text);
		Game.Tap ("Close");
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
	}

	[Fact]
	public void RedeemOpensFromFinishAndCloses ()
	{
		Game.Finish ();
		Game.Tap ("Redeem");
		Host.Run (0.3f);
		Assert.Equal (new[] { Name.Finish, Name.Redeem }, SceneManager.SceneList);
		Game.Tap ("Close");
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
	}

	[Fact]
	public void ShowGameDataShowsItsValueAndFollowsChanges ()
	{
		Game.Start ();
		// The ShowGameData texts follow the data: setting Coin and HighScore updates them with no
		// step in between.
		var shown = Object.FindObjectOfType<TitleScene> ().GetComponentsInChildren<ShowGameData> ();
		var coins = shown.Single (d => d.Type == GameManager.DataType.Coin).GetComponent<UnityEngine.UI.Text> ();
		var best = shown.Single (d => d.Type == GameManager.DataType.HighScore).GetComponent<UnityEngine.UI.Text> ();
		Assert.Equal ("0", coins.text);
		GameManager.instance.Coin = 7;
		GameManager.instance.HighScore = 9;
		Assert.Equal ("7", coins.text);
		Assert.Equal ("9", best.text);
	}

	[Fact]
	public void StartLoadsTheShippedGameSettings ()
	{
		Game.Start ();
		Assert.IsType<GameSettings> (DataManager.mGameSettings);
	}
}

public class RuleTests
{
	static void Place (PlayerCon car, GameObject road, float x, float y, float heading)
	{
		// Place sets a local point on the piece, a heading, activates the car and marks it
		// started, so the rules apply without driving there.
		car.transform.position = road.transform.TransformPoint (new Vector3 (x, y, 0));
		car.transform.rotation = Quaternion.Euler (0, 0, heading);
		car.gameObject.SetActive (true);
		car.gameStart = true;
	}

	static GameObject Piece (string name, float rotation)
	{
		var prefab = MapManager.instance.roads.Single (r => r.name == name);
		// Pieces are made at (40, 0), away from the generated road.
		return Object.Instantiate (prefab, new Vector3 (40, 0, 0), Quaternion.Euler (0, 0, rotation), GameScene.instance.mapRoot.transform);
	}

	[Fact]
	public void CrossingGates_PassOnlyInOrder ()
	{
		Game.Play ();
		var car = Game.Car;
		var cross = Piece ("Cross", 0);
		var mask = cross.transform.Find ("Mask").gameObject;
		Place (car, cross, 0, 0.2f, 0);
		// Driving up from the bottom hides the Mask. Leaving the square then sets igExit, clears
		// igEnter and shows the Mask again.
		Assert.True (Host.RunUntil (() => !mask.activeSelf, 1));
		Assert.True (Host.RunUntil (() => car.igExit, 2));
		Assert.False (car.igEnter);
		Assert.True (mask.activeSelf);
		// Back into the square through Enter once Enter1 is left: the gate is closed.
		Place (car, cross, 0, 0.2f, 0);
		Assert.True (Host.RunUntil (() => !car.gameObject.activeSelf, 1));

		// Out through Exit before passing the square upward: closed too.
		Place (car, cross, -2, 2, 270);
		Assert.True (Host.RunUntil (() => !car.gameObject.activeSelf, 1));

		Place (car, cross, 0, 0.2f, 0);
		Assert.True (Host.RunUntil (() => car.igExit, 2));
		Place (car, cross, -2, 2, 270);
		// After the upward pass, the side way is open: igEnter is set, igExit is cleared and the
		// car survives.
		Assert.True (Host.RunUntil (() => car.igEnter, 2));
		Assert.False (car.igExit);
		Assert.True (car.gameObject.activeSelf);
	}

	[Fact]
	public void Revive_FacesTheCarAlongItsPieceByType ()
	{
		Game.Play ();
		Game.Crash ();
		Host.Run (1.3f);
		var car = Game.Car;
		var straight = Piece ("Straight", 90);
		// Each case is a prefab name and rotation. A revive puts the car on that piece's
		// revivePoint, facing the point's rotation, except on Straight, where the car keeps its 10
		// degree heading.
		foreach (var c in new[] { "Long 90", "SmallCurve 0", "SmallCurve 90", "SmallCurveLeft 180", "SmallCurveLeft 270", "BigCurveLeft 180", "Cross 0", "Cross 90", "Straight 90" }) {
			var road = Piece (c.Split (' ')[0], float.Parse (c.Split (' ')[1]));
			car.currentRoad = road;
			car.gameObject.SetActive (false);
			car.transform.rotation = Quaternion.Euler (0, 0, 10);
			// OpenScene is only called when Revive is not already open.
			if (!Game.IsOpen (Name.Revive))
				SceneManager.instance.OpenScene (Name.Revive);
			Host.Run (0.3f);
			for (int i = 0; i < 20 && !car.gameObject.activeSelf; i++)
				Game.Tap ("Revive");
			var point = road.GetComponent<Road> ().revivePoint.transform;
			Assert.Equal (point.position, car.transform.position);
			Assert.Equal (c.StartsWith ("Straight") ? 10 : point.eulerAngles.z, car.transform.eulerAngles.z, 1);
		}
	}

	[Fact]
	public void CrashOffersReviveOnlyOnceAndOnlyWithAds ()
	{
		Game.Play ();
		// With HasRevive already true, the crash goes straight to Finish within 1.7 s.
		GameManager.instance.HasRevive = true;
		Game.Crash ();
		Host.Run (1.7f);
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);

		Game.Play ();
		// Setting shield after the config has been applied keeps ads off for this run: no revive,
		// no ShowNormal and no redeem button.
		VELMENEX.CFG.Api.shield = true;
		Game.Crash ();
		Host.Run (1.7f);
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
		Assert.DoesNotContain ("ADS.ShowNormal", Host.Log);
		Assert.False (Object.FindObjectOfType<FinishScene> ().redeemBtn.activeSelf);
	}

	[Fact]
	public void ReviveCountdownEndsInFinish ()
	{
		Game.Play ();
		Game.Crash ();
		// Revive is still open 5.9 s after the crash and has given way to Finish by 6.7 s, with
		// the car still inactive.
		Host.Run (1.1f + 4.8f);
		Assert.Equal (new[] { Name.Game, Name.Revive }, SceneManager.SceneList);
		Host.Run (0.8f);
		Assert.Equal (new[] { Name.Finish }, SceneManager.SceneList);
		Assert.False (Game.Car.gameObject.activeSelf);
	}

	[Fact]
	public void BuyingWithoutCoinsTipsAndPulsesTheAdButton ()
	{
		Game.Finish ();
		Game.Tap ("Shop");
		Host.Run (0.3f);
		Game.Tap ("Buy1");
		Assert.Equal ("您的金币不够～", GameManager.instance.tip.text);
		// Clip 8 plays, and no Skin1 preference is written.
		Assert.True (AudioManager.IsPlayingClip (8));
		Assert.False (PlayerPrefs.HasKey ("Skin1"));
		Assert.Equal (0, GameManager.instance.CurrentSkin);
		var animator = ShopScene.instance.adBtn.GetComponent<Animator> ();
		// The Ad button gets ShopScene.ani as its controller, is scaled past 1.04 at 0.5 s, and
		// the controller is removed again by 1.1 s.
		Assert.Same (ShopScene.instance.ani, animator.runtimeAnimatorController);
		Host.Run (0.5f);
		Assert.True (ShopScene.instance.adBtn.transform.localScale.x > 1.04f);
		Host.Run (0.6f);
		Assert.Null (animator.runtimeAnimatorController);
	}

	[Fact]
	public void HighScoreAndCoinsAreKeptAcrossStartsAndALowerScoreKeepsTheBest ()
	{
		// The temp file is deleted so preferences start from no file. The same path is given to
		// the second Start so the saved values are loaded again.
		var prefs = System.IO.Path.GetTempFileName ();
		System.IO.File.Delete (prefs);
		Game.Play (prefs);
		Host.Run (2);
		GameManager.instance.Coin = 5;
		Game.CrashToFinish ();
		int best = GameManager.instance.CurrentScore;
		Assert.Equal (best, GameManager.instance.HighScore);

		Game.Start (prefs);
		Assert.Contains ("HighScore=" + best + ", Coins=5", Scene.Describe ());
		Game.Tap ("Start");
		Host.Run (1.2f);
		Game.CrashToFinish ();
		// The second run skips the extra 2 s, so it scores lower, and Finish still shows the first
		// best.
		Assert.True (GameManager.instance.CurrentScore < best);
		Assert.Equal ("最高纪录  " + best, Object.FindObjectOfType<FinishScene> ().highScore.text);
		System.IO.File.Delete (prefs);
	}

	[Fact]
	public void HolesComeOnlyOnStraightPiecesFrom600PointsMoreOftenAsTheScoreRises ()
	{
		Game.Play ();
		// Each case is "piece score min max", with min and max per 100 pieces doubled for 200
		// pieces. For example, "Straight 600 10 30" expects 20 to 60 holes, and Long pieces never
		// get any.
		foreach (var c in new[] { "Straight 599 0 0", "Straight 600 10 30", "Straight 1000 30 50", "Straight 1800 70 90", "Straight 9000 70 90", "Long 9000 0 0" }) {
			var w = c.Split (' ');
			GameManager.instance.CurrentScore = int.Parse (w[1]);
			var pieces = Enumerable.Range (0, 200).Select (i => Piece (w[0], 0)).ToList ();
			int holes = pieces.Count (p => p.GetComponent<Road> ().hole != null && p.GetComponent<Road> ().hole.activeSelf);
			Assert.InRange (holes, int.Parse (w[2]) * 2, int.Parse (w[3]) * 2);
			Assert.All (pieces, p => Object.Destroy (p));
			// One step lets the destroyed pieces go before the next batch is counted.
			Host.Step ();
		}
	}

	[Fact]
	public void TheRoadHeadsUpAndToOneSideOnlyWithEachPieceJoinedToTheLast ()
	{
		foreach (int seed in new[] { 1, 2, 3 }) {
			Game.Play (null, seed);
			for (int i = 0; i < 150; i++)
				MapManager.instance.CreateNewRoad ();
			var roads = GameScene.instance.mapRoot.GetComponentsInChildren<Road> (false);
			// End angles are rounded and taken mod 360. None may be 180, and all non-zero ends
			// share one angle, so the road turns to one side only.
			var ends = roads.Select (r => Mathf.RoundToInt (r.endPoint.transform.eulerAngles.z) % 360).ToList ();
			Assert.DoesNotContain (180, ends);
			Assert.Single (ends.Where (e => e != 0).Distinct ());
			for (int i = 1; i < roads.Length; i++) {
				Assert.Equal (roads[i - 1].endPoint.transform.position, roads[i].startPoint.transform.position);
				// Each piece joins the previous one exactly, and its end is never lower than the
				// previous end by more than 0.01.
				Assert.True (roads[i].endPoint.transform.position.y >= roads[i - 1].endPoint.transform.position.y - 0.01f);
			}
		}
	}

	[Fact]
	public void TapsAreRefusedWhileTheScreenChanges ()
	{
		Game.Start ();
		Game.Tap ("Start");
		// A second tap during the screen change is refused. Holding is still refused 0.6 s in and
		// accepted after 1.2 s.
		Assert.Equal ("refused: the screen is changing", Scene.Tap ("Start"));
		Host.Run (0.6f);
		Assert.Equal (new[] { Name.Game }, SceneManager.SceneList);
		Assert.Equal ("refused: the screen is changing", Scene.Hold ("Left", true));
		Host.Run (0.6f);
		Assert.Equal ("holding Left", Scene.Hold ("Left", true));
	}

	[Fact]
	public void FinishBackGoesToTitleAndHidesCommentOnceRated ()
	{
		Game.Start ();
		// Comment is set before the run, so the Finish screen hides the comment button.
		PlayerPrefs.SetInt ("Comment", 1);
		Game.Tap ("Start");
		Host.Run (1.2f);
		Game.CrashToFinish ();
		Assert.False (Object.FindObjectOfType<FinishScene> ().commentBtn.activeSelf);
		Game.Tap ("Back");
		Host.Run (1.2f);
		Assert.Equal (new[] { Name.Title }, SceneManager.SceneList);
	}

	[Fact]
	public void ClosingCommentBeforeTheAwardGivesNoCoins ()
	{
		Game.Finish ();
		Game.Tap ("Comment");
		Host.Run (0.3f);
		Game.Tap ("Rate");
		// Close comes right after Rate, and even 10.2 s later at timeScale 60 no coins are given.
		Game.Tap ("Close");
		Time.timeScale = 60;
		Host.Run (10.2f);
		Time.timeScale = 1;
		Assert.Equal (0, GameManager.instance.Coin);
	}
}
