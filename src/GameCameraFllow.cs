/*
 * Runs camera-side race effects: a reusable speed-effect sequence, a freshly instantiated camera
 * object on each Init, and a finish routine. Start builds the sequence, so it must run before
 * AddSpeedCam can use it. FinishCamAnim starts two independent coroutines, one playing the victory
 * sound and particles and one reporting the result by game mode after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameCameraFllow : MonoBehaviour
{
    private Vector3 offset = new Vector3(-11f, 20f, 15f);
    Vector3 addSpeedOffset = new Vector3(-14.59f, 26.15f, 20.05f);
    Vector3 eularangles = new Vector3(44.789f, 144.593f, -8.795f);

    public Vector3 followOffset;
    public Transform followTarget;
    public GameObject congratulationPs;
    public GameObject addSpeedEffect;

    private bool isFinish;
    private CarController car;

    private Sequence camSequence;
    private float speedEffectTimer;

    public GameObject cinaCam;
    private GameObject lastCinaCam;
    void Start()
    {
        car = followTarget.GetComponent<CarController>();
        followOffset = offset;
        // Built once: it shows addSpeedEffect at time 0 and hides it after 1.5 s. SetUpdate(true)
        // runs it on unscaled time, and SetAutoKill(false) plus Pause keep it alive so it can be
        // restarted.
        camSequence = DG.Tweening.DOTween.Sequence();
        camSequence.InsertCallback(0, () =>
        {
            addSpeedEffect.SetActive(true);
        });
        camSequence.AppendInterval(1.5f);
        camSequence.OnComplete(() =>
        {
            addSpeedEffect.SetActive(false);
        });
        camSequence.SetUpdate(true);
        camSequence.SetAutoKill(false);
        camSequence.Pause();
    }

    void LateUpdate()
    {
    }

    public void Init()
    {
        isFinish = false;
        // Destroys the previous instance so that repeated Init calls leave only one copy.
        if(lastCinaCam != null)
        {
            Destroy(lastCinaCam);
        }
        lastCinaCam = Instantiate(cinaCam);
        lastCinaCam.gameObject.SetActive(true);
        transform.position = new Vector3(-20, 30, 10);
        transform.eulerAngles = new Vector3(40, 110, 10);
    }


    public void FinishCamAnim(Vector3 endPos)
    {
        isFinish = true;
        StartCoroutine(GameSuccess());
        StartCoroutine(CongratulationPs());
    }

    IEnumerator GameSuccess()
    {
        // Waits 3.5 s before reporting; Infinite mode reports nothing here.
        yield return new WaitForSeconds(3.5f);
        switch (GameController.Instance.gameModel)
        {
            case GameModel.normal:
                GameController.Instance.GameSuccess();
                MrAdManager.Instance.ShowBanner();
                break;
            case GameModel.Infinite:
                break;
            case GameModel.Multiplayer:
                // Passes the followed car's rank as read at this moment.
                GameController.Instance.MultiplayerSuccess(car.rank);
                break;
        }
    }

    IEnumerator CongratulationPs()
    {
        SoundControl.Instance.PlaySound("Victory01");
        congratulationPs.SetActive(true);
        yield return new WaitForSeconds(6f);
        congratulationPs.SetActive(false);
    }

    public void AddSpeedCam()
    {
        // Calls made while the sequence is playing are ignored, so repeated boosts do not extend
        // the 1.5 s window.
        if (camSequence != null && !camSequence.IsPlaying())
        {
            camSequence.Restart();
        }
    }


}
