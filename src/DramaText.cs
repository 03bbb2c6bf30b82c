/*
 * Types out a text entry from DataManager one character at a time into a UI Text, placing it after
 * the text of earlier entries. startShow moves the previous entry into an accumulated prefix,
 * stops any running typing coroutine and starts a new one. cleanLastText empties that prefix.
 * Colored spans found by TextUtil are revealed letter by letter inside a color tag.
 */
using common;
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DramaText : MonoBehaviour {
    public Text content;
    public string textIdx;
    private Coroutine _curRoutine;

    public float eachWordTime = 0.05f;

    public void startShow (string curTextIdx) {
        // The previous entry is appended before _lastStr is replaced, so the prefix always lags
        // one call behind. The first call after cleanLastText appends nothing.
        _lastSb.Append(_lastStr);
        _lastStr = common.DataManager.instance.doc[curTextIdx].ToString();
        textIdx = curTextIdx;
        if (_curRoutine != null) {
            StopCoroutine(_curRoutine);
        }
        _curRoutine = StartCoroutine(showWord());
    }
    public void cleanLastText() {
        _lastSb.Length = 0;
        _lastStr = string.Empty;
    }
    StringBuilder _lastSb = new StringBuilder();
    private string _lastStr = string.Empty;
    IEnumerator showWord () {
        string str = common.DataManager.instance.doc[textIdx].ToString();
        StringBuilder sb = new StringBuilder();
        MatchCollection matches = TextUtil.analyseColorText(str);
        var me = matches.GetEnumerator();
        Match m = null;
        string curColor;
        if (me.MoveNext()) {
            m = (Match)me.Current;
            curColor = m.Groups[1].Value;
        }
        for (int i = 0; i < str.Length; i++) {
            // On reaching the next match, i jumps to the match's last character so the loop's
            // increment resumes just after it. For example, a match at index 4 with length 10 sets
            // i to 13, and the loop continues at 14.
            if (m != null && i == m.Index) {
                i = m.Groups[0].Index + m.Groups[0].Length - 1;
                // For matches with fewer than three groups, no characters are output.
                if (m.Groups.Count < 3) {
                    if (me.MoveNext()) {
                        m = (Match)me.Current;
                        curColor = m.Groups[1].Value;
                    } else {
                        m = null;
                    }
                } else {
                    // Writes an empty color tag and then inserts each character before the closing
                    // tag. The 8 is the length of "</color>".
                    sb.Append("<color=" + m.Groups[1].Value + "></color>");
                    var es = m.Groups[2].Value.GetEnumerator();
                    while (es.MoveNext()) {
                        sb.Insert(sb.Length - 8, es.Current);
                        content.text =_lastSb+ sb.ToString();
                        // Multiplying by timeScale offsets the scaled-time wait, so each character
                        // takes about eachWordTime real seconds. At timeScale 0.5, 0.025 game
                        // seconds pass in 0.05 real seconds.
                        yield return new WaitForSeconds(eachWordTime * Time.timeScale);
                    }
                    if (me.MoveNext()) {
                        m = (Match)me.Current;
                        curColor = m.Groups[1].Value;
                    } else {
                        m = null;
                    }
                }
            } else {
                sb.Append(str[i]);
                content.text = _lastSb + sb.ToString();
                yield return new WaitForSeconds(eachWordTime * Time.timeScale);
            }
        }
        // Cleared on a natural finish so startShow sees no routine to stop.
        _curRoutine = null;
    }
}
