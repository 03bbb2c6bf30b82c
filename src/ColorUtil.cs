using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets or tweens the alpha of a UI graphic (Text, Image), a SpriteRenderer or a CanvasGroup, keeping
/// its colour.
/// </summary>
public static class ColorUtil
{
    public static void toAlpha(this Graphic graphic, float alpha)
    {
        Color c = graphic.color;
        c.a = alpha;
        graphic.color = c;
    }

    public static void toAlpha(this SpriteRenderer renderer, float alpha)
    {
        Color c = renderer.color;
        c.a = alpha;
        renderer.color = c;
    }

    public static Tweener doFade(this Graphic graphic, float alpha, float duration)
    {
        return DOTween.To(() => graphic.color.a, a => graphic.toAlpha(a), alpha, duration);
    }

    public static Tweener doFade(this SpriteRenderer renderer, float alpha, float duration)
    {
        return DOTween.To(() => renderer.color.a, a => renderer.toAlpha(a), alpha, duration);
    }

    public static Tweener doFade(this CanvasGroup group, float alpha, float duration)
    {
        return DOTween.To(() => group.alpha, a => group.alpha = a, alpha, duration);
    }
}
