/*
 * Drives a tween frame by frame. Begin stores an update action, a callback and a speed and resets
 * progress to 0. Update then raises progress by deltaTime times speed, ending with update(1) and
 * the callback.
 */
using UnityEngine;
using System;

public abstract class SomethingTo : MonoBehaviour
{
    float lerp = 1.0f;
    float speed = 1.0f;

    protected Action<float> update = (float lerp) => { };
    protected Action callback = () => { };

    protected void Begin(Action<float> update, float interval, Action callback, EasingType easingType = EasingType.Linear)
    {
        SetUpdate(update, easingType);

        this.callback = callback;
        // Progress per second: an interval of 0.5 gives speed 2, so the tween ends after about
        // half a second.
        speed = 1.0f / interval;
        lerp = 0;
    }

    void SetUpdate(Action<float> update, EasingType easingType)
    {
        switch (easingType)
        {
            case EasingType.Smooth:
                this.update = (float lerp) =>
                {
                    update(AnimationCurveExtensions.Smooth01.Evaluate(lerp));
                };
                break;
            case EasingType.Linear:
            default:
                this.update = update;
                break;
        }
    }

    public void Stop()
    {
        // Setting lerp to 1 halts Update without a final update call or the callback.
        lerp = 1.0f;
    }

    void Update()
    {
        if (lerp < 1.0f)
        {
            lerp += Time.deltaTime * speed;

            if (lerp >= 1.0f)
            {
                lerp = 1.0f;
                update(lerp);
                callback();
            }
            else
            {
                update(lerp);
            }
        }
    }
}
