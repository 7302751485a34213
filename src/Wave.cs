/*
 * Turns on a horizontal wave camera filter, eases its Length to the configured value over about a
 * second and crossfades audio to the wave snapshot; Destruct eases Length back to zero and only
 * then disables the filter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 波
/// </summary>
public class Wave : StatusAilment
{
    public CameraFilterPack_Distortion_Wave_Horizontal cameraFilter;

    public float length = 10.0f;


    public AudioMixerSnapshot defaultSnapshot;
    public AudioMixerSnapshot waveSnapshot;

    protected override void Initialize()
    {
        cameraFilter.enabled = true;
        StartCoroutine(LerpTargetLength(length));
        waveSnapshot.TransitionTo(1.0f);
    }

    protected override void Destruct()
    {
        StartCoroutine(Disable());
        defaultSnapshot.TransitionTo(1.0f);
    }

    IEnumerator Disable()
    {
        yield return StartCoroutine(LerpTargetLength(0.0f));
        cameraFilter.enabled = false;
    }

    IEnumerator LerpTargetLength(float to)
    {
        var from = cameraFilter.Length;
        var t = 0.0f;
        while (t < 1.0f)
        {
            // smoothDeltaTime steps make the ease last about one second, and Lerp clamps a final t
            // above 1 so Length ends exactly at the target.
            t += Time.smoothDeltaTime;
            cameraFilter.Length = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }
}
