/*
 * Snaps a horizontal ScrollRect to pages spaced space apart. onValueChange tracks the nearest page
 * and the size of the last move. On release, the object registers with a timer that calls onUpdate
 * each tick. Once a tick passes with no change, or the content moves less than 10 units, it stops
 * inertia and tweens the content to −index × space, then invokes onStop. A new press cancels both
 * the wait and the tween. init must run first to set halfSpace and maxCount.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class ScrollCorrect : MonoBehaviour ,common.ITimerEvent
{
    public UnityEngine.UI.ScrollRect scroll;
    public float maxWidth = 1024;//最大宽度
    public float space = 300; //间隔
    private float halfSpace;

    public int maxCount; //最大个数
    private int _curIdx;

    private float lastX = -99999;
    private float deltaX = 999;

    private bool _valChanged;
    
    private Tweener _curTween;

    public UnityAction<int> onSetCurrent;
    public UnityAction onStop;

    public void init()
    {
        halfSpace = space * 0.5f;

        countMaxCount();

        common.EventTriggerListener.Get(scroll.gameObject).onUp = (go, eventData) =>
        {
            _valChanged = true;
            // A large deltaX means the first tick after release never snaps on a stale small move;
            // it snaps only if no change arrives by the next tick.
            deltaX = 999;
            lastX = scroll.content.anchoredPosition.x;
            common.TimerManager.instance.addEventListeners(this);
        };

        common.EventTriggerListener.Get(scroll.gameObject).onDown = (go, eventData) =>
        {
            _valChanged = true;
            // A new press ends the wait for the glide to settle; its release starts another.
            common.TimerManager.instance.removeEventListeners(this);

            _curTween?.Kill();
            _curTween = null;
        };
    }

    public void countMaxCount()
    {
        // Content 2224 wide with maxWidth 1024 and space 300 gives (1200 / 300) + 1 = 5 pages.
        maxCount = (int)((scroll.content.sizeDelta.x - maxWidth) / space) + 1;
    }

    public void onUpdate()
    {
        // Snaps when a whole tick passed with no value change, or when the last move was under 10
        // units.
        if (_valChanged == false || deltaX < 10)
        {
            common.TimerManager.instance.removeEventListeners(this);
            scroll.StopMovement();
            _curTween?.Kill();

            _curTween = DOTween.To(
              () => scroll.content.anchoredPosition,
              (x) => scroll.content.anchoredPosition = x,
              new Vector2(-_curIdx * space, scroll.content.anchoredPosition.y), 0.5f);

            _curTween.OnComplete(() =>
            {
                onStop?.Invoke();
            });
        }
        // Cleared every tick so the next tick can tell whether scrolling continued.
        _valChanged = false;
    }

    public void setCurrent(int curVal)
    {
        onSetCurrent?.Invoke(curVal);
    }

    public void onValueChange(Vector2 val)
    {
        _valChanged = true;

        // Adding halfSpace rounds to the nearest page: x = −400 gives 550 / 300 → 1, and x = −460
        // gives 610 / 300 → 2.
        _curIdx = (int)((halfSpace - scroll.content.anchoredPosition.x) / space);

        if (_curIdx >= maxCount)
        {
            _curIdx = maxCount - 1;
        }

        deltaX = Mathf.Abs(scroll.content.anchoredPosition.x - lastX);
        lastX = scroll.content.anchoredPosition.x;

        setCurrent(_curIdx);
    }

    private void OnDestroy()
    {
        // Unregisters so the timer stops calling onUpdate on a destroyed object.
        common.TimerManager.instance.removeEventListeners(this);
    }
}
