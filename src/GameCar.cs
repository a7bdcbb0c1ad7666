/*
 * Drives a rigidbody directly from the keyboard each frame. Holding Space ramps velocity from +x
 * toward -z and yaw toward 90 degrees; releasing ramps both back, and R reloads scene 0. Velocity
 * and rotation are overwritten every frame rather than set through forces.
 */
using UnityEngine;

public class GameCar : MonoBehaviour
{
    public float SpeedMax;
    public Rigidbody m_rigidbody;
    public Vector3 tempSpeed;
    public float rotateOffset;
    public float rotateSpeed;
    public float speedRate;
    public float maxSpeedRate;

    public float lerpRate;
    void Start()
    {
        tempSpeed = Vector3.zero;
        rotateOffset = 0f;
    }

    Vector3 tempRotation;
    void Update()
    {

        if (Input.GetKey(KeyCode.R))
        {
            Application.LoadLevel(0);
        }

        if (Input.GetKey(KeyCode.Space))
        {
            // All rates scale with Time.deltaTime; for example, speedRate 10 held for 0.5 s moves
            // each velocity component by 5.
            rotateOffset += rotateSpeed * Time.deltaTime;
            tempSpeed.x -= speedRate * Time.deltaTime;
            if (tempSpeed.x <= 0)
            {
                tempSpeed.x = 0;
            }
            tempSpeed.z -= speedRate * Time.deltaTime;
            // The components stay clamped: x within 0 to SpeedMax*maxSpeedRate, and z within
            // -SpeedMax*maxSpeedRate to 0.
            if (tempSpeed.z <= -SpeedMax*maxSpeedRate)
            {
                tempSpeed.z = -SpeedMax * maxSpeedRate;
            }
        }
        else
        {
            rotateOffset -= rotateSpeed * Time.deltaTime;
            tempSpeed.x += speedRate * Time.deltaTime;
            if(tempSpeed.x >= SpeedMax*maxSpeedRate)
            {
                tempSpeed.x = SpeedMax * maxSpeedRate;
            }
            tempSpeed.z += speedRate * Time.deltaTime;
            if (tempSpeed.z >= 0)
            {
                tempSpeed.z = 0;
            }

        }


        // Yaw is kept between 0 and 90 degrees, and the other Euler components are taken from the
        // current transform.
        if (rotateOffset >= 90f)
        {
            rotateOffset = 90f;
        }else if (rotateOffset <= 0)
        {
            rotateOffset = 0f;
        }
        tempRotation = transform.eulerAngles;
        tempRotation.y = rotateOffset;
        m_rigidbody.rotation = Quaternion.Euler(tempRotation);
        m_rigidbody.velocity = tempSpeed;
    }
}
