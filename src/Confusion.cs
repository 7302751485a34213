/*
 * Applies a camera filter and an audio snapshot while the ailment is active. Initialize enables
 * the filter, eases its Distortion and Length to the configured values over about a second, and
 * moves the BGM to a separate mixer group. Destruct eases both values back to zero and disables
 * the filter only after that. Once the filter is off, it restores the BGM group.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 混乱
/// </summary>
public class Confusion : StatusAilment
{
    public CameraFilterPack_Distortion_Dream2 cameraFilter;
    public float distortion = 30.0f;
    public float length = 0.5f;

    public AudioMixerGroup confusionMixerGroup;
    public AudioMixerSnapshot defaultSnapshot;
    public AudioMixerSnapshot confusionSnapshot;

    protected override void Initialize()
    {
        cameraFilter.enabled = true;
        StartCoroutine(LerpTargetDistortion(distortion));
        StartCoroutine(LerpTargetLength(length));
        confusionSnapshot.TransitionTo(1.0f);

        SoundManager.Instance.ChangeBGMAudioMixerGroup(confusionMixerGroup);
    }

    protected override void Destruct()
    {
        StartCoroutine(Disable());
        defaultSnapshot.TransitionTo(1.0f);
    }

    IEnumerator Disable()
    {
        // Only the distortion coroutine is awaited; the length one was started in the same frame
        // and advances by the same per-frame step.
        var c = StartCoroutine(LerpTargetDistortion(0.0f));
        StartCoroutine(LerpTargetLength(0.0f));
        yield return c;
        cameraFilter.enabled = false;

        SoundManager.Instance.ResetBGMAudioMixerGroup();
    }

    /// <summary>
    /// 歪み値を時間をかけて変更
    /// </summary>
    /// <param name="to"></param>
    IEnumerator LerpTargetDistortion(float to)
    {
        var from = cameraFilter.Distortion;
        var t = 0.0f;
        while (t < 1.0f)
        {
            // t grows by the smoothed frame time, so the ease lasts about one second; Lerp clamps
            // t, so a last step past 1 lands exactly on the target.
            t += Time.smoothDeltaTime;
            cameraFilter.Distortion = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }

    IEnumerator LerpTargetLength(float to)
    {
        var from = cameraFilter.Length;
        var t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.smoothDeltaTime;
            cameraFilter.Length = Mathf.Lerp(from, to, t);
            yield return null;
        }
    }
}
