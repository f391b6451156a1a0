/*
 * Plays note clips through the object's audio source, but only while the sfx setting is 1 (an
 * unset setting reads as 1). It also mutes or unmutes the source when Signal reports an sfx
 * change, subscribing in Start and unsubscribing in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : App.Manager<SoundManager> {

    public AudioClip pitchWrong;
    public AudioClip[] pitch;

    void Awake() {
    }

    // Use this for initialization
    void Start () {
        Signal.onSettingChanged += settingSfxChangedHandler;
    }

    void OnDestroy() {
        Signal.onSettingChanged -= settingSfxChangedHandler;
    }

    public void playWrongPitch() {
        if (! isSettingSfxOn()) {
            return;
        }

        audio.PlayOneShot(pitchWrong);
    }

    public void playPitch(int index) {
        if (! isSettingSfxOn()) {
            return;
        }

        audio.PlayOneShot(pitch[index]);
    }

    public void playPitch(int[] pitches) {
        if (! isSettingSfxOn()) {
            return;
        }

        StartCoroutine(playMultiPitch(pitches));
    }

    /// <summary>
    /// Waits the delay and then plays each note at the given interval; [0, 2, 4] plays at 0.3 s,
    /// 0.42 s and 0.54 s. Each note checks the setting again through playPitch.
    /// </summary>
    IEnumerator playMultiPitch (int[] pitches, float delay = 0.3f, float interval = 0.12f) {

        yield return new WaitForSeconds(delay);

        for (int i = 0, count = pitches.Length; i < count; i ++) {
            playPitch(pitches[i]);
            yield return new WaitForSeconds(interval);
        }
    }

    bool isSettingSfxOn() {
        return Settings.getInt(Settings.Key.sfx, 1) == 1;
    }

    public void settingSfxChangedHandler(Settings.Key key) {
        if (key == Settings.Key.sfx) {
            // Muting the source also silences clips that are already playing.
            audio.mute = ! isSettingSfxOn();
        }
    }
}
