/*
 * Sends two fixed markers, one before and one after the first scene loads, to the Java class
 * tj.log.Api on Android. On other platforms they are only written to the Unity log.
 */
using UnityEngine;
using VELMENEX.Log;
using System;
using Newtonsoft;

namespace VELMENEX.Log
{
    public class Manager
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void BeforeSceneLoad()
        {
            Event("unity_BeforeSceneLoad");
        }
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void AfterSceneLoad()
        {
            Event("unity_AfterSceneLoad");
        }
        static void Event(string what)
        {
            Debug.Log(what);
            // Any failure from the Java bridge, such as the class being absent, is swallowed so
            // that these startup hooks never throw.
            try
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        using (var launch = new AndroidJavaClass("tj.log.Api"))
                        {
                            launch.CallStatic("Event", what);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
