/*
 * A Button that offsets moveTarget by moveVec while held and puts it back at the position recorded
 * in Start on exit or release. It plays the configured button sound on every press, whether or not
 * the button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GunBtn : Button {
    public RectTransform moveTarget;
    public Vector2 moveVec;
    public Vector2 initPos;
    void Start() {
        if (moveTarget != null)
            initPos = moveTarget.anchoredPosition;
    }
    public override void OnPointerDown(PointerEventData eventData) {
        base.OnPointerDown(eventData);
        if(interactable && moveTarget != null)
            moveTarget.anchoredPosition = initPos + moveVec;
        GameManager.instance.audioController.play(GameManager.instance.setting.btnAudio);

    }

    public override void OnPointerEnter(PointerEventData eventData) {
        base.OnPointerEnter(eventData);
        // Re-applies the offset only while the press is still held, so dragging off and back on
        // restores the pressed look.
        if (interactable && moveTarget != null && IsPressed())
            moveTarget.anchoredPosition = initPos + moveVec;
    }

    public override void OnPointerExit(PointerEventData eventData) {
        base.OnPointerExit(eventData);
        if (moveTarget != null)
            moveTarget.anchoredPosition = initPos;
    }

    public override void OnPointerUp(PointerEventData eventData) {
        base.OnPointerUp(eventData);
        if (moveTarget != null)
            moveTarget.anchoredPosition = initPos;
    }
}
