/*
 * Keeps a UI icon over a world position. init parents it under root, updatePos converts the
 * position through the main camera's viewport into UI units, and hide returns it to gamePool.
 * refreshHP does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
public class HostageHead : MonoBehaviour,IHead {
    public RectTransform rectTf;

    public void init(Soldier sol,Transform root) {
        rectTf = this.transform.GetComponent<RectTransform>();
        rectTf.SetParent(root, false);
    }
    public void refreshHP(float val) {
    }

    public void updatePos(Vector3 pos) {
        // Viewport coordinates run from 0 to 1, so scaling by actualWidth and actualHeight gives a
        // position measured from a lower-left anchor.
        Vector2 viwePos = Camera.main.WorldToViewportPoint(pos);
        viwePos.x = UIModule.instance.actualWidth * viwePos.x;
        viwePos.y = UIModule.instance.actualHeight * viwePos.y;
        rectTf.anchoredPosition = viwePos;
    }

    public void hide() {
        GameManager.instance.gamePool.Despawn(this.transform);
    }
}
