/*
 * Spins the transform about its local Z axis by an angle in degrees over an interval, starting
 * from its rotation at the call.
 */
using UnityEngine;
using System;

public class RotateToZ : SomethingTo
{
    Quaternion fromQuaternion;
    float targetAngle;

    void Lerp(float lerp)
    {
        // Interpolating the angle rather than the quaternions allows turns past 180 degrees:
        // targetAngle 360 at lerp 0.5 is half a turn.
        transform.rotation = fromQuaternion * Quaternion.AngleAxis(Mathf.Lerp(0,targetAngle,lerp), Vector3.forward);
    }

    public void ChangeRotation(float targetAngle, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangeRotation(targetAngle, interval, () => { }, easingType);
    }

    public void ChangeRotation(float targetAngle, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        this.targetAngle = targetAngle;
        this.fromQuaternion = transform.rotation;

        Begin(Lerp, interval, callback, easingType);
    }
}
