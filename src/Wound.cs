/*
 * Wound is a wound sprite attached to a hit target. born registers it for playback, places it at
 * the given point with the parent's rotation, and parents it while keeping its world position. It
 * is drawn one order above the parent's renderer. playBack returns it to the pool.
 */
using UnityEngine;

public class Wound : MonoBehaviour , IPlayBack
{
    protected Transform go;

    public virtual void born(Vector3 pos , Transform parent)
    {
        PlayBackRecordModule.instance.addPlayback(this, true);

        go = transform;
        go.position = pos;
        go.rotation = parent.rotation;
        go.localScale = Vector3.one;

        go.SetParent(parent, true);

        SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
        spr.sortingLayerName = parent.GetComponent<SpriteRenderer>().sortingLayerName;
        spr.sortingOrder = parent.GetComponent<SpriteRenderer>().sortingOrder + 1;
        // The integer Random.Range excludes its maximum, so the sprite index is 0, 1 or 2.
        spr.sprite = GameManager.instance.prefabSetting.woundSprites[Random.Range(0, 3)];
    }

    public virtual void playBack(bool completeImediatly)
    {
        GameManager.instance.gamePool.Despawn(transform);
    }
}
