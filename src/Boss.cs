/*
 * Boss is a Soldier that takes damage only while its current posture is the role's weak point; any
 * other hit returns false and changes nothing. A lethal hit stops the current tween, turns off the
 * collider, records playback, notifies the game manager and then runs setAliveWhenHpEquelsZero,
 * which subclasses can replace. While the boss is inside a loop, damage that brings hp to the
 * loop's break threshold skips ahead past the next loop end. A looping weak-point sound is held
 * while the weak-point animation plays and stopped when another animation replaces it.
 */
using UnityEngine;
using DG.Tweening;

public class Boss : Soldier
{
    private bool _analysed;

    public AudioClip weakAudio;

    private AudioSource weakAudioSourse;

    public override bool hurt(int power, Transform tf)
    {
        // A false return means the hit did not land, so hp and the animation are left untouched.
        if (ani.curPosture != roleData.weakPoint)
        {
            return false;
        }

        hp -= power;
        head.refreshHP(hp);
        if (hp <= 0)
        {
            if (_curTween != null)
            {
                _curTween.Pause();
            }

            col.enabled = false;
            if (PlayBackRecordModule.instance.addPlayback(this, true))
            {
                GameManager.instance.increasePlayBackSoldier();
            }

            head.hide();
            GameManager.instance.onSoldierDie(this);
            GameManager.instance.audioController.play(roleData.hitAudio);

            if (isScaleWhenDie)
            {
                Time.timeScale = 0.5f;
            }
            setAliveWhenHpEquelsZero();
            return true;
        }

        // The loop is broken only when a loop is active (_lastLoopIdx >= 0) and hp has fallen to
        // that loop's breakHP or below. For example, with breakHP 50 and hp 60, a hit of 15 leaves
        // 45 and breaks the loop. If no loopEnd follows _actionIdx, the hit falls through to
        // normal handling.
        if (_lastLoopIdx >= 0 && hp <= actionSequence._actionList[_lastLoopIdx].breakHP)
        {
            for (int i = _actionIdx; i < actionSequence._actionList.Count; i++)
            {
                if (actionSequence._actionList[i].type == SoldierAction.operationType.loopEnd)
                {
                    // Resuming at the action after loopEnd and clearing the loop marker stops the
                    // break from firing again on later hits.
                    _actionIdx = i+1;
                    _lastLoopIdx = -1;
                    if (_curTween != null)
                    {
                        _curTween.Kill();
                    }
                    playAni(RoleActions.hit, 1, false, obj =>
                    {
                        playSequence();
                    });
                    GameManager.instance.audioController.play(roleData.hitAudio);

                    return true;
                }
            }

        }

        playAni(RoleActions.hit, 1, false, delegate (GameObject go)
        {
            onHurtComplete();
        });

        if (_curTween != null)
        {
            _curTween.Pause();
            // The remaining move time is the action's duration, minus the time since the tween
            // started, minus the length of the current animation range ((y − x) / z). For example,
            // duration 3, elapsed 1 and a range length of 0.5 leave 1.5 seconds.
            float resTime = _curAction.duration - (Time.timeSinceLevelLoad - _curTweenTime) - (ani.curRange.y - ani.curRange.x) / ani.curRange.z;

            if (resTime > 0)
            {
                // With snapStartValue true, the tween restarts from the current position, so the
                // move still ends at endVal within the remaining time.
                _curTween.ChangeEndValue(_curAction.endVal, resTime, true);
            }
            else
            {
                // When no time is left, the move is dropped instead of being given a zero or
                // negative duration.
                _curTween.Kill();
                _curTween = null;
            }
        }
        GameManager.instance.audioController.play(roleData.hitAudio);

        return true;
    }

    protected override void playSequence()
    {
        base.playSequence();
        // anlayse runs once, on the first sequence step that is not a loop action.
        if (!_analysed && _curAction.type != SoldierAction.operationType.loop)
        {
            _analysed = true;
            GameManager.instance.anlayse(this);
        }
    }

    protected override void playAni(RoleActions a, int loop, bool backwards = false, UnityEngine.Events.UnityAction<GameObject> onComplete = null, UnityEngine.Events.UnityAction onAttack = null)
    {
        // The null check stops a second weak-point sound from starting when the weak-point
        // animation plays again while the first is still held.
        if(a == roleData.weakPoint)
        {
            if (weakAudioSourse == null)
            {
                weakAudioSourse = GameManager.instance.audioController.customPlay(weakAudio);
            }
        }
        else if (weakAudioSourse != null)
        {
            GameManager.instance.audioController.stop(weakAudioSourse);
            weakAudioSourse = null;
        }
        base.playAni(a, loop, backwards, onComplete, onAttack);
    }

    protected override void playAttackSound()
    {
        // The attack sound plays only when the posture is attack.
        if (ani.curPosture == RoleActions.attack)
        {
            base.playAttackSound();
        }
    }

    /// <summary>
    /// By default death plays the dead animation, reports completion through noticeDieComplete and
    /// marks the boss not alive at once.
    /// </summary>
    protected virtual void setAliveWhenHpEquelsZero()
    {
        ani.dead(noticeDieComplete);
        alive = false;
    }
}
