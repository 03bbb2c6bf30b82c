/*
 * Spawns pooled floating feedback under hurtRoot: hit and hint text, supply labels that fly from a
 * world point to a HUD spot, and coin groups for a dead soldier. init has to run before any show
 * call, because it registers the hurtText and coinGroup pools in GameManager's gamePool, which
 * every spawn here draws from. A static singleton is assigned in Awake, and the getter creates a
 * bare GameObject carrying this component when none exists. Supply labels animate on unscaled
 * time, then call a per-type refresh callback and despawn themselves when their last tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HurtInfoModule : MonoBehaviour
{
    public Transform hurtText;
    public RectTransform bulletSupply;
    public RectTransform slowSupply;
    public RectTransform gasSupply;
    public Color hurtColor;
    public Transform hurtRoot;
    public Transform coinGroup;
    /// <summary>
    /// Backing field for instance; each Awake overwrites it, so the most recently awakened
    /// component is the one used.
    /// </summary>
    static HurtInfoModule _instance;

    /// <summary>
    /// Starting point of the current supply label in centred UI units; showSupply overwrites it
    /// before reading it.
    /// </summary>
    Vector2 initPos = new Vector2(0f, -60f);

    public static HurtInfoModule instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject();
                _instance = go.AddComponent<HurtInfoModule>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void init()
    {
        // Up to 15 hurt texts are kept by this pool and 5 are created up front, so the first hits
        // need no instantiation.
        var pool = new PathologicalGames.PrefabPool(hurtText);
        pool.preloadAmount = 5;
        pool.limitAmount = 15;
        GameManager.instance.gamePool.CreatePrefabPool(pool);
        // Coin groups preload 3 instances; no limit is set on this pool.
        pool = new PathologicalGames.PrefabPool(coinGroup);
        pool.preloadAmount = 3;
        GameManager.instance.gamePool.CreatePrefabPool(pool);
    }

    /// <summary>
    /// The spawned text tracks the soldier's head for as long as it rises.
    /// </summary>
    public void show(Soldier sol, string s)
    {
        var txt = GameManager.instance.gamePool.Spawn(hurtText);
        txt.SetParent(hurtRoot, false);
        txt.GetComponent<HurtText>().show(sol, s);
    }

    /// <summary>
    /// Anchored at the pointer's screen position at the moment of the call.
    /// </summary>
    public void show(string s, bool isRotate = true)
    {
        var txt = GameManager.instance.gamePool.Spawn(hurtText);
        txt.SetParent(hurtRoot, false);
        txt.GetComponent<HurtText>().show(Input.mousePosition, s, isRotate);
    }

    public void show(string s, Vector3 worldPos, bool isRotate = true)
    {
        var txt = GameManager.instance.gamePool.Spawn(hurtText);
        // Converted to screen pixels because HurtText.show takes a screen point, the same kind of
        // value Input.mousePosition gives.
        worldPos = Camera.main.WorldToScreenPoint(worldPos);
        txt.SetParent(hurtRoot, false);
        txt.GetComponent<HurtText>().show(worldPos, s, isRotate);
    }

    /// <summary>
    /// Timeline: 0 to 0.3s fade in and rise 10 units; 0.3 to 0.8s fly to finalPos; fade out from
    /// 0.6 to 0.8s; then callback and despawn. SetUpdate(true) keeps every tween running on
    /// unscaled time.
    /// </summary>
    public void showSupply(SupplyType t, Vector3 worldPos, float delta, float final)
    {
        RectTransform supply;
        UnityEngine.Events.UnityAction callBack;
        // Screen pixels turned into UI units measured from the screen centre, as the targets below.
        initPos = (Vector2)Camera.main.WorldToScreenPoint(worldPos) / common.UIModule.instance.scale
            - new Vector2(common.UIModule.instance.actualWidth, common.UIModule.instance.actualHeight) * 0.5f;
        // Half the UI height, so y = h is the top edge in the centred frame; with actualHeight
        // 1080, h is 540 and the bullet target is (400, 450).
        float h = common.UIModule.instance.actualHeight * 0.5f;
        Vector2 finalPos;
        switch (t)
        {
            case SupplyType.BULLET:
                supply = bulletSupply;
                finalPos = new Vector2(400f, h - 90f);
                callBack = GameManager.instance.refreshBullet;
                break;
            case SupplyType.GAS:
                supply = gasSupply;
                finalPos = new Vector2(950f, h);
                callBack = GameManager.instance.actionSequence.supplyFloatGroup.onSupply;
                break;
            // Any type other than BULLET and GAS is treated as the slow-time supply.
            default:
                supply = slowSupply;
                finalPos = new Vector2(-404f, -h + 66f);
                callBack = GameManager.instance.refreshSlowTime;
                break;
        }

        // Until here supply holds the template; its transform is the pool key, and supply is then
        // replaced by the spawned copy.
        supply = GameManager.instance.gamePool.Spawn(supply.transform).GetComponent<RectTransform>();
        supply.SetParent(hurtRoot, false);
        supply.GetComponent<Text>().text = delta.ToString();
        CanvasGroup cg = supply.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        DOTween.To(() => { return cg.alpha; }, (x) => cg.alpha = x, 1f, 0.3f)
            .SetUpdate(true);
        // The flight tween's getter is read when it starts after its 0.3s delay, so it flies on
        // from wherever the rise ended.
        supply.anchoredPosition = initPos;
        DOTween.To(() => { return supply.anchoredPosition; }, (x) => supply.anchoredPosition = x, initPos + new Vector2(0f, 10f), 0.3f)
                .SetUpdate(true);
        DOTween.To(() => { return supply.anchoredPosition; }, (x) => supply.anchoredPosition = x, finalPos, 0.5f)
        .SetDelay(0.3f).SetUpdate(true);
        // The callback runs before the despawn, so the HUD value refreshes only once the label has
        // arrived.
        DOTween.To(() => { return cg.alpha; }, (x) => cg.alpha = x, 0, 0.2f)
            .SetUpdate(true)
            .SetDelay(0.6f)
            .onComplete = () =>
            {
                callBack();
                GameManager.instance.gamePool.Despawn(supply.transform);
            };
    }

    /// <summary>
    /// The coin group is placed at hurtRoot's origin, and CoinGroup.show does all the positioning
    /// that follows.
    /// </summary>
    public void showDeadCoin(Soldier s)
    {
        var go = GameManager.instance.gamePool.Spawn(coinGroup);
        go.SetParent(hurtRoot, false);
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        go.GetComponent<CoinGroup>().show(s);
    }
}
