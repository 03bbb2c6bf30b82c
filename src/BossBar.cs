using UnityEngine;

/// <summary>
/// The boss's HP bar, fixed on the UI; HeadFactory hands out its one instance.
/// </summary>
public class BossBar : MonoBehaviour, IHead
{
    public Bar bar;

    public void init(Soldier sol, Transform root)
    {
        bar.maxVal = sol.hp;
        bar.val = sol.hp;
        gameObject.SetActive(true);
    }

    public void refreshHP(float hp)
    {
        bar.tweenVal(hp);
    }

    /// <summary>
    /// The bar stays where it is on the UI.
    /// </summary>
    public void updatePos(Vector3 pos)
    {
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
