/*
 * Bridges fade animation events to code. The animation calls EndFadeIn or EndFadeOut, and each
 * waits one frame in a coroutine before running the callback a screen last assigned through the
 * write-only properties. Screens such as FailedManager and OptionManager set FadeOutCallback to
 * decide what happens once the fade-out ends.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FadeEventReceiver : MonoBehaviour
{
    private Animator animator;

    /// <summary>
    /// Both start as empty delegates, so an event that fires before any screen assigns a callback
    /// does nothing.
    /// </summary>
    private System.Action fadeInCallback = delegate { };
    private System.Action fadeOutCallback = delegate { };

    public System.Action FadeInCallback
    {
        set { fadeInCallback = value; }
    }

    public System.Action FadeOutCallback
    {
        set { fadeOutCallback = value; }
    }

    public Animator Animator
    {
        get
        {
            // Fetched from the same object on first access and then cached; RequireComponent keeps
            // an Animator on this object.
            return animator ?? (animator = GetComponent<Animator>());
        }
    }

    /// <summary>
    /// フェードイン時のアニメーションイベントから呼び出したいメソッドです。
	/// このメソッドはアニメーションイベントから直接呼び出す事はできません。
    /// </summary>
    public void EndFadeIn()
    {
        StartCoroutine(_EndFadeIn());
    }

    private IEnumerator _EndFadeIn()
    {
        // The one-frame wait makes the callback run after the animation event that started the
        // coroutine has returned.
        yield return null;

        fadeInCallback();
    }

    /// <summary>
    /// フェードアウト時のアニメーションイベントから呼び出したいメソッドです。
	/// このメソッドはアニメーションイベントから直接呼び出す事はできません。
    /// </summary>
    public void EndFadeOut()
    {
        StartCoroutine(_EndFadeOut());
    }

    private IEnumerator _EndFadeOut()
    {
        yield return null;

        fadeOutCallback();
    }
}
