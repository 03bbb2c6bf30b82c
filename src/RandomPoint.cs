/*
 * RandomPoint holds inspector data for a spawn point: an x range, a sorting layer and order,
 * linked next points, attack and pause flags, and a show type. init caches the local position, so
 * later moves of the transform are not reflected in it.
 */
using UnityEngine;

public class RandomPoint : MonoBehaviour
{
    [HideInInspector]
    public Vector3 position;
    public Vector2 xRange;
    public string layer;
    public int orderInLayer;

    public RandomPoint[] nextPoints;

    public bool isAttackable;
    public bool mustAttack;
    public bool isPause = true;
    public SoldierActionSequence.ShowType showtype;

    public void init()
    {
        position = transform.localPosition;
    }
}
