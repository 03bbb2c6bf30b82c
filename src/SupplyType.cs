/// <summary>
/// What a soldier drops when killed. Soldier.setHeadType turns RANDOM into 1 or 2, so BULLET is 1
/// and SLOW 2.
/// </summary>
public enum SupplyType
{
    NULL = 0,
    BULLET = 1,
    SLOW = 2,
    RANDOM,
    GAS
}
