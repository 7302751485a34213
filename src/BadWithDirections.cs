/*
 * Tilts the camera while active: Initialize hands cameraRotateToZ rotateAngle minus the current
 * angle between cameraRotateTo's up vector and world up, and Destruct eases cameraRotateTo back to
 * identity.
 */
using UnityEngine;

/// <summary>
/// 方向ノイズ
/// </summary>
public class BadWithDirections : StatusAilment
{
    public RotateTo cameraRotateTo;
    public RotateToZ cameraRotateToZ;
    public float rotateAngle = 30.0f;

    protected override void Initialize()
    {
        var currentAngle = cameraRotateTo.transform.up.ToVector2().TargetAngle(Vector2.up);
        cameraRotateToZ.ChangeRotation(rotateAngle - currentAngle, 1.0f, EasingType.Smooth);
    }

    protected override void Destruct()
    {
        cameraRotateTo.ChangeRotation(Quaternion.identity, 1.0f, EasingType.Linear);
    }
}
