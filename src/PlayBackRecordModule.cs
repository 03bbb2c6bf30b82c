using System.Collections.Generic;

/// <summary>
/// Records what the current step has changed (soldiers, wounds) so that it can be played back
/// after the player is hit.
/// </summary>
public class PlayBackRecordModule
{
    private static PlayBackRecordModule _instance;
    public static PlayBackRecordModule instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayBackRecordModule();
            }
            return _instance;
        }
    }

    private List<IPlayBack> _list = new List<IPlayBack>();

    /// <summary>
    /// With unique, an item already recorded is not added again. Returns true only when it was
    /// added.
    /// </summary>
    public bool addPlayback(IPlayBack item, bool unique)
    {
        if (unique && _list.Contains(item))
        {
            return false;
        }
        _list.Add(item);
        return true;
    }

    /// <summary>
    /// Plays back everything recorded and clears the record; the list is emptied first, so what
    /// playing back records again starts a new record.
    /// </summary>
    public void playBack()
    {
        IPlayBack[] items = _list.ToArray();
        _list.Clear();
        foreach (IPlayBack item in items)
        {
            item.playBack(false);
        }
    }

    public void clear()
    {
        _list.Clear();
    }
}
