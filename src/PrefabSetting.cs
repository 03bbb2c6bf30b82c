using UnityEngine;

/// <summary>
/// The level's shared prefabs, sprites and materials that the soldiers, throws, wounds and level
/// cards use.
/// </summary>
public class PrefabSetting : MonoBehaviour
{
    public Transform throwStuff;
    public Transform woundOnEnemy;
    public Transform woundOnItem;
    public Sprite[] woundSprites;
    public Material whiteScale;
    public Material blackScale;
    public Material imgGrayScale;
    public Material imgColorAdd;

    void Awake()
    {
        GameManager.instance.prefabSetting = this;
    }
}
