/*
 * Binds a Text to the coin count or the high score. It refreshes on enable and whenever
 * GameManager raises CheckDataEvent with this component's Type, and it unsubscribes on disable.
 * Any type other than Coin shows the high score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameData : MonoBehaviour {
	/// <summary>
	/// 通过_showtext实现单例
	/// </summary>
	/// <value>The show text.</value>
	Text ShowText{
		get{ 
			if (_showtext == null) {
				_showtext = GetComponent<Text>();
			}
			return _showtext;
		}
	}
	Text _showtext;

	public GameManager.DataType Type;
	void OnEnable(){
		CheckData (Type);
		GameManager.CheckDataEvent+=CheckData;
	}
	void OnDisable(){
		GameManager.CheckDataEvent-=CheckData;
	}
	void CheckData(GameManager.DataType _dt){
		if (_dt != Type)
			return;
		ShowText.text = (_dt == GameManager.DataType.Coin ? GameManager.instance.Coin : GameManager.instance.HighScore).ToString ();
	}
}
