using UnityEngine;

/// <summary>
/// One step of a soldier's script. The hidden fields are filled while it plays, so that playback
/// can undo it.
/// </summary>
[System.Serializable]
public class SoldierAction
{
    public operationType type;
    /// <summary>
    /// Local position a movement goes to.
    /// </summary>
    public Vector3 endVal;
    [HideInInspector]
    public Vector3 initPosition;
    public float duration;
    public RoleActions roleAction;
    public bool changeOrder;
    public int orderInLayer;
    /// <summary>
    /// A loop repeats while hp stays above this.
    /// </summary>
    public int breakHP;
    [HideInInspector]
    public int loopCount;
    [HideInInspector]
    public int loopEndIdx;
    /// <summary>
    /// An attack with its own attack type, stuff and calling list instead of the soldier's.
    /// </summary>
    public bool customAttack;
    public AttackType curType;
    public Transform stuff;
    public Transform callingList;

    public enum operationType
    {
        movement,
        attack,
        pause,
        loop,
        loopEnd,
        guide
    }
}
