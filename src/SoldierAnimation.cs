/*
 * Plays frame ranges from a single sprite list through SpriteAnimation. init builds a map from
 * each action to a Vector3 holding the start frame (x), end frame (y) and frame rate (z); play
 * then looks up that map. dead, recover, show and hide fade the sprite with one tracked tween,
 * killing any earlier tween before starting a new one. When a reflection renderer exists, play
 * registers the component with TimerManager so onUpdate copies the current sprite onto the
 * reflection every tick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using common;
using DG.Tweening;

/// <summary>
/// 士兵动画
/// </summary>
public class SoldierAnimation : MonoBehaviour,ITimerEvent
{
	#region 公有属性
	public SoldierSpriteData aniData
	{
		get
		{
			return _aniData;
		}
	}
	public SpriteRenderer spr
	{
		get
		{
			return _spr;
		}
	}
	public RoleActions curAction
	{
		get
		{
			return _curAction;
		}
	}
	public Vector3 curRange
	{
		get
		{
			return _curRange;
		}
	}
	#endregion

	#region 公有字段
	public Transform go;
	public RoleActions curPosture;
	/// <summary>
	/// 这个Tr不用赋值，后续会根据reflection获取actual Tr
	/// </summary>
	Transform reflectionGo;
	public SpriteRenderer reflection;
	#endregion

	#region 私有字段
	SoldierSpriteData _aniData;
	SpriteAnimation _ani;
	SpriteRenderer _spr;
	RoleActions _curAction;
	Tweener _curTween;
	int _attackCount;
	Vector3 _curRange;
	Dictionary<RoleActions,Vector3> _actionRange;
	#endregion

	#region 公有方法
	public void init(SoldierSpriteData data)
	{
		go = transform;
		// The reflection transform is only taken from the reflection renderer here; play later
		// tests it to decide whether to register for ticks.
		if (reflection)
			reflectionGo = reflection.transform;
		if (_spr == null)
			_spr = gameObject.GetComponent<SpriteRenderer>();
		if (_spr == null)
			_spr = gameObject.AddComponent<SpriteRenderer>();
		if (_ani == null)
		{
			_ani = gameObject.GetComponent<SpriteAnimation>();
		}
		if (_ani == null)
		{
			_ani = gameObject.AddComponent<SpriteAnimation>();
		}
		this._aniData = data;
		_actionRange = new Dictionary<RoleActions, Vector3>();
		_actionRange.Add(RoleActions.attack,_aniData.attack);
		_actionRange.Add(RoleActions.die,_aniData.die);
		_actionRange.Add(RoleActions.hit,_aniData.hit);
		_actionRange.Add(RoleActions.idle,_aniData.idle);
		_actionRange.Add(RoleActions.jumpBegin,_aniData.jumpBegin);
		_actionRange.Add(RoleActions.jump,_aniData.jump);
		_actionRange.Add(RoleActions.laugh,_aniData.laugh);
		_actionRange.Add(RoleActions.talk,_aniData.talk);
		_actionRange.Add(RoleActions.walk,_aniData.walk);
		_actionRange.Add(RoleActions.attack2,_aniData.attack2);
		_actionRange.Add(RoleActions.call, _aniData.call);
		_ani.init(data.spriteList);
		ColorUtil.toAlpha(_spr, 1);
		play(RoleActions.idle, -1);
	}

	public void play(RoleActions a, int loop, bool backwards = false, UnityAction<GameObject> onComplete = null, UnityAction onAttack = null)
	{
		_curRange = _aniData.idle;
		_curAction = a;
		curPosture = a;
		if (!_actionRange.ContainsKey(a))
		{
			print(this.go.name + a.ToString());
		}
		Vector3 range = _actionRange[a];
		_curRange.x = range.x;
		_curRange.y = range.y;
		_curRange.z = range.z;

		// The z component of the range is used as the frame rate and truncated to an int.
		_ani.frameRate = (int)_curRange.z;
		if (onAttack != null)
		{
			// When attackFrameIdx is unset (-1) or past the clip length it falls back to the clip's
			// last frame; otherwise it is relative to the clip start, e.g. range x=10 and idx 3 fires
			// on frame 13.
			if (_aniData.attackFrameIdx < 0 || _aniData.attackFrameIdx > _curRange.y - _curRange.x)
			{
				// 这种情况下传入的idx为有效帧，而不是动画位置的实际帧索引
				_ani.play (_curRange, loop, backwards, onComplete, (int) _curRange.y, onAttack);
			} 
			else
			{
				// A valid index is relative to the clip start, so it is offset by range.x to get
				// the absolute frame index.
				_ani.play (_curRange, loop, backwards, onComplete, _aniData.attackFrameIdx + (int) _curRange.x, onAttack);
			}
		}
		else
		{
			// 传递不带攻击行为的回调
			_ani.play (_curRange, loop, backwards, onComplete, -1, null);
		}

		// 只有单张图片合成的动画可以添加倒影，其他方式创建的士兵忽略这个操作
		if (reflectionGo != null)
		{
			TimerManager.instance.addEventListeners (this);
		}
	}

	public void stop()
	{
		_ani.stop(false);
		if (_curTween != null)
		{
			_curTween.Kill();
		}
	}

	public void dead(callback0 complete)
	{
		if (reflection != null)
		{
			reflection.gameObject.SetActive(false);
		}
		play(RoleActions.die, 1,false,(GameObject obj)=>{
			if (_curTween != null)
			{
				_curTween.Kill();
			}
			// The fade starts only after the single die loop completes, so the body disappears
			// after the death pose.
			_curTween = ColorUtil.doFade (_spr, 0, 0.5f).SetUpdate (false).OnComplete (()=>{
				complete();
			});
		});
	}

	public void recover(UnityAction callBack)
	{
		if (_curTween != null)
		{
			_curTween.Kill();
		}
		if (_spr == null)
		{
			return;
		}
		_curTween = ColorUtil.doFade(_spr, 1, 0.5f).OnComplete(()=>{
			// The sprite fades back in, and the die clip is then played backwards once, so the
			// soldier rises before the callback fires.
			play (RoleActions.die, 1,true,(GameObject go)=>{
				callBack();
			});
		}).SetUpdate(false);
		if (reflection != null)
		{
			reflection.gameObject.SetActive(true);
		}
	}

	public void hide()
	{
		if (_curTween != null)
		{
			_curTween.Kill();
		}
		ColorUtil.toAlpha(_spr, 0);
		if (reflection != null)
		{
			reflection.gameObject.SetActive(false);
		}
	}

	public void show(float duration = -1)
	{
		if (_curTween != null)
		{
			_curTween.Kill();
		}
		if (duration > 0)
		{
			// A positive duration fades the sprite in; zero or the default -1 sets full alpha at
			// once.
			_curTween = ColorUtil.doFade(_spr, 1, duration);
		} 
		else
		{
			ColorUtil.toAlpha(_spr, 1);
		}
		if (reflection != null)
		{
			reflection.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 每帧刷新倒影
	/// </summary>
	public void onUpdate()
	{
		reflection.sprite = _spr.sprite;
	}

	/// <summary>
	/// Remove itself from the timer.
	/// </summary>
	public void OnDestroy ()
	{
		TimerManager.instance.removeEventListeners (this);
	}
	#endregion
}
