/*
 * WaringBombGroup caches the WaringBombSetting found on a given transform. That setting holds the
 * bomb item, arrival time and amount, which defaults to 3.
 */
using UnityEngine;

public class WaringBombGroup : MonoBehaviour
{
    public WaringBombSetting setting;

    public void init(Transform warningSetting)
    {
        setting = warningSetting.GetComponent<WaringBombSetting>();
    }
}

public class WaringBombSetting : MonoBehaviour
{
    public Transform item;
    public float arriveTime;
    public int amount = 3;
}
