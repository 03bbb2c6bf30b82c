/*
 * A Soldier variant that hands animation to a SoldierStateMachine. Head position is the transform
 * position plus a fixed offset, and death plays the die state once before reporting completion.
 */
using common;
using UnityEngine;
using UnityEngine.Events;

public class SoldierWithStateMachine  : Soldier
{
	public Vector3 headOffset;
	public SoldierStateMachine aniStatus;
	protected override void initAni()
	{
		if (aniStatus == null)
		{
			aniStatus = go.GetComponent<SoldierStateMachine>();
		}
	}
	RoleActions last;
	public override Vector3 getHeadPos()
	{
		return go.position + headOffset;
	}
	public override void resetHeadPos()
	{
		if (head == null)
		{
			return;
		}
		head.updatePos(go.position + headOffset);
	}
	protected override void playAni(RoleActions a, int loop, bool backwards = false, UnityAction<GameObject> onComplete = null, UnityAction onAttack = null)
	{
		// The backwards flag is always passed as false to the state machine.
		aniStatus.play(a, loop, false, onComplete, onAttack);
		last = a;
	}
	protected override void setOrder(int order)
	{
	}
	protected override void showAni()
	{
		aniStatus.show();
	}
	protected override void hideAni()
	{
		aniStatus.hide();
	}
	protected override void recover(UnityAction callback)
	{
		alive = true;
		playBack0();
	}
	protected override void stopAni()
	{
	}
	protected override void deadAni(callback0 deadComplete)
	{
		// deadComplete runs from the die action's completion handler, which fires when
		// SoldierStateMachine.onActionComplete is called for die.
		playAni(RoleActions.die, 1, false, (GameObject obj)=>{
			deadComplete();
		});
	}
}
