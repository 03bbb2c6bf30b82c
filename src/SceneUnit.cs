using UnityEngine;

/// <summary>
/// One stage of a level list: its scene, its card's sprite and tint, and its title's doc key.
/// isHideLevel keeps the stage out of the list until it is reached.
/// </summary>
public class SceneUnit
{
    public string sceneName;
    public string spritePath;
    public Color imgColor;
    public string title;
    public bool isHideLevel;
}
