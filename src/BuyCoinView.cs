using UnityEngine;
using UnityEngine.UI;
using common;

/// <summary>
/// The coin shop: GameSetting's coin packs with their store prices, bought through the store, whose
/// confirmation (GameSetting.deal) credits the coins; and a video for coins, within the day's limit
/// and the wait between videos.
/// </summary>
public class BuyCoinView : MonoBehaviour
{
    public Text title;
    /// <summary>
    /// One coin label and one price label per pack, in GameSetting.IPACoins order.
    /// </summary>
    public Text[] coinTxts;
    public Text[] priceTxts;
    public Text videoTxt;
    public System.Action onClose;

    public void show()
    {
        gameObject.SetActive(true);
        GameSetting setting = GameManager.instance.setting;
        title.text = DataManager.instance.doc["text101"].ToString();
        for (int i = 0; i < coinTxts.Length; i++)
        {
            coinTxts[i].text = setting.IPACoins[i].ToString();
            // Empty until the store has answered the price query.
            priceTxts[i].text = setting.getPrice(i);
        }
        videoTxt.text = TextUtil.toRichText(DataManager.instance.doc["text102"].ToString(), setting.videoCoin.ToString());
    }

    /// <summary>
    /// The pack button's index; nothing is credited until the store confirms the purchase.
    /// </summary>
    public void onClickBuy(int idx)
    {
        CalvoRoIAP.BuyProduct(GameManager.instance.setting.IPAProductIds[idx]);
    }

    public void onClickVideo()
    {
        BackgroundTimeCount time = BackgroundTimeCount.instance;
        if (time.videoAvailableTime <= 0 || time.videoCounter > 0 || !Vungle.isAdvertAvailable())
        {
            ProBoxModule.instance.show(DataManager.instance.doc["text22"].ToString());
            return;
        }
        MyVungleManager.instance.playAd(GameManager.instance.audioController.onPlayAd, (args) =>
        {
            if (args.IsCompletedView)
            {
                GameManager.instance.setting.onVideoComplete();
            }
            GameManager.instance.audioController.onPlayAdComplete();
        });
    }

    public void onClickClose()
    {
        gameObject.SetActive(false);
        if (onClose != null) onClose();
    }
}
