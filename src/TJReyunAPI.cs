/*
 * Builds small JSON reports and posts them over HTTP from a hidden Unity object that survives
 * scene loads. Each public method puts appid and a nested context with deviceid and channelid into
 * a dictionary, adds its own fields, and passes it to Send. Send serializes it with
 * Newtonsoft.Json and starts the Request coroutine on the singleton, which the instance property
 * creates on first use. The name given to Send is appended to Url, so each method reports to its
 * own path. Replies and errors are only written to the Unity log, and nothing is returned to
 * callers.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 1.init 应用或游戏运行时，采集SDK的必要参数数据,评估用户广告媒介来源，需保证初始化SDK之前获取CHANNELID，其他数据方法可放到游戏中合适的地方
/// 2.startup(运行一次) 应用或游戏启动时调用。
/// 3.register 用户注册账户成功后调用
/// 4.loggedin 已有用户登录账户成功之后调用
/// 5.payment 用户付费调用，传入相关付费参数
/// 6.economy 虚拟货币/道具持有数据调用，传入相关物品信息
/// 7.quest 任务数据调用，传入相关任务信息
/// 8.event 自定义数据调用， 对于免事件SDK而言，SDK会自动统计的基本数据，无需开发者调用此方法，在用户需要时便可调用， what为自定义事件名 切忌用此方法写入第二条数据否则会影响悦之云后台应用展示
/// </summary>
public class TJReYunAPI : MonoBehaviour
{

    /// <summary>
    /// Request appends each API name to this with no separator, so the trailing slash is what
    /// divides the path.
    /// </summary>
    private const string Url = "http://log.reyun.com/receive/rest/";

    /// <summary>
    /// Backing field for instance.
    /// </summary>
    private static TJReYunAPI _instance;
    /// <summary>
    /// Passing a byte body makes WWW send a POST. The using declaration disposes the request when
    /// the coroutine ends, after the reply or error has been logged. Failures are not retried.
    /// </summary>
    private static IEnumerator Request(string api, string data)
    {
        Debug.Log(api + " = " + data);
        using WWW www = new WWW(Url + api, Encoding.UTF8.GetBytes(data));
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
        }
        else
        {
            Debug.Log( www.error);
        }
    }
    /// <summary>
    /// Serialization happens here, before the coroutine starts, so later changes to the
    /// dictionaries passed in do not change what is sent.
    /// </summary>
    static void Send(string api, object data)
    {
        instance.StartCoroutine(Request(api, JsonConvert.SerializeObject(data)));
    }
    /// <summary>
    /// The bool test is Unity's destroyed-aware check, so a host that has been destroyed is created
    /// again on the next call.
    /// </summary>
    static TJReYunAPI instance
    {
        get
        {
            if (!_instance)
            {
                _instance = new GameObject("TJReYunAPI").AddComponent<TJReYunAPI>();
                // Keeps the host alive across scene changes so that a change does not cut off
                // requests that are still in flight.
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }
    /// <summary>
    /// Sends the smallest shape, {appid, context:{deviceid, channelid}}. Startup sends the same
    /// shape to a different path.
    /// </summary>
    public static void Install(string appid, string deviceid, string channelid)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        Send("install", param);
    }
    public static void Startup(string appid, string deviceid, string channelid)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        Send("startup", param);
    }
    /// <summary>
    /// who goes at the top level beside appid, not inside context. Loggedin and Heartbeat send this
    /// same shape to their own paths.
    /// </summary>
    public static void Register(string appid, string deviceid, string channelid, string who)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        Send("register", param);
    }
    public static void Loggedin(string appid, string deviceid, string channelid, string who)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        Send("loggedin", param);
    }
    /// <summary>
    /// The payment fields go into context next to deviceid and channelid, while who stays at the
    /// top level. Every value is a string, so amounts are sent as JSON strings, not numbers.
    /// </summary>
    public static void Payment(string appid, string deviceid, string channelid,string who,
        string currencyAmount , string currencytype , string iapamount , string iapname , string paymenttype , string transactionid , string virtualcoinamount)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        context["currencyAmount"] = currencyAmount;
        context["currencytype"] = currencytype;
        context["iapamount"] = iapamount;
        context["iapname"] = iapname;
        context["paymenttype"] = paymenttype;
        context["transactionid"] = transactionid;
        context["virtualcoinamount"] = virtualcoinamount;
        Send("payment", param);
    }
    /// <summary>
    /// Item fields go into context. Quest puts its quest fields there in the same way.
    /// </summary>
    public static void Economy(string appid, string deviceid, string channelid, string who,
        string itemamount, string itemname, string itemtotalprice)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        context["itemamount"] = itemamount;
        context["itemname"] = itemname;
        context["itemtotalprice"] = itemtotalprice;
        Send("economy", param);
    }
    public static void Quest(string appid, string deviceid, string channelid, string who,
        string questid, string queststatus, string questtype)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        context["questid"] = questid;
        context["queststatus"] = queststatus;
        context["questtype"] = questtype;
        Send("quest", param);
    }
    /// <summary>
    /// what is placed at the top level next to who. It is the only report whose extra field is not
    /// inside context.
    /// </summary>
    public static void Event(string appid, string deviceid, string channelid, string who,
        string what)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        param["what"] = what;
        Send("event", param);
    }

    public static void Heartbeat(string appid, string deviceid, string channelid, string who)
    {
        var param = new Dictionary<string, object>();
        var context = new Dictionary<string, object>();
        context["deviceid"] = deviceid;
        context["channelid"] = channelid;
        param["appid"] = appid;
        param["context"] = context;
        param["who"] = who;
        Send("heartbeat", param);
    }
}
