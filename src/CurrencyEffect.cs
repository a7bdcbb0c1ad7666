/*
 * Flies a capped number of currency icons from a start position to a target, then refreshes a coin
 * or diamond balance label. The static PlayEffect picks the coin or diamond instance held by the
 * main panel and forwards the call to _PlayEffect. _PlayEffect spawns the icons with staggered,
 * delayed tweens and syncs the label when the last icon arrives, or at once when no icons are
 * spawned. The currencyType field, set by _PlayEffect, decides which balance SyncCoin reads, and
 * NumToString formats that balance with k, m, b or t suffixes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyEffect : MonoBehaviour {
    public Text coinText;
    public GameObject coinPrefab;
    public CurrencyType currencyType;
    public Transform targetPos;
    public Transform EffectRoot;

    public enum CurrencyType
    {
        coin,
        diamond
    }

    /// <summary>
    /// Static entry point that picks the main panel's coinCurrencyEffect or diamondCurrencyEffect
    /// by type, so callers need no reference to an instance.
    /// </summary>
    public static void PlayEffect(CurrencyType _currencyType, int _coinCount, Vector3 startPos, float delayTime = 0f)
    {
        if (_currencyType == CurrencyType.coin)
        {
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).coinCurrencyEffect._PlayEffect(_currencyType, _coinCount, startPos, delayTime);
        }
        else if (_currencyType == CurrencyType.diamond)
        {
            ((MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel)).diamondCurrencyEffect._PlayEffect(_currencyType, _coinCount, startPos, delayTime);
        }
    }

    /// <summary>
    /// Reads the stored balance from GameData instead of adding the animated amount, so the label
    /// always ends on the stored total.
    /// </summary>
    private void SyncCoin()
    {
        if (currencyType == CurrencyType.coin)
        {
            coinText.text = NumToString(GameData.Instance.coinNum);
        }
        else if (currencyType == CurrencyType.diamond)
        {
            coinText.text = NumToString(GameData.Instance.diamondsNum);
        }
    }

    public void _PlayEffect(CurrencyType _currencyType, int _coinCount, Vector3 startPos, float delayTime)
    {
        // Stored before spawning so that SyncCoin, called later from tween callbacks, reads the
        // matching balance.
        currencyType = _currencyType;
        var count = 0;
        if (_currencyType == CurrencyType.coin)
        {
            // Coins get one icon per three coins, rounded down, so 2 coins spawn no icons.
            count = (int)(_coinCount / 3f);
        }
        else
        {
            // Diamonds get one icon each, so 4 diamonds spawn 4 icons.
            count = _coinCount;
        }
        // At most ten icons are spawned: 60 coins give 20, which becomes 10.
        if (count > 10)
        {
            count = 10;
        }
        // With no icons to wait for, the balance is shown at once.
        if (count == 0)
        {
            SyncCoin();
        }
        // Shared by every arrival callback from this call, and each callback increments it once.
        int tempCount = 0;
        // The move tween for icon i is delayed by 0.1*i plus delayTime; with delayTime 0, icon i=2
        // leaves at 0.2 s and arrives 0.3 s later.
        for (int i = 0; i < count; i++)
        {
            var coin = Instantiate(coinPrefab);
            coin.gameObject.SetActive(true);
            coin.transform.SetParent(EffectRoot, false);
            // Set after parenting with worldPositionStays false, so the world-space start position
            // is applied under the new parent.
            coin.transform.position = startPos;
            (coin.GetComponent<RectTransform>()).DOMove(targetPos.position, 0.3f).OnComplete(delegate ()
            {
                // On arrival, each icon shrinks to half scale over a random 0.4 to 0.8 s and is
                // destroyed when that finishes.
                float temp = Random.Range(0.4f, 0.8f);
                coin.transform.DOScale(0.5f, temp).OnComplete(() =>
                {
                    Destroy(coin);
                });
                // Counted in arrival callbacks; the last one shows the balance.
                tempCount++;
                if (tempCount == count)
                {
                    SyncCoin();
                }
            }).SetDelay(0.1f * i + delayTime);
        }

    }

    void Start()
    {

    }


    void Update()
    {

    }

    /// <summary>
    /// Divides by the largest power of a thousand that is not above num and prints two decimals
    /// with its suffix; for example, 1,234,567 becomes 1.234567 and shows as 1.23m. Values below
    /// 1000 print with no decimals.
    /// </summary>
    private string NumToString(decimal num)
    {

        string coinText = string.Empty;
        if (num < 1000)
        {
            coinText = num.ToString("f0");
        }
        else if (num < 1000 * 1000)
        {
            var temp = num / 1000;
            coinText = temp.ToString("f2") + "k";
        }
        else if (num < 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000;
            coinText = temp.ToString("f2") + "m";
        }
        else if (num < (decimal)1000 * 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000 / 1000;
            coinText = temp.ToString("f2") + "b";
        }
        else if (num < (decimal)1000 * 1000 * 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000 / 1000 / 1000;
            coinText = temp.ToString("f2") + "t";
        }
        else
        {
            // Any value of a thousand trillion or more shows as the fixed text 999.00t.
            var temp = 999;
            coinText = temp.ToString("f2") + "t";
        }

        return coinText;
    }

    /// <summary>
    /// Same thresholds and suffixes as the decimal overload, for double input.
    /// </summary>
    private string NumToString(double num)
    {
        string coinText = string.Empty;
        if (num < 1000)
        {
            coinText = num.ToString("f0");
        }
        else if (num < 1000 * 1000)
        {
            var temp = num / 1000;
            coinText = temp.ToString("f2") + "k";
        }
        else if (num < 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000;
            coinText = temp.ToString("f2") + "m";
        }
        else if (num < (double)1000 * 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000 / 1000;
            coinText = temp.ToString("f2") + "b";
        }
        else if (num < (double)1000 * 1000 * 1000 * 1000 * 1000)
        {
            var temp = num / 1000 / 1000 / 1000 / 1000;
            coinText = temp.ToString("f2") + "t";
        }
        else
        {
            var temp = 999;
            coinText = temp.ToString("f2") + "t";
        }

        return coinText;
    }

}
