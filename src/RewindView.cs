/*
 * Runs the rewind offer panel. show slides the background in from the left, then starts a
 * countdown of one tick per second; if it reaches zero, onClickClose reports failure. The player
 * can continue by paying coins or by watching a video ad. The cost is rewindConsume ×
 * 2^rewindTime. Opening the coin shop or the not-enough-coins pop-up pauses the countdown, and
 * closing them resumes it from the number on screen. _touchable blocks every button handler except
 * onClickCoin until the slide-in ends. _countDownRoutine is null before the countdown first starts
 * and after a fully watched ad, and onClickCoinClose reads it as that flag.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Obberel;
using UnityEngine;
using UnityEngine.UI;

public class RewindView : MonoBehaviour
{
    public Text countDown;
    public Text costTxt;
    public Text title;
    public RectTransform bg;
    public GameObject content;
    public GameObject playBtn;

    public BuyCoinView coinView;
    public ScoreRolling coin;

    public GameObject videoBtn;
    public RectTransform coinBtn;

    private bool _touchable;
    private Coroutine _countDownRoutine;

    private int curTime;
    public WaitForSeconds onSec = new WaitForSeconds(1);

    public void show(int time)
    {
        // Input stays blocked until the slide-in tween completes, which is after its 1 s delay and
        // 0.5 s move.
        _touchable = false;
        title.text = common.DataManager.instance.doc["text18"].ToString();
        gameObject.SetActive(true);
        content.SetActive(true);
        playBtn.SetActive(false);
        countDown.text = GameManager.instance.setting.rewindCountDown.ToString();
        // Cleared so that closing the coin shop during the slide-in does not start a countdown
        // early.
        _countDownRoutine = null;
        bg.anchoredPosition = new Vector2(-1024, 0);
        DOTween.To(() => bg.anchoredPosition, x => bg.anchoredPosition = x, Vector2.zero, 0.5f)
                .SetEase(Ease.InBack).SetDelay(1).OnComplete(() =>
                {
                    _countDownRoutine = StartCoroutine(count(GameManager.instance.setting.rewindCountDown));
                    _touchable = true;
                });
        coin.showScore(GameManager.instance.setting.myCoin, false, 10);
        coinView.onClose = onClickCoinClose;
        GameManager.instance.setting.onCoinChange = onCoinChange;

        // The cost doubles with each rewind already bought: rewindConsume 100 with rewindTime 2
        // gives 100 × 4 = 400.
        costTxt.text = (GameManager.instance.setting.rewindConsume * Mathf.Pow(2, GameManager.instance.rewindTime)).ToString();

        // Once a video has been used, the video button is hidden and the coin button is centred;
        // otherwise the coin button moves 120 units left to sit beside it.
        if (GameManager.instance.useVideo)
        {
            videoBtn.SetActive(false);
            coinBtn.anchoredPosition = new Vector2(0, coinBtn.anchoredPosition.y);
        }
        else
        {
            videoBtn.SetActive(true);
            coinBtn.anchoredPosition = new Vector2(-120, coinBtn.anchoredPosition.y);
        }
    }

    public void onClickClose()
    {
        if (_touchable == false)
        {
            return;
        }

        // Unhooked so that later coin changes no longer update this panel.
        GameManager.instance.setting.onCoinChange = null;

        // Stops the countdown, which would otherwise reach zero and call this method a second
        // time.
        StopAllCoroutines();
        GameManager.instance.onFail();
        gameObject.SetActive(false);
    }

    public void onClickBack()
    {
        if (_touchable == false)
        {
            return;
        }

        StopAllCoroutines();
        GameManager.instance.onClickBack();
        gameObject.SetActive(false);
    }

    public void onClickVideo()
    {
        if (_touchable == false)
        {
            return;
        }

        if (Vungle.isAdvertAvailable())
        {
            MyVungleManager.instance.playAd(
                onAdStart,
                onAdFinish);
            GameManager.instance.audioController.onPlayAd();
        }
        else
        {
            ProBoxModule.instance.show(common.DataManager.instance.doc["text22"].ToString());
        }
    }

    private void onAdFinish(AdFinishedEventArgs args)
    {
        // A full view swaps the offer for the play button and marks the video as used, so the next
        // show hides the video button; nulling the routine keeps onClickCoinClose from restarting
        // the count. A skipped ad resumes the countdown instead.
        if (args.IsCompletedView)
        {
            content.SetActive(false);
            playBtn.SetActive(true);
            GameManager.instance.useVideo = true;
            _countDownRoutine = null;
        }
        else
        {
            startCounting();
        }
        GameManager.instance.audioController.onPlayAdComplete();
    }

    private void stopCounting()
    {
        if (_countDownRoutine != null) StopCoroutine(_countDownRoutine);
    }

    private void startCounting()
    {
        // curTime was already decremented past the number on screen, so adding one resumes from
        // that number. A countdown still running is stopped first, so only one counts.
        stopCounting();
        _countDownRoutine =StartCoroutine(count(curTime + 1));
    }

    private void onAdStart()
    {
        StopCoroutine(_countDownRoutine);
    }

    public void onClickUseCoin()
    {
        if (_touchable == false)
        {
            return;
        }

        // The same doubling formula as the cost shown in show.
        if (GameManager.instance.setting.myCoin < GameManager.instance.setting.rewindConsume * Mathf.Pow(2, GameManager.instance.rewindTime))
        {
            PopUpBoxData data = new PopUpBoxData();
            data.content = common.DataManager.instance.doc["text24"].ToString();
            data.okTxt = common.DataManager.instance.doc["text25"].ToString();
            data.okHandler = () =>
            {
                coinView.show();
            };
            data.cancelHandler = () =>
            {
                startCounting();
            };

            PopUpBox.instance.show(data);

            // The countdown pauses while the pop-up is open. Cancel resumes it, and OK opens the
            // coin shop, whose onClose resumes it.
            stopCounting();
            return;
        }
        else
        {
            AppLogger.onUse("back_coin", 
                (int)Mathf.Pow(2, GameManager.instance.rewindTime),
                SceneSetting.instance.getCurLevel().ToString() + "_" + SceneSetting.instance.getCurLevelIdx().ToString());

            // buyRewind's return value is shown at once as the new balance, because isAni is
            // false.
            coin.showScore(GameManager.instance.setting.buyRewind(), false, 5);

            // Incremented before continuing, so the next offer costs twice as much.
            GameManager.instance.rewindTime++;
            onClickPlay();
        }
    }

    public void onClickCoin()
    {
        coinView.show();
        stopCounting();
    }

    public void onClickCoinClose()
    {
        // Resumes only a countdown that has started and not ended with a full ad.
        if (_countDownRoutine != null) startCounting();
    }

    public void onClickPlay()
    {
        if (_touchable == false)
        {
            return;
        }

        StopAllCoroutines();
        gameObject.SetActive(false);
        GameManager.instance.onClickBack();
        // Reset so taps are ignored until the next show's slide-in finishes.
        _touchable = false;
    }

    /// <summary>
    /// With time 5, it shows 5, 4, 3, 2, 1 one second apart and leaves curTime at 0, then calls
    /// onClickClose. After n is shown, curTime holds n − 1, which is why startCounting adds one.
    /// </summary>
    private IEnumerator count(int time)
    {
        curTime = time;
        for (int i = 0; i < time; i++)
        {
            countDown.text = (curTime--).ToString();
            GameManager.instance.audioController.play(GameManager.instance.setting.countDownAudio);
            yield return onSec;
        }
        onClickClose();
    }

    private void onCoinChange(int val)
    {
        coin.showScore(val, true, 10);
    }
}
