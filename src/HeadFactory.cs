/*
 * Hands out IHead overlays for soldiers through a static instance set in Awake. init registers
 * gamePool pools for the HP bar and the hostage head. getHead spawns from gamePool by headType, or
 * returns the one shared bossBar, then calls init with the soldier and root.
 */
using UnityEngine;
using PathologicalGames;

public class HeadFactory : MonoBehaviour {
    public RectTransform barPrefab;
    public BossBar bossBar;
    public RectTransform hostageHead;
    public RectTransform bulletSupply;
    public RectTransform slowSupply;
    public Transform root;
    private static HeadFactory _instance;
    public static HeadFactory instance {
        get { return _instance; }
    }
    public void Awake() {
        _instance = this;
    }

    public void init() {
        // HP bars: 5 preloaded, limit 10; hostage heads: 3 preloaded, limit 5.
        PrefabPool prefabPool = new PrefabPool(barPrefab);
        prefabPool.preloadAmount = 5;
        prefabPool.limitAmount = 10;
        GameManager.instance.gamePool.CreatePrefabPool(prefabPool);
        prefabPool = new PrefabPool(hostageHead.transform);
        prefabPool.preloadAmount = 3;
        prefabPool.limitAmount = 5;
        GameManager.instance.gamePool.CreatePrefabPool(prefabPool);
    }
    public IHead getHead(Soldier s, headType t) {
        IHead head = null;
        switch (t) {
            case headType.NormalHP:
                head = GameManager.instance.gamePool.Spawn(barPrefab).GetComponent<SoldierBar>();
                break;
            case headType.BossHP:
                // One shared instance, re-initialised for each BossHP request.
                head = bossBar;
                break;
            case headType.Hostage:
                head = GameManager.instance.gamePool.Spawn(hostageHead).GetComponent<HostageHead>();
                break;
            case headType.BulletSupply:
                // Both supply prefabs are spawned through gamePool and read as HostageHead, but
                // init sets up pools only for barPrefab and hostageHead.
                head = GameManager.instance.gamePool.Spawn(bulletSupply).GetComponent<HostageHead>();
                break;
            case headType.SlowSupply:
                head = GameManager.instance.gamePool.Spawn(slowSupply).GetComponent<HostageHead>();
                break;
        }
        // A value outside the listed cases returns null without calling init.
        if(head!=null)
            head.init(s, root);
        return head;
    }
    public enum headType {
        NormalHP,
        BossHP,
        Hostage,
        BulletSupply,
        SlowSupply
    }
}
