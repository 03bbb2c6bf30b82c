/*
 * RandomPointSoldierData holds the settings for one soldier type: a prefab, basic speed, attack
 * gap, idle time and hp, and a growth rate for each of them. Hidden fields hold the current
 * values, and two flags mark data type and jumping.
 */
using UnityEngine;

public class RandomPointSoldierData : MonoBehaviour {
    public Transform solderPrefab;
    public float basicSpeed;
    public Vector2 basicAttackGap;
    public Vector2 basicIdleTime;
    public int BasicHP;

    [HideInInspector]
    public float speed;
    [HideInInspector]
    public Vector2 attackGap;
    [HideInInspector]
    public Vector2 idleTime;
    [HideInInspector]
    public int hp;

    public float speedIncreaseRate;
    public float hpIncreaseRate;
    public float idleTimeIncreaseRate;
    public float attackGapIncreaseRate;

    public bool isDataType = true;
    public bool hasJump = true;
}
