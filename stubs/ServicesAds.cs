// Stand-in for the Vungle ad service: an ad is always available and plays as an empty ad that starts and ends at once,
// as a completed view.
using System;

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void setSoundEnabled(bool isEnabled) { } // the empty ad makes no sound
    public static bool isAdvertAvailable() => true;

    public static void playAd()
    {
        onAdStartedEvent?.Invoke();
        onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true });
    }
}
