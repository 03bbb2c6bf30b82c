using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A fill bar: the fill shows val out of maxVal, and the optional text shows val while isShowTxt
/// is set.
/// </summary>
public class Bar : MonoBehaviour
{
    public Image fill;
    public Text txt;
    public bool isShowTxt = true;
    public float maxVal = 1;

    float _val;
    Tweener _curTween;

    public float val
    {
        get { return _val; }
        set
        {
            _val = value;
            fill.fillAmount = _val / maxVal;
            if (isShowTxt)
            {
                setText(Mathf.RoundToInt(_val).ToString());
            }
        }
    }

    /// <summary>
    /// Runs val to v over 0.3 s.
    /// </summary>
    public void tweenVal(float v)
    {
        if (_curTween != null)
        {
            _curTween.Kill();
        }
        _curTween = DOTween.To(() => val, x => val = x, v, 0.3f);
    }

    public void setText(string s)
    {
        if (txt != null)
        {
            txt.text = s;
        }
    }
}
