/*
 * Game-over screen. Each time it is enabled it may show an interstitial ad, syncs the voice icons,
 * raises and displays the high score, hides the player, resets the camera and destroys the
 * generated map. Restart resets the player's PlayerCon flags, rotation and position before
 * switching to the Game panel. The other buttons play the click sound and open a panel over this
 * one, or switch to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishScene : SceneCtrl {
	public GameObject player;
	public GameObject mapRoot;
	public Text highScore;
	public Text currentSocre;

	public GameObject voiceOn;
	public GameObject voiceOff;

	public GameObject againBtn;
	public GameObject commentBtn;
	public GameObject redeemBtn;

	void OnEnable(){
		// The interstitial is shown only when GameManager reports that ads are enabled.
		if (GameManager.instance.HasAD ())
			TJSDKBase.Instance.ShowInsert (null);
		CheckVoice ();
		CheckHighScore ();
		player.SetActive (false);
		// Player movement and camera following are stopped, and the camera returns to the origin,
		// so the next run starts from a known view.
		player.GetComponent<PlayerCon> ().cameraMove = false;
		Camera.main.gameObject.transform.position = new Vector3 (0, 0, -10); 
		// Destroy takes effect at the end of the frame, so childCount stays the same during this
		// loop and every index still points to a live child.
		for (int i = 0; i < mapRoot.transform.childCount; i++) {
			Destroy (mapRoot.transform.GetChild (i).gameObject);
		}

		GameManager.instance.BreathAni (againBtn, 1.05f, 0.95f, 0, null);
		// The comment button stays visible only while HasComment is false. The redeem button is
		// hidden when HasRedeem is false.
		if (GameManager.instance.HasComment ())
			commentBtn.SetActive (false);
		if (!GameManager.instance.HasRedeem ())
			redeemBtn.SetActive (false);
	}
	public void CheckVoice(){
		if (AudioManager.MusicSwitch) {
			voiceOn.SetActive (true);
			voiceOff.SetActive (false);
		} else {
			voiceOn.SetActive (false);
			voiceOff.SetActive (true);
		}
	}
	public void CheckHighScore(){
		// The high score is only ever raised, never lowered. For example, a current score of 87
		// against a best of 60 stores 87, while a score of 40 leaves 60 in place.
		if (GameManager.instance.CurrentScore > GameManager.instance.HighScore) {
			GameManager.instance.HighScore = GameManager.instance.CurrentScore;
		}
		currentSocre.text = GameManager.instance.CurrentScore.ToString ();
		highScore.text = "最高纪录  " + GameManager.instance.HighScore.ToString ();
	}

	public void Restart(){
		AudioManager.PlaySound (2,false);
		// Every PlayerCon flag is set before the Game panel opens, because GameScene.Update starts
		// counting score as soon as gameStart is true.
		player.transform.rotation = Quaternion.identity;
		player.SetActive (true);
		player.GetComponent<PlayerCon> ().gameStart = true;
		player.GetComponent<PlayerCon> ().igEnter = true;
		player.GetComponent<PlayerCon> ().igExit = false;
		player.GetComponent<PlayerCon> ().left = false;
		player.GetComponent<PlayerCon> ().right = false;
		// The player starts just below the origin at y = -5.8.
		player.transform.position = new Vector3 (0, -5.8f, 0);
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Game);
	}

	public void OpenRedeem(){
		AudioManager.PlaySound (2,false);
		SceneManager.instance.OpenScene (SceneManager.SceneName.Redeem);
	}
	public void OpenComment(){
		AudioManager.PlaySound (2,false);
		SceneManager.instance.OpenScene (SceneManager.SceneName.Comment);
	}
	public void OpenShop(){
		AudioManager.PlaySound (2,false);
		SceneManager.instance.OpenScene (SceneManager.SceneName.Shop);
	}
	public void BackToMain(){
		AudioManager.PlaySound (2,false);
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Title);
	}

	/// <summary>
	/// Both music and sound flags are set together, and the icons are swapped by hand instead of
	/// calling CheckVoice.
	/// </summary>
	public void OpenVoice(){
		AudioManager.MusicSwitch = false;
		AudioManager.SoundSwitch = false;
		voiceOff.SetActive (true);
		voiceOn.SetActive (false);
	}
	public void CloseVoice(){
		AudioManager.MusicSwitch = true;
		AudioManager.SoundSwitch = true;
		AudioManager.PlaySound (1, false);
		voiceOff.SetActive (false);
		voiceOn.SetActive (true);
	}
}
