/// <summary>
/// A soldier's animations; NULL means none. SoldierStateMachine plays the animator state of the
/// same name and sets the "status" parameter to the value.
/// </summary>
public enum RoleActions
{
    NULL,
    attack,
    die,
    hit,
    idle,
    jumpBegin,
    jump,
    laugh,
    talk,
    walk,
    attack2,
    call
}
