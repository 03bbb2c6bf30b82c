using System.Collections.Generic;

/// <summary>
/// The throws in flight, so that the level can stop them all when the player is hit.
/// </summary>
public class ThrowStuffManager
{
    private static ThrowStuffManager _instance;
    public static ThrowStuffManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ThrowStuffManager();
            }
            return _instance;
        }
    }

    private List<ThrowStuff> _stuffList = new List<ThrowStuff>();

    public void addStuff(ThrowStuff stuff)
    {
        if (!_stuffList.Contains(stuff))
        {
            _stuffList.Add(stuff);
        }
    }

    public void removeStuff(ThrowStuff stuff)
    {
        _stuffList.Remove(stuff);
    }

    /// <summary>
    /// Each throw's stop removes it from the list, so the list is walked on a copy.
    /// </summary>
    public void stopAll()
    {
        foreach (ThrowStuff stuff in _stuffList.ToArray())
        {
            stuff.stop();
        }
    }

    /// <summary>
    /// Forgets the throws of a scene that is gone.
    /// </summary>
    public void clear()
    {
        _stuffList.Clear();
    }
}
