/*
 * Makes climbing slippery while active. Initialize saves five of the girl's climbing values,
 * writes this component's values over them and shows the effect animation. Destruct writes the
 * saved values back and plays "end", hiding the effect afterwards. ItemSlip only sets gravity,
 * power and withstandTime, so the fatigue values come from this component's own fields.
 */
using UnityEngine;

/// <summary>
/// 追加効果：滑り
/// </summary>
public class Slip : StatusAilment
{
    public Script_SpriteStudio_Root effectAnimation;

    public Girl girl;

    /// <summary>
    /// しがみつき時間
    /// </summary>
    public float withstandTime = 0.0f;

    /// <summary>
    /// 重力加速度
    /// </summary>
    public float gravity = Physics.gravity.y*0.5f;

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

        effectAnimation.gameObject.SetActive(true);
        // "wait" is started from the completion callback, so it only follows a finished "start"
        // animation.
        effectAnimation.AnimationPlay("start", 1, () =>
            {
                effectAnimation.AnimationPlay("wait", -1);
            });
    }

    protected override void Destruct()
    {
        // 状態を戻す
        girl.gravity = tmpGravity;
        girl.power = tmpPower;
        girl.withstandTime = tmpWithstandTime;
        girl.fatiguePower = tmpFatiguePower;
        girl.fatigueWithstandTime = tmpFatigueWithstandTime;

        effectAnimation.AnimationPlay("end", 1, () =>
            {
                effectAnimation.gameObject.SetActive(false);
            });
    }
}
