/*
 * Tests the boss enemies placed in level 2's first action step: the opening scan, hits landing
 * only in the weak posture, move timing after a hit, breaking out of a loop, death, and RandomBoss
 * parts. Boss<T> keeps one sequence per test, from Scenes.Level(2, 0) unless the test has already
 * set seq, and puts the boss under that sequence's first soldier list. Each test then advances
 * time with Run, or frame by frame with EngineHost.Step, and asserts on the boss, the BossBar, the
 * time scale, the camera and the sequence's action index. RandomBoss animations are ended by hand
 * through aniStatus.onActionComplete, so every explosion and guard is checked one step at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Op = SoldierAction.operationType;

public class BossTests : GameTest
{
    /// <summary>
    /// Set once per test, by the first Boss call or by the test itself beforehand; every boss is
    /// placed under its first action's soldierList.
    /// </summary>
    ActionSequence seq;
    Transform Step => seq._actionList[0].soldierList;
    static BossBar Bar => HeadFactory.instance.bossBar;
    static AnalyseView Scan => GameManager.instance.mainUI.analyseView;
    /// <summary>
    /// A movement step lasting d seconds toward x, at depth z = 15, where every boss here is
    /// placed.
    /// </summary>
    static SoldierAction Move(float d, float x) => Scenes.Act(Op.movement, d, new Vector3(x, 0, 15));
    static SoldierAction Pause(float d) => Scenes.Act(Op.pause, d);
    /// <summary>
    /// True while any playing AudioSource under the game pool has the boss's weakAudio clip.
    /// </summary>
    static bool WeakSound(Boss b) => GameManager.instance.gamePool.GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying && a.clip == b.weakAudio);
    /// <summary>
    /// Checks the current state on layer 0 of the RandomBoss's animator, by name.
    /// </summary>
    static bool Is(RandomBoss rb, string state) => rb.aniStatus.ani.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// Places the boss at (0, 0, 15) with normal attack, the given hp and steps, then sets
    /// weakPoint, the posture whose hits the first test expects to land.
    /// </summary>
    T Boss<T>(int hp, RoleActions weak, params SoldierAction[] steps) where T : Soldier
    {
        seq = seq ?? Scenes.Level(2, 0);
        T b = Scenes.Soldier<T>(Step, new Vector3(0, 0, 15), hp, AttackType.normal, null, steps);
        b.GetComponent<SoldierData>().weakPoint = weak;
        return b;
    }

    RandomBoss RB(params SoldierAction[] steps)
    {
        // Every hit part reacts with jump, which the tests end by hand; the hp of 2 passed here is
        // not what the boss ends up with (see the first RandomBoss test).
        var rb = Boss<RandomBoss>(2, RoleActions.NULL, steps);
        foreach (BossHitPart p in rb.hitPartList) p.hitAction = RoleActions.jump;
        return rb;
    }

    [Fact]
    public void BossIsScannedWhileTheLevelWaitsThenIsHurtOnlyInItsWeakPosture()
    {
        // Weak in idle; moves for 1 s to x = 1, then pauses for 10 s.
        var b = Boss<Boss>(5, RoleActions.idle, Move(1, 1), Pause(10));
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Scan.gameObject.activeSelf);
        Assert.Equal(0, b.transform.localPosition.x);
        Assert.True(Bar.gameObject.activeSelf);
        Assert.Equal(5, Bar.bar.maxVal);
        Run(3);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(common.DataManager.instance.doc["text110"].ToString(), Scan.content.text);
        Assert.Equal(new Vector3(0, 0, 5), Camera.main.transform.position);
        // A hit before the weak sound plays is refused. Once the sound plays, a hit of 2 takes hp
        // from 5 to 3 and stops the sound, which plays again half a second later.
        Assert.False(b.hurt(2, null));
        Assert.Equal(5, b.hp);
        Assert.False(WeakSound(b));
        Run(1);
        Assert.True(WeakSound(b));
        Assert.True(b.hurt(2, null));
        Assert.False(WeakSound(b));
        Run(0.5f);
        Assert.True(WeakSound(b));
        Assert.Equal(3, b.hp);
        Assert.Equal(3, Bar.bar.val);
    }

    [Fact]
    public void AHitShortensTheMoveSoItEndsOnScheduleGoingOnFromWhereItStands()
    {
        // Weak while walking, so the hit below lands during the 3 s move to x = 3.
        var b = Boss<Boss>(5, RoleActions.walk, Move(3, 3), Pause(10));
        b.datas.GetComponent<SoldierSpriteData>().hit = new Vector3(8, 11, 8); // 0.5 s of hit frames
        Run(1);
        float start = Time.timeSinceLevelLoad;
        Run(3.5f);
        float x = b.transform.localPosition.x;
        // The hit starts 0.5 s of hit frames, and the 0.4 s check shows the boss holding its x
        // through them.
        Assert.True(b.hurt(1, null));
        Run(0.4f);
        Assert.Equal(x, b.transform.localPosition.x);
        // The move started at `start` and lasts 3 s; paused and resumed it would end 0.5 s later.
        Run(start + 2.9f - Time.timeSinceLevelLoad);
        // At 2.9 s after start it has resumed but is short of 3; at 3.2 s it stands at 3 and
        // idles, so the held time was made up within the move rather than added on.
        Assert.True(b.transform.localPosition.x > x && b.transform.localPosition.x < 3);
        Run(0.3f);
        Assert.Equal(3, b.transform.localPosition.x);
        Assert.Equal(RoleActions.idle, b.ani.curPosture);
    }

    [Fact]
    public void TheLoopBreaksOnceHpFallsToBreakHP()
    {
        // The 3 given to the loop step is the hp the test name calls breakHP: the loop runs two 1
        // s moves (to x = 1 and back to 0) and ends before the attack step.
        var b = Boss<Boss>(5, RoleActions.walk, Pause(0.1f), Scenes.Act(Op.loop, 0, default, 3), Move(1, 1), Move(1, 0),
            Scenes.Act(Op.loopEnd), Scenes.Act(Op.attack));
        var rewind = GameManager.instance.mainUI.rewindView.gameObject;
        Run(6);
        Assert.Equal(RoleActions.walk, b.ani.curPosture);
        // 5 - 1 = 4 keeps the boss walking in the loop and the rewind view hidden; 4 - 1 = 3
        // reaches breakHP, and the rewind view is up within 0.5 s.
        Assert.True(b.hurt(1, null));
        Run(0.3f);
        Assert.Equal(RoleActions.walk, b.ani.curPosture);
        Assert.False(rewind.activeSelf);
        Assert.True(b.hurt(1, null));
        Run(0.5f);
        Assert.True(rewind.activeSelf);
    }

    [Fact]
    public void TheBossDeathStopsTheRestOfItsStepAndTheLevelGoesOn()
    {
        // Set before the Boss call, so Boss keeps sequence 1 instead of loading sequence 0.
        seq = Scenes.Level(2, 1);
        var b = Boss<Boss>(2, RoleActions.idle, Pause(10));
        b.isScaleWhenDie = true;
        Run(4);
        GameSetting setting = GameManager.instance.setting;
        int coins = setting.myCoin;
        // An overkill hit of 5 against 2 hp is accepted.
        Assert.True(b.hurt(5, null));
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(Bar.gameObject.activeSelf);
        Assert.Equal(coins + 1, setting.myCoin);
        Run(2);
        Assert.Equal(1, Time.timeScale);
        Assert.False(b.alive);
        Assert.False(Step.GetChild(0).gameObject.activeSelf);
        // Index 1 shows the sequence went on to its next action although the boss's 10 s pause had
        // not run out.
        Assert.Equal(1, seq.actionIdx);
    }

    [Theory]
    [InlineData(4f, true)]
    [InlineData(0f, false)]
    public void BossWithDeadPoseWalksOffBeforeTheLevelGoesOn(float endX, bool walks)
    {
        // With endX 4 and speed 2, the dead boss needs 4 / 2 = 2 s to walk from x = 0. After 0.5 s
        // it is still walking and the sequence waits at action 0. With endX 0 it is already at its
        // end and goes at once.
        var b = Boss<BossWithDeadPose>(1, RoleActions.idle, Pause(10));
        b.endPosition = new Vector3(endX, 0, 15);
        b.speed = 2;
        Run(4);
        Assert.True(b.hurt(1, null));
        Run(0.5f);
        Assert.Equal(walks, b.gameObject.activeSelf);
        if (walks)
        {
            Assert.Equal(RoleActions.walk, b.ani.curPosture);
            Assert.Equal(0, seq.actionIdx);
            // Two more seconds cover the rest of the walk.
            Run(2);
        }
        Assert.False(b.gameObject.activeSelf);
        // In both cases it ends hidden exactly at endX, and the sequence moves on.
        Assert.Equal(endX, b.transform.localPosition.x);
        Assert.Equal(1, seq.actionIdx);
    }

    [Fact]
    public void RandomBossLosesItsPartsOneExplosionAtATimeThenDies()
    {
        var rb = RB(Move(2, 2), Pause(10));
        var p = rb.hitPartList;
        Run(1);
        // 6 is 2 hp for each of three hit parts; the later hit of 9 drains the last 4 through
        // parts 1 and 2.
        Assert.Equal(6, rb.hp);
        Assert.Equal(6, Bar.bar.maxVal);
        // A hit on the body's own transform, not a part, is refused. A hit of 5 on part 0 takes
        // only that part's 2 hp and starts its jump.
        Assert.False(rb.hurt(1, rb.transform));
        Assert.True(rb.hurt(5, p[0].transform));
        Assert.Equal(4, rb.hp); // overkill counts only the part's 2 hp
        Assert.True(Is(rb, "jump"));
        // While part 0's jump is on, another hit on it is refused.
        Assert.False(rb.hurt(1, p[0].transform));
        float x = rb.transform.localPosition.x;
        // Only when the jump is reported complete is part 0 hidden and its replacement sprite
        // shown.
        rb.aniStatus.onActionComplete(RoleActions.jump);
        Assert.False(p[0].gameObject.activeSelf);
        Assert.Equal(p[0].replaceSpr, p[0].replacePart.sprite);
        Run(1);
        // The boss stands idle at the same x for the next second, though its 2 s move to x = 2 had
        // time left.
        Assert.Equal(x, rb.transform.localPosition.x);
        Assert.True(Is(rb, "idle"));
        // A hit of 9 without a part takes the last 4 hp and kills it at once. Parts 1 and 2 still
        // explode one per completed jump, and only after the second does the die animation start.
        Assert.True(rb.hurt(9, null));
        Assert.False(rb.alive);
        Assert.False(rb.hurt(9, null));
        rb.aniStatus.onActionComplete(RoleActions.jump);
        Assert.False(p[1].gameObject.activeSelf);
        Assert.True(p[2].gameObject.activeSelf);
        rb.aniStatus.onActionComplete(RoleActions.jump);
        Assert.False(p[2].gameObject.activeSelf);
        Assert.True(Is(rb, "die"));
        // The sequence moves on only once the die animation is reported complete.
        Assert.Equal(0, seq.actionIdx);
        rb.aniStatus.onActionComplete(RoleActions.die);
        Assert.Equal(1, seq.actionIdx);
    }

    [Fact]
    public void RandomBossGuardsFirstWhenHitsInARowReachProtectBlood()
    {
        var rb = RB(Move(5, 2), Pause(10));
        rb.protectBlood = 3;
        rb.protectAction = RoleActions.laugh;
        var p = rb.hitPartList;
        Run(1);
        // Hits of 1 on parts 0 and 1 count 2 toward protectBlood 3 and leave the boss walking.
        rb.hurt(1, p[0].transform);
        rb.hurt(1, p[1].transform);
        Assert.True(Is(rb, "walk"));
        rb.hurt(1, p[0].transform); // kills part 0 and reaches 3: the guard comes first
        Assert.True(Is(rb, "laugh"));
        // Completing the guard leaves part 0 shown, although its 2 hp are gone.
        rb.aniStatus.onActionComplete(RoleActions.laugh);
        Assert.True(Is(rb, "walk"));
        Assert.True(p[0].gameObject.activeSelf);
        rb.hurt(1, p[1].transform); // the count began again; part 1 explodes, then part 0
        Assert.True(Is(rb, "jump"));
        rb.aniStatus.onActionComplete(RoleActions.jump);
        Assert.False(p[1].gameObject.activeSelf);
        Assert.True(p[0].gameObject.activeSelf);
        rb.aniStatus.onActionComplete(RoleActions.jump);
        Assert.False(p[0].gameObject.activeSelf);
        Assert.True(Is(rb, "idle"));
        // 6 - 4 = 2: two parts of 2 hp each are gone.
        Assert.Equal(2, rb.hp);
    }

    [Fact]
    public void RandomBossPartCallsMembersIn()
    {
        // Every part is set to call the hidden group, so the attack step plays call. The member
        // appears only when the attack frame is reported through onAttack.
        var rb = RB(Scenes.Act(Op.attack), Pause(10));
        var group = new GameObject("called").transform;
        group.SetParent(Step, false);
        group.gameObject.SetActive(false);
        // Stands at x = 3 inside the hidden group, so it is not shown until called.
        var m = Scenes.Soldier(group, new Vector3(3, 0, 15));
        foreach (BossHitPart p in rb.hitPartList)
        {
            p.attackType = AttackType.calling;
            p.attackAction = RoleActions.call;
            p.callingList = group;
        }
        Run(1);
        Assert.True(Is(rb, "call"));
        Assert.False(m.shown);
        rb.aniStatus.onAttack();
        Assert.True(group.gameObject.activeSelf && m.shown);
        rb.aniStatus.onActionComplete(RoleActions.call);
        Assert.True(Is(rb, "idle"));
        Run(0.5f);
        // Once called, the member moves past x = 3 within half a second.
        Assert.True(m.transform.localPosition.x > 3);
    }

    [Fact]
    public void RandomBossIsScannedAtItsAnalyseIdxAndItsPartsFlash()
    {
        // Per the test name, the scan waits for analyseIdx 2: time still runs at 1 s and has
        // stopped by 2 s.
        var rb = RB(Move(1, 1), Pause(10));
        var d = rb.analyseData = rb.gameObject.AddComponent<AnalyseData>();
        d.size = new Vector2(2, 3);
        d.analyseTxt = "text110";
        d.analyseIdx = 2;
        d.boss = rb;
        Run(1);
        Assert.Equal(1, Time.timeScale);
        Run(1);
        Assert.Equal(0, Time.timeScale);
        // The camera has left its rest position at (0, 0, 5) for the scan.
        Assert.NotEqual(new Vector3(0, 0, 5), Camera.main.transform.position);
        var shiny = rb.hitPartList[0].shinyPart;
        bool flashed = false;
        float boxY = 0, baseY = 0;
        // Steps one host frame at a time while the scan holds time at 0. It notes whether part 0's
        // shiny part ever wears the whiteScale material, and where the box stands.
        while (Time.timeScale == 0)
        {
            EngineHost.Step();
            flashed |= shiny.material == GameManager.instance.prefabSetting.whiteScale;
            // boxY is taken on the first frame the box is active with a nonzero y. baseY is the
            // screen y of a point 1.5 above the boss, turned into UI units by dividing by
            // UIModule's scale.
            if (!Scan.anylayseBox.gameObject.activeSelf || boxY != 0) continue;
            boxY = Scan.anylayseBox.anchoredPosition.y;
            baseY = Camera.main.WorldToScreenPoint(rb.transform.position + new Vector3(0, 1.5f, 0)).y / common.UIModule.instance.scale;
        }
        Assert.True(flashed);
        // The box rises from the boss's feet: its centre is half its height (3) above them.
        Assert.Equal(baseY, boxY, 2);
        Assert.Equal(common.DataManager.instance.doc["text110"].ToString(), Scan.content.text);
        Assert.Equal(new Vector3(0, 0, 5), Camera.main.transform.position);
    }
}
