/*
 * Walks the opening menu the way a player would, by tapping its buttons through Pointer, and
 * checks its texts, fades and locks, and which scene each path loads. Open registers every scene,
 * loads the opening scene and runs its intro; Loaded then steps frames until the chosen scene is
 * active and its title shows. How far the player has come is set in PlayerPrefs before Open,
 * because the menu reads those keys when it opens. Many taps wait 1.1 s first, as the menu ignores
 * taps during its panels' one-second wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string Doc(int n) => common.DataManager.instance.doc["text" + n].ToString();
    static OpenningView menu;

    // The program's start: every scene registered, the opening scene loaded, its intro run.
    static OpenningView Open(float intro = 2.5f)
    {
        Scenes.Register();
        // The opening scene's factory stores the built view in menu, which is how Open gets it
        // back.
        EngineHost.RegisterScene(Config.SceneName.Openning.ToString(), () => menu = Scenes.Openning());
        SceneManager.LoadSceneAsync(Config.SceneName.Openning.ToString());
        Run(intro);
        return menu;
    }

    /// <summary>
    /// A scene counts as started only once it is active and its main UI shows the scene title.
    /// </summary>
    static bool Started(string scene) => SceneManager.GetActiveScene().name == scene && GameManager.instance.mainUI != null
        && GameManager.instance.mainUI.sceneTitle.gameObject.activeSelf;

    // Frames until the scene is active and its level has started.
    static ActionSequence Loaded(string scene)
    {
        // Up to 600 frames; if the scene has not started by then, the assertion fails.
        for (int i = 0; i < 600 && !Started(scene); i++) EngineHost.Step();
        Assert.True(Started(scene));
        return GameManager.instance.actionSequence;
    }

    static string[] Title()
    {
        Run(1.5f);
        SceneTitle t = GameManager.instance.mainUI.sceneTitle;
        return new[] { t.titleText.text, t.titleText2.text };
    }

    // Play, then the story after the mode view's one-second wait.
    static OpenningView ToDifficulty()
    {
        // Setting the last easy level to 1 makes Play show the mode view instead of going straight
        // into the first level.
        PlayerPrefs.SetInt(Config.LAST_EASY_LEVEL, 1);
        var m = Open();
        Pointer.Tap(m.play);
        Run(1.1f);
        Pointer.Tap(m.modeView.story);
        Run(1.1f);
        return m;
    }

    [Fact]
    public void MainMenuOpens_WithTextsLogoCoinsAndGift()
    {
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, 1234);
        var m = Open(0.3f);
        // At 0.3 s the menu is still transparent over the blurred background; by 2.5 s it is fully
        // shown with no background material.
        Assert.Equal(0, m.cg.alpha);
        Assert.Same(m.blurMat, m.bg.material);
        Run(2.2f);
        Assert.Equal(1, m.cg.alpha, 3);
        Assert.Null(m.bg.material);
        Assert.Equal(new Vector2(1024, 768), m.bg.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(0, 65), m.roleImg.anchoredPosition);
        Sprite logo = m.roleImg.GetComponent<Image>().sprite;
        // The logo's rect is sized to its sprite's own rectangle.
        Assert.Equal(new Vector2(logo.rect.width, logo.rect.height), m.roleImg.sizeDelta);
        Assert.Equal(Doc(15), m.shopText.text);
        Assert.Equal(Doc(14), m.weaponText.text);
        Assert.Equal("1234", m.coin.scoreTxt.text);
        Assert.True(m.play.activeSelf && !m.exit.activeSelf && !m.rankBtn.activeSelf && !m.modeView.gameObject.activeSelf);
        Assert.Equal(Color.white, m.gitfImg.color);
        Assert.True(m.gitfImg.raycastTarget && m.gitfImg.GetComponent<Animator>().enabled);
        Assert.False(m.giftText.gameObject.activeSelf);
    }

    [Fact]
    public void Play_FirstTimeGoesStraightIntoTheFirstEasyLevel()
    {
        var m = Open();
        Pointer.Tap(m.play);
        LoadingView loading = AppLoaderModule.instance.loadingView;
        Assert.True(loading.gameObject.activeSelf);
        Assert.False(m.modeView.gameObject.activeSelf);
        Run(0.5f);
        // Half a second after the tap the bar is between 20 and 40 while the opening scene is
        // still active.
        Assert.InRange(loading.loadingBar.val, 20, 40);
        Assert.Equal(Config.SceneName.Openning.ToString(), SceneManager.GetActiveScene().name);
        var seq = Loaded("Guide");
        Assert.False(GameManager.instance.isRandom);
        Assert.Equal(new[] { 0, 0 }, new[] { SceneSetting.instance.getCurLevel(), SceneSetting.instance.getCurLevelIdx() });
        // The title is the level's document text followed by the level number, here 0, over the
        // level's own name.
        Assert.Equal(new[] { Doc(7) + " 0", Doc(103) }, Title());
        Assert.Equal(0, seq.actionIdx);
    }

    [Fact]
    public void Play_LaterGoesThroughModeDifficultyAndLevelList()
    {
        PlayerPrefs.SetInt(Config.LAST_EASY_LEVEL, 1);
        var m = Open();
        Pointer.Tap(m.play);
        Assert.True(m.modeView.gameObject.activeSelf && m.exit.activeSelf);
        Assert.False(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Run(1.1f);
        Assert.Equal(new[] { Doc(26), Doc(27) }, new[] { m.modeView.storyMode.text, m.modeView.survivalMode.text });
        Pointer.Tap(m.modeView.story);
        Assert.True(m.difficulty.gameObject.activeSelf && !m.modeView.gameObject.activeSelf);
        Assert.Equal(Doc(28), m.difficulty.easyTxt.text);
        Run(1.1f);
        Pointer.Tap(m.difficulty.easy);
        LevelView lv = m.levelView;
        Assert.True(lv.gameObject.activeSelf && !m.difficulty.gameObject.activeSelf);
        Assert.Equal(new[] { Doc(103), Doc(104), Doc(105) }, lv.levels.Select(u => u.nameTxt.text));
        // With the last easy level at 1, the first two cards are open and the third is locked.
        Assert.Equal(new[] { false, false, true }, lv.levels.Select(u => u.lockimg.activeSelf));
        Run(1.1f);
        Pointer.Tap(lv.levels[1].gameObject);
        Assert.True(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Loaded("OldShop");
        Assert.Equal(new[] { Doc(7) + " 1", Doc(104) }, Title());
    }

    [Fact]
    public void Survival_LockedUntilOpened_ThenARandomSceneGrowsItsRolesAndLoops()
    {
        PlayerPrefs.SetInt(Config.LAST_EASY_LEVEL, 1);
        var m = Open();
        Pointer.Tap(m.play);
        Run(1.1f);
        Assert.True(m.modeView.survivalLock.activeSelf);
        // A tap on locked survival leaves the mode view up and loads nothing.
        Pointer.Tap(m.modeView.survival);
        Assert.True(m.modeView.gameObject.activeSelf);
        Assert.False(AppLoaderModule.instance.loadingView.gameObject.activeSelf);

        PlayerPrefs.SetInt(Config.CACHE_RANDOWM_OPEN, 1);
        // After the flag is set, Exit then Play shows the mode view again, now with survival open.
        Pointer.Tap(m.exit);
        Pointer.Tap(m.play);
        Run(1.1f);
        Assert.False(m.modeView.survivalLock.activeSelf);
        Pointer.Tap(m.modeView.survival);
        string scene = AppLoaderModule.instance.sceneToLoad;
        Assert.Contains(scene, SceneSetting.instance.randomList);
        var seq = Loaded(scene);
        Assert.True(GameManager.instance.isRandom);
        Assert.Equal(new[] { Doc(7) + " 1", Doc(27) }, Title());

        var hps = new List<int>();
        var rounds = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            Run(0.6f);
            rounds.Add(GameManager.instance.randomSceneCount);
            Soldier[] list = seq._actionList[seq.actionIdx].soldierList.GetComponentsInChildren<Soldier>();
            Assert.All(list, s => Assert.True(s.shown && s.alive));
            hps.Add(list[0].hp);
            foreach (Soldier s in list) s.hurt(99, null);
            Run(1);
        }
        // BasicHP 3, +10% for each soldier brought in before (2 a step).
        Assert.Equal(new[] { 3, 3, 4, 4, 5 }, hps);
        // The round count rises every second step, in line with the two soldiers each step brings
        // in.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, rounds);
    }

    [Fact]
    public void Exit_StepsBackThroughTheMenuStages()
    {
        var m = ToDifficulty();
        Pointer.Tap(m.difficulty.easy);
        Run(0.6f);
        // Opening the level list fades the menu to 0; each Exit steps back one panel, and the last
        // one fades it back to 1.
        Assert.Equal(0, m.cg.alpha, 3);
        Pointer.Tap(m.exit);
        Assert.True(!m.levelView.gameObject.activeSelf && m.difficulty.gameObject.activeSelf);
        Pointer.Tap(m.exit);
        Assert.True(!m.difficulty.gameObject.activeSelf && m.modeView.gameObject.activeSelf);
        Pointer.Tap(m.exit);
        Assert.False(m.modeView.gameObject.activeSelf || m.exit.activeSelf);
        Run(0.6f);
        Assert.Equal(1, m.cg.alpha, 3);
        Assert.True(m.roleImg.gameObject.activeSelf);
        Assert.Null(m.bg.material);
    }

    [Fact]
    public void Ranking_WithoutSignIn_ShowsItsMessage()
    {
        var m = Open();
        // With no Game Center sign-in, Ranking shows a message box that is gone again 1.7 s later.
        Assert.False(GameCenterManager.instance.GameCenterState);
        m.clickRanking();
        Assert.True(ProBoxModule.instance.gameObject.activeSelf);
        Assert.Equal(Doc(23), ProBoxModule.instance.proText.text);
        Run(1.7f);
        Assert.False(ProBoxModule.instance.gameObject.activeSelf);
    }

    [Fact]
    public void LockedChoicesAndEarlyTaps_AreIgnored()
    {
        PlayerPrefs.SetInt(Config.LAST_EASY_LEVEL, 1);
        var m = Open();
        Pointer.Tap(m.play);
        // A tap on story before the one-second wait is ignored.
        Pointer.Tap(m.modeView.story);
        Assert.True(m.modeView.gameObject.activeSelf);
        Run(1.1f);
        Pointer.Tap(m.modeView.story);
        Assert.Equal(new[] { false, true, true }, m.difficulty.locks.Select(l => l.activeSelf));
        // Easy is tapped before the difficulty panel's wait ends, and normal and hard are locked,
        // so the panel stays up.
        Pointer.Tap(m.difficulty.easy);
        Run(1.1f);
        Pointer.Tap(m.difficulty.normal);
        Pointer.Tap(m.difficulty.hard);
        Assert.True(m.difficulty.gameObject.activeSelf && !m.levelView.gameObject.activeSelf);
        Pointer.Tap(m.difficulty.easy);
        Pointer.Tap(m.levelView.levels[0].gameObject);
        Run(1.1f);
        // Level 2 is locked, so its tap loads nothing and its image has the grayscale material.
        Pointer.Tap(m.levelView.levels[2].gameObject);
        Assert.False(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Assert.Same(GameManager.instance.prefabSetting.imgGrayScale, m.levelView.levels[2].img.material);
    }

    [Theory]
    [InlineData(Level.Normal, Config.LAST_NORMAL_LEVEL, 0, 2, 1)]
    [InlineData(Level.Hard, Config.LAST_HARD_LEVEL, 0, 1, 1)]
    [InlineData(Level.Hard, Config.LAST_HARD_LEVEL, 1, 2, 2)]
    public void Difficulty_OpensOnceItsKeyIsSet_HiddenStagesWaitTillReached(Level dif, string key, int last, int shown, int open)
    {
        Assert.False(SceneSetting.instance.isLevelOpen(dif));
        PlayerPrefs.SetInt(key, last);
        var m = ToDifficulty();
        Assert.False(m.difficulty.locks[(int)dif].activeSelf);
        Pointer.Tap(dif == Level.Normal ? m.difficulty.normal : m.difficulty.hard);
        LevelUnit[] cards = m.levelView.levels.Where(u => u.gameObject.activeSelf).ToArray();
        Assert.Equal(shown, cards.Length);
        // With the key at 0, Normal shows two cards with one open and Hard shows one; with the key
        // at 1, Hard shows two, both open.
        Assert.Equal(open, cards.Count(u => !u.lockimg.activeSelf));
    }

    [Fact]
    public void PickRandomScene_NeverReturnsTheSceneNamed()
    {
        SceneSetting s = SceneSetting.instance;
        // Forty draws with no scene to skip turn up every name in randomList.
        var any = Enumerable.Range(0, 40).Select(_ => s.pickRandowmScene(null)).Distinct().OrderBy(n => n);
        Assert.Equal(s.randomList.OrderBy(n => n), any);
        // Skipping Random1 always gives Random2, so no other scene in the list can be drawn.
        Assert.All(Enumerable.Range(0, 40), _ => Assert.Equal("Random2", s.pickRandowmScene("Random1")));
    }

    [Fact]
    public void Menu_FadesBackOnlyAfterTheLastPanelCloses()
    {
        var m = Open();
        // The coin tap is made twice while its shop is open, then the settings panel opens over
        // it.
        Pointer.Tap(m.coin.gameObject);
        Pointer.Tap(m.coin.gameObject);
        m.clickSetting();
        Run(0.6f);
        m.coinView.onClickClose();
        Run(0.6f);
        // With the settings panel still open after the coin shop closes, the menu stays dim and
        // blurred; it fades back only when settings close.
        Assert.Equal(0, m.cg.alpha, 3);
        Assert.False(m.roleImg.gameObject.activeSelf);
        Assert.Same(m.blurMat, m.bg.material);
        m.settingView.onClickQuit();
        Run(0.6f);
        Assert.Equal(1, m.cg.alpha, 3);
        Assert.True(m.roleImg.gameObject.activeSelf);
    }

    [Fact]
    public void Gift_CountsDownOnTheMenuAndLightsWhenReady()
    {
        PlayerPrefs.SetInt(Config.CACHE_NONE_GIFT, 1);
        PlayerPrefs.SetFloat(Config.CACHE_GIFT_COUNTER, 3665);
        var m = Open(0.1f);
        // 3665 s is 1 h 1 min 5 s; after the 0.1 s intro 3664.9 s remain, shown as 01:01:04, and 2
        // s later 01:01:02.
        Assert.Equal("01:01:04", m.giftText.text);
        Assert.False(m.gitfImg.raycastTarget || m.gitfImg.GetComponent<Animator>().enabled);
        Run(2);
        Assert.Equal("01:01:02", m.giftText.text);
        // The clock runs past the counter's last 3663 s, after which the gift is lit, tappable and
        // without its countdown text.
        EngineHost.Run(3663, 1);
        Assert.True(m.gitfImg.raycastTarget && m.gitfImg.GetComponent<Animator>().enabled);
        Assert.False(m.giftText.gameObject.activeSelf);
    }
}
