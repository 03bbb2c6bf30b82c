/*
 * Difficulty picker. show activates the view, refreshes the layout, turns on a lock overlay for
 * each difficulty SceneSetting reports as closed, and fills the labels from DataManager's doc.
 * Clicks are ignored for the first second after show. A click on an open difficulty is passed to
 * onChosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelChosenView : MonoBehaviour
{
    public HorizolLayoutEffect layout;

    bool _touchEnable;

    public common.callback1<Level> onChosen;

    public GameObject easy;
    public GameObject normal;
    public GameObject hard;

    public Text easyTxt;
    public Text normalTxt;
    public Text hardTxt;

    /// <summary>
    /// Indexed 0 for easy, 1 for normal and 2 for hard, as show uses them, so at least three
    /// entries are required.
    /// </summary>
    public GameObject[] locks;

    void Start()
    {

    }

    public void show()
    {
        gameObject.SetActive(true);
        _touchEnable = false;

        // Blocks clicks until the coroutine reopens the gate after one second.
        StartCoroutine(hideMask());
        layout.refreshList();

        locks[0].gameObject.SetActive(!SceneSetting.instance.isLevelOpen(Level.Easy));
        locks[1].gameObject.SetActive(!SceneSetting.instance.isLevelOpen(Level.Normal));
        locks[2].gameObject.SetActive(!SceneSetting.instance.isLevelOpen(Level.Hard));

        easyTxt.text = common.DataManager.instance.doc["text28"].ToString();
        normalTxt.text = common.DataManager.instance.doc["text29"].ToString();
        hardTxt.text = common.DataManager.instance.doc["text30"].ToString();
    }

    IEnumerator hideMask()
    {
        yield return new WaitForSeconds(1f);
        _touchEnable = true;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void onClickEasy()
    {
        if (!_touchEnable) return;

        // A locked difficulty, or a view with no listener, ignores the click without any feedback.
        if (onChosen != null && SceneSetting.instance.isLevelOpen(Level.Easy))
        {
            onChosen(Level.Easy);
        }
    }

    public void onClickNormal()
    {
        if (!_touchEnable) return;

        if (onChosen != null && SceneSetting.instance.isLevelOpen(Level.Normal))
        {
            onChosen(Level.Normal);
        }
    }

    public void onClickHard()
    {
        if (!_touchEnable) return;

        if (onChosen != null && SceneSetting.instance.isLevelOpen(Level.Hard))
        {
            onChosen(Level.Hard);
        }
    }
}
