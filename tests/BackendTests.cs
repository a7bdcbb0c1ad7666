// The game's start against the stand-in backend (BackendSetup.cs): the redsystem config fetch and
// the Reyun records, and what redsystem.Manager applies from a config or a failed request.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityStandIn;
using VELMENEX.SDK.redsystem;
using Xunit;
using Cfg = VELMENEX.CFG.Api;

/// <summary>
/// One Backend.Server is shared with BackendSetup's module initializer, so every test here talks to
/// the same server. A test that changes ConfigPath has to put it back, or later fetches get the
/// wrong answer.
/// </summary>
public class BackendTests
{
	static Backend.Server Server { get { return BackendSetup.Server; } }

	[Fact]
	public void StartupFetchAppliesTheConfigAndRunsTheWaiters ()
	{
		// The expected config is read from the file the server answers with, so the assertions
		// compare against what was actually served.
		var config = File.ReadAllText (Server.ConfigPath);
		// Shield on, redeem off and no online parameter come first, so each value checked later
		// can only come from the fetched config.
		Cfg.shield = true;
		TJCfg.SetModuleState ("redeem", "off");
		TJCfg.onlineParam = null;
		int before = 0, after = 0;
		Host.Reset ();
		// The waiter is registered while the scene loads. before is still 0 right after, so it is
		// held until the data arrives and not run at once.
		Host.LoadScene (() => TJCfg.WaitForData (() => before++));
		Assert.False (Cfg.synced);
		Assert.Equal (0, before);

		Assert.True (Host.RunUntil (() => Cfg.synced, 11));
		Assert.Contains ("redsystem_OnCallback = " + config, Host.Log);
		Assert.True (TJCfg.GetModuleState ("redeem"));
		Assert.True (TJCfg.adOpen);
		Assert.Equal ((string)JObject.Parse (config)["onlineParam"], TJCfg.onlineParam);
		Assert.Equal (1, before);
		// Once synced, a new waiter runs at once: after is 1 without stepping. Ten more steps
		// leave before at 1, so a held waiter runs exactly once.
		TJCfg.WaitForData (() => after++);
		Assert.Equal (1, after);
		Host.Step (10);
		Assert.Equal (1, before);
		Assert.Empty (Host.Errors);
	}

	[Fact]
	public void TheGamesStartupRecordReachesTheCollectorAndItsAnswerIsLogged ()
	{
		// Received keeps growing across tests, so only records after this count belong to this
		// start, hence Skip (seen).
		int seen = Server.Received.Count;
		Game.Start ();
		Assert.True (Host.RunUntil (() => Host.Log.Contains ("OK"), 11));

		// Single fails if the startup record was sent twice or not at all.
		var json = Server.Received.Skip (seen).Single (r => r.Api == "startup").Json;
		var o = JObject.Parse (json);
		Assert.Equal ("YOUR_APP_ID", (string)o["appid"]);
		Assert.Equal (UnityEngine.SystemInfo.deviceUniqueIdentifier, (string)o["context"]["deviceid"]);
		Assert.Equal ("test", (string)o["context"]["channelid"]);
		Assert.Contains ("startup = " + json, Host.Log);

		// The assertion below maps the argument positions to context keys: "6" must come back as
		// currencyAmount and "600" as virtualcoinamount.
		TJReYunAPI.Payment ("YOUR_APP_ID", "d", "test", "w", "6", "CNY", "1", "coins", "alipay", "t1", "600");
		Assert.True (Host.RunUntil (() => Server.Received.Skip (seen).Any (r => r.Api == "payment"), 11));
		var pay = JObject.Parse (Server.Received.Skip (seen).Single (r => r.Api == "payment").Json)["context"];
		Assert.Equal (new[] { "6", "CNY", "1", "coins", "alipay", "t1", "600" },
			new[] { "currencyAmount", "currencytype", "iapamount", "iapname", "paymenttype", "transactionid", "virtualcoinamount" }.Select (k => (string)pay[k]));
	}

	[Fact]
	public void Callback_AppliesOnlyWhatTheConfigHolds ()
	{
		Host.Reset ();
		Host.LoadScene (() => { });
		var manager = UnityEngine.Object.FindObjectOfType<Manager> ();

		// No moduleState, no test: nothing thrown, the ad switch still applied.
		Cfg.shield = true;
		Cfg.synced = false;
		TJCfg.testPrice = 0;
		// This config has no moduleState and no test key.
		manager.redsystem_OnCallback ("{\"ad\":\"on\",\"onlineParam\":\"p\"}");
		Assert.True (TJCfg.adOpen);
		Assert.True (Cfg.synced);
		Assert.Equal ("p", TJCfg.onlineParam);
		Assert.Equal (0, TJCfg.testPrice);

		// Test mode on: its price becomes the test price; ad not "on" leaves ads shielded.
		Cfg.shield = true;
		// test is a JSON string nested inside the config, so its quotes are escaped twice.
		manager.redsystem_OnCallback ("{\"ad\":\"off\",\"test\":\"{\\\"mode\\\":\\\"on\\\",\\\"price\\\":\\\"0.5\\\"}\"}");
		Assert.Equal (0.5f, TJCfg.testPrice);
		Assert.False (TJCfg.adOpen);
		Assert.Empty (Host.Errors);
	}

	[Fact]
	public void FailedCheck_IsLoggedAndAppliesNothing ()
	{
		var keep = Server.ConfigPath;
		// A path to a missing file makes the server answer the config fetch with 404.
		Server.ConfigPath = Path.Combine (AppContext.BaseDirectory, "no-such-config.json");
		try {
			Cfg.shield = true;
			int ran = 0;
			Host.Reset ();
			Host.LoadScene (() => TJCfg.WaitForData (() => ran++));
			Assert.True (Host.RunUntil (() => Host.Log.Any (l => l.StartsWith ("Error: ")), 11));
			Assert.Contains ("Error: 404 Not Found", Host.Log);
			Assert.DoesNotContain (Host.Log, l => l.StartsWith ("redsystem_OnCallback"));
			Host.Step (10);
			Assert.False (Cfg.synced);
			Assert.False (TJCfg.adOpen);
			Assert.Equal (0, ran);
		} finally {
			// Restoring the path in finally keeps a failed assertion from leaving later tests with
			// the 404 config.
			Server.ConfigPath = keep;
		}
	}
}
