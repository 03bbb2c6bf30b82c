/*
 * Runs a timed "analyse" cut-in for one soldier. analyse moves the camera toward the target, then
 * a chain of tween callbacks plays: a laser scan, a flash, callout lines, a weak-point fade, and
 * typed-out text. After that the camera returns and the view closes. The target bounds and
 * description key are chosen once in countCameraPos. calculate then reuses those bounds to keep
 * the box and four masks aligned while the camera moves. The tweens use SetUpdate(true), so they
 * run on unscaled time and the sequence still plays if the game's time scale is slowed or paused.
 */
using System.Collections;
using common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Text.RegularExpressions;

public class AnalyseView : MonoBehaviour
{
	public Texture maskTexture;
	public RectTransform anylayseBox;
	public RectTransform lazer;
	public RectTransform[] masks;
	public RectTransform line1;
	public RectTransform line2;
	public Image shiny;
	public Image weakPoint;
	public Text content;
	public CanvasGroup group;
	public AudioClip lazerAudio;
	Vector2 line1Size = new Vector2(66, 11);
	Vector2 line2Size = new Vector2(260, 11);
	Vector3 actualPos;
	Rect _curRect0;
	Rect _curRect1;
	Rect _curRect2;
	Rect _curRect3;
	Soldier _curSoldier;
	AnalyseData _analyseData;
	string _analyseStr;
	Transform _sTransform;
	Transform _player;
	Bounds _bounds;
	public void analyse(Soldier s)
	{
		_player = Camera.main.transform;
		this._curSoldier = s;
		this._sTransform = s.transform;
		this._analyseData = _sTransform.GetComponent<AnalyseData>();
		lazer.gameObject.SetActive(false);
		anylayseBox.gameObject.SetActive(false);
		line1.sizeDelta = Vector2.zero;
		line2.sizeDelta = Vector2.zero;
		content.text = string.Empty;
		ColorUtil.toAlpha(weakPoint, 0);
		// The camera's starting position is saved so showWord and hide can put it back after the
		// zoom.
		actualPos = Camera.main.transform.position;
		// 镜头移动，放大上去以便瞄准
		Vector3 pos = countCameraPos();
		// This 1-second move is the first link of the callback chain that runs firstMoveComplete,
		// shinyAfterScan, secMoveComplete and then showWord.
		_player.DOMove (pos, 1).SetUpdate(true).OnComplete (() => {
			firstMoveComplete();
		});
		// Stretches this view to the full UI size so the mask rectangles built in calculate cover
		// the whole screen.
		transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (
			UIModule.instance.actualWidth, UIModule.instance.actualHeight);
	}

	/// <summary>
	/// 计算镜头位置应该偏移的位置
	/// </summary>
	/// <returns>The camera position.</returns>
	private Vector3 countCameraPos()
	{
		BoxCollider soldierCollider = _sTransform.GetComponent<BoxCollider> ();
		// Without AnalyseData, the bounds come from the sprite and are widened to 1.2 times the
		// collider size. With it, the size and offset come from that component, and the center is
		// placed relative to the soldier's position.
		if (_analyseData == null) {
			_bounds = _curSoldier.GetComponent<SpriteRenderer>().bounds;
			_bounds.extents = new Vector3 (soldierCollider.size.x * 0.5f * 1.2f,
				soldierCollider.size.y * 0.5f * 1.2f); 
			_analyseStr = _curSoldier.roleData.analyseTxt;
		} else {
			_bounds = new Bounds ();
			_bounds.extents = new Vector3(_analyseData.size.x*0.5f,_analyseData.size.y*0.5f);
			// The center is raised by one half height, so the analysis box sits from the
			// base upward.
			_bounds.center = new Vector3(_sTransform.position.x + _analyseData.centerOffset.x ,
				_sTransform.position.y +_bounds.extents.y + _analyseData.centerOffset.y,
				_sTransform.position.z + _analyseData.centerOffset.z);
			_analyseStr = _analyseData.analyseTxt;
		}

		// 左下角点
		Vector3 minPoint = _bounds.center;
		minPoint.y = -_bounds.extents.y;
		minPoint.x = -_bounds.extents.x;
		minPoint.z = 0;
		// The corners are built from the extents alone, so TransformPoint treats them as offsets
		// in the soldier's local space before they are projected to screen pixels.
		minPoint = Camera.main.WorldToScreenPoint(_sTransform.TransformPoint(minPoint));
		// 右上角点
		Vector3 maxPoint = _bounds.center;
		maxPoint.x = _bounds.extents.x;
		maxPoint.y = _bounds.extents.y;
		maxPoint.z = 0;
		maxPoint = Camera.main.WorldToScreenPoint(_sTransform.TransformPoint(maxPoint));

		// 计算新的镜头位置应该在哪里
		var offpos = maxPoint - minPoint;
		offpos.x = Mathf.Abs(offpos.x);
		offpos.y = Mathf.Abs(offpos.y);
		// The ratio compares the target's on-screen width with 254 UI units. For example, at scale
		// 1 a 127 px wide target gives 0.5. LerpUnclamped from the soldier toward the camera then
		// lands halfway between them. A rate above 1 extrapolates past the current camera
		// position.
		float lerpRate = offpos.x / (UIModule.instance.scale * 254);
		Vector3 finalPos;
		if (lerpRate >= 1)
		{
			finalPos = Vector3.LerpUnclamped(_sTransform.position, _player.position, lerpRate);
		} else
		{
			finalPos = Vector3.LerpUnclamped(_sTransform.position, _player.position, lerpRate);
		}
		return finalPos;
	}

	private void firstMoveComplete()
	{
		group.alpha = 1;
		calculate();
		anylayseBox.gameObject.SetActive(true);
		lazer.gameObject.SetActive(true);
		// The laser starts just below the top of the box and sweeps down to -220 over half a
		// second.
		lazer.anchoredPosition = new Vector2(0,-4);
		DOTween
			.To(() => lazer.anchoredPosition, x => lazer.anchoredPosition = x, new Vector2(0,-220), 0.5f)
			.SetUpdate(true).OnComplete (shinyAfterScan);
		GameManager.instance.audioController.play(lazerAudio);
	}

	private void shinyAfterScan()
	{
		shiny.color = new Color(1, 1, 1, 0.6f);
		// The flash starts at 60% alpha and fades out after a 0.06 s delay, which then triggers
		// secMoveComplete.
		ColorUtil.doFade(shiny, 0, 0.01f).SetUpdate(true).SetDelay(0.06f).OnComplete(secMoveComplete);
	}

    private void secMoveComplete()
    {
        lazer.gameObject.SetActive(false);
		// The camera is tweened to its own current local position, so it does not move, but
		// OnUpdate re-runs calculate every frame for 0.5 s.
		_player.DOLocalMove(_player.localPosition, 0.5f).SetUpdate(true).OnUpdate(() => {
            calculate();
        });
        // line2 only starts growing after line1 reaches full length, so the callout draws as one
        // connected stroke.
        DOTween.To(() => line1.sizeDelta, x => line1.sizeDelta = x, line1Size, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            DOTween.To(() => line2.sizeDelta, x => line2.sizeDelta = x, line2Size, 0.3f).SetUpdate(true);
			ColorUtil.doFade(weakPoint, 1, 0.3f).SetUpdate(true).OnComplete(() => {
                if (_analyseData != null)
                {
					_analyseData.boss.showAnalysePart();
                }
				StartCoroutine(showWord());
			});
          
        });
    }

	IEnumerator showWord()
	{
		// The description is looked up by key in DataManager's doc and then typed one character at
		// a time. Each color-tagged run from TextUtil is printed inside its own color tag.
		string str = DataManager.instance.doc[_analyseStr].ToString();
		StringBuilder sb = new StringBuilder();

		MatchCollection matches = TextUtil.analyseColorText(str);
		var me = matches.GetEnumerator();
		Match m = null;
		string curColor;
		if (me.MoveNext())
		{
			m = (Match)me.Current;
			curColor = m.Groups[1].Value;
		}

		int i = 0;
		while (i < str.Length)
		{
			if (m != null && i == m.Index)
			{
				// 跳过 <color=#b41a1a></color> 因为后面会循环出文字
				i = m.Groups[0].Index + m.Groups[0].Length - 1;
				if (m.Groups.Count < 3)
				{
					if (me.MoveNext())
					{
						m = (Match)me.Current;
						curColor = m.Groups[1].Value;
					} else
					{
						m = null;
					}
				}
				else
				{
					sb.Append("<color=" + m.Groups[1].Value + "></color>");

					var es = m.Groups[2].Value.GetEnumerator();
					while (es.MoveNext())
					{
						// "</color>" is 8 characters long, so inserting at Length - 8 keeps each
						// new character inside the tag. For example, "<color=#f00></color>"
						// becomes "<color=#f00>a</color>".
						sb.Insert(sb.Length - 8, es.Current);
						content.text = sb.ToString();
						// WaitForSeconds counts scaled time, so multiplying by timeScale keeps
						// each character at about 0.05 real seconds at any non-zero scale.
						yield return new WaitForSeconds(0.05f * Time.timeScale);
					}
					if (me.MoveNext())
					{
						m = (Match)me.Current;
						curColor = m.Groups[1].Value;
					} else
					{
						m = null;
					}
				}
			}
			else
			{
				sb.Append(str[i]);
				content.text = sb.ToString();
				yield return new WaitForSeconds(0.05f * Time.timeScale);
			}
			i++;
		}

		yield return new WaitForSeconds(1 * Time.timeScale);
		// 镜头回退
		group.alpha = 0;
		_player.DOMove(actualPos, 0.5f).SetUpdate(true).OnComplete(() => {
			hide();
		});
	}
	private void calculate()
	{
		// The screen-pixel center is divided by the UI scale to get the box's anchored position.
		// The four masks then tile the screen around the box, assuming an origin at the
		// lower-left. Mask 0 is the full-width strip below the box, mask 1 is the column to its
		// left, mask 2 is the area directly above it, and mask 3 is the column to its right.
		Vector3 centerPos = Camera.main.WorldToScreenPoint(_bounds.center);
		anylayseBox.anchoredPosition = new Vector2(centerPos.x / UIModule.instance.scale, centerPos.y / UIModule.instance.scale);
		_curRect0 = new Rect(0, 0, UIModule.instance.actualWidth, anylayseBox.anchoredPosition.y - anylayseBox.sizeDelta.y * 0.5f);
		_curRect1 = new Rect(0, _curRect0.height, anylayseBox.anchoredPosition.x - anylayseBox.sizeDelta.x * 0.5f,
			UIModule.instance.actualHeight - _curRect0.height);
		_curRect2 = new Rect(_curRect1.width, anylayseBox.anchoredPosition.y + anylayseBox.sizeDelta.y * 0.5f, anylayseBox.sizeDelta.x,
			UIModule.instance.actualHeight - _curRect0.height - anylayseBox.sizeDelta.y);
		_curRect3 = new Rect(_curRect2.x + _curRect2.width, _curRect1.y,
			UIModule.instance.actualWidth - _curRect2.width - _curRect1.width,
			_curRect1.height);

		masks[0].anchoredPosition = new Vector2(_curRect0.x, _curRect0.y);
		masks[1].anchoredPosition = new Vector2(_curRect1.x, _curRect1.y);
		masks[2].anchoredPosition = new Vector2(_curRect2.x, _curRect2.y);
		masks[3].anchoredPosition = new Vector2(_curRect3.x, _curRect3.y);

		masks[0].sizeDelta = new Vector2(_curRect0.width, _curRect0.height);
		masks[1].sizeDelta = new Vector2(_curRect1.width, _curRect1.height);
		masks[2].sizeDelta = new Vector2(_curRect2.width, _curRect2.height);
		masks[3].sizeDelta = new Vector2(_curRect3.width, _curRect3.height);
	}
	public void hide()
	{
		group.alpha = 0;
		// The camera is snapped to the saved position, so calling hide early still restores the
		// view.
		_player.position = actualPos;
		GameManager.instance.hideAnalyse();
	}
}
