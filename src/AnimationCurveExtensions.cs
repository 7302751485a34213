using UnityEngine;

/// <summary>
/// よく使うカーブ
/// </summary>
public static class AnimationCurveExtensions
{
    /// <summary>
    /// (0,0)から(1,1)へのイーズインアウト
    /// </summary>
    public static readonly AnimationCurve Smooth01 = AnimationCurve.EaseInOut(0, 0, 1, 1);
}
