/*
 * A specific cutscene that adds a boss actor and extra sound cues to Drama. Its public methods
 * forward either to the boss DramaRole or to the audio controller.
 */
using UnityEngine;

public class TVBoss : Drama {
    public DramaRole boss;
    public GameObject tvInner;
    public AudioClip bossAudio;
    public AudioClip tvAudio;
    public AudioClip talkAudio;
    public AudioClip laughAudio;
    public AudioSource talkAudioObj;

    public void dramaPlay (RoleActions action) {
        boss.dramaPlay(action);
    }
    public void talk (string txt) {
       boss.talk(txt);
        // Only the latest talk clip's source is kept, so stopTalkAudio stops the most recent one.
        talkAudioObj= GameManager.instance.audioController.customPlay(talkAudio);
    }
    /// <summary>
    /// Same as talk, exposed under a second name.
    /// </summary>
    public void talk2 (string txt) {
        talk(txt);
    }
    public void setOrderInLayer (int order) {
        boss.setOrderInLayer(order);
    }
    public override void startDrama () {
        
        base.startDrama();
    }
    public void playTVAudio () {
        // stopBg only lowers the background volume to 0.3 before the TV clip plays.
        stopBg();
        GameManager.instance.audioController.play(tvAudio);
    }
    public void playLaughAudio () {
        GameManager.instance.audioController.play(laughAudio);
    }
    public void stopTVAudio() {
    }
    public void playBossAudio () {
        // The boss clip replaces the background music and loops.
        GameManager.instance.audioController.playBg(bossAudio, 0f, true);
    }

    public void stopBg() {
        GameManager.instance.audioController.setBgVolume(0.3f,1);
    }
    public void stopTalkAudio() {
        GameManager.instance.audioController.stop(talkAudioObj);
    }
    public void endDrama2() {
        // Same as endDrama, exposed under a second name.
        endDrama();
    }
    public void OnEnable () {
    }
    public void OnDisable() {

    }
}
