using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// An item that the player shoots to pieces. Hits lower hp, each leaving a WoundOnItem at its point
/// (PrefabSetting.woundOnItem from the level's pool); the hit that takes it to zero hides the
/// wounds stuck on it and hideWhenExplodeBegin and plays its frames once as the explosion, raising
/// onExplodeEvent at frame eventIdx. Enabled again (as from a pool) it is whole with its first hp.
/// </summary>
public class BreakableItem : MonoBehaviour
{
    [HideInInspector]
    public Transform go;
    public SpriteAnimation ani;
    public int hp;
    public Sprite initSprite;
    public int eventIdx;
    public GameObject[] hideWhenExplodeBegin;
    public UnityAction onExplodeEvent;

    protected SpriteRenderer _renderer;
    protected int _initHp;
    /// <summary>
    /// The wounds stuck on the item by the shots that hit it.
    /// </summary>
    [HideInInspector]
    public List<Transform> wounds = new List<Transform>();

    /// <summary>
    /// The first enable keeps the item's hp and renderer; enabled again (as from a pool), the item
    /// is whole again.
    /// </summary>
    protected void OnEnable()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
            _initHp = hp;
            return;
        }
        hp = _initHp;
        _renderer.sprite = initSprite;
        wounds.Clear();
    }

    public virtual bool onAttack(RaycastHit hit, int power)
    {
        if (hp <= 0)
        {
            return false;
        }
        hp -= power;
        if (hp > 0)
        {
            Transform wound = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.woundOnItem);
            wound.GetComponent<Wound>().born(hit.point, transform);
            wounds.Add(wound);
            return true;
        }
        for (int i = 0; i < wounds.Count; i++)
        {
            wounds[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < hideWhenExplodeBegin.Length; i++)
        {
            hideWhenExplodeBegin[i].SetActive(false);
        }
        ani.play(1, false, onExplodeComplete, eventIdx, onExplodeEvent);
        return true;
    }

    /// <summary>
    /// The item stays on the explosion's last frame.
    /// </summary>
    protected virtual void onExplodeComplete(GameObject obj)
    {
    }
}
