using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The gift box opening: the box grows in showing the gift's coins, stays a moment, then hides and
/// raises onEnd.
/// </summary>
public class BoxView : MonoBehaviour
{
    public RectTransform box;
    public Text coinTxt;
    public System.Action onEnd;

    public void show()
    {
        gameObject.SetActive(true);
        coinTxt.text = "+" + GameManager.instance.setting.giftCoin;
        box.localScale = Vector3.zero;
        DOTween.To(() => box.localScale, x => box.localScale = x, Vector3.one, 0.4f);
        StartCoroutine(end());
    }

    IEnumerator end()
    {
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
        if (onEnd != null) onEnd();
    }
}
