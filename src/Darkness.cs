/*
 * Puts sunglasses on the girl, plays the darkness animation at the chosen level and crossfades
 * audio to the darkness snapshot over half a second; Destruct reverses all three.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 闇
/// </summary>
public class Darkness : StatusAilment
{
    public GirlAnimation girlAnimation;

    public AudioMixerSnapshot defaultSnapshot;
    public AudioMixerSnapshot darknessSnapshot;

    [Range(1, 2)]
    public int level = 1;

    protected override void Initialize()
    {
        girlAnimation.AddSunglasses();

        var animator = GetComponent<Animator>();
        // Level is set before the Begin trigger so the animator already has it when the trigger
        // fires.
        animator.SetInteger("Level", level);
        animator.SetTrigger("Begin");

        darknessSnapshot.TransitionTo(0.5f);
    }

    protected override void Destruct()
    {
        girlAnimation.RemoveSunglasses();
        GetComponent<Animator>().SetTrigger("End");

        defaultSnapshot.TransitionTo(0.5f);
    }
}
