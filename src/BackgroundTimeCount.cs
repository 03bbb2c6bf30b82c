/*
 * Runs three countdowns in seconds: a 24-hour timer that refills the daily rewarded-video count, a
 * gift cooldown and a per-video cooldown. They tick on unscaled time in Update and are saved to
 * PlayerPrefs. On pause Record saves them with the current UTC ticks; on resume and in Awake,
 * countAway subtracts the real time passed since that stamp, so the timers keep running while the
 * app is backgrounded or closed. GameSetting calls onGetGift and onGetVideoCoin when it grants
 * coins.
 */
using UnityEngine;
/// <summary>
/// 计算当app切至后台多长时间
/// </summary>
public class BackgroundTimeCount : MonoBehaviour {
	private float _counter24;		//定时器
    private float _videoCounter;    //等待看视频CD
    private int _videoAvailableTime; //一天看视频的次数
    private float _giftCouter;      //未收礼品CD计时器
    private bool _giftAvailable = true;
    private static BackgroundTimeCount _instance;
    public static BackgroundTimeCount instance {
        get { return _instance; }
    }
    public float counter24 {
        get {
            return _counter24;
        }
    }

    public float videoCounter {
        get { return _videoCounter; }
    }
    public int videoAvailableTime {
        get {
            return _videoAvailableTime;
        }
        set {
            _videoAvailableTime = value;
            // Saved at once so the remaining count survives a crash.
            PlayerPrefs.SetInt(Config.CACHE_VIDEO_TIME, value);
        }
    }

    public bool giftAvailable {
        get {
            return _giftAvailable;
        }
        set {
            _giftAvailable = value;
            // Stored inverted: 0 means available, so a missing key reads as an available gift.
            PlayerPrefs.SetInt(Config.CACHE_NONE_GIFT, _giftAvailable ? 0 : 1);
        }
    }
    public float giftCouter {
        get {
            return _giftCouter;
        }
    }
    public void Awake() {
        // A second instance throws instead of replacing the first.
        if(_instance != null) {
            throw new System.Exception("backgroundTimeCount is a singleton");
        }
        _instance = this;
        _videoAvailableTime = PlayerPrefs.GetInt(Config.CACHE_VIDEO_TIME);
        // Missing keys read as 0, so on a first run _counter24 is 0 and the first Update refills
        // the video count.
        _counter24 = PlayerPrefs.GetFloat(Config.CACHE_24COUNTER);
        _giftCouter = PlayerPrefs.GetFloat(Config.CACHE_GIFT_COUNTER);
        _videoCounter = PlayerPrefs.GetFloat(Config.CACHE_VIDEO_COUNTER);
        _giftAvailable = PlayerPrefs.GetInt(Config.CACHE_NONE_GIFT) == 0 ? true : false;
        countAway();
    }

    /// <summary>
    /// 切至后台时记录，回到前台时减去在后台的时间
    /// </summary>
    public void OnApplicationPause(bool pause) {
        if(pause) Record();
        else countAway();
    }

    /// <summary>
    /// 从上次记录到现在的真实时间，从各个定时器中减去
    /// </summary>
    private void countAway() {
        string last = PlayerPrefs.GetString(Config.CACHE_LAST_TIME);
        if(last == string.Empty) {
            return;
        }
        // The stamp is a UTC tick count. If 3600 s passed, each counter drops by 3600 and may go
        // below zero, which Update then handles.
        float away = (float)(System.DateTime.UtcNow - new System.DateTime(long.Parse(last))).TotalSeconds;
        _counter24 -= away;
        _giftCouter -= away;
        _videoCounter -= away;
        // Re-stamps the time so the next resume does not subtract the same interval again.
        Record();
    }
    
    public void Update() {
        //24小时的定时器
        _counter24 -= Time.unscaledDeltaTime;
        // Resets to day (86400 s) and refills the count from settings. The count is refilled once,
        // however many days passed, because any overshoot below zero is discarded.
        if(_counter24 <= 0) {
            _counter24 = day;
            videoAvailableTime = GameManager.instance.setting.videoCoinEachDay;
        }

        //礼品定时器检测
        if(!_giftAvailable) {
            // The gift cooldown only runs while the gift has been claimed.
            _giftCouter -= Time.unscaledDeltaTime;
            if(giftCouter <= 0) {
                giftAvailable = true;
            }
        }

        //每次看视频的cd
        if(_videoCounter > 0) {
            _videoCounter -= Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// 接受到了礼物
    /// </summary>
    public void onGetGift() {
        giftAvailable = false;
        // Starts a full-day cooldown before the next gift.
        _giftCouter = day;
        PlayerPrefs.SetFloat(Config.CACHE_GIFT_COUNTER, _giftCouter);

    }

    /// <summary>
    /// 接收视频金币，如果有领取次数则返回true
    /// </summary>
    /// <returns></returns>
    public bool onGetVideoCoin() {
        // Only the remaining daily count is checked here, not _videoCounter.
        if(_videoAvailableTime <= 0) {
            return false;
        }
        videoAvailableTime = _videoAvailableTime - 1;
        _videoCounter = GameManager.instance.setting.videoCoinCD;
        PlayerPrefs.SetFloat(Config.CACHE_VIDEO_COUNTER, _videoCounter);
        return true;
    }
    public void OnDestroy() {
        // Saves the same values and stamp as Record so countAway can measure the time the app
        // stays closed.
        PlayerPrefs.SetInt(Config.CACHE_VIDEO_TIME, _videoAvailableTime);
        PlayerPrefs.SetFloat(Config.CACHE_VIDEO_COUNTER, _videoCounter);
        PlayerPrefs.SetFloat(Config.CACHE_24COUNTER, _counter24);
        PlayerPrefs.SetFloat(Config.CACHE_GIFT_COUNTER, _giftCouter);
        PlayerPrefs.SetString(Config.CACHE_LAST_TIME, System.DateTime.UtcNow.Ticks.ToString());
    }

    public void Record() {
        PlayerPrefs.SetInt(Config.CACHE_VIDEO_TIME, _videoAvailableTime);
        PlayerPrefs.SetFloat(Config.CACHE_VIDEO_COUNTER, _videoCounter);
        PlayerPrefs.SetFloat(Config.CACHE_24COUNTER, _counter24);
        PlayerPrefs.SetFloat(Config.CACHE_GIFT_COUNTER, _giftCouter);
        PlayerPrefs.SetString(Config.CACHE_LAST_TIME, System.DateTime.UtcNow.Ticks.ToString());
    }

    /// <summary>
    /// One day in seconds: 1 * 24 * 3600 = 86400.
    /// </summary>
    public static float day = 1 * 24 * 3600;
}
