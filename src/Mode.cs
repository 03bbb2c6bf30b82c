/// <summary>
/// Game mode: classic is the story through the level lists, and the default of an unset field.
/// </summary>
public enum Mode
{
    classic,
    Survival
}
