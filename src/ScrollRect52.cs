using UnityEngine.UI;

/// <summary>
/// The scroll view of the gun gallery, the level list and the upgrade shop: a plain ScrollRect.
/// </summary>
public class ScrollRect52 : ScrollRect
{
}
