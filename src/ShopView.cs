/*
 * Shows a horizontal carousel of upgrades. On the first show it places one icon per entry of
 * UpgradesSetting's list, then lets a ScrollCorrect report the centered index through onChange and
 * the end of scrolling through onStop. setCurrent enlarges the chosen icon, draws a row of level
 * pips and fills current and next values and price from the entry's ValAndPrice table, with x as
 * value and y as price. The buy button is hidden while the selection changes and reappears on stop
 * only if a next level exists. onClickBuy either opens a low-coin popup leading to the coin view,
 * or spends coins, upgrades and redraws the same entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using common;

public class ShopView : MonoBehaviour
{
    public UnityEngine.Vector2 gap = new Vector2(300, 0);
    /// <summary>
    /// Icons already in the list are reused first and extras are instantiated and appended, so list
    /// index i matches upgrade index i.
    /// </summary>
    public List<RectTransform> iconList;
    /// <summary>
    /// Pool of level pips: it grows on demand, and pips beyond the current entry's count are
    /// hidden.
    /// </summary>
    public List<RectTransform> levelList;

    public RectTransform root;
    public RectTransform barRoot;
    public RectTransform unitPrefab;
    public RectTransform barUnitPrefab;
    public ScrollCorrect scroll;

    public Text title;
    public Text intro;
    public Text lv1;
    public Text lv2;
    public Text val1;
    public Text val2;
    public Text price;
    public GameObject buyButton;
    public GameObject arrow;

    public  Color gray;
    public Vector2 size1 = new Vector2(87, 87);
    public Vector2 size2 = new Vector2(110, 110);

    public UnityAction onClose;
    public BuyCoinView buyCoinView;
    /// <summary>
    /// The icon currently shown at size2; setCurrent shrinks it back to size1 when another is
    /// chosen.
    /// </summary>
    private RectTransform _lastImage;
    private UpgradesData _curData;
    private Tweener _curTween;

    /// <summary>
    /// Makes create run only once; later shows reuse the icons and scroll wiring.
    /// </summary>
    private bool _created;
	
	public void Start () {
	
	}

    public void show()
    {
        if (!_created)
        {
            create();
        }
        gameObject.SetActive(true);
        RectTransform rect = transform.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(-1024, -36);
        _curTween = DOTween.To(() => rect.anchoredPosition, (x) => rect.anchoredPosition = x, new Vector2(0, -36), 0.3f);
        // Called directly so the buy button matches the selected entry on every show; it relies on
        // _curData, which create set through setCurrent(0).
        onStop();
    }

    private void create()
    {
        _created = true;
        List<UpgradesData> dataList = UpgradesSetting.instance._actionList;
        RectTransform unit;
        for (int i = 0; i < dataList.Count;i++ )
        {
            if (i < iconList.Count)
            {
                unit = iconList[i];
            }
            else
            {
                unit = Instantiate(unitPrefab);
                iconList.Add(unit);
                unit.SetParent(root, false);
            }
            // With the default gap, icon 2 lands at x = 600 + 512 = 1112.
            unit.anchoredPosition = gap * i;
            unit.anchoredPosition += new Vector2(512, 0);
            unit.sizeDelta = size1;
            unit.GetComponent<Image>().sprite = dataList[i].icon;
        }
        // Width uses a fixed 300 per step rather than gap, plus the UI width; for example 5
        // entries at width 1024 give 300*4 + 1024 = 2224.
        root.sizeDelta = new Vector2(300 * (dataList.Count - 1) + UIModule.instance.actualWidth,0);
        // A selection and _curData exist before the scroll callbacks are wired.
        setCurrent(0);
        scroll.init();
        scroll.onSetCurrent = onChange;
        scroll.onStop = onStop;
    }

    private void onChange(int idx)
    {
        // Repeated reports of the same index are ignored, so the display is not rebuilt while one
        // icon stays centered.
        if (_lastImage == iconList[idx])
        {
            return;
        }
        // The buy button stays hidden while scrolling; onStop decides whether it comes back.
        buyButton.SetActive(false);
        setCurrent(idx);
    }

    public void setCurrent(int idx)
    {
        if (_lastImage != null)
        {
            _lastImage.sizeDelta = size1;
        }
        _lastImage = iconList[idx];
        _lastImage.sizeDelta = size2;

        _curData = UpgradesSetting.instance._actionList[idx];
        // lv indexes ValAndPrice: entry lv holds the current value in x and, below the last entry,
        // the price of the next level in y.
        int lv = UpgradesSetting.instance.getSettingLevelByEnum(_curData.type);
        RectTransform unit;

        // One pip per upgradable level, so 6 table entries give 5 pips.
        int len = _curData.ValAndPrice.Length - 1;
        // Centers the 40-unit-spaced row: len 5 gives offset 80 and pips at -80, -40, 0, 40, 80.
        float barOffset = 40 * (len - 1) * 0.5f;
        for (int i = 0; i < len; i++)
        {
            if (i < levelList.Count)
            {
                unit = levelList[i];
            }
            else
            {
                unit = Instantiate(barUnitPrefab);
                levelList.Add(unit);
                unit.SetParent(barRoot, false);
            }
            levelList[i].gameObject.SetActive(true);

            unit.anchoredPosition = new Vector2(-barOffset + i * 40, 0);
            // The first lv pips are white and the rest gray; at lv 2 pips 0 and 1 are white.
            if (i >= lv)
            {
                unit.GetComponent<Image>().color = gray;
            }
            else
            {
                unit.GetComponent<Image>().color = Color.white;
            }
        }
        for (int i = len; i < levelList.Count; i++)
        {
            levelList[i].gameObject.SetActive(false);
        }
        lv1.text = "Lv." + lv;
        val1.text = _curData.ValAndPrice[lv].x + _curData.unit;
        title.text = Config.weaponDoc[_curData.upgradeName].ToString();
        intro.text = Config.weaponDoc[_curData.description].ToString();
        // At the last table entry there is no next level, so the second column and arrow are
        // hidden, lv1 is centered and buying is disabled.
        if (lv >= _curData.ValAndPrice.Length - 1)
        {
            lv2.gameObject.SetActive(false);
            arrow.SetActive(false);
            lv1.rectTransform.anchoredPosition = new Vector2(0, -53);
            lv1.alignment = TextAnchor.MiddleCenter;
            val1.alignment = TextAnchor.MiddleCenter;
            buyButton.SetActive(false);
        }
        else
        {
            arrow.SetActive(true);
            lv2.gameObject.SetActive(true);
            // The price is read before lv is incremented, so it is the cost stored at the current
            // level.
            price.text = _curData.ValAndPrice[lv].y.ToString();
            lv++;
            lv2.text = "Lv." + lv;
            val2.text = _curData.ValAndPrice[lv].x + _curData.unit;
            lv1.rectTransform.anchoredPosition = new Vector2(-144, -53);
            lv1.alignment = TextAnchor.MiddleRight;
            val1.alignment = TextAnchor.MiddleRight;
        }
    }

    public void onStop()
    {
        // Same max-level test as setCurrent, re-read from UpgradesSetting so it reflects any
        // purchase.
        if (UpgradesSetting.instance.getSettingLevelByEnum(_curData.type) >= _curData.ValAndPrice.Length - 1)
        {
            buyButton.SetActive(false);
        }
        else
        {
            buyButton.SetActive(true);
        }
    }

    public void onClickBuy()
    {
        int lv = UpgradesSetting.instance.getSettingLevelByEnum(_curData.type);
        // Only a price strictly above the coin count opens the popup; equal coins are enough to
        // buy.
        if (_curData.ValAndPrice[lv].y > GameManager.instance.setting.myCoin)
        {
            PopUpBoxData data = new PopUpBoxData();
            data.content = DataManager.instance.doc["text24"].ToString();
            data.okTxt = DataManager.instance.doc["text25"].ToString();
            data.okHandler = () => { buyCoinView.show(); };
            PopUpBox.instance.show(data);
            return;
        }
        else
        {
            GameManager.instance.setting.coinConsume((int)_curData.ValAndPrice[lv].y);
            UpgradesSetting.instance.upgrade(_curData);
            // Redraws the same entry, looked up by IndexOf, so the new level, values and price
            // appear.
            setCurrent(UpgradesSetting.instance._actionList.IndexOf(_curData));
        }

    }

    public void onClickClose()
    {
        gameObject.SetActive(false);
        // The slide-in tween is killed only if it is still playing.
        if(_curTween != null && _curTween.IsPlaying())
        {
            _curTween.Kill();
        }

        if(onClose != null)
        {
            onClose();
        }
    }
}
