/*
 * Stores a list of status entries for a soldier, where each entry holds an hp value, a posture
 * action and a duration.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 士兵状态
/// </summary>
public class SoldierStatus : MonoBehaviour
{
	public List<SoldierStatusData> status = new List<SoldierStatusData>();
	public Dictionary<object, bool> _editorListItemStates = new Dictionary<object, bool>();
}
/// <summary>
/// 士兵状态数据
/// </summary>
[System.Serializable ()]
public class SoldierStatusData
{
	public int hp;
	public RoleActions posture;
	public float duration;
}
