/*
 * Offers a revive after death. Enabling it shows the scores and starts a 5-second slider countdown
 * that ends at the finish screen. Revive pauses the countdown and plays a rewarded ad. On success
 * it reactivates the player on the current road's revive point, marks the revive as used, and
 * ramps speed back up. On failure, or when no ad is ready, it shows a tip and resumes the
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReviveScene : SceneCtrl {

	public Slider time;
	public GameObject player;
	public Text currentScore,highScore;
	public GameObject text;
	void OnEnable(){
		currentScore.text = GameManager.instance.CurrentScore.ToString ();
		highScore.text = "最高纪录  " + GameManager.instance.HighScore.ToString ();
		time.value = 1;
		// The slider runs from 1 to 0 over 5 s, and ShowFinish runs when the tween completes.
		time.DOValue (0, 5).OnComplete (delegate() {
			ShowFinish();
		});
		GameManager.instance.BreathAni (text, 0.011f, 0.009f, 0, null);
	}

	public void Revive(){
		// The countdown is paused while the ad is up, so it cannot open the finish screen
		// underneath the ad.
		time.DOPause ();
		if (TJSDKBase.Instance.IsIncentReady ()) {
			TJSDKBase.Instance.ShowIncent (delegate(bool result) {
				if (result) {
					player.SetActive (true);
					AudioManager.PlaySound (2,false);
					GameManager.instance.HasRevive = true;
					SetReviveRotation ();
					player.GetComponent<PlayerCon> ().gameStart = true;
					player.GetComponent<PlayerCon> ().runSpeed=0.2f;
					// This adds 0.1 every 0.1 s starting from 0.2. With Speed 2 it takes about 18
					// ticks, roughly 1.8 s, to return to full speed.
					InvokeRepeating ("RecoverSpeed",0,0.1f);
					SceneManager.instance.CloseScene (SceneManager.SceneName.Revive);
				} else {
					GameManager.instance.ShowTip ("暂无广告");
					time.DOPlay ();
				}
			});
		} else {
			time.DOPlay ();
			GameManager.instance.ShowTip ("暂无广告");
		}
	}

	public void RecoverSpeed(){
		// The ramp stops once runSpeed reaches or passes GameManager's Speed. The last step can
		// overshoot it by up to 0.1.
		if (player.GetComponent<PlayerCon> ().runSpeed >= GameManager.instance.Speed) {
			CancelInvoke ("RecoverSpeed");
		} else {
			player.GetComponent<PlayerCon> ().runSpeed += 0.1f;
		}
	}

	/// <summary>
	/// Points the player by road type and the road's z rotation, rounded to an int, then moves it
	/// to the road's revive point.
	/// </summary>
	void SetReviveRotation(){
		PlayerCon pc = player.GetComponent<PlayerCon> ();
		GameObject revivePoint = pc.currentRoad.GetComponent<Road> ().revivePoint;
		Road road = pc.currentRoad.GetComponent<Road> ();
		// The angle is rounded so that float noise still matches the cases below. For example,
		// 269.99 becomes 270, and 359.6 rounds to 360, which % 360 turns into 0.
		int angle = Mathf.RoundToInt (pc.currentRoad.transform.rotation.eulerAngles.z) % 360;
		// Long roads copy the road's full rotation. Curve roads map the road's angle to ±45
		// degrees, and Cross roads to ±135 only at 0 and 90.
		if(road.type==RoadType.Long)
			player.transform.rotation = Quaternion.Euler (pc.currentRoad.transform.rotation.eulerAngles); 
		else if (road.type == RoadType.SmallCurve) {
			// Only multiples of 90 match; any other angle keeps the current rotation.
			if (angle == 0) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -45));
			} else if (angle == 90) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 45));
			} else if (angle == 180) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -45));
			} else if (angle == 270) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 45));
			}
		} else if (road.type == RoadType.BigCurve) {
			if (angle == 0) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -45));
			} else if (angle == 90) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 45));
			} else if (angle == 180) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -45));
			} else if (angle == 270) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 45));
			}
		} else if (road.type == RoadType.Cross) {
			if (angle == 0) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 135));
			} else if (angle == 90) {
					player.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -135));
			}
		} 
		// The position is set for every road type, even when no rotation case matched.
		player.transform.position = revivePoint.transform.position; 
	}

	public void ShowFinish(){
		AudioManager.PlaySound (2,false);
		// Killing the countdown stops a pending completion from calling ShowFinish a second time
		// when the button was pressed.
		time.DOKill ();
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Finish);
	}
}
