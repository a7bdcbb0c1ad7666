using UnityEngine;

public class EndPoint : MonoBehaviour
{
    private bool isGet;
    void Start()
    {

    }


    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Reads attachedRigidbody without a null check, so a collider with no rigidbody throws
        // here.
        Debug.Log("赛车触发器：" + other.attachedRigidbody.name);
        if (other.attachedRigidbody.name.Contains("CarParent") && !isGet)
        {
            // isGet is never reset in this class, so each endpoint advances the map at most once.
            isGet = true;
            // Always passes the first map segment, so it assumes that segment is the one being
            // left.
            EndLessMapCreater.Instance.PassRemoveTrigger(EndLessMapCreater.Instance.mapRoot[0]);
            EndLessMapCreater.Instance.UpdateWeather();
        }
    }



}
