/*
 * Horizontal list of levels for one difficulty. show picks that difficulty's scene list and the
 * last level index saved in PlayerPrefs, fills the LevelUnit slots 285 units apart, and cuts the
 * list at the first hidden level beyond that progress. It then sizes the content and scrolls the
 * last reached level into view, and accepts touches after one second. While the before or next
 * button is held, the move coroutine scrolls the content, with buttonStatus recording which button
 * is down. onChange keeps both buttons' visibility in line with the scroll position while no
 * button is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelView : MonoBehaviour
{
    public HorizolLayoutEffect layout;
    public LevelUnit[] levels;
    public GameObject needToAddMask;
    public bool touchEnable;

    public GameObject before;
    public GameObject next;
    public ScrollRect scrollRect;

    Coroutine _curMove;
    List<SceneUnit> _datas;
    float _curVal = 0;
    int _actualDatasCount = 0;

    /// <summary>
    /// The before button sets 0 and the next button sets 1; move reads this value every frame.
    /// </summary>
    public int buttonStatus = -1;      //-1:初始化 0:向前按下 1:向后按下     

    /// <summary>
    /// Scroll speed in UI units per second; at 60 fps that is about 13.3 units per frame.
    /// </summary>
    float speed = 800f;

    public void hide()
    {
        gameObject.SetActive(false);
    }

    public void show(Level dif)
    {
        // The Mask is added on the first show only, then reused.
        if (needToAddMask.GetComponent<Mask>() == null)
        {
            var mask = needToAddMask.AddComponent<Mask>();
            mask.showMaskGraphic = false;
        }
        touchEnable = false;

        common.EventTriggerListener.Get(before).onDown = onBeforeDown;
        common.EventTriggerListener.Get(before).onUp = onBeforeUp;
        common.EventTriggerListener.Get(next).onDown = onNextDown;
        common.EventTriggerListener.Get(next).onUp = onNextUp;


        int lastLevel;
        switch (dif)
        {
            case Level.Easy:
                // PlayerPrefs.GetInt returns 0 for a missing key, so with no saved progress the
                // first level is open.
                lastLevel = PlayerPrefs.GetInt(Config.LAST_EASY_LEVEL);
                _datas = SceneSetting.instance.easyList;
                break;
            case Level.Normal:
                lastLevel = PlayerPrefs.GetInt(Config.LAST_NORMAL_LEVEL);
                _datas = SceneSetting.instance.normalList;
                break;
            default:
                lastLevel = PlayerPrefs.GetInt(Config.LAST_HARD_LEVEL);
                _datas = SceneSetting.instance.hardList;
                break;
        }

        int i = 0;
        for (; i < _datas.Count; i++)
        {
            // Listing stops at the first hidden level past progress; with lastLevel 4 and a hidden
            // level at index 6, slots 0 to 5 are shown. levels needs at least as many slots as
            // entries shown.
            if (_datas[i].isHideLevel && i > lastLevel) break;
            levels[i].level = (int)dif;
            levels[i].levelIdx = i;
            levels[i].root = this;
            levels[i].sceneData = _datas[i];
            // A level is open exactly when its index is no higher than the last reached one.
            levels[i].isOpen = (i <= lastLevel) ? true : false;
            levels[i].gameObject.SetActive(true);
            levels[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(285 * i, 0f);
        }

        _actualDatasCount = i;
        if (_actualDatasCount <= 3)
        {
            before.SetActive(false);
            next.SetActive(false);
        }
        else
        {
            before.SetActive(false);
            next.SetActive(true);
        }


        var rect = layout.GetComponent<RectTransform>();
        // Content width is count times 285 minus 92; five levels give 1333.
        rect.sizeDelta = new Vector2(i * 285 - 92, 400);

        // lastLevel is clamped to the range 1 to count-2 so the target sits in the middle of three
        // visible slots. With 6 levels and lastLevel 5, it clamps to 4, giving x = -855 and
        // startIdx 3; lastLevel 0 becomes 1, giving x = 0.
        if (_actualDatasCount > 3)
        {
            before.SetActive(true);
            next.SetActive(true);

            if (lastLevel < 1)
            {
                lastLevel = 1;
                before.SetActive(false);
                next.SetActive(true);
            }
            if (lastLevel == (_actualDatasCount - 1))
            {
                lastLevel = _actualDatasCount - 2;
                before.SetActive(true);
                next.SetActive(false);
            }
            rect.anchoredPosition = new Vector2((-(lastLevel - 1) * 285), rect.anchoredPosition.y);
            layout.startIdx = lastLevel - 1;
        }
        else
        {
            rect.anchoredPosition = Vector2.zero;
            layout.startIdx = 0;
            before.SetActive(false);
            next.SetActive(false);
        }
        // Slots beyond the shown levels are hidden.
        for (; i < levels.Length; i++)
        {
            levels[i].gameObject.SetActive(false);
        }

        layout.refreshList();

        gameObject.SetActive(true);
        StartCoroutine(hideMask());
    }

    public void onNextDown(GameObject go, BaseEventData eventData)
    {
        if (!touchEnable || buttonStatus != -1) return;
        // Stops the ScrollRect's inertia so leftover drag momentum does not work against the
        // button scroll.
        scrollRect.StopMovement();
        buttonStatus = 1;
        _curMove = StartCoroutine(move());
    }

    public void onNextUp(GameObject go, BaseEventData eventData)
    {
        if (!touchEnable || buttonStatus != 1) return;
        buttonStatus = -1;
        // Buttons are set from the last normalized scroll value; within 0.1 of either end, the
        // button for that side is hidden.
        before.SetActive(_curVal < 0.1f ? false : true);
        next.SetActive(_curVal > 0.9f ? false : true);
        StopCoroutine(_curMove);

    }

    public void onBeforeDown(GameObject go, BaseEventData eventData)
    {
        if (!touchEnable || buttonStatus != -1) return;
        buttonStatus = 0;
        _curMove = StartCoroutine(move());
        scrollRect.StopMovement();

    }

    public void onBeforeUp(GameObject go, BaseEventData eventData)
    {
        if (!touchEnable || buttonStatus != 0) return;
        buttonStatus = -1;
        StopCoroutine(_curMove);
        before.SetActive(_curVal < 0.1f ? false : true);
        next.SetActive(_curVal > 0.9f ? false : true); ;
    }

    /// <summary>
    /// Always stores the normalized x. Buttons change here only with more than three levels and no
    /// button held; the up handlers update them on release.
    /// </summary>
    public void onChange(Vector2 val)
    {
        _curVal = val.x;
        if (_actualDatasCount <= 3 || buttonStatus != -1) return;
        before.SetActive(val.x < 0.1f ? false : true);
        next.SetActive(val.x > 0.9f ? false : true);
    }

    IEnumerator hideMask()
    {
        yield return new WaitForSeconds(1f);
        touchEnable = true;
    }

    IEnumerator move()
    {
        var rect = scrollRect.content.GetComponent<RectTransform>();
        var vec = Vector2.zero;
        // Leftmost x the content may reach: minus the content width plus the viewport width. With
        // 6 levels (1618) and a 900-wide viewport it is -718. The check comes before each step, so
        // the content can pass this bound by up to one frame's step.
        float maxMoveforward = -(_actualDatasCount * 285 - 92) + scrollRect.GetComponent<RectTransform>().sizeDelta.x;
        while (true)
        {
            switch (buttonStatus)
            {
                case 0:
                    // Moving back stops once x reaches 0, the start of the list.
                    if (rect.anchoredPosition.x < 0)
                    {
                        vec.x = speed * Time.deltaTime;
                        rect.anchoredPosition += vec;
                    }
                    break;
                case 1:
                    if (rect.anchoredPosition.x > maxMoveforward)
                    {
                        vec.x = speed * Time.deltaTime;
                        rect.anchoredPosition -= vec;
                    }
                    break;
                default:
                    break;
            }
            yield return null;
        }
    }
}
