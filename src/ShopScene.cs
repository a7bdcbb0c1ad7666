using UnityEngine;

/// <summary>
/// The skin shop: its entries are the children of content, in skin order.
/// </summary>
public class ShopScene : SceneCtrl {
	public static ShopScene instance;
	public Transform content;
	public GameObject usingMark;
	public GameObject adBtn;
	public RuntimeAnimatorController ani;

	void Awake () {
		instance = this;
	}

	void OnEnable () {
		CheckUsingSkin ();
	}

	/// <summary>
	/// Moves the in-use mark onto the entry of the current skin.
	/// </summary>
	public void CheckUsingSkin () {
		usingMark.transform.SetParent (content.GetChild (GameManager.instance.CurrentSkin), false);
	}

	public void Close () {
		AudioManager.PlaySound (2, false);
		SceneManager.instance.CloseScene (SceneManager.SceneName.Shop);
	}

	/// <summary>
	/// Earns 100 coins by a rewarded ad.
	/// </summary>
	public void AdCoin () {
		AudioManager.PlaySound (2, false);
		if (!TJSDKBase.Instance.IsIncentReady ()) {
			GameManager.instance.ShowTip ("暂无广告");
			return;
		}
		TJSDKBase.Instance.ShowIncent (delegate(bool result) {
			if (result) {
				GameManager.instance.Coin += 100;
				GameManager.instance.ShowTip ("恭喜获得100金币");
			} else {
				GameManager.instance.ShowTip ("暂无广告");
			}
		});
	}
}
