/*
 * Loading screen that loads AppLoaderModule's sceneToLoad asynchronously with activation held
 * back. The bar advances at most one percent per frame toward the real progress, and the scene
 * activates when the bar reaches 100. AppLoaderModule is notified when this view is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// 作为场景转移时过渡所需的loadingUI
/// </summary>
public class LoadingView : MonoBehaviour
{
    /// <summary>
    /// 当前正在加载的操作
    /// </summary>
    private AsyncOperation _curLoading;
    /// <summary>
    /// 当前进度条走的程度
    /// </summary>
    private int _nowprocess;

    public Bar loadingBar;
    public RectTransform bullet;
    private void Start()
    {
        loadingBar.maxVal = 100;

        StartCoroutine(loadScene());
        bullet.anchoredPosition = Vector2.zero;
        loadingBar.isShowTxt = false;
        loadingBar.setText(string.Empty);
    }


    private void Update() {
        uint val;
        // Unity holds progress at 0.9 while activation is blocked, so anything from 0.9 counts as
        // 100; a progress of 0.45 gives 45.
        if(_curLoading.progress < 0.9f) {
            val = (uint)(_curLoading.progress * 100);
        }
        else
            val = 100;
        if(_nowprocess < val) {
            // Rises by one per frame, so the bar needs at least 100 frames.
            ++_nowprocess;
        }
        loadingBar.val = _nowprocess;
        if(_nowprocess == 100) {
            _curLoading.allowSceneActivation = true;
        }
    }

    private IEnumerator loadScene() {
        
        _curLoading = SceneManager.LoadSceneAsync(AppLoaderModule.instance.sceneToLoad);
        _curLoading.allowSceneActivation = false;
        yield return _curLoading;
    }

    private void OnDestroy() {
        AppLoaderModule.instance.onSceneLoaded();
    }
}
