using UnityEngine;

public class SoldierSpriteData : MonoBehaviour
{
	public Sprite[] spriteList;
	public Vector3 headOffset;
	/// <summary>
	/// Each action is (first frame, last frame, frame rate); unset actions default to frame 0 at 8
	/// fps.
	/// </summary>
	public Vector3 attack = initData;
	public Vector3 die = initData;
	public Vector3 idle = initData;
	public Vector3 walk = initData;
	public Vector3 hit = initData;
	public Vector3 laugh = initData;
	public Vector3 talk = initData;
	public Vector3 jumpBegin = initData;
	public Vector3 jump = initData;
	public Vector3 attack2 = initData;
	public Vector3 call = initData;
	/// <summary>
	/// -1 means the attack fires on the clip's last frame, as SoldierAnimation.play rules.
	/// </summary>
	public int attackFrameIdx = -1;
	static private Vector3 initData = new Vector3(0, 0, 8);
}
