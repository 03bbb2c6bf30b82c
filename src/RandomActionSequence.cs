/// <summary>
/// RandomActionSequence is an ActionSequence that scales each role's hp, speed and idle time by the
/// scene role count before setting up soldiers. When it passes the end of its actions it wraps the
/// index to zero, so the actions repeat endlessly.
/// </summary>
public class RandomActionSequence : ActionSequence
{
    public float hpIncreaseRate;

    protected void roleDataGrow()
    {
        for(int i = 0; i < roleData.Length; i++)
        {        
            // Each stat is basic × (1 + rate × count). For example, BasicHP 100, rate 0.1 and
            // count 5 give 150; hp is truncated to an int.
            roleData[i].hp = (int)(roleData[i].BasicHP * (1 + roleData[i].hpIncreaseRate * _sceneRoleCount));
            roleData[i].speed =  roleData[i].basicSpeed * (1 + roleData[i].speedIncreaseRate * _sceneRoleCount);
            roleData[i].idleTime = roleData[i].basicIdleTime * (1 + roleData[i].idleTimeIncreaseRate * _sceneRoleCount);
        }
    }
    protected override void setSoldierList(UnityEngine.Transform item)
    {
        roleDataGrow();
        base.setSoldierList(item);
    }

    /// <summary>
    /// The index wraps to zero, and the method always returns false.
    /// </summary>
    protected override bool checkActionIdx()
    {
        if (_actionIdx >= _actionList.Count)
        {
            _actionIdx = 0;
        }
        return false;
    }
}
