/*
 * Plays whole levels of the game through scene loads and checks the rewind panel, its coin and
 * video continues, the pause menu, the success and random result views and the records kept in
 * PlayerPrefs. Load seeds the coin balance, registers the scenes, picks a level and loads a scene;
 * Clear then kills each step's soldiers as they come in. Time passes only through Run and
 * EngineHost.Step, so each wait sets where in a panel's slide or countdown the next check falls.
 * Texts are compared with document entries through Doc.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelFlowTests : GameTest
{
    static GameManager gm => GameManager.instance;
    static RewindView rewind => gm.mainUI.rewindView;
    static string Doc(string k) => common.DataManager.instance.doc[k].ToString();
    static string Scene => SceneManager.GetActiveScene().name;

    static ActionSequence Load(string scene, int level = 0, int idx = 1, int coins = 500)
    {
        // The balance is written before the scene loads, so the new game reads it as its starting
        // coins.
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, coins);
        Scenes.Register();
        SceneSetting.instance.setCurLevel(level, idx);
        SceneManager.LoadSceneAsync(scene);
        // Two frames pass after the asynchronous load is asked for, before the new scene's
        // actionSequence is read.
        EngineHost.Step();
        EngineHost.Step();
        return gm.actionSequence;
    }

    static Soldier[] Step(ActionSequence seq, int i) => seq._actionList[i].soldierList.GetComponentsInChildren<Soldier>(true);

    /// <summary>Kills each step's soldiers as they come in; SuccessView opens.</summary>
    static SuccessView Clear(ActionSequence seq)
    {
        for (int i = 0; i < seq._actionList.Count; i++)
        {
            // The first step gets 1 s and each later step 3 s for its soldiers to come in; 99
            // damage is above any hp these tests see.
            Run(i == 0 ? 1 : 3);
            foreach (Soldier s in Step(seq, i)) s.hurt(99, null);
        }
        Run(1);
        return gm.mainUI.successView;
    }

    [Fact]
    public void AHitOpensTheRewindAndCoinsBuyAContinueThatPlaysTheStepBack()
    {
        var seq = Load("OldShop");
        Run(2);
        Soldier a = Step(seq, 0)[0], b = Step(seq, 0)[1];
        // A wound is put on soldier a and b is killed; by 1.8 s the rewind panel is open and the
        // game is stopped.
        Transform wound = gm.gamePool.Spawn(gm.prefabSetting.woundOnItem);
        wound.GetComponent<Wound>().born(a.transform.position, a.transform);
        b.hurt(99, null);
        Run(1.8f);
        Assert.True(rewind.gameObject.activeSelf);
        Assert.Equal(GameManager.GameStatus.stop, gm.curStatus);
        Assert.Equal(Doc("text18"), rewind.title.text);
        Assert.Equal("50", rewind.costTxt.text);
        Assert.True(rewind.videoBtn.activeSelf);
        // The countdown starts at 10 and reads 9 after 2.6 s more.
        Assert.Equal("10", rewind.countDown.text);
        Run(2.6f);
        Assert.Equal("9", rewind.countDown.text);

        rewind.onClickUseCoin();
        Assert.False(rewind.gameObject.activeSelf);
        // The balance is 451: 500 − 50, plus one coin from the level, since the second-hit test
        // with no kill ends at 450; the new balance is also saved to PlayerPrefs.
        Assert.Equal(451, gm.setting.myCoin);
        Assert.Equal(451, PlayerPrefs.GetInt(Config.CACHE_MY_COIN));
        Assert.Equal(1, gm.rewindTime);
        Assert.False(wound.gameObject.activeSelf);
        // After 3.8 s of the played-back step, a and b stand at local x -1 and 1 and the camera is
        // back under z 5; 0.6 s later play resumes with both alive at step 0.
        Run(3.8f);
        Assert.Equal(-1, a.transform.localPosition.x, 2);
        Assert.Equal(1, b.transform.localPosition.x, 2);
        Assert.True(Camera.main.transform.position.z < 5);
        Run(0.6f);
        Assert.Equal(GameManager.GameStatus.play, gm.curStatus);
        Assert.True(a.shown && a.alive && b.shown && b.alive);
        Assert.Equal(0, seq.actionIdx);
    }

    [Fact]
    public void TheContinueCostDoublesAndAFullVideoContinuesOnce()
    {
        // 200 coins pay 50, leaving 150, then 100, leaving 50; the third continue costs 200, more
        // than is left, so the video is used.
        Load("OldShop", coins: 200);
        Run(5.4f);
        rewind.onClickUseCoin();
        Run(8.5f);
        Assert.Equal("100", rewind.costTxt.text);
        rewind.onClickUseCoin();
        Assert.Equal(50, gm.setting.myCoin);
        Run(8.5f);
        Assert.Equal("200", rewind.costTxt.text);

        rewind.onClickVideo();
        EngineHost.Step();
        Assert.False(rewind.content.activeSelf);
        Assert.True(rewind.playBtn.activeSelf);
        Assert.True(gm.useVideo);
        // After the full video the coin shop comes and goes with no countdown left to end the panel.
        rewind.onClickCoin();
        rewind.coinView.onClickClose();
        Run(11);
        Assert.True(rewind.gameObject.activeSelf);
        rewind.onClickPlay();
        Assert.False(rewind.gameObject.activeSelf);
        Run(8.5f);
        Assert.True(rewind.gameObject.activeSelf);
        // The second time round the video button is gone, the coin button sits at anchored x 0,
        // the cost stays 200 and the balance 50.
        Assert.False(rewind.videoBtn.activeSelf);
        Assert.Equal(0, rewind.coinBtn.anchoredPosition.x);
        Assert.Equal("200", rewind.costTxt.text);
        Assert.Equal(50, gm.setting.myCoin);
    }

    [Fact]
    public void ShortOfCoinsTheContinueOffersTheCoinShopAndTheCountdownWaits()
    {
        Load("OldShop", coins: 10);
        Run(3.8f);
        // At 3.8 s this tap brings no pop-up; the same tap at 6.4 s, with 10 coins against a cost
        // of 50, brings the shortage message.
        rewind.onClickUseCoin();
        Assert.False(PopUpBox.instance.gameObject.activeSelf);
        // The coin shop, open while the panel slides in, starts no countdown of its own on closing.
        rewind.onClickCoin();
        Run(0.6f);
        rewind.coinView.onClickClose();
        Run(2);
        rewind.onClickUseCoin();
        Assert.True(PopUpBox.instance.gameObject.activeSelf);
        Assert.Equal(Doc("text24"), PopUpBox.instance.proText.text);
        // The countdown stays at 9 while the pop-up and then the coin shop are open, and moves to
        // 8 about a second after the shop closes.
        Run(2);
        Assert.Equal("9", rewind.countDown.text);
        PopUpBox.instance.onClickOk();
        Assert.True(rewind.coinView.gameObject.activeSelf);
        Run(2);
        Assert.Equal("9", rewind.countDown.text);
        rewind.coinView.onClickClose();
        Run(1.1f);
        Assert.Equal("8", rewind.countDown.text);
        Assert.Equal(10, gm.setting.myCoin);
        Assert.Equal(0, gm.rewindTime);
        Assert.True(rewind.gameObject.activeSelf);
    }

    [Fact]
    public void ASecondHitWhileTheRewindIsOpenCountsOnce()
    {
        var seq = Load("OldShop");
        Run(6.4f);
        // A second hit after the panel is in place changes neither the count nor the cost: one
        // continue takes 50, leaving 450.
        gm.onAttack(DeadReason.Attack);
        Assert.Equal("9", rewind.countDown.text);
        Assert.Equal(0, rewind.bg.anchoredPosition.x);
        rewind.onClickUseCoin();
        Assert.Equal(450, gm.setting.myCoin);
        Run(4);
        Assert.Equal(GameManager.GameStatus.play, gm.curStatus);
        Assert.True(Step(seq, 0)[0].shown);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFailedStoryLevelGoesBackToTheMenu(bool close)
    {
        Load("OldShop");
        Run(5.4f);
        // Closing the panel and letting its countdown run out both end the story level the same
        // way, back to the menu with the coins untouched.
        if (close) rewind.onClickClose();
        else Run(10.2f);
        Assert.False(rewind.gameObject.activeSelf);
        Assert.True(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Run(3);
        Assert.Equal("Openning", Scene);
        Assert.Equal(500, gm.setting.myCoin);
    }

    [Fact]
    public void PausePausesAndResumesOrRestartsOrGoesHome()
    {
        var seq = Load("OldShop");
        Run(1);
        PauseView pv = gm.mainUI.pauseView;
        Transform s = Step(seq, 0)[0].transform;
        // refreshSlowTime puts the level at SLOW_SCALE, which the pause saves and play gives back;
        // while paused, at a scale of 0, the soldier does not move.
        gm.refreshSlowTime();
        pv.show();
        Assert.True(pv.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        float x = s.localPosition.x;
        Run(1);
        Assert.Equal(x, s.localPosition.x);
        pv.onClickPlay();
        Assert.False(pv.gameObject.activeSelf);
        Assert.Equal(GameManager.SLOW_SCALE, Time.timeScale);
        Run(0.2f);
        Assert.NotEqual(x, s.localPosition.x);

        // Paused over the analyse scan, the level gets back the speed from before the first pause.
        gm.anlayse(s.GetComponent<Soldier>());
        pv.show();
        pv.onClickPlay();
        gm.hideAnalyse();
        Assert.Equal(GameManager.SLOW_SCALE, Time.timeScale);

        pv.show();
        // Refresh reloads the same scene with a new sequence and a time scale of 1.
        pv.onclickRefresh();
        Assert.True(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Run(3);
        Assert.Equal("OldShop", Scene);
        Assert.NotSame(seq, gm.actionSequence);
        Assert.Equal(1, Time.timeScale);
        gm.mainUI.pauseView.show();
        gm.mainUI.pauseView.onClickHome();
        Run(3);
        Assert.Equal("Openning", Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ACompletedLevelShowsSuccessKeepsBestsAndLoadsTheNext()
    {
        SuccessView v = Clear(Load("OldShop"));
        Assert.True(v.gameObject.activeSelf);
        // Before the count-up the view shows the old balance of 500; a first showNext runs the
        // count-up instead of loading, and after 4 s the score reads 72 and the balance 504.
        Assert.Equal("4", v.comboTfs[0].text);
        Assert.Equal("1", v.levelName.text);
        Assert.Equal("500", v.coin.scoreTxt.text);
        Assert.Equal(NumberUtil.numberToTime(PlayerPrefs.GetFloat(Config.CACHE_BEST_TIME + "OldShop"), 2), v.timeTfs[0].text);
        Assert.Equal(72, PlayerPrefs.GetInt(Config.CACHE_BEST_SCORE + "OldShop"));
        Assert.Equal(4, PlayerPrefs.GetInt(Config.CACHE_BEST_COMBO + "OldShop"));
        // Finishing level index 1 sets the last easy level to 2; the best shown is the earlier
        // best, 0.
        Assert.Equal(2, PlayerPrefs.GetInt(Config.LAST_EASY_LEVEL));
        Assert.Equal(Doc("text11") + "0", v.BestTf.text);
        v.showNext();
        Assert.False(AppLoaderModule.instance.loadingView.gameObject.activeSelf);
        Run(4);
        Assert.Equal("72", v.scoreTfs[0].text);
        Assert.Equal("504", v.coin.scoreTxt.text);
        v.showNext();
        Run(3);
        Assert.Equal("CheKu", Scene);
        Assert.Equal(2, SceneSetting.instance.getCurLevelIdx());
    }

    [Fact]
    public void ABestIsKeptOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt(Config.CACHE_BEST_SCORE + "OldShop", 1000);
        PlayerPrefs.SetInt(Config.CACHE_BEST_COMBO + "OldShop", 1);
        PlayerPrefs.SetFloat(Config.CACHE_BEST_TIME + "OldShop", 1);
        SuccessView v = Clear(Load("OldShop"));
        // A stored score of 1000 and a stored time of 1 stay, while the stored combo of 1 gives
        // way to 4.
        Assert.Equal(1000, PlayerPrefs.GetInt(Config.CACHE_BEST_SCORE + "OldShop"));
        Assert.Equal(4, PlayerPrefs.GetInt(Config.CACHE_BEST_COMBO + "OldShop"));
        Assert.Equal(1, PlayerPrefs.GetFloat(Config.CACHE_BEST_TIME + "OldShop"));
        Assert.Equal(Doc("text11") + "1000", v.BestTf.text);
    }

    [Fact]
    public void FinishingAListsLastLevelOpensTheNextDifficultyAndSurvival()
    {
        var seq = Load("CheKu", 0, 2);
        Assert.False(SceneSetting.instance.isLevelOpen(Level.Normal));
        Assert.False(SceneSetting.instance.randomOpened);
        SuccessView v = Clear(seq);
        // Finishing easy level index 2 opens the normal difficulty at 0, sets the last easy level
        // to 3 and opens survival; with no next level, showNext goes to the menu.
        Assert.True(SceneSetting.instance.isLevelOpen(Level.Normal));
        Assert.Equal(0, PlayerPrefs.GetInt(Config.LAST_NORMAL_LEVEL));
        Assert.Equal(3, PlayerPrefs.GetInt(Config.LAST_EASY_LEVEL));
        Assert.True(SceneSetting.instance.randomOpened);
        Run(4);
        v.showNext();
        Run(3);
        Assert.Equal("Openning", Scene);
    }

    [Fact]
    public void AFailedRandomRunShowsItsResultsThenRestartsOrGoesHome()
    {
        // isClearData is set before loading and is still set after the refresh, checked below.
        gm.isClearData = true;
        var seq = Load("Random1", coins: 100);
        Run(1);
        Step(seq, 0)[0].hurt(99, null);
        Run(4.6f);
        rewind.onClickClose();
        RandomView v = gm.mainUI.randomView;
        Assert.True(v.gameObject.activeSelf);
        Assert.Equal("1", v.comboTfs[0].text);
        Assert.Equal("1", v.levelName.text);
        Assert.Equal("100", v.coin.scoreTxt.text);
        Assert.Equal(Doc("text11") + "0", v.BestTf.text);
        // The random best of 3 is saved when the view opens, before the score counts up from the 1
        // killed soldier.
        Assert.Equal(3, PlayerPrefs.GetInt(Config.CACHE_BEST_RANDOM_SCORE));
        Run(4);
        Assert.Equal("3", v.scoreTfs[0].text);
        Assert.Equal("101", v.coin.scoreTxt.text);

        v.onClickRefresh();
        Assert.True(gm.isClearData);
        Run(3);
        // Refresh loads Random2, the other random scene; a run with no kill there scores 0 and
        // leaves the saved best at 3.
        Assert.Equal("Random2", Scene);
        Run(5.4f);
        rewind.onClickClose();
        v = gm.mainUI.randomView;
        Assert.Equal(Doc("text11") + "3", v.BestTf.text);
        Assert.Equal("101", v.coin.scoreTxt.text);
        Run(4);
        Assert.Equal("0", v.scoreTfs[0].text);
        Assert.Equal(3, PlayerPrefs.GetInt(Config.CACHE_BEST_RANDOM_SCORE));
        v.onHome();
        Run(3);
        Assert.Equal("Openning", Scene);
    }
}
