/*
 * Shows the mission-complete screen. show places every element off-screen or transparent, fills
 * values and labels, then runs one DOTween sequence: background slide, title drop, three label
 * slides, rolling score and coin counters with a looping count sound, and a fade-in of the next
 * button. _touchEnable stays false until that sequence completes, so onClickCoin and showNext
 * ignore taps during the animation. showNext loads the stored next scene, or the opening scene
 * when the name is empty.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using common;

public class SuccessView : MonoBehaviour {
    public BuyCoinView coinView;
    public RectTransform bg;
    public RectTransform title;
    public Text[] timeTfs;
    public Text[] comboTfs;
    public Text[] scoreTfs;
    public Text levelName;
    public CanvasGroup nextBtn;
    public Text BestTf;
    public ScoreRolling coin;
    public Image titleImg;
    public Sprite titleSpr;
    public Sprite titleSprEn;

    private string _nextSceneName;
    private AudioSource scoreAudio;
    private bool _touchEnable = false;

    void Start()
    {


        // The title sprite is loaded from the language folder, and its pixel size later sets the
        // title rect.
        titleImg.sprite = Resources.Load<SpriteRenderer>(Config.LANGUAGE_PATH + "/MissonComplete").sprite;
        // Chinese system languages place the level label at a different position.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            levelName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-27,-47);
        }
        else
        {
            levelName.GetComponent<RectTransform>().anchoredPosition = new Vector2(113, -9);
        }
        title.sizeDelta = new Vector2(titleImg.sprite.rect.width, titleImg.sprite.rect.height);

    }
    public void show(float time, int combo, int score, float oldTime, int oldCombo, int oldScore, int moneyBefore, string nextSceneName)
    {
        _touchEnable = false;
        gameObject.SetActive(true);
        timeTfs[0].text = NumberUtil.numberToTime(time, 2);
        comboTfs[0].text = combo.ToString();
        // The score display starts from 0 and rolls up to the real score later in the sequence.
        scoreTfs[0].GetComponent<ScoreRolling>().showScore(0, false, 5);
        timeTfs[1].text = DataManager.instance.doc["text8"].ToString();
        comboTfs[1].text = DataManager.instance.doc["text9"].ToString();
        scoreTfs[1].text = DataManager.instance.doc["text10"].ToString();

        GameManager.instance.audioController.play(GameManager.instance.setting.winAudio);

        // The coin display starts at the pre-level amount and later rolls to the current myCoin.
        coin.showScore(moneyBefore, false, 5);
      

        levelName.text = SceneSetting.instance.getMissionNumberByName(SceneManager.GetActiveScene().name).ToString();
        _nextSceneName = nextSceneName;
        bg.anchoredPosition = new Vector2(-512, 0);
        title.anchoredPosition = new Vector2(-234, 460);
        timeTfs[1].rectTransform.anchoredPosition = new Vector2(-1000, 50);
        comboTfs[1].rectTransform.anchoredPosition = new Vector2(-1000, -10);
        scoreTfs[1].rectTransform.anchoredPosition = new Vector2(-1000, -70);
        nextBtn.alpha = 0;

        Sequence seq = DOTween.Sequence();

        // The count sound is created once and kept; it is set to loop and stopped at once, so it
        // only plays while the counters roll.
        if (scoreAudio == null)
        {
            scoreAudio = GameManager.instance.audioController.customPlay(GameManager.instance.setting.countAudio);
            scoreAudio.loop = true;
            scoreAudio.Stop();
        }
        // Rewound on every show, so each count starts from the beginning of the clip.
        scoreAudio.time = 0;
        seq.Append(DOTween.To(()=> bg.anchoredPosition, (x)=> bg.anchoredPosition = x, Vector2.zero, 0.5f));
        seq.Append(DOTween.To(() => title.anchoredPosition, (x) => title.anchoredPosition = x, new Vector2(-234, 175), 0.3f).SetEase(Ease.InBack));
        seq.Append(DOTween.To(() => timeTfs[1].rectTransform.anchoredPosition, (x) => timeTfs[1].rectTransform.anchoredPosition = x, new Vector2(-15, 50), 0.2f));
        seq.Append(DOTween.To(() => comboTfs[1].rectTransform.anchoredPosition, (x) => comboTfs[1].rectTransform.anchoredPosition = x, new Vector2(-15, -10), 0.2f));
        seq.Append(DOTween.To(() => scoreTfs[1].rectTransform.anchoredPosition, (x) => scoreTfs[1].rectTransform.anchoredPosition = x, new Vector2(-15, -70), 0.2f).OnComplete(()=>
            {
                // The last argument is ceil(score/60); a score of 1000 gives 17.
                scoreTfs[0].GetComponent<ScoreRolling>().showScore(score, true, (int)Mathf.Ceil(score / 60f));
                scoreAudio.Play();
                coin.showScore(GameManager.instance.setting.myCoin, true, (int)Mathf.Ceil(GameManager.instance.setting.myCoin / 60f));
            }));
        // The button fade starts 1 s after the counters begin; when the whole sequence ends, the
        // count sound stops and taps are accepted.
        seq.Append(ColorUtil.doFade(nextBtn, 1, 0.2f).SetDelay(1))
            .OnComplete(()=>
            {
                scoreAudio.Stop();
                _touchEnable =  true;
            });
        BestTf.text = DataManager.instance.doc["text11"].ToString() + oldScore;
    }

    public void onClickCoin()
    {
        if(!_touchEnable)
        {
            return;
        }

        coinView.show();
    }

	public void showNext()
	{
		if(!_touchEnable)
		{
			return;
		}

		// An empty next-scene name sends the player back to the opening scene.
		if(_nextSceneName == string.Empty)
		{
			AppLoaderModule.instance.loadScene(Config.SceneName.Openning.ToString());
		}
		else
		{
			AppLoaderModule.instance.loadScene(_nextSceneName);
            SceneSetting.instance.setCurLevel(SceneSetting.instance.getCurLevel(), SceneSetting.instance.getCurLevelIdx());
        }
	}

    public void clickCoin()
    {
        if (!_touchEnable)
        {
            return;
        }
    }
}
