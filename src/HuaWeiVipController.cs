/*
 * Tracks which timed purchases the player holds and pays out their daily diamond rewards, with
 * PlayerPrefs as the only store. Awake publishes the instance in ins. Unless IsOpenVIP is off,
 * Awake then turns stored purchase times and flags into the public bool fields, and calls
 * VipChangeAdsState if any timed purchase is active. Start, which Unity runs after every Awake,
 * relies on those fields: FreeDiamonds sums the rewards not yet claimed today and marks them
 * claimed, and Start credits the total. FreeReward reads the same fields for the daily draw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HuaWeiVipController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake before the IsOpenVIP check, so it is assigned even when VIP handling is off.
    /// </summary>
    public static HuaWeiVipController ins;

    public bool NewPackage = false;
    public bool SuperPackage = false;
    public bool DoubleAdditionForever = false;
    public bool IsFirstBuy;
    public bool FuHuoPackage;
    public bool IsOnVacationPackage = false;

    public bool IsDayCardUser = false;
    public bool IsWeekCardUser = false;
    public bool IsMonthCardUser = false;

    public DateTime buyNewPackageTime = DateTime.MinValue;
    private int vip_day;

    /// <summary>
    /// Keeps its serialized value except on the huawei and oppo channels, where Awake forces it to
    /// false before anything reads it.
    /// </summary>
    public bool IsOpenVIP;

    void Awake()
    {
        ins = this;
        if (TJApp.channel.Equals("huawei")|| TJApp.channel.Equals("oppo"))
        {
            IsOpenVIP = false;
        }

        if (!IsOpenVIP)
        {
            return;
        }

        if (TJApp.channel.Equals("huawei"))
        {
            // A stored day count picks which card's start key gets a copy of BuyVipTime. The count
            // is then reset to 0, so the copy happens only once. The flags set in this branch are
            // replaced by the Check calls below, which read the copied times.
            vip_day = PlayerPrefs.GetInt("Buy_Vip_Days", 0);
            if (vip_day > 7)
            {
                IsDayCardUser = true;
                PlayerPrefs.SetString("BuyMonthCardTime", PlayerPrefs.GetString("BuyVipTime"));
                PlayerPrefs.SetInt("Buy_Vip_Days", 0);
            }
            else if (vip_day > 1)
            {
                IsWeekCardUser = true;
                PlayerPrefs.SetString("BuyWeekCardTime", PlayerPrefs.GetString("BuyVipTime"));
                PlayerPrefs.SetInt("Buy_Vip_Days", 0);
            }
            else if (vip_day == 1)
            {
                IsMonthCardUser = true;
                PlayerPrefs.SetString("BuyDayCardTime", PlayerPrefs.GetString("BuyVipTime"));
                PlayerPrefs.SetInt("Buy_Vip_Days", 0);
            }
        }


        // A missing key defaults to DateTime.MinValue's string. That parses back to a time so old
        // that every window check yields false.
        buyNewPackageTime = Convert.ToDateTime(PlayerPrefs.GetString("BuyNewPackageTime", DateTime.MinValue.ToString()));
        // These overwrite any flag set above, deciding from the stored times alone.
        IsDayCardUser = CheckIsDayCardUser();
        IsWeekCardUser = CheckIsWeekCardUser();
        IsMonthCardUser = CheckIsMonthCardUser();
        CheckSuperPackage();
        CheckNewPackage();
        CheckFuHuoPackageLevelTime();
        CheckHaveOnVacationPackage();
        CheckFirstBuyPackage();
        DoubleAdditionForever = PlayerPrefs.GetInt("DoubleAdditionForever", 0) == 1 ? true : false;
        if (IsDayCardUser || IsWeekCardUser || IsMonthCardUser || FuHuoPackage || IsOnVacationPackage || IsFirstBuy)
        {
            VipChangeAdsState();
        }

    }

    /// <summary>
    /// True while fewer than 86400 seconds have passed since BuyDayCardTime. A stored time in the
    /// future also counts as active, because the elapsed span goes negative.
    /// </summary>
    private bool CheckIsDayCardUser()
    {
        double intervalSeconds = 24 * 60 * 60;
        TimeSpan timeSpan = DateTime.Now - (Convert.ToDateTime(PlayerPrefs.GetString("BuyDayCardTime", DateTime.MinValue.ToString())));
        return (intervalSeconds - timeSpan.TotalSeconds > 0);
    }

    /// <summary>
    /// Same test with a 604800-second window. For a purchase 3 days ago, 259200 seconds have
    /// elapsed, 604800 - 259200 &gt; 0, so the result is true.
    /// </summary>
    private bool CheckIsWeekCardUser()
    {
        double intervalSeconds = 7 * 24 * 60 * 60;
        TimeSpan timeSpan = DateTime.Now - (Convert.ToDateTime(PlayerPrefs.GetString("BuyWeekCardTime", DateTime.MinValue.ToString())));
        return (intervalSeconds - timeSpan.TotalSeconds > 0);
    }

    /// <summary>
    /// Same test with a 30-day window of 2592000 seconds.
    /// </summary>
    private bool CheckIsMonthCardUser()
    {
        double intervalSeconds = 30 * 24 * 60 * 60;
        TimeSpan timeSpan = DateTime.Now - (Convert.ToDateTime(PlayerPrefs.GetString("BuyMonthCardTime", DateTime.MinValue.ToString())));
        return (intervalSeconds - timeSpan.TotalSeconds > 0);
    }

    private void CheckFuHuoPackageLevelTime()
    {
        double intervalSeconds = 7 * 24 * 60 * 60;
        TimeSpan timeSpan = DateTime.Now - (Convert.ToDateTime(PlayerPrefs.GetString("FuHuoPackageBuyTime", DateTime.MinValue.ToString())));
        FuHuoPackage = (intervalSeconds - timeSpan.TotalSeconds > 0);
    }

    private void CheckHaveOnVacationPackage()
    {
        IsOnVacationPackage = PlayerPrefs.GetInt("IsHaveOnVacationPackage", 0) == 1 ? true : false;
    }

    private void CheckFirstBuyPackage()
    {
        double intervalSeconds = 7 * 24 * 60 * 60;
        TimeSpan timeSpan = DateTime.Now - (Convert.ToDateTime(PlayerPrefs.GetString("FirstBuyPackageBuyTime", DateTime.MinValue.ToString())));
        IsFirstBuy = (intervalSeconds - timeSpan.TotalSeconds > 0);
    }

    void Start()
    {
        if (!IsOpenVIP)
        {
            return;
        }
        // FreeDiamonds marks each reward claimed as it counts it, so a second call on the same day
        // returns 0 and nothing is shown.
        int diamonds = FreeDiamonds();
        if (diamonds != 0)
        {
            CurrencyEffect.PlayEffect(CurrencyEffect.CurrencyType.diamond, 100, Vector3.zero, 0f);
            GameData.Instance.diamondsNum += (decimal)diamonds;
            TipManager.ins.ShowText("今日会员奖励" + diamonds + "钻石已到账");
        }
    }

    private void CheckNewPackage()
    {
        // Reads buyNewPackageTime, which Awake loads first, so this must run after that load.
        NewPackage = ((7 * 24 * 3600) - (DateTime.Now - buyNewPackageTime).TotalSeconds) > 0 ? true : false;
    }

    private void CheckSuperPackage()
    {
        SuperPackage = PlayerPrefs.GetInt("IsHaveSuperPackage", 0) == 1 ? true : false;
    }

    public void VipChangeAdsState()
    {
        TJAds.freeAd = false;
    }

    //每天免费抽奖
    public bool FreeReward()
    {
        // Only reads FreeChouJiang; nothing in this class writes it. The result stays true for the
        // whole day until that key holds today's date string.
        if (NewPackage || IsDayCardUser || IsWeekCardUser || IsMonthCardUser)
        {
            return DateTime.Now.Date.ToString() != PlayerPrefs.GetString("FreeChouJiang", DateTime.MinValue.Date.ToString());
        }
        return false;
    }

    /// <summary>
    /// Each active source adds its amount at most once per calendar day. It compares today's date
    /// string with the last stored claim date and then stores today's. Sources stack: a month card
    /// plus a super package on an unclaimed day gives 40 + 50 = 90. The date strings use the
    /// current culture's format, so changing that format makes the next comparison differ and pays
    /// again.
    /// </summary>
    public int FreeDiamonds()
    {
        int diamonds = 0;
        if (IsMonthCardUser)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("MonthCardUserGetDiamondsRewardTimes", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 40;
                PlayerPrefs.SetString("MonthCardUserGetDiamondsRewardTimes", DateTime.Now.Date.ToString());
            }
        }

        if (IsWeekCardUser)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("WeekCardUserGetDiamondsRewardTimes", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 35;
                PlayerPrefs.SetString("WeekCardUserGetDiamondsRewardTimes", DateTime.Now.Date.ToString());
            }
        }

        if (IsDayCardUser)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("DayCardUserGetDiamondsRewardTimes", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 30;
                PlayerPrefs.SetString("DayCardUserGetDiamondsRewardTimes", DateTime.Now.Date.ToString());
            }
        }

        if (NewPackage)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("NewPackageGetDiamonds", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 30;
                PlayerPrefs.SetString("NewPackageGetDiamonds", DateTime.Now.Date.ToString());
            }
        }

        if (SuperPackage)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("SuperPackageGetDiamonds", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 50;
                PlayerPrefs.SetString("SuperPackageGetDiamonds", DateTime.Now.Date.ToString());
            }
        }

        if (IsFirstBuy)
        {
            if (DateTime.Now.Date.ToString() !=
                PlayerPrefs.GetString("FirstBuyPackageGetDiamonds", DateTime.MinValue.Date.ToString()))
            {
                diamonds += 50;
                PlayerPrefs.SetString("FirstBuyPackageGetDiamonds", DateTime.Now.Date.ToString());
            }
        }


        return diamonds;
    }
}
