using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's UI: the views that the level flow opens, and the line a drama or a role talks.
/// </summary>
public class MainUI : MonoBehaviour
{
    public RewindView rewindView;
    public SuccessView successView;
    public RandomView randomView;
    public AnalyseView analyseView;
    public PauseView pauseView;
    public SceneTitle sceneTitle;
    public Text talkTxt;
    /// <summary>
    /// Seconds a talk line stays before it goes.
    /// </summary>
    public float talkTime = 3;

    private Coroutine _talkRoutine;

    void Awake()
    {
        GameManager.instance.mainUI = this;
    }

    public void talk(string txt)
    {
        talkNoDisappear(txt);
        _talkRoutine = StartCoroutine(hideTalk());
    }

    /// <summary>
    /// The line stays until endTalk.
    /// </summary>
    public void talkNoDisappear(string txt)
    {
        endTalk();
        talkTxt.text = txt;
        talkTxt.gameObject.SetActive(true);
    }

    public void endTalk()
    {
        if (_talkRoutine != null)
        {
            StopCoroutine(_talkRoutine);
            _talkRoutine = null;
        }
        talkTxt.gameObject.SetActive(false);
    }

    public void onDramaEnd()
    {
        endTalk();
    }

    IEnumerator hideTalk()
    {
        yield return new WaitForSeconds(talkTime);
        _talkRoutine = null;
        talkTxt.gameObject.SetActive(false);
    }
}
