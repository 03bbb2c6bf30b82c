/*
 * Types a two-line title in the style of a typewriter. The first line is the localized text7 label
 * plus a level or random-scene number, and the second is the string passed to show. Each character
 * shows random glyphs from randomString after its start time and locks in at its end time, so one
 * line takes 0.3 units of counted time. A looping typing sound plays and the background music
 * drops to 0.3 while typing; afterwards both are restored and the canvas group fades out. sb,
 * tempSb, the timing lists and flagIdx serve both lines and are reset between them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SceneTitle : MonoBehaviour
{
    public Text titleText;
    public Text titleText2;
    StringBuilder sb = new StringBuilder();
    public string randomString;
    string _titleStr;
    AudioSource _audio;

    public ImageAnimation ani;
    public ImageAnimation ani2;
    public CanvasGroup cg;

    WaitForSeconds stepWait = new WaitForSeconds(0.01f);
    float _passedTime;//已经将近时间估算
    List<float> startTimes = new List<float>();
    List<float> endTimes = new List<float>();

    StringBuilder tempSb = new StringBuilder();
    int flagIdx = -1;

    public void hide()
    {
        gameObject.SetActive(false);
        // If hide runs mid-typing, the coroutine keeps running on the inactive object until it is
        // started again.
        ani.stop(false);
        // Hidden while typing: the typing sound stops and the music comes back, as when it ends.
        if (_audio != null)
        {
            _audio.loop = false;
            GameManager.instance.audioController.stop(_audio);
            GameManager.instance.audioController.setBgVolume(1, 0.5f);
            _audio = null;
        }
    }

    public void show(string str)
    {
        _titleStr = str;
        cg.alpha = 1;
        ani2.gameObject.SetActive(false);
        StartCoroutine(showAword());
    }

    IEnumerator showAword()
    {
        sb.Length = 0;

        _passedTime = 0;
        flagIdx = -1;
        startTimes.Clear();
        endTimes.Clear();

        string _str;

        if (GameManager.instance.isRandom)
        {
            _str = common.DataManager.instance.doc["text7"].ToString() + " " + GameManager.instance.randomSceneCount.ToString();
        }
        else
        {
            // Level 0 shows the level index as it is, and other levels show the index plus one.
            if (SceneSetting.instance.getCurLevel() == 0)
            {
                _str = common.DataManager.instance.doc["text7"].ToString() + " " + SceneSetting.instance.getCurLevelIdx().ToString();
            }
            else
            {
                _str = common.DataManager.instance.doc["text7"].ToString() + " " + (SceneSetting.instance.getCurLevelIdx() + 1).ToString();
            }
        }
        // For a 10-character line, dt is 0.03: character i locks in at (i+1) × 0.03, so the last
        // one is at 0.3, and it starts scrambling at i × 0.003.
        float dt = 0.3f / _str.Length;
        for (int i = 0; i < _str.Length; i++)
        {
            endTimes.Add((i + 1) * dt);
            startTimes.Add(i * dt * 0.1f);
        }

        gameObject.SetActive(true);

        titleText.text = _str;
        // The offset is computed while the full text is set, then the text is cleared so it can
        // type in. For a 600-wide box and 200-wide text, x is 300 − 100 = 200.
        titleText.rectTransform.anchoredPosition = new Vector2(titleText.rectTransform.sizeDelta.x * 0.5f - titleText.preferredWidth * 0.5f, 92);
        titleText.text = string.Empty;

        ani.gameObject.SetActive(true);
        ani.play(1, false, () =>
        {
            ani.gameObject.SetActive(false);
        });

        _audio = GameManager.instance.audioController.customPlay(GameManager.instance.setting.typeAudio);
        _audio.loop = true;
        GameManager.instance.audioController.setBgVolume(0.3f, 0f);

        bool isBreak = false;
        while (true)
        {
            yield return stepWait;
            tempSb.Length = 0;
            for (int i = 0; i < _str.Length; i++)
            {
                // flagIdx is the last locked index, so each character is appended to sb once and
                // in order. A character that has passed its start time but not its end time
                // contributes one random glyph per step.
                if (_passedTime >= endTimes[i])
                {
                    if (i > flagIdx)
                    {
                        flagIdx++;
                        sb.Append(_str[i]);
                        // When the last character locks, every earlier one has locked too, so
                        // tempSb is empty and the line ends showing the full string.
                        if (i + 1 >= _str.Length)
                        {
                            titleText.text = _str;
                            isBreak = true;
                            break;
                        }
                    }
                }
                else if (_passedTime >= startTimes[i])
                {
                    tempSb.Append(randomString[Random.Range(0, randomString.Length)]);
                }
            }

            // Time advances by a fixed 0.01 per step rather than by measured time, so the typing
            // speed follows how often the wait returns.
            _passedTime += 0.01f;

            titleText.text = sb.ToString() + tempSb.ToString();

            if (isBreak)
            {
                break;
            }
        }

        // Resets the shared state so the second line types with its own timings.
        sb.Length = 0;

        _passedTime = 0;
        flagIdx = -1;
        startTimes.Clear();
        endTimes.Clear();
        isBreak = false;
        _str = _titleStr;
        dt = 0.3f / _str.Length;
        for (int i = 0; i < _str.Length; i++)
        {
            endTimes.Add((i + 1) * dt);
            startTimes.Add(i * dt * 0.1f);
        }

        gameObject.SetActive(true);

        titleText2.text = _titleStr;
        titleText2.rectTransform.anchoredPosition = new Vector2(titleText2.rectTransform.sizeDelta.x * 0.5f - titleText2.preferredWidth * 0.5f, 32);
        titleText2.text = string.Empty;

        ani2.gameObject.SetActive(true);
        ani2.play(1, false, () =>
        {
            ani2.gameObject.SetActive(false);
        });

        while (true)
        {
            yield return stepWait;
            tempSb.Length = 0;
            for (int i = 0; i < _str.Length; i++)
            {
                if (_passedTime >= endTimes[i])
                {
                    if (i > flagIdx)
                    {
                        flagIdx++;
                        sb.Append(_str[i]);
                        if (i + 1 >= _str.Length)
                        {
                            titleText2.text = _str;
                            isBreak = true;
                            break;
                        }
                    }
                }
                else if (_passedTime >= startTimes[i])
                {
                    tempSb.Append(randomString[Random.Range(0, randomString.Length)]);
                }
            }

            _passedTime += 0.01f;

            titleText2.text = sb.ToString() + tempSb.ToString();

            if (isBreak)
            {
                break;
            }
        }

        // Reached only after both lines finish; the typing sound stops and the music returns to
        // full volume over 0.5 s.
        _audio.loop = false;
        GameManager.instance.audioController.stop(_audio);
        GameManager.instance.audioController.setBgVolume(1, 0.5f);
        _audio = null;

        // Holds for 1 s, fades out over 0.5 s, then deactivates.
        DOTween.To(() => cg.alpha, x => cg.alpha = x, 0, 0.5f)
            .SetDelay(1).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
    }
}
