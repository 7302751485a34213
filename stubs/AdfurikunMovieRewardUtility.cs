// Stand-in for the Adfurikun rewarded-video plug-in (AdfurikunMovieRewardUtility): the video is
// ready unless a test sets IsPrepared false; playing it prints one line and then sends
// MovieRewardCallback(ArrayList { status, appId, adNetworkKey }) to the source object:
// StartPlaying, FinishedPlaying, then AdClose, one frame apart (StartPlaying, then FailedPlaying
// with no close, when a test sets FailsToPlay).
using System.Collections;

public class AdfurikunMovieRewardUtility
{
    public enum ADF_MovieStatus { NotPrepared, PrepareSuccess, StartPlaying, FinishedPlaying, FailedPlaying, AdClose }

    public static AdfurikunMovieRewardUtility instance = new AdfurikunMovieRewardUtility();

    public static bool IsPrepared = true;
    public static bool FailsToPlay;
    public static string AppId = "adfurikun-app";
    public static string AdNetworkKey = "stand-in";

    UnityEngine.GameObject source;

    public bool isPreparedMovieReward() { return IsPrepared; }

    public void setMovieRewardSrcObject(UnityEngine.GameObject obj) { source = obj; }

    public void playMovieReward()
    {
        UnityEngine.Engine.Print("ad: rewarded video plays");
        var target = source;
        var steps = FailsToPlay
            ? new[] { ADF_MovieStatus.StartPlaying, ADF_MovieStatus.FailedPlaying }
            : new[] { ADF_MovieStatus.StartPlaying, ADF_MovieStatus.FinishedPlaying, ADF_MovieStatus.AdClose };
        for (int i = 0; i < steps.Length; i++)
        {
            var status = steps[i];
            UnityEngine.Engine.Schedule(i + 1, () =>
            {
                if (target != null)
                    target.SendMessage("MovieRewardCallback", new ArrayList { status, AppId, AdNetworkKey });
            });
        }
    }
}
