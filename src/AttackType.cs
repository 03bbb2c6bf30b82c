/// <summary>
/// How a soldier or boss part attacks: hits the player at once, throws a stuff, calls its calling
/// list in, or drops warning bombs.
/// </summary>
public enum AttackType
{
    normal,
    throwStuff,
    calling,
    warning
}
