/*
 * Tests drive the game's UI widgets and audio controller through an engine host. Each test sets up
 * a scene or creates a single component, moves time forward with Run or EngineHost.Step, and
 * checks visible state at chosen moments. Pop-up boxes and toasts are checked for queue order and
 * handler calls. The scene title is checked for its typed text, level numbering and music ducking.
 * The audio controller is checked for crossfades, pooled effects and silence flags, and the score,
 * cooldown and layout widgets for their values at each step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : GameTest
{
    /// <summary>
    /// Builds pop-up data with the OK label fixed to "OK", so tests can compare okText with a
    /// constant. Either handler may be left null.
    /// </summary>
    static PopUpBoxData Box(string content, System.Action ok = null, System.Action cancel = null)
    {
        return new PopUpBoxData { content = content, okTxt = "OK", okHandler = ok, cancelHandler = cancel };
    }

    [Fact]
    public void PopUpBoxShowsUntilOkOrCancel()
    {
        Scenes.Basics();
        Run(0.1f);
        PopUpBox box = PopUpBox.instance;
        Assert.False(box.gameObject.activeSelf);
        string said = "";
        box.show(Box("Not enough coins", () => said += "ok", () => said += "cancel"));
        Assert.True(box.gameObject.activeSelf);
        Run(0.5f);
        // After 0.5 s the fade-in has finished: alpha reads 1 and the box sits at the anchored
        // origin.
        Assert.Equal(("Not enough coins", "OK", 1f), (box.proText.text, box.okText.text, box.cg.alpha));
        Assert.Equal(Vector2.zero, box.rect.anchoredPosition);
        // Five more seconds pass with no click, and the box must still be shown; only a button
        // closes it.
        Run(5);
        Assert.True(box.gameObject.activeSelf);
        box.onClickOk();
        Assert.False(box.gameObject.activeSelf);
        box.show(Box("Again", () => said += "ok", () => said += "cancel"));
        box.onClickCancel();
        // "okcancel" shows that each click ran only its own box's handler, once, in click order.
        Assert.Equal("okcancel", said);
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void PopUpBoxQueuesBoxesUntilTheFirstIsClosed()
    {
        Scenes.Basics();
        PopUpBox box = PopUpBox.instance;
        string said = "";
        // The first box's OK handler opens a third box. The later asserts show that it is queued
        // behind "second" and does not replace it.
        box.show(Box("first", () => box.show(Box("from handler"))));
        box.show(Box("second", null, () => said += "second"));
        Run(1);
        Assert.Equal("first", box.proText.text);
        box.onClickOk();
        Assert.Equal("second", box.proText.text);
        // A queued box that has just become current starts its fade from alpha 0, not from the
        // previous box's alpha.
        Assert.Equal(0f, box.cg.alpha);
        box.onClickCancel();
        Assert.Equal(("second", "from handler"), (said, box.proText.text));
        box.onClickOk();
        // Once the queue is empty the box hides. A later show on the hidden box displays its text
        // at once.
        Assert.False(box.gameObject.activeSelf);
        box.show(Box("after"));
        Assert.Equal("after", box.proText.text);
    }

    [Fact]
    public void ProBoxModuleShowsToastsInTurn()
    {
        Scenes.Basics();
        ProBoxModule toast = ProBoxModule.instance;
        toast.show("one");
        toast.show("two");
        Assert.True(toast.gameObject.activeSelf);
        Run(0.5f);
        // Timeline under test: "one" is fully shown at 0.5 s, fading by 1.5 s, and replaced by
        // "two" at 2 s. After the last toast, the module hides between 3 s and 3.3 s.
        Assert.Equal(("one", 1f), (toast.proText.text, toast.cg.alpha));
        Run(1);
        Assert.Equal("one", toast.proText.text);
        Assert.True(toast.cg.alpha < 1);
        Run(0.5f);
        Assert.Equal("two", toast.proText.text);
        Run(1);
        Assert.True(toast.gameObject.activeSelf);
        Run(0.3f);
        Assert.False(toast.gameObject.activeSelf);
        toast.show("three");
        // On an idle module, show sets the text at once.
        Assert.Equal("three", toast.proText.text);
    }

    /// <summary>
    /// Selects the level and index before loading the level scene, steps the engine once, and
    /// returns the main UI's scene title.
    /// </summary>
    static SceneTitle StartLevel(Level level, int idx, bool random = false)
    {
        SceneSetting.instance.setCurLevel((int)level, idx);
        Scenes.Level(random: random);
        EngineHost.Step();
        return GameManager.instance.mainUI.sceneTitle;
    }

    [Fact]
    public void SceneTitleTypesInBothLines()
    {
        SceneTitle title = StartLevel(Level.Normal, 1);
        AudioController audio = GameManager.instance.audioController;
        // Expected second line: the document entry keyed by the title of the second Normal level.
        string name = common.DataManager.instance.doc[SceneSetting.instance.normalList[1].title].ToString();
        Assert.True(title.gameObject.activeSelf);
        for (int i = 0; i < 10; i++) EngineHost.Step();
        // After ten steps, the first line already has the seven characters of "Level 2" and starts
        // with "Le", but it is not yet the final text.
        Assert.StartsWith("Le", title.titleText.text);
        Assert.Equal(7, title.titleText.text.Length);
        Assert.NotEqual("Level 2", title.titleText.text);
        // While typing, background music is held at 0.3, and a looping pooled source plays the
        // typing sound.
        Assert.Equal(0.3f, audio.bgMusic.volume);
        AudioSource typing = GameManager.instance.gamePool.GetComponentsInChildren<AudioSource>().Single(a => a.loop);
        Assert.True(typing.isPlaying);
        Run(1.2f);
        // Normal index 1 is shown as "Level 2". By 1.2 s both lines are complete and the typing
        // source is deactivated, while the title stays up.
        Assert.Equal(("Level 2", name), (title.titleText.text, title.titleText2.text));
        Assert.False(typing.gameObject.activeSelf);
        Assert.True(title.gameObject.activeSelf);
        Run(1.5f);
        Assert.False(title.gameObject.activeSelf);
        // After another 1.5 s the title is gone and music is back to full volume.
        Assert.Equal(1f, audio.bgMusic.volume);
    }

    [Fact]
    public void SceneTitleHiddenWhileTypingStopsItsSoundAndGivesTheMusicBack()
    {
        SceneTitle title = StartLevel(Level.Normal, 1);
        for (int i = 0; i < 10; i++) EngineHost.Step();
        AudioSource typing = GameManager.instance.gamePool.GetComponentsInChildren<AudioSource>().Single(a => a.loop);
        // Hiding mid-typing must still stop the loop and restore the music, as the normal finish
        // does.
        title.hide();
        Run(0.6f);
        Assert.False(typing.isPlaying || typing.gameObject.activeSelf);
        Assert.Equal(1f, GameManager.instance.audioController.bgMusic.volume);
    }

    [Theory]
    [InlineData(Level.Easy, 0, "Level 0")]
    [InlineData(Level.Easy, 2, "Level 2")]
    [InlineData(Level.Hard, 0, "Level 1")]
    public void SceneTitleNumbersEasyFromZeroOthersFromOne(Level level, int idx, string line)
    {
        SceneTitle title = StartLevel(level, idx);
        Run(1.2f);
        Assert.Equal(line, title.titleText.text);
    }

    [Fact]
    public void SceneTitleOfARandomSceneShowsTheSceneCount()
    {
        GameManager.instance.randomSceneCount = 4;
        SceneTitle title = StartLevel(Level.Hard, 1, true);
        Run(1.2f);
        // In a random scene, the first line shows randomSceneCount (4) instead of the index-based
        // number that Hard 1 would give, and the second line reads "Survival".
        Assert.Equal(("Level 4", "Survival"), (title.titleText.text, title.titleText2.text));
    }

    [Fact]
    public void AudioControllerCrossfadesStopsAndRecoversBackground()
    {
        Scenes.Basics();
        AudioController audio = GameManager.instance.audioController;
        AudioSource first = audio.bgMusic;
        audio.playBg(AudioClip.Create("menu", 60), 0, true);
        Run(1);
        // The second argument sets the start time, so the new track begins about 2.5 s into its
        // clip. The new clip plays on a different source, at full volume at once.
        audio.playBg(AudioClip.Create("boss", 60), 2.5f, true);
        Assert.NotSame(first, audio.bgMusic);
        Assert.Equal(("boss", 1f), (audio.bgMusic.clip.name, audio.bgMusic.volume));
        Assert.InRange(audio.bgMusic.time, 2.4f, 2.6f);
        Run(1.25f);
        // At 1.25 s the old source is partway through its fade-out. By 2.75 s it has stopped and
        // is kept as the backup source, so the two sources swap roles.
        Assert.InRange(first.volume, 0.1f, 0.9f);
        Assert.True(first.isPlaying);
        Run(1.5f);
        Assert.False(first.isPlaying);
        Assert.Same(first, audio.backUpBgMusic);

        audio.setBgVolume(0.3f);
        Assert.Equal(0.3f, audio.bgMusic.volume);
        // stopBg fades to 0 over 0.5 s and then stops playback.
        audio.stopBg(0.5f);
        Run(0.6f);
        Assert.Equal((0f, false), (audio.bgMusic.volume, audio.bgMusic.isPlaying));
        // recoverBg restarts playback at once and fades back to 1, not to the 0.3 set before the
        // stop.
        audio.recoverBg(0.5f);
        Assert.True(audio.bgMusic.isPlaying);
        Run(0.6f);
        Assert.Equal(1f, audio.bgMusic.volume);
        // onPlayAd stops the music within 0.5 s, and onPlayAdComplete resumes it at once.
        audio.onPlayAd();
        Run(0.5f);
        Assert.False(audio.bgMusic.isPlaying);
        audio.onPlayAdComplete();
        Assert.True(audio.bgMusic.isPlaying);
    }

    [Fact]
    public void AudioControllerPlaysEffectsFromThePoolAndReusesThemWhenDone()
    {
        Scenes.Basics();
        AudioController audio = GameManager.instance.audioController;
        Transform pool = GameManager.instance.gamePool.transform;
        AudioClip shot = AudioClip.Create("shot", 0.5f);
        // Eight calls while nothing is free create eight active pooled sources, each at full
        // volume.
        for (int i = 0; i < 8; i++) audio.play(shot);
        AudioSource[] playing = pool.GetComponentsInChildren<AudioSource>();
        Assert.Equal(8, playing.Length);
        Assert.All(playing, s => Assert.True(s.isPlaying && s.volume == 1 && s.clip == shot));
        Run(0.7f);
        // The clip is 0.5 s long, so by 0.7 s every source is finished and inactive. The call
        // without includeInactive then finds none.
        Assert.Empty(pool.GetComponentsInChildren<AudioSource>());
        audio.play(shot);
        // Counting inactive sources too still gives 8, so the play reused a finished source
        // instead of adding a ninth.
        Assert.Equal(8, pool.GetComponentsInChildren<AudioSource>(true).Length);
        audio.play(shot);
        Assert.Equal(2, pool.GetComponentsInChildren<AudioSource>().Length);

        // customPlay hands the source back to the caller. A source set to loop plays past its clip
        // length until stop, which stops it and deactivates it.
        AudioSource typing = audio.customPlay(shot);
        typing.loop = true;
        Run(2);
        Assert.True(typing.isPlaying);
        audio.stop(typing);
        Assert.False(typing.isPlaying || typing.gameObject.activeSelf);
    }

    [Fact]
    public void SilencedMusicAndEffectsPlayAtVolumeZero()
    {
        Scenes.Basics();
        AudioController audio = GameManager.instance.audioController;
        audio.playBg(AudioClip.Create("menu", 60));
        audio.onClickMusicBtn();
        audio.onClickEffectBtn();
        // A silence flag of 1 means muted. Music keeps playing at volume 0.
        Assert.Equal((1, 1, 0f), (audio.musicSilence, audio.effectSilence, audio.bgMusic.volume));
        Assert.True(audio.bgMusic.isPlaying);
        audio.setBgVolume(1);
        Assert.Equal(0f, audio.bgMusic.volume);
        audio.playBg(AudioClip.Create("boss", 60), 0, true);
        // While muted, setBgVolume and a new track both stay at 0. Effects from customPlay also
        // start at 0, and both flags are saved to PlayerPrefs.
        Assert.Equal(0f, audio.bgMusic.volume);
        Assert.Equal(0f, audio.customPlay(AudioClip.Create("shot", 1)).volume);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt(Config.CACHE_MUSIC_ON), PlayerPrefs.GetInt(Config.CACHE_EFFECT_ON)));
        audio.onClickMusicBtn();
        audio.onClickEffectBtn();
        // Toggling each button again restores volume 1 for music and for new effects.
        Assert.Equal(1f, audio.bgMusic.volume);
        Assert.Equal(1f, audio.customPlay(AudioClip.Create("shot", 1)).volume);
    }

    [Fact]
    public void ScoreRollingRollsUpInSteps()
    {
        ScoreRolling score = EngineHost.Create<ScoreRolling>();
        score.showScore(10, false);
        Assert.Equal("10", score.scoreTxt.text);
        // The third argument is the step per frame: one step moves the display from 10 to 15, and
        // by 0.2 s it reaches the target of 30.
        score.addScore(20, true, 5);
        EngineHost.Step();
        Assert.Equal("15", score.scoreTxt.text);
        Run(0.2f);
        Assert.Equal(("30", 30), (score.scoreTxt.text, score.targetScore));
        // Going down from 30 to 20 updates text and target at once, with no rolling.
        score.showScore(20, true);
        Assert.Equal(("20", 20), (score.scoreTxt.text, score.targetScore));
    }

    [Fact]
    public void ScoreRollingJumpsWhenAskedAndSyncsWhenHidden()
    {
        ScoreRolling score = EngineHost.Create<ScoreRolling>();
        score.showScore(100, true, 10);
        EngineHost.Step();
        // A non-animated showScore cancels the roll that is under way. Half a second later the
        // text still reads 7.
        score.showScore(7, false);
        Run(0.5f);
        Assert.Equal("7", score.scoreTxt.text);
        score.showScore(50, true);
        // Hiding the widget jumps the text to the target. While hidden, animated adds also apply
        // at once (50+30=80).
        score.hide();
        Assert.Equal("50", score.scoreTxt.text);
        score.addScore(30, true);
        Assert.Equal(("80", 80), (score.scoreTxt.text, score.targetScore));
        score.show();
        score.addScore(1, false);
        Assert.Equal("81", score.scoreTxt.text);
    }

    [Fact]
    public void LoadBtnFillsAsTheCooldownRunsOut()
    {
        LoadBtn btn = EngineHost.Create<LoadBtn>();
        EngineHost.Step();
        Assert.Equal(1f, btn.cd.fillAmount);
        btn.startCD(5);
        // onUpdate takes the seconds left, and fill is one minus left over total: 5 of 5 gives 0,
        // 2 of 5 gives 0.6.
        btn.onUpdate(5);
        Assert.Equal(0f, btn.cd.fillAmount);
        btn.onUpdate(2);
        Assert.Equal(0.6f, btn.cd.fillAmount, 4);
        btn.onUpdate(-1);
        // One second past the end would give 1.2, which is held at 1.
        Assert.Equal(1f, btn.cd.fillAmount);
        btn.onUpdate(4);
        // stopCd sets the fill to full from any point in the cooldown.
        btn.stopCd();
        Assert.Equal(1f, btn.cd.fillAmount);
    }

    [Fact]
    public void HorizolLayoutEffectSlidesAndFadesInVisibleChildrenInTurn()
    {
        HorizolLayoutEffect layout = new GameObject("list").AddComponent<HorizolLayoutEffect>();
        layout.spacing = 100;
        layout.tweenDis = 50;
        layout.delay = 0.2f;
        layout.duration = 0.5f;
        layout.maxShowCount = 3;
        RectTransform[] items = Enumerable.Range(0, 3).Select(i =>
        {
            var rt = new GameObject("item" + i).AddComponent<RectTransform>();
            rt.SetParent(layout.transform, false);
            rt.anchoredPosition = new Vector2(999, 7);
            return rt;
        }).ToArray();
        // The inactive middle child is skipped, so only items 0 and 2 are placed.
        items[1].gameObject.SetActive(false);
        layout.refreshList();
        // Right after refresh, each visible child sits tweenDis (50) right of its final x, here
        // -100 and 0. The y of 7 is kept, and the x of 999 is replaced.
        Assert.Equal(new Vector2(-50, 7), items[0].anchoredPosition);
        Assert.Equal(new Vector2(50, 7), items[2].anchoredPosition);
        Run(0.3f);
        Assert.True(items[0].GetComponent<CanvasGroup>().alpha > 0);
        // Children start in turn: at 0.3 s the first is fading in, while item 2 is still at alpha
        // 0.
        Assert.Equal(0f, items[2].GetComponent<CanvasGroup>().alpha);
        Run(1);
        Assert.Equal(new Vector2(-100, 7), items[0].anchoredPosition);
        Assert.Equal(new Vector2(0, 7), items[2].anchoredPosition);
        Assert.Equal(1f, items[2].GetComponent<CanvasGroup>().alpha);
        // The skipped child never gets a CanvasGroup.
        Assert.Null(items[1].GetComponent<CanvasGroup>());
        // From startIdx 1, only the children that are there are laid out.
        layout.startIdx = 1;
        layout.refreshList();
        // x 50 is tweenDis right of 0, the final x item 2 reached in the first layout.
        Assert.Equal(new Vector2(50, 7), items[2].anchoredPosition);
    }
}
