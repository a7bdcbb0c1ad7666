using System;

/// <summary>
/// The game's entry to the SDK: ads through TJAds, the rating page through the rating plugin.
/// </summary>
public class TJSDKBase {
	public static TJSDKBase Instance = new TJSDKBase ();

	/// <summary>
	/// Shows an interstitial; the action runs when it closes.
	/// </summary>
	public void ShowInsert (Action action) {
		var param = new TJAds.Param ();
		param.cbi.Add (VELMENEX.EventType.Close, delegate() {
			if (action != null)
				action ();
		});
		TJAds.ShowNormal (param);
	}

	public bool IsIncentReady () {
		return TJAds.RewardReady ();
	}

	/// <summary>
	/// Shows a rewarded ad; when it closes the callback gets whether the reward was earned.
	/// </summary>
	public void ShowIncent (Action<bool> callback) {
		var param = new TJAds.Param ();
		bool rewarded = false;
		param.cbi.Add (VELMENEX.EventType.Reward, delegate() {
			rewarded = true;
		});
		param.cbi.Add (VELMENEX.EventType.Close, delegate() {
			if (callback != null)
				callback (rewarded);
		});
		TJAds.ShowReward (param);
	}

	public void RateGame (BelviNia.Rate.RateApp.Channel channel) {
		BelviNia.Rate.RateApp.OpenRatePage (channel);
	}
}
