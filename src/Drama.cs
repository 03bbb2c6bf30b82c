/*
 * A base component for scripted cutscenes. startDrama moves rendering from the main camera to a
 * dedicated drama camera, starts the animator and notifies the game manager. endDrama reverses
 * this and deactivates the object. Between the two, callers use the audio, role and talk helpers.
 * startDrama must run first, because endDrama restores the culling mask and post effects that
 * startDrama saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drama : MonoBehaviour {

    public Animator ani;
    public Camera dramaCamera;
    public SoldierAnimation curSoldier;
    public SoldierStateMachine curMachineSoldier;
    public SpriteRenderer curRenderer;
    public AudioClip[] audios;
    /// <summary>
    /// Holds the last source started for each audios index by playAudio or playAudioLoop. A replay
    /// at the same index overwrites the entry, so StopAudio only reaches the newest source for that
    /// index.
    /// </summary>
    Dictionary<int, AudioSource> audioSources = new Dictionary<int, AudioSource>();
    
    ProjZombie.Decal _decal;
    GunReflection _reflection;

    /// <summary>
    /// Main camera culling mask saved by startDrama and restored by endDrama; it is zero until
    /// startDrama has run.
    /// </summary>
    int cullingmask;
    public virtual void init () {

    }
    /// <summary>
    /// Turns off looping before asking the audio controller to stop the source. An index that was
    /// never played is ignored, and the entry stays in the dictionary.
    /// </summary>
    public void StopAudio(int idx) {
        AudioSource source;
        if (audioSources.TryGetValue(idx, out source)) {
            source.loop = false;
            GameManager.instance.audioController.stop(source);
        }
    }
    public void playBg(int idx) {
        GameManager.instance.audioController.playBg(audios[idx], 0f, true);
    }
    /// <summary>
    /// idx must be a valid index into audios.
    /// </summary>
    public void playAudio (int idx) {
        var audioSource= GameManager.instance.audioController.customPlay(audios[idx]);
        audioSource.loop = false;
        if(!audioSources.ContainsKey(idx))
            audioSources.Add(idx, audioSource);
        else {
            audioSources[idx] =audioSource;
        }
    }
    public void playAudioLoop(int idx) {
      var audioSource=  GameManager.instance.audioController.customPlay(audios[idx]);
        audioSource.loop = true;
        if (!audioSources.ContainsKey(idx))
            audioSources.Add(idx, audioSource);
        else {
            audioSources[idx] = audioSource;
        }
    }
    public void recoverBgMusic() {
        GameManager.instance.audioController.recoverBg(0.3f);
    }
    public void stopBgMusic() {
        GameManager.instance.audioController.stopBg(0.3f);
    }
    public void changeBgMusicVol(float vol) {
        GameManager.instance.audioController.setBgVolume(vol,1);
    }
    public void setRenderOrderInLayer(int order) {
        curRenderer.sortingOrder = order;
    }
    /// <summary>
    /// Initializes the sprite animation from its own SoldierSpriteData the first time aniData is
    /// missing.
    /// </summary>
    public void playSpriteRole(RoleActions a) {
        if (curSoldier.aniData == null) {
            curSoldier.init(curSoldier.GetComponent<SoldierSpriteData>());
        }
        curSoldier.play(a, -1, false, null, null);
    }
    public void playMachineRole(RoleActions a) {
        curMachineSoldier.play(a, -1, false, null, null);
    }

    public virtual void startDrama () {
        // The mask must be read before it is zeroed below. The drama camera copies the field of
        // view so the framing matches the gameplay view.
        cullingmask = Camera.main.cullingMask;
        dramaCamera.fieldOfView = Camera.main.fieldOfView;
        dramaCamera.enabled = true;
        ani.SetInteger("isPlaying", 1);
        ani.enabled = true;
        GameManager.instance.startDrama();
        // A zero mask makes the main camera draw nothing while the drama camera renders.
        Camera.main.cullingMask = 0;
        // These components are cached so endDrama re-enables exactly the ones found here; either
        // may be absent.
        _decal = Camera.main.GetComponent<ProjZombie.Decal>();
        _reflection = Camera.main.GetComponent<GunReflection>();
        if (_decal != null) {
            _decal.enabled = false;
        }
        if (_reflection != null) {
            _reflection.enabled = false;
        }

    }
    public virtual void endDrama () {
        ani.enabled = false;
        dramaCamera.enabled = false;
        Camera.main.cullingMask = cullingmask;
        if (_decal != null) {
            _decal.enabled = true;
        }
        if (_reflection != null) {
            _reflection.enabled = true;
        }
        gameObject.SetActive(false);
        GameManager.instance.endDrama();

    }
    public virtual void machineTalk (string txt) {
        GameManager.instance.mainUI.talk(txt);
    }

    /// <summary>
    /// idx is a key into the DataManager document. The line stays on screen until talkEnd.
    /// </summary>
    public void talkByIdx(string idx) {
        GameManager.instance.mainUI.talkNoDisappear(common.DataManager.instance.doc[idx].ToString());
    }
    public void talkEnd() {
        GameManager.instance.mainUI.endTalk();
    }
}
