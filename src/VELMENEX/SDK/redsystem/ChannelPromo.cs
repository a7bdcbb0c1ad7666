/*
 * Shows cross-promotion icons from a JSON list in the remote config and reports each display,
 * click and open as a custom event. ChannelPromo2 and ChannelPromo3 wait for TJCfg data and then
 * either destroy themselves or fill bgContent with ChannelPromoItem copies of itemPrefab.
 * ChannelPromo3 also slides a board in and out. Each class keeps a static showDic shared by all
 * its instances, which ranks entries by an accumulated 1/promoValue so that entries with a larger
 * promoValue are shown more often. ChannelPromoData parses and filters the list and builds the
 * event names, and ChannelPromoItem loads the icon through FileCache and opens the target through
 * a Java helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VELMENEX.SDK.redsystem
{
    /// <summary>
    /// Widget that shows up to four entries, chosen as those with the lowest scores.
    /// </summary>
    public class ChannelPromo2 : ChannelPromo
    {
        public RectTransform bgContent;
        public GameObject itemPrefab;
        /// <summary>
        /// Static, so scores survive across instances and scene reloads for the whole run. Keys are
        /// id, or promoPackageName when id is empty. The table is built once from the first list
        /// seen, and list entries with no key in it are not shown.
        /// </summary>
        static Dictionary<string, float> showDic = null;
        /// <summary>
        /// Prefix for every event this widget sends. Its lower-case form "cp2" is the module key
        /// checked in TJCfg.GetModuleState.
        /// </summary>
        const string eventTag = "CP2";
        /// <summary>
        /// Awake runs before Start, so the one-time install report is queued before any CP2 event.
        /// </summary>
        void Awake()
        {
            ChannelPromoData.Install();
            ChannelPromoData.Event("CP2-Awake");
        }
        void Start()
        {
            // The widget stays hidden until the data check decides whether anything should be
            // shown.
            gameObject.SetActive(false);
            TJCfg.WaitForData(delegate {
                // The callback can run after this object has been destroyed. Unity's == null
                // detects that case and stops before gameObject is touched.
                if (this == null)
                {
                    return;
                }
                var channelPromoList = ChannelPromoData.GetList();
                // Three conditions must hold: ads are enabled, the cp2 module is on, and at least
                // one valid entry exists. Otherwise the widget removes itself.
                if (TJCfg.adOpen && TJCfg.GetModuleState(eventTag.ToLower()) && channelPromoList.Count > 0)
                {
                    // The first qualifying instance seeds every key with score 0, so all entries
                    // start out equal.
                    if (VELMENEX.SDK.redsystem.ChannelPromo2.showDic == null)
                    {
                        VELMENEX.SDK.redsystem.ChannelPromo2.showDic = new Dictionary<string, float>();
                        foreach (var l in channelPromoList)
                        {
                            var packageName = l.id;
                            if (string.IsNullOrEmpty(packageName))
                            {
                                packageName = l.promoPackageName;
                            }
                            VELMENEX.SDK.redsystem.ChannelPromo2.showDic[packageName] = 0;
                        }
                    }
                    ChannelPromoData.Event("CP2-Start");
                    gameObject.SetActive(true);
                    ShowIcons(channelPromoList);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
        void ShowIcons(List<ChannelPromoData> channelPromoList)
        {
            // Copies the scores into a list sorted in ascending order, so the least-shown entries
            // come first. List.Sort is unstable, so entries with equal scores come out in no
            // guaranteed order.
            var showList = new List<KeyValuePair<string, float>>();
            foreach (var v in VELMENEX.SDK.redsystem.ChannelPromo2.showDic)
            {
                showList.Add(v);
            }
            showList.Sort((a, b) => {
                if (a.Value > b.Value)
                {
                    return 1;
                }
                else if (a.Value < b.Value)
                {
                    return -1;
                }
                return 0;
            });
            // Maps the same key to the current list entry. A key in showDic whose entry has left
            // the list is skipped below, but it still uses up one of the slots.
            var map = new Dictionary<string, ChannelPromoData>();
            foreach (var v in channelPromoList)
            {
                var packageName = v.id;
                if (string.IsNullOrEmpty(packageName))
                {
                    packageName = v.promoPackageName;
                }
                map[packageName] = v;
            }
            for (int i = 0; i < Mathf.Min(4, showList.Count); i++)
            {
                if (map.ContainsKey(showList[i].Key))
                {
                    var b = map[showList[i].Key];
                    // SetParent with false makes the item take its placement from bgContent's
                    // layout instead of keeping its spawn position.
                    var item = Instantiate(itemPrefab).GetComponent<ChannelPromoItem>();
                    item.transform.SetParent(bgContent, false);
                    item.gameObject.SetActive(true);
                    item.SetTag(eventTag);
                    item.Show(b);
                    var packageName = b.id;
                    if (string.IsNullOrEmpty(packageName))
                    {
                        packageName = b.promoPackageName;
                    }
                    // Each showing adds 1/promoValue to the score. For example, entries with
                    // promoValue 2 and 1 reach 0.5 and 1 after one showing, so the next widget
                    // ranks the first one ahead. Over time, entries appear roughly in proportion
                    // to their promoValue.
                    VELMENEX.SDK.redsystem.ChannelPromo2.showDic[packageName] = VELMENEX.SDK.redsystem.ChannelPromo2.showDic[packageName] + 1F / float.Parse(b.promoValue);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same selection as ChannelPromo2, but with up to twelve entries, its own cp3 module
    /// key and its own score table. It adds a sliding board driven by ShowBoard, HideBoard and
    /// Update.
    /// </summary>
    public class ChannelPromo3 : ChannelPromo
    {
        public RectTransform bgContent;
        public GameObject itemPrefab;
        static Dictionary<string, float> showDic = null;
        const string eventTag = "CP3";

        public Transform board;
        public GameObject showButton;
        public GameObject hideButton;
        /// <summary>
        /// The x position that Update moves the board toward: 0 is closed and 640 is open.
        /// </summary>
        float targetX = 0;

        void Awake()
        {
            ChannelPromoData.Install();
            ChannelPromoData.Event("CP3-Awake");
        }
        void Start()
        {
            gameObject.SetActive(false);
            TJCfg.WaitForData(delegate {
                if (this == null)
                {
                    return;
                }
                var channelPromoList = ChannelPromoData.GetList();
                if (TJCfg.adOpen && TJCfg.GetModuleState(eventTag.ToLower()) && channelPromoList.Count > 0)
                {
                    if (VELMENEX.SDK.redsystem.ChannelPromo3.showDic == null)
                    {
                        VELMENEX.SDK.redsystem.ChannelPromo3.showDic = new Dictionary<string, float>();
                        foreach (var l in channelPromoList)
                        {
                            var packageName = l.id;
                            if (string.IsNullOrEmpty(packageName))
                            {
                                packageName = l.promoPackageName;
                            }
                            VELMENEX.SDK.redsystem.ChannelPromo3.showDic[packageName] = 0;
                        }
                    }
                    ChannelPromoData.Event("CP3-Start");
                    gameObject.SetActive(true);
                    ShowIcons(channelPromoList);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
        void ShowIcons(List<ChannelPromoData> channelPromoList)
        {
            var showList = new List<KeyValuePair<string, float>>();
            foreach (var v in VELMENEX.SDK.redsystem.ChannelPromo3.showDic)
            {
                showList.Add(v);
            }
            showList.Sort((a, b) => {
                if (a.Value > b.Value)
                {
                    return 1;
                }
                else if (a.Value < b.Value)
                {
                    return -1;
                }
                return 0;
            });
            var map = new Dictionary<string, ChannelPromoData>();
            foreach (var v in channelPromoList)
            {
                var packageName = v.id;
                if (string.IsNullOrEmpty(packageName))
                {
                    packageName = v.promoPackageName;
                }
                map[packageName] = v;
            }
            for (int i = 0; i < Mathf.Min(12, showList.Count); i++)
            {
                if (map.ContainsKey(showList[i].Key))
                {
                    var b = map[showList[i].Key];
                    var item = Instantiate(itemPrefab).GetComponent<ChannelPromoItem>();
                    item.transform.SetParent(bgContent, false);
                    item.gameObject.SetActive(true);
                    item.SetTag(eventTag);
                    item.Show(b);
                    var packageName = b.id;
                    if (string.IsNullOrEmpty(packageName))
                    {
                        packageName = b.promoPackageName;
                    }
                    VELMENEX.SDK.redsystem.ChannelPromo3.showDic[packageName] = VELMENEX.SDK.redsystem.ChannelPromo3.showDic[packageName] + 1F / float.Parse(b.promoValue);
                }
            }
        }

        public void ShowBoard()
        {
            // The buttons switch at once on opening. On closing they switch only when Update sees
            // the board arrive at 0.
            targetX = 640;
            showButton.SetActive(false);
            hideButton.SetActive(true);
            ChannelPromoData.Event("CP3-ShowBoard");
        }

        public void HideBoard()
        {
            targetX = 0;
            ChannelPromoData.Event("CP3-HideBoard");
        }

        /// <summary>
        /// Moves the board toward targetX at 3000 units per second, clamped so it stops exactly on
        /// the target. At 60 fps each step is 50 units, so going from 0 to 640 takes 13 frames.
        /// </summary>
        void Update()
        {
            if (board.transform.localPosition.x != targetX)
            {
                var d = targetX - board.transform.localPosition.x;
                var speed = 3000 * Time.deltaTime;
                if (d > 0)
                {
                    // From here on, d holds the new x position, not the remaining distance.
                    d = Mathf.Min(board.transform.localPosition.x + speed, targetX);
                }
                else
                {
                    d = Mathf.Max(board.transform.localPosition.x - speed, targetX);
                }
                // Multiplying Vector3.right by d also resets local y and z to 0.
                board.transform.localPosition = Vector3.right * d;
                // An exact float comparison works here because the clamp assigns the target value
                // itself on the last step.
                if (board.transform.localPosition.x == 0)
                {
                    showButton.SetActive(true);
                    hideButton.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// One promotion entry as deserialized from config JSON, together with static helpers for the
    /// install report and for event names. promoValue is the display weight, and channelRule is
    /// either a web link or a format string.
    /// </summary>
    public class ChannelPromoData
    {
        public string promoName;
        public string promoPackageName;
        public string promoIconUrl;
        public string iconName;
        public string promoValue;
        public string channelPackage;
        public string channelRule;
        public string id;

        public const string reyunAppid = "YOUR_REYUN_APP_ID";
        public const string talkingdataAppid = "YOUR_TALKINGDATA_APP_ID";

        /// <summary>
        /// Makes sure the install report goes out only once per run, however many widgets wake.
        /// </summary>
        static bool isInit;
        /// <summary>
        /// Joins the app identifier and TJApp.channel with a dash; for example, "a.b" and "c" give
        /// "a.b-c".
        /// </summary>
        public static string channel
        {
            get
            {
                return ReplacePackageName(Application.identifier) + "-" + TJApp.channel;
            }
        }
        /// <summary>
        /// Returns name unchanged. Every package name used in an event string passes through here.
        /// </summary>
        public static string ReplacePackageName(string name)
        {
            return name;
        }
        public static void Install()
        {
            if (!isInit)
            {
                isInit = true;
                TJReYunAPI.Install(reyunAppid, SystemInfo.deviceUniqueIdentifier, channel);
            }
        }
        /// <summary>
        /// Sends the device identifier as both deviceid and who, and prefixes what with channel, so
        /// a widget's "CP2-Awake" is sent as channel + "-CP2-Awake".
        /// </summary>
        public static void Event(string what)
        {
            TJReYunAPI.Event(reyunAppid, SystemInfo.deviceUniqueIdentifier, channel, SystemInfo.deviceUniqueIdentifier, channel + "-" + what);
        }
        /// <summary>
        /// Parses config.channelPromo again on every call. A missing config or a null parse result
        /// gives an empty list, while malformed JSON makes DeserializeObject throw out of this
        /// method.
        /// </summary>
        public static List<ChannelPromoData> GetList()
        {
            List<ChannelPromoData> s = null;
            if (VELMENEX.SDK.redsystem.Manager.config != null && VELMENEX.SDK.redsystem.Manager.config.channelPromo != null)
            {
                s = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChannelPromoData>>(VELMENEX.SDK.redsystem.Manager.config.channelPromo);
            }
            if (s != null)
            {
                {
                    var l = new List<ChannelPromoData>();
                    foreach (var p in s)
                    {
                        int c = 0;
                        // TryParse leaves c at 0 on failure, so empty, non-numeric, decimal (such
                        // as "1.5"), zero and negative values are all removed.
                        int.TryParse(p.promoValue, out c);
                        if (c <= 0)
                        {
                            l.Add(p);
                        }
                    }
                    // Removal happens in a second pass because a List cannot be changed while
                    // foreach is walking it.
                    foreach (var p in l)
                    {
                        s.Remove(p);
                    }
                }

                return s;
            }

            return new List<ChannelPromoData>();
        }
    }

    /// <summary>
    /// One icon tile. Show loads and displays an entry, and OnClick reports the click and then
    /// opens the entry's target.
    /// </summary>
    public class ChannelPromoItem : MonoBehaviour
    {
        public GifImage gifImage;
        public Text nameText;
        /// <summary>
        /// Called with this item after the open attempt, whether the Java call succeeded or threw.
        /// </summary>
        public Action<ChannelPromoItem> onClick;

        static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        ChannelPromoData promoData;
        string eventTag;
        public void SetTag(string tag)
        {
            eventTag = tag;
        }
        public void Show(ChannelPromoData data)
        {
            promoData = data;
            // The tile stays invisible and ignores clicks until the icon bytes arrive.
            gifImage.color = Color.clear;
            gifImage.raycastTarget = false;
            if (nameText != null)
            {
                nameText.text = null;
            }
            FileCache.Get(promoData.promoIconUrl, delegate (byte[] bytes) {
                // The file type is taken from the text after the last dot, using iconName if it is
                // set and otherwise the URL. "a.GIF" counts as a gif because of ToLower, but a URL
                // ending in "gif?v=1" does not.
                string[] arr = new string[0];
                if (promoData.iconName != null)
                {
                    arr = promoData.iconName.Split('.');
                }
                else
                {
                    arr = promoData.promoIconUrl.Split('.');
                }
                // Stops any animation already running on gifImage before the new image replaces
                // it.
                gifImage.Stop();
                if (arr.Length > 0 && arr[arr.Length - 1].ToLower() == "gif")
                {
                    gifImage.SetGifFromBytes(bytes, true);
                }
                else
                {
                    // The starting size does not matter, because LoadImage resizes the texture to
                    // the decoded image.
                    var tex = new Texture2D(100, 100);
                    tex.LoadImage(bytes);
                    gifImage.texture = tex;
                }
                gifImage.color = Color.white;
                gifImage.raycastTarget = true;
                if (nameText != null)
                {
                    nameText.text = promoData.promoName;
                }
                // Show events fire only after the icon has loaded, and a second, id-based event
                // follows when id is set.
                ChannelPromoData.Event(eventTag + "-Show-" + ChannelPromoData.ReplacePackageName(promoData.promoPackageName));
                if (!string.IsNullOrEmpty(promoData.id))
                {
                    ChannelPromoData.Event(eventTag + "-Show-id." + promoData.id);
                }
            });
        }
        /// <summary>
        /// The click is reported at once, and the target is opened one frame later in delayOpen.
        /// </summary>
        public void OnClick()
        {
            ChannelPromoData.Event(eventTag + "-Click-" + ChannelPromoData.ReplacePackageName(promoData.promoPackageName));
            if (!string.IsNullOrEmpty(promoData.id))
            {
                ChannelPromoData.Event(eventTag + "-Click-id." + promoData.id);
            }
            StartCoroutine(delayOpen());
        }
        IEnumerator delayOpen()
        {
            // Yielding a non-null value waits one frame before the call into Java.
            yield return 1;
            // Any failure is logged and the coroutine still goes on to onClick; this includes a
            // missing Java class and a null channelRule.
            try
            {
                using (var help = new AndroidJavaClass("tj.tools.unity.AppHelper"))
                {
                    // A rule containing "http" is loaded as a web address. Otherwise, {0} in the
                    // rule is replaced by promoPackageName and the result is passed to StartUri
                    // with channelPackage; for example, "scheme:{0}" with "a.b" gives
                    // "scheme:a.b". Open events are sent only if the Java call returns without
                    // throwing.
                    if (promoData.channelRule.Contains("http"))
                    {
                        help.CallStatic("LoadUrl", promoData.channelRule);
                        ChannelPromoData.Event(eventTag + "-Open-" + ChannelPromoData.ReplacePackageName(promoData.promoPackageName) + "-http");
                    }
                    else
                    {
                        help.CallStatic("StartUri", string.Format(promoData.channelRule, promoData.promoPackageName), promoData.channelPackage);
                        ChannelPromoData.Event(eventTag + "-Open-" + ChannelPromoData.ReplacePackageName(promoData.promoPackageName));
                    }
                    if (!string.IsNullOrEmpty(promoData.id))
                    {
                        ChannelPromoData.Event(eventTag + "-Open-id." + promoData.id);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            yield return 1;
            if (onClick != null)
            {
                onClick(this);
            }
        }
        IEnumerator GetSprite(string url, Action<Sprite> action)
        {
            if (sprites.ContainsKey(url))
            {
                yield return 1;
                action(sprites[url]);
            }
            else
            {
                WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error) && www.texture != null)
                {
                    sprites[url] = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    action(sprites[url]);
                }
                else
                {
                    action(null);
                }
            }
        }
    }
}
