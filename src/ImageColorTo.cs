/*
 * Fades an Image's color over an interval using the SomethingTo timer, always with linear easing.
 * The overloads fill in a start color, an empty callback or both before reaching the one that
 * calls Begin.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageColorTo : SomethingTo
{
    Color fromColor;
    Color targetColor;
    Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Lerp(float lerp)
    {
        image.color = Color.Lerp(fromColor, targetColor, lerp);
    }

    public void ChangeColor(Color targetColor)
    {
        // Sets the color at once but does not stop a fade in progress, which overwrites it on the
        // next frame.
        image.color = targetColor;
    }

    public void ChangeColor(Color targetColor, float interval)
    {
        ChangeColor(targetColor, interval, () => { });
    }

    public void ChangeColor(Color targetColor, float interval, Action callback)
    {
        this.targetColor = targetColor;
        this.fromColor = image.color;

        Begin(Lerp, interval, callback, EasingType.Linear);
    }

    public void ChangeColor(Color fromColor, Color targetColor, float interval)
    {
        ChangeColor(fromColor, targetColor, interval, () => { });
    }

    public void ChangeColor(Color fromColor, Color targetColor, float interval, Action callback)
    {
        image.color = fromColor;
        ChangeColor(targetColor, interval, callback);
    }

}
