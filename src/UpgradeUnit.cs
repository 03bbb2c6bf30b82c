/*
 * Shows one upgrade entry as a list row. setData stores the entry, reads its current level from
 * UpgradesSetting and draws it. setLevel fills the description with the next and current values,
 * or the current value twice at max level, and sets the price or a max-level text and a
 * "current/max" level label. onClick upgrades and redraws using the level that upgrade returns.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class UpgradeUnit : MonoBehaviour
{
    public Image icon;
    public Text title;
    public Text description;
    public Text level;
    public Text price;
    public Button  buyBtn;
    public Text fullText;
    private int _curLevel;

    private UpgradesData _curData;

    public void setData(UpgradesData d)
    {
        _curData = d;
        icon.sprite = d.icon;
        title.text = Config.weaponDoc[d.upgradeName].ToString();
        _curLevel = UpgradesSetting.instance.getSettingLevelByEnum(d.type);
        setLevel();
        buyBtn.onClick.AddListener(onClick);
    }

    private void setLevel()
    {
        // The last table entry is the max level, so 6 entries give a max level of 5.
        if (_curLevel >= _curData.ValAndPrice.Length - 1)
        {
            buyBtn.gameObject.SetActive(false);
            description.text = TextUtil.toRichText(Config.weaponDoc[_curData.description].ToString(),
                           new string[] { _curData.ValAndPrice[_curLevel].x + "", _curData.ValAndPrice[_curLevel].x + "" });
            price.text = DataManager.instance.doc["text1"].ToString();

        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            description.text = TextUtil.toRichText(Config.weaponDoc[_curData.description].ToString(),
                          new string[] { _curData.ValAndPrice[_curLevel + 1].x + "", _curData.ValAndPrice[_curLevel].x + "" });
            // The price is the y stored at the current level, meaning the cost of reaching the
            // next one.
            price.text = _curData.ValAndPrice[_curLevel].y + "";
        }
        // For example level 2 with 6 entries shows "2/5", with the 2 in white at size 36.
        level.text = "<color=white><size=36>" + _curLevel + "</size></color>" + "/" + (_curData.ValAndPrice.Length - 1);
    }

    public void onClick()
    {
        if (_curLevel >= _curData.ValAndPrice.Length)
        {
            return;
        }

        // Uses the level returned by upgrade instead of reading UpgradesSetting again.
        _curLevel = UpgradesSetting.instance.upgrade(_curData);
        setLevel();
    }
}
