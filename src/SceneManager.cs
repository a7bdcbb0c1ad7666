/*
 * Keeps the panels as a stack of SceneName values. It finds each panel's SceneCtrl by child name
 * under MainCanvas, sizes the canvas to the screen, and creates a transparent blocker that stops
 * clicks. ChangeTo darkens the blocker, closes every open panel, opens the target, runs the
 * callback, then fades the blocker out. OpenScene pushes a panel above the rest and blocks clicks
 * briefly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour {
	public enum SceneName {
		Game,Finish, Title, Shop, Revive,Redeem,Comment,none,
	}


	public static SceneManager instance;
	public Transform URAnchor;
	public Transform MainCanvas;
	[HideInInspector]
	public SceneCtrl[] Scenes;
	GameObject ForbidClickObj;

	public static List<SceneName> SceneList=new List<SceneName>();

	public static SceneName CurrentScene{
		get {
			if (SceneList.Count== 0)
				return SceneName.none;
			return SceneList [SceneList.Count - 1];
		}
	}


	public static SceneName LastScene{
		get {
			if (SceneList.Count <= 1)
				return SceneName.none;
			return SceneList [SceneList.Count - 2];
		}
	}

	public static SceneName NextScene;
	public static SceneName LastChangeScene;
	void Awake () {
		instance = this;
		// Only the first seven enum values, Game through Comment, have panels. Each needs a
		// MainCanvas child with exactly that name. none has no panel.
		Scenes = new SceneCtrl[7];
		for (int i = 0; i < 7; i++) {
			Scenes [i] = MainCanvas.Find (((SceneName)i).ToString ()).GetComponent<SceneCtrl> ();
		}

		// The total height becomes 2·x·H/W, so the canvas matches the screen's aspect. For
		// example, x = 3.6 on 1080x1920 gives a size of 7.2 by 12.8.
		float height = URAnchor.position.x * Screen.height / Screen.width - URAnchor.position.y;
		MainCanvas.GetComponent<RectTransform> ().sizeDelta = new Vector2 (URAnchor.position.x, URAnchor.position.y + height) * 2;

		ForbidClickObj = new GameObject ();
		ForbidClickObj.name = "ForbidClick";
		ForbidClickObj.AddComponent<Image> ().color = new Color(0,0,0,0f);
		// The blocker is the screen's pixel size divided by 100, in canvas units. Its alpha starts
		// at 0.
		ForbidClickObj.GetComponent<RectTransform> ().sizeDelta = new Vector2(Screen.width,Screen.height)/ 100;
		Debug.Log (ForbidClickObj.GetComponent<RectTransform> ().sizeDelta);
		ForbidClickObj.transform.SetParent (MainCanvas);
		// Last sibling draws the blocker over all panels. OpenScene later inserts panels just
		// below it.
		ForbidClickObj.transform.SetAsLastSibling ();
		ForbidClickObj.transform.SetLocalPositionZ (-9.5f);
		ForbidClickObj.SetActive (false);
	}

	public void ChangeTo (SceneName scenename,Action _action=null) {
		StartCoroutine (IE_ChangeScene (scenename,_action));
	}


	IEnumerator IE_ChangeScene(SceneName scenename,Action _action){
		
		ForbidClick (true);

		float x = 0;
		// x is tweened from 0 to 1 over 0.4 s as the blocker's alpha. The 0.5 s wait lets it
		// finish before the panels swap.
		DOTween.To (delegate() {
			return x;
		}, delegate(float p) {
			x = p;
		}, 1, 0.4f).OnUpdate (delegate {
			ForbidClickObj.GetComponent<Image>().SetImageA(x);
		});
		yield return new WaitForSeconds (0.5f);
		// This is recorded before CloseAll clears the list. Afterwards CurrentScene would be none.
		LastChangeScene = CurrentScene;
		CloseAll ();
		OpenScene (scenename);

		if (_action != null)
			_action ();

		// After 0.1 s the blocker fades back to clear over 0.5 s, and only then stops blocking
		// clicks.
		DOTween.To (delegate() {
			return x;
		}, delegate(float p) {
			x = p;
		}, 0, 0.5f).SetDelay (0.1f).SetEase (Ease.Linear).OnUpdate (delegate {
			ForbidClickObj.GetComponent<Image>().SetImageA(x);
		}).OnComplete (delegate() {
			ForbidClick (false);
		});
	}






	/// <summary>
	/// 打开场景
	/// </summary>
	/// <param name="scenename">场景名称</param>
	public void OpenScene(SceneName scenename){
		SceneList.Add (scenename);
		// Deeper stack entries sit nearer the camera. The first panel gets z 0, the second -2, the
		// third -4.
		Scenes[(int)scenename].transform.SetPositionZ(-SceneList.Count*2+2);
		// childCount-2 places the panel just under the blocker, which stays last.
		Scenes[(int)scenename].transform.SetSiblingIndex (MainCanvas.childCount-2);
		StartCoroutine (CantClick (0.2f));
		Scenes[(int)scenename].OpenScene();
	}


	IEnumerator CantClick(float t){
		// This is skipped while the blocker is visible, so a panel opened inside ChangeTo cannot
		// turn the blocker off after 0.2 s in the middle of a transition.
		if (ForbidClickObj.GetComponent<Image> ().color.a > 0)
			yield break;
		ForbidClick (true);
		yield return new WaitForSeconds (t);
		ForbidClick (false);
	}

	public void ForbidClick(bool isforbid){
		ForbidClickObj.SetActive (isforbid);
	}


	/// <summary>
	/// 关闭场景
	/// </summary>
	/// <param name="scenename">场景名称</param>
	public void CloseScene(SceneName scenename){
		// Closing a panel that is not open does nothing. Remove drops only the first matching
		// entry.
		if (!SceneList.Contains (scenename))
			return;
		Scenes[(int)scenename].CloseScene();
		SceneList.Remove (scenename);
	}



	/// <summary>
	/// 关闭所有场景
	/// </summary>
	public void CloseAll(){
		// The whole list is closed and then cleared in one step, so it is not changed while the
		// loop is iterating.
		foreach (SceneName sn in SceneList) {
			Scenes[(int)sn].CloseScene();
		}
		SceneList.Clear ();
	}



}
