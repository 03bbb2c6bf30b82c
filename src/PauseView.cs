/*
 * Shows the in-game pause panel: show binds the two sound toggles, syncs them with the audio
 * controller and pauses GameManager. hide resumes the game and calls mainUI.onDramaEnd. Home and
 * restart each hide the panel first, so the game is resumed before a scene load is started.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using common;

public class PauseView : MonoBehaviour
{
	public SlideToggle music;
	public SlideToggle effect;
    public Text musicTxt;
    public Text effectTxt;
    public Text homeTxt;
    public Text refreshTxt;
	// Use this for initialization
	void Start ()
	{
        musicTxt.text = DataManager.instance.doc["text37"].ToString();
        effectTxt.text = DataManager.instance.doc["text38"].ToString();
        homeTxt.text = DataManager.instance.doc["text13"].ToString();
        refreshTxt.text = DataManager.instance.doc["text16"].ToString();
	}
    public void onClickHome()
    {
        hide();
        AppLoaderModule.instance.loadScene(Config.SceneName.Openning.ToString());
    }
    public void onclickRefresh()
    {
        hide();
        // Restarts by reloading the active scene by its own name.
        AppLoaderModule.instance.loadScene(SceneManager.GetActiveScene().name);
    }
    public void onClickPlay()
    {
        hide();
    }
    public void onClickSound()
    {
        GameManager.instance.audioController.onClickMusicBtn();
        setSoundBtns();
    }
    private void setSoundBtns()
    {
        // A silence flag of 1 means muted, which shows as the toggle off. Any other value shows it
        // on.
        this.music.setChosen(GameManager.instance.audioController.musicSilence == 1 ? false : true);
        this.effect.setChosen(GameManager.instance.audioController.effectSilence == 1 ? false : true);
    }
	public void show()
	{
		// The callbacks are bound here, on each show, rather than in Start.
		music.onValChange = onClickMusic;
		effect.onValChange = onClickEffect;
		setSoundBtns();
		this.gameObject.SetActive (true);
		GameManager.instance.pause ();
	}
	public void hide()
	{
		this.gameObject.SetActive (false);
		GameManager.instance.resume ();
		GameManager.instance.mainUI.onDramaEnd ();
	}
	public void onClickMusic(bool isOn)
	{
		// The isOn argument is not read. The controller toggles its own state, and the toggle is
		// then set from the resulting musicSilence value.
		GameManager.instance.audioController.onClickMusicBtn ();
		music.setChosen(GameManager.instance.audioController.musicSilence == 1 ? false : true);
	}
	public void onClickEffect(bool isOn)
	{
		GameManager.instance.audioController.onClickEffectBtn ();
		effect.setChosen(GameManager.instance.audioController.effectSilence == 1 ? false : true);
	}
}
