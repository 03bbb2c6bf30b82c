/*
 * One level tile in LevelView. Setting sceneData loads the tile's sprite, sizes the image to it,
 * tints it and sets its localized name. Setting isOpen switches between a locked grayscale look
 * and a colour-add material carrying the scene tint. Clicking an open tile while root accepts
 * touches records the current level, loads its scene, stops the background music over 0.5s and
 * plays the button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUnit : MonoBehaviour
{
    public Image img;
    public GameObject lockimg;
    public int level;
    public int levelIdx;
    public LevelView root;
    public Text nameTxt;

    bool _isOpen;
    /// <summary>
    /// Set sceneData before this, because the open branch reads _sceneData.imgColor; LevelView.show
    /// assigns them in that order.
    /// </summary>
    public bool isOpen
    {
        set
        {
            _isOpen = value;
            if (value)
            {
                lockimg.SetActive(false);
                img.material = GameManager.instance.prefabSetting.imgColorAdd;
                img.color = _sceneData.imgColor;
            }
            else
            {
                lockimg.SetActive(true);
                img.color = Color.white;
                img.material = GameManager.instance.prefabSetting.imgGrayScale;
            }
        }
    }

    SceneUnit _sceneData;

    public SceneUnit sceneData
    {
        set
        {
            _sceneData = value;
            // The resource at spritePath must carry a SpriteRenderer. The image is then sized to
            // that sprite's texture rect in pixels.
            img.sprite = Resources.Load<SpriteRenderer>(_sceneData.spritePath).sprite;
            img.rectTransform.sizeDelta = new Vector2(img.sprite.textureRect.width, img.sprite.textureRect.height);
            img.color = _sceneData.imgColor;
            nameTxt.text = common.DataManager.instance.doc[_sceneData.title].ToString();
        }
    }

    public void onclick()
    {
        if (!_isOpen) return;
        if (!root.touchEnable) return;

        SceneSetting.instance.setCurLevel(level, levelIdx);
        AppLoaderModule.instance.loadScene(_sceneData.sceneName);
        GameManager.instance.audioController.stopBg(0.5f);
        GameManager.instance.audioController.play(GameManager.instance.setting.btnAudio);
    }

    /// <summary>
    /// Drops the reference back to the list view.
    /// </summary>
    public void OnDestroy(){
        root = null;
    }
}
