/*
 * Mode picker. Labels are filled in Start. show restarts delayShow, which sets the survival lock
 * from SceneSetting.randomOpened, refreshes the layout, binds the click handlers and enables
 * touches after one second. Clicks report the mode through onChosen and play the button sound, and
 * survival is ignored while its lock is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeChosenView : MonoBehaviour
{
    public HorizolLayoutEffect layout;
    public GameObject survivalLock;

    public common.callback1<Mode> onChosen;

    public GameObject story;
    public GameObject survival;

    public Text storyMode;
    public Text survivalMode;

    Coroutine _curRoutine;
    bool touchEnbale;
    // Use this for initialization
    void Start()
    {
        storyMode.text = common.DataManager.instance.doc["text26"].ToString();
        survivalMode.text = common.DataManager.instance.doc["text27"].ToString();
    }

    public void show()
    {
        gameObject.SetActive(true);
        // Stopping the older routine keeps its timer from enabling touches early after the view is
        // shown again.
        if (_curRoutine != null) StopCoroutine(_curRoutine);

        // Cleared before starting, so clicks are blocked at once; delayShow runs synchronously up
        // to its first yield.
        touchEnbale = false;
        _curRoutine = StartCoroutine(delayShow());
    }

    IEnumerator delayShow()
    {
        if (!SceneSetting.instance.randomOpened)
        {
            survivalLock.SetActive(true);
        }
        else
        {
            survivalLock.SetActive(false);
        }
        layout.refreshList();
        touchEnbale = false;

        common.EventTriggerListener.Get(story).onClick = clickStory;
        common.EventTriggerListener.Get(survival).onClick = clickSurvival;

        yield return new WaitForSeconds(1f);
        touchEnbale = true;
    }

    public void hide()
    {
        gameObject.SetActive(false);
        // Stopping the routine keeps a pending timer from enabling touches while the view is
        // hidden.
        if (_curRoutine != null) StopCoroutine(_curRoutine);
        _curRoutine = null;
    }

    public void clickStory(GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!touchEnbale) return;

        if (onChosen != null) onChosen(Mode.classic);

        // The sound plays even when no listener is attached.
        GameManager.instance.audioController.play(GameManager.instance.setting.btnAudio);
    }

    public void clickSurvival(GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The lock state is read from the overlay's activeSelf, which delayShow sets.
        if (!touchEnbale || survivalLock.activeSelf) return;

        if (onChosen != null) onChosen(Mode.Survival);

        GameManager.instance.audioController.play(GameManager.instance.setting.btnAudio);
    }
}
