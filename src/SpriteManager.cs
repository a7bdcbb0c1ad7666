/*
 * Singleton that returns inspector-assigned sprites from two lists by index. An out-of-range index
 * throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteManager : MonoBehaviour {
	public static SpriteManager instance;
	public List<Sprite> spriteList;
	public List<Sprite> lightList;
	void Awake () {
		instance = this;
	}


	public Sprite LoadSprite(int index){
		return spriteList [index];
	}

	public Sprite LoadLight(int index){
		return lightList [index];
	}
}
