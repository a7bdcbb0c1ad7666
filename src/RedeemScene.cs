/*
 * Panel whose only action plays the click sound and closes the Redeem panel.
 */
using UnityEngine;

public class RedeemScene : SceneCtrl {
	

	public void Close(){
		AudioManager.PlaySound (2, false);
		SceneManager.instance.CloseScene (SceneManager.SceneName.Redeem);
	}
}
