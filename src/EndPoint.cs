/*
 * Marks the end of a map segment: the first time a rigidbody whose name contains "CarParent"
 * enters, it asks EndLessMapCreater to pass the first map root and update the weather.
 */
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
        // Only colliders with a rigidbody can be a car.
        if (other.attachedRigidbody == null)
            return;
        Debug.Log("赛车触发器：" + other.attachedRigidbody.name);
        if (other.attachedRigidbody.name.Contains("CarParent") && !isGet)
        {
            // isGet is never reset here, so each instance reacts once.
            isGet = true;
            EndLessMapCreater.Instance.PassRemoveTrigger(EndLessMapCreater.Instance.mapRoot[0]);
            EndLessMapCreater.Instance.UpdateWeather();
        }
    }



}
