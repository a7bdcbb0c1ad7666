/*
 * Panel for rating the game. Close plays the click sound and closes the Comment panel. Comment
 * saves a flag, asks the SDK to rate the game, and grants 100 coins after a delay.
 */
using UnityEngine;
using System.Collections;

public class CommentScene : SceneCtrl {

	public void Close(){
		AudioManager.PlaySound (2,false);
		SceneManager.instance.CloseScene (SceneManager.SceneName.Comment);
	}

	public void Comment(){
		// The reward coroutine stops if this panel's GameObject is deactivated, so closing the
		// panel within the 600-second wait also cancels the coin grant.
		StartCoroutine ("CommentAward");
		PlayerPrefs.SetInt ("Comment", 1);
		TJSDKBase.Instance.RateGame (BelviNia.Rate.RateApp.Channel.haoyou);
	}
	IEnumerator CommentAward(){
		yield return new WaitForSeconds (600);
		GameManager.instance.ShowTip ("恭喜获得100金币");
		GameManager.instance.Coin += 100;
		PlayerPrefs.SetInt ("CommentAward", 1);
	}
}
