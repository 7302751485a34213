/*
 * Makes the girl heavier while active. Initialize saves five of the girl's climbing values and
 * writes this component's values in their place. It then switches the fat animation on and
 * restarts the particle effect at the girl. Destruct writes the saved values back, switches the
 * animation off and replays the effect. The save must happen before the overwrite, or Destruct
 * would restore the overridden values.
 */
using UnityEngine;

/// <summary>
/// 追加効果：重さ
/// </summary>
public class Overweight : StatusAilment
{
    public ParticleSystem effect;

    public Girl girl;

    public GirlAnimation girlAnimation;

    /// <summary>
    /// しがみつき時間
    /// </summary>
    public float withstandTime = 0.0f;

    /// <summary>
    /// 重力加速度
    /// </summary>
    public float gravity = Physics.gravity.y * 0.5f;

    /// <summary>
    /// 一度に登る力
    /// </summary>
    public float power = 10.0f;

    /// <summary>
    /// 疲労中の一度に登る力
    /// </summary>
    public float fatiguePower = 10.0f;

    /// <summary>
    /// 疲労中のしがみつき時間
    /// </summary>
    public float fatigueWithstandTime = 0.0f;

    /// <summary>
    /// 一時保存用
    /// </summary>
    float tmpGravity, tmpPower, tmpWithstandTime, tmpFatiguePower, tmpFatigueWithstandTime;

    void Awake()
    {
        // Sorting order 1 draws the particles above renderers left at order 0 in the same sorting
        // layer.
        effect.GetComponent<ParticleSystemRenderer>().sortingOrder = 1;
    }

    protected override void Initialize()
    {
        // 状態保存
        tmpGravity = girl.gravity;
        tmpPower = girl.power;
        tmpWithstandTime = girl.withstandTime;
        tmpFatiguePower = girl.fatiguePower;
        tmpFatigueWithstandTime = girl.fatigueWithstandTime;
        // 新状態をセット
        girl.gravity = gravity;
        girl.power = power;
        girl.withstandTime = withstandTime;
        girl.fatiguePower = fatiguePower;
        girl.fatigueWithstandTime = fatigueWithstandTime;

        girlAnimation.Fat = true;

        effect.transform.position = girl.transform.position;
        // Clear before Play restarts the burst at the girl's current position instead of
        // continuing an earlier one.
        effect.Clear();
        effect.Play();
    }

    protected override void Destruct()
    {
        // 状態を戻す
        girl.gravity = tmpGravity;
        girl.power = tmpPower;
        girl.withstandTime = tmpWithstandTime;
        girl.fatiguePower = tmpFatiguePower;
        girl.fatigueWithstandTime = tmpFatigueWithstandTime;

        girlAnimation.Fat = false;

        effect.transform.position = girl.transform.position;
        effect.Clear();
        effect.Play();
    }
}
