/*
 * Turns the transform from its current world rotation to a target rotation over an interval with
 * the chosen easing.
 */
using UnityEngine;
using System;

public class RotateTo : SomethingTo
{
    Quaternion fromQuaternion;
    Quaternion targetQuaternion;

    void Lerp(float lerp)
    {
        // Quaternion.Lerp normalizes its result, so intermediate frames stay valid rotations.
        transform.rotation = Quaternion.Lerp(fromQuaternion, targetQuaternion, lerp);
    }

    public void ChangeRotation(Quaternion targetQuaternion, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangeRotation(targetQuaternion, interval, () => { }, easingType);
    }

    public void ChangeRotation(Quaternion targetQuaternion, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        this.targetQuaternion = targetQuaternion;
        this.fromQuaternion = transform.rotation;

        Begin(Lerp, interval, callback, easingType);
    }
}
