/// <summary>
/// Something recorded to be played back after the player is hit; completeImediatly skips straight
/// to the end.
/// </summary>
public interface IPlayBack
{
    void playBack(bool completeImediatly);
}
