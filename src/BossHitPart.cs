/*
 * BossHitPart is one damageable part of a boss, with its own hit points, collider, a white flash
 * on hit and a sprite swap after its hit animation. It keeps pooled queues that move objects
 * between an active queue and a recycled queue. One pair holds "calling" transforms cloned from
 * callingList. For the warning attack type, a second pair holds WaringBomb instances. init must
 * run before getNewCalling or getNewWarningBomb, because it resets the pools, hp and collider and,
 * for warning attacks, creates the bomb queues. onPlaybackComplete stops the active bombs and
 * returns them to the recycled queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class BossHitPart : MonoBehaviour
{
    public int maxHp;
    public Transform throwStuff;
    public BoxCollider col;
    public SpriteRenderer replacePart;
    public Sprite replaceSpr;
    public Sprite originalSpr;
    public SpriteRenderer shinyPart;
    /// <summary>
    /// Every Transform under callingList, including callingList itself and inactive children. It is
    /// set only for the warning attack type.
    /// </summary>
    public Transform[] positionList
    {
        get
        {
            return _positionList;
        }
    }
    protected Transform[] _positionList;
    /// <summary>
    /// Bombs currently in use. _bombedPool holds stopped bombs that can be reused.
    /// </summary>
    public Queue<WaringBomb> _bombingPool;
    protected Queue<WaringBomb> _bombedPool;

    public RoleActions hitAction;
    public RoleActions attackAction;
    public AttackType attackType;
    public Transform callingList;
    /// <summary>
    /// Calling items in use. calledPool holds deactivated items waiting to be reused.
    /// </summary>
    protected Queue<Transform> callingPool = new Queue<Transform>();
    protected Queue<Transform> calledPool = new Queue<Transform>();

    public AudioClip attackAudio;

    public Soldier soldierParent;
    public Material originMat;
    protected Coroutine shinyRoutine;

    private int _curHp;
    public int curHp
    {
        get { return _curHp; }
    }

    private bool _hitPlayComplete;
    public bool hitPlayComplete
    {
        get { return _hitPlayComplete; }
    }

    public void init()
    {
        // Every active callee is deactivated and moved back to the reusable queue.
        foreach (Transform callee in callingPool)
        {
            callee.gameObject.SetActive(false);
            calledPool.Enqueue(callee);
        }
        callingPool.Clear();

        // The template itself counts as a reusable item. The Contains check keeps repeated init
        // calls from queueing it twice.
        if (!calledPool.Contains(callingList))
        {
            calledPool.Enqueue(callingList);
        }

        // The original material is captured only once, so a later init cannot capture the white
        // flash material by mistake.
        if (originMat == null)
        {
            originMat = shinyPart.sharedMaterial;
        }

        if (replacePart != null)
        {
            replacePart.sprite = originalSpr;
        }

        _hitPlayComplete = false;
        col.enabled = true;
        if (soldierParent == null)
        {
            soldierParent = GetComponentInParent<Soldier>();
        }
        _curHp = maxHp;
        gameObject.SetActive(true);

        if (attackType == AttackType.warning)
        {
            // The bomb queues are rebuilt on every init, and references to earlier bombs are
            // dropped.
            _bombingPool = new Queue<WaringBomb>();
            _bombedPool = new Queue<WaringBomb>();
            _positionList = callingList.GetComponentsInChildren<Transform>(true);
        }
    }

    public void onHit(int power)
    {
        // The running flash is stopped first so that two coroutines never alternate the material.
        if (shinyRoutine != null) { StopCoroutine(shinyRoutine); }

        // For example, maxHp 10 hit for 4 leaves 6 and flashes three times. Two more such hits
        // give −2, which is clamped to 0 and disables the collider, so later hits stop reaching
        // the part.
        _curHp -= power;
        if (_curHp <= 0)
        {
            _curHp = 0;
            col.enabled = false;
        }
        else
        {
            shinyRoutine = StartCoroutine(hitShiny(3));
        }
    }

    public void startShiny()
    {
        if (shinyRoutine != null) { StopCoroutine(shinyRoutine); }

        shinyRoutine = StartCoroutine(hitShiny(5));
    }

    /// <summary>
    /// The part is hidden once its hit animation ends, and the replacement sprite shows the damage.
    /// </summary>
    public void onHitAniComplete()
    {
        _hitPlayComplete = true;
        gameObject.SetActive(false);

        if (replacePart != null)
        {
            replacePart.sprite = replaceSpr;
        }
    }

    WaitForSeconds waitShiny = new WaitForSeconds(0.1f);
    /// <summary>
    /// Each flash shows the white material and then the original material. Each wait is 0.05 ×
    /// timeScale in scaled time, which is about 0.05 real seconds, so at timeScale 0.5 a 3-flash
    /// run still lasts about 0.3 real seconds.
    /// </summary>
    IEnumerator hitShiny(int flashCount)
    {
        for (int i = 0; i < flashCount; i++)
        {
            shinyPart.material = GameManager.instance.prefabSetting.whiteScale;
            yield return new WaitForSeconds(0.05f * Time.timeScale);
            shinyPart.material = originMat;
            yield return new WaitForSeconds(0.05f * Time.timeScale);
        }
        shinyRoutine = null;
    }

    /// <summary>
    /// A recycled item is reused when one is available; otherwise callingList is cloned. Only a new
    /// clone is parented to the parent argument, and a reused item keeps its parent.
    /// </summary>
    public Transform getNewCalling(Transform parent)
    {
        Transform newItem;
        if (calledPool.Count > 0)
        {
            newItem = calledPool.Dequeue();
            newItem.gameObject.SetActive(true);
        }
        else
        {
            newItem = Instantiate(callingList);
            newItem.SetParent(parent, false);
        }
        callingPool.Enqueue(newItem);
        return newItem;
    }

    /// <summary>
    /// The caller must have run init with the warning type first, or _bombedPool is null. The
    /// prefab must carry a WaringBomb component for the queue entry.
    /// </summary>
    public Transform getNewWarningBomb(Transform parent, Transform prefab)
    {
        Transform newItem;
        if (_bombedPool.Count > 0)
        {
            newItem = _bombedPool.Dequeue().go;
            newItem.gameObject.SetActive(true);
        }
        else
        {
            newItem = Instantiate(prefab);
            newItem.SetParent(parent, false);
        }
 
        _bombingPool.Enqueue(newItem.GetComponent<WaringBomb>());
        return newItem;
    }

    /// <summary>
    /// The part is reactivated, its original material is restored, and every active bomb is stopped
    /// and moved to the recycled queue.
    /// </summary>
    public void onPlaybackComplete()
    {
        gameObject.SetActive(true);
        shinyPart.material = originMat;
        if (attackType == AttackType.warning)
        {
            foreach (WaringBomb bomb in _bombingPool)
            {
                bomb.stop();
                _bombedPool.Enqueue(bomb);
            }
            _bombingPool.Clear();
        }
    }

    public void onPlayerDie()
    {

    }

    public void onAttack()
    {
        // An attack cancels any flash in progress and restores the normal material.
        if (shinyRoutine != null) { StopCoroutine(shinyRoutine); }
        shinyPart.material = originMat;
    }
}
