using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// BGMとSEの再生（DontDestroyObject上）
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    const string EnabledSoundTag = "EnabledSound";

    public AudioSource bgmSource, seSource;

    AudioMixerGroup defaultBGMAudioMixerGroup;
    bool enabledSound;

    /// <summary>
    /// 消音していないか。保存はSaveEnabledSoundで行う。
    /// </summary>
    public bool EnabledSound
    {
        get { return enabledSound; }
        set
        {
            enabledSound = value;
            bgmSource.mute = !value;
            seSource.mute = !value;
        }
    }

    void Awake()
    {
        if (!CheckInstance())
            return;
        defaultBGMAudioMixerGroup = bgmSource.outputAudioMixerGroup;
        EnabledSound = DataManager.Load(EnabledSoundTag, true);
    }

    public void SaveEnabledSound(bool enabled)
    {
        DataManager.Save(EnabledSoundTag, enabled);
    }

    public void PlayBGM(string path)
    {
        bgmSource.clip = Resources.Load<AudioClip>(path);
        bgmSource.Play();
    }

    public void PauseBGM()
    {
        bgmSource.Pause();
    }

    public void ReplayBGM()
    {
        bgmSource.UnPause();
    }

    public void PlaySE(string path)
    {
        seSource.PlayOneShot(Resources.Load<AudioClip>(path));
    }

    public void StopSE()
    {
        seSource.Stop();
    }

    public void ChangeBGMAudioMixerGroup(AudioMixerGroup group)
    {
        bgmSource.outputAudioMixerGroup = group;
    }

    public void ResetBGMAudioMixerGroup()
    {
        bgmSource.outputAudioMixerGroup = defaultBGMAudioMixerGroup;
    }
}
