/*
 * A two-state switch: a pointer-up flips isChosen, moves the slide knob between startPos and
 * endPos, recolors targetGraphic, then reports the new state through onValChange. setChosen alone
 * updates the visuals without raising the callback, so owners can sync it to outside state without
 * a loop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SlideToggle : MonoBehaviour {
    public Vector2 startPos;
    public Vector2 endPos;
    public bool isChosen = false;
    public Color originColor;
    public Color chosenColor;
    public Image targetGraphic;
    public RectTransform slide;
    public UnityAction<bool> onValChange;

	public void Start () {
        common.EventTriggerListener.Get(gameObject).onUp = onclick;
        // Applies the inspector's initial state to the visuals.
        setChosen(isChosen);
	}

    public void setChosen(bool val)
    {
        isChosen = val;
        if (isChosen)
        {
            targetGraphic.color = chosenColor;
            slide.anchoredPosition = endPos;
        }
        else
        {
            targetGraphic.color = originColor;
            slide.anchoredPosition = startPos;
        }
    }

    public void onclick(GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
    {
        setChosen(!isChosen);
        if (onValChange != null)
        {
            onValChange(isChosen);
        }
    }
}
