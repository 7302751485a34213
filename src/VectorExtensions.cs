using UnityEngine;

/// <summary>
/// Vector3の拡張（新しいベクトルを返す）
/// </summary>
public static class Vector3Extensions
{
    public static Vector3 AddX(this Vector3 v, float x)
    {
        return new Vector3(v.x + x, v.y, v.z);
    }

    public static Vector3 AddY(this Vector3 v, float y)
    {
        return new Vector3(v.x, v.y + y, v.z);
    }

    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }
}

/// <summary>
/// Vector2の拡張
/// </summary>
public static class Vector2Extensions
{
    /// <summary>
    /// 長さの二乗（平方根を取らない）
    /// </summary>
    public static float MagnitudeNotSqrt(this Vector2 v)
    {
        return v.x * v.x + v.y * v.y;
    }

    /// <summary>
    /// targetからこのベクトルへの反時計回りの角度（度）
    /// </summary>
    public static float TargetAngle(this Vector2 v, Vector2 target)
    {
        return Mathf.DeltaAngle(Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg);
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }
}
