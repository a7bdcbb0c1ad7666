using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Holds the run and the saved data, answers the remote switches, shows tips; when the game starts
/// it sends Reyun's startup record and opens the Title screen.
/// </summary>
public class GameManager : MonoBehaviour {
	/// <summary>
	/// The values that ShowGameData can show.
	/// </summary>
	public enum DataType {
		Coin,
		HighScore,
	}

	public static GameManager instance;

	/// <summary>
	/// Raised with the type of a shown value when it changes.
	/// </summary>
	public static event Action<DataType> CheckDataEvent;

	public Text tip;
	public string reyunAppId;
	public bool HasRevive;
	public int CurrentScore;
	public float Speed;

	public int Coin {
		get { return PlayerPrefs.GetInt ("Coin", 0); }
		set {
			PlayerPrefs.SetInt ("Coin", value);
			if (CheckDataEvent != null)
				CheckDataEvent (DataType.Coin);
		}
	}

	public int HighScore {
		get { return PlayerPrefs.GetInt ("HighScore", 0); }
		set {
			PlayerPrefs.SetInt ("HighScore", value);
			if (CheckDataEvent != null)
				CheckDataEvent (DataType.HighScore);
		}
	}

	public int CurrentSkin {
		get { return PlayerPrefs.GetInt ("CurrentSkin", 0); }
		set { PlayerPrefs.SetInt ("CurrentSkin", value); }
	}

	void Awake () {
		instance = this;
		DataManager.Init ();
		// The skin in use at the first start is owned.
		PlayerPrefs.SetInt ("Skin" + CurrentSkin, 1);
	}

	void Start () {
		TJReYunAPI.Startup (reyunAppId, SystemInfo.deviceUniqueIdentifier, TJApp.channel);
		SceneManager.instance.OpenScene (SceneManager.SceneName.Title);
	}

	public bool HasAD () {
		return TJCfg.adOpen;
	}

	public bool HasComment () {
		return PlayerPrefs.GetInt ("Comment", 0) == 1;
	}

	public bool HasRedeem () {
		return TJCfg.adOpen && TJCfg.GetModuleState ("redeem");
	}

	/// <summary>
	/// Shows the message for 1.5s, then fades it out over 0.5s.
	/// </summary>
	public void ShowTip (string msg) {
		tip.DOKill ();
		tip.text = msg;
		tip.SetTextA (1);
		tip.gameObject.SetActive (true);
		tip.DOFade (0, 0.5f).SetDelay (1.5f).OnComplete (delegate() {
			tip.gameObject.SetActive (false);
		});
	}

	/// <summary>
	/// Scales obj to big and back to small over 1s, times times (0: until its tweens are killed),
	/// then leaves it halfway between and calls done.
	/// </summary>
	public void BreathAni (GameObject obj, float big, float small, int times, Action done) {
		obj.transform.DOScale (Vector3.one * big, 0.5f).OnComplete (delegate() {
			obj.transform.DOScale (Vector3.one * small, 0.5f).OnComplete (delegate() {
				if (times == 1) {
					obj.transform.localScale = Vector3.one * (big + small) / 2;
					if (done != null)
						done ();
				} else {
					BreathAni (obj, big, small, times == 0 ? 0 : times - 1, done);
				}
			});
		});
	}
}
