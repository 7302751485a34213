/*
 * Replaces five Girl movement values with this block's own while she is inside. Begin saves her
 * previous values and End restores them.
 */
using UnityEngine;

public class StatusAilmentBlockSlip : StatusAilmentBlock {
    /// <summary>
    /// Set from the project's gravity y at construction, halved.
    /// </summary>
    public float gravity = Physics.gravity.y * 0.5f;
    public float power = 5f;
    public float withstandTime = 0f;
    public float fatiguePower = 5f;
    public float fatigueWithstandTime = 0f;

    /// <summary>
    /// The block holds one saved set, so End restores whatever the latest Begin on this block
    /// saved. The base enable flag keeps a second entry from overwriting it before an exit.
    /// </summary>
    private float tmpGravity;
    private float tmpPower;
    private float tmpWithstandTime;
    private float tmpFatiguePower;
    private float tmpFatigueWithstandTime;

    protected override void Begin(Girl girl) {

        // 状態異常前の状態を退避する。
        tmpGravity = girl.gravity;
        tmpPower = girl.power;
        tmpWithstandTime = girl.withstandTime;
        tmpFatiguePower = girl.fatiguePower;
        tmpFatigueWithstandTime = girl.fatigueWithstandTime;

        girl.gravity = gravity;
        girl.power = power;
        girl.withstandTime = withstandTime;
        girl.fatiguePower = fatiguePower;
        girl.fatigueWithstandTime = fatigueWithstandTime;
    }

    protected override void End(Girl girl) {

        // 状態異常前の状態を設定する。
        girl.gravity = tmpGravity;
        girl.power = tmpPower;
        girl.withstandTime = tmpWithstandTime;
        girl.fatiguePower = tmpFatiguePower;
        girl.fatigueWithstandTime = tmpFatigueWithstandTime;
    }
}
