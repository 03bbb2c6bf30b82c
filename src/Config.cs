/*
 * Shared constants: scene names, object tags, gun type ids, and PlayerPrefs keys for settings,
 * progress, timers and coins. AudioController reads the sound keys, while BackgroundTimeCount and
 * GameSetting use the timer and coin keys. It also holds remote document paths, a mirroring scale
 * and leaderboard ids. Several keys are static fields rather than const, so code can change them
 * at runtime.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 配置文件
/// </summary>
public class Config
{
    public enum SceneName {
        Openning,
        OldShop,
        CheKu,
        Guide
    }
    /// <summary>
    /// 敌人的tag
    /// </summary>
    public const string TAG_ENEMY = "Enemy";
    /// <summary>
    /// throwstuff tag
    /// </summary>
    public const string TAG_THROWN = "ThrowStuff";
    /// <summary>
    /// 道具的tag
    /// </summary>
    public const string TAG_ITEM = "Item";
    /// <summary>
    /// 机器人的tag
    /// </summary>
    public const string TAG_ROBOT = "Robot";

    /// <summary>
    /// Tag for soldier body parts.
    /// </summary>
    public const string TAG_PART = "SoldierPart";
    /// <summary>
    /// 普通枪
    /// </summary>
    public const int GUN_NORMAL = 0;
    /// <summary>
    /// 机关枪
    /// </summary>
    public const int GUN_MACHINE = 1;
    /// <summary>
    /// ak
    /// </summary>
    public const int GUN_AK = 2;
    /// <summary>
    /// PlayerPrefs key for the selected weapon.
    /// </summary>
    public const string CACHE_WEAPON = "cacheWeapon";
    /// <summary>
    /// 引导
    /// </summary>
    public const string CACHE_GUIDE_EQUIP = "guideEquip";
    /// <summary>
    /// Keys for guide steps on changing guns, loading bullets and supplies.
    /// </summary>
    public const string CACHE_GUIDE_CHANGE_GUN = "guideChangeGun";
    public const string CACHE_GUIDE_LOAD = "guideLoadBullet";
    public const string CACHE_GUIDE_SUPPLY = "guideSupply";
    /// <summary>
    /// Keys for best time, combo and score records.
    /// </summary>
    public const string CACHE_BEST_TIME = "bestTime";
    public const string CACHE_BEST_COMBO = "bestCombo";
    public const string CACHE_BEST_SCORE = "bestScore";
    //随机关卡的最好成绩
    public const string CACHE_BEST_RANDOM_SCORE = "bestRandomScore";
    /// <summary>
    /// Keys for the last level reached on each difficulty.
    /// </summary>
    public const string LAST_EASY_LEVEL = "lastEasyLevel";
    public const string LAST_NORMAL_LEVEL = "lastNormalLevel";
    public const string LAST_HARD_LEVEL = "lastHardLevel";

	/// <summary>
	/// AudioController stores 0 for sound on and 1 for muted under these keys.
	/// </summary>
	public const string CACHE_MUSIC_ON = "musicOn";
	public const string CACHE_EFFECT_ON = "effectOn";

    public static string CACHE_VIDEO_TIME = "VideoAvailableTime";
    public const string CACHE_ISFIRST = "isFirst";
    public static string CACHE_24COUNTER = "Counter24";
    public static string CACHE_VIDEO_COUNTER = "VideoCounter";
    public static string CACHE_GIFT_COUNTER = "giftCounter";
    /// <summary>
    /// Holds 0 while the gift is available and 1 after it is claimed.
    /// </summary>
    public static string CACHE_NONE_GIFT = "noneGift";
    /// <summary>
    /// Stores UtcNow ticks as a string, parsed back with long.Parse.
    /// </summary>
    public static string CACHE_LAST_TIME = "lastTime";
    public static string CACHE_MY_COIN = "myCoin";
    public const string CACHE_RANDOWM_OPEN = "randomOpen"; 
    /// <summary>
    /// Weapon data as a LitJson document; null until something assigns it.
    /// </summary>
    public static JsonData weaponDoc;
    public static string LANGUAGE_PATH = "LocalizeLanguage";
    public static string PATH_DOC = "https://cdn.example/soldier/doc_test/"; //doc路径
    /// <summary>
    /// An x scale of -1 mirrors an object horizontally.
    /// </summary>
    public static Vector3 TOWARDS_RIGHT_SCALE = new Vector3(-1, 1, 1);

    public static string SUPPORT_ADDRESS = "http://support.example/fanssupport/";

    /// <summary>
    /// game center 相关
    /// </summary>
    public static string GC_LEVEL_SCORE_AMOUNT = "LevelScoreAmount";
    public static string GC_RANDOM_SCORE_AMOUNT = "RandomScoreAmount";
}
