// Stand-in for the Vungle ad service: what onAdFinishedEvent reports about the ad that ended.
public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}
