using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using EventType = VELMENEX.EventType;

public class SdkTests
{
	[Fact]
	public void Ads_BannerInterstitialRewardAndReadinessOffAndroid ()
	{
		Host.Reset ();
		var calls = new List<string> ();
		TJAds.ShowBanner ();
		TJAds.RemoveBanner ();
		var normal = new TJAds.Param ();
		// Off Android, the show calls run the param's callbacks right away, Reward before Close.
		normal.cbi.Add (EventType.Close, () => calls.Add ("normal close"));
		TJAds.ShowNormal (normal);
		var reward = new TJAds.Param ();
		reward.cbi.Add (EventType.Close, () => calls.Add ("close"));
		reward.cbi.Add (EventType.Reward, () => calls.Add ("reward"));
		TJAds.ShowReward (reward);
		TJAds.ShowNormal ();
		TJAds.ShowReward ();
		TJAds.NormalReady ();
		TJAds.RewardReady ();
		// Reading exist adds no log line: after entries 8–11 are skipped, exactly the two
		// readiness lines follow.
		var exist = VELMENEX.ADS.Api.exist;
		Assert.Equal (new[] { "normal close", "reward", "close" }, calls);
		Assert.Empty (TJAds.tags);
		Assert.Equal (new[] { "Warning: TJAds.ShowBanner", "ADS.ShowBanner", "Warning: TJAds.RemoveBanner", "ADS.RemoveBanner",
			"Warning: TJAds.ShowNormal", "ADS.ShowNormal", "Warning: TJAds.ShowReward", "ADS.ShowReward" }, Host.Log.Take (8));
		Assert.Equal (new[] { "ADS.NormalReady", "ADS.RewardReady" }, Host.Log.Skip (12));
		Assert.Empty (Host.Errors);
	}

	[Fact]
	public void Ads_ParamCbiIsTheGlobalCallbackInfoAndPlaceCastsByNumber ()
	{
		var p = new TJAds.Param ();
		// TJAds.Param is assignable to the SDK param, and both views share one cbi instance that
		// assigning null does not clear.
		VELMENEX.ADS.Param sdk = p;
		Assert.IsType<CallbackInfo> (p.cbi);
		Assert.Same (p.cbi, sdk.cbi);
		sdk.cbi = null;
		Assert.NotNull (p.cbi);
		Assert.Same (p.cbi, sdk.cbi);
		// Each TJAds.Place must map to the SDK place of the same name, so both enums keep matching
		// names at matching values.
		foreach (TJAds.Place place in Enum.GetValues (typeof (TJAds.Place))) {
			p.place = place;
			Assert.Equal (place.ToString (), sdk.place.ToString ());
		}
	}

	[Fact]
	public void Ads_FreeAdDefaultsTrueAndIsSaved ()
	{
		Host.Reset ();
		// With fresh prefs the flag reads true; it is stored as the bool's string form under
		// "TJAds.freeAd".
		Assert.True (TJAds.freeAd);
		TJAds.freeAd = false;
		Assert.False (TJAds.freeAd);
		Assert.Equal ("False", PlayerPrefs.GetString ("TJAds.freeAd"));
		TJAds.freeAd = true;
		Assert.True (TJAds.freeAd);
	}

	[Fact]
	public void App_OffAndroidPlaceholdersToastUrlsAndQuit_TelephonyThrows ()
	{
		Host.Reset ();
		Assert.Equal ("test", TJApp.channel);
		Assert.Equal ("test", VELMENEX.APP.Api.channel);
		Assert.All (new[] { VELMENEX.APP.Api.companyName, VELMENEX.APP.Api.productName, VELMENEX.APP.Api.packageName, VELMENEX.APP.Api.versionName }, s => Assert.Equal ("", s));
		Assert.Equal (0, VELMENEX.APP.Api.versionCode);
		TJApp.ShowToast ("hi");
		VELMENEX.APP.Api.UserAgreement ();
		VELMENEX.APP.Api.PrivacyPolicy ();
		TJApp.Quit ();
		Assert.Equal (new[] { "ShowToast = hi", "Application.OpenURL: www.baidu.com", "Application.OpenURL: www.baidu.com", "Application.Quit" }, Host.Log);
		Assert.ThrowsAny<Exception> (() => new TelephonyManager ());
	}

	[Fact]
	public void Analytics_EveryCallLogsItsNameThenTheJsonOfEveryField ()
	{
		Host.Reset ();
		var p = new VELMENEX.GSA.Param { id = "lvl", cash = 1.5f, amount = 3 };
		p.dic["k"] = "v";
		// The expected JSON lists every field in declaration order with defaults included, floats
		// written as 0.0 and dic nested.
		var json = "{\"id\":\"lvl\",\"cash\":1.5,\"coin\":0.0,\"amount\":3,\"price\":0.0,\"source\":0,\"dic\":{\"k\":\"v\"}}";
		var names = new[] { "Event", "EventBegin", "EventEnd", "PageBegin", "PageEnd", "LevelStart", "LevelFinish", "LevelFail", "Pay", "Buy", "Use", "Bonus" };
		// Methods are found by name, so a renamed method makes GetMethod return null and Invoke
		// throw.
		foreach (var name in names)
			typeof (VELMENEX.GSA.Api).GetMethod (name).Invoke (null, new object[] { p });
		Assert.Equal (names.SelectMany (n => new[] { "GSA." + n, json }), Host.Log);
	}

	[Fact]
	public void Purchases_PurchaseRewardsOffAndroid_QueryAllAndConsumeDoNothing ()
	{
		Host.Reset ();
		var calls = new List<string> ();
		var p = new VELMENEX.IAP.Param ();
		Action<List<VELMENEX.IAP.Param>> complete = list => calls.Add ("complete");
		p.cbi.Set (EventType.Complete, complete);
		p.cbi.Add (EventType.Reward, () => calls.Add ("reward"));
		p.cbi.Add (EventType.Close, () => calls.Add ("close"));
		// Off Android, Purchase runs only Reward, not Close or Complete; QueryAll and Consume only
		// log.
		VELMENEX.IAP.Api.Purchase (p);
		VELMENEX.IAP.Api.QueryAll (p);
		VELMENEX.IAP.Api.Consume (p);
		var exist = VELMENEX.IAP.Api.exist;
		Assert.Equal (new[] { "reward" }, calls);
		Assert.Same (complete, p.cbi.Get<List<VELMENEX.IAP.Param>> (EventType.Complete));
		// Get<T> needs the argument type the callback was stored with, so string finds nothing.
		Assert.Null (p.cbi.Get<string> (EventType.Complete));
		Assert.Equal (new[] { "IAP.Purchase", "IAP.QueryAll", "IAP.Consume" }, Host.Log);
	}

	[Fact]
	public void Startup_HooksLogInOrderAndTheReyunManagerOutlivesALevelLoad ()
	{
		Host.Reset ();
		Host.LoadScene (() => Debug.Log ("build"));
		Assert.Equal (new[] { "unity_BeforeSceneLoad", "build", "unity_AfterSceneLoad" }, Host.Log.Where (l => l == "build" || l.StartsWith ("unity_")));
		var reyun = UnityEngine.Object.FindObjectOfType<VELMENEX.SDK.reyun.Manager> ();
		Assert.Equal ("reyun", reyun.name);
		// LoadLevel takes effect on the next Step, and the same reyun manager is still found
		// afterwards.
		Application.LoadLevel (0);
		Host.Step ();
		Assert.Same (reyun, UnityEngine.Object.FindObjectOfType<VELMENEX.SDK.reyun.Manager> ());
	}

	class CountingReyun : VELMENEX.SDK.reyun.Manager
	{
		public int inits;
		public override void OnInit () { inits++; base.OnInit (); }
	}

	[Fact]
	public void Kbi_DoInitRunsOnInitOnce ()
	{
		Host.Reset ();
		var m = new GameObject ("probe").AddComponent<CountingReyun> ();
		Assert.Equal (0, m.inits);
		// A frame passes and DoInit is called, yet OnInit has run exactly once.
		Host.Step ();
		m.DoInit ();
		Assert.Equal (1, m.inits);
	}

	[Fact]
	public void CallbackInfo_TablesAddSetRunCloneAndNullKey ()
	{
		Host.Reset ();
		var got = new List<string> ();
		var ci = new VELMENEX.CallbackInfo ();
		ci.Add ("k", () => got.Add ("0a"));
		ci.Add ("k", () => got.Add ("0b"));
		// Each arity has its own table under one key: Add appends to the zero-argument list while
		// Set replaces that arity's handlers.
		ci.Set<int> ("k", a => got.Add ("1:" + a));
		ci.Set<int, int> ("k", (a, b) => got.Add ("2:" + a + b));
		ci.Set<int, int, int> ("k", (a, b, c) => got.Add ("3:" + a + b + c));
		ci.Set<int, int, int, int> ("k", (a, b, c, d) => got.Add ("4:" + a + b + c + d));
		// Clone copies the tables, so the replaced handler on ci and the extra Add on copy do not
		// reach each other.
		var copy = ci.Clone ();
		ci.Set<int> ("k", a => got.Add ("1 replaced"));
		copy.Add ("k", () => got.Add ("copy only"));
		ci.Run ("k");
		ci.Run ("k", 1);
		ci.Run ("k", 1, 2);
		ci.Run ("k", 1, 2, 3);
		ci.Run ("k", 1, 2, 3, 4);
		ci.Run ("missing");
		ci.Run ("missing", 1);
		Assert.Equal (new[] { "0a", "0b", "1 replaced", "2:12", "3:123", "4:1234" }, got);
		got.Clear ();
		copy.Run ("k");
		copy.Run ("k", 7);
		Assert.Equal (new[] { "0a", "0b", "copy only", "1:7" }, got);
		// A null key reads and runs the same entry as ""; only Set rejects null.
		ci.Set ("", () => got.Add ("empty"));
		Assert.Same (ci.Get (""), ci.Get (null));
		ci.Run (null);
		Assert.Equal ("empty", got.Last ());
		Assert.Empty (Host.Errors);
	}

	[Fact]
	public void CallbackInfo_ThrowingCallbackIsLoggedAndTheRestRunAtEveryArity ()
	{
		Host.Reset ();
		int ran = 0;
		var ci = new VELMENEX.CallbackInfo ();
		Action boom = () => { throw new InvalidOperationException ("boom"); };
		// Each arity pairs a throwing callback with a counting one. Every exception is logged as
		// "Exception: …" and recorded as an error, and the next callback still runs, giving 5 runs
		// and 5 errors.
		ci.Add ("k", boom);
		ci.Add ("k", () => ran++);
		ci.Add<int> ("k", a => boom ());
		ci.Add<int> ("k", a => ran++);
		ci.Add<int, int> ("k", (a, b) => boom ());
		ci.Add<int, int> ("k", (a, b) => ran++);
		ci.Add<int, int, int> ("k", (a, b, c) => boom ());
		ci.Add<int, int, int> ("k", (a, b, c) => ran++);
		ci.Add<int, int, int, int> ("k", (a, b, c, d) => boom ());
		ci.Add<int, int, int, int> ("k", (a, b, c, d) => ran++);
		ci.Run ("k");
		ci.Run ("k", 1);
		ci.Run ("k", 1, 2);
		ci.Run ("k", 1, 2, 3);
		ci.Run ("k", 1, 2, 3, 4);
		Assert.Equal (5, ran);
		Assert.Equal (5, Host.Errors.Count (e => e.Message == "boom"));
		Assert.Equal (5, Host.Log.Count (l => l.StartsWith ("Exception: ") && l.Contains ("boom")));
	}

	[Fact]
	public void CallbackInfo_TypedGetNeedsTheExactTypeAndSetRefusesNullKey ()
	{
		var ci = new VELMENEX.CallbackInfo ();
		int ran = 0;
		ci.Set<int> ("k", a => ran++);
		// Lookups match exact argument types: long and zero-argument gets find nothing, and Run
		// with a long skips the int handler.
		Assert.Null (ci.Get<long> ("k"));
		Assert.Null (ci.Get ("k"));
		ci.Run ("k", 1L);
		Assert.Equal (0, ran);
		Assert.Throws<ArgumentNullException> (() => ci.Set (null, () => ran++));
	}
}
