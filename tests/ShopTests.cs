/*
 * Drives the gun gallery, upgrade shop, settings, daily gift, coin shop and background timers with
 * simulated pointer input and engine steps, then asserts on labels, coin totals, saved preferences
 * and scroll positions. Coins are seeded through PlayerPrefs before Scenes.Basics builds the
 * scene, so the scene starts from the seeded balance. The helpers create a view, wire its scroll
 * listener by hand, call show and let it settle for half a second before any assertion. Restart
 * followed by Scenes.Basics checks what survives through saved state. The timer tests move the
 * clock with EngineHost.Run or by backdating the last-seen time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Reads the loaded text stored under "text" plus n, so Doc(24) reads "text24". Assertions
    /// compare against the loaded data rather than literal strings.
    /// </summary>
    static string Doc(int n) => common.DataManager.instance.doc["text" + n].ToString();

    // Press, drag by dx over four frames, hold still, release and let it settle.
    static void Swipe(GameObject go, float dx)
    {
        // Each of the four steps moves dx/4, so Swipe(go, -400) sends four -100 drags, one per
        // frame. The Run(1) after release gives the snap time to finish before the caller asserts.
        Pointer.Down(go);
        for (int i = 0; i < 4; i++) { Pointer.Drag(go, new Vector2(dx / 4, 0)); EngineHost.Step(); }
        Run(1);
        Pointer.Up(go);
        Run(1);
    }

    // Flicks by dx over four frames, then presses again in the glide and holds still for 2 s.
    static void FlickAndHold(GameObject go, float dx)
    {
        // Only one frame passes between the release and the second press, so the content is still
        // moving when it is caught. The caller ends the hold with its own Pointer.Up.
        Pointer.Down(go);
        for (int i = 0; i < 4; i++) { Pointer.Drag(go, new Vector2(dx / 4, 0)); EngineHost.Step(); }
        Pointer.Up(go);
        EngineHost.Step();
        Pointer.Down(go);
        Run(2);
    }

    static GunChoseView Gallery()
    {
        var v = EngineHost.Create<GunChoseView>();
        // The gallery's scroll reports value changes to onValueChange only through this listener,
        // which is added before show so the opening position is already handled.
        v.scroll.onValueChanged.AddListener(v.onValueChange);
        v.show();
        Run(0.5f);
        return v;
    }

    static ShopView Shop()
    {
        _ = common.DataManager.instance; // the menu has loaded the texts
        var v = EngineHost.Create<ShopView>();
        v.gameObject.AddComponent<RectTransform>();
        // root points at the scroll content, and both lists are emptied so they hold only the
        // entries that show builds.
        v.root = v.scroll.scroll.content;
        v.iconList.Clear();
        v.levelList.Clear();
        // The Image components let the level bar's unit colours be read back from levelList.
        v.unitPrefab.gameObject.AddComponent<UnityEngine.UI.Image>();
        v.barUnitPrefab.gameObject.AddComponent<UnityEngine.UI.Image>();
        // The view's scroll handler gets value changes only through this listener; the title and
        // price checks after each swipe depend on it.
        v.scroll.scroll.onValueChanged.AddListener(v.scroll.onValueChange);
        v.show();
        Run(0.5f);
        return v;
    }

    static SettingView Settings()
    {
        var v = EngineHost.Create<SettingView>();
        // A RectTransform is added so the menu's anchored positions can be read as it slides.
        v.gameObject.AddComponent<RectTransform>();
        v.show();
        Run(0.5f);
        return v;
    }

    [Fact]
    public void GunGallery_BrowseBuyEquipAndShortOfCoins()
    {
        // 2500 coins covers the 2000 machine gun but leaves too little for the next gun, so one
        // run reaches both the purchase and the shortage branch.
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, 2500);
        var s = Scenes.Basics();
        var v = Gallery();
        Assert.Equal("Pistol", v.gunName.text);
        Swipe(v.scroll.gameObject, -400);
        // A -400 drag ends at -512, past where the drag stopped, so the gallery snaps to the next
        // page instead of resting where it was dropped.
        Assert.Equal(-512, v.scroll.content.anchoredPosition.x, 1);
        Assert.Equal("Machine Gun", v.gunName.text);
        Assert.True(v.buyBtn.activeSelf && v.lockObj.activeSelf && !v.chooseBtn.activeSelf);
        Assert.Equal("2000", v.price.text);
        // The first press buys: 2500 - 2000 leaves 500, the lock and buy button go, the choose
        // button shows, and the count becomes 2 of 3.
        v.onClickBuy();
        Assert.Equal(500, s.myCoin);
        Assert.True(v.chooseBtn.activeSelf && !v.buyBtn.activeSelf && !v.lockObj.activeSelf);
        Assert.Equal("<color=white><size=36>2</size></color>/3", v.collectedNum.text);
        // Pressed again on the bought gun, the same handler equips it as id 1 and hides the choose
        // button.
        v.onClickBuy();
        Assert.Equal(1, GameManager.instance.gunSetting.equipedGunId);
        Assert.False(v.chooseBtn.activeSelf);

        // Pressed again in the glide and held still, the gallery waits for the release to snap.
        FlickAndHold(v.scroll.gameObject, -40);
        // While the content is held it stays right of -900, short of the next page at -1024.
        Assert.True(v.scroll.content.anchoredPosition.x > -900);
        Pointer.Up(v.scroll.gameObject);
        Run(1);
        Assert.Equal(-1024, v.scroll.content.anchoredPosition.x, 1);
        Swipe(v.scroll.gameObject, -500);
        Assert.Equal("AK", v.gunName.text);
        // With 500 left the AK is not bought and the balance is unchanged. Instead the pop-up
        // shows texts 24 and 25, and its OK button opens the coin shop.
        v.onClickBuy();
        Assert.Equal(500, s.myCoin);
        Assert.False(GameManager.instance.gunSetting.isGunBought(2));
        Assert.Equal(Doc(24), PopUpBox.instance.proText.text);
        Assert.Equal(Doc(25), PopUpBox.instance.okText.text);
        PopUpBox.instance.onClickOk();
        Assert.True(v.buyCoinView.gameObject.activeSelf);
    }

    [Fact]
    public void GunGallery_EquippedGunKeptAcrossRestart()
    {
        // Exactly the machine gun's price, so after the purchase the balance is 0, and the
        // restarted scene must read that back.
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, 2000);
        Scenes.Basics();
        var v = Gallery();
        Swipe(v.scroll.gameObject, -400);
        v.onClickBuy();
        v.onClickBuy();
        // Restart rebuilds the scene and the gallery, so the balance, the equipped id and the
        // count of 2 can come only from saved state.
        Restart();
        Scenes.Basics();
        v = Gallery();
        Assert.Equal(0, GameManager.instance.setting.myCoin);
        Assert.Equal(1, GameManager.instance.gunSetting.equipedGunId);
        Assert.Equal("<color=white><size=36>2</size></color>/3", v.collectedNum.text);
        Swipe(v.scroll.gameObject, -400);
        // On the gun already bought and equipped, none of the buy button, choose button or lock is
        // shown.
        Assert.False(v.buyBtn.activeSelf || v.chooseBtn.activeSelf || v.lockObj.activeSelf);
    }

    [Fact]
    public void GunBtn_PressShiftsTargetAndAlwaysSounds()
    {
        var s = Scenes.Basics();
        var b = EngineHost.Create<GunBtn>();
        // moveVec is added on press, so (5,5) plus (0,-8) gives (5,-3); release puts the target
        // back at (5,5).
        b.moveTarget.anchoredPosition = new Vector2(5, 5);
        b.moveVec = new Vector2(0, -8);
        Run(0.1f);
        Pointer.Down(b.gameObject);
        Assert.Equal(new Vector2(5, -3), b.moveTarget.anchoredPosition);
        Pointer.Up(b.gameObject);
        Assert.Equal(new Vector2(5, 5), b.moveTarget.anchoredPosition);
        // A non-interactable button leaves the target where it is, yet both presses still play the
        // button sound. That makes two playing sources with the clip in the pool.
        b.interactable = false;
        Pointer.Down(b.gameObject);
        Assert.Equal(new Vector2(5, 5), b.moveTarget.anchoredPosition);
        Assert.Equal(2, GameManager.instance.gamePool.GetComponentsInChildren<AudioSource>().Count(a => a.clip == s.btnAudio && a.isPlaying));
    }

    [Fact]
    public void UpgradeShop_BuyAndSwipeSnaps()
    {
        // The first upgrade costs 200, so 1000 leaves 800, and the price moves on to the next
        // level's 500.
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, 1000);
        var s = Scenes.Basics();
        var v = Shop();
        Assert.Equal("Magazine", v.title.text);
        Assert.Equal("Lv.0", v.lv1.text);
        Assert.Equal("Lv.1", v.lv2.text);
        Assert.Equal("200", v.price.text);
        Assert.True(v.buyButton.activeSelf);
        v.onClickBuy();
        Assert.Equal(800, s.myCoin);
        Assert.Equal("Lv.1", v.lv1.text);
        Assert.Equal("500", v.price.text);
        // On the level bar, bought units are white and the remaining ones use the view's gray.
        Assert.Equal(Color.white, v.levelList[0].GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(v.gray, v.levelList[1].GetComponent<UnityEngine.UI.Image>().color);
        Swipe(v.scroll.scroll.gameObject, -200);
        // A -200 drag snaps to -300, the next upgrade. The entries are 300 apart, so -600 is the
        // third and last one.
        Assert.Equal(-300, v.scroll.scroll.content.anchoredPosition.x, 1);
        Assert.Equal("Slow Time", v.title.text);
        Assert.True(v.buyButton.activeSelf);
        // A flick past the last upgrade stops on it.
        Swipe(v.scroll.scroll.gameObject, -1500);
        Assert.Equal(-600, v.scroll.scroll.content.anchoredPosition.x, 1);
        Assert.Equal("Combo Time", v.title.text);
        // Pressed again in the glide and held still, the view waits for the release to snap.
        FlickAndHold(v.scroll.scroll.gameObject, 40);
        Assert.True(v.scroll.scroll.content.anchoredPosition.x > -450);
        Pointer.Up(v.scroll.scroll.gameObject);
        Run(1);
        Assert.Equal(-300, v.scroll.scroll.content.anchoredPosition.x, 1);
        Restart();
        Scenes.Basics();
        // The magazine level bought above is read back after Restart as the bullet upgrade's
        // level, 1.
        Assert.Equal(1, UpgradesSetting.instance.getSettingLevelByEnum(UpgradesData.UpgradeType.bullet));
    }

    [Fact]
    public void UpgradeShop_ShortOfCoinsAndMaxLevelBuyNothing()
    {
        // 100 coins is below the first price of 200. slowTime saved as 3 puts that upgrade at
        // Lv.3, which the view labels 16s.
        PlayerPrefs.SetInt(Config.CACHE_MY_COIN, 100);
        PlayerPrefs.SetInt("slowTime", 3);
        var s = Scenes.Basics();
        var v = Shop();
        v.onClickBuy();
        Assert.Equal(100, s.myCoin);
        Assert.Equal("Lv.0", v.lv1.text);
        Assert.Equal(Doc(24), PopUpBox.instance.proText.text);
        Swipe(v.scroll.scroll.gameObject, -300);
        Assert.Equal("Lv.3", v.lv1.text);
        Assert.Equal("16s", v.val1.text);
        // At the top level the next-level label, the arrow and the buy button are all hidden.
        Assert.False(v.lv2.gameObject.activeSelf || v.arrow.activeSelf || v.buyButton.activeSelf);
    }

    [Fact]
    public void UpgradeView_UnitsUpgradeToMaxAndArrowsScroll()
    {
        Scenes.Basics();
        var canvas = new GameObject("Canvas");
        // On an inactive canvas the view's start-up does not run yet, so unitPrefab can be
        // assigned before activation builds the list.
        canvas.SetActive(false);
        var v = EngineHost.Create<UpgradeView>(null, canvas.transform);
        v.unitPrefab = EngineHost.Create<UpgradeUnit>(null, canvas.transform).gameObject.AddComponent<RectTransform>();
        canvas.SetActive(true);
        Run(0.1f);
        var u = v.upgradeList[0];
        Assert.Equal("<color=white><size=36>0</size></color>/3", u.level.text);
        Assert.Equal("200", u.price.text);
        // Each tap raises the unit one level: 0 to 1 shows the 500 price, and two more taps reach
        // 3. At 3 the price shows text 1, the buy button hides, and "bullet" holds 3.
        Pointer.Tap(u.buyBtn.gameObject);
        Assert.Equal("<color=white><size=36>1</size></color>/3", u.level.text);
        Assert.Equal("500", u.price.text);
        Pointer.Tap(u.buyBtn.gameObject);
        Pointer.Tap(u.buyBtn.gameObject);
        Assert.Equal(Doc(1), u.price.text);
        Assert.False(u.buyBtn.gameObject.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("bullet"));

        // On the first page the back arrow is hidden. Holding the next arrow for half a second
        // moves the content to about -400.
        Assert.False(v.before.activeSelf);
        Pointer.Down(v.next);
        Run(0.5f);
        Pointer.Up(v.next);
        Run(0.5f);
        Assert.InRange(v.scrollRect.content.anchoredPosition.x, -420, -380);
    }

    [Fact]
    public void Settings_TogglesKeptAndCredits()
    {
        var s = Scenes.Basics();
        var v = Settings();
        bool closed = false;
        v.onClose = () => closed = true;
        // Both toggles start on. Tapping them turns both off, which mutes the background music and
        // any effect played afterwards.
        Assert.True(v.music.isChosen && v.effect.isChosen);
        Assert.Equal(Doc(37), v.musicTxt.text);
        Pointer.Tap(v.music.gameObject);
        Pointer.Tap(v.effect.gameObject);
        Assert.False(v.music.isChosen || v.effect.isChosen);
        var audio = GameManager.instance.audioController;
        Assert.Equal(0, audio.bgMusic.volume);
        audio.play(s.btnAudio);
        Assert.Equal(0, GameManager.instance.gamePool.GetComponentInChildren<AudioSource>().volume);

        // onClickDeveloper slides the menu to x 1024 within 0.6 s. A click on the view slides it
        // back to 0 without closing the view or calling onClose.
        v.onClickDeveloper();
        Run(0.6f);
        Assert.Equal(1024, v.menu.anchoredPosition.x, 1);
        Pointer.Click(v.gameObject);
        Run(0.6f);
        Assert.Equal(0, v.menu.anchoredPosition.x, 1);
        Assert.True(v.gameObject.activeSelf && !closed);
        // Quit calls onClose and deactivates the view.
        v.onClickQuit();
        Assert.True(closed && !v.gameObject.activeSelf);

        Restart();
        Scenes.Basics();
        v = Settings();
        // After Restart the toggles are still off. One tap turns music back on at volume 1.
        Assert.False(v.music.isChosen || v.effect.isChosen);
        Pointer.Tap(v.music.gameObject);
        Assert.True(v.music.isChosen);
        Assert.Equal(1, GameManager.instance.audioController.bgMusic.volume);
    }

    [Fact]
    public void Settings_TapsIgnoredWhileSliding()
    {
        Scenes.Basics();
        var v = EngineHost.Create<SettingView>();
        v.gameObject.AddComponent<RectTransform>();
        v.show();
        // Quit is pressed while the developer slide is still running. After 0.6 s the view is
        // still active and the menu reads x 0.
        v.onClickDeveloper();
        v.onClickQuit();
        Run(0.6f);
        Assert.Equal(0, v.menu.anchoredPosition.x);
        Assert.True(v.gameObject.activeSelf);
    }

    [Fact]
    public void DailyGift_ClaimCountdownAvailableAgain()
    {
        var s = Scenes.Basics();
        var box = EngineHost.Create<BoxView>();
        bool ended = false;
        box.onEnd = () => ended = true;
        Run(0.1f);
        // A gift is available at first. After the claim the balance is 200, and within 1.6 s the
        // box calls onEnd and deactivates itself.
        Assert.True(s.onGift());
        box.show();
        Assert.Equal("+200", box.coinTxt.text);
        Assert.Equal(200, s.myCoin);
        Run(1.6f);
        Assert.True(ended && !box.gameObject.activeSelf);
        // Right after the claim onGift returns false and pays nothing, and the countdown shows
        // 23:59:58.
        Assert.False(s.onGift());
        Assert.Equal(200, s.myCoin);
        Assert.Equal("23:59:58", NumberUtil.numberToTime(BackgroundTimeCount.instance.giftCouter, 3));
        // A day less an hour leaves the gift unavailable, and the last hour makes it available.
        // Claiming it raises the saved balance from 200 to 400.
        EngineHost.Run(BackgroundTimeCount.day - 3600, 3600);
        Assert.False(BackgroundTimeCount.instance.giftAvailable);
        EngineHost.Run(3600, 3600);
        Assert.True(BackgroundTimeCount.instance.giftAvailable);
        Assert.True(s.onGift());
        Assert.Equal(400, PlayerPrefs.GetInt(Config.CACHE_MY_COIN));
    }

    [Fact]
    public void CoinShop_PricesPurchasesAndVideo()
    {
        var s = Scenes.Basics();
        var c = EngineHost.Create<BuyCoinView>();
        Run(0.1f);
        c.show();
        // Coin amounts show at once, but price labels stay empty until a price answer arrives.
        // TestAnswerPrice supplies one for coin.small, and the next show displays it.
        Assert.Equal("1300", c.coinTxts[1].text);
        Assert.Equal("", c.priceTxts[0].text);
        CalvoRoIAP.TestAnswerPrice("{\"ItemID\":\"coin.small\",\"PriceString\":\"$0.99\"}");
        c.show();
        Assert.Equal("$0.99", c.priceTxts[0].text);
        Assert.Equal("Watch a video for 30 coins", c.videoTxt.text);
        // A purchase of the middle pack is started. A confirmation for an unknown id adds nothing,
        // while coin.middle adds 1300, saves it and opens the reward box.
        c.onClickBuy(1);
        Run(1);
        CalvoRoIAP.TestConfirmPurchase("coin.unknown");
        Assert.Equal(0, s.myCoin);
        CalvoRoIAP.TestConfirmPurchase("coin.middle");
        Assert.Equal(1300, PlayerPrefs.GetInt(Config.CACHE_MY_COIN));
        Assert.Equal("You got <color=yellow>1300</color> coins!", ProBoxModule.instance.proText.text);
        // The first video pays 30 coins. A second one right after pays nothing.
        c.onClickVideo();
        EngineHost.Step();
        Assert.Equal(1330, s.myCoin);
        c.onClickVideo();
        EngineHost.Step();
        Assert.Equal(1330, s.myCoin);
    }

    [Fact]
    public void CoinShop_VideoLimitPerDay()
    {
        var s = Scenes.Basics();
        var c = EngineHost.Create<BuyCoinView>();
        Run(0.1f);
        // Each round watches a video and then waits 300 s. Three rounds pay, 3 x 30 = 90, and the
        // fourth finds no views left.
        for (int i = 0; i < 4; i++) { c.onClickVideo(); EngineHost.Step(); EngineHost.Run(300, 10); }
        Assert.Equal(90, s.myCoin);
        Assert.Equal(0, BackgroundTimeCount.instance.videoAvailableTime);
        // With no views left, the press only shows text 22. After a day another video pays, and
        // the balance goes from 90 to 120.
        c.onClickVideo();
        Assert.Equal(Doc(22), ProBoxModule.instance.proText.text);
        EngineHost.Run(BackgroundTimeCount.day, 3600);
        c.onClickVideo();
        EngineHost.Step();
        Assert.Equal(120, s.myCoin);
    }

    [Fact]
    public void BackgroundTimers_KeptWhenDestroyedAndDailyReset()
    {
        var s = Scenes.Basics();
        Run(0.1f);
        // Three video views are available at the start. One view and a gift claim are used, then
        // 100 s pass before Restart.
        Assert.Equal(3, BackgroundTimeCount.instance.videoAvailableTime);
        s.onVideoComplete();
        s.onGift();
        EngineHost.Run(100, 10);
        Restart();
        s = Scenes.Basics();
        var t = BackgroundTimeCount.instance;
        // The reloaded timer keeps its counts: 2 views left, a video counter of 200, and the gift
        // counter a day less 100. counter24 lands within a second of that.
        Assert.Equal(2, t.videoAvailableTime);
        Assert.Equal(200, t.videoCounter, 0);
        Assert.False(t.giftAvailable);
        Assert.Equal(BackgroundTimeCount.day - 100, t.giftCouter, 0);
        Assert.InRange(t.counter24, BackgroundTimeCount.day - 101, BackgroundTimeCount.day - 99);
        // After a full day the views are back to 3, the gift is available, and the video wait has
        // run out.
        EngineHost.Run(BackgroundTimeCount.day, 3600);
        Assert.Equal(3, t.videoAvailableTime);
        Assert.True(t.giftAvailable);
        Assert.True(t.videoCounter <= 0);

        // A day away counts too, in the background or closed.
        void Away() => PlayerPrefs.SetString(Config.CACHE_LAST_TIME, System.DateTime.UtcNow.AddSeconds(-BackgroundTimeCount.day).Ticks.ToString());
        Assert.True(s.onGift());
        // The gift is claimed, the app is paused, the last time is backdated, and the app resumes;
        // one step later the gift is available again. The Restart path checks the same for a
        // closed app.
        t.OnApplicationPause(true);
        Away();
        t.OnApplicationPause(false);
        EngineHost.Step();
        Assert.True(t.giftAvailable);
        Assert.True(s.onGift());
        Restart();
        Away();
        Scenes.Basics();
        EngineHost.Step();
        Assert.True(BackgroundTimeCount.instance.giftAvailable);
    }
}
