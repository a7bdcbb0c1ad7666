/*
 * Reports session milestones to the Java class tj.sdk.reyun.Api on Android and does nothing on
 * other platforms. Before the first scene, Init creates a persistent host and sends a scene-load
 * event. The host's Start calls DoInit, and OnInit sends register, login and scene-start calls,
 * each with null as its first argument.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft;
using VELMENEX.Log;

namespace VELMENEX.SDK.reyun
{
    public class Manager : VELMENEX.DevKit.KBI<Manager>
    {
        static Manager ins;
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            // The ins check means the scene-load event is sent only once per run.
            if (ins == null)
            {
                ins = new GameObject("reyun").AddComponent<Manager>();
                DontDestroyOnLoad(ins);
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        using (var launch = new AndroidJavaClass("tj.sdk.reyun.Api"))
                        {
                            launch.CallStatic("Event", null, "reyun_Scene_Load");
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    using (var launch = new AndroidJavaClass("tj.sdk.reyun.Api"))
                    {
                        launch.CallStatic("Register", null);
                        launch.CallStatic("Loggedin", null);
                        launch.CallStatic("Event", null, "reyun_Scene_Start");
                    }
                    break;
                default:
                    break;
            }
        }
        void Start()
        {
            DoInit();
        }
    }
}
