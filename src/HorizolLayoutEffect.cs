/*
 * Places the active children in a row spacing apart, centred on the parent when isCenter is set.
 * Each child animates in from tweenDis to the right over 0.5 s while fading from alpha 0 to 1, and
 * each start is delayed by delay × child index.
 */
using UnityEngine;
using DG.Tweening;

public class HorizolLayoutEffect : MonoBehaviour {
    public float spacing;
    public Transform tf;
    public float tweenDis;
    public float delay;
    public float duration;
    public int maxShowCount;
    public int startIdx;
    public bool isCenter = true;
    public void refreshList() {
        int count = transform.childCount;
        int n = 0;
        if(count > maxShowCount)
            count = maxShowCount;
        // Window of at most maxShowCount children starting at startIdx. Example: 8 children, max
        // 5, start 2 gives an end of 7.
        count = Mathf.Min(count + startIdx, transform.childCount);
        float parentOffset = 0;
        if(isCenter)
            parentOffset = ((count - 1) * spacing) * .5f;
        tf = transform;
        for (int i = startIdx; i < count; i++) {
            var t = tf.GetChild(i);
            // An inactive child pushes the end out by one, within the child count, and n shifts
            // later children left to close the gap.
            if (!t.gameObject.activeSelf) {
                if(count<transform.childCount)
                    count++;
                n++;
                continue;
            }
            var rect = t.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2((i - n)  * spacing  - parentOffset + tweenDis, rect.anchoredPosition.y);
            // The slide's delay uses the child index i, so skipped children still add to the
            // stagger.
            DOTween.To(() => rect.anchoredPosition, x => rect.anchoredPosition = x, new Vector2(rect.anchoredPosition.x - tweenDis, rect.anchoredPosition.y), .5f).SetDelay(delay * i);
            var cg = t.GetComponent<CanvasGroup>();
            if (cg == null)
                cg = t.gameObject.AddComponent<CanvasGroup>();
            cg.alpha = 0;
            DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, duration * .6f).SetDelay(delay * i);
        }

    }

    private void OnEnable() {
        
    }

    public void onChange(Vector2 vec) {
        print(vec);
    }

}
