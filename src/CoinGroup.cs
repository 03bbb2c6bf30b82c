using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using common;

/// <summary>
/// The coins of a kill: "+coin" rises from the soldier's head and fades, then the group goes back
/// to the pool.
/// </summary>
public class CoinGroup : MonoBehaviour
{
    public Text txt;
    public CanvasGroup cg;

    public void show(Soldier s)
    {
        RectTransform rectTf = GetComponent<RectTransform>();
        Vector3 v3 = Camera.main.WorldToViewportPoint(s.getHeadPos());
        Vector2 pos = new Vector2(v3.x * UIModule.instance.actualWidth, v3.y * UIModule.instance.actualHeight);
        rectTf.anchoredPosition = pos;
        txt.text = "+" + s.coin;
        cg.alpha = 1;
        // Unscaled, so the coins fly at full speed through a kill's slow motion.
        DOTween.To(() => rectTf.anchoredPosition, x => rectTf.anchoredPosition = x, pos + new Vector2(0, 100), 0.8f).SetUpdate(true);
        cg.doFade(0, 0.3f).SetDelay(0.5f).SetUpdate(true).OnComplete(() =>
        {
            GameManager.instance.gamePool.Despawn(transform);
        });
    }
}
