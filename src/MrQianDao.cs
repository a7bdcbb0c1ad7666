/*
 * Runs a seven-day check-in reward. On Awake it loads a comma-separated claimed flag for each day
 * and the date of the last claim from PlayerPrefs, shows the claimed markers and works out the
 * next day to claim. The claim handlers first check that today is later than the saved date, then
 * add that day's diamonds, mark the day, save both strings and advance qiandaoIndex. The date
 * written by SaveQiandaoData is what blocks a second claim on the same day, and a fully claimed
 * week is reset on the next load.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


public class OnLineArgs
{
    public string StartLevel;
    public string Interval;
}

public class MrQianDao : MonoBehaviour {
    /// <summary>
    /// One flag per day: 0 means unclaimed and 1 means claimed. It is saved as qiandaodataStr, for
    /// example "1,1,0,0,0,0,0". Its seven slots match the seven parts of the saved string and
    /// GetCoin's cases 0 to 6, so qiandaoHadItems and qiandaoUsableObjs need at least seven
    /// entries.
    /// </summary>
    public int[] qiandaodata = new int[7];
    public Transform qiandaoPanel;
    [HideInInspector]
    public string qiandaodataStr;
    /// <summary>
    /// The last claim date, as "year,month,day", or "-" when nothing has been claimed since the
    /// last reset.
    /// </summary>
    private string qiandaoTimeStr;
    /// <summary>
    /// The next day to claim: one past the highest claimed flag. After the seventh claim it is 7,
    /// which every &lt;= 6 guard skips.
    /// </summary>
    private int qiandaoIndex;
    public GameObject[] qiandaoHadItems;
    public GameObject[] qiandaoCoinItems;
    public GameObject[] qiandaoUsableObjs;
    public Transform qiandaoBg;
    public GameObject qiandaoDoubleBtn;
    private void Awake()
    {
        // QianDaoInit runs in Awake, so qiandaoIndex and the date are set before any button
        // handler can read them.
        QianDaoInit();

        ActiveQianDaoPanel();
    }
    void Start() {

    }

    public void QiandaoBtnClick()
    {
        SoundControl.Instance.PlaySoundUI("umenucl01");
        Debug.Log("屏蔽状态："+ TJCfg.adOpen);
        GameController.Instance.AdObjActive(qiandaoDoubleBtn);
        Debug.Log("签到按钮");
        qiandaoBg.localScale  = Vector3.one;
        qiandaoPanel.gameObject.SetActive(true);
        // Only today's claimable slot is marked usable, and only when a claim is allowed.
        // Otherwise the usable markers are left unchanged.
        if(qiandaoIndex <= 6 && IsCanQianDao() == true)
        {
            for (int i = 0; i < qiandaoUsableObjs.Length; i++)
            {
                if(i == qiandaoIndex)
                {
                    qiandaoUsableObjs[i].gameObject.SetActive(true);
                }
                else
                {
                    qiandaoUsableObjs[i].gameObject.SetActive(false);
                }
            }
            qiandaoUsableObjs[qiandaoIndex].gameObject.SetActive(true);
        }
       
    }

    public void ActiveQianDaoPanel()
    {
    }

    public void GuideActiveQianDao()
    {
        if (IsCanQianDao() == true)
        {
            // The panel opens by itself only when a claim is due and isGuide equals 1.
            if (GameController.Instance.isGuide == 1)
            {
                QiandaoBtnClick();
                var mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
                mainPanel.UpdateQianDaoUnlockTip(true);
            }
        }
    }

    IEnumerator OldActiveQianDaoPanel()
    {
        yield return new WaitForSeconds(1.0f);
    }


    public void QianDaoCloseClick()
    {
        Debug.Log("关闭签到");
        qiandaoPanel.gameObject.SetActive(false);
    }

    public void QianDaoSingleBtnClick()
    {
        // Once SaveQiandaoData has stamped today's date, any further claim on the same day stops
        // here.
        if (!IsCanQianDao())
        {
            TipManager.ins.ShowText("今天已签到");
            Debug.Log("今天已签到");
            return;
        }
        if (qiandaoIndex <= 6)
        {
            // For example, with days 0 and 1 claimed, qiandaoIndex is 2, so GetCoin returns 40 and
            // 40 diamonds are added.
            GameData.Instance.diamondsNum += GetCoin(qiandaoIndex);
            GameController.EventDispatcher.DispatchEvent("event_updatecoin", GameData.Instance.coinNum);
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, qiandaoHadItems[qiandaoIndex].transform.position);
            SoundControl.Instance.PlaySound("GetAward");
            qiandaoUsableObjs[qiandaoIndex].gameObject.SetActive(false);
            qiandaodata[qiandaoIndex] = 1;
            qiandaoHadItems[qiandaoIndex].SetActive(true);
            // The flags are saved before the index moves on. On the next load, qiandaoIndex is
            // rebuilt from these flags, not stored itself.
            SaveQiandaoData();
            qiandaoIndex++;

            var mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
            mainPanel.UpdateQianDaoUnlockTip(false);
            MrAdManager.Event("sign", string.Empty,string.Empty);
            

        }
    }
    public void QianDaoDoubleBtnClick()
    {
        if (!IsCanQianDao())
        {
            TipManager.ins.ShowText("今天已签到");
            Debug.Log("今天已签到");
            return;
        }
        Debug.Log("看广告获取");
        if (qiandaoIndex <= 6)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                // The default label shares the editor block, so every platform except Android and
                // iPhone gets the double reward at once without an ad. iPhone grants nothing.
                default:
                    {
                        Debug.Log("编辑器双倍签到奖励");
                        GameData.Instance.diamondsNum += 2 * GetCoin(qiandaoIndex);
                        GameController.EventDispatcher.DispatchEvent("event_updatecoin", GameData.Instance.coinNum);
                        qiandaoUsableObjs[qiandaoIndex].gameObject.SetActive(false);
                        qiandaodata[qiandaoIndex] = 1;
                        qiandaoHadItems[qiandaoIndex].SetActive(true);
                        SaveQiandaoData();
                        qiandaoIndex++;
                        var mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
                        mainPanel.UpdateQianDaoUnlockTip(false);
                        break;
                    }
                case RuntimePlatform.Android:
                    {
                        // On Android, the reward, flags and save change only when the ShowIncent
                        // callback runs, and it reads qiandaoIndex at that moment. IsCanQianDao is
                        // checked only before the ad is requested.
                        MrAdManager.Instance.ShowIncent(() => {
                            Debug.Log("双倍签到奖励");
                            GameData.Instance.diamondsNum += 2 * GetCoin(qiandaoIndex);
                            GameController.EventDispatcher.DispatchEvent("event_updatecoin", GameData.Instance.coinNum);
                            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, qiandaoHadItems[qiandaoIndex].transform.position);
                            SoundControl.Instance.PlaySound("GetAward");
                            qiandaoUsableObjs[qiandaoIndex].gameObject.SetActive(false);
                            qiandaodata[qiandaoIndex] = 1;
                            qiandaoHadItems[qiandaoIndex].SetActive(true);
                            SaveQiandaoData();
                            qiandaoIndex++;
                            var mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
                            mainPanel.UpdateQianDaoUnlockTip(false);
                            MrAdManager.Event("adsign", string.Empty,string.Empty);

                        });
                        break;
                    }
                case RuntimePlatform.IPhonePlayer:
                    {
                        break;
                    }
            }
        }
    }

    private int tempMinute;
    private int tempSecond;


    private Sequence activeSequence;

    public void QianDaoItemClick(Transform btn)
    {
        if (!IsCanQianDao())
        {
            TipManager.ins.ShowText("今天已签到");
            Debug.Log("今天已签到");
            return;
        }
        // The button's name must be a day number from 1 to 7. For example, "3" gives index 2. A
        // name that is not a number makes int.Parse throw.
        int id = int.Parse(btn.name) - 1;
        if (qiandaodata[id] == 0)
        {
            // A day can be marked only if it is the first day or the day before it is already
            // claimed. This path sets the flag and saves, but it adds no diamonds and leaves
            // qiandaoIndex unchanged.
            if (id > 0)
            {
                if(qiandaodata[id - 1] != 0)
                {
                    qiandaoUsableObjs[id].gameObject.SetActive(false);
                    qiandaodata[id] = 1;
                    qiandaoHadItems[id].SetActive(true);
                    SaveQiandaoData();
                }
            }
            else
            {
                qiandaoUsableObjs[id].gameObject.SetActive(false);
                qiandaodata[id] = 1;
                qiandaoHadItems[id].SetActive(true);
                SaveQiandaoData();
            }
            
        }
    }

    /// <summary>
    /// Returns 20, 30, 40, 50, 60, 60 and 80 for indices 0 to 6, and 0 for any other index.
    /// </summary>
    private int GetCoin(int id)
    {
        switch(id)
        {
            case 0:
                return 20;
            case 1:
                return 30;
            case 2:
                return 40;
            case 3:
                return 50;
            case 4:
                return 60;
            case 5:
                return 60;
            case 6:
                return 80;
            default:
                return 0;
        }
    }

    private bool IsCanQianDao()
    {
        // "-" means no claim has been recorded, so a claim is allowed at once.
        if(qiandaoTimeStr == "-")
        {
            return true;
        }
        // The saved date must have three comma-separated integers, or int.Parse throws. For
        // example, if the saved day is 10 in the current month and year, a claim is allowed on day
        // 11 and refused on day 10.
        var forDateTime = qiandaoTimeStr.Split(',');
        int mYear = int.Parse(forDateTime[0]);
        int mMonth = int.Parse(forDateTime[1]);
        int mDay = int.Parse(forDateTime[2]);
        if (DateTime.Now.Year > mYear)
        {
            return true;
        }
        else if (DateTime.Now.Month > mMonth)
        {
            return true;
        }
        else
        {
            if (DateTime.Now.Day > mDay)
            {
                return true;
            }
        }
        return false;    
    }


    /// <summary>
    /// Joins the flags with commas, so {1,1,0,0,0,0,0} becomes "1,1,0,0,0,0,0". It stamps today's
    /// date and writes both to the "QianDao" and "QianDaoTime" keys, and PlayerPrefs.Save flushes
    /// them to disk at once.
    /// </summary>
    private void SaveQiandaoData()
    {
        qiandaodataStr = string.Empty;
        for (int i = 0; i < qiandaodata.Length; i++)
        {
            if (i != qiandaodata.Length - 1)
            {
                qiandaodataStr += qiandaodata[i].ToString() + ",";
            }
            else
            {
                qiandaodataStr += qiandaodata[i].ToString();
            }
        }
        qiandaoTimeStr = DateTime.Now.Year.ToString() + "," + DateTime.Now.Month.ToString() + "," + DateTime.Now.Day.ToString();
        PlayerPrefs.SetString("QianDao", qiandaodataStr);
        PlayerPrefs.SetString("QianDaoTime", qiandaoTimeStr);
        PlayerPrefs.Save();
    }

    private void QianDaoInit()
    {
        // Only the "QianDao" key decides whether saved data exists, and both keys are then read
        // together.
        if (PlayerPrefs.HasKey("QianDao"))
        {
            qiandaodataStr = PlayerPrefs.GetString("QianDao");
            qiandaoTimeStr = PlayerPrefs.GetString("QianDaoTime");
        }
        else
        {
            qiandaodataStr = "0,0,0,0,0,0,0";
            qiandaoTimeStr = "-";
        }
        // After a fully claimed week, the flags and date are cleared, so a new cycle starts and a
        // claim is allowed straight away.
        if (qiandaodataStr == "1,1,1,1,1,1,1")
        {
            qiandaodataStr = "0,0,0,0,0,0,0";
            qiandaoTimeStr = "-";
        }
        // For example, "1,1,0,0,0,0,0" leaves the last set index at 1, so qiandaoIndex becomes 2.
        // With no flags set, it becomes 0.
        qiandaoIndex = -1;
        string[] qiandaodataArray = qiandaodataStr.Split(',');
        for (int i = 0; i < qiandaodata.Length; i++)
        {
            qiandaodata[i] = int.Parse(qiandaodataArray[i]);
            if (qiandaodata[i] == 0)
            {
                qiandaoHadItems[i].SetActive(false);
            }
            else
            {
                qiandaoIndex = i;
                qiandaoHadItems[i].SetActive(true);
            }
        }
        if(qiandaoIndex == -1)
        {
            qiandaoIndex = 0;
        }
        else
        {
            qiandaoIndex++;
        }

    }
}
