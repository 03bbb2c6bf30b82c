namespace common
{
    /// <summary>
    /// A listener of TimerManager, called once a frame while it is registered.
    /// </summary>
    public interface ITimerEvent
    {
        void onUpdate();
    }
}
