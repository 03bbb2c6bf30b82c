/*
 * Results panel for the random-scene mode. show places the parts off-screen, then a DOTween
 * sequence slides them in and rolls the score and coin counters with a looping count sound. Every
 * button ignores input until _touchEnable is set at the end of that sequence.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using common;
using UnityEngine.SceneManagement;
public class RandomView : MonoBehaviour
{
    public BuyCoinView coinView;
    public RectTransform bg;

    public RectTransform title;
    public Image titleImg;
    public Sprite titleSprite;
    public Sprite titleSpriteEn;

    public Text levelName;

    public Text[] comboTfs;
    public Text[] scoreTfs;
    public Text BestTf;

    public ScoreRolling coin;
    public CanvasGroup nextBtn;

    public Text rankingTxt;
    public Text restartTxt;

    /// <summary>
    /// Created on the first show and reused afterwards: looping, and stopped until the score starts
    /// rolling.
    /// </summary>
    private AudioSource scoreAudio;

    private bool _touchEnable;
	void Start () {
        titleImg.sprite = Resources.Load<SpriteRenderer>(Config.LANGUAGE_PATH + "/Level").sprite;
        title.sizeDelta = new Vector2(titleImg.sprite.rect.width,titleImg.sprite.rect.height);
        rankingTxt.text = DataManager.instance.doc["text42"].ToString();
        restartTxt.text = DataManager.instance.doc["text16"].ToString();
    }
    /// <summary>
    /// The score counter is reset to 0 and the coin counter to moneyBefore, so both can roll up to
    /// their final values. The level name shows GameManager.randomSceneCount.
    /// </summary>
    public void show(int combo,int score,int oldScore,int moneyBefore)
    {
        _touchEnable = false;
        this.gameObject.SetActive(true);
        comboTfs[0].text = combo.ToString ();
        scoreTfs[0].GetComponent<ScoreRolling>().showScore (0, false,5);
        coin.showScore(moneyBefore, false, 5);
        levelName.text = GameManager.instance.randomSceneCount.ToString();

        comboTfs[1].text = DataManager.instance.doc["text9"].ToString();
        scoreTfs[1].text = DataManager.instance.doc["text10"].ToString();
        // Start positions: bg 512 to the left, title at y=460, and both labels at x=-1000. The
        // sequence then moves bg to x=0 (0.5 s), the title down to y=175 with InBack (0.3 s), and
        // each label to x=-65 (0.2 s each).
        bg.anchoredPosition = new Vector2(-512, -36);
        title.anchoredPosition = new Vector2(-72, 460);
        comboTfs[1].rectTransform.anchoredPosition = new Vector2(-1000, 35);
        scoreTfs[1].rectTransform.anchoredPosition = new Vector2(-1000, -25);
        nextBtn.alpha = 0;
        Sequence showSqs = DOTween.Sequence();
        if(scoreAudio == null)
        {
            scoreAudio = GameManager.instance.audioController.customPlay(GameManager.instance.setting.countAudio);
            scoreAudio.loop = true;
            scoreAudio.Stop();
        }
        scoreAudio.time = 0;
        showSqs.Append(DOTween.To(() => bg.anchoredPosition, x => bg.anchoredPosition = x, new Vector2(0, -36), 0.5f));
        showSqs.Append(
            DOTween.To(() => title.anchoredPosition, x => title.anchoredPosition = x, new Vector2(-72, 175), 0.3f).SetEase(Ease.InBack)
        );
        showSqs.Append(
            DOTween.To(() => comboTfs[1].rectTransform.anchoredPosition, x => comboTfs[1].rectTransform.anchoredPosition = x, new Vector2(-65,35), 0.2f)
        );
        showSqs.Append(
           DOTween.To(() => scoreTfs[1].rectTransform.anchoredPosition, x => scoreTfs[1].rectTransform.anchoredPosition = x, new Vector2(-65,-25), 0.2f).OnComplete(()
			=>{scoreTfs[0].GetComponent<ScoreRolling>().showScore (score,true,(int)Mathf.Ceil(score / 60f));
                scoreAudio.Play();
			    coin.showScore(GameManager.instance.setting.myCoin, true, (int)Mathf.Ceil(GameManager.instance.setting.myCoin / 60f));
        }));
        showSqs.Append(
           ColorUtil.doFade(nextBtn, 1.0f, 0.2f).SetDelay(1.0f)
        ).OnComplete(()=>
           {
               scoreAudio.Stop();
               _touchEnable = true;
           });
        BestTf.text = DataManager.instance.doc["text11"].ToString() + oldScore.ToString();
    }
    public void onClickCoin()
    {
        if (this._touchEnable == false)
            return;
        coinView.show();
    }
    public void onClickRanking()
    {
        if (this._touchEnable == false)
            return;
        GameCenterManager.instance.showRankUI();
    }
    public void onHome()
    {
        if (this._touchEnable == false)
            return;
        AppLoaderModule.instance.loadScene (Config.SceneName.Openning.ToString());
        // Input is disabled again so that a second tap does not start another load.
        _touchEnable = false;
    }
    public void onClickRefresh()
    {
        if (this._touchEnable == false)
            return;
        // Resets the run in the same way as the opening menu's random mode, but passes the current
        // scene's name to pickRandowmScene, where the menu passes null.
        GameManager.instance.randomSceneCount = 1;
        string scenename = SceneSetting.instance.pickRandowmScene(SceneManager.GetActiveScene().name);
        GameManager.instance.isClearData = true;
        AppLoaderModule.instance.loadScene(scenename);
    }
}
