/*
 * Animates one pooled floating text. It places the text at a screen spot scaled to UI units,
 * slides the label from 50 below to 100 above that anchor over 0.5s while the anchor keeps
 * following its source, fades it out during the last 0.2s, and hands it back to GameManager's
 * gamePool. The two show overloads differ only in their source: a soldier's head in world space,
 * projected again on every tween update, or a fixed screen point. Each call resets position,
 * scale, rotation and alpha, because a pooled instance arrives in whatever state its last run left
 * it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HurtText : MonoBehaviour
{
    public Text txt;

    /// <summary>
    /// Filled in Start, but show also fills these on demand, since show can run on the frame the
    /// object is spawned, before Start has run.
    /// </summary>
    private RectTransform rectTf;
    private RectTransform txtTf;
    /// <summary>
    /// End point of the rise, shared by every instance.
    /// </summary>
    private static Vector2 _endPos = new Vector2(0f, 100f);

    public void Start()
    {
        rectTf = GetComponent<RectTransform>();
        txtTf = txt.GetComponent<RectTransform>();
    }

    public void show(Soldier s, string str, bool isRotate = true)
    {
        if (rectTf == null)
        {
            rectTf = GetComponent<RectTransform>();
            txtTf = txt.GetComponent<RectTransform>();
        }
        // Viewport coordinates from 0 to 1 are scaled by the UI size; for a head at viewport (0.5,
        // 0.25) on a 1920 by 1080 UI, pos is (960, 270).
        var v3 = Camera.main.WorldToViewportPoint(s.getHeadPos());
        Vector2 pos = Vector2.zero;
        pos.x = v3.x * common.UIModule.instance.actualWidth;
        pos.y = v3.y * common.UIModule.instance.actualHeight;
        rectTf.anchoredPosition = pos;
        rectTf.localScale = Vector3.one;
        rectTf.rotation = Quaternion.Euler(Vector3.zero);
        txtTf.anchoredPosition = new Vector2(0f, -50f);
        ColorUtil.toAlpha(txt, 1f);
        txt.text = str;
        // On each update the head is projected again, so the text stays over a soldier who is
        // moving.
        DOTween.To(() => { return txtTf.anchoredPosition; }, (x) => txtTf.anchoredPosition = x, _endPos, 0.5f).SetUpdate(true).OnUpdate(() =>
        {
            v3 = Camera.main.WorldToViewportPoint(s.getHeadPos());
            pos.x = v3.x * common.UIModule.instance.actualWidth;
            pos.y = v3.y * common.UIModule.instance.actualHeight;
            rectTf.anchoredPosition = pos;
        });

        // When rotated, the label shrinks from 4x to 1x while the container turns 50 degrees over
        // 0.5s. These two tweens lack SetUpdate(true), so they follow Time.timeScale, unlike the
        // rise and the fade.
        if (isRotate)
        {
            txtTf.localScale = Vector3.one * 4f;
            txtTf.DOScale(Vector3.one, 0.5f);
            rectTf.DORotate(new Vector3(0f, 0f, 50f), 0.5f);
        }
        else
        {
            txtTf.localScale = Vector3.one * 2f;
        }

        // The fade waits 0.3s and lasts 0.2s, so it ends together with the 0.5s rise; the text
        // then goes back to the pool.
        ColorUtil.doFade(txt, 0f, 0.2f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            GameManager.instance.gamePool.Despawn(rectTf.transform);
        });
    }

    public void show(Vector3 mousePos, string str, bool isRotate = true)
    {
        if (rectTf == null)
        {
            rectTf = GetComponent<RectTransform>();
            txtTf = txt.GetComponent<RectTransform>();
        }
        var v3 = Camera.main.ScreenToViewportPoint(mousePos);
        Vector2 pos = Vector2.zero;
        pos.x = v3.x * common.UIModule.instance.actualWidth;
        pos.y = v3.y * common.UIModule.instance.actualHeight;
        rectTf.anchoredPosition = pos;
        rectTf.localScale = Vector3.one;
        rectTf.rotation = Quaternion.Euler(Vector3.zero);
        txtTf.anchoredPosition = new Vector2(0f, -50f);
        ColorUtil.toAlpha(txt, 1f);
        txt.text = str;
        DOTween.To(() => { return txtTf.anchoredPosition; }, (x) => txtTf.anchoredPosition = x, _endPos, 0.5f).SetUpdate(true).OnUpdate(() =>
        {
            // mousePos stays fixed, so these updates change the position only if the camera or the
            // UI size changes.
            v3 = Camera.main.ScreenToViewportPoint(mousePos);
            pos.x = v3.x * common.UIModule.instance.actualWidth;
            pos.y = v3.y * common.UIModule.instance.actualHeight;
            rectTf.anchoredPosition = pos;
        });

        if (isRotate)
        {
            txtTf.localScale = Vector3.one * 4f;
            txtTf.DOScale(Vector3.one, 0.5f);
            rectTf.DORotate(new Vector3(0f, 0f, 50f), 0.5f);
        }
        else
        {
            txtTf.localScale = Vector3.one * 2f;
        }

        ColorUtil.doFade(txt, 0f, 0.2f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            GameManager.instance.gamePool.Despawn(rectTf.transform);
        });
    }
}
