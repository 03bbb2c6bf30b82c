/*
 * Queued confirmation dialog with OK/cancel handlers. show queues data while a dialog is up.
 * startShow takes the next item, fades the box in and slides it up into place. The box stays on
 * screen until onClickOk or onClickCancel runs the stored handler and moves to the next queued
 * item or hides the box. A non-null _curSqs marks a dialog as showing.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PopUpBox : MonoBehaviour {

    public Text proText;
    public Text okText;
    public CanvasGroup cg;
    public RectTransform rect;
    private static PopUpBox _instance;
    private Queue<PopUpBoxData> txtList = new Queue<PopUpBoxData>();
    private Vector2 startPos = new Vector2(0,-60);
    private Sequence _curSqs;
    private System.Action okHandler;
    private System.Action cancelHandler;
    public static PopUpBox instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake ()
    {
        // The last PopUpBox to wake becomes the static instance. It starts hidden until show is
        // called.
        _instance = this;
        this.gameObject.SetActive (false);
    }
    void OnDestroy()
    {
        // Clears the static reference only when it still points at this object.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void show(PopUpBoxData data)
    {
        if(_curSqs != null)
        {
            this.txtList.Enqueue(data);
            return;
        }
        this.gameObject.SetActive(true);
        this.txtList.Enqueue(data);
        startShow();
    }
    private void startShow()
    {
        if(_curSqs != null)
        {
            _curSqs.Kill();
        }
        PopUpBoxData data = this.txtList.Dequeue();
        this.proText.text = data.content;
        this.okText.text = data.okTxt;
        this.rect.anchoredPosition = startPos;
        cg.alpha = 0;
        this.okHandler = data.okHandler;
        this.cancelHandler = data.cancelHandler;
        _curSqs = DOTween.Sequence();
        // The fade from 0 to 1 and the slide from (0,-60) to the centre both start at time 0 and
        // take 0.3 s, so they play together.
        _curSqs.Append (
            ColorUtil.doFade(cg,1.0f,0.3f)
        );
        _curSqs.Insert (0,
			DOTween.To (()=>rect.anchoredPosition,x =>rect.anchoredPosition=x,Vector2.zero,0.3f)
        );
    }
    /// <summary>
    /// Called after a button's handler runs: either shows the next queued dialog or clears _curSqs
    /// so that the next show starts immediately.
    /// </summary>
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
    public void onClickOk()
    {
        if(this.okHandler != null)
        {
            this.okHandler();
        }
        onShowComplete();
    }
    public void onClickCancel()
    {
        if (this.cancelHandler != null)
        {
            this.cancelHandler();
        }
        onShowComplete();
    }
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

/// <summary>
/// Content for one dialog. Either handler may be null, and the box checks for null before calling
/// it.
/// </summary>
public class PopUpBoxData
{
    public string content;
    public string okTxt;
    public System.Action okHandler;
    public System.Action cancelHandler;
}
