using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The level's script: steps played in order. Each step moves (typeId 0) or rotates (typeId 1) the
/// main camera to endVal over duration with the DOTween ease numbered easeId (any other typeId
/// leaves the camera), then brings in the soldiers under its soldierList. The level goes on to the
/// next step when the step's soldiers are done.
/// </summary>
public class ActionSequence : MonoBehaviour
{
    public List<ActionData> _actionList = new List<ActionData>();
    /// <summary>
    /// Stats for the soldiers made from each data prefab (solderPrefab is the soldier's datas).
    /// </summary>
    public RandomPointSoldierData[] roleData = new RandomPointSoldierData[0];
    public SupplyFloatGroup supplyFloatGroup;

    protected int _actionIdx;
    /// <summary>
    /// How many soldiers this scene has brought in so far.
    /// </summary>
    protected int _sceneRoleCount;

    public int actionIdx
    {
        get { return _actionIdx; }
    }

    void Awake()
    {
        GameManager.instance.actionSequence = this;
    }

    /// <summary>
    /// The level's scene has loaded: the level starts.
    /// </summary>
    void Start()
    {
        GameManager.instance.startLevel();
    }

    /// <summary>
    /// Plays the current step; the camera's place before it is kept in initPos and initRotation.
    /// </summary>
    public void playStep()
    {
        ActionData action = _actionList[_actionIdx];
        Transform cam = Camera.main.transform;
        action.initPos = cam.position;
        action.initRotation = cam.eulerAngles;
        Tweener tween;
        switch (action.typeId)
        {
            case 0:
                tween = cam.DOMove(action.endVal, action.duration);
                break;
            case 1:
                tween = cam.DORotate(action.endVal, action.duration);
                break;
            default:
                setSoldierList(action.soldierList);
                return;
        }
        tween.SetEase((Ease)action.easeId).OnComplete(() => setSoldierList(action.soldierList));
    }

    /// <summary>
    /// Goes on to the next step; false when the steps are done.
    /// </summary>
    public bool nextStep()
    {
        _actionIdx++;
        if (checkActionIdx())
        {
            return false;
        }
        // Only a looping sequence comes back to the first step: a new round of the random scene.
        if (_actionIdx == 0)
        {
            GameManager.instance.randomSceneCount++;
        }
        playStep();
        return true;
    }

    /// <summary>
    /// Puts the camera back where the step began and plays the step again.
    /// </summary>
    public void restartStep()
    {
        ActionData action = _actionList[_actionIdx];
        Transform cam = Camera.main.transform;
        cam.position = action.initPos;
        cam.eulerAngles = action.initRotation;
        playStep();
    }

    /// <summary>
    /// Triggers the step's soldiers; a soldier whose datas a roleData entry covers takes its hp
    /// from it.
    /// </summary>
    protected virtual void setSoldierList(Transform item)
    {
        if (item != null)
        {
            item.gameObject.SetActive(true);
            Soldier[] soldiers = item.GetComponentsInChildren<Soldier>();
            for (int i = 0; i < soldiers.Length; i++)
            {
                for (int j = 0; j < roleData.Length; j++)
                {
                    if (roleData[j].solderPrefab == soldiers[i].datas)
                    {
                        soldiers[i].setHP(roleData[j].hp);
                    }
                }
                soldiers[i].trigger();
                _sceneRoleCount++;
            }
        }
        GameManager.instance.updateCurSoldierList();
        // A step with no soldier to beat goes straight on.
        GameManager.instance.actionContinue();
    }

    /// <summary>
    /// True when the steps are done.
    /// </summary>
    protected virtual bool checkActionIdx()
    {
        return _actionIdx >= _actionList.Count;
    }
}
