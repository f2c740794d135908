using UnityEngine;

public partial class NationLogic
{
    /// <summary>Counts the timer down; true while it runs, then it starts again from the attack cooldown.</summary>
    public bool ShouldWait(ref float timer)
    {
        timer -= Time.deltaTime;
        if (timer > 0) return true;
        // The timer resets to the full cooldown, and a long frame's overshoot below zero is
        // dropped.
        timer = Const.ATTACK_COOLDOWN;
        return false;
    }
}
