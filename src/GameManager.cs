using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using PathologicalGames;

/// <summary>
/// Holds what the scene's components register and runs the level: its start, kills, score and
/// combo, supplies, the player being hit and the rewind, the end of the level or of the run.
/// </summary>
public class GameManager
{
    public enum GameStatus
    {
        play,
        stop
    }

    private static GameManager _instance;
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Game speed while a SLOW supply lasts.
    /// </summary>
    public const float SLOW_SCALE = 0.5f;

    public GameSetting setting;
    public AudioController audioController;
    public PrefabSetting prefabSetting;
    public GunSetting gunSetting;
    public MainUI mainUI;
    public ActionSequence actionSequence;

    private SpawnPool _gamePool;
    /// <summary>
    /// Made on first use, and again after a scene load has destroyed it.
    /// </summary>
    public SpawnPool gamePool
    {
        get
        {
            if (_gamePool == null)
            {
                _gamePool = new GameObject("GamePool").AddComponent<SpawnPool>();
            }
            return _gamePool;
        }
    }

    public GameStatus curStatus = GameStatus.play;
    /// <summary>
    /// Continues used in this level (or random run); each costs twice the one before.
    /// </summary>
    public int rewindTime;
    /// <summary>
    /// A full video has bought a continue in this level (or random run).
    /// </summary>
    public bool useVideo;
    /// <summary>
    /// Set before a random run starts: the level start clears the run's score, combo and continues.
    /// A story level always starts clear.
    /// </summary>
    public bool isClearData;
    /// <summary>
    /// The number of the random scene being played; a looping random sequence adds one each round.
    /// </summary>
    public int randomSceneCount = 1;
    /// <summary>
    /// The bullets a BULLET supply has refilled: the equipped gun's totalBullet.
    /// </summary>
    public int bullets;

    public bool isRandom
    {
        get { return actionSequence is RandomActionSequence; }
    }

    private int _score;
    private int _combo;
    private int _maxCombo;
    private float _lastKillTime;
    private int _moneyBefore;
    private float _startTime;
    private float _timeScaleBeforePause = 1;
    private Tweener _slowTween;
    /// <summary>
    /// The soldiers of the current step; null while the step's camera moves.
    /// </summary>
    private Soldier[] _curSoldiers;
    private int _playBackCount;
    private bool _isPlayingBack;

    /// <summary>
    /// Called by the level's ActionSequence once its scene has loaded: takes the bought Slow Time
    /// and Combo Time, shows the title and plays the first step.
    /// </summary>
    public void startLevel()
    {
        setting.slowTime = UpgradesSetting.instance.getValueByEnum(UpgradesData.UpgradeType.slowTime);
        setting.comboBonusTime = (int)UpgradesSetting.instance.getValueByEnum(UpgradesData.UpgradeType.comboTime);
        if (isClearData || !isRandom)
        {
            isClearData = false;
            _score = 0;
            _combo = 0;
            _maxCombo = 0;
            rewindTime = 0;
            useVideo = false;
            _moneyBefore = setting.myCoin;
        }
        _lastKillTime = float.MinValue;
        curStatus = GameStatus.play;
        Time.timeScale = 1;
        _startTime = Time.timeSinceLevelLoad;
        _isPlayingBack = false;
        ThrowStuffManager.instance.clear();
        HeadFactory.instance.init();
        HurtInfoModule.instance.init();
        mainUI.sceneTitle.gameObject.SetActive(true);
        mainUI.sceneTitle.show(getLevelTitle());
        resetStep();
        actionSequence.playStep();
    }

    private string getLevelTitle()
    {
        if (isRandom)
        {
            return common.DataManager.instance.doc["text27"].ToString();
        }
        return common.DataManager.instance.doc[getLevelList()[SceneSetting.instance.getCurLevelIdx()].title].ToString();
    }

    private List<SceneUnit> getLevelList()
    {
        switch (SceneSetting.instance.getCurLevel())
        {
            case (int)Level.Easy:
                return SceneSetting.instance.easyList;
            case (int)Level.Normal:
                return SceneSetting.instance.normalList;
            default:
                return SceneSetting.instance.hardList;
        }
    }

    /// <summary>
    /// A new step records anew.
    /// </summary>
    private void resetStep()
    {
        _curSoldiers = null;
        _playBackCount = 0;
        PlayBackRecordModule.instance.clear();
    }

    public void updateCurSoldierList()
    {
        Transform list = actionSequence._actionList[actionSequence.actionIdx].soldierList;
        _curSoldiers = list == null ? new Soldier[0] : list.GetComponentsInChildren<Soldier>(true);
    }

    /// <summary>
    /// The level goes on to the next step once no soldier of the step is left to beat (hostages
    /// are not beaten); those still there stop and lose their heads.
    /// </summary>
    public void actionContinue()
    {
        if (curStatus == GameStatus.stop || _curSoldiers == null)
        {
            return;
        }
        foreach (Soldier s in _curSoldiers)
        {
            if (s.shown && s.alive && !s.roleData.isHostage)
            {
                return;
            }
        }
        foreach (Soldier s in _curSoldiers)
        {
            if (s.shown && s.alive)
            {
                s.stop();
                s.hideHead();
            }
        }
        resetStep();
        if (!actionSequence.nextStep())
        {
            onLevelComplete();
        }
    }

    public void onNewSoldierFog(Transform soldier)
    {
        if (FightFog.instance != null)
        {
            FightFog.instance.noticeAddFog(soldier);
        }
    }

    /// <summary>
    /// A kill: a kill within comboBonusTime of the last one adds to the combo; the score gets the
    /// soldier's hp plus comboBonus for each kill of the combo before it, and the kill's coins are
    /// one and one more for each comboStage the combo has reached.
    /// </summary>
    public void onSoldierDie(Soldier s)
    {
        if (s.roleData.isHostage)
        {
            return;
        }
        float now = Time.timeSinceLevelLoad;
        _combo = now - _lastKillTime <= setting.comboBonusTime ? _combo + 1 : 1;
        _lastKillTime = now;
        _maxCombo = Mathf.Max(_maxCombo, _combo);
        _score += s.roleData.hp + setting.comboBonus * (_combo - 1);
        s.coin = 1;
        foreach (int stage in setting.comboStage)
        {
            if (_combo >= stage)
            {
                s.coin++;
            }
        }
        setting.onGetCoin(s.coin);
        HurtInfoModule.instance.showDeadCoin(s);
    }

    public void onSoldierDieComplete(Transform soldier)
    {
        if (FightFog.instance != null)
        {
            FightFog.instance.removeFog(soldier);
        }
        actionContinue();
    }

    /// <summary>
    /// The boss's fight is over: the rest of its step stops and goes.
    /// </summary>
    public void onBossDie()
    {
        ThrowStuffManager.instance.stopAll();
        // The step may already have gone on while the boss's death played.
        if (_curSoldiers == null)
        {
            return;
        }
        foreach (Soldier s in _curSoldiers)
        {
            if (s.alive && !s.isBoss)
            {
                s.stop();
                s.hideHead();
                s.alive = false;
                s.gameObject.SetActive(false);
            }
        }
    }

    public void onSupply(SupplyType type, Vector3 pos)
    {
        float val = type == SupplyType.BULLET ? getMaxBullet() : type == SupplyType.SLOW ? setting.slowTime : 1;
        HurtInfoModule.instance.showSupply(type, pos, val, val);
    }

    private int getMaxBullet()
    {
        return gunSetting.getGunById(gunSetting.equipedGunId).totalBullet;
    }

    public void refreshBullet()
    {
        bullets = getMaxBullet();
    }

    /// <summary>
    /// Slows the game for setting.slowTime real seconds (the timer runs on game time, so a pause
    /// holds it).
    /// </summary>
    public void refreshSlowTime()
    {
        if (_slowTween != null)
        {
            _slowTween.Kill();
        }
        Time.timeScale = SLOW_SCALE;
        float t = 0;
        _slowTween = DOTween.To(() => t, x => t = x, 1, setting.slowTime * SLOW_SCALE).OnComplete(() =>
        {
            _slowTween = null;
            Time.timeScale = 1;
        });
    }

    /// <summary>
    /// The player is hit: once per hit the level stops, the soldiers in play and the throws in
    /// flight stop, and the rewind view opens.
    /// </summary>
    public void onAttack(DeadReason reason)
    {
        if (curStatus == GameStatus.stop)
        {
            return;
        }
        curStatus = GameStatus.stop;
        if (_curSoldiers != null)
        {
            foreach (Soldier s in _curSoldiers)
            {
                if (s.shown)
                {
                    s.onPlayerDie();
                }
            }
        }
        ThrowStuffManager.instance.stopAll();
        audioController.play(setting.failAudio);
        mainUI.rewindView.show(rewindTime);
    }

    /// <summary>
    /// Continue: plays back what the step recorded; the step starts again when the last soldier
    /// has played back.
    /// </summary>
    public void onClickBack()
    {
        _isPlayingBack = true;
        audioController.play(setting.backAudio);
        PlayBackRecordModule.instance.playBack();
        if (_playBackCount <= 0)
        {
            restartStep();
        }
    }

    public void increasePlayBackSoldier()
    {
        _playBackCount++;
    }

    public void soldierPlayBackCompleteReport()
    {
        _playBackCount--;
        if (_isPlayingBack && _playBackCount <= 0)
        {
            restartStep();
        }
    }

    private void restartStep()
    {
        _isPlayingBack = false;
        curStatus = GameStatus.play;
        resetStep();
        actionSequence.restartStep();
    }

    /// <summary>
    /// The run ends: a random run shows its results, a story level goes back to the menu.
    /// </summary>
    public void onFail()
    {
        if (isRandom)
        {
            int oldScore = PlayerPrefs.GetInt(Config.CACHE_BEST_RANDOM_SCORE);
            if (_score > oldScore)
            {
                PlayerPrefs.SetInt(Config.CACHE_BEST_RANDOM_SCORE, _score);
            }
            mainUI.randomView.show(_maxCombo, _score, oldScore, _moneyBefore);
        }
        else
        {
            AppLoaderModule.instance.loadScene(Config.SceneName.Openning.ToString());
        }
    }

    /// <summary>
    /// The steps are done: the bests (per scene) are kept, the next stage unlocks (after a list's
    /// last stage, the next difficulty and survival), and SuccessView shows the level.
    /// </summary>
    private void onLevelComplete()
    {
        curStatus = GameStatus.stop;
        float time = Time.timeSinceLevelLoad - _startTime;
        string sceneName = SceneManager.GetActiveScene().name;
        float oldTime = PlayerPrefs.GetFloat(Config.CACHE_BEST_TIME + sceneName);
        int oldCombo = PlayerPrefs.GetInt(Config.CACHE_BEST_COMBO + sceneName);
        int oldScore = PlayerPrefs.GetInt(Config.CACHE_BEST_SCORE + sceneName);
        if (oldTime <= 0 || time < oldTime)
        {
            PlayerPrefs.SetFloat(Config.CACHE_BEST_TIME + sceneName, time);
        }
        if (_maxCombo > oldCombo)
        {
            PlayerPrefs.SetInt(Config.CACHE_BEST_COMBO + sceneName, _maxCombo);
        }
        if (_score > oldScore)
        {
            PlayerPrefs.SetInt(Config.CACHE_BEST_SCORE + sceneName, _score);
        }

        int level = SceneSetting.instance.getCurLevel();
        int nextIdx = SceneSetting.instance.getCurLevelIdx() + 1;
        List<SceneUnit> list = getLevelList();
        string[] keys = { Config.LAST_EASY_LEVEL, Config.LAST_NORMAL_LEVEL, Config.LAST_HARD_LEVEL };
        if (nextIdx > PlayerPrefs.GetInt(keys[level]))
        {
            PlayerPrefs.SetInt(keys[level], nextIdx);
        }
        string nextScene = string.Empty;
        if (nextIdx < list.Count)
        {
            nextScene = list[nextIdx].sceneName;
            SceneSetting.instance.setCurLevel(level, nextIdx);
        }
        else
        {
            if (level + 1 < keys.Length && !PlayerPrefs.HasKey(keys[level + 1]))
            {
                PlayerPrefs.SetInt(keys[level + 1], 0);
            }
            PlayerPrefs.SetInt(Config.CACHE_RANDOWM_OPEN, 1);
        }
        mainUI.successView.show(time, _maxCombo, _score, oldTime, oldCombo, oldScore, _moneyBefore, nextScene);
    }

    /// <summary>
    /// A pause over another (the pause view while the analyse scan holds the level) keeps the speed
    /// from before the first, which resume gives back.
    /// </summary>
    public void pause()
    {
        if (Time.timeScale > 0)
        {
            _timeScaleBeforePause = Time.timeScale;
        }
        Time.timeScale = 0;
    }

    public void resume()
    {
        Time.timeScale = _timeScaleBeforePause;
    }

    /// <summary>
    /// The level waits while AnalyseView scans the soldier (its tweens run on unscaled time).
    /// </summary>
    public void anlayse(Soldier s)
    {
        pause();
        mainUI.analyseView.gameObject.SetActive(true);
        mainUI.analyseView.analyse(s);
    }

    public void hideAnalyse()
    {
        resume();
    }

    /// <summary>
    /// A cutscene holds the level: no hit counts and the step does not go on until it ends.
    /// </summary>
    public void startDrama()
    {
        curStatus = GameStatus.stop;
    }

    public void endDrama()
    {
        curStatus = GameStatus.play;
        mainUI.onDramaEnd();
        actionContinue();
    }
}
