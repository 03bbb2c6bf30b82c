/*
 * Lists every configured gun as an image on a horizontal scroll, 512 units apart, and shows the
 * stats, name and description of the gun nearest the view. onValueChange tracks the index while
 * the content scrolls. On release the view registers with TimerManager, and onUpdate waits for the
 * scrolling to settle, snaps to a slot with a tween and shows the buy, choose or lock state.
 * onClickBuy spends coins or opens a popup that leads to buyCoinView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using common;
using DG.Tweening;

public class GunChoseView : MonoBehaviour,ITimerEvent {
    public Bar[] bars;
    public Text[] title;
    public List<Image> guns;
    public Image imgType;
    public ScrollRect scroll;
    public GameObject shiny;
    public UnityAction onClickClose;
    public Text description;
    public Text gunName;
    public GameObject buyBtn;
    public GameObject chooseBtn;
    public GameObject lockObj;
    public Text price;
    public Text collectedTitle;
    public Text collectedNum;
    public BuyCoinView buyCoinView;
    public RectTransform root;
    public Text chooseTxt;
    public Text collectTxt;
    
    void Start() {
        guns = new List<Image>();
        var list = GameManager.instance.gunSetting.gunList;
        // Slot spacing; onValueChange and onUpdate use the same 512. Gun i sits at x = 512·(i+1),
        // and the content width is 512·(count+1).
        float w = 512;
        for (int i = 0; i < list.Count; i++) {
            Image img = Instantiate(imgType);
            // Loads a SpriteRenderer resource for its sprite; the image is sized to twice the
            // sprite's texture rect.
            img.sprite = Resources.Load<SpriteRenderer>(list[i].gunImgPath).sprite;
            guns.Add(img);
            var rectTf = img.GetComponent<RectTransform>();
            rectTf.SetParent(scroll.content,false);
            rectTf.anchorMax = new Vector2(0, .5f);
            rectTf.anchorMin = rectTf.anchorMax;
            rectTf.sizeDelta = new Vector2(img.sprite.textureRect.width * 2, img.sprite.textureRect.height * 2);
            rectTf.anchoredPosition = new Vector2(w * (i + 1), 0);
        }
        scroll.content.sizeDelta = new Vector2(w * (list.Count) + w, 100);

        bars[0].maxVal = GameManager.instance.gunSetting.maxBullet;
        bars[1].maxVal = GameManager.instance.gunSetting.maxPower;
        bars[2].maxVal = GameManager.instance.gunSetting.maxRange;

        title[0].text = common.DataManager.instance.doc["text44"].ToString();
        title[1].text = common.DataManager.instance.doc["text45"].ToString();
        title[2].text = common.DataManager.instance.doc["text46"].ToString();

        chooseTxt.text = common.DataManager.instance.doc["text19"].ToString();
        collectTxt.text = common.DataManager.instance.doc["text36"].ToString();
        EventTriggerListener.Get(scroll.gameObject).onUp = (go, eventData) => {
            _valChanged = true;
            // deltaX 999 makes the first tick after release skip snapping. Snapping waits for a
            // tick with no scroll change or a move under 10 units. lastX makes the next measured
            // move start from the release position.
            deltaX = 999;
            lastX = scroll.content.anchoredPosition.x;
            TimerManager.instance.addEventListeners(this);
        };
        EventTriggerListener.Get(scroll.gameObject).onDown = (go, eventData) => {
            _valChanged = true;
            // A new press ends the wait for the glide to settle; its release starts another.
            TimerManager.instance.removeEventListeners(this);
            _curTween.Kill();
            _curTween = null;
            // Hides the highlight and every button while the finger is down.
            shiny.SetActive(false);
            buyBtn.SetActive(false);
            chooseBtn.SetActive(false);
            lockObj.SetActive(false);
        };
        setCurrent(0);
        setColleted();
        buyBtn.SetActive(false);
        chooseBtn.SetActive(false);
        lockObj.SetActive(false);
        shiny.SetActive(true);
    }

    float direction;
    float lastX = -99999;
    float deltaX = 999;
    public void onValueChange(Vector2 val) {
        _valChanged = true;
        // Adding half a slot before the truncating division picks the nearest slot. Example: x =
        // -800 gives (800+256)/512 = 2.06, which becomes 2. Only the upper end is clamped.
        _curIdx = (int)((-scroll.content.anchoredPosition.x + 256) / 512);
        if (_curIdx >= guns.Count) {
            _curIdx = guns.Count - 1;
        }
        // Negative when the content moved left, toward higher indices.
        direction = scroll.content.anchoredPosition.x - lastX;
        deltaX = Mathf.Abs(direction) ;
        lastX = scroll.content.anchoredPosition.x;
        setCurrent(_curIdx);
    }

    Tweener _curTween;
    Tweener _curShowTween;
    int _curIdx;
    Gun _curGun;
    public void setCurrent(int curVal) {
        // The slot index is passed as the gun id.
        _curGun = GameManager.instance.gunSetting.getGunById(curVal);
        // A gun with zero or fewer bullets shows a full bar labelled "-".
        if (_curGun.totalBullet <= 0) {
            bars[0].val = bars[0].maxVal;
            bars[0].setText("-");
        } else
            bars[0].val = _curGun.totalBullet;
        bars[1].val = _curGun.power;
        bars[2].val = _curGun.range;
        gunName.text = Config.weaponDoc[_curGun.gunName].ToString();
        description.text = Config.weaponDoc[_curGun.description].ToString();
    }

    bool _valChanged;
    public void onUpdate() {
        // Snaps when no scroll change arrived since the last tick or the last move was under 10
        // units; otherwise it only clears the flag.
        if (!_valChanged|| deltaX < 10) {
            TimerManager.instance.removeEventListeners(this);
            scroll.StopMovement();
            if (_curTween != null)
                _curTween.Kill();
            // If the content has passed the current slot in the drag direction, the index moves
            // one more slot. Example: index 2, x -1100 < -1024, moving left gives 3, unless 2 is
            // the last slot.
            if (direction < 0) {
                if (scroll.content.anchoredPosition.x < -_curIdx * 512 && _curIdx<guns.Count - 1)
                    _curIdx++;
            }
            else if (scroll.content.anchoredPosition.x > -_curIdx * 512 && _curIdx>0)
                _curIdx--;
            setCurrent(_curIdx);
            // 0.5 s tween of the content to -index × 512, keeping its y.
            _curTween = DOTween.To(() => scroll.content.anchoredPosition, x => scroll.content.anchoredPosition = x, new Vector2(-_curIdx * 512, scroll.content.anchoredPosition.y), .5f);
            shiny.SetActive(true);
            setBtnStatus();
        }
        _valChanged = false;
    }

    public void show() {
        gameObject.SetActive(true);
        var rect = root.GetComponent<RectTransform>();
        // Slides root in from x -1024 to 0 at y -36 over 0.3 s.
        rect.anchoredPosition = new Vector2(-1024, -36);
        _curShowTween = DOTween.To(() => rect.anchoredPosition, x => rect.anchoredPosition = x, new Vector2(0, -36), .3f);
    }

    void setBtnStatus() {
        // Gun 0 and the equipped gun show no buttons, a bought gun shows choose, and any other gun
        // shows its price, buy and the lock.
        if (_curGun.id == 0 || _curGun.id ==  GameManager.instance.gunSetting.equipedGunId) {
            lockObj.SetActive(false);
            buyBtn.SetActive(false);
            chooseBtn.SetActive(false);
        }
        else if (GameManager.instance.gunSetting.isGunBought(_curGun.id)) {
            lockObj.SetActive(false);
            buyBtn.SetActive(false);
            chooseBtn.SetActive(true);
        }
        else {
            price.text = _curGun.price.ToString();
            buyBtn.SetActive(true);
            chooseBtn.SetActive(false);
            lockObj.SetActive(true);
        }
    }

    void OnDestroy() {
        // Stops TimerManager from calling onUpdate on a destroyed view.
        TimerManager.instance.removeEventListeners(this);
    }

    public void onClickBuy() {
        // For a gun already owned, this click equips it.
        if (GameManager.instance.gunSetting.isGunBought(_curGun.id))
            GameManager.instance.gunSetting.equipedGunId = _curGun.id;
        else {
            // Not enough coins: shows a popup whose OK opens buyCoinView, and returns without
            // buying.
            if (_curGun.price > GameManager.instance.setting.myCoin) {
                PopUpBoxData data = new PopUpBoxData();
                data.content = common.DataManager.instance.doc["text24"].ToString();
                data.okTxt = common.DataManager.instance.doc["text25"].ToString();
                data.okHandler = () => {
                    buyCoinView.show();
                };
                PopUpBox.instance.show(data);
                return;
            }
            GameManager.instance.setting.coinConsume(_curGun.price);
            GameManager.instance.gunSetting.setGunBought(_curGun.id);
            setColleted();
        }
        setBtnStatus();
    }

    public void onClickExit() {
        gameObject.SetActive(false);
        if (_curShowTween != null)
            _curShowTween.Kill();
        if (onClickClose != null)
            onClickClose();
    }

    void setColleted() {
        // Rich text: the collected count in white at size 36, then "/" and the total number of
        // guns.
        collectedNum.text = "<color=white><size=36>" + GameManager.instance.gunSetting.getCollectedNum().ToString() + "</size></color>/" + guns.Count.ToString();
    }

}
