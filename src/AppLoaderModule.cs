using UnityEngine;

/// <summary>
/// Each scene's scene loader. Its loading screen stays hidden until loadScene shows it; the screen's
/// LoadingView then loads sceneToLoad and, when the old scene goes, calls onSceneLoaded.
/// </summary>
public class AppLoaderModule : MonoBehaviour
{
    private static AppLoaderModule _instance;
    public static AppLoaderModule instance
    {
        get { return _instance; }
    }

    public LoadingView loadingView;
    public string sceneToLoad;

    void Awake()
    {
        _instance = this;
        loadingView.gameObject.SetActive(false);
    }

    public void loadScene(string sceneName)
    {
        sceneToLoad = sceneName;
        loadingView.gameObject.SetActive(true);
    }

    /// <summary>
    /// The new scene starts at normal speed, even if the old one was left slowed or paused.
    /// </summary>
    public void onSceneLoaded()
    {
        Time.timeScale = 1;
    }
}
