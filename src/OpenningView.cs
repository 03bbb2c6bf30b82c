/*
 * Drives the opening menu scene: Start plays an intro animation (blurred background shrinking into
 * place, logo dropping and bouncing, the main CanvasGroup fading in) and wires callbacks from the
 * child panels. The play/mode/difficulty/level screens form a back stack tracked by _curStage,
 * which clickExit steps back through. Every overlay panel is opened through onOpen and closed
 * through onBack; these share the openNum counter and the _curCgTweener fade, so the menu stays
 * dimmed and blurred until every open panel has closed. The gift button either is live or shows a
 * countdown that TimerManager refreshes through onUpdate until the gift becomes available.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using common;

public class OpenningView : MonoBehaviour ,ITimerEvent
{
	public AudioClip bgMusic;
	public Image bg;
	public Material blurMat;
	private Stage _curStage;
	private Mode _curMode;
	public ModeChosenView modeView;
	public LevelChosenView difficulty;
	public ShopView shopView;
    public ScoreRolling coin;
    public GameObject exit;
    public GameObject play;
    public LevelView levelView;
    public SettingView settingView;
    public BuyCoinView coinView;
    private Level _difficultLevel;
    public RectTransform roleImg;
    public CanvasGroup cg;
    public GunChoseView gunView;
    public Text giftText;
    public Image gitfImg;
    public BoxView openBoxAni;
    public Text shopText;
    public Text weaponText;
    public GameObject rankBtn;
    public Sprite titleSpr;
    public Sprite titleEnSpr;
    /// <summary>
    /// Count of overlay panels currently open: onOpen adds one and onBack removes one.
    /// </summary>
    private int openNum;
    /// <summary>
    /// The fade tween currently running on cg, kept so that the next fade can kill it before
    /// starting. Otherwise two tweens would fight over the alpha.
    /// </summary>
    private Tweener _curCgTweener;
    /// <summary>
    /// Order matters: clickExit decrements the value to step back one screen, so each member must
    /// sit directly after the screen it returns to.
    /// </summary>
    private enum Stage
    {
        first,
        mode,
        difficult,
        level
    }
    // Use this for initialization
    void Start ()
	{
        rankBtn.SetActive(false);
        // Every panel closed by the user or by the end of the box animation reports back through
        // onBack, which balances the onOpen call made when it was shown.
        BackgroundTimeCount.instance.Record();
		GameManager.instance.audioController.playBg (this.bgMusic,0.0f,true);
		difficulty.onChosen = this.clickLevelHandler;
		modeView.onChosen = this.clickModeHandler;

        this.shopView.onClose = onBack;
		this.settingView.onClose = onBack;
		this.coinView.onClose = onBack;
        openBoxAni.onEnd = onBack;
        // Button captions are read from DataManager's document by key.
        shopText.text = DataManager.instance.doc["text15"].ToString();
        weaponText.text = DataManager.instance.doc["text14"].ToString();
        giftText.text = string.Empty;
		Image img = roleImg.GetComponent<Image> ();
		// The logo sprite comes from a folder under Config.LANGUAGE_PATH, and the image is resized
		// to the sprite's own pixel size.
		img.sprite = Resources.Load<SpriteRenderer> (Config.LANGUAGE_PATH + "/Logo").sprite;
		roleImg.sizeDelta = new Vector2 (img.sprite.rect.width, img.sprite.rect.height);
		this._curStage = Stage.first;
		roleImg.anchoredPosition = new Vector2 (0, 400);
        bg.material = this.blurMat;
        // The intro starts with the blurred background at 2048x1536. After a 0.5 s delay it
        // shrinks to 1024x768 over 0.6 s and the blur material is removed. The logo then drops
        // from y=400 to 0, rises to 60, and yoyos around 75 and 65 to make a bounce.
        bg.rectTransform.sizeDelta = new Vector2(2048, 1536);
		cg.alpha = 0;
		Sequence backSqs = DOTween.Sequence ();
		backSqs.Append ( 
			DOTween.To(()=>bg.rectTransform.sizeDelta,x =>bg.rectTransform.sizeDelta=x,new Vector2(1024,768),0.6f).SetEase(Ease.InOutSine).SetDelay(0.5f).OnComplete(()=>
            {
                bg.material = null;
            }));
		backSqs.Append (
			DOTween.To (()=>roleImg.anchoredPosition,x =>roleImg.anchoredPosition=x,new Vector2(0,0),0.2f).SetEase(Ease.InOutSine)
		);
		backSqs.Append (
			DOTween.To (()=>roleImg.anchoredPosition,x =>roleImg.anchoredPosition=x,new Vector2(0,60),0.1f)
		);
		backSqs.Append (
			DOTween.To (()=>roleImg.anchoredPosition,x =>roleImg.anchoredPosition=x,new Vector2(0,75),0.1f).SetLoops(2,LoopType.Yoyo)
		);
		backSqs.Append (
			DOTween.To (()=>roleImg.anchoredPosition,x =>roleImg.anchoredPosition=x,new Vector2(0,65),0.1f).SetLoops(3,LoopType.Yoyo)
		);
        // The menu fades in over 0.8 s after a 1 s delay. The tween is stored so that an early
        // onOpen can cancel it.
        _curCgTweener = DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, 0.8f).SetDelay(1.0f);
        coin.showScore(GameManager.instance.setting.myCoin, false, 5);
        GameManager.instance.setting.onCoinChange = onCoinChange;
        setGift();
	}
	/// <summary>
	/// When the gift is ready, makes the icon bright, clickable and animated. Otherwise greys it
	/// out, shows the remaining time, and subscribes to TimerManager so that onUpdate keeps the
	/// countdown current.
	/// </summary>
	private void setGift()
    {
        if(BackgroundTimeCount.instance.giftAvailable == true)
        {
            gitfImg.color = Color.white;
            gitfImg.raycastTarget = true;
            giftText.gameObject.SetActive(false);
            gitfImg.GetComponent<Animator>().enabled =true;
        }
        else
        {
            gitfImg.color = new Color(0.2f,0.2f,0.2f);
            gitfImg.raycastTarget = false;
            giftText.gameObject.SetActive(true);
            giftText.text = NumberUtil.numberToTime(BackgroundTimeCount.instance.giftCouter,3);
            TimerManager.instance.addEventListeners(this);
            gitfImg.GetComponent<Animator>().enabled =false;
        }
    }
	private void onCoinChange(int val)
    {
        coin.showScore(val, false, 5);
    }
	public void clickPlay()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a player with no stored easy-level
		// value goes straight into the first easy scene and skips the mode menu.
		if (PlayerPrefs.GetInt (Config.LAST_EASY_LEVEL) == 0)
		{
        	SceneSetting.instance.setCurLevel (0,0);
			AppLoaderModule.instance.loadScene (SceneSetting.instance.easyList [0].sceneName);
			GameManager.instance.audioController.stopBg (0.3f);
		} else {
            onOpen();
            exit.SetActive (true);
			this._curStage = Stage.mode;
			modeView.show ();
		}

	}
	public void clickExit()
	{
		// Steps back one screen, then hides the current panel and shows the one before it.
		// Returning to Stage.first calls onBack to undo the onOpen from clickPlay.
		this._curStage--;
		switch (this._curStage)
		{
		case Stage.first:
			modeView.hide ();
			exit.SetActive (false);
            onBack();
			break;
		case Stage.mode:
			difficulty.hide ();
			modeView.show ();
			break;
		case Stage.difficult:
			levelView.hide ();
			difficulty.show ();
			break;
		}
	}
	public void clickModeHandler(Mode mode)
	{
		// Classic leads on to the difficulty choice. Any other mode starts a random run:
		// randomSceneCount is reset to 1 and isClearData is set before a scene is picked with no
		// name passed in.
		if (mode == Mode.classic)
        {
			modeView.hide ();
			this.difficulty.show ();
			this._curStage = Stage.difficult;
        }
		else
		{
            GameManager.instance.isClearData = true;
            GameManager.instance.randomSceneCount = 1;
			string scenename = SceneSetting.instance.pickRandowmScene (null);
			AppLoaderModule.instance.loadScene (scenename);
		}
	}
	public void clickLevelHandler(Level level)
	{
		this._difficultLevel = level;
		difficulty.hide ();
		switch (this._curMode) {
		case Mode.classic:
			this.levelView.show (this._difficultLevel);
			this._curStage = Stage.level;
			break;
		default:
			break;
		}
	}
    public void clickGunSetting()
    {
        onOpen();
        gunView.onClickClose = onBack;
        gunView.show();
    }
    public void clickUpgrade()
    {
        onOpen();
        this.shopView.show ();
    }
    public void clickSetting()
    {
        onOpen();
        settingView.show();
    }
    public void clickRanking()
    {
        if(GameCenterManager.instance.GameCenterState == false)
        {
            // If Game Center is not available, a toast shows a message from the text document
            // instead of the leaderboard.
            ProBoxModule.instance.show(DataManager.instance.doc["text23"].ToString());
        }
        else
        {
            GameCenterManager.instance.showRankUI();
        }
    }
    public void clickGift()
    {
        // The box animation opens only when setting.onGift() returns true. setGift then redraws
        // the button, which normally puts it back into countdown mode.
        if(GameManager.instance.setting.onGift())
        {
            onOpen();
            openBoxAni.show();
            setGift();
        }
    }
    public void onClickAddCoin()
    {
        // The early return keeps a second tap from raising openNum again while the coin panel is
        // already open.
        if(this.coinView.gameObject.activeSelf == true)
        {
            return;
        }
        onOpen();
        this.coinView.show();
    }
    private void onBack()
    {
        openNum -= 1;
        // With panels still stacked, only the count changes. Example: shop open (1), coin panel
        // opened from it (2), coin panel closed (1) leaves the menu dimmed, and shop closed (0)
        // restores it.
        if(openNum > 0)
        {
            return;
        }
        if(_curCgTweener != null)
        {
            _curCgTweener.Kill();
        }
        // Restores the menu by fading cg back to 1 over 0.5 s, showing the logo again and removing
        // the blur.
        _curCgTweener = DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, 0.5f);
        this.roleImg.gameObject.SetActive(true);
        bg.material = null;
    }
    private void onOpen()
    {
        openNum += 1;
        if(_curCgTweener != null)
        {
            _curCgTweener.Kill();
        }
        // Dims the menu to alpha 0 over 0.5 s, hides the logo and blurs the background behind the
        // opened panel.
        _curCgTweener = DOTween.To(() => cg.alpha, x => cg.alpha = x, 0, 0.5f);
        
        this.roleImg.gameObject.SetActive(false);
        bg.material = this.blurMat;
    }

    public void OnDestroy()
    {
        // Detaches the coin callback and timer listener that this view registered on shared
        // managers.
        GameManager.instance.setting.onCoinChange = null;
        TimerManager.instance.removeEventListeners(this);
        
    }
    /// <summary>
    /// TimerManager calls this while the gift is counting down. Once the gift becomes available, it
    /// switches the button to its active look and unsubscribes, so the updates stop.
    /// </summary>
    public void onUpdate()
    {
        if (BackgroundTimeCount.instance.giftAvailable == true)
        {
            gitfImg.raycastTarget = true;
            gitfImg.color = Color.white;
            giftText.gameObject.SetActive(false);
            gitfImg.GetComponent<Animator>().enabled = true;
            TimerManager.instance.removeEventListeners(this);
        }
        else
        {
            giftText.text = NumberUtil.numberToTime(BackgroundTimeCount.instance.giftCouter, 3);
        }
    }
}
