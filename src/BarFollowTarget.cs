/*
 * Pins a UI bar just above the top edge of a target's sprite on every TimerManager tick. show
 * registers it for ticks, and hide unregisters it and returns it to the game pool.
 */
using DG.Tweening;
using UnityEngine;
using common;

public class BarFollowTarget : MonoBehaviour,ITimerEvent 
{

    public Transform target;
    public RectTransform rectTf;
    public float offsetY;
    Vector3 pos;
    Vector3 vp;

    public void onUpdate()
    {
        // Ticks are skipped while the target is inactive, which leaves the bar at its last
        // position.
        if (!target.gameObject.activeSelf)
            return;
        Bounds bounds = target.GetComponent<SpriteRenderer>().bounds;
        pos = bounds.center;
        pos.y += bounds.extents.y;
        vp = Camera.main.WorldToViewportPoint(pos);
        // Viewport 0..1 is shifted so 0.5 maps to zero, which makes the result centered. For
        // example, vp.x 0.75 on a 1280-wide UI gives x = 320.
        rectTf.anchoredPosition = new Vector2(UIModule.instance.actualWidth * (vp.x - 0.5f), UIModule.instance.actualHeight * (vp.y - 0.5f)) ;
    }
    
    public void show()
    {
        TimerManager.instance.addEventListeners(this);
    }

    public void hide()
    {
        TimerManager.instance.removeEventListeners(this);
        GameManager.instance.gamePool.Despawn(transform);
    }

    void OnDestroy()
    {
        // Unregistering again on destroy keeps TimerManager from ticking a destroyed component.
        TimerManager.instance.removeEventListeners(this);
    }
}
