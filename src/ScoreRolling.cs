/*
 * Shows an integer in a Text and can roll it upward toward a target in fixed steps. _lastScore is
 * the value on screen and _targetScore is the latest value requested. At most one coroutine rolls
 * at a time; a higher target set during a roll moves the goal that the roll is chasing. hide, and
 * any call made while inactive, show the target at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreRolling : MonoBehaviour
{
    public Text scoreTxt;

    private int _lastScore;
    private int _targetScore;
    private int _gapScore = 5;
    private Coroutine _curRoutine;

    public int targetScore { get { return _targetScore; } }

    WaitForSeconds gap = new WaitForSeconds(0.05f);

    public void showScore(int score, bool isAni, int gapScore = 5)
    {
        // While inactive the value is kept and shown at once, with no roll.
        if (!gameObject.activeSelf)
        {
            _targetScore = _lastScore = score;
            scoreTxt.text = score.ToString();
            return;
        }
        _targetScore = score;
        // The step size is stored on every call, so it also changes a roll that is already
        // running.
        _gapScore = gapScore;

        // Only a higher target rolls; a lower one is shown at once.
        if (isAni && gameObject.activeSelf && _targetScore > _lastScore)
        {
            //只有当前没有动画时 播放动画
            if (_curRoutine == null)
            {
                // The wait is fixed when a roll starts: 0 to 200 gives 0.00025 s per step, which
                // the coroutine sees as one step per frame.
                gap = new WaitForSeconds(0.05f / (_targetScore - _lastScore));
                _curRoutine = StartCoroutine(scoreAnimation());
            }
        }
        else
        {
            if (_curRoutine != null)
            {
                StopCoroutine(_curRoutine);
            }
            _curRoutine = null;
            scoreTxt.text = score.ToString();
            _lastScore = score;
        }
    }

    public void addScore(int addition, bool isAni, int gapScore = 5)
    {
        // The addition is relative to the target rather than the shown value, so additions made
        // during a roll add up.
        showScore(_targetScore + addition, isAni, gapScore);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        if (_curRoutine != null)
        {
            StopCoroutine(_curRoutine);
        }
        _curRoutine = null;

        scoreTxt.text = _targetScore.ToString();
        _lastScore = _targetScore;
        gameObject.SetActive(false);
    }

    private IEnumerator scoreAnimation()
    {
        // Rolls upward only; showScore shows a lower target at once.
        while (_lastScore < _targetScore)
        {
            yield return gap;
            // From 0 to 23 in steps of 10, it shows 10 and 20, then clamps 30 to 23 and stops.
            _lastScore = _lastScore + _gapScore;
            if (_lastScore >= _targetScore)
            {
                _lastScore = _targetScore;
                scoreTxt.text = _lastScore.ToString();
                break;
            }
            else
            {
                scoreTxt.text = _lastScore.ToString();
            }
        }
        _curRoutine = null;
    }
}
