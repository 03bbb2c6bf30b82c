/*
 * Drives a soldier through an Animator instead of sprite frames. play stores a completion handler
 * per action and the latest attack callback, then switches to the Animator state named after the
 * action. onActionComplete and onAttack fire the stored callbacks when other code invokes them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class SoldierStateMachine : MonoBehaviour
{
	public Animator ani;
	private UnityAction _onAttack;
	private UnityAction<GameObject> _onComplete;
	private RoleActions _curAction;
	private Dictionary<RoleActions, UnityAction<GameObject>> actionAndHandler = new Dictionary<RoleActions, UnityAction<GameObject>>();
	
	public void play(RoleActions a, int loop, bool backwards = false, UnityAction<GameObject> onComplete = null, UnityAction onAttack = null)
	{
		_onAttack = onAttack;
		if (actionAndHandler.ContainsKey(a))
		{
			// Only the newest handler per action is kept; replaying an action replaces its
			// handler.
			actionAndHandler[a] = onComplete;
		} else
		{
			actionAndHandler.Add(a, onComplete);
		}
		AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(0);
		// Repeating the current action does not restart the state. It only fires the completion
		// handler if layer 0 has already reached the end (normalizedTime of at least 1).
		if (a == _curAction)
		{
			if (info.normalizedTime >= 1)
				onActionComplete(a);
			return;
		}
		ani.Play(a.ToString());
		_curAction = a;
	}

	IEnumerator setAniStatus(RoleActions a)
	{
		while (ani.IsInTransition(0))
		{
			yield return null;
		}
		ani.SetInteger("status", (int)a);
	}
	public void onActionComplete(RoleActions act)
	{
		if (actionAndHandler.TryGetValue(act, out _onComplete) && _onComplete != null)
		{
			_onComplete(gameObject);
		}
	}
	public void onAttack()
	{
		if (_onAttack != null)
		{
			_onAttack();
		}
	}
	public void hide()
	{
		gameObject.SetActive(false);
	}
	public void show()
	{
		gameObject.SetActive(true);
	}
}
