/*
 * Drives a boss whose health is the sum of several separately damageable parts, each with its own
 * attack and hit animations. A hit goes to the part whose transform was struck, after which the
 * total is recounted. Parts that reach zero play their hit animations one after another through a
 * completion chain, until the boss dies or returns to its action sequence. Each attack picks a
 * random living part and acts according to that part's attack type. Sustained damage past a
 * threshold plays a protective animation, and the first pass over a set action index sends an
 * analysis request.
 */
using UnityEngine;
using DG.Tweening;
using common;

public class RandomBoss : SoldierWithStateMachine {
    public RoleActions protectAction;
    public AnalyseData analyseData;
    /// <summary>
    /// Set when the analysis request is sent so playSequence sends it only once; init does not
    /// clear it.
    /// </summary>
    public bool _analysed;
    public BossHitPart[] hitPartList;
    protected bool _isPlayingHit;
    public bool canBeTraced = true;
    /// <summary>
    /// Part whose hit animation is playing now, and part chosen for the current attack.
    /// </summary>
    protected BossHitPart _curDeadPart,_curAttackPart;
    /// <summary>
    /// continousBlood is damage summed since the last protective animation; lastHp is the total
    /// just before the latest hit.
    /// </summary>
    protected int continousBlood, lastHp;
    /// <summary>
    /// Accumulated damage at or above this plays protectAction and resets the counter.
    /// </summary>
    public int protectBlood = 99999999;
    /// <summary>
    /// Replaces Soldier.init without calling it: there is no tween kill, no collider lookup and no
    /// initAni. col is not fetched here, and the overrides of isAllowedHurt, hurt and setTouchable
    /// never read it.
    /// </summary>
    protected override void init() {
        _scale = Mathf.Abs(transform.localScale.x);
        go = transform;

		roleData = go.GetComponent<SoldierData>();
        if(aniStatus == null) {
			aniStatus = go.GetComponent<SoldierStateMachine>();
		}
			
		if (roleData == null) {
            roleData = go.gameObject.AddComponent<SoldierData>();
            roleData.copy(datas.GetComponent<SoldierData>(), true);
        }
        alive = true;
        _shown = false;
        _isPlayingHit = false;
        _curDeadPart = null;
    }

    /// <summary>
    /// Health is rebuilt from the parts' maxHp, replacing the roleData.hp value copied in born.
    /// Each part is reset before the base method starts the sequence. Example: parts with maxHp
    /// 300, 200 and 100 give hp 600.
    /// </summary>
    protected override void finalShow() {
        hp = 0;
        for(int i = 0 ; i < hitPartList.Length ; i ++) {
            hp += hitPartList[i].maxHp;
            hitPartList[i].init();
        }
        base.finalShow();
    }

    /// <summary>
    /// After the base starts an action, _actionIdx already points past it; once it reaches
    /// analyseIdx the request is sent.
    /// </summary>
    protected override void playSequence() {
        base.playSequence();
        if (!_analysed && analyseData != null) {
            if(analyseData.analyseIdx <= _actionIdx) {
                _analysed = true;
                GameManager.instance.anlayse(this);
            }
        }
    }

    public void showAnalysePart() {
		for(int i = 0 ; i < hitPartList.Length ; i ++) {
			hitPartList[i].startShiny();
		}
    }



    /// <summary>
    /// Same as the base check without the collider test, since this class never fetches or toggles
    /// a collider.
    /// </summary>
    public override bool isAllowedHurt() {
        if (!_shown || !alive || !go.gameObject.activeSelf) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A null transform is an area hit: every part takes the full power through a recursive call,
    /// and each call re-checks the total, so parts after the killing blow are skipped. Otherwise
    /// the transform must carry a BossHitPart that still has health.
    /// </summary>
    public override bool hurt(int power, Transform tf) {
        if (hp <= 0) {
            return false;
        }
        if (tf == null) {
            for(int i = 0 ; i < hitPartList.Length ; i ++) {
                hurt(power, hitPartList[i].transform);
            }
            return true;
        }
        BossHitPart part = tf.GetComponent<BossHitPart>();
        if (part == null || part.curHp <= 0) {
            return false;
        }
        part.onHit(power);
        // Damage is counted as the drop in the recounted total, not as power.
        lastHp = hp;
        reCountHp();
        continousBlood += lastHp - hp;
        if(head != null)
            head.refreshHP(hp);

        // The protective animation takes precedence over a part's hit animation. Example: with
        // protectBlood 500, hits of 200, 200 and 150 bring continousBlood to 550 on the third hit,
        // which resets it and plays protectAction if hp is still above zero.
        if(continousBlood >= protectBlood && hp > 0) {
            continousBlood = 0;
            aniStatus.play(protectAction, 1, false, (GameObject go) => {
                onHurtComplete();
            });
        }
        else if (part.curHp <= 0 && !_isPlayingHit) {
            // The running tween is dropped, so after the hit animation onHurtComplete finds no
            // tween and starts the next action instead of resuming.
            if(_curTween != null) {
                _curTween.Kill();
                _curTween = null;
            }

            _isPlayingHit = true;
            _curDeadPart = part;
            
            // Only one hit animation plays at a time; a part that dies during another part's
            // animation is picked up later by onExplodeComplete.
            aniStatus.play(part.hitAction, 1, false, (GameObject go) => {
                onExplodeComplete();//onComplete
            });
            // The base sound is called directly because this class empties its own playDeadAudio.
            base.playDeadAudio();
        }
		GameManager.instance.audioController.play(roleData.hitAudio);
        return true;
    }

    /// <summary>
    /// Finishes one part's hit animation, then chains the next part that has no health and a false
    /// hitPlayComplete, with this same method as callback. When no such part remains, the boss
    /// either dies or resumes through onHurtComplete.
    /// </summary>
    protected void onExplodeComplete() {
        _curDeadPart.onHitAniComplete();
        _isPlayingHit = false;
        _curDeadPart = null;

        for(int i = 0 ; i < hitPartList.Length ; i ++) {
            if(hitPartList[i].curHp > 0 || hitPartList[i].hitPlayComplete)
                continue;
            
            _isPlayingHit = true;
            _curDeadPart = hitPartList[i];
            
            aniStatus.play(_curDeadPart.hitAction , 1, false, (GameObject go) => {
                onExplodeComplete();//onComplete
            });
			base.playDeadAudio();
            return;
        }
        if(hp <= 0)
            onDie();
        else onHurtComplete();
    }

    /// <summary>
    /// Empty, so base onDie plays no death sound; dying parts play it instead through
    /// base.playDeadAudio.
    /// </summary>
    protected override void playDeadAudio() {
    }

    /// <summary>
    /// Only bosses set a head type here; otherwise _headType keeps its previous value.
    /// </summary>
    protected override void setHeadType() {
        if(isBoss) {
            _headType = HeadFactory.headType.BossHP;
        }
    }

    /// <summary>
    /// Picks a living part with equal odds in two passes: count the parts with health, draw an
    /// index below that count, then walk the living parts counting down. Example: curHp of 0, 40
    /// and 10 gives a count of 2. A draw of 1 leaves idx at 0 on part 1 and selects part 2 when idx
    /// drops to -1.
    /// </summary>
    protected override void attackActionHandler() {
        if (hp <= 0) {
            return;
        }
        int idx = 0;
        for (int i = 0; i < hitPartList.Length; i++) {
            if (hitPartList[i].curHp <= 0) {
                continue;
            }
            idx++;
        }
        idx = Random.Range(0, idx);
        for (int i = 0; i < hitPartList.Length; i++) {
            if (hitPartList[i].curHp <= 0) {
                continue;
            }
            idx--;
            if (idx < 0) {
                _curAttackPart = hitPartList[i];
                break;
            }
        }
        playAni(_curAttackPart.attackAction, 1, false, (GameObject go) => {
            playSequence();
        }, onAttackEvent);
        // Attacks have no tween, so a hit during one makes onHurtComplete start the next action.
        _curTween = null;
    }

    /// <summary>
    /// Attack type and effects come from the chosen part rather than roleData; nothing happens
    /// while the game is stopped.
    /// </summary>
    protected override void onAttackEvent() {
        if (GameManager.instance.curStatus == GameManager.GameStatus.stop) {
            return;
        }
        AttackType type = _curAttackPart.attackType;
        _curAttackPart.onAttack();
        switch (type) {
            case AttackType.normal:
                GameManager.instance.onAttack(DeadReason.Attack);
                break;
            case AttackType.throwStuff:
                Transform newStuff = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.throwStuff);
                ThrowStuff stuffScript = newStuff.GetComponent<ThrowStuff>();
                newStuff.rotation = _curAttackPart.transform.rotation;
                stuffScript.init(_curAttackPart.throwStuff);
                stuffScript.start(_curAttackPart.transform.position, Camera.main.transform.position);
                break;
            case AttackType.calling:
                // Setting calledBy to this boss makes the check in trigger pass, so the members
                // are born instead of hidden; the soldier list is refreshed afterwards.
                Transform calling = _curAttackPart.getNewCalling(go.parent);
                calling.gameObject.SetActive(true);
                Soldier[] callingMemberList = calling.GetComponentsInChildren<Soldier>(true);
                for (int i = 0; i < callingMemberList.Length; i++) {
                    callingMemberList[i].actionSequence.calledBy = go;
                    callingMemberList[i].trigger(go);
                }
                GameManager.instance.updateCurSoldierList();
                break;
            case AttackType.warning:
                Transform target = Camera.main.transform;
                WaringBombSetting setting = _curAttackPart.callingList.GetComponent<WaringBombSetting>();
                // GetComponentsInChildren includes callingList's own transform at index 0, which
                // the draws starting at 1 skip.
                Transform[] positions = _curAttackPart.callingList.GetComponentsInChildren<Transform>(true);
                int remaining = _curAttackPart.positionList.Length;
                for (int i = 0; i < setting.amount; i++) {
                    Transform bomb = _curAttackPart.getNewWarningBomb(target , setting.item);
                    bomb.SetParent(target, false);
                    WaringBomb bombScript = bomb.GetComponent<WaringBomb>();
                    // A partial shuffle: each pick comes from 1 to remaining - 1 and is then
                    // swapped to the end of the shrinking range, so later draws do not reuse it.
                    // Example: remaining 5 draws from 1 to 4; with pick 2, remaining becomes 4 and
                    // positions 2 and 4 swap.
                    int pick = Random.Range(1, remaining);
                    remaining--;
                    Transform pos = positions[pick];
                    if (pick != remaining) {
                        positions[pick] = positions[remaining];
                        positions[remaining] = pos;
                    }
                    bombScript.init(pos.localPosition, setting.arriveTime, i * 0.5f);
                }
                break;
        }
        playAttackSound();
    }

    /// <summary>
    /// During playback, attack actions are passed over without reversing any animation or
    /// projectile.
    /// </summary>
    protected override void onPlayAttackBack(out bool isContinue) {
        isContinue = true;
    }

    public override void onPlayerDie() {
        base.onPlayerDie();
        for(int i = 0 ; i < hitPartList.Length ; i ++) {
            hitPartList[i].onPlayerDie();
        }
    }

    /// <summary>
    /// alive turns false as soon as the parts sum to zero or less, before the final hit animation
    /// has finished.
    /// </summary>
    protected void reCountHp() {
        hp = 0;
        for (int i = 0; i < hitPartList.Length; i++) {
            hp += hitPartList[i].curHp;
        }
        if (hp <= 0) {
            alive = false;
        }
    }

    protected override void onPlaybackComplete() {
        base.onPlaybackComplete();
        for (int i = 0; i < hitPartList.Length; i++) {
            hitPartList[i].onPlaybackComplete();
        }
    }

    /// <summary>
    /// A boss plays the attacking part's own clip. Otherwise a cry from the settings plays, still
    /// only when the part has a clip.
    /// </summary>
    protected override void playAttackSound() {
        if (isBoss) {
			if(_curAttackPart != null && _curAttackPart.attackAudio != null)	
				GameManager.instance.audioController.play(_curAttackPart.attackAudio);
        }
		else
        {
			if(_curAttackPart != null && _curAttackPart.attackAudio != null)	
			GameManager.instance.audioController.play(GameManager.instance.setting.getManCryAudio());
        }
    }

    /// <summary>
    /// No collider is managed here, so touch toggling has no effect.
    /// </summary>
    protected override void setTouchable(bool val) {
        //do nothing
    }
}
