/*
 * Inside the block, power gain is scaled by the percent entry at climbCount modulo its length;
 * climbCount 3 gives index 1, so power * 1.1. Leaving resets it.
 */
using UnityEngine;

public class StatusAilmentBlockRoughness : StatusAilmentBlock {

    public float[] percent = new float[] { 0.5f, 1.1f };

    protected override void Begin(Girl girl) {

        girl.ChangeGetPowerFunc(
            (float power, int climbCount) =>
                power * percent[climbCount % percent.Length]);
    }

    protected override void End(Girl girl) {
        girl.ResetGetPowerFunc();
    }
}
