/*
 * A floating health bar for one soldier. init sizes the bar to the soldier's hp, reparents it
 * under a UI root and makes it fully transparent. Each refreshHP animates the bar and fades the
 * group in, then out. updatePos pins it to the screen position of a world point, and hide stops
 * the fade and returns the object to the game pool.
 */
using UnityEngine;
using DG.Tweening;

public class SoldierBar : MonoBehaviour, IHead
{
    public Bar bar;
    public CanvasGroup cg;
    private Tweener _curTween;
    private RectTransform rectTf;
    public void init(Soldier sol, Transform root)
    {
        bar.maxVal = sol.hp;
        bar.val = sol.hp;
        rectTf = bar.GetComponent<RectTransform>();
        rectTf.SetParent(root, false);
        cg.alpha = 0;
    }

    public void refreshHP(float hp)
    {
        bar.tweenVal(hp);
        // The previous fade is killed so rapid hits restart the flash from the current alpha; the
        // nested fade-out replaces _curTween, so hide can kill it too.
        _curTween?.Kill();
        _curTween = DOTween.To(()=> cg.alpha, (x)=> cg.alpha = x, 1, 0.5f).OnComplete(()=>
            {
                _curTween = DOTween.To(() => cg.alpha, (x) => cg.alpha = x, 0, 0.5f);
            });
    }

    public void updatePos(Vector3 pos)
    {
        // Viewport coordinates run 0..1 and are scaled to UI units; for example (0.5, 0.25) on a
        // 1024x768 UI gives (512, 192).
        Vector2 temp = Camera.main.WorldToViewportPoint(pos);
        temp.x *= common.UIModule.instance.actualWidth;
        temp.y *= common.UIModule.instance.actualHeight;
        rectTf.anchoredPosition = temp;
    }

    public void hide()
    {
        if (_curTween != null)
        {
            _curTween.Kill();
        }
        GameManager.instance.gamePool.Despawn(transform);
    }
}
