/*
 * RandomPointGroup holds inspector data for a group of points: base amount, show-delay range,
 * group type, rotation and simultaneous-count limits. Hidden fields hold a rotation, a created
 * flag and the soldiers to create.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomPointGroup : MonoBehaviour
{
    public int basicAmount;
    public float basicShowDelay;
    public float maxShowDelay;

    public RandomGroupType type;
    public Vector3 rotation;
    public int minNumAtSameTime;
    public int maxNumAtSameTime;

    [HideInInspector]
    public Quaternion quater;
    [HideInInspector]
    public bool created;
    [HideInInspector]
    public List<RandomSoldierActionData> soldierToCreate;
}
