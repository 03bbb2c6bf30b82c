/// <summary>
/// Why the player was hurt.
/// </summary>
public enum DeadReason
{
    Attack,
    Hostage,
    ThrowStuff,
    WarningBomb
}
