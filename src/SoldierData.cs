/*
 * Holds per-soldier gameplay settings such as hp, attack type, carried item, analysis text key and
 * audio clips. It also tracks a calling list whose SoldierActionSequence children point back to
 * this soldier.
 */
using UnityEngine;

/// <summary>
/// 士兵数据
/// </summary>
public class SoldierData:MonoBehaviour 
{
	[SerializeField]
    public int hp;
    public bool isHostage;
	public bool isBoss;
    public RoleActions weakPoint;
    public AttackType curType;
    /// <summary>
    /// 携带物，用于获取在击中士兵时掉落的东西
    /// </summary>
    public Transform stuff;
    public string analyseTxt;
    [SerializeField]
    public AudioClip[] attackAudio;
    public AudioClip hitAudio;
    public AudioClip showAudio;
	
	public Transform callingList
	{
		get
		{
			return _callingList;
		}
		set{
			// Switching to a different list first clears calledBy on the old list's sequences,
			// then points each sequence in the new list at this transform.
			if (_callingList!=null&&_callingList!=value) {
				var calls = _callingList.GetComponentsInChildren<SoldierActionSequence>();
				for (int i = 0; i < calls.Length; i++) {
					calls[i].calledBy = null;
				}
			}
			if (value!=null) {
				var calls = value.GetComponentsInChildren<SoldierActionSequence>();
				for (int i = 0; i < calls.Length; i++) {
					calls[i].calledBy = transform;
				}
			}
			_callingList = value;
		}
	}
	
	public void copy(SoldierAction ac)
	{
		curType = ac.curType; 
		stuff = ac.stuff;
		// Both copy methods write _callingList directly, so the calledBy links that the property
		// setter maintains are not updated.
		_callingList = ac.callingList;
	}
	public void copy(SoldierData other, bool isCopyBlood = false)
	{
		// hp is only copied when isCopyBlood is true; otherwise this soldier keeps its own.
		if (isCopyBlood)
		{
			this.hp = other.hp;
		}
		curType = other.curType;
		stuff = other.stuff;
		this.isHostage = other.isHostage;
		this.showAudio = other.showAudio;
		this._callingList = other.callingList;
		this.attackAudio = other.attackAudio;
		this.hitAudio = other.hitAudio;
	}
	[SerializeField]
	Transform _callingList;
}
