/*
 * Drives the drama, fog, typed-text and guide components through the engine host, one fresh game
 * per test, and checks what they leave on cameras, UI, audio, animators and time scale. Most tests
 * build a scene with Scenes.Basics or Scenes.Level, create a component with EngineHost.Create,
 * call its public steps in the order a scene would, and advance time with Run or EngineHost.Step
 * between checks. Expected texts are read from the loaded document through Doc, so the assertions
 * follow whatever the data holds. The Mask helper builds the GuideMask that both guide tests
 * share.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DramaTests : GameTest
{
    /// <summary>
    /// Looks up a text by its document key, so an assertion compares against the data rather than a
    /// copied string.
    /// </summary>
    static string Doc(string k) => common.DataManager.instance.doc[k].ToString();

    [Fact]
    public void TVBossSwapsCameraPlaysAudioTalksAndGivesBack()
    {
        Scenes.Basics();
        var ui = EngineHost.Create<MainUI>();
        var cam = Camera.main;
        cam.fieldOfView = 45;
        var decal = cam.gameObject.AddComponent<ProjZombie.Decal>();
        var tv = EngineHost.Create<TVBoss>();
        tv.dramaCamera.enabled = false;
        // The boss gets an animation component and one 8×8 sprite here, so dramaPlay and talk have
        // a role to act on.
        tv.boss.go = null;
        tv.boss.ani = tv.boss.gameObject.AddComponent<SoldierAnimation>();
        tv.boss.gameObject.AddComponent<SoldierSpriteData>().spriteList = new[] { Sprite.Create(new Rect(0, 0, 8, 8)) };

        tv.startDrama();
        // A culling mask of 0 makes the main camera draw nothing while the drama camera takes over
        // at the main camera's field of view of 45.
        Assert.Equal(0, cam.cullingMask);
        Assert.True(tv.dramaCamera.enabled);
        Assert.Equal(45, tv.dramaCamera.fieldOfView);
        Assert.Equal(1, tv.ani.GetInteger("isPlaying"));
        Assert.False(decal.enabled);
        Assert.Equal(GameManager.GameStatus.stop, GameManager.instance.curStatus);

        tv.dramaPlay(RoleActions.laugh);
        tv.setOrderInLayer(5);
        Assert.Equal(RoleActions.laugh, tv.boss.ani.curAction);
        Assert.Equal(5, tv.boss.GetComponent<SpriteRenderer>().sortingOrder);
        tv.playBossAudio();
        var bg = GameManager.instance.audioController.bgMusic;
        Assert.True(bg.isPlaying && bg.clip == tv.bossAudio);

        tv.talk("Welcome to my show");
        Assert.Equal(RoleActions.talk, tv.boss.ani.curAction);
        Assert.Equal("Welcome to my show", ui.talkTxt.text);
        Assert.True(ui.talkTxt.gameObject.activeSelf);
        Assert.True(tv.talkAudioObj.isPlaying);
        tv.stopTalkAudio();
        Assert.False(tv.talkAudioObj.isPlaying);
        // Unlike a machineTalk line, which goes after about three seconds in the next test, a line
        // shown by key is still up after four seconds; endDrama2 hides it.
        tv.talkByIdx("text103");
        Run(4);
        Assert.Equal(Doc("text103"), ui.talkTxt.text);
        Assert.True(ui.talkTxt.gameObject.activeSelf);

        tv.endDrama2();
        // A mask of -1 has every layer bit set, so the main camera draws all layers again.
        Assert.Equal(-1, cam.cullingMask);
        Assert.False(tv.dramaCamera.enabled);
        Assert.True(decal.enabled);
        Assert.False(tv.gameObject.activeSelf);
        Assert.False(ui.talkTxt.gameObject.activeSelf);
        Assert.Equal(GameManager.GameStatus.play, GameManager.instance.curStatus);
    }

    [Fact]
    public void ADramaHoldsTheLevelAndEndDramaLetsItGoOn()
    {
        var seq = Scenes.Level(2, 1);
        var d = EngineHost.Create<Drama>();
        Run(1);
        d.startDrama();
        // While the drama runs, a hit does not open the rewind panel, and clearing step 0 does not
        // move the sequence on; endDrama moves actionIdx from 0 to 1.
        GameManager.instance.onAttack(DeadReason.Attack);
        Assert.False(GameManager.instance.mainUI.rewindView.gameObject.activeSelf);
        seq._actionList[0].soldierList.GetComponentInChildren<Soldier>().hurt(99, null);
        Run(3);
        Assert.Equal(0, seq.actionIdx);
        d.endDrama();
        Assert.Equal(1, seq.actionIdx);
    }

    [Fact]
    public void TalkGoesAfterTalkTimeAndTalkEndClearsAKeptLine()
    {
        Scenes.Basics();
        var ui = EngineHost.Create<MainUI>();
        var d = EngineHost.Create<Drama>();
        d.machineTalk("Run!");
        // The line is still up at 2.9 s and gone by 3.1 s, which puts its lifetime between those
        // two.
        Run(2.9f);
        Assert.True(ui.talkTxt.gameObject.activeSelf);
        Run(0.2f);
        Assert.False(ui.talkTxt.gameObject.activeSelf);
        d.talkByIdx("text26");
        Assert.True(ui.talkTxt.gameObject.activeSelf);
        d.talkEnd();
        Assert.False(ui.talkTxt.gameObject.activeSelf);
    }

    [Fact]
    public void DramaAudioKeepsTheNewestSourcePerClip()
    {
        Scenes.Basics();
        var d = EngineHost.Create<Drama>();
        AudioSource[] Playing() => GameManager.instance.gamePool.GetComponentsInChildren<AudioSource>()
            .Where(s => s.isPlaying && s.clip == d.audios[0]).ToArray();
        // Stopping a clip that has no source yet is the first call, so StopAudio must cope with
        // nothing playing.
        d.StopAudio(0);
        d.playAudioLoop(0);
        Run(2);
        Assert.Single(Playing());
        // A looping source and a one-shot source for the same clip play side by side; StopAudio
        // then stops one and leaves the looping one.
        d.playAudio(0);
        Assert.Equal(2, Playing().Length);
        d.StopAudio(0);
        Assert.Single(Playing());
        Assert.True(Playing()[0].loop);

        // Music silenced in the settings stays silent when a drama stops and recovers it.
        AudioController a = GameManager.instance.audioController;
        // Turning music off in the settings, then stopping and recovering it, leaves bgMusic
        // playing at volume 0.
        a.onClickMusicBtn();
        d.stopBgMusic();
        Run(0.5f);
        d.recoverBgMusic();
        Run(0.5f);
        Assert.True(a.bgMusic.isPlaying);
        Assert.Equal(0, a.bgMusic.volume);
    }

    [Fact]
    public void RolesPlayTheirActionsOnSpriteAndStateMachineSoldiers()
    {
        var d = EngineHost.Create<Drama>();
        // One 8×8 sprite gives the sprite soldier something to play before its action and sorting
        // order are checked.
        d.curSoldier.gameObject.AddComponent<SoldierSpriteData>().spriteList = new[] { Sprite.Create(new Rect(0, 0, 8, 8)) };
        d.playSpriteRole(RoleActions.walk);
        Assert.Equal(RoleActions.walk, d.curSoldier.curAction);
        d.setRenderOrderInLayer(7);
        Assert.Equal(7, d.curRenderer.sortingOrder);

        var role = EngineHost.Create<DramaRoleMachine>();
        d.curMachineSoldier = role.soldierAni;
        role.dramaPlay(RoleActions.call);
        Assert.True(role.soldierAni.ani.GetCurrentAnimatorStateInfo(0).IsName("call"));
        // The call action is completed before the drama asks the same soldier for laugh through
        // curMachineSoldier.
        role.soldierAni.onActionComplete(RoleActions.call);
        d.playMachineRole(RoleActions.laugh);
        Assert.True(role.soldierAni.ani.GetCurrentAnimatorStateInfo(0).IsName("laugh"));
    }

    [Fact]
    public void StateMachineHandlersFireOnEventsAndAFinishedReplay()
    {
        var m = EngineHost.Create<SoldierStateMachine>();
        int done = 0, hits = 0;
        // Both handlers run once on their events, giving (1, 1).
        m.play(RoleActions.attack, 1, false, g => done++, () => hits++);
        m.onAttack();
        m.onActionComplete(RoleActions.attack);
        Assert.Equal((1, 1), (done, hits));
        // The +10 handler, given while the attack is still running, never runs; the +100 one runs
        // inside the play call made 1.1 s later, taking done from 1 to 101.
        m.play(RoleActions.attack, 1, false, g => done += 10);
        Assert.Equal(1, done);
        Run(1.1f);
        m.play(RoleActions.attack, 1, false, g => done += 100);
        Assert.Equal(101, done);
        // The last two plays pass no attack handler, so hits stays 1, and a completion for hit
        // leaves the attack's count alone.
        m.onAttack();
        Assert.Equal(1, hits);
        m.onActionComplete(RoleActions.hit);
        Assert.Equal(101, done);
    }

    [Fact]
    public void DramaTextTypesInAndKeepsEarlierLines()
    {
        var t = EngineHost.Create<DramaText>();
        t.startShow("text43");
        Run(0.3f);
        // xUnit's StartsWith takes the expected start first, so this checks the typed text is a
        // leading part of the full line.
        Assert.StartsWith(t.content.text, Doc("text43"));
        Assert.NotEqual(Doc("text43"), t.content.text);
        // Each frame until the line is complete, capped at 5 s of game time, a colour tag is never
        // shown open without its closing tag.
        while (t.content.text != Doc("text43") && Time.time < 5)
        {
            EngineHost.Step();
            Assert.Equal(t.content.text.Contains("<color"), t.content.text.Contains("</color>"));
        }
        Assert.Equal(Doc("text43"), t.content.text);
        t.startShow("text26");
        Run(1);
        // A second startShow adds to the earlier line; cleanLastText makes the next line start
        // from empty.
        Assert.Equal(Doc("text43") + Doc("text26"), t.content.text);
        t.cleanLastText();
        t.startShow("text27");
        Run(1);
        Assert.Equal(Doc("text27"), t.content.text);
    }

    [Fact]
    public void EventTriggerSetsStatusUntilAStatusRepeats()
    {
        var e = EngineHost.Create<EventTrigger>();
        var data = new ActionData();
        // After 2 then 3 the animator holds 3 while data.lastTriggerParam holds 2; once 3 is sent
        // again, 5 changes neither.
        e.trigger(data, 2);
        e.trigger(data, 3);
        Assert.Equal(3, e.ani.GetInteger("status"));
        Assert.Equal(2, data.lastTriggerParam);
        e.trigger(data, 3);
        e.trigger(data, 5);
        Assert.Equal(3, e.ani.GetInteger("status"));
        Assert.Equal(2, data.lastTriggerParam);
    }

    [Fact]
    public void FogDarkensTheDecalHalosSoldiersAndSwapsSpriteMaterials()
    {
        var seq = Scenes.Level(1, 1);
        var decal = Camera.main.gameObject.AddComponent<ProjZombie.Decal>();
        var fog = EngineHost.Create<FightFog>();
        decal.decalMaterials = new[] { new Material(fog.mixWithDecalShader) };
        var spr = new GameObject("wall").AddComponent<SpriteRenderer>();
        spr.gameObject.AddComponent<FightFogChangeMat>();
        var mat = spr.sharedMaterial;
        // One frame lets the sprite's FightFogChangeMat start before the fog begins.
        EngineHost.Step();

        // Starting the fog darkens the decal, moves it to the Fog layer, swaps its shader and puts
        // the registered sprite on the decal's material.
        fog.startFog();
        Assert.Equal(Color.black, decal.decalBGColor);
        Assert.Equal(LayerMask.NameToLayer("Fog"), decal.decalLayer);
        Assert.Same(fog.fogShader, decal.decalMaterials[0].shader);
        Assert.Same(decal.decalMaterials[0], spr.sharedMaterial);
        Run(1);
        var s = seq._actionList[0].soldierList.GetComponentInChildren<Soldier>();
        var halo = fog.soldierAndHalor[s.transform];
        // The halo is a child of the soldier, one unit up, on the Fog layer; the soldier's death
        // hides it and takes its entry out of soldierAndHalor.
        Assert.Same(s.transform, halo.parent);
        Assert.Equal(new Vector3(0, 1, 0), halo.localPosition);
        Assert.Equal(LayerMask.NameToLayer("Fog"), halo.gameObject.layer);
        s.hurt(99, null);
        Run(2);
        Assert.False(halo.gameObject.activeSelf);
        Assert.Empty(fog.soldierAndHalor);

        // Ending the fog restores the Decal layer, the mix shader, a white colour and the sprite's
        // own material.
        fog.endFog();
        Assert.Equal(LayerMask.NameToLayer("Decal"), decal.decalLayer);
        Assert.Same(fog.mixWithDecalShader, decal.decalMaterials[0].shader);
        Assert.Equal(Color.white, decal.decalMaterials[0].color);
        Assert.Same(mat, spr.sharedMaterial);
    }

    [Fact]
    public void FogHalosOnlyWhileFoggedOneEachAndRemovesAreSafe()
    {
        Scenes.Basics();
        var decal = Camera.main.gameObject.AddComponent<ProjZombie.Decal>();
        decal.decalMaterials = new Material[0];
        var fog = EngineHost.Create<FightFog>();
        var t = new GameObject("soldier").AddComponent<BoxCollider>().transform;
        var spr = new GameObject("wall").AddComponent<SpriteRenderer>();
        var mat = spr.sharedMaterial;
        fog.addChangeItem(spr);
        // A soldier reported before startFog gets no halo.
        GameManager.instance.onNewSoldierFog(t);
        Assert.Empty(fog.soldierAndHalor);
        fog.startFog();
        // With no decal materials, starting the fog leaves the registered sprite's material
        // unchanged.
        Assert.Same(mat, spr.sharedMaterial);
        GameManager.instance.onNewSoldierFog(t);
        // Reporting the same soldier twice gives it one child, and removing it twice leaves an
        // empty map.
        GameManager.instance.onNewSoldierFog(t);
        Assert.Equal(1, t.childCount);
        fog.removeFog(t);
        fog.removeFog(t);
        Assert.Empty(fog.soldierAndHalor);
    }

    static GuideMask Mask()
    {
        var m = EngineHost.Create<GuideMask>();
        m.gameObject.AddComponent<RectTransform>();
        // Four mask rectangles, which the guide mask sizes to cover the screen around its box.
        m.masks = Enumerable.Range(0, 4).Select(i => EngineHost.Create<Image>("mask" + i, m.transform).rectTransform).ToArray();
        m.gameObject.SetActive(false);
        return m;
    }

    [Fact]
    public void GuideMaskFramesAUIElementAndASupplyItem()
    {
        Scenes.Basics();
        var m = Mask();
        var el = new GameObject("btn").AddComponent<RectTransform>();
        el.sizeDelta = new Vector2(100, 50);
        el.anchoredPosition = new Vector2(200, 0);
        m.draw(el, "Tap to reload");
        EngineHost.Step();
        float w = common.UIModule.instance.actualWidth, h = common.UIModule.instance.actualHeight, s = common.UIModule.instance.scale;
        Assert.Equal(new Vector2(w, h), m.GetComponent<RectTransform>().sizeDelta);
        Assert.True(m.gameObject.activeSelf && m.cg.alpha == 1);
        Assert.Equal("Tap to reload", m.guideTxt.text);
        // The 100×50 element gives a 116×66 box: 16 wider and taller, and centred on the element
        // at x = w/2 + 200, so 8 on each side.
        Assert.Equal(new Vector2(116, 66), m.box.sizeDelta);
        Assert.Equal(w / 2 + 200, m.box.anchoredPosition.x, 2);
        Assert.Equal(h / 2, m.box.anchoredPosition.y, 2);
        // The four masks cover the screen minus the box: w·h − 116·66.
        Assert.Equal(w * h - 116 * 66, m.masks.Sum(r => r.sizeDelta.x * r.sizeDelta.y), 0);
        // 58 is half the box width, so the text sits left of the box's left edge.
        Assert.True(m.guideTxt.GetComponent<RectTransform>().anchoredPosition.x < w / 2 + 200 - 58);

        var item = EngineHost.Create<SupplyFloatItem>();
        item.transform.position = new Vector3(-8, 0, 20);
        m.draw(item, "Shoot the supply");
        // For a supply item the box is centred on the sprite point 4 units up, taken to screen
        // space and divided by the UI scale; the text then goes to the right of the box.
        var c = Camera.main.WorldToScreenPoint(item.itemSpr.transform.TransformPoint(new Vector3(0, 4, 0))) / s;
        Assert.Equal(c.x, m.box.anchoredPosition.x, 1);
        Assert.Equal(c.y, m.box.anchoredPosition.y, 1);
        Assert.True(m.guideTxt.GetComponent<RectTransform>().anchoredPosition.x > m.box.anchoredPosition.x);
    }

    [Fact]
    public void GuideStepMasksTheSoldierAndHoldsTheGameUntilTheHotZoneIsTapped()
    {
        var seq = Scenes.Level(1, 0);
        var m = Mask();
        m.box.gameObject.AddComponent<Button>().onClick.AddListener(m.onClickHotZone);
        // The soldier's first action is the guide and its second a pause of 5.
        var s = Scenes.Soldier(seq._actionList[0].soldierList, new Vector3(0, 0, 15), 3, AttackType.normal, null,
            Scenes.Act(SoldierAction.operationType.guide), Scenes.Act(SoldierAction.operationType.pause, 5));
        s.isForGuide = true;
        var g = s.gameObject.AddComponent<Guide>();
        g.mask = m;
        g.txt = "text103";
        // A size of (2, 3) centres the box 1.5 units above the soldier, half the height.
        g.size = new Vector2(2, 3);
        Run(1);
        Assert.True(m.gameObject.activeSelf);
        Assert.Equal(Doc("text103"), m.guideTxt.text);
        var c = Camera.main.WorldToScreenPoint(s.transform.position + new Vector3(0, 1.5f, 0)) / common.UIModule.instance.scale;
        Assert.Equal(c.x, m.box.anchoredPosition.x, 1);
        Assert.Equal(c.y, m.box.anchoredPosition.y, 1);
        // The guide holds the game at a time scale of 0.
        Assert.Equal(0, Time.timeScale);
        Run(1);
        // A tap on a mask does nothing; only a tap on the box restores the time scale, hides the
        // mask and clears onHotZoneClick.
        Pointer.Tap(m.masks[0].gameObject);
        Assert.Equal(0, Time.timeScale);
        Assert.True(m.gameObject.activeSelf);
        Pointer.Tap(m.box.gameObject);
        Assert.Equal(1, Time.timeScale);
        Assert.False(m.gameObject.activeSelf);
        Assert.Null(m.onHotZoneClick);
        Assert.True(s.alive && s.shown);
    }
}
