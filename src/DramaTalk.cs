/*
 * Holds an editable list of dialogue entries, each pairing a head image path with a line of text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class DramaTalk : MonoBehaviour {

    public List<dramaTalkUnit> talkList = new List<dramaTalkUnit>();
    public Dictionary<object, bool> _editorListItemStates = new Dictionary<object, bool>();


}
[System.Serializable]
public class dramaTalkUnit {
    public String headImgPath;
    public string talkTxt;
}
