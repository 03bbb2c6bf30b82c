/*
 * Builds one-step levels with scripted soldiers, steps time with Run, and checks how the soldiers
 * move, appear, take hits, drop supplies and attack. Each soldier goes into the first action's
 * soldier list of Scenes.Level and plays SoldierActions built by Act. The rewind view becoming
 * active marks that the player was hit or a hostage was shot. Screen UI positions are compared
 * with Camera.main projections scaled by the UI's actual width and height. The later tests build
 * bombs, wounds and attack fields directly on fresh prefabs and drive their methods by hand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Op = SoldierAction.operationType;

public class SoldierTests : GameTest
{
    static GameManager gm => GameManager.instance;
    /// <summary>
    /// Active when the player is hit and also when a hostage is shot, so it serves as the failure
    /// signal.
    /// </summary>
    static bool RewindOpen => gm.mainUI.rewindView.gameObject.activeSelf;
    /// <summary>
    /// W and H turn viewport fractions into UI anchored positions.
    /// </summary>
    static float W => common.UIModule.instance.actualWidth;
    static float H => common.UIModule.instance.actualHeight;
    static Transform List(ActionSequence seq) => seq._actionList[0].soldierList;

    /// <summary>A one-step level whose soldier (10 ahead of the camera) plays the given script.</summary>
    static Soldier One(AttackType attack = AttackType.normal, params SoldierAction[] steps)
    {
        // With no steps the soldier walks to x 1, idles and then attacks, as the first fact shows.
        return Scenes.Soldier(List(Scenes.Level(1, 0)), new Vector3(0, 0, 15), 3, attack, null, steps);
    }

    /// <summary>
    /// The target point always has y 0 and z 15, the soldiers' own depth, so movement steps only
    /// change x.
    /// </summary>
    static SoldierAction Act(Op t, float d = 0.5f, float x = 0, int breakHP = 0) => Scenes.Act(t, d, new Vector3(x, 0, 15), breakHP);

    /// <summary>
    /// Takes the last component of that type in hierarchy order, which these facts treat as the
    /// newest spawn.
    /// </summary>
    static T Live<T>(Transform root) where T : Component => root.GetComponentsInChildren<T>().Last();

    [Fact]
    public void ASoldierWalksPausesAndAttacksWithItsBarOverItsHead()
    {
        Soldier s = One();
        // At 0.6 s the soldier is shown and walking. Its bar is parented to the head root but
        // still fully transparent.
        Run(0.6f);
        Assert.True(s.shown && s.alive);
        Assert.Equal(RoleActions.walk, s.ani.curAction);
        var bar = (SoldierBar)s.head;
        RectTransform rt = bar.bar.GetComponent<RectTransform>();
        Assert.Same(HeadFactory.instance.root, rt.parent);
        Assert.Equal(0, bar.cg.alpha);
        // By 1.6 s it has reached x 1 and idles. The bar sits at the head's viewport point times W
        // and H.
        Run(1);
        Assert.Equal(1, s.transform.localPosition.x, 3);
        Assert.Equal(RoleActions.idle, s.ani.curAction);
        Vector3 vp = Camera.main.WorldToViewportPoint(s.getHeadPos());
        Assert.Equal(vp.x * W, rt.anchoredPosition.x, 1);
        Assert.Equal(vp.y * H, rt.anchoredPosition.y, 1);
        // By 3.55 s it is attacking, but the player has not been hit yet.
        Run(1.95f);
        Assert.Equal(RoleActions.attack, s.ani.curAction);
        Assert.False(RewindOpen);
    }

    [Fact]
    public void ALoopRepeatsWhileHpIsAboveBreakHPAndGoesOnOnceItIsNot()
    {
        Soldier s = One(AttackType.normal, Act(Op.loop, 0, 0, 1), Act(Op.movement, 0.5f, 1), Act(Op.movement, 0.5f, -1),
            Act(Op.loopEnd), Act(Op.movement, 0.5f, -3));
        // While HP 3 stays above breakHP 1, the soldier keeps walking between 1 and -1 and
        // loopCount grows.
        Run(4.5f);
        Assert.InRange(s.transform.localPosition.x, -1, 1);
        Assert.Equal(RoleActions.walk, s.ani.curAction);
        Assert.True(s.actionSequence._actionList[0].loopCount >= 3);
        // A hit of 2 leaves HP 1, no longer above breakHP, so the loop ends. The lowest x over the
        // next 120 frames is -3.
        s.hurt(2, null);
        float least = 0;
        for (int i = 0; i < 120; i++) { EngineHost.Step(); least = Mathf.Min(least, s.transform.localPosition.x); }
        Assert.Equal(-3, least, 3);
        // The end of the list goes back to the loop, at index 0 here: the soldier walks it again.
        Assert.True(s.transform.localPosition.x > -3);
        Assert.Equal(RoleActions.walk, s.ani.curAction);
    }

    [Fact]
    public void ATapShootsTheSoldierUnderItWithTheEquippedGunWithinItsRange()
    {
        Transform list = List(Scenes.Level(1, 0));
        // near is at z 15 and far at z 70. Since One's soldier at z 15 is 10 ahead, the camera is
        // at z 5, so far is 65 away, beyond gun 1's range of 60.
        Soldier near = Scenes.Soldier(list, new Vector3(-2, 0, 15), 10, AttackType.normal, null, Act(Op.pause, 10));
        Soldier far = Scenes.Soldier(list, new Vector3(2, 0, 70), 10, AttackType.normal, null, Act(Op.pause, 10));
        gm.gunSetting.equipedGunId = 1; // power 6, range 60
        Run(0.6f);
        // Each tap aims at the screen projection of the soldier's collider centre.
        Vector3 At(Soldier s) => Camera.main.WorldToScreenPoint(s.transform.TransformPoint(s.GetComponent<BoxCollider>().center));
        UnityEngine.EventSystems.Pointer.Tap(At(near));
        // Power 6 takes near from 10 HP to 4 and shows a 6. While paused a tap does nothing; after
        // resume a second tap kills near and pays 1 coin.
        Assert.Equal(4, near.hp);
        Assert.Equal("6", HurtInfoModule.instance.hurtRoot.GetComponentInChildren<HurtText>().txt.text);
        gm.pause();
        UnityEngine.EventSystems.Pointer.Tap(At(near));
        Assert.Equal(4, near.hp);
        gm.resume();
        UnityEngine.EventSystems.Pointer.Tap(At(near));
        Assert.False(near.alive);
        Assert.Equal(1, gm.setting.myCoin);
        Run(1);

        UnityEngine.EventSystems.Pointer.Tap(At(far));
        // far is out of range and keeps 10 HP. A tap 200 pixels below the dead soldier hits
        // nothing, so no damage text exists.
        UnityEngine.EventSystems.Pointer.Tap(At(near) - new Vector3(0, 200, 0));
        Assert.Equal(10, far.hp);
        Assert.Empty(HurtInfoModule.instance.hurtRoot.GetComponentsInChildren<HurtText>());
    }

    [Fact]
    public void PlaybackWalksASoldierBackToWhereItStartedInAMovedParent()
    {
        Transform list = List(Scenes.Level(1, 0));
        // The list is offset to x 4, so playBack has to return the soldier to local x 0 rather
        // than world x 0.
        list.localPosition = new Vector3(4, 0, 0);
        Soldier s = Scenes.Soldier(list, new Vector3(0, 0, 15), 3, AttackType.normal, null, Act(Op.movement, 0.5f, 1));
        Run(1.2f);
        Assert.Equal(1, s.transform.localPosition.x, 3);
        s.playBack();
        Run(0.6f);
        Assert.Equal(0, s.transform.localPosition.x, 3);
    }

    [Fact]
    public void AHitPausesTheMoveAndItGoesOnAfterTheHit()
    {
        Soldier s = One();
        Run(1);
        // A hit of 1 on 3 HP leaves 2 and switches to the hit animation. For the next 0.1 s x
        // holds; then walking resumes and it still ends idle at x 1.
        Assert.True(s.hurt(1, null));
        Assert.Equal(2, s.hp);
        float x = s.transform.localPosition.x;
        Assert.Equal(RoleActions.hit, s.ani.curAction);
        Run(0.1f);
        Assert.Equal(x, s.transform.localPosition.x);
        Run(0.1f);
        Assert.Equal(RoleActions.walk, s.ani.curAction);
        Assert.True(s.transform.localPosition.x > x);
        Run(0.6f);
        Assert.Equal(1, s.transform.localPosition.x, 3);
        Assert.Equal(RoleActions.idle, s.ani.curAction);
    }

    [Fact]
    public void ShowTypesComeInAfterTheShowingDelay()
    {
        Transform list = List(Scenes.Level(1, 0));
        var s = new Soldier[3];
        for (int i = 0; i < 3; i++)
        {
            s[i] = Scenes.Soldier(list, new Vector3(i * 2 - 2, 0, 15));
            // The three soldiers, at x -2, 0 and 2, get show types 0, 1 and 2 and a one-second
            // delay.
            s[i].actionSequence.showType = (SoldierActionSequence.ShowType)i;
            s[i].actionSequence.showingDelay = 1;
        }
        // At 1.3 s all three are still invisible, cannot be hurt, have no head, and still sit on
        // an even x.
        Run(1.3f);
        Assert.All(s, x =>
        {
            Assert.Equal(0, x.ani.spr.color.a);
            Assert.False(x.hurt(1, null));
            Assert.Null(x.head);
            Assert.Equal(0, x.transform.localPosition.x % 2, 3);
        });
        Material origin = s[2].ani.spr.sharedMaterial;
        // By 1.7 s type 0 is fully opaque and type 1 is partway through its fade. Type 2 has
        // switched to the blackScale material, and all three have heads.
        Run(0.4f);
        Assert.Equal(1, s[0].ani.spr.color.a);
        Assert.InRange(s[1].ani.spr.color.a, 0.1f, 0.9f);
        Assert.Same(gm.prefabSetting.blackScale, s[2].ani.spr.sharedMaterial);
        Assert.All(s, x => Assert.NotNull(x.head));
        // By 2.3 s type 1's fade is complete and type 2 is back on its original material.
        Run(0.6f);
        Assert.Equal(1, s[1].ani.spr.color.a);
        Assert.Same(origin, s[2].ani.spr.sharedMaterial);
    }

    [Fact]
    public void AHostageWearsItsHeadAndAnyHitOnItCostsThePlayer()
    {
        Transform list = List(Scenes.Level(1, 0));
        // Built from datas whose third argument is true, the soldier gets a HostageHead, placed on
        // the head root at the head's viewport x. A second soldier at x 3 shares the level.
        Soldier h = Scenes.Soldier(list, new Vector3(0, 0, 15), 3, AttackType.normal, Scenes.Datas(3, AttackType.normal, true));
        Scenes.Soldier(list, new Vector3(3, 0, 15));
        Run(1);
        var head = Assert.IsType<HostageHead>(h.head);
        Assert.Same(HeadFactory.instance.root, head.rectTf.parent);
        Assert.Equal(Camera.main.WorldToViewportPoint(h.getHeadPos()).x * W, head.rectTf.anchoredPosition.x, 1);
        int coins = gm.setting.myCoin;
        // One hit on the hostage opens rewind and stops the game. Killing it pays no coin and
        // hides its head.
        Assert.True(h.hurt(1, null));
        Assert.True(RewindOpen);
        Assert.Equal(GameManager.GameStatus.stop, gm.curStatus);
        h.hurt(5, null);
        Assert.False(h.alive);
        Assert.Equal(coins, gm.setting.myCoin);
        Assert.False(head.gameObject.activeSelf);
    }

    [Fact]
    public void ABarFollowsTheTopOfItsTargetUntilHidden()
    {
        Scenes.Level(1, 0);
        var target = new GameObject("target").AddComponent<SpriteRenderer>();
        target.sprite = Sprite.Create(new Rect(0, 0, 100, 200));
        target.transform.position = new Vector3(2, 0, 15);
        // The bar is spawned from the pool and pointed at a sprite whose bounds give it a top edge
        // to follow.
        var prefab = Scenes.UI<BarFollowTarget>(Scenes.Prefabs, "follow").transform;
        var f = gm.gamePool.Spawn(prefab).GetComponent<BarFollowTarget>();
        f.target = target.transform;
        f.rectTf = f.GetComponent<RectTransform>();
        f.show();
        Run(0.6f);
        Bounds b = target.bounds;
        Vector3 vp = Camera.main.WorldToViewportPoint(b.center + new Vector3(0, b.extents.y, 0));
        // It anchors to the top centre of the sprite bounds, measured from the screen centre, so x
        // is W times (vp.x - 0.5).
        Assert.Equal(W * (vp.x - 0.5f), f.rectTf.anchoredPosition.x, 1);
        Assert.Equal(H * (vp.y - 0.5f), f.rectTf.anchoredPosition.y, 1);
        Vector2 kept = f.rectTf.anchoredPosition;
        // Once the target is inactive, the bar stays where it last was. hide deactivates it.
        target.gameObject.SetActive(false);
        Run(0.5f);
        Assert.Equal(kept, f.rectTf.anchoredPosition);
        f.hide();
        Assert.False(f.gameObject.activeSelf);
    }

    [Fact]
    public void AHitShowsItsDamageAndAKillItsCoins()
    {
        Soldier s = One();
        Run(0.6f);
        int coins = gm.setting.myCoin;
        Assert.True(s.hurt(1, null));
        // The damage text starts at the head's viewport x. By 0.45 s the bar shows 2 and is nearly
        // opaque; by 0.55 s the text is gone.
        HurtInfoModule.instance.show(s, "1");
        Transform root = HurtInfoModule.instance.hurtRoot;
        HurtText t = Live<HurtText>(root);
        Assert.Equal("1", t.txt.text);
        Assert.Equal(Camera.main.WorldToViewportPoint(s.getHeadPos()).x * W, t.GetComponent<RectTransform>().anchoredPosition.x, 1);
        var bar = (SoldierBar)s.head;
        Run(0.45f);
        Assert.Equal(2, bar.bar.val);
        Assert.Equal("2", bar.bar.txt.text);
        Assert.True(bar.cg.alpha > 0.8f);
        Run(0.1f);
        Assert.False(t.gameObject.activeSelf);

        // The killing hit of 2 hides the bar, pays exactly 1 coin with a +1 text, and plays die;
        // later hits return false.
        Assert.True(s.hurt(2, null));
        Assert.False(s.alive);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(coins + 1, gm.setting.myCoin);
        CoinGroup c = Live<CoinGroup>(root);
        Assert.Equal("+1", c.txt.text);
        Assert.Equal(RoleActions.die, s.ani.curAction);
        Assert.False(s.hurt(1, null));
        // One second later the coin text is gone and the sprite is fully transparent.
        Run(1);
        Assert.False(c.gameObject.activeSelf);
        Assert.Equal(0, s.ani.spr.color.a);
    }

    [Fact]
    public void SuppliesFlyToTheirPlaceThenRefillBulletsAndSlowTime()
    {
        Transform list = List(Scenes.Level(1, 0));
        Soldier b = Scenes.Soldier(list, new Vector3(-2, 0, 15)), sl = Scenes.Soldier(list, new Vector3(2, 0, 15));
        Scenes.Soldier(list, new Vector3(0, 0, 15), 3, AttackType.normal, null, Act(Op.pause, 30));
        // Supply types are set after creation but before the soldiers show. The head's name then
        // shows which supply each carries.
        b.supply = SupplyType.BULLET;
        sl.supply = SupplyType.SLOW;
        Run(0.6f);
        Assert.StartsWith("bulletSupply", ((Component)b.head).name);
        Assert.StartsWith("slowSupply", ((Component)sl.head).name);
        b.hurt(3, null);
        sl.hurt(3, null);
        Transform root = HurtInfoModule.instance.hurtRoot;
        // The flying supply labels are the Texts on CanvasGroup objects under the hurt root. The
        // bullet one shows the equipped gun's full load and the slow one shows 10.
        Text[] flying = root.GetComponentsInChildren<CanvasGroup>().Select(g => g.GetComponent<Text>()).Where(x => x != null).ToArray();
        int max = gm.gunSetting.getGunById(gm.gunSetting.equipedGunId).totalBullet;
        Assert.Equal(new[] { max.ToString(), "10" }, flying.Select(x => x.text));
        // Each starts at its soldier's head, in UI units from the screen's centre.
        Vector2 head = (Vector2)Camera.main.WorldToScreenPoint(b.getHeadPos()) / common.UIModule.instance.scale - new Vector2(W, H) * 0.5f;
        Assert.Equal(head, flying[0].rectTransform.anchoredPosition);
        Run(0.5f);
        // At 0.5 s neither has landed: bullets are 0 and the time scale is 1. By 0.9 s both have
        // landed, bullets are full, time runs at SLOW_SCALE, and both labels are hidden.
        Assert.Equal(0, gm.bullets);
        Assert.Equal(1, Time.timeScale);
        Run(0.4f);
        Assert.Equal(max, gm.bullets);
        Assert.Equal(GameManager.SLOW_SCALE, Time.timeScale);
        Assert.All(flying, x => Assert.False(x.gameObject.activeSelf));
        // The slow still holds after 9 more seconds and ends within the next 1.2.
        Run(9);
        Assert.Equal(GameManager.SLOW_SCALE, Time.timeScale);
        Run(1.2f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BoughtSlowTimeAndComboTimeHoldForTheirUpgradedValuesInALevel()
    {
        // Level 1 of slowTime makes the slow supply label read 12 instead of 10.
        PlayerPrefs.SetInt("slowTime", 1);
        PlayerPrefs.SetInt("comboTime", 1);
        Transform list = List(Scenes.Level(1, 0));
        Soldier a = Scenes.Soldier(list, new Vector3(-2, 0, 15)), b = Scenes.Soldier(list, new Vector3(2, 0, 15), 3, AttackType.normal, null, Act(Op.pause, 30));
        Soldier c = Scenes.Soldier(list, new Vector3(0, 0, 15), 3, AttackType.normal, null, Act(Op.pause, 30));
        a.supply = SupplyType.SLOW;
        Run(0.6f);
        a.hurt(3, null);
        Assert.Contains(HurtInfoModule.instance.hurtRoot.GetComponentsInChildren<Text>(), x => x.text == "12");
        // The slow time starts as the supply lands (0.5 to 0.9 s), so b dies 3.3 to 3.5 s of level time after a.
        Run(6.1f);
        b.hurt(3, null);
        Run(5.6f);
        // The slow still holds 5.6 s after b's death and is over 1.2 s later.
        Assert.Equal(GameManager.SLOW_SCALE, Time.timeScale);
        Run(1.2f);
        Assert.Equal(1, Time.timeScale);
        // c too dies 3 to 4 s of level time after b: with the level-0 combo time of 3 s, no kill would add to the combo.
        c.hurt(3, null);
        Run(1);
        // a, b and c count as a combo of 3 only because comboTime level 1 covers the gaps between
        // their deaths.
        Assert.Equal("3", gm.mainUI.successView.comboTfs[0].text);
    }

    [Fact]
    public void ARandomSupplyResolvesToBulletOrSlow()
    {
        Transform list = List(Scenes.Level(1, 0));
        var s = Enumerable.Range(0, 8).Select(i => Scenes.Soldier(list, new Vector3(i - 4, 0, 15))).ToArray();
        foreach (Soldier x in s) x.supply = SupplyType.RANDOM;
        // Seeding with 7 makes the eight resolutions repeat from run to run. Every head matches
        // its resolved supply, and both kinds occur.
        Random.InitState(7);
        Run(0.6f);
        Assert.All(s, x => Assert.StartsWith(x.supply == SupplyType.BULLET ? "bulletSupply" : "slowSupply", ((Component)x.head).name));
        Assert.Contains(s, x => x.supply == SupplyType.BULLET);
        Assert.Contains(s, x => x.supply == SupplyType.SLOW);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(-1)] // unset: the clip's last frame, the 2nd here too
    public void AnAttackFrameHitsThePlayerAndTheSoldiersStop(int attackFrameIdx)
    {
        // Step 2 of the level holds attacking soldiers. With the attack frame at 1, or -1, the hit
        // lands between 3.55 and 3.75 s, stopping the game and setting every soldier to idle.
        ActionSequence seq = Scenes.Level(1, 2);
        Soldier[] s = List(seq).GetComponentsInChildren<Soldier>(true);
        foreach (Soldier x in s) x.datas.GetComponent<SoldierSpriteData>().attackFrameIdx = attackFrameIdx;
        Run(3.55f);
        Assert.False(RewindOpen);
        Run(0.2f);
        Assert.True(RewindOpen);
        Assert.Equal(GameManager.GameStatus.stop, gm.curStatus);
        Assert.All(s, x => Assert.Equal(RoleActions.idle, x.ani.curAction));
    }

    [Fact]
    public void AThrownStuffHitsThePlayerAndFliesBackOnPlayback()
    {
        Soldier s = One(AttackType.throwStuff, Act(Op.attack));
        // By 0.7 s the stuff has spawned. Its z drops as it flies toward the camera, and it hits
        // the player between 1.2 and 1.8 s, after which it is hidden.
        Run(0.7f);
        ThrowStuff t = Live<ThrowStuff>(gm.gamePool.transform);
        Vector3 from = t.transform.position;
        Run(0.5f);
        Assert.True(t.transform.position.z < from.z);
        Assert.False(RewindOpen);
        Run(0.6f);
        Assert.True(RewindOpen);
        Assert.False(t.gameObject.activeSelf);

        // onClickBack replays the throw from the camera position back to the soldier's z, with the
        // soldier in its attack animation.
        gm.onClickBack();
        ThrowStuff back = Live<ThrowStuff>(gm.gamePool.transform);
        Assert.Equal(Camera.main.transform.position, back.transform.position);
        Assert.Equal(RoleActions.attack, s.ani.curAction);
        Run(0.6f);
        Assert.False(back.gameObject.activeSelf);
        Assert.Equal(s.transform.position.z, back.transform.position.z, 2);
    }

    [Fact]
    public void AThrownStuffShotDownLeavesWoundsThenBreaksAndSparesThePlayer()
    {
        Transform datas = Scenes.Datas(3, AttackType.throwStuff);
        // The thrown stuff gets 2 HP, so the first hit wounds it and the second breaks it.
        datas.GetComponent<SoldierData>().stuff.GetComponent<ThrowStuff>().hp = 2;
        Scenes.Soldier(List(Scenes.Level(1, 0)), new Vector3(0, 0, 15), 3, AttackType.throwStuff, datas, Act(Op.attack), Act(Op.pause, 9));
        Run(0.8f);
        ThrowStuff t = Live<ThrowStuff>(gm.gamePool.transform);
        var hit = new RaycastHit { point = t.transform.position + new Vector3(0.1f, 0, 0) };
        // The wound appears at the hit point, one sorting order above the stuff, and is gone 0.4 s
        // later.
        t.onHit(hit, 1);
        WoundOnEnermy w = t.GetComponentInChildren<WoundOnEnermy>();
        Assert.Equal(hit.point, w.transform.position);
        Assert.Equal(t.GetComponent<SpriteRenderer>().sortingOrder + 1, w.GetComponent<SpriteRenderer>().sortingOrder);
        Run(0.4f);
        Assert.False(w.gameObject.activeSelf);
        // The second hit breaks it and disables its collider; any further hit returns false. It
        // then leaves without opening rewind.
        Assert.True(t.onHit(1));
        Assert.False(t.col.enabled);
        Assert.False(t.onHit(1));
        Run(1.5f);
        Assert.False(t.gameObject.activeSelf);
        Assert.False(RewindOpen);
    }

    [Fact]
    public void ACallerBringsInItsMembersAndAnotherCallerCannot()
    {
        Transform list = List(Scenes.Level(1, 0));
        Soldier caller = Scenes.Soldier(list, new Vector3(0, 0, 15), 3, AttackType.calling, null, Act(Op.attack), Act(Op.pause, 9));
        var members = new GameObject("members").transform;
        Soldier m = Scenes.Soldier(members, new Vector3(2, 0, 15));
        // A copy of the calling data is put on the caller itself, with callingList pointing at the
        // inactive members group that holds m.
        var data = caller.gameObject.AddComponent<SoldierData>();
        data.copy(caller.datas.GetComponent<SoldierData>(), true);
        data.callingList = members;
        members.gameObject.SetActive(false);
        members.SetParent(list, false);
        Run(0.55f);
        Assert.Equal(RoleActions.attack, caller.ani.curAction);
        Assert.False(m.shown);
        // A trigger from some other transform neither shows m nor makes it hurtable. The caller's
        // attack then activates the group and shows m at full alpha.
        m.trigger(new GameObject("other").transform);
        Assert.False(m.shown);
        Assert.False(m.hurt(1, null));
        Run(0.2f);
        Assert.True(members.gameObject.activeSelf);
        Assert.True(m.shown);
        Assert.Equal(1, m.ani.spr.color.a);
        Assert.True(m.hurt(1, null));
        Assert.False(RewindOpen);
    }

    static WaringBomb Bomb()
    {
        // Builds a warning bomb prefab with 2 idle frames, 4 explosion frames and 2 HP under a
        // setting with arriveTime 1, then spawns one from the pool at (2,1,5).
        var setting = Scenes.Make<WaringBombSetting>(Scenes.Prefabs, "warning");
        setting.arriveTime = 1;
        setting.item = Scenes.Make<WaringBomb>(Scenes.Prefabs, "bomb", b =>
        {
            b.gameObject.AddComponent<SpriteRenderer>();
            b.col = b.gameObject.AddComponent<BoxCollider>();
            b.ani = b.gameObject.AddComponent<SpriteAnimation>();
            b.aniSpr = Scenes.Sprites(2);
            b.explodeAniSpr = Scenes.Sprites(4);
            b.hp = 2;
        }).transform;
        var group = new GameObject("group").AddComponent<WaringBombGroup>();
        group.init(setting.transform);
        WaringBomb bomb = gm.gamePool.Spawn(group.setting.item).GetComponent<WaringBomb>();
        bomb.init(new Vector3(2, 1, 5), group.setting.arriveTime, 0.5f);
        return bomb;
    }

    [Fact]
    public void AWarningBombBlinksFliesInAndHitsThePlayer()
    {
        One(AttackType.normal, Act(Op.pause, 9));
        Run(0.1f);
        WaringBomb b = Bomb();
        // During the first second it cannot be attacked and shots return false. By 2.5 s it is
        // attackable and fully opaque.
        Run(1);
        Assert.False(b.isAllowedToAttack());
        Assert.False(b.onAttack(new RaycastHit(), 1));
        Run(1.5f);
        Assert.True(b.isAllowedToAttack());
        Assert.Equal(1, b.GetComponent<SpriteRenderer>().color.a);
        // By 3.3 s it sits at (4,2,10), twice its start position, and the player has been hit. One
        // second later it is hidden.
        Run(0.8f);
        Assert.Equal(new Vector3(4, 2, 10), b.transform.localPosition);
        Assert.True(RewindOpen);
        Run(1);
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact]
    public void AWarningBombShotDownInFlightExplodesAndSparesThePlayer()
    {
        One(AttackType.normal, Act(Op.pause, 9));
        Run(0.1f);
        WaringBomb b = Bomb();
        Run(2.3f);
        // The first hit returns true and leaves it attackable. The second uses up its 2 HP, after
        // which it cannot be attacked and further shots return false.
        Assert.True(b.onAttack(new RaycastHit(), 1));
        Assert.True(b.isAllowedToAttack());
        Assert.True(b.onAttack(new RaycastHit(), 1));
        Assert.False(b.isAllowedToAttack());
        Assert.False(b.onAttack(new RaycastHit(), 1));
        // It hides without opening rewind. Reactivating it restores hp to 2.
        Run(2);
        Assert.False(RewindOpen);
        Assert.False(b.gameObject.activeSelf);
        b.gameObject.SetActive(true);
        Assert.Equal(2, b.hp);
    }

    [Fact]
    public void AWoundOnAnItemTakesASpriteAboveItAndGoesOnPlayback()
    {
        Scenes.Level(1, 0);
        Run(0.1f);
        var item = Scenes.Make<BreakableItem>(null, "item", b =>
        {
            b.gameObject.AddComponent<SpriteRenderer>().sortingOrder = 4;
            b.ani = b.gameObject.AddComponent<SpriteAnimation>();
            b.ani._spriteList = Scenes.Sprites(2);
        });
        item.hp = 3;
        item.transform.position = new Vector3(1, 1, 12);
        var hit = new RaycastHit { point = new Vector3(1.2f, 1, 12) };
        // The first hit adds one wound as a child of the item at the hit x. It draws at sorting
        // order 5, one above the item's 4, with a sprite from woundSprites.
        Assert.True(item.onAttack(hit, 1));
        Transform w = item.wounds.Single();
        SpriteRenderer spr = w.GetComponent<WoundOnItem>().GetComponent<SpriteRenderer>();
        Assert.Same(item.transform, w.parent);
        Assert.Equal(1.2f, w.position.x, 3);
        Assert.Equal(5, spr.sortingOrder);
        Assert.Contains(spr.sprite, gm.prefabSetting.woundSprites);
        // playBack hides the wound. The next hit adds a visible one, and the third hit deactivates
        // it.
        PlayBackRecordModule.instance.playBack();
        Assert.False(w.gameObject.activeSelf);
        Assert.True(item.onAttack(hit, 1));
        Transform later = item.wounds.Last();
        Assert.True(later.gameObject.activeSelf);
        Assert.True(item.onAttack(hit, 1));
        Assert.False(later.gameObject.activeSelf);
    }

    [Fact]
    public void AnAttackFieldPlaysOnceAtTheSoldierAndLoopsWhenInit()
    {
        Scenes.Basics();
        var f = EngineHost.Create<AttackField>();
        f.tf.gameObject.AddComponent<SpriteRenderer>();
        f.ani.gameObject.AddComponent<SpriteRenderer>();
        f.ani._spriteList = Scenes.Sprites(4);
        f.ani.frameRate = 8;
        var soldier = new GameObject("s").transform;
        soldier.position = new Vector3(3, 0, 15);
        // show places the field on the soldier on the Top sorting layer. With four frames at
        // frameRate 8 it plays once and is hidden by 0.7 s.
        f.show(soldier, 2);
        Assert.Equal(soldier.position, f.tf.position);
        Assert.Equal("Top", f.tf.GetComponent<SpriteRenderer>().sortingLayerName);
        Run(0.7f);
        Assert.False(f.gameObject.activeSelf);
        // After init it keeps running and is still active 2 s later.
        f.init();
        Run(2);
        Assert.True(f.gameObject.activeSelf);
        f.hide();
    }
}
