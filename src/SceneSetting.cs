using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The level lists (Resources/sceneSetting.json), which difficulties and modes are open, and the
/// level being played: its difficulty (Level as int) and its index in that difficulty's list.
/// </summary>
public class SceneSetting
{
    private static SceneSetting _instance;
    public static SceneSetting instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = JsonMapper.ToObject<SceneSetting>(Resources.Load<TextAsset>("sceneSetting").text);
            }
            return _instance;
        }
    }

    public List<SceneUnit> easyList;
    public List<SceneUnit> normalList;
    public List<SceneUnit> hardList;
    /// <summary>
    /// The scenes a survival run picks from.
    /// </summary>
    public List<string> randomList;

    private int _curLevel;
    private int _curLevelIdx;

    /// <summary>
    /// Survival mode, opened under Config.CACHE_RANDOWM_OPEN.
    /// </summary>
    public bool randomOpened
    {
        get { return PlayerPrefs.GetInt(Config.CACHE_RANDOWM_OPEN) == 1; }
    }

    /// <summary>
    /// Easy is always open; a harder difficulty opens once its first stage is unlocked, that is once
    /// its Config.LAST_*_LEVEL key is set.
    /// </summary>
    public bool isLevelOpen(Level level)
    {
        switch (level)
        {
            case Level.Easy:
                return true;
            case Level.Normal:
                return PlayerPrefs.HasKey(Config.LAST_NORMAL_LEVEL);
            default:
                return PlayerPrefs.HasKey(Config.LAST_HARD_LEVEL);
        }
    }

    public void setCurLevel(int level, int levelIdx)
    {
        _curLevel = level;
        _curLevelIdx = levelIdx;
    }

    public int getCurLevel()
    {
        return _curLevel;
    }

    public int getCurLevelIdx()
    {
        return _curLevelIdx;
    }

    /// <summary>
    /// A random survival scene other than the one named (null allows any).
    /// </summary>
    public string pickRandowmScene(string except)
    {
        List<string> list = randomList.FindAll(name => name != except);
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The number the named stage shows, counted as SceneTitle counts: easy from 0 (its first stage is
    /// the guide), the others from 1.
    /// </summary>
    public int getMissionNumberByName(string sceneName)
    {
        List<SceneUnit> list = _curLevel == (int)Level.Easy ? easyList : _curLevel == (int)Level.Normal ? normalList : hardList;
        int idx = list.FindIndex(unit => unit.sceneName == sceneName);
        return _curLevel == (int)Level.Easy ? idx : idx + 1;
    }
}
