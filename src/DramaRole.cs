/*
 * Drives one sprite actor in a cutscene by playing its actions, showing its speech and setting its
 * sprite draw order.
 */
using UnityEngine;

public class DramaRole : MonoBehaviour {

    public Transform go;
    public SoldierAnimation ani;
    void Start () {
    }
    public void dramaPlay (RoleActions action) {
        // go also works as the init flag: the first dramaPlay points it at this transform and
        // initializes the animation. setOrderInLayer needs this to have happened unless go is
        // assigned.
        if (go == null) {
            go = transform;
            ani.init(gameObject.GetComponent<SoldierSpriteData>());
        }
        ani.play(action, -1, false, null, null);
    }
    public void talk (string txt) {
        ani.play(RoleActions.talk, -1, false, null, null);
        GameManager.instance.mainUI.talk(txt);
    }
    public void setOrderInLayer (int order) {
        go.GetComponent<SpriteRenderer>().sortingOrder = order;
    }
    public void stop () {
        ani.stop();
    }
}
