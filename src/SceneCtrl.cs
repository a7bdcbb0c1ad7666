/*
 * Base for UI panels. It needs a CanvasGroup, which it fetches or adds lazily. OpenScene fades the
 * panel in over 0.2 s, and clicks pass only at full alpha, so the panel ignores clicks during its
 * fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class SceneCtrl : MonoBehaviour,ICanvasRaycastFilter {
	public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera ){
		return CG.alpha == 1;
	}


	[HideInInspector]
	public CanvasGroup cg;
	public CanvasGroup CG{
		get{ 
			if (cg == null) {
				cg = GetComponent<CanvasGroup> ();
			}
			if (cg == null) {
				cg = gameObject.AddComponent<CanvasGroup> ();
			}
			return cg;
		}
	}
	public virtual void OpenScene() {
		CG.DOKill ();

		CG.alpha = 0;
		gameObject.SetActive (true);

		// SetUpdate(true) makes the fade ignore Time.timeScale.
		CG.DOFade (1, 0.2f).SetUpdate(true).SetEase (Ease.Linear);
	}

	public virtual void CloseScene() 
	{
		gameObject.SetActive (false);
	}
	
}
