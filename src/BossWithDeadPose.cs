/*
 * BossWithDeadPose is a Boss whose death replaces the dead animation with a hit animation, a walk
 * to endPosition at a fixed speed, and then hiding the boss and calling actionContinue. alive
 * stays true until the walk ends. If the player dies, the walk sequence is paused.
 */
using UnityEngine;
using DG.Tweening;

public class BossWithDeadPose : Boss
{
    public Vector3 endPosition;
    public float speed = 100;
    public float jumpHeight = 10;

    private Sequence _endSequence;

    protected override void setAliveWhenHpEquelsZero()
    {
        // The walk time is distance divided by speed, so 50 units at speed 100 take 0.5 seconds. A
        // time of zero means the boss is already at endPosition.
        float resTime = Vector3.Distance(endPosition, go.localPosition) / speed;

        if (resTime <= 0)
        {
            playAni(RoleActions.hit, 1, false, obj => 
            {
                alive = false;
                go.gameObject.SetActive(false);
                GameManager.instance.actionContinue();
            });
            return;
        }

        // The boss faces left (unit scale) when endPosition lies to its left, and otherwise uses
        // the right-facing scale.
        if (go.localPosition.x > endPosition.x)
        {
            go.localScale = Vector3.one;
        }
        else
        {
            go.localScale = Config.TOWARDS_RIGHT_SCALE;
        }

        playAni(RoleActions.hit, 1, false, obj => 
        {
            playAni(RoleActions.walk, -1);
            _endSequence = DOTween.Sequence().Append(go.DOLocalMove(endPosition, resTime).OnComplete(() => 
            {
                alive = false;
                go.gameObject.SetActive(false);
                GameManager.instance.actionContinue();
            }));
        });
    }

    public override void onPlayerDie()
    {
        base.onPlayerDie();
        if(_endSequence != null)
        {
            _endSequence.Pause();
        }
    }
}
