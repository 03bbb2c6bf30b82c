/*
 * Holds inspector-set gameplay values and audio clips and owns the player's coin balance, saved
 * under CACHE_MY_COIN. The first instance registers as GameManager.instance.setting, picks the
 * Android product list, hooks the IAP price and purchase callbacks and requests every price. Coins
 * arrive through purchases (deal), rewarded videos and daily gifts gated by BackgroundTimeCount,
 * or onGetCoin. They leave through coinConsume or buyRewind. Every change is saved, and every path
 * except buyRewind raises onCoinChange. Prices are cached as strings keyed by product id.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using System;
using common;

public class GameSetting : MonoBehaviour {
    /// <summary>
    /// 子弹数量
    /// </summary>
	public int[] bulletsCount;
    /// <summary>
    /// 连击奖励
    /// </summary>
	public int comboBonus;
    /// <summary>
    /// 连击奖励时间
    /// </summary>
	public int comboBonusTime;
	public int[] comboStage;
    /// <summary>
    /// 等待的时间
    /// </summary>
	public float loadingTime = 1.5f;

	public float unbreakableTime;
	public float slowTime = 10;

    /// <summary>
    /// 倒计时等待时从10开始倒数
    /// </summary>
	public int rewindCountDown = 10;
	public AudioClip countDownAudio;
	public AudioClip loadAudio;
	public AudioClip shootAudio;
	public AudioClip backAudio;
	public AudioClip changeAudio;
	public AudioClip countAudio;
	public AudioClip failAudio;
	public AudioClip btnAudio;
    public AudioClip coinAudio;
    public AudioClip breakAudio;
	public AudioClip winAudio;
	public AudioClip throwCoinAudio;
    public AudioClip typeAudio;
	public AudioClip[] manCryAudios;
    public string[]  IPAProductIds;
    public string[] IPAProductIdsAndroid;
    public string[] IPAProductIdsIOS;
    public int[] IPACoins;
    public int videoCoin;
    public int videoCoinEachDay = 3;
    public int videoCoinCD = 300;
    public int giftCoin = 200;
    public int rewindConsume;
    /// <summary>
    /// Parallel to IPAProductIds and IPACoins: deal's matched index picks the amount logged with
    /// the purchase.
    /// </summary>
    private int[] coinRmb = new int[] { 6, 12, 30, 60};
    /// <summary>
    /// 金币改变时触发
    /// </summary>
    public Action<int> onCoinChange;
    /// <summary>
    /// Price strings from price queries, keyed by product id.
    /// </summary>
    private Dictionary<string, string> IPAPriceStr;
    private int _myCoin;
    public int myCoin {
        get { return _myCoin; }
    }
    /// <summary>
    /// Index of the next clip returned by getManCryAudio.
    /// </summary>
    private int count = 0;
	public void Awake() {
        // Later instances skip setup, so their myCoin stays 0 and the price cache stays null.
        if(GameManager.instance.setting == null) {
            GameManager.instance.setting = this;
            // Replaces the inspector list with the Android ids; the iOS list is not read here.
            IPAProductIds = IPAProductIdsAndroid;
            CalvoRoIAP.InitQueryFinishCallback(queryPrice);
            CalvoRoIAP.InitTransactionFinishCallback(deal);
            IPAPriceStr = new Dictionary<string, string>();
            for (int i = 0; i < IPAProductIds.Length; i++)
            {
                CalvoRoIAP.QueryPrice(IPAProductIds[i]);
            }
            //缓存我的金币
            _myCoin = PlayerPrefs.GetInt(Config.CACHE_MY_COIN);
        }
	}

    //-----------------------------ip相关-----------------------------
    public void queryPrice(string json) {
        var res = SimpleJson.SimpleJson.DeserializeObject<ProductInfo>(json);
        // The first answer for a product is kept; later duplicates are ignored.
        if(!IPAPriceStr.ContainsKey(res.ItemID)) {
            IPAPriceStr.Add(res.ItemID, res.PriceString);
        }
    }

    public void deal(string productId) {
        // Stays -1 for an unknown product id, and the purchase is then ignored.
        int i = -1;
        for (int j = 0; j < IPAProductIds.Length; j++ ) {
            if (IPAProductIds[j] == productId)
            {
                i = j;
                break;
            }
        }
        if (i < 0) {
            return;
        }
        // For a purchase matched at index 2, IPACoins[2] coins are added and coinRmb[2] = 30 is
        // logged.
        _myCoin += IPACoins[i];
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        GameManager.instance.audioController.play(coinAudio);
        if (ProBoxModule.instance != null)
        {
            string text = TextUtil.toRichText(DataManager.instance.doc["text43"].ToString(), IPACoins[i].ToString());
            ProBoxModule.instance.show(text);
        }
        Obberel.AppLogger.onBuy("taptap", productId, 1, coinRmb[i], "@last");
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        if (onCoinChange != null)
        {
            onCoinChange(_myCoin);
        }

        
    }

    public void onVideoComplete()
    {
        // Coins are granted only if a daily view remained; that call also decrements the count and
        // starts the cooldown.
        if (BackgroundTimeCount.instance.onGetVideoCoin())
        {
            _myCoin += videoCoin;
            PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
            GameManager.instance.audioController.play(coinAudio);
            if (ProBoxModule.instance != null)
            {
                string text = TextUtil.toRichText(DataManager.instance.doc["text43"].ToString(), videoCoin.ToString());
                ProBoxModule.instance.show(text);
            }
            if (onCoinChange != null)
            {
                onCoinChange(_myCoin);
            }
        }
    }

    public bool onGift() {
        // Claiming starts the gift's one-day cooldown through onGetGift.
        if (!BackgroundTimeCount.instance.giftAvailable)
        {
            return false;
        }
        _myCoin += giftCoin;
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        BackgroundTimeCount.instance.onGetGift();
        GameManager.instance.audioController.play(coinAudio);
        if (onCoinChange != null)
        {
            onCoinChange(_myCoin);
        }
        return true;
    }

    public string getPrice(int idx) {
        string productId = IPAProductIds[idx];
        string price;
        // On a cache miss the price is requested again and an empty string is returned; a later
        // call sees it once queryPrice caches it.
        if(IPAPriceStr.TryGetValue(productId, out price)) {
            return price;
        }
        CalvoRoIAP.QueryPrice(productId);
        return string.Empty;
    }

    public string getPrice(string productId) {
        string price;
        if (IPAPriceStr.TryGetValue(productId, out price))
        {
            return price;
        }
        CalvoRoIAP.QueryPrice(productId);
        return string.Empty;
    }

    public int buyRewind() {
        // The cost doubles with each rewind: with rewindConsume 50 and rewindTime 2, 50 * 4 = 200
        // coins. This path does not raise onCoinChange.
        _myCoin -= rewindConsume * (int)Mathf.Pow(2, GameManager.instance.rewindTime);
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        return _myCoin;
    }

    public int coinConsume(int coin) {
        // The balance is not checked before subtracting.
        _myCoin -= coin;
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        // Record also saves the timers and a fresh time stamp.
        BackgroundTimeCount.instance.Record();
        if(onCoinChange != null) {
            onCoinChange(_myCoin);
        }
        return _myCoin;
    }

    public int onGetCoin(int coin) {
        _myCoin += coin;
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, _myCoin);
        BackgroundTimeCount.instance.Record();
        if(onCoinChange != null) {
            onCoinChange(_myCoin);
        }
        return _myCoin;
    }

    public AudioClip getManCryAudio()
    {
        // Cycles through the clips in order: with three clips it returns 0, 1, 2, 0, and so on.
        var ret = manCryAudios[count];
        count++;
        if (count >= manCryAudios.Length)
        {
            count = 0;
        }
        return ret;
    }
}
