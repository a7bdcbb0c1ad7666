/*
 * Shows frames per second by keeping the unscaled timestamps of the last second's frames in a
 * queue.
 */
using System.Collections.Generic;

using UnityEngine;
public class FPS : MonoBehaviour
{

    GUIText fpsShow;
    Queue<float> updatePoints = new Queue<float>();

    void Awake()
    {
        fpsShow = GetComponent<GUIText>();
    }
    void Update()
    {

        transform.SetAsLastSibling();
        while (updatePoints.Count > 0)
        {

            if (Time.unscaledTime - updatePoints.Peek() > 1f)
                updatePoints.Dequeue();
            else
                break;
        }

        updatePoints.Enqueue(Time.unscaledTime);

        // The newest stamp is not counted; for example, 61 stamps within one second show 60 fps.
        fpsShow.text = (updatePoints.Count - 1) + " fps";


    }
}
