using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
/// <summary>
/// Horizontal list of upgrade units built in Awake from UpgradesSetting.instance._actionList, 300
/// units apart. show slides the panel in from x -1024 over 0.3 s; hide calls onclose and
/// deactivates the panel. Holding the before or next button starts a coroutine that scrolls the
/// content at speed units per second until release. buttonStatus (-1 idle, 0 before, 1 next) lets
/// only one button drive at a time. onValChange hides each arrow near its end of the scroll range.
/// </summary>
public class UpgradeView : MonoBehaviour {
    public List<UpgradeUnit> upgradeList;
    public RectTransform unitPrefab;
    public RectTransform root;
    public GameObject needToAddMask;
    public GameObject before;
    public GameObject next;
    public ScrollRect scrollRect;
    /// <summary>
    /// -1 means no arrow held; 0 means before is held, 1 means next is held.
    /// </summary>
    public int buttonStatus = -1;
    public UnityAction onclose;
    private Coroutine _curMove;
    private float speed = 800;
    private float _curVal = 0;
    private void Awake() {
        create();
    }
    private void Start() {
        // The added Mask clips children to this object without drawing its own graphic.
        needToAddMask.AddComponent<Mask>().showMaskGraphic = false;
        onValChange(Vector2.zero);
    }

    public void show() {
        gameObject.SetActive(true);
        var rect = transform.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(-1024, 0);
        DOTween.To(() => {
            return rect.anchoredPosition;
        }, x => {
            rect.anchoredPosition = x;
        }, Vector2.zero, 0.3f);
    }
    
    public void hide() {
        if(onclose != null) {
            onclose();
        }
        gameObject.SetActive(false);
    }
    public void onValChange(Vector2 val) {
        _curVal = val.x;
        // val.x is the normalized horizontal position: below 0.1 the before arrow hides, above 0.9
        // the next arrow hides.
        before.SetActive(val.x < 0.1 ? false : true);
        next.SetActive(val.x > 0.9 ? false : true);
    }
    public void onNextDown(GameObject go, BaseEventData eventData) {
        if(buttonStatus != -1) {
            return;
        }
        // Stops scroll inertia so it does not fight the coroutine's movement.
        scrollRect.StopMovement();
        buttonStatus = 1;
        _curMove = StartCoroutine(move());
    }
    public void onNextUp(GameObject go, BaseEventData eventData) {
        // Ignores a release unless next was the button pressed.
        if(buttonStatus != 1) {
            return;
        }
        buttonStatus = -1;
        before.SetActive(_curVal < 0.1 ? false : true);
        next.SetActive(_curVal > 0.9 ? false : true);
        StopCoroutine(_curMove);
    }
    public void onBeforeDown(GameObject go, BaseEventData eventData) {
        if(buttonStatus != -1) {
            return;
        }
        buttonStatus = 0;
        _curMove = StartCoroutine(move());
        scrollRect.StopMovement();
    }
    public void onBeforeUp(GameObject go, BaseEventData eventData) {
        if(buttonStatus != 0) {
            return;
        }
        buttonStatus = -1;
        StopCoroutine(_curMove);
        before.SetActive(_curVal < 0.1 ? false : true);
        next.SetActive(_curVal > 0.9 ? false : true);
    }


    /// <summary>
    /// 创建升级项
    /// </summary>
    private void create()
    {
        common.EventTriggerListener.Get(before).onDown  = onBeforeDown;
        common.EventTriggerListener.Get(before).onUp    = onBeforeUp;

        common.EventTriggerListener.Get(next).onDown    = onNextDown;
        common.EventTriggerListener.Get(next).onUp      = onNextUp;
        upgradeList         = new List<UpgradeUnit>();
        var actionData      = UpgradesSetting.instance._actionList;
        int len = actionData.Count;
        RectTransform go;
        UpgradeUnit up;
        // Unit i sits at x = 300 * i; with 5 units the root is 1500 wide.
        for(int i = 0; i < len; ++i) {
            go      = Instantiate(unitPrefab);
            go.SetParent(root, false);
            go.anchoredPosition = new Vector2(300 * i, 0);
            up      = go.GetComponent<UpgradeUnit>();
            up.setData(actionData[i]);
            upgradeList.Add(up);
        }
        root.sizeDelta = new Vector2(300 * len, 100);
    }

    private IEnumerator move() {
        var rect = scrollRect.content.GetComponent<RectTransform>();
        Vector2 vec = Vector2.zero;
        // Lowest x the content may reach: 5 units in a 900-wide view give -1500 + 900 = -600.
        var maxMoveforward = -(upgradeList.Count * 300) + scrollRect.GetComponent<RectTransform>().sizeDelta.x;
        while(true) {
            switch (buttonStatus) {
                case 0:
                    // Moving back shifts the content right until its x reaches 0.
                    if(rect.anchoredPosition.x < 0) {
                        vec.x = speed * Time.deltaTime;
                        rect.anchoredPosition += vec;
                    }
                    break;
                case 1:
                    if(rect.anchoredPosition.x > maxMoveforward) {
                        vec.x = speed * Time.deltaTime;
                        rect.anchoredPosition -= vec;
                    }
                    break;
            }
            // Loops until the matching button-up handler calls StopCoroutine.
            yield return null;
        }
    }
}
