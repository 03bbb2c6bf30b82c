/// <summary>
/// Difficulty; its int value is the level number SceneSetting.setCurLevel takes (0 easy).
/// </summary>
public enum Level
{
    Easy,
    Normal,
    Hard
}
