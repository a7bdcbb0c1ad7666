/*
 * Decides whether an interstitial ad is shown and whether an incentive roll passes, using settings
 * that can be replaced by online parameters. Start resets the persisted daily show counter when
 * the date changes. When the network is reachable, it then waits for remote config and parses two
 * JSON strings over the defaults. CheckAndShow passes a request through a chain of gates: start
 * level, random percent, cooldown, daily cap, and finally every Nth request. It then closes the
 * banner and shows the ad, and the ad's exposure callback starts the cooldown and increments the
 * daily count.
 */
using System;
using LitJson;
using UnityEngine;

public class InsertAbtControl : MonoBehaviour
{

    private static InsertAbtControl _instance;
    public static InsertAbtControl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up once, on the object named Scripts, and cached.
                _instance = GameObject.Find("Scripts").GetComponent<InsertAbtControl>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Chance out of 100 that CheckPlayIncent returns true; 100 always passes because Range(0,100)
    /// yields 0 to 99.
    /// </summary>
    public int IncentPercent = 100;

    // 广告展示CD
    [HideInInspector]
    public int cdSeconds = 45;
    // 广告展示概率
    [HideInInspector]
    public int percent = 100;
    // 每天插屏最多显示N次
    [HideInInspector]
    public int maxTimes = 99;
    // 从第M关开始显示广告
    [HideInInspector]
    public int startLevel = 5;
    // 每N关之后展示广告
    [HideInInspector]
    public int interval = 2;

    /// <summary>
    /// Set when an ad is shown and cleared by a timer after cdSeconds.
    /// </summary>
    private bool inCD = false;

    /// <summary>
    /// Target type for the online parameters; each field holds a JSON string.
    /// </summary>
    class OnlineString
    {
        public string InsertAbt;
        public string IncentAbt;
    }

    private void ParseIncentConfig(string parseString)
    {
        JsonData jsonData = JsonMapper.ToObject(parseString);
        // A value that doesn't parse as an integer falls back to 100.
        if(!int.TryParse(jsonData["incentPercent"].ToString(), out IncentPercent))
        {
            IncentPercent = 100;
        }
       
    }

    public bool CheckPlayIncent()
    {
       if(UnityEngine.Random.Range(0,100)< IncentPercent)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each value that fails to parse takes its own fallback: cdSeconds and startLevel fall back to
    /// 0 here, not to their field defaults of 45 and 5.
    /// </summary>
    private void ParseInsertConfig(string parseString)
    {
        JsonData jsonData = JsonMapper.ToObject(parseString);
        if(!int.TryParse(jsonData["cdSeconds"].ToString(),out cdSeconds))
        {
            cdSeconds = 0;
        }

        if (!int.TryParse(jsonData["percent"].ToString(),out percent))
        {
            percent = 100;
        }

        if (!int.TryParse(jsonData["maxTimes"].ToString(),out maxTimes))
        {
            maxTimes= 99;
        }

        if (!int.TryParse(jsonData["startLevel"].ToString(),out startLevel))
        {
            startLevel = 0;
        }

        if (!int.TryParse(jsonData["interval"].ToString(),out interval) || interval <= 0)
        {
            // interval is used as a modulus in CheckAndShow, so a value under 1 takes this fallback.
            interval = 4;
        }

        Debug.Log("cdSeconds:" + cdSeconds);
        Debug.Log("percent:" + percent);
        Debug.Log("maxTimes:" + maxTimes);
        Debug.Log("startLevel:" + startLevel);
        Debug.Log("interval:" + interval);
    }

    public void Start()
    {
        var time = DateTime.Now;
        // Resets the daily counter when the date (yyyymmdd) changes.
        var today = time.Year * 10000 + time.Month * 100 + time.Day;
        if (today != PlayerPrefs.GetInt("NewDay",0))
        {
            PlayerPrefs.SetInt("NewDay", today);
            PlayerPrefs.SetInt("InsertAbtcount", 0);
        }

        // Offline, the remote config is skipped and the field defaults stay in effect.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        //等待获得运营数据,在获取完毕后回调
        TJCfg.WaitForData(() =>
        {
            // The data may arrive later, so parse failures are caught here, in the callback.
            try
            {
                OnlineString temp = TJCfg.GetOnlineParam<OnlineString>();
                Debug.Log("temp.InsertAbt:" + temp.InsertAbt);
                Debug.Log("temp.IncentAbt:" + temp.IncentAbt);
                if (string.IsNullOrEmpty(temp.InsertAbt))
                {

                }
                else
                {
                    ParseInsertConfig(temp.InsertAbt);
                }

                if (string.IsNullOrEmpty(temp.IncentAbt))
                {

                }
                else
                {
                    ParseIncentConfig(temp.IncentAbt);
                }


            }
            catch (Exception)
            {
                Debug.LogError("解析数据失败");
            }
        });
    }

    /// <summary>
    /// Daily count of shown ads, kept in PlayerPrefs so it survives restarts until Start sees a new
    /// date.
    /// </summary>
    private int count
    {
        get { return PlayerPrefs.GetInt("InsertAbtcount", 0); }
        set { PlayerPrefs.SetInt("InsertAbtcount", value); }
    }

    public void CheckAndShow(int levelID)
    {
        if (levelID < startLevel)
        {
            Debug.Log("最少" + startLevel + "关开始展示广告");
            return;
        }
        // With percent 30, draws from 30 to 99 skip, so about 30% of requests pass this gate.
        if (UnityEngine.Random.Range(0, 100) >= percent)
        {
            Debug.Log("概率控制不展示");
            return;
        }
        if (inCD)
        {
            Debug.Log("广告展示间隔CD中");
            return;
        }
        if (maxTimes - count <= 0)
        {
            Debug.Log("今日广告已达最大展示次数");
            return;
        }
        // requestCount counts only requests that passed the earlier gates and is not persisted;
        // with interval 2, the 2nd, 4th and later even-numbered such requests show an ad.
        ++requestCount;
        if (requestCount % interval != 0)
        {
            Debug.Log("每" + interval + "关展示一次广告");
            return;
        }
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(VELMENEX.DevKit.EventType.曝光, () =>
        {
            // A cdSeconds of 0 means no cooldown is started.
            if (cdSeconds != 0)
            {
                inCD = true;
                //广告展示回调中设置一个CD倒计时
                TimerManager.AddDelayTimer("InsertAbtCDTimer", cdSeconds, (args) =>
                {
                    inCD = false;
                });
            }
            // Counted only when the exposure event fires, not when the ad is requested.
            count += 1;
        });
        MrAdManager.Instance.CloseBanner();
        TJAds.ShowNormal(param);
    }
    private int requestCount = 0;
}
