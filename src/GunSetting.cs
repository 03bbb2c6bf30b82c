using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The guns (Resources/gunList.json, ids in list order) and which are bought and equipped, kept in
/// PlayerPrefs: the equipped id under Config.CACHE_WEAPON, each bought id under CACHE_WEAPON + id.
/// Gun 0 is always owned.
/// </summary>
public class GunSetting : MonoBehaviour
{
    public List<Gun> gunList;
    /// <summary>
    /// The largest stats over the list, the full length of the gallery's bars.
    /// </summary>
    public int maxBullet;
    public int maxPower;
    public int maxRange;

    void Awake()
    {
        GameManager.instance.gunSetting = this;
        gunList = JsonMapper.ToObject<List<Gun>>(Resources.Load<TextAsset>("gunList").text);
        foreach (Gun gun in gunList)
        {
            maxBullet = Mathf.Max(maxBullet, gun.totalBullet);
            maxPower = Mathf.Max(maxPower, gun.power);
            maxRange = Mathf.Max(maxRange, gun.range);
        }
    }

    public Gun getGunById(int id)
    {
        return gunList[id];
    }

    public bool isGunBought(int id)
    {
        return id == 0 || PlayerPrefs.GetInt(Config.CACHE_WEAPON + id) == 1;
    }

    public void setGunBought(int id)
    {
        PlayerPrefs.SetInt(Config.CACHE_WEAPON + id, 1);
    }

    public int equipedGunId
    {
        get { return PlayerPrefs.GetInt(Config.CACHE_WEAPON); }
        set { PlayerPrefs.SetInt(Config.CACHE_WEAPON, value); }
    }

    /// <summary>
    /// How many guns are owned, gun 0 included.
    /// </summary>
    public int getCollectedNum()
    {
        return gunList.FindAll(gun => isGunBought(gun.id)).Count;
    }
}
