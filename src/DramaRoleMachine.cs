/*
 * Forwards cutscene action requests to a SoldierStateMachine, always with the same fixed extra
 * arguments.
 */
using UnityEngine;

public class DramaRoleMachine : MonoBehaviour {

    public SoldierStateMachine soldierAni;
    void Start () {
    }
    public void dramaPlay (RoleActions action) {
        soldierAni.play(action, -1, false, null, null);
    }
}
