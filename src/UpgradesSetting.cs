using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The upgrades (Resources/upgradeList.json) and their levels, kept in PlayerPrefs under the
/// upgrade's type name.
/// </summary>
public class UpgradesSetting
{
    private static UpgradesSetting _instance;
    public static UpgradesSetting instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UpgradesSetting();
            }
            return _instance;
        }
    }

    public List<UpgradesData> _actionList;

    private UpgradesSetting()
    {
        _actionList = JsonMapper.ToObject<List<UpgradesData>>(Resources.Load<TextAsset>("upgradeList").text);
        foreach (UpgradesData data in _actionList)
        {
            data.icon = Resources.Load<SpriteRenderer>(data.iconPath).sprite;
        }
    }

    public int getSettingLevelByEnum(UpgradesData.UpgradeType type)
    {
        return PlayerPrefs.GetInt(type.ToString());
    }

    /// <summary>
    /// The upgrade's value at its bought level.
    /// </summary>
    public float getValueByEnum(UpgradesData.UpgradeType type)
    {
        return _actionList.Find(d => d.type == type).ValAndPrice[getSettingLevelByEnum(type)].x;
    }

    /// <summary>
    /// Raises the upgrade one level and returns the new level.
    /// </summary>
    public int upgrade(UpgradesData data)
    {
        int lv = getSettingLevelByEnum(data.type) + 1;
        PlayerPrefs.SetInt(data.type.ToString(), lv);
        return lv;
    }
}
