using System;

/// <summary>
/// Plays a Vungle ad and hands its start and its end to the caller that asked for it.
/// </summary>
public class MyVungleManager
{
    private static MyVungleManager _instance;
    public static MyVungleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyVungleManager();
            }
            return _instance;
        }
    }

    private Action _onStart;
    private Action<AdFinishedEventArgs> _onFinish;

    private MyVungleManager()
    {
        Vungle.onAdStartedEvent += () =>
        {
            if (_onStart != null) _onStart();
        };
        Vungle.onAdFinishedEvent += (args) =>
        {
            // Cleared first, so an ad played from the handler gets its own callbacks.
            var onFinish = _onFinish;
            _onStart = null;
            _onFinish = null;
            if (onFinish != null) onFinish(args);
        };
    }

    public void playAd(Action onStart, Action<AdFinishedEventArgs> onFinish)
    {
        _onStart = onStart;
        _onFinish = onFinish;
        Vungle.playAd();
    }
}
