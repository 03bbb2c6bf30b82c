using UnityEngine;

/// <summary>
/// A tutorial step on a soldier: its guide action dims the screen around it with the GuideMask,
/// showing the doc text txt, and holds the game until the highlighted soldier is tapped.
/// </summary>
public class Guide : MonoBehaviour
{
    public GuideMask mask;
    public string txt;
    public Vector2 size;
    public bool useCertainCenter;
    public Vector3 center;

    public void show(Soldier s)
    {
        mask.draw(s, common.DataManager.instance.doc[txt].ToString(), size, useCertainCenter, center);
        Time.timeScale = 0;
        mask.onHotZoneClick = () =>
        {
            mask.hide();
            Time.timeScale = 1;
        };
    }
}
