/*
 * While active, the girl's power function scales each climb's power by percents in turn, 0.8 then
 * 1.2 and so on by climbCount; Destruct calls ResetGetPowerFunc.
 */
using UnityEngine;

/// <summary>
/// 追加効果：ざらつき
/// </summary>
public class Roughness : StatusAilment
{
    public Girl girl;

    public float[] percents = new float[] { 0.8f, 1.2f };

    protected override void Initialize()
    {
        girl.ChangeGetPowerFunc((power, climbCount) =>
        {
            return power * percents[climbCount % percents.Length];
        });
    }

    protected override void Destruct()
    {
        girl.ResetGetPowerFunc();
    }
}
