/*
 * Stretches this object's local scale on one axis at start, so that a 720x1280 design fills the
 * screen's aspect ratio.
 */
using UnityEngine;

public class FitScreen : MonoBehaviour {

	public static int Width=720;
	public static int Height=1280;

	void Start () {
		float ratio = (float)Width / Height;
		Vector3 _scale = transform.localScale;
		// On wider screens x is stretched, otherwise y. For example, 1280x1280 gives x scaled by
		// 1.78.
		if ((float)Screen.width / Screen.height > ratio)
			_scale.x *= ((float)Height / Screen.height) * Screen.width / Width;
		else
			_scale.y *= ((float)Width / Screen.width) * Screen.height / Height;
		transform.localScale = _scale;
	}


}
