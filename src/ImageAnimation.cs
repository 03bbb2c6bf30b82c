using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// SpriteAnimation on the UI Image of its object.
/// </summary>
public class ImageAnimation : SpriteAnimation
{
    Image _img;

    public void play(int loop, bool backwards, UnityAction callback)
    {
        base.play(loop, backwards, go => callback());
    }

    protected override void setSprite(Sprite s)
    {
        if (_img == null)
        {
            _img = GetComponent<Image>();
        }
        _img.sprite = s;
    }
}
