/*
 * Moves one enemy or hostage through an authored list of actions (moves, attacks, pauses, loop
 * markers and guide steps), shows its head marker, takes damage, dies, and can replay its actions
 * in reverse. trigger calls init and, if the caller matches, born. born waits out any showing
 * delay, then finalShow starts playSequence, which takes the action at _actionIdx, advances the
 * index and calls playCurAction. Each action ends in a DOTween tween or an animation callback that
 * calls playSequence again, so _actionIdx, _curAction and _curTween carry the state between steps.
 * Reverse playback walks the list down through playBack, playBackwards and playCurActionBack,
 * using positions, sort orders and loop counts recorded on each action on the way forward.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using common;


public class Soldier : MonoBehaviour, IPlayBack {
    public bool alive, isBoss;
    public bool isScaleWhenDie = false;
    public SupplyType supply = SupplyType.NULL;
    public SoldierAnimation ani;
    public SoldierActionSequence actionSequence;
    public SoldierData roleData;
    public Transform datas;
    [HideInInspector]
    public Transform go;
    [HideInInspector]
    public IHead head;
    [HideInInspector]
    public int coin;
    public int hp;

    public bool isForGuide = false;

    /// <summary>
    /// Tween of the running movement, pause or show delay; hurt pauses it and onHurtComplete
    /// resumes it.
    /// </summary>
    protected Tweener _curTween;
    /// <summary>
    /// Index of the next action: playSequence reads and then increments it, so while an action runs
    /// it is one past that action.
    /// </summary>
    public int _actionIdx;
    protected SoldierAction _curAction;
    protected SoldierSpriteData aniData;
    public bool revertWhenMoving = true;
    protected BoxCollider col;
    protected bool _shown;
    protected HeadFactory.headType _headType;
    protected float _scale;
    /// <summary>
    /// Index of the latest loop marker, or -1 when none has run.
    /// </summary>
    protected int _lastLoopIdx = -1;
    protected Vector2 headPosCount = Vector2.zero;
    protected float _curTweenTime;
    /// <summary>
    /// Sprite material cached in Awake so the Black show type can restore it after its fade.
    /// </summary>
    protected Material _originMat;
    protected Tweener _materialTween;
    private void Awake()
    {
        if (ani!=null && _originMat == null)
        {
            _originMat = ani.GetComponent<SpriteRenderer>().sharedMaterial;
        }
    }
    public bool shown { get {
            return _shown;
        }
    }

    /// <summary>
    /// Prepares roleData early, copying the datas template when present, then overrides its hp;
    /// born later copies roleData.hp into hp.
    /// </summary>
    public void setHP(int hp) {
        go = transform;

        roleData = go.GetComponent<SoldierData>();
        if (roleData == null) {
            roleData = go.gameObject.AddComponent<SoldierData>();
        }
        if (datas != null) {
            roleData.copy(datas.GetComponent<SoldierData>(), true);
        }
        roleData.hp = hp;
    }

    /// <summary>
    /// Order matters: col must be fetched before setTouchable and initAni use it. The absolute
    /// scale is stored so that facing changes in playCurAction keep the soldier's size.
    /// </summary>
    protected virtual void init() {
        go = transform;
        if (_curTween != null) {
            _curTween.Kill();
        }
        _scale = Mathf.Abs(transform.localScale.x);
        roleData = go.GetComponent<SoldierData>();
        if (roleData == null) {
            roleData = go.gameObject.AddComponent<SoldierData>();
            roleData.copy(datas.GetComponent<SoldierData>(), true);
        }
        col = go.GetComponent<BoxCollider>();
        setTouchable(false);
        initAni();
        alive = true;
        _shown = false;
    }

    /// <summary>
    /// The collider box and sprite data come from the datas template. The reflection copies the
    /// sprite's sort layer and order so it draws with the sprite.
    /// </summary>
    protected virtual void initAni() {
        BoxCollider preCol = datas.GetComponent<BoxCollider>();
        col.center = preCol.center;
        col.size = preCol.size;
        aniData = datas.GetComponent<SoldierSpriteData>();
        ani.init(aniData);
        
        if (ani.reflection != null)
        {
            ani.reflection.sortingLayerID = ani.spr.sortingLayerID;
            ani.reflection.sortingOrder = ani.spr.sortingOrder;
        }

        if(_materialTween != null)
        {
            _materialTween.Kill();
        }
    }

    /// <summary>
    /// A RANDOM supply is resolved once and written back to supply: Random.Range(1, 3) on integers
    /// returns 1 or 2, and onDie later sees that value. Bosses and hostages skip this step.
    /// </summary>
    protected virtual void setHeadType() {
        if(isBoss) {
            _headType = HeadFactory.headType.BossHP;
        }
        else if (roleData.isHostage) {
            _headType = HeadFactory.headType.Hostage;
        }
        else {
            if (supply == SupplyType.RANDOM) {
                supply = (SupplyType)Random.Range(1, 3);
            }
            switch (supply) {
                case SupplyType.BULLET:
                    _headType = HeadFactory.headType.BulletSupply;
                    break;
                case SupplyType.SLOW:
                    _headType = HeadFactory.headType.SlowSupply;
                    break;
                default:
                    _headType = HeadFactory.headType.NormalHP;
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the state of each life: hp from roleData, the action index, the loop marker and every
    /// action's loopCount. A positive showingDelay is waited out by a tween to the current
    /// position, during which the soldier stays hidden and untouchable until finalShow.
    /// </summary>
    protected void born() {
        setHeadType();
        hp = roleData.hp;
        _actionIdx = 0;
        _lastLoopIdx = -1;
        foreach (SoldierAction a in actionSequence._actionList) a.loopCount = 0;
        

        hideAni();
        
        if (actionSequence.showingDelay > 0) {
            setTouchable(false);

            _curTween = go.DOLocalMove(go.localPosition, actionSequence.showingDelay, false);
            _curTween.onComplete = finalShow;
            _curTweenTime = Time.timeSinceLevelLoad;
        }
        else {
            finalShow();
        }
        
    }

    /// <summary>
    /// Reached directly from born or when the delay tween completes. Guide soldiers stay
    /// untouchable here; their guide action enables touch later.
    /// </summary>
    protected virtual void finalShow() {
        GameManager.instance.onNewSoldierFog(go);
        head = HeadFactory.instance.getHead(this, _headType);
        resetHeadPos();
        showAni();
        if(!isForGuide)
            setTouchable(true);

        playSequence();
        if (roleData.showAudio != null)
            GameManager.instance.audioController.play(roleData.showAudio);
    }

    /// <summary>
    /// Entry point of reverse playback. A dead soldier first plays its recover animation, whose
    /// callback re-enters through playBack0; alive is set at once, so that second call takes the
    /// other branch. Stepping _actionIdx back turns "one past the last action" into that action's
    /// index. Example: after action 2 ran, _actionIdx goes from 3 to 2, and playBackwards reverses
    /// action 2, leaving 1.
    /// </summary>
    public virtual void playBack(bool completeImediatly = false) {
        if (completeImediatly) {
            onPlaybackComplete();
            return;
        }

        if(!alive) {            
            recover(playBack0);
            alive = true;
        }
        else {
            _actionIdx -= 1;
            playBackwards();
        }
    }
    public virtual void playBack0() {
        playBack(false);
    }

    /// <summary>
    /// Below index 0 the whole list has been reversed and playback ends.
    /// </summary>
    protected virtual void playBackwards() {
        if (_actionIdx < 0) {
            onPlaybackComplete();
            return;
        }
        _curAction = actionSequence._actionList[_actionIdx];
        _actionIdx -= 1;
        playCurActionBack();
    }

    /// <summary>
    /// The position before each action is recorded so playback can move back to it. With no loop
    /// marker, reaching the end registers the soldier for playback and leaves it idling.
    /// </summary>
    protected virtual void playSequence() {
        if (_actionIdx >= actionSequence._actionList.Count) {
            // Any loop, the one at action index 0 too, repeats; only -1 ends the sequence.
            if(_lastLoopIdx >= 0) {
                _actionIdx = _lastLoopIdx;
            }
            else {
                if (PlayBackRecordModule.instance.addPlayback(this, true)) {
                    GameManager.instance.increasePlayBackSoldier();
                }
                playAni(RoleActions.idle, -1);
                return;
            }
        }
        _curAction = actionSequence._actionList[_actionIdx];
        _curAction.initPosition = go.localPosition;
        _actionIdx += 1;
        playCurAction();
    }

    /// <summary>
    /// A soldier waiting for a specific caller stays hidden and is not born when triggered by
    /// anything else, including the default null. _shown is set at once, even while the show delay
    /// runs.
    /// </summary>
    public virtual void trigger(Transform calledBy = null) {
        init();
        if(calledBy != actionSequence.calledBy) {
            hideAni();
            return;
        }

        born();
        _shown = true;
    }

    public virtual bool isAllowedHurt() {
        if (!_shown || !col.enabled || !alive || !go.gameObject.activeSelf) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Hitting a hostage reports a Hostage attack to the game manager and still applies the damage.
    /// A soldier that survives plays its hit animation with its tween paused, and onHurtComplete
    /// resumes it.
    /// </summary>
    public virtual bool hurt(int power, Transform tf) {
        if (!_shown || !col.enabled || !alive) {
            return false;
        }
        if (roleData.isHostage) {
            GameManager.instance.onAttack(DeadReason.Hostage);
        }
        
        hp -= power;

        if (head != null)
            head.refreshHP(hp);

        if(hp <= 0) {
            onDie();
            return true;
        }
        playAni(RoleActions.hit, 1, false, (GameObject go) => {
            onHurtComplete();
        });
        if(_curTween != null && _curTween.IsPlaying()) { 
            _curTween.Pause();
        }
        return true;
    }

    /// <summary>
    /// Runs when the death animation ends and restores normal time if onDie slowed it.
    /// </summary>
    protected void noticeDieComplete() {
        if(isBoss) {
            GameManager.instance.onBossDie();
        }
        if(isScaleWhenDie) {
            Time.timeScale = 1;
        }
        GameManager.instance.onSoldierDieComplete(go);
    }

    protected virtual void playDeadAudio() {        
        if(isBoss || roleData.isHostage)
            GameManager.instance.audioController.play(roleData.hitAudio);
        else GameManager.instance.audioController.play(GameManager.instance.setting.getManCryAudio());

    }

    /// <summary>
    /// The tween stops first, then the death animation starts with noticeDieComplete as its
    /// callback. The head is removed, touch is disabled and the soldier is registered for playback.
    /// BULLET and SLOW supplies go to the game manager at the head position. With isScaleWhenDie,
    /// time runs at a tenth of normal speed until noticeDieComplete.
    /// </summary>
    protected virtual void onDie() {
        if (_curTween != null) {
            _curTween.Pause();
        }
        
        deadAni(noticeDieComplete);

		playDeadAudio();
        GameManager.instance.onSoldierDie(this);
        if (head != null) {
            head.hide();
            head = null;
        }
        setTouchable(false);
        alive = false;
        if (PlayBackRecordModule.instance.addPlayback(this, true)) {
            GameManager.instance.increasePlayBackSoldier();
        }
        switch(supply) {
            case SupplyType.NULL:
                break;
            case SupplyType.BULLET:
            case SupplyType.SLOW:
                GameManager.instance.onSupply(supply, getHeadPos());
                break;

        }
        if(isScaleWhenDie) {
            Time.timeScale = 0.1f;
        }
    }

    public virtual Vector3 getHeadPos() {
        return go.position + aniData.headOffset;
    }

    /// <summary>
    /// Soldiers still alive freeze in idle and are registered for playback; dead ones only pause
    /// their tween.
    /// </summary>
    public virtual void onPlayerDie() {
        if (_curTween != null) {
            _curTween.Pause();
        }
        if (alive) {
            playAni(RoleActions.idle, -1);
            if (PlayBackRecordModule.instance.addPlayback(this, true)) {
                GameManager.instance.increasePlayBackSoldier();
            }
        }
    }

    /// <summary>
    /// Ends playback: the soldier is hidden, marked not alive and reported to the game manager.
    /// </summary>
    protected virtual void onPlaybackComplete() {
        alive = false;
        hideAni();
        if (head != null) {
			head.hide();
            head = null;
        }
        GameManager.instance.soldierPlayBackCompleteReport();
    }

    public virtual void stop() {
        if(_curTween != null) {
            _curTween.Kill();
            _curTween = null;
        }
        stopAni();
    }

    public void hideHead() {
        if(head != null) {
            head.hide();
            head = null;
        }
    }

    /// <summary>
    /// Resumes after a hit animation. If a tween exists, it continues and the looping animation for
    /// the current action type is restored. Without one, as after an attack, the next action
    /// starts.
    /// </summary>
    protected void onHurtComplete() {
        if (hp <= 0) {
            return;
        }
        if(_curTween != null) {
            _curTween.Play();
            switch(_curAction.type) {
                case SoldierAction.operationType.movement:
                    playAni(RoleActions.walk, -1);
                    break;
                case SoldierAction.operationType.pause:
                default:
                    if (_curAction.roleAction == RoleActions.NULL) {
                        playAni(RoleActions.idle, -1);
                    }
                    else playAni(_curAction.roleAction, -1);
                    break;
            }
        }
        else {
            playSequence();
        }
    }

    /// <summary>
    /// Actions that finish at once set directlyNext, so playSequence runs after the switch; timed
    /// actions call it from their tween or animation callback. When an action does not change
    /// order, the current sorting order is stored on it so playback can restore it.
    /// </summary>
    protected virtual void playCurAction() {
        if (_curTween != null) {
            _curTween.Kill();
        }
        bool directlyNext = false;
        if (!_curAction.changeOrder && ani != null) {
            _curAction.orderInLayer = ani.spr.sortingOrder;
        }
        switch (_curAction.type) {
            case SoldierAction.operationType.movement:

                // A zero or negative duration places the soldier at endVal immediately.
                if (_curAction.duration <= 0) {
                    _curTween = null;
                    go.localPosition = _curAction.endVal;
                    resetHeadPos();
                    if (_curAction.changeOrder && ani != null) {
                        setOrder(_curAction.orderInLayer);
                    }
                    directlyNext = true;
                }
                else {
                    // Facing follows the direction of travel: leftward uses the plain scale, any
                    // other direction uses Config.TOWARDS_RIGHT_SCALE.
                    if (revertWhenMoving) {
                        if (_curAction.endVal.x < go.localPosition.x) {
                            go.localScale = Vector3.one * _scale;//旋转代价太大
                        }
                        else {
                            go.localScale = Config.TOWARDS_RIGHT_SCALE * _scale;
                        }
                    }
                    if (_curAction.roleAction == RoleActions.NULL) {
                        playAni(RoleActions.walk, -1);
                    }
                    else playAni(_curAction.roleAction, -1);
                    _curTween = go.DOLocalMove(_curAction.endVal, _curAction.duration).OnComplete(() => {
                        if (_curAction.changeOrder && ani != null) {
                            setOrder(_curAction.orderInLayer);
                        }
                        playSequence();
                    });
                    // The head follows the soldier on every tween update.
                    _curTween.onUpdate = resetHeadPos;
                    _curTweenTime = Time.timeSinceLevelLoad;
                }
                break;
            case SoldierAction.operationType.attack:
                attackActionHandler();
                break;
            case SoldierAction.operationType.pause:
                if (_curAction.roleAction == RoleActions.NULL) {
                    playAni(RoleActions.idle, -1);
                }
                else playAni(_curAction.roleAction, -1);
                _curAction.endVal = go.localPosition;
                // A pause is a tween to the current position that serves only as a timer; endVal
                // records where the soldier stood.
                _curTween = go.DOLocalMove(go.localPosition, _curAction.duration).OnComplete(playSequence);
                _curTweenTime = Time.timeSinceLevelLoad;
                break;
            case SoldierAction.operationType.loop:
                inTheCaseOfLoop();
                directlyNext = true;
                break;
            case SoldierAction.operationType.loopEnd:
                inTheCaseOfLoopEnd();
                directlyNext = true;
                break;
            case SoldierAction.operationType.guide:
                directlyNext = true;
                // Touch is enabled here for guide soldiers, which finalShow left untouchable.
                go.GetComponent<Guide>().show(this);
                setTouchable(true);
                break;

        }

        if (_curTween != null) {
            // SetUpdate(false) keeps the tween on scaled time, so the slow motion set in onDie
            // also slows it.
            _curTween.SetUpdate(false);
        }
        if (directlyNext) {
            playSequence();
        }
    }

    /// <summary>
    /// A customAttack action first copies its own attack settings into roleData. The sequence
    /// continues when the attack animation ends, and onAttackEvent fires from the animation's
    /// attack callback. _curTween is cleared because an attack has no tween.
    /// </summary>
    protected virtual void attackActionHandler() {
        if (_curAction.customAttack) {
            roleData.copy(_curAction);
        }
        if (_curAction.roleAction == RoleActions.NULL) {
            playAni(RoleActions.attack, 1, false, (GameObject obj) => {
                playSequence();
            }, onAttackEvent);
        }
        else playAni(_curAction.roleAction, 1, false, (GameObject obj) => {
            playSequence();
        }, onAttackEvent);
        
        _curTween = null;
    }
    /// <summary>
    /// Mirrors playCurAction: each action is undone toward initPosition and ends in playBackwards.
    /// The sort order stored on the way forward is restored first.
    /// </summary>
    protected virtual void playCurActionBack() {
        if (_curTween != null) {
            _curTween.Kill();
        }
        if (ani != null) {
            setOrder(_curAction.orderInLayer);
        }
        bool directlyNext = false;
        switch (_curAction.type) {
            case SoldierAction.operationType.movement:
                if (_curAction.duration <= 0) {
                    _curTween = null;
                    go.localPosition = _curAction.initPosition;
                    playBackwards();
                    resetHeadPos();
                }
                else {
                    if (revertWhenMoving) {
                        // Facing is judged against initPosition, which is the destination when
                        // reversing.
                        if (_curAction.initPosition.x > go.localPosition.x) {
                            go.localScale = Vector3.one * _scale;//旋转代价太大
                        }
                        else {
                            go.localScale = Config.TOWARDS_RIGHT_SCALE * _scale;
                        }
                    }
                    if (_curAction.roleAction == RoleActions.NULL) {
                        playAni(RoleActions.walk, -1);
                    }
                    else playAni(_curAction.roleAction, -1);
                    _curTween = go.DOLocalMove(_curAction.initPosition, _curAction.duration).OnComplete(playBackwards);
                    _curTween.onUpdate = resetHeadPos;
                }
                break;
            case SoldierAction.operationType.attack:
                // The attack handler decides whether playback moves on straight away.
                onPlayAttackBack(out directlyNext);
                break;
            case SoldierAction.operationType.pause:
                if (_curAction.roleAction == RoleActions.NULL) {
                    playAni(RoleActions.idle, -1);
                }
                else playAni(_curAction.roleAction, -1);
                _curTween = go.DOLocalMove(go.localPosition, _curAction.duration).OnComplete(playBackwards);
                break;
            case SoldierAction.operationType.loop:
                directlyNext = true;
                inTheCaseOfLoopOnBack();
                break;
            // loopEnd markers are passed over; the loop marker alone decides on repeats.
            case SoldierAction.operationType.loopEnd:
                directlyNext = true;
                break;

        }

        if (_curTween != null) {
            _curTween.SetUpdate(false);
        }

        if (directlyNext) {
            playBackwards();
        }
    }

    /// <summary>
    /// Plays the attack animation backwards and continues playback when it ends. A throwStuff
    /// attack also spawns a projectile and calls its back method with the soldier's and the
    /// camera's positions.
    /// </summary>
    protected virtual void onPlayAttackBack(out bool isContinue) {
        isContinue = false;
        if (_curAction.roleAction == RoleActions.NULL) {
            playAni(RoleActions.attack, 1, true, (GameObject obj) => {
                playBackwards();
            });
        }
        else playAni(_curAction.roleAction, 1, true, (GameObject obj) => {
            playBackwards();
        });
        _curTween = null;
        if (roleData.curType == AttackType.throwStuff) {
            Transform newStuff = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.throwStuff);
            ThrowStuff stuffScript = newStuff.GetComponent<ThrowStuff>();
            newStuff.rotation = go.rotation;
            stuffScript.init(roleData.stuff);
            stuffScript.back(go.position, Camera.main.transform.position);
        }
    }

    /// <summary>
    /// A thrown projectile starts at the sprite's bounds centre, or, with no animation, at the
    /// collider centre offset by the soldier's position. Calling members are triggered with this
    /// soldier as caller, so their calledBy check passes.
    /// </summary>
    protected virtual void onAttackEvent() {
        switch (roleData.curType) {
            case AttackType.normal:
                GameManager.instance.onAttack(DeadReason.Attack);
                break;
            case AttackType.throwStuff:
                Transform newStuff = GameManager.instance.gamePool.Spawn(GameManager.instance.prefabSetting.throwStuff);
                ThrowStuff stuffScript = newStuff.GetComponent<ThrowStuff>();
                newStuff.rotation = go.rotation;
                stuffScript.init(roleData.stuff);
                if(ani != null) {
                    stuffScript.start(ani.spr.bounds.center, Camera.main.transform.position);
                }
                else stuffScript.start(col.center + go.position, Camera.main.transform.position);
                break;
            case AttackType.calling:
                roleData.callingList.gameObject.SetActive(true);
                Soldier[] callingMemberList = roleData.callingList.GetComponentsInChildren<Soldier>();
                for (int i = 0; i < callingMemberList.Length; i++) {
                    callingMemberList[i].trigger(go);
                }
                break;
        }
        playAttackSound();
    }

    /// <summary>
    /// Only the first clip of attackAudio is played.
    /// </summary>
    protected virtual void playAttackSound() {
        if (roleData.attackAudio != null && roleData.attackAudio.Length > 0) {
            GameManager.instance.audioController.play(roleData.attackAudio[0]);
        }
    }

    /// <summary>
    /// _actionIdx has already moved past the marker, so the marker's own index is one less.
    /// </summary>
    protected virtual void inTheCaseOfLoop() {
        _lastLoopIdx = _actionIdx - 1;
    }

    /// <summary>
    /// Needs a loop marker earlier in the list, since _lastLoopIdx is used as an index. The loopEnd
    /// index is stored on the marker for playback. While hp stays above the marker's breakHP, the
    /// loop repeats and loopCount rises. Example: with breakHP 50, the loop repeats at hp 80 and
    /// falls through once damage brings hp to 50.
    /// </summary>
    protected virtual void inTheCaseOfLoopEnd() {
        actionSequence._actionList[_lastLoopIdx].loopEndIdx = _actionIdx-1;
        if(hp > actionSequence._actionList[_lastLoopIdx].breakHP) {
            actionSequence._actionList[_lastLoopIdx].loopCount += 1;
            _actionIdx = _lastLoopIdx;
        }
    }

    /// <summary>
    /// In reverse, while loopCount is positive, playback jumps to loopEndIdx to undo another pass
    /// of the loop body. Example: three repeats on the way forward leave loopCount at 3, so the
    /// body is reversed three more times before moving on.
    /// </summary>
    protected virtual void inTheCaseOfLoopOnBack() {
        if (_curAction.loopCount > 0) {
            _curAction.loopCount -= 1;
            _actionIdx = _curAction.loopEndIdx;
        }
    }

    /// <summary>
    /// Keeps the reflection's order in step with the sprite.
    /// </summary>
    protected virtual void setOrder(int order) {
        ani.spr.sortingOrder = order;
        if(ani.reflection != null)
        {
            ani.reflection.sortingOrder = order;
        }
    }




    /// <summary>
    /// Does nothing without a head, as after onDie or before finalShow.
    /// </summary>
    public virtual void resetHeadPos() {
        if (head == null) {
            return;
        }
        head.updatePos(go.position + aniData.headOffset);//头顶略高
    }


    /// <summary>
    /// All animation calls go through these virtual wrappers, which subclasses can override.
    /// </summary>
    protected virtual void playAni(RoleActions a, int loop, bool backwards = false, UnityAction<GameObject> onComplete = null, UnityAction onAttack = null) {
        ani.play(a, loop, backwards, onComplete, onAttack);
    }

    /// <summary>
    /// Black swaps in the game's blackScale material, runs ColorUtil.doFade, and on completion
    /// restores the material cached in Awake; initAni kills this tween if a new life begins first.
    /// </summary>
    protected virtual void showAni() {
        switch(actionSequence.showType) {
            case SoldierActionSequence.ShowType.Normal:
                ani.show(-1f);
                break;
            case SoldierActionSequence.ShowType.Alpha:
                ani.show(0.5f);
                break;
            case SoldierActionSequence.ShowType.Black:
                ani.show(-1f);
                ani.spr.material = GameManager.instance.prefabSetting.blackScale;
                _materialTween = ColorUtil.doFade(ani.spr, 1, 0.5f).OnComplete(()=> {
                    ani.spr.material = _originMat;
                    _materialTween = null;
                });
                break;
        }
    }

    protected virtual void hideAni() {
        ani.hide();
    }

    protected virtual void setTouchable(bool val) {
        col.enabled = val;
    }

    protected virtual void recover(UnityAction callback) {
        ani.recover(callback);
    }

    protected virtual void stopAni() {
        ani.stop();
    }

    protected virtual void deadAni(callback0 complete) {
        ani.dead(complete);
    }
}
