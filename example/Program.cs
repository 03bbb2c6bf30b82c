// The start: does the engine's part for the game's first minute: the menu, Play, the loading and the first level,
// played through by tapping each soldier.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// PlayerPrefs go to a new file in the temp folder (removed at the end), or to the file named
    /// by --prefs FILE, kept between runs (a player with a saved game gets the mode menu on Play).
    /// </summary>
    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--prefs");
        bool keep = at >= 0 && at + 1 < args.Length;
        PlayerPrefs.path = keep ? args[at + 1] : Path.Combine(Path.GetTempPath(), "example-prefs-" + Guid.NewGuid().ToString("N") + ".json");

        OpenningView menu = null;
        ActionSequence level = null;
        Scenes.Register();
        EngineHost.RegisterScene(Config.SceneName.Openning.ToString(), () => menu = Scenes.Openning());
        string first = SceneSetting.instance.easyList[0].sceneName;
        EngineHost.RegisterScene(first, () => level = Scenes.Level(2, 2));

        SceneManager.LoadSceneAsync(Config.SceneName.Openning.ToString());
        while (menu == null) EngineHost.Step();
        EngineHost.Run(2.5f);
        Console.WriteLine("[menu] scene " + SceneManager.GetActiveScene().name + ", alpha " + menu.cg.alpha.ToString("0.0")
            + ", logo at " + menu.roleImg.anchoredPosition.y);
        Console.WriteLine("[menu] " + menu.shopText.text + " | " + menu.weaponText.text + " | coins " + menu.coin.scoreTxt.text);
        Console.WriteLine("[menu] gift " + (BackgroundTimeCount.instance.giftAvailable ? "ready" : "in " + menu.giftText.text));

        Console.WriteLine("[tap] Play");
        Pointer.Tap(menu.play);
        float shown = 0;
        while (level == null)
        {
            EngineHost.Step();
            LoadingView loading = AppLoaderModule.instance != null ? AppLoaderModule.instance.loadingView : null;
            if (loading != null && loading.gameObject.activeSelf && loading.loadingBar.val >= shown + 25)
            {
                shown = loading.loadingBar.val;
                Console.WriteLine("[loading] " + shown + "%");
            }
        }
        Console.WriteLine("[level] scene " + SceneManager.GetActiveScene().name);

        SceneTitle title = GameManager.instance.mainUI.sceneTitle;
        SuccessView success = GameManager.instance.mainUI.successView;
        var seen = new HashSet<Soldier>();
        string lastTitle = null, printed = null;
        int step = -1;
        // Until the success view has shown its result and its next button.
        for (int frame = 0; frame < 60 * 20 && !(success.gameObject.activeSelf && success.nextBtn.alpha >= 1); frame++)
        {
            EngineHost.Step();
            string t = title.titleText.text + " / " + title.titleText2.text;
            // While it types, every 6th frame; then the settled title.
            if (title.gameObject.activeSelf && t != printed && t != " / " && (t != lastTitle ? frame % 6 == 0 : true))
            {
                Console.WriteLine("[title] " + (printed = t));
            }
            lastTitle = t;
            if (level.actionIdx != step && level.actionIdx < level._actionList.Count)
            {
                step = level.actionIdx;
                Console.WriteLine("[step] " + step + ", camera to z " + level._actionList[step].endVal.z);
            }
            foreach (Soldier s in level.GetComponentsInChildren<Soldier>())
            {
                if (s.shown && seen.Add(s))
                {
                    Vector3 p = s.transform.position;
                    Console.WriteLine("[soldier] " + s.name + " in at (" + p.x + ", " + p.y + ", " + p.z + "), hp " + s.hp);
                }
                if (s.isAllowedHurt())
                {
                    Shoot(s);
                }
            }
        }
        Console.WriteLine("[success] level " + success.levelName.text + ": time " + success.timeTfs[0].text + ", combo "
            + success.comboTfs[0].text + ", score " + success.scoreTfs[0].text + ", coins " + success.coin.scoreTxt.text + ", " + success.BestTf.text);
        if (!keep) File.Delete(PlayerPrefs.path);
        Console.WriteLine("[end]");
        return 0;
    }

    /// <summary>
    /// Taps the middle of the soldier's collider on the screen for one frame, as a player would.
    /// </summary>
    static void Shoot(Soldier s)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(s.transform.TransformPoint(s.GetComponent<BoxCollider>().center));
        int hp = s.hp, coins = GameManager.instance.setting.myCoin;
        Pointer.Tap(p);
        Console.WriteLine("[shot] at (" + p.x.ToString("0") + ", " + p.y.ToString("0") + "): " + s.name + " hit for " + (hp - s.hp)
            + (s.alive ? ", hp " + s.hp : ", killed, coins " + GameManager.instance.setting.myCoin + " (+" + (GameManager.instance.setting.myCoin - coins) + ")"));
    }
}
