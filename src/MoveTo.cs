/*
 * Tweens the transform's world position over an interval with the chosen easing and records the
 * position it had at Awake. Overloads fill in the current position as the start and an empty
 * callback, and all funnel into the last one, which calls Begin.
 */
using UnityEngine;
using System;

public class MoveTo : SomethingTo
{
    Vector3 fromPosition;
    Vector3 targetPosition;
    Vector3 initializePosition;
    public Vector3 InitializePosition
    {
        get
        {
            return initializePosition;
        }
    }

    private void Awake()
    {
        // Captured once at Awake, so later moves leave InitializePosition unchanged.
        initializePosition = transform.position;
    }

    void Lerp(float lerp)
    {
        // Sets world position, not local, so the object follows a fixed world path even if its
        // parent moves during the tween.
        transform.position = Vector3.Lerp(fromPosition, targetPosition, lerp);
    }

    public void ChangePosition(Vector3 targetPosition, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangePosition(transform.position, targetPosition, interval, () => { }, easingType);
    }

    public void ChangePosition(Vector3 fromPosition, Vector3 targetPosition, float interval, EasingType easingType = EasingType.Linear)
    {
        ChangePosition(fromPosition, targetPosition, interval, () => { }, easingType);
    }

    public void ChangePosition(Vector3 targetPosition, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        ChangePosition(transform.position, targetPosition, interval, callback, easingType);
    }

    public void ChangePosition(Vector3 fromPosition, Vector3 targetPosition, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        this.targetPosition = targetPosition;
        this.fromPosition = fromPosition;

        Begin(Lerp, interval, callback, easingType);
    }

}
