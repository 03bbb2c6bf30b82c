/*
 * Holds a lazily created shared ActionSequenceDataManager, reached only through instance, and
 * ActionData, a serializable record of one tween step: trigger parameter, type and ease ids, end
 * value, duration, a soldier transform and initial position and rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSequenceDataManager {
    private Dictionary<string, ActionData> actionDic;
    private static ActionSequenceDataManager _instance;
    public ActionSequenceDataManager() {
        // Once instance has built the object, any direct construction throws.
        if(_instance != null) {
            throw new System.Exception ("actionsequencedatamanger is a singleton");
        }
    }
    public static ActionSequenceDataManager instance {
        get {
            if(_instance == null) {
                _instance = new ActionSequenceDataManager();
            }
            return _instance;
        }
    }
}

[System.Serializable]
public class ActionData {
    public int lastTriggerParam;
    public int typeId;
    public Vector3 endVal;
    public float duration;
    public int easeId;
    public Transform soldierList;
    public Vector3 initPos, initRotation;
}
