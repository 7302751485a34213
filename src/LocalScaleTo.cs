/*
 * Tweens the transform's local scale over an interval with the chosen easing. Overloads supply the
 * current scale as the start and an empty callback where these are omitted, and all end in the one
 * that stores both ends and calls Begin.
 */
using UnityEngine;
using System;

public class LocalScaleTo : SomethingTo
{
    Vector3 fromLocalScale;
    Vector3 targetLocalScale;

    void Lerp(float lerp)
    {
        transform.localScale = Vector3.Lerp(fromLocalScale, targetLocalScale, lerp);
    }

    public void ChangeLocalScale(Vector3 targetLocalScale, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangeLocalScale(targetLocalScale, interval, () => { }, easingType);
    }

    public void ChangeLocalScale(Vector3 targetLocalScale, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        ChangeLocalScale(this.transform.localScale, targetLocalScale, interval, callback, easingType);
    }

    public void ChangeLocalScale(Vector3 fromLocalScale, Vector3 targetLocalScale, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangeLocalScale(fromLocalScale, targetLocalScale, interval, () => { }, easingType);
    }

    public void ChangeLocalScale(Vector3 fromLocalScale, Vector3 targetLocalScale, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        this.targetLocalScale = targetLocalScale;
        // Both ends are stored before Begin so that SomethingTo.Update's Lerp calls read them;
        // from (1,1,1) to (2,2,2) at lerp 0.5 gives (1.5,1.5,1.5).
        this.fromLocalScale = fromLocalScale;

        Begin(Lerp, interval, callback, easingType);
    }

}
