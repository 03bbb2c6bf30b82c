using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's UI: the views that the level flow opens, the line a drama or a role talks, and the
/// player's shots.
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

    /// <summary>
    /// A tap shoots while the level plays and the game is not paused.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && GameManager.instance.curStatus == GameManager.GameStatus.play && Time.timeScale > 0)
        {
            shoot();
        }
    }

    /// <summary>
    /// The equipped gun hits, with its power, what the ray through the tap meets first within its
    /// range: a soldier on the collider's object or above it (a boss through the part hit), a
    /// thrown stuff or a breakable item.
    /// </summary>
    private void shoot()
    {
        GameManager gm = GameManager.instance;
        gm.audioController.play(gm.setting.shootAudio);
        Gun gun = gm.gunSetting.getGunById(gm.gunSetting.equipedGunId);
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, gun.range))
        {
            return;
        }
        Soldier soldier = hit.transform.GetComponentInParent<Soldier>();
        ThrowStuff stuff = hit.transform.GetComponent<ThrowStuff>();
        BreakableItem item = hit.transform.GetComponent<BreakableItem>();
        if (soldier != null)
        {
            if (soldier.isAllowedHurt() && soldier.hurt(gun.power, hit.transform))
            {
                HurtInfoModule.instance.show(gun.power.ToString());
            }
        }
        else if (stuff != null)
        {
            stuff.onHit(hit, gun.power);
        }
        else if (item != null)
        {
            item.onAttack(hit, gun.power);
        }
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
