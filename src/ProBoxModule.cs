/*
 * Queued toast messages: show appends text, and while one toast is playing, later ones wait in
 * txtList. Each toast fades in from alpha 0 while sliding from (0,-60) to centre over 0.3 s, holds
 * 1 s, fades out over 0.3 s, then onShowComplete starts the next or hides the object. Each message
 * lasts 1.6 s in total.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ProBoxModule : MonoBehaviour {

	public Text proText;
	public CanvasGroup cg;
	public RectTransform rect;
    private static ProBoxModule _instance;
    private Queue<string> txtList = new Queue<string>();
    private Vector2 startPos = new Vector2(0,-60);
    private Sequence _curSqs;
    public static ProBoxModule instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake ()
    {
        _instance = this;
        this.gameObject.SetActive (false);
    }
    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void show(string txt)
    {
        // A running sequence means a toast is on screen. Its OnComplete will take this text from
        // the queue later.
        if(_curSqs != null)
        {
			this.txtList.Enqueue(txt);
            return;
        }
        this.gameObject.SetActive(true);
       this.txtList.Enqueue(txt);
        startShow();
    }
    private void startShow()
    {
		string txt = this.txtList.Dequeue();
		this.proText.text = txt;

        this.rect.anchoredPosition = startPos;
        cg.alpha = 0;
        _curSqs = DOTween.Sequence();
        _curSqs.Append (
            ColorUtil.doFade(cg,1.0f,0.3f)
        );
        _curSqs.Insert (0,
			DOTween.To (()=>rect.anchoredPosition,x =>rect.anchoredPosition=x,Vector2.zero,0.3f)
        );
        _curSqs.Append (
            ColorUtil.doFade(cg,0,0.3f).SetDelay(1.0f)
        );
        _curSqs.OnComplete(onShowComplete);
    }
    private void onShowComplete()
    {
        if (txtList.Count > 0)
        {
            startShow();
        }
        else
        {
            this._curSqs = null;
            this.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Kills the running toast and drops every queued one. The next show then starts at once,
    /// because _curSqs is null.
    /// </summary>
    public void clear()
    {
        if(_curSqs != null)
        {
            this._curSqs.Kill();
            this._curSqs = null;
        }
        this.txtList.Clear();
    }
}
