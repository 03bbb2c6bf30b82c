/*
 * WaringBomb fades in and pulses in place, then flies toward the player and explodes unless it is
 * shot down first. init caches the transform, animation, renderer and starting hp on its first
 * call only. It then resets the transform and builds one DOTween sequence: a delayed pulse, a fade
 * out, a flight during which the collider is on, and on completion an attack on the player
 * followed by the explosion animation. Shooting the bomb to zero hp kills that sequence, so it
 * explodes without hurting the player. stop cancels the bomb silently.
 */
using DG.Tweening;
using UnityEngine;

public class WaringBomb : BreakableItem
{
    public Sprite[] aniSpr;
    public Sprite[] explodeAniSpr;
    public Collider col;

    public AudioClip explodeAudio;

    private Sequence _curSequence;

    void Start()
    {
    }

    public void init(Vector3 initPos, float arriveTime, float delay)
    {
        if (go == null)
        {
            go = transform;
            if (ani == null)
            {
                ani = go.GetComponent<SpriteAnimation>();
            }
            _renderer = go.GetComponent<SpriteRenderer>();
            _initHp = hp;
        }

        go.localScale = Vector3.one;
        go.localRotation = Quaternion.identity;
        go.localPosition = initPos;
        col.enabled = false;

        // The flight target projects initPos onto z = 10. For example, (2,1,20) gives a scale of
        // 0.5 and a destination of (1,0.5,10).
        float scaleRate = 10 / initPos.z;
        Vector3 dest = new Vector3(initPos.x * scaleRate, initPos.y * scaleRate, 10);

        _renderer.sprite = initSprite;
        _renderer.toAlpha(0);
        _curSequence = DOTween.Sequence();
        // After the delay, the bomb scales to 1.2 over 0.4 seconds with 4 yoyo loops, which takes
        // 1.6 seconds. It becomes visible when the pulse starts.
        _curSequence.Append(go.DOScale(Vector3.one * 1.2f, 0.4f).SetDelay(delay).SetLoops(4, LoopType.Yoyo).OnPlay(() =>
        {
            _renderer.toAlpha(1);
        }));
        // Insert uses an absolute time in the sequence. With a delay of 0, the fade runs from 1.4
        // to 1.9 seconds and overlaps the end of the pulse at 1.6.
        _curSequence.Insert(1.4f, _renderer.doFade(0, 0.5f));
        // The flight is appended after the pulse, and only then is the collider enabled. Until
        // that point isAllowedToAttack and onAttack reject hits.
        _curSequence.Append(go.DOLocalMove(dest, arriveTime).OnPlay(()=>
        {
            ani._spriteList = aniSpr;
            ani.play(-1, false, null, -1, null);
            col.enabled = true;
            _renderer.toAlpha(1);
        }));
        _curSequence.OnComplete(() =>
        {
            GameManager.instance.onAttack(DeadReason.WarningBomb);
            ani._spriteList = explodeAniSpr;
            ani.play(1, false, onExplodeComplete, eventIdx, onExplodeEvent);
        });
    }

    protected override void onExplodeComplete(GameObject go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A bomb can be attacked only while it is active, has hp left and has its collider on.
    /// </summary>
    public bool isAllowedToAttack()
    {
        if (!gameObject.activeSelf || hp <= 0 || !col.enabled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false for a bomb that is already dead or not yet flying. A lethal hit kills the
    /// sequence, so the OnComplete that attacks the player never runs.
    /// </summary>
    public override bool onAttack(UnityEngine.RaycastHit hit, int power)
    {
        if (hp <= 0 || !col.enabled)
        {
            return false;
        }

        hp -= power;

        if (hp <= 0)
        {
            if (_curSequence != null)
            {
                _curSequence.Kill();
            }
            _renderer.sprite = null;
            go.GetComponent<Collider>().enabled = false;

            for (int i = 0; i < wounds.Count; i++)
            {
                wounds[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < hideWhenExplodeBegin.Length; i++)
            {
                hideWhenExplodeBegin[i].SetActive(false);
            }

            ani._spriteList = explodeAniSpr;
            ani.play(1, false, onExplodeComplete, eventIdx, onExplodeEvent);

            GameManager.instance.audioController.play(explodeAudio);
        }
        return true;
    }

    /// <summary>
    /// stop kills the sequence, stops the animation and hides the bomb without exploding it.
    /// BossHitPart.onPlaybackComplete uses it to recycle bombs.
    /// </summary>
    public void stop()
    {
        if(_curSequence != null)
        {
            _curSequence.Kill();
        }
        ani.stop(false);
        gameObject.SetActive(false);
    }
}
