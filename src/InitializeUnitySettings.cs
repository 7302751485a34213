/*
 * Runs once at startup without being placed on any object. It starts crash reporting, targets 60
 * fps, leaves full screen, instantiates a persistent object from Resources and sends the startup
 * analytics event. It then copies stage states saved under per-stage tags into GameData, once per
 * install.
 */
using UnityEngine;
using UnityEngine.CrashLog;
using Kayac.Lobi.SDK;

public class InitializeUnitySettings : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod]
    static void Initialize()
    {
        CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", Application.version);

        Application.targetFrameRate = 60;

        // DontDestroyObjectをインスタンス化
        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load<GameObject>("DontDestroyObject")));

        AnalyticsManager.Initialize();

        // フルスクリーン解除
        Screen.fullScreen = false;

        // With no stored play count there is nothing old to convert, so only the DataMigrated
        // marker is written and later launches skip the conversion.
        if (!DataManager.Exists(Const.TotalPlayCountTag))
        {
            DataManager.Save("DataMigrated", Application.version);
        }
        else if (!DataManager.Exists("DataMigrated"))
        {
            var gameData = GameDataManager.GameData;

            // Tags StageState_1 to StageState_100 map to stage indexes 0 to 99; for example
            // StageState_3 sets stages[2]. FindStageData ignores tags past the end of the array.
            for (int i = 1; i <= 100; i++)
            {
                var oldTag = string.Format("StageState_{0}", i);

                if (DataManager.Exists(oldTag))
                {
                    gameData.FindStageData(i - 1, stageData => stageData.StageState = DataManager.Load<StageState>(oldTag));
                }
            }

            // Once the loop completes, the marker stops the conversion from running on later
            // launches.
            DataManager.Save("DataMigrated", Application.version);
        }
    }
}
