/*
 * Keeps a running play-time total in seconds. Awake loads the saved value (0 if none), Update adds
 * each frame's scaled time, and the total is written when the app pauses or when Save is called.
 * Frames while Time.timeScale is 0, such as during a rewarded video, add nothing.
 */
using UnityEngine;

/// <summary>
/// プレイ時間記録。
/// </summary>
public class PlayTimeRecorder : SingletonMonoBehaviour<PlayTimeRecorder>
{
    private float totalPlayTime;

    private void Awake()
    {
        totalPlayTime = DataManager.Load<float>(Const.TotalPlayTimeTag, 0);
    }

    private void Update()
    {
        totalPlayTime += Time.deltaTime;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            Save();
    }

    public void Save()
    {
        DataManager.Save(Const.TotalPlayTimeTag, totalPlayTime);
    }}
