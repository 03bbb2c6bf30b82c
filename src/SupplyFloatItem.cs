using UnityEngine;

/// <summary>
/// A floating supply item in the level.
/// </summary>
public class SupplyFloatItem : MonoBehaviour
{
    public SpriteRenderer itemSpr;
}
