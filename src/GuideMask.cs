/*
 * Darkens everything on screen except one highlighted rectangle and frames it with a box and a
 * text label. Each draw overload first works out that rectangle b in UI units, with the origin at
 * the screen's lower-left corner and y growing upward. It then runs the same steps: size the box,
 * tile the rest of the screen with the four masks, place the label, and set the CanvasGroup alpha
 * to 1. hide clears onHotZoneClick, so a handler has to be set again after each hide for
 * onClickHotZone to forward clicks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideMask : MonoBehaviour {
    public CanvasGroup cg;
    public RectTransform[] masks;
    public Text guideTxt;
    public RectTransform box;
    /// <summary>
    /// Gap in UI units between the highlight rectangle and a label placed beside it.
    /// </summary>
    public int txtDis = 40;
    public UnityAction onHotZoneClick;
    /// <summary>
    /// Read only by the RectTransform overload; when false the label goes under the rectangle
    /// instead of beside it.
    /// </summary>
    public bool isHorizontal = true;
    void Start() {
        // Sizes this object to the full UI area, matching the actualWidth × actualHeight extent
        // that the mask rectangles tile.
        GetComponent<RectTransform>().sizeDelta = new Vector2(common.UIModule.instance.actualWidth, common.UIModule.instance.actualHeight);
    }
    /// <summary>
    /// The four regions outside b. Region 0 is below b across the full width, 1 is left of b from
    /// its bottom to the top, 2 is directly above b at b's width, and 3 is right of b from its
    /// bottom to the top. Together they cover the screen minus b without overlap.
    /// </summary>
    Rect _curRect0;
    Rect _curRect1;
    Rect _curRect2;
    Rect _curRect3;
    /// <summary>
    /// Takes s's lower-left corner (anchoredPosition minus pivot × size) and adds half the screen,
    /// which matches s being anchored at the centre of a screen-sized parent. Example: position
    /// (100,50), pivot (.5,.5), size (200,100), screen 1024×768 gives b = (504, 376, 216, 116).
    /// </summary>
    public void draw(RectTransform s, string txt) {
        gameObject.SetActive(true);
        guideTxt.text = txt;
        // Padding in UI units added on every side of the target.
        var offset = 8;
        var b = new Rect(s.anchoredPosition.x - (s.pivot.x) * s.sizeDelta.x + common.UIModule.instance.actualWidth * .5f - offset, s.anchoredPosition.y - (s.pivot.y) * s.sizeDelta.y + common.UIModule.instance.actualHeight * .5f - offset, s.sizeDelta.x + offset * 2, s.sizeDelta.y + offset * 2);
        box.sizeDelta = new Vector2(b.width, b.height);
        // The box's position is its centre, so its pivot is expected at the middle.
        box.anchoredPosition = new Vector2(b.x + b.width * .5f, b.y + b.height * .5f);

        // Each mask gets a region's corner as its position and the region's size, so mask pivots
        // are expected at the lower-left.
        _curRect0 = new Rect(0, 0, common.UIModule.instance.actualWidth, b.y);
        _curRect1 = new Rect(0, (b.y), b.x, common.UIModule.instance.actualHeight - (b.y));
        _curRect2 = new Rect((b.x), (b.y) + b.height, b.width, common.UIModule.instance.actualHeight - (b.y) - b.height);
        _curRect3 = new Rect(b.x + b.width, (b.y), common.UIModule.instance.actualWidth - (b.x) - b.width, common.UIModule.instance.actualHeight - (b.y));
        masks[0].anchoredPosition = new Vector2((_curRect0.x), (_curRect0.y));
        masks[1].anchoredPosition = new Vector2((_curRect1.x), (_curRect1.y));
        masks[2].anchoredPosition = new Vector2((_curRect2.x), (_curRect2.y));
        masks[3].anchoredPosition = new Vector2((_curRect3.x), (_curRect3.y));
        masks[0].sizeDelta = new Vector2((_curRect0.width), (_curRect0.height));
        masks[1].sizeDelta = new Vector2((_curRect1.width), (_curRect1.height));
        masks[2].sizeDelta = new Vector2((_curRect2.width), (_curRect2.height));
        masks[3].sizeDelta = new Vector2((_curRect3.width), (_curRect3.height));
        if (isHorizontal) {
            // If b's left edge is past x 512 the label goes to its left, otherwise to its right.
            // With a top-left label pivot, it sits txtDis away and is vertically centred on b.
            // Example: b.x 600, preferredWidth 200, txtDis 40 puts the label at x 360.
            if (b.x > 512f)
                guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x - guideTxt.preferredWidth - txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
            else
                guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x + b.width + txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
        }else {
            // Label starts at b's left edge, with y half a label height below b's bottom.
            guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x, b.y - guideTxt.preferredHeight * .5f);
        }
        cg.alpha = 1;

    }

    /// <summary>
    /// Measures a box around the soldier in its local space, spanning half of certainSize.x on each
    /// side of its origin (x also multiplied by localScale.x) and certainSize.y upward. Both
    /// corners are projected with Camera.main and divided by the UI scale to get UI units.
    /// </summary>
    public void draw(Soldier s, string txt,Vector2 certainSize,bool useCertainCenter,Vector3 center) {
        gameObject.SetActive(true);
        guideTxt.text = txt;
        var tf = s.transform;
        Vector3 offset = Vector3.zero;
        // Moves both corners by center minus the soldier's position, so the box sits on center but
        // keeps the transform's rotation and scale.
        if (useCertainCenter)
        {
            offset = center - tf.position;
        }
        var pos = tf.TransformPoint(new Vector3(-certainSize.x * .5f * tf.localScale.x, 0, 0)) + offset;
        pos = Camera.main.WorldToScreenPoint(pos) / common.UIModule.instance.scale;
        var pivot = tf.TransformPoint(new Vector3(certainSize.x * .5f * tf.localScale.x, certainSize.y, 0)) + offset;
        pivot = Camera.main.WorldToScreenPoint(pivot) / common.UIModule.instance.scale;
        // The projected top corner minus the bottom corner gives the box's width and height.
        pivot = pivot - pos;
        var b = new Rect(pos.x, pos.y, pivot.x, pivot.y);
        box.sizeDelta = new Vector2(b.width, b.height);
        box.anchoredPosition = new Vector2(b.x + b.width * .5f, b.y + b.height * .5f);

        _curRect0 = new Rect(0, 0, common.UIModule.instance.actualWidth, b.y);
        _curRect1 = new Rect(0, (b.y), b.x, common.UIModule.instance.actualHeight - (b.y));
        _curRect2 = new Rect((b.x), (b.y) + b.height, b.width, common.UIModule.instance.actualHeight - (b.y) - b.height);
        _curRect3 = new Rect(b.x + b.width, (b.y), common.UIModule.instance.actualWidth - (b.x) - b.width, common.UIModule.instance.actualHeight - (b.y));
        masks[0].anchoredPosition = new Vector2((_curRect0.x), (_curRect0.y));
        masks[1].anchoredPosition = new Vector2((_curRect1.x), (_curRect1.y));
        masks[2].anchoredPosition = new Vector2((_curRect2.x), (_curRect2.y));
        masks[3].anchoredPosition = new Vector2((_curRect3.x), (_curRect3.y));
        masks[0].sizeDelta = new Vector2((_curRect0.width), (_curRect0.height));
        masks[1].sizeDelta = new Vector2((_curRect1.width), (_curRect1.height));
        masks[2].sizeDelta = new Vector2((_curRect2.width), (_curRect2.height));
        masks[3].sizeDelta = new Vector2((_curRect3.width), (_curRect3.height));
        // Same placement as the side-label branch of the first overload; isHorizontal is not read
        // here.
        if (b.x > 512f)
            guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x - guideTxt.preferredWidth - txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
        else
            guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x + b.width + txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
        cg.alpha = 1;

    }


    /// <summary>
    /// The highlight is a fixed box from (-4,0) to (4,8) in itemSpr's local space, projected to UI
    /// units the same way as in the Soldier overload.
    /// </summary>
    public void draw(SupplyFloatItem bomb, string txt) {
        gameObject.SetActive(true);
        guideTxt.text = txt;
        var pos = bomb.itemSpr.transform.position;
        pos = bomb.itemSpr.transform.TransformPoint(new Vector3(-4, 0, 0));
        pos = Camera.main.WorldToScreenPoint(pos) / common.UIModule.instance.scale;
        var pivot = bomb.itemSpr.transform.position;
        pivot = bomb.itemSpr.transform.TransformPoint(new Vector3(4, 8, 0));
        pivot = Camera.main.WorldToScreenPoint(pivot) / common.UIModule.instance.scale;
        pivot = pivot - pos;
        var b = new Rect(pos.x, pos.y, pivot.x, pivot.y);
        box.sizeDelta = new Vector2(b.width, b.height);
        box.anchoredPosition = new Vector2(b.x + b.width * .5f, b.y + b.height * .5f);

        _curRect0 = new Rect(0, 0, common.UIModule.instance.actualWidth, b.y);
        _curRect1 = new Rect(0, (b.y), b.x, common.UIModule.instance.actualHeight - (b.y));
        _curRect2 = new Rect((b.x), (b.y) + b.height, b.width, common.UIModule.instance.actualHeight - (b.y) - b.height);
        _curRect3 = new Rect(b.x + b.width, (b.y), common.UIModule.instance.actualWidth - (b.x) - b.width, common.UIModule.instance.actualHeight - (b.y));
        masks[0].anchoredPosition = new Vector2((_curRect0.x), (_curRect0.y));
        masks[1].anchoredPosition = new Vector2((_curRect1.x), (_curRect1.y));
        masks[2].anchoredPosition = new Vector2((_curRect2.x), (_curRect2.y));
        masks[3].anchoredPosition = new Vector2((_curRect3.x), (_curRect3.y));
        masks[0].sizeDelta = new Vector2((_curRect0.width), (_curRect0.height));
        masks[1].sizeDelta = new Vector2((_curRect1.width), (_curRect1.height));
        masks[2].sizeDelta = new Vector2((_curRect2.width), (_curRect2.height));
        masks[3].sizeDelta = new Vector2((_curRect3.width), (_curRect3.height));
        if (b.x > 512f)
            guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x - guideTxt.preferredWidth - txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
        else
            guideTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(b.x + b.width + txtDis, b.y + b.height * .5f + guideTxt.preferredHeight * .5f);
        cg.alpha = 1;

    }

    /// <summary>
    /// Deactivates the object, zeroes alpha and drops the handler, so a later showing does not run
    /// an earlier callback.
    /// </summary>
    public void hide() {
        gameObject.SetActive(false);
        cg.alpha = 0;
        onHotZoneClick = null;
    }

    /// <summary>
    /// Does nothing when no handler has been set since the last hide.
    /// </summary>
    public void onClickHotZone() {
        if (onHotZoneClick != null)
            onHotZoneClick();
    }


}
