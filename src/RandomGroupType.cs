/// <summary>
/// The kind of a RandomPointGroup.
/// </summary>
public enum RandomGroupType
{
}
