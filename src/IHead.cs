using UnityEngine;

/// <summary>
/// What HeadFactory hands out to sit over a soldier: an HP bar or a marker.
/// </summary>
public interface IHead
{
    void init(Soldier sol, Transform root);
    void refreshHP(float hp);
    void updatePos(Vector3 pos);
    void hide();
}
