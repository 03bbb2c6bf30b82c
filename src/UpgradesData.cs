using UnityEngine;

/// <summary>
/// One upgrade of the shop (Resources/upgradeList.json). ValAndPrice[lv] holds the value at level lv
/// (x, shown with unit) and the coin price of leaving that level (y); the last entry is the top
/// level. upgradeName and description are keys of Config.weaponDoc.
/// </summary>
public class UpgradesData
{
    public enum UpgradeType
    {
        bullet,
        slowTime,
        comboTime
    }

    public UpgradeType type;
    public Vector2[] ValAndPrice;
    public string unit;
    public string upgradeName;
    public string description;
    public string iconPath;
    public Sprite icon;
}
