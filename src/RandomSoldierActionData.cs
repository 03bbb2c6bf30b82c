/*
 * RandomSoldierActionData is a spawn entry for a soldier type: a rate range, supply type, birth
 * points, max count and a runtime count.
 */
using UnityEngine;

public class RandomSoldierActionData : MonoBehaviour
{
    private Transform _soldierDataObj;
    public Transform soldierDataObj
    {
        get { return _soldierDataObj; }
        // Assigning the transform also fetches its RandomPointSoldierData, which keeps the two
        // fields in step. A null value throws, because GetComponent is called on it.
        set
        {
            _soldierDataObj = value;
            soldierData = value.GetComponent<RandomPointSoldierData>();
        }
    }
    public RandomPointSoldierData soldierData;

    public Vector2 rate;
    public SupplyType type;
    public RandomPoint[] bornPoint;
    public int maxNum;

    [HideInInspector]
    public int curNum;
}
