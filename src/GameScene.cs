/*
 * Controls one run of play. OnEnable shows the coin count, plays the intro tweens, and resets the
 * run: it picks a colour pair, sets the speed, resets the revive flag, timer and score, and builds
 * a start road plus nine more roads. Update turns elapsed time into score while the player's
 * gameStart flag is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class GameScene : SceneCtrl {

	public static GameScene instance;
	public float timer=0;
	public Text timerText;
	public Color[] bgColor;
	public Color[] roadColor;
	public GameObject mapRoot;
	public GameObject player;
	public Color bg, road;
	public GameObject mask;
	public GameObject line,text;

	public GameObject teach;

	void Awake(){
		instance = this;
	}
	public Text coin;
	void OnEnable() {
		coin.text = GameManager.instance.Coin.ToString ();
		Ani (); 
		GameStart ();
		GetRandomColor ();
	}



	public void Ani(){
		text.SetActive (true);
		line.SetActive (true);
		// After a 1-second delay the text grows over 0.4 s, then hides and resets to 0.01 scale
		// for the next run. Only then does the line shrink along x and reset.
		text.transform.DOScale (new Vector3 (0.04f, 0.04f, 1), 0.4f).SetDelay (1).OnComplete (delegate() {
			text.SetActive(false);
			text.transform.localScale=new Vector3(0.01f,0.01f,1);
			line.transform.DOScaleX (0, 0.3f).OnComplete (delegate() {
				line.SetActive (false);
				line.transform.localScale = Vector3.one;
			});
		});
		Teach ();
	}
	public void Teach(){
		teach.GetComponent<CanvasGroup>().DOFade(0,2).SetDelay(1);
	}

	public void SelectColor(){
		// Random.Range with int arguments excludes its upper bound, so index is 0 to 9. Both
		// colour arrays need at least ten entries.
		int index = Random.Range (0,10);
		bg = bgColor [index];
		road = roadColor [index];
		Camera.main.backgroundColor = bg;
	}
	public void GameStart(){
		// This runs after Teach has queued its delayed fade. DOTween reads the start alpha when
		// the delay ends, so the tutorial still fades from fully visible.
		teach.GetComponent<CanvasGroup>().alpha=1;
		SelectColor ();
		mask.SetActive (true);
		GameManager.instance.Speed = 2;
		MapManager.instance.CreateStartRoad ();
		GameManager.instance.HasRevive = false;
		timer = 0;
		GameManager.instance.CurrentScore = 0;
		for (int i = 0; i < 9; i++) {
			MapManager.instance.CreateNewRoad ();
		}
	}

	void Update(){
		if (player.GetComponent<PlayerCon> ().gameStart) {
			timer += Time.deltaTime;
			// Score is tenths of a second. For example, 12.37 s becomes 123.
			GameManager.instance.CurrentScore = (int)(timer * 10);
			timerText.text = GameManager.instance.CurrentScore.ToString ();
		}
	}


	public void GetRandomColor(){

	}
}
