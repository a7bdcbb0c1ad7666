/*
 * Fetches remote configuration once per run and spreads its parts into TJCfg and VELMENEX.CFG.Api.
 * Before the first scene, Init clears Api.synced and creates a persistent host, whose Start calls
 * the base class's DoInit. OnInit gets the config JSON in one of two ways: on Android it reads it
 * from a Java class inside Api.WaitSync, and on other platforms it fetches it over HTTP.
 * redsystem_OnCallback parses the JSON into ConfigData, whose sections are themselves JSON
 * strings. It then applies the module states, test price, shield flag and onlineParam, sets
 * Api.synced, and calls TJCfg.WaitForData. ChannelPromoData reads config.channelPromo later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELMENEX.CFG;
using UnityEngine;

namespace VELMENEX.SDK.redsystem
{
    public class Manager : VELMENEX.DevKit.KBI<Manager>
    {
        static Manager ins;
        /// <summary>
        /// Stays null until the first callback, so readers such as ChannelPromoData.GetList have to
        /// handle that case.
        /// </summary>
        public static ConfigData config = null;
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            // Cleared before any scene is loaded. Only redsystem_OnCallback sets it back to true,
            // after the config has been applied.
            Api.synced = false;
            if (ins == null)
            {
                ins = new GameObject("redsystem").AddComponent<Manager>();
                DontDestroyOnLoad(ins);
            }
        }
        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // Any exception from reading the Java field is only logged, which leaves
                    // config null and synced false.
                    Api.WaitSync(() =>
                    {
                        try
                        {
                            using (var launch = new AndroidJavaClass("tj.sdk.redsystem.launch"))
                            {
                                redsystem_OnCallback(launch.GetStatic<string>("result"));
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    });
                    break;
                default:
                    StartCoroutine(RequestTest());
                    break;
            }
        }
        /// <summary>
        /// A GET request with a fixed query. On error it only logs, so the callback never runs,
        /// config stays null and synced stays false.
        /// </summary>
        IEnumerator RequestTest()
        {
            WWW www = new WWW("http://console.redsystem.example/redsystem/api/check?appId=YOUR_APP_ID&locationInfo=1&netType=wifi&version=1.0.0&&&appVersion=" + Application.version);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                redsystem_OnCallback(www.text);
            }
            else
            {
                Debug.LogError(www.error);
            }
        }
        void Start()
        {
            DoInit();
        }
        public void redsystem_OnCallback(string result)
        {
            Debug.Log("redsystem_OnCallback = " + result);
            config = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigData>(result);

            // Each nested section is parsed inside its own try, so a bad section is logged without
            // stopping the rest. Only the outer parse above can throw out of this method.
            if (config.moduleState != null)
            {
                try
                {
                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<D_moduleState>>(config.moduleState);
                    foreach (var p in list)
                    {
                        TJCfg.SetModuleState(p.type, p.state);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            if (config.test != null)
            {
                try
                {
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<D_test>(config.test);
                    // The test price applies only when mode is exactly "on". Parsing is
                    // culture-invariant, so "0.99" reads as 0.99 in every locale, and an
                    // unparsable price becomes 0.
                    if (data.mode == "on")
                    {
                        float value = 0;
                        float.TryParse(data.price, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                        TJCfg.testPrice = value;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // The shield flag is only ever cleared here and never set, so any ad value other than
            // "on" leaves it as it was.
            if (config.ad == "on")
            {
                VELMENEX.CFG.Api.shield = false;
            }
            TJCfg.onlineParam = config.onlineParam;
            // synced is set after every value above has been applied. WaitForData is then called
            // with no callback.
            Api.synced = true;
            TJCfg.WaitForData(null);
        }

        #region Api_OnCallback

        #region 推广交叉数据
        class D_promos
        {
            public string promoName;
            public string promoState;
            public string showStyle;
            public string promoImgLinks;
            public string promoLink;
        }
        #endregion

        #region 扩展数据
        class D_extra
        {
            public string adType;
            public string adRate;
        }
        #endregion

        #region 红包
        class D_aliRed
        {
            public string aliRedState;
            public string aliRedCode;
            public string aliRedImgLink;
        }
        #endregion

        #region 调整广告位的展示概率
        class D_adRate
        {
            public string adType;
            public string adRate;
        }
        #endregion

        #region 调整广告控制
        class D_moduleState
        {
            public string type;
            public string state;
        }
        #endregion

        class D_test
        {
            public string mode;
            public string ad;
            public string price;
        }

        /// <summary>
        /// Every field is a string. Sections such as moduleState, test and channelPromo hold JSON
        /// text that is parsed a second time.
        /// </summary>
        public class ConfigData
        {
            public string promoIntersRate;
            public string promos;
            public string extra;
            public string aliRed;
            public string adRate;
            public string moduleState;
            public string channelPromo;
            public string adPlatformRate;
            public string promoStartTime;
            public string onlineParam;
            public string test;
            public string ad;
        }
        #endregion

    }
}
