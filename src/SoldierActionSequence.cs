using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A soldier's script and how it shows up.
/// </summary>
public class SoldierActionSequence : MonoBehaviour
{
    public List<SoldierAction> _actionList = new List<SoldierAction>();
    public float showingDelay;
    public ShowType showType;
    /// <summary>
    /// The soldier whose calling list holds this one; only a trigger from it shows the soldier.
    /// </summary>
    [HideInInspector]
    public Transform calledBy;

    public enum ShowType
    {
        Normal,
        Alpha,
        Black
    }
}
