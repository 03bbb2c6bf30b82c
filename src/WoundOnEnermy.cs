/*
 * WoundOnEnermy is an animated wound. It is sorted above the first SpriteRenderer found on the
 * parent or its children, and it despawns itself after one play of its animation.
 */
using UnityEngine;

public class WoundOnEnermy : Wound
{
    public SpriteAnimation ani;

    /// <summary>
    /// Unlike Wound.born, this method does not register with PlayBackRecordModule. It returns
    /// itself to the pool through the animation's completion callback.
    /// </summary>
    public override void born(Vector3 pos, Transform parent)
    {
        go = transform;
        go.position = pos;
        go.rotation = parent.rotation;
        go.localScale = Vector3.one;

        go.SetParent(parent, true);

        SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
        spr.sortingLayerName = parent.GetComponentInChildren<SpriteRenderer>().sortingLayerName;
        spr.sortingOrder = parent.GetComponentInChildren<SpriteRenderer>().sortingOrder + 1;

        ani.play(1 , false , obj=> 
        {
            GameManager.instance.gamePool.Despawn(transform);
        });
    }

    public override void playBack(bool completeImediatly = false)
    {
        GameManager.instance.gamePool.Despawn(transform);
    }
}
