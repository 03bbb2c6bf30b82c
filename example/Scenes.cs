// The engine's part: what a scene file would hold, built in code from the project's components.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// What every scene holds: the main camera, the settings, audio, timers, message boxes, guns
    /// and the scene loader.
    /// </summary>
    public static GameSetting Basics()
    {
        var cam = EngineHost.Create<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.fieldOfView = 60;
        // Set before its Awake, which takes the store ids from IPAProductIdsAndroid.
        var setting = Make<GameSetting>(null, null, g =>
        {
            g.IPAProductIdsAndroid = new[] { "coin.small", "coin.middle", "coin.large" };
            g.IPACoins = new[] { 600, 1300, 3500 };
            g.bulletsCount = new[] { 6, 12, 30 };
            g.comboStage = new[] { 5, 10, 20 };
            g.comboBonus = 10;
            g.rewindConsume = 50;
            g.videoCoin = 30;
        });
        var audio = EngineHost.Create<AudioController>();
        audio.audioPrefab.gameObject.AddComponent<AudioSource>();
        audio.bgMusic.loop = audio.backUpBgMusic.loop = true;
        EngineHost.Create<BackgroundTimeCount>();
        EngineHost.Create<GunSetting>();
        EngineHost.Create<PopUpBox>();
        EngineHost.Create<ProBoxModule>();
        EngineHost.Create<AppLoaderModule>();
        return setting;
    }

    static Transform _hold;
    /// <summary>
    /// The scene's prefabs: kept under an inactive root, so they never run, and go with the scene.
    /// </summary>
    public static Transform Prefabs
    {
        get
        {
            if (_hold == null)
            {
                var go = new GameObject("Prefabs");
                go.SetActive(false);
                _hold = go.transform;
            }
            return _hold;
        }
    }

    /// <summary>
    /// EngineHost.Create, with setup run before the object wakes under parent (Prefabs makes a prefab);
    /// ui gives the whole object RectTransforms, as a canvas holds them.
    /// </summary>
    public static T Make<T>(Transform parent, string name = null, System.Action<T> setup = null, bool ui = false) where T : Component
    {
        T c = EngineHost.Create<T>(name, Prefabs);
        if (ui)
        {
            foreach (Transform t in c.GetComponentsInChildren<Transform>(true)) t.gameObject.AddComponent<RectTransform>();
            foreach (MonoBehaviour m in c.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.GetValue(m) is Transform t && !(t is RectTransform)) f.SetValue(m, t.gameObject.transform);
        }
        if (setup != null) setup(c);
        c.transform.SetParent(parent, false);
        return c;
    }

    /// <summary>A UI object (all RectTransforms).</summary>
    public static T UI<T>(Transform parent, string name = null, System.Action<T> setup = null) where T : Component => Make(parent, name, setup, true);

    static RectTransform Rect(Component c) => c.GetComponent<RectTransform>();

    /// <summary>Removes objects that Create made but the scene holds otherwise.</summary>
    static void Drop(params Component[] list)
    {
        foreach (Component c in list)
        {
            c.transform.SetParent(Prefabs, false);
            Object.Destroy(c.gameObject);
        }
    }

    static void Hide(params Component[] list) { foreach (Component c in list) c.gameObject.SetActive(false); }

    static void Click(GameObject go, UnityEngine.Events.UnityAction a) => (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(a);

    static void Layout(HorizolLayoutEffect l, float spacing, params GameObject[] items)
    {
        Drop(l.tf);
        l.tf = l.transform;
        l.spacing = spacing;
        l.maxShowCount = 3;
        l.tweenDis = 50;
        l.delay = 0.1f;
        l.duration = 0.5f;
        foreach (GameObject g in items) g.transform.SetParent(l.transform, false);
    }

    public static Sprite[] Sprites(int n)
    {
        var list = new Sprite[n];
        for (int i = 0; i < n; i++) list[i] = Sprite.Create(new Rect(0, 0, 100, 200));
        return list;
    }

    /// <summary>
    /// The opening scene: Basics, the level cards' materials (PrefabSetting), GameCenterManager and
    /// the menu with its panels hidden.
    /// </summary>
    public static OpenningView Openning()
    {
        Basics();
        EngineHost.Create<PrefabSetting>();
        EngineHost.Create<GameCenterManager>();
        return UI<OpenningView>(null, "Openning", o =>
        {
            o.roleImg.gameObject.AddComponent<Image>();
            o.gitfImg.gameObject.AddComponent<Animator>();
            Click(o.play, o.clickPlay);
            Click(o.exit, o.clickExit);
            Click(o.rankBtn, o.clickRanking);
            Click(o.gitfImg.gameObject, o.clickGift);
            Click(o.coin.gameObject, o.onClickAddCoin);

            ModeChosenView mode = o.modeView;
            Layout(mode.layout, 300, mode.story, mode.survival);
            LevelChosenView dif = o.difficulty;
            Layout(dif.layout, 300, dif.easy, dif.normal, dif.hard);
            Click(dif.easy, dif.onClickEasy);
            Click(dif.normal, dif.onClickNormal);
            Click(dif.hard, dif.onClickHard);

            LevelView lv = o.levelView;
            SceneSetting data = SceneSetting.instance;
            int n = Mathf.Max(data.easyList.Count, Mathf.Max(data.normalList.Count, data.hardList.Count));
            var cards = new List<LevelUnit>(lv.levels);
            while (cards.Count < n) cards.Add(Object.Instantiate(cards[0]));
            lv.levels = cards.ToArray();
            Layout(lv.layout, 285);
            lv.layout.isCenter = false;
            foreach (LevelUnit u in lv.levels)
            {
                u.transform.SetParent(lv.layout.transform, false);
                Click(u.gameObject, u.onclick);
            }
            lv.scrollRect.content = Rect(lv.layout);
            lv.scrollRect.onValueChanged.AddListener(lv.onChange);

            ShopView shop = o.shopView;
            Drop(shop.iconList.ToArray());
            Drop(shop.levelList.ToArray());
            shop.iconList = new List<RectTransform>();
            shop.levelList = new List<RectTransform>();
            shop.unitPrefab = Rect(UI<Image>(Prefabs, "upgradeIcon"));
            shop.barUnitPrefab = Rect(UI<Image>(Prefabs, "levelPip"));
            shop.gray = new Color(0.5f, 0.5f, 0.5f);
            shop.scroll.scroll.content = shop.root;
            shop.scroll.scroll.onValueChanged.AddListener(shop.scroll.onValueChange);
            Click(shop.buyButton, shop.onClickBuy);

            GunChoseView gun = o.gunView;
            gun.imgType = UI<Image>(Prefabs, "gun");
            gun.scroll.onValueChanged.AddListener(gun.onValueChange);
            Click(gun.buyBtn, gun.onClickBuy);
            Click(gun.chooseBtn, gun.onClickBuy);

            SettingView set = o.settingView;
            foreach (SlideToggle t in new[] { set.music, set.effect })
            {
                t.originColor = new Color(0.5f, 0.5f, 0.5f);
                t.chosenColor = new Color(0.3f, 0.8f, 0.3f);
                t.startPos = new Vector2(-30, 0);
                t.endPos = new Vector2(30, 0);
            }
            Drop(shop.buyCoinView, gun.buyCoinView);
            shop.buyCoinView = gun.buyCoinView = o.coinView;
            Hide(mode, dif, lv, shop, set, o.coinView, gun, o.openBoxAni, o.exit.transform);
        });
    }

    /// <summary>
    /// A ThrowStuff with its collider, frames and renderer on one object: the stuff a thrower's
    /// data names, and PrefabSetting.throwStuff.
    /// </summary>
    public static Transform Stuff()
    {
        return Make<ThrowStuff>(Prefabs, "stuff", s =>
        {
            Drop(s.col, s.ani, s.go);
            s.col = s.gameObject.AddComponent<BoxCollider>();
            s.gameObject.AddComponent<SpriteRenderer>();
            s.ani = s.gameObject.AddComponent<SpriteAnimation>();
            s.ani._spriteList = Sprites(6);
            s.throwingAni = new Vector3(0, 2, 8);
            s.hitAni = new Vector3(3, 5, 8);
            s.hp = 1;
        }).transform;
    }

    /// <summary>
    /// A soldier's data prefab: SoldierData, SoldierSpriteData (12 blank frames: idle 0-1, walk 2-3,
    /// attack 4-5 firing on its 2nd frame, die 6-7, hit 8, jumps 9, others 10-11, all 8 fps) and its BoxCollider.
    /// </summary>
    public static Transform Datas(int hp = 3, AttackType attack = AttackType.normal, bool hostage = false)
    {
        var go = new GameObject("datas");
        go.transform.SetParent(Prefabs, false);
        var d = go.AddComponent<SoldierData>();
        d.hp = hp;
        d.curType = attack;
        d.isHostage = hostage;
        d.hitAudio = AudioClip.Create("hit", 0.5f);
        d.attackAudio = new[] { AudioClip.Create("attack", 0.5f) };
        if (attack == AttackType.throwStuff) d.stuff = Stuff();
        var s = go.AddComponent<SoldierSpriteData>();
        s.spriteList = Sprites(12);
        s.headOffset = new Vector3(0, 2.2f, 0);
        s.idle = new Vector3(0, 1, 8);
        s.walk = new Vector3(2, 3, 8);
        s.attack = new Vector3(4, 5, 8);
        s.attackFrameIdx = 1;
        s.die = new Vector3(6, 7, 8);
        s.hit = new Vector3(8, 8, 8);
        s.jumpBegin = s.jump = new Vector3(9, 9, 8);
        s.laugh = s.talk = s.attack2 = s.call = new Vector3(10, 11, 8);
        var col = go.AddComponent<BoxCollider>();
        col.center = new Vector3(0, 1, 0);
        col.size = new Vector3(1, 2, 0.2f);
        return go.transform;
    }

    /// <summary>One step of a soldier's script.</summary>
    public static SoldierAction Act(SoldierAction.operationType type, float duration = 1, Vector3 endVal = default(Vector3), int breakHP = 0)
    {
        return new SoldierAction { type = type, duration = duration, endVal = endVal, breakHP = breakHP };
    }

    /// <summary>
    /// A soldier as a scene holds it, at local position pos under parent: T with its BoxCollider and
    /// SpriteRenderer, ani (its own SoldierAnimation; a SoldierWithStateMachine has none), actionSequence
    /// with steps (none: walk 1 to the right in 1 s, pause 2 s, attack) and datas (Datas(hp, attack)
    /// unless given). A boss holds its own SoldierData; a RandomBoss's parts take hp each.
    /// </summary>
    public static T Soldier<T>(Transform parent, Vector3 pos = default(Vector3), int hp = 3, AttackType attack = AttackType.normal,
        Transform datas = null, params SoldierAction[] steps) where T : Soldier
    {
        return Make<T>(parent, typeof(T).Name, s =>
        {
            s.transform.localPosition = pos;
            s.gameObject.AddComponent<BoxCollider>();
            Drop(s.ani, s.roleData, s.datas);
            var sm = s as SoldierWithStateMachine;
            // A state machine soldier shows through its aniStatus (Animator) object and has no ani.
            if (sm != null) sm.aniStatus.gameObject.AddComponent<SpriteRenderer>();
            else s.gameObject.AddComponent<SpriteRenderer>();
            s.ani = sm != null ? null : s.gameObject.AddComponent<SoldierAnimation>();
            s.roleData = null;
            s.datas = datas ?? Datas(hp, attack);
            s.isBoss = s is Boss || s is RandomBoss;
            if (s.isBoss)
            {
                // A boss holds its own data: the analyse text is never copied from datas.
                SoldierData d = s.gameObject.AddComponent<SoldierData>();
                d.copy(s.datas.GetComponent<SoldierData>(), true);
                d.isBoss = true;
                d.analyseTxt = "text110";
            }
            var rb = s as RandomBoss;
            if (rb != null)
            {
                // Each part takes hp; the parts find their boss above them. No analyse scan unless set.
                foreach (BossHitPart p in rb.hitPartList)
                {
                    Drop(p.soldierParent);
                    p.soldierParent = null;
                    p.maxHp = hp;
                }
                Drop(rb.analyseData);
                rb.analyseData = null;
            }
            s.actionSequence._actionList = new List<SoldierAction>(steps.Length > 0 ? steps : new[] {
                Act(SoldierAction.operationType.movement, 1, pos + new Vector3(1, 0, 0)),
                Act(SoldierAction.operationType.pause, 2),
                Act(SoldierAction.operationType.attack) });
        });
    }

    public static Soldier Soldier(Transform parent, Vector3 pos = default(Vector3), int hp = 3, AttackType attack = AttackType.normal,
        Transform datas = null, params SoldierAction[] steps)
    {
        return Soldier<Soldier>(parent, pos, hp, attack, datas, steps);
    }

    /// <summary>
    /// A level scene: Basics, PrefabSetting, HeadFactory, HurtInfoModule, MainUI (its views hidden;
    /// AnalyseView with the 4 masks it places)
    /// and the script: steps, each moving the camera 5 forward in 0.5 s and bringing in soldiers
    /// (default script, 3 hp) 10 ahead of it, spread 2 apart. A random one is a RandomActionSequence
    /// whose soldiers share one data prefab with a roleData entry (BasicHP 3, +10% a soldier).
    /// The level starts on the first frame.
    /// </summary>
    public static ActionSequence Level(int steps = 2, int soldiers = 2, bool random = false)
    {
        Basics();
        Make<PrefabSetting>(null, null, p =>
        {
            Drop(p.throwStuff, p.woundOnEnemy, p.woundOnItem);
            p.throwStuff = Stuff();
            p.woundOnEnemy = Make<WoundOnEnermy>(Prefabs, "wound", w =>
            {
                Drop(w.ani);
                w.gameObject.AddComponent<SpriteRenderer>();
                w.ani = w.gameObject.AddComponent<SpriteAnimation>();
                w.ani._spriteList = Sprites(3);
            }).transform;
            p.woundOnItem = Make<WoundOnItem>(Prefabs, "hole", w => w.gameObject.AddComponent<SpriteRenderer>()).transform;
        });
        UI<HeadFactory>(null, null, h =>
        {
            Drop(h.barPrefab, h.hostageHead, h.bulletSupply, h.slowSupply);
            h.barPrefab = Rect(UI<SoldierBar>(Prefabs, "bar", b =>
            {
                // SoldierBar moves its bar and fades its cg: both sit on the bar's own object, with the fill and text under it.
                Bar bar = b.gameObject.AddComponent<Bar>();
                bar.fill = b.bar.fill;
                bar.txt = b.bar.txt;
                bar.fill.transform.SetParent(b.transform, false);
                bar.txt.transform.SetParent(b.transform, false);
                Drop(b.bar, b.cg);
                b.bar = bar;
                b.cg = b.gameObject.AddComponent<CanvasGroup>();
            }));
            h.hostageHead = Rect(UI<HostageHead>(Prefabs, "hostageHead"));
            h.bulletSupply = Rect(UI<HostageHead>(Prefabs, "bulletSupply"));
            h.slowSupply = Rect(UI<HostageHead>(Prefabs, "slowSupply"));
        });
        UI<HurtInfoModule>(null, null, h =>
        {
            Drop(h.hurtText, h.bulletSupply, h.slowSupply, h.gasSupply, h.coinGroup);
            h.hurtText = UI<HurtText>(Prefabs, "hurtText").transform;
            System.Func<string, RectTransform> supply = n => Rect(UI<Text>(Prefabs, n, t => t.gameObject.AddComponent<CanvasGroup>()));
            h.bulletSupply = supply("bulletSupply");
            h.slowSupply = supply("slowSupply");
            h.gasSupply = supply("gasSupply");
            h.coinGroup = UI<CoinGroup>(Prefabs, "coinGroup").transform;
            h.hurtColor = new Color(1, 0, 0);
        });
        UI<MainUI>(null, null, m =>
        {
            RectTransform[] masks = m.analyseView.masks;
            m.analyseView.masks = new[] { masks[0], masks[1], masks[2], Object.Instantiate(masks[2], masks[2].parent) };
            m.sceneTitle.randomString = "#$%&@*0123456789ABCDEF";
            foreach (ImageAnimation a in new[] { m.sceneTitle.ani, m.sceneTitle.ani2 }) a.gameObject.AddComponent<Image>();
            foreach (Text t in new[] { m.successView.scoreTfs[0], m.randomView.scoreTfs[0] }) t.gameObject.AddComponent<ScoreRolling>().scoreTxt = t;
            Hide(m.rewindView, m.successView, m.randomView, m.analyseView, m.pauseView, m.sceneTitle, m.talkTxt,
                m.rewindView.coinView, m.successView.coinView, m.randomView.coinView);
        });
        System.Action<ActionSequence> script = a =>
        {
            Transform shared = random ? Datas() : null;
            if (random)
            {
                RandomPointSoldierData r = a.gameObject.AddComponent<RandomPointSoldierData>();
                r.solderPrefab = shared;
                r.BasicHP = 3;
                r.hpIncreaseRate = 0.1f;
                r.basicSpeed = 1;
                a.roleData = new[] { r };
            }
            Hide(a.supplyFloatGroup.items);
            for (int i = 0; i < steps; i++)
            {
                var list = new GameObject("step" + i).transform;
                list.SetParent(a.transform, false);
                list.gameObject.SetActive(false);
                for (int j = 0; j < soldiers; j++)
                    Soldier(list, new Vector3((j - (soldiers - 1) * 0.5f) * 2, 0, 5 * i + 15), 3, AttackType.normal, shared).name = "soldier" + i + "-" + j;
                a._actionList.Add(new ActionData { typeId = 0, endVal = new Vector3(0, 0, 5 * i + 5), duration = 0.5f, easeId = (int)DG.Tweening.Ease.Linear, soldierList = list });
            }
        };
        return random ? Make<RandomActionSequence>(null, "ActionSequence", script) : Make<ActionSequence>(null, "ActionSequence", script);
    }

    /// <summary>
    /// Registers the opening scene and every scene the level data names: each level with the
    /// default Level(), each random scene with Level(random: true).
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(Config.SceneName.Openning.ToString(), () => Openning());
        SceneSetting data = SceneSetting.instance;
        foreach (List<SceneUnit> list in new[] { data.easyList, data.normalList, data.hardList })
            foreach (SceneUnit u in list) EngineHost.RegisterScene(u.sceneName, () => Level());
        foreach (string name in data.randomList) EngineHost.RegisterScene(name, () => Level(random: true));
    }
}
