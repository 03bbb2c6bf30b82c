/*
 * Plays background music and short effect sounds, with mute flags loaded from PlayerPrefs in Awake
 * and the first instance registered on GameManager.instance.audioController. Background music uses
 * two AudioSources: when a new track starts, the old source fades out while the other plays.
 * _curTween tracks the running volume tween so it can be killed before another starts. Effect
 * sounds spawn audioPrefab copies from GameManager's gamePool; play despawns them itself once they
 * finish, while customPlay hands the source back and leaves despawning to stop.
 */
using PathologicalGames;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 音频管理器
/// </summary>
public class AudioController : MonoBehaviour
{
    public AudioSource bgMusic, backUpBgMusic;
    public Transform audioPrefab;
    /// <summary>
    /// 播放音频的对象池
    /// </summary>
    private SpawnPool pool;
    /// <summary>
    /// 音频是否静音(0为不静音)
    /// </summary>
    private int _musicSilence;
    private int _effectSilence;

    private float _globalVol;
    private float _effectVol;
    public float globalVol {
        get { return _globalVol; }
    }
    public int musicSilence {
        get {
            return _musicSilence;
        }
    }
    public int effectSilence {
        get {
            return _effectSilence;
        }
    }
    /// <summary>
    /// 记录当前的bgmusic tween
    /// </summary>
    private Tweener _curTween;
    private void Awake() {
        // Only the first instance registers and loads settings; later ones return early, so their
        // volumes stay at the default 0.
        if(GameManager.instance.audioController != null) {
            return;
        }
        GameManager.instance.audioController = this;
        _musicSilence = PlayerPrefs.GetInt(Config.CACHE_MUSIC_ON, 0);
        // A stored flag of 0 means sound on, giving volume 1; a flag of 1 means muted, giving
        // volume 0.
        _globalVol = _musicSilence == 0 ? 1 : 0;
        _effectSilence = PlayerPrefs.GetInt(Config.CACHE_EFFECT_ON, 0);
        _effectVol = _effectSilence == 0 ? 1 : 0;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void playBg(AudioClip clip = null, float time = 0, bool isTween = true) {
        //如果当前有正在播放的bgtween，那么将其终止掉，以免在之前的tween执行时立即关闭当前bgmusic
        if(_curTween != null) {   
            _curTween.Kill();
            _curTween = null;
        }

        // The playing source fades to 0 over time seconds and then stops, and the two sources swap
        // roles so the new clip starts on the other one. The same time value also serves as the
        // start offset below.
        if (bgMusic.isPlaying && isTween)
        {
            // Copied to a local so the tween lambdas keep pointing at the fading source after
            // bgMusic is reassigned.
            var curMusic = bgMusic;
            _curTween = DOTween.To(() => curMusic.volume, x => curMusic.volume = x, 0, time).OnComplete(() => curMusic.Stop());
            bgMusic = backUpBgMusic;
            backUpBgMusic = curMusic;
        }
        bgMusic.volume = _globalVol;
		if (clip != null) {
			bgMusic.clip = clip;
		}
        // Wraps the start offset into the clip: for a 60 s clip, time 130 becomes 130 % 60 = 10.
        if (bgMusic.clip != null && bgMusic.clip.length > 0 && time > bgMusic.clip.length) {
            time = time % bgMusic.clip.length;
        }
		bgMusic.time = time;
		bgMusic.Play();
	}

	public void changeBgSpeed(float speed) {
		bgMusic.pitch = speed;
	}

	/// <summary>
	/// 初始化对象池
	/// </summary>
	private void initPool() {
		if (pool == null) {
			pool = GameManager.instance.gamePool;
		}
		// Registers an audioPrefab pool with 8 preloaded instances the first time only.
		if (pool.GetPrefabPool(audioPrefab) == null) {
			PrefabPool p = new PrefabPool(audioPrefab);
			p.preloadAmount = 8;	
			pool.CreatePrefabPool(p);
		}
	}

	/// <summary>
	/// 播放特效音频
	/// </summary>
	public void play(AudioClip audio) {
		initPool();
		Transform g = pool.Spawn(audioPrefab);
        
        AudioSource source = g.GetComponent<AudioSource>();
        source.volume = _effectVol;
		source.clip = audio;
		source.loop = false;
		source.Play();
		// Returns the spawned object to the pool once its source stops playing.
		StartCoroutine(ListForAudioStop(source));
	}

    public void play(string audioName) {
        play(Resources.Load<AudioClip>("audio/" + audioName));
    }

	/// <summary>
	/// 播放特效音乐并返回AudioSource
	/// </summary>
	public AudioSource customPlay(AudioClip clip) {
		initPool();
		// Unlike play, loop is left as it was and no coroutine watches the source, so the caller
		// must pass it to stop.
		var go = pool.Spawn(audioPrefab);
        var source = go.GetComponent<AudioSource> ();
        source.volume = _effectVol;
		source.clip = clip;
		source.Play();
		return source;
	}

	/// <summary>
	/// 终止播放以customplay生成的AudioSource
	/// </summary>
	public void stop(AudioSource a) {
		a.Stop();
		// Uses the pool set up by initPool, so the source must come from customPlay.
		pool.Despawn(a.transform);
	}

	/// <summary>
	/// A time of zero or less stops at once; a positive time fades the volume to 0 over that many
	/// seconds, then stops.
	/// </summary>
	public void stopBg(float time = -1) {
        if(_curTween != null) {
            _curTween.Kill();
        }
		if (time <= 0) {
			bgMusic.Stop();
		}
		else {
			_curTween = DOTween.To(() => bgMusic.volume, x => bgMusic.volume = x, 0, time).OnComplete(() => {
				bgMusic.Stop();
                _curTween = null;
			});
		}
	}
    /// <summary>
    /// 复原被停止播放的BGMusic，time为复原过程所花时间
    /// </summary>
    /// <param name="time"></param>
    public void recoverBg(float time = -1) {
        if(_curTween != null) {
            _curTween.Kill();
        }
        bgMusic.Play();
        // Playback resumes at the current volume, which is 0 after a faded stopBg, and then rises
        // to _globalVol over time seconds.
        _curTween = DOTween.To(() => bgMusic.volume, x => bgMusic.volume = x, _globalVol, time).OnComplete(() => {
            _curTween = null;
        });
    }
    /// <summary>
    /// 调整背景音量
    /// </summary>
    /// <param name="vol"></param>
    /// <param name="time"></param>
    public void setBgVolume(float vol, float time = 0) {
        // While music is muted, volume changes are ignored so the mute holds.
        if (_globalVol == 0) {
            return;
        }
		if (time <= 0) {
			bgMusic.volume = vol;
		}
		else {
			_curTween = DOTween.To(() => bgMusic.volume, x => bgMusic.volume = x, vol, time);
		}
    }
    #region 播放广告之前的前置操作
    /// <summary>
    /// 在播放广告之前的操作
    /// </summary>
    public void onPlayAd() {
        bgMusic.Pause();

    }
    /// <summary>
    /// 广告播放完毕之后要执行的代码
    /// </summary>
    public void onPlayAdComplete() {
        bgMusic.UnPause();
    }
    
    #endregion
	public void onClickMusicBtn() {
        // Flips the mute flag, saves it, applies the new volume and restarts playback; Vungle ad
        // sound follows the same setting.
        _musicSilence = _musicSilence == 0 ? 1 : 0;
        _globalVol = _musicSilence == 0 ? 1 : 0;
        Vungle.setSoundEnabled(_musicSilence == 0 ? true : false);
        PlayerPrefs.SetInt(Config.CACHE_MUSIC_ON, _musicSilence);
        bgMusic.volume = _globalVol;
		bgMusic.Play();
	}

	public void onClickEffectBtn() {
        _effectSilence = _effectSilence == 0 ? 1 : 0;
        // Only affects sources spawned later; sounds already playing keep their volume.
        _effectVol = _effectSilence == 0 ? 1 : 0;
        
        PlayerPrefs.SetInt(Config.CACHE_EFFECT_ON, _effectSilence);
	}
    /// <summary>
    /// 等待音频播放完毕
    /// </summary>
    private IEnumerator ListForAudioStop(AudioSource src) {
        // Skips one frame, then polls each frame until the source stops or is destroyed, and
        // despawns it if it still exists.
        yield return null;
		while(src != null && src.isPlaying) {
			yield return null;
		}
        if(src != null)
		    pool.Despawn(src.transform);
	}

    public void destroy() {
        // Stops pending despawn coroutines; sources they were watching stay spawned.
        StopAllCoroutines();
    }
}
