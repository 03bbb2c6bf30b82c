// Stand-in for the Vungle ad service: an ad is always available and plays as an empty ad that starts at once and ends,
// as a completed view, on the next frame the host runs.
using System;
using UnityEngine;

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void setSoundEnabled(bool isEnabled) { } // the empty ad makes no sound
    public static bool isAdvertAvailable() => true;

    public static void playAd()
    {
        onAdStartedEvent?.Invoke();
        int started = Time.frameCount;
        Action end = null;
        end = () =>
        {
            if (Time.frameCount == started) return;
            EngineHost.frame -= end;
            onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true });
        };
        EngineHost.frame += end;
    }
}
