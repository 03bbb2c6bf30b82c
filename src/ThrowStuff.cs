/*
 * ThrowStuff is a projectile thrown at the player. init copies scale, collider, animation frames
 * and stats from a setting prefab, records the current action index and registers the object with
 * ThrowStuffManager. start moves it most of the way to the target over one second, and back
 * returns it to the thrower in half a second. Each shot lowers its hp: above zero a wound appears
 * on it, otherwise the tween is killed and it plays its hit animation, deregisters and returns to
 * the pool. On arrival it deregisters and despawns, and it damages the player only if the action
 * index has not changed since the throw.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ThrowStuff : MonoBehaviour
{
    public int actionIdx;  //用回合计数防止被强制结束怪物行动时仍然会导致扫雷
    public BoxCollider col;
    public SpriteAnimation ani;
    public Transform go;
    public Tweener _curTween;

    public Vector3 throwingAni;
    public Vector3 hitAni;
    public Vector3 offset;
    public AudioClip explodeAudio;

    public int hp;

    public void init(Transform settingPrefab)
    {
        go = transform;
        go.localScale = settingPrefab.localScale;
        BoxCollider settingCol = settingPrefab.GetComponent<BoxCollider>();
        col.size = settingCol.size;
        col.center = settingCol.center;
        SpriteAnimation settingAni = settingPrefab.GetComponent<SpriteAnimation>();
        ani._spriteList = settingAni._spriteList;
        ani.frameRate = settingAni.frameRate;

        ThrowStuff settingThrow = settingPrefab.GetComponent<ThrowStuff>();
        throwingAni = settingThrow.throwingAni;
        hitAni = settingThrow.hitAni;
        hp = settingThrow.hp;
        offset = settingThrow.offset;
        col.enabled = true;
        actionIdx = GameManager.instance.actionSequence.actionIdx;

        explodeAudio = settingThrow.explodeAudio;

        ThrowStuffManager.instance.addStuff(this);
    }

    public void start(Vector3 initpos, Vector3 targetPos)
    {
        ani.play(new Vector2(throwingAni.x, throwingAni.y), -1, false, null, -1, null);

        go.position = initpos + offset;
        // Lerp 0.9 stops the projectile short of the target. For example, from (0,0,0) toward
        // (10,0,0) it ends at (9,0,0). The start point already includes offset.
        _curTween = go.DOMove(Vector3.Lerp(go.position, targetPos, 0.9f), 1f).OnComplete(onArrive);
    }

    public void back(Vector3 initpos, Vector3 targetPos)
    {
        // The throw frames play backwards, starting at the target and moving to the thrower's
        // offset position.
        ani.play(new Vector2(throwingAni.x, throwingAni.y), -1, true, null, -1, null);
        go.position = targetPos;
        _curTween = go.DOMove(initpos + offset, 0.5f).OnComplete(onArriveBack); ;
    }

    /// <summary>
    /// This overload places the wound at the raycast hit point. It is also the only place that
    /// plays explodeAudio.
    /// </summary>
    public void onHit(RaycastHit hit, int power)
    {
        hp -= power;
        if (hp > 0)
        {
            Transform wound = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.woundOnEnemy);
            wound.GetComponent<Wound>().born(hit.point, go);
        }
        else
        {
            _curTween.Kill();
            col.enabled = false;
            ani.play(new Vector2(hitAni.x, hitAni.y), 1, false, obj => 
            {
                ThrowStuffManager.instance.removeStuff(this);
                GameManager.instance.gamePool.Despawn(go);
            });

            if(explodeAudio != null)
            {
                GameManager.instance.audioController.play(explodeAudio);
            }
        }
    }

    /// <summary>
    /// This overload returns false only when the collider is already off. It returns true for both
    /// wounding and lethal hits, and the wound sits at the object's position.
    /// </summary>
    public bool onHit(int power)
    {
        if (!col.enabled)
        {
            return false;
        }
        hp -= power;
        if (hp > 0)
        {
            Transform wound = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.woundOnEnemy);
            wound.GetComponent<Wound>().born(go.position, go);
            return true;
        }
        else
        {
            _curTween.Kill();
            col.enabled = false;
            ani.play(new Vector2(hitAni.x, hitAni.y), 1, false, obj =>
            {
                ThrowStuffManager.instance.removeStuff(this);
                GameManager.instance.gamePool.Despawn(go);
            });
        }
        return true;
    }

    /// <summary>
    /// stop removes the projectile at once, with no hit animation and no damage to the player.
    /// </summary>
    public void stop()
    {
        if(_curTween != null)
        {
            _curTween.Kill();
        }
        ThrowStuffManager.instance.removeStuff(this);
        GameManager.instance.gamePool.Despawn(go);
    }

    void onArriveBack()
    {
        ThrowStuffManager.instance.removeStuff(this);
        GameManager.instance.gamePool.Despawn(go);
        ani.stop(false);
        col.enabled = false;
    }

    void onArrive()
    {
        ThrowStuffManager.instance.removeStuff(this);
        GameManager.instance.gamePool.Despawn(go);
        ani.stop(false);
        col.enabled = false;

        // For example, a throw made at index 4 that arrives after the index has moved to 5
        // despawns without calling onAttack.
        if (actionIdx != GameManager.instance.actionSequence.actionIdx)
        {
            return;
        }
        GameManager.instance.onAttack(DeadReason.ThrowStuff);
    }
}
