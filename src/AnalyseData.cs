using UnityEngine;

/// <summary>
/// How AnalyseView frames a boss: the box size and its offset from the boss's feet, the doc key of
/// the text, and the action index at which the boss is analysed.
/// </summary>
public class AnalyseData : MonoBehaviour
{
    public Vector2 size;
    public Vector3 centerOffset;
    public string analyseTxt;
    public int analyseIdx;
    public RandomBoss boss;
}
