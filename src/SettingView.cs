/*
 * Drives a settings panel that slides in from the left and shows music and effect toggles tied to
 * the game's audio controller. Its inner menu can slide aside to reveal a developer view. The
 * touchEnable flag blocks input while a slide tween runs, and each tween's completion calls
 * setTouchEnable to lift it. showMenu records whether the menu is in place: onClickQuit first
 * slides a displaced menu back, and only a later quit hides the panel, kills tweens and calls
 * onClose. Labels are refilled from DataManager's document on every show.
 */
using UnityEngine;
using DG.Tweening;
using common;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingView : MonoBehaviour
{
    /// <summary>
    /// Panel slide-in tween, kept so onClickQuit can kill it when closing.
    /// </summary>
    private Tweener _curTween;
    /// <summary>
    /// Menu slide tween; onClickQuit kills it before starting the return slide and again when
    /// closing.
    /// </summary>
    private Tweener _curMenuTween;
	public RectTransform menu;
    public SlideToggle music;
    public SlideToggle effect;
    public UnityAction onClose;
    public GameObject VoteBtn;

    public Text musicTxt;
    public Text effectTxt;
    public Text developerTxt;
    public Text restoreTxt;
    public Text scoreTxt;
    public Text artTxt;
    public Text codeTxt;
    public Text musicTxt2;

    /// <summary>
    /// True while the menu sits at its home position; onClickDeveloper sets it false once the menu
    /// moves aside.
    /// </summary>
    private bool showMenu=true;
    /// <summary>
    /// Input gate: false while a slide plays, set back to true by setTouchEnable from each tween's
    /// OnComplete.
    /// </summary>
    private bool touchEnable = true;

    void Start()
    {
        // Chinese system languages get a different x for the restore label; only its position is
        // set here, and its text is set in show.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            restoreTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(125, -7);
        }
        else
        {
            restoreTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(152, -7);
        }

        VoteBtn.gameObject.SetActive(false);
    }

    public void show()
    {
        // Input stays locked until the 0.3 s slide-in completes.
        touchEnable = false;
        gameObject.SetActive(true);
        RectTransform rect = transform.GetComponent<RectTransform>();
        // The panel restarts at x=-1024 on every show, so each opening slides the same distance to
        // x=0.
        rect.anchoredPosition = new Vector2(-1024, -36);
        _curTween = DOTween.To(()=> rect.anchoredPosition, (x)=> rect.anchoredPosition = x, new Vector2(0, -36), 0.3f);
        _curTween.OnComplete(setTouchEnable);
        // A musicSilence of 1 means muted, so the toggle shows as chosen for any other value.
        music.setChosen(GameManager.instance.audioController.musicSilence == 1?false:true);
        effect.setChosen(GameManager.instance.audioController.effectSilence == 1 ? false : true);
        // The callbacks are assigned rather than added, so repeated show calls do not stack
        // handlers.
        music.onValChange = onClickMusic;
        effect.onValChange = onClickEffect;
        showMenu = true;
        // Snaps the menu home without a tween, matching showMenu being reset just above.
        menu.anchoredPosition = Vector2.zero;
        // Taps anywhere on the panel go to onClickDeveloperView, which only quits while the menu
        // is moved aside.
        EventTriggerListener.Get(gameObject).onClick  = onClickDeveloperView;
        musicTxt.text = DataManager.instance.doc["text37"].ToString();
        effectTxt.text = DataManager.instance.doc["text38"].ToString();
        developerTxt.text = DataManager.instance.doc["text33"].ToString();
        restoreTxt.text = DataManager.instance.doc["text34"].ToString();
        scoreTxt.text = DataManager.instance.doc["text35"].ToString();
        artTxt.text = DataManager.instance.doc["text39"].ToString();
        codeTxt.text = DataManager.instance.doc["text40"].ToString();
        musicTxt2.text = DataManager.instance.doc["text41"].ToString();
    }

    public void onClickDeveloper()
    {
        if (!touchEnable)
        {
            return;
        }
        touchEnable = false;
        showMenu = false;
        // Slides the menu from its home position to x=1024 over 0.5 s; input stays locked until it
        // finishes.
        _curMenuTween = DOTween.To(() => menu.anchoredPosition, (x) => menu.anchoredPosition = x, new Vector2(1024, 0), 0.5f);
        _curMenuTween.OnComplete(setTouchEnable);
    }

    public void onClickDeveloperView(GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // A tap only acts while the developer view is showing; onClickQuit still checks
        // touchEnable, so a tap during the slide is ignored.
        if (!showMenu)
        {
            onClickQuit();
        }
    }

    public void onClickRestorePuchase()
    {
        if (!touchEnable)
        {
            return;
        }
    }

    public void setTouchEnable()
    {
        touchEnable = true;
    }

    public void onClickVote()
    {
        if (!touchEnable)
        {
            return;
        }
    }

    public void onClickQuit()
    {
        if (!touchEnable)
        {
            return;
        }
        touchEnable = false;
        // A quit with the menu aside only slides the menu back to zero and leaves the panel open.
        if (!showMenu)
        {
            showMenu = true;
            if (_curMenuTween != null)
            {
                _curMenuTween.Kill();
            }
            _curMenuTween = DOTween.To(() => menu.anchoredPosition, (x) => menu.anchoredPosition = x, Vector2.zero, 0.5f);
            _curMenuTween.OnComplete(setTouchEnable);
            return;
        }
        // Reached only with the menu in place: it hides the panel, notifies the owner, then stops
        // any tweens still held.
        gameObject.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
        if (_curTween != null)
        {
            _curTween.Kill();
        }
        if (_curMenuTween != null)
        {
            _curMenuTween.Kill();
        }
    }

    public void onClickMusic(bool isOn)
    {
        // The controller flips its own state, and the toggle is then redrawn from musicSilence
        // rather than from isOn, so the display follows the controller.
        GameManager.instance.audioController.onClickMusicBtn();
        music.setChosen(GameManager.instance.audioController.musicSilence == 1 ? false : true);
    }

    public void onClickEffect(bool isOn)
    {
        GameManager.instance.audioController.onClickEffectBtn();
        effect.setChosen(GameManager.instance.audioController.effectSilence == 1 ? false : true);
    }
}
