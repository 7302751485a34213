using UnityEngine;

/// <summary>
/// コンティニュー画面。動画広告を最後まで見たらコンティニューする。
/// </summary>
public class ContinueManager : MonoBehaviour
{
    private bool finishedPlayingFlag = false;

    public void OnContinue()
    {
        // With no ad ready, pressing does nothing and the screen stays.
        if (!AdManager.Instance.isReadyMovieAd())
            return;

        // 前の動画の再生完了を引き継がない
        finishedPlayingFlag = false;

        // The reward callback is sent to this object, whose MovieRewardCallback receives it.
        AdManager.Instance.setMovieRewardCallback(gameObject);
        AdManager.Instance.playMovieAd();
    }

    /// <summary>
    /// AdManagerからSendMessageで呼ばれる
    /// </summary>
    private void MovieRewardCallback(AdManager.RAD_MovieStatus state)
    {
        switch (state)
        {
            case AdManager.RAD_MovieStatus.FinishedPlaying:
                finishedPlayingFlag = true;
                break;
            case AdManager.RAD_MovieStatus.AdClose:
                // Only an ad watched to the end continues. Closing it early counts as giving up.
                if (finishedPlayingFlag)
                    GameManager.Instance.ExecutionContinue();
                else
                    GameManager.Instance.UnExecutionContinue();
                break;
        }
    }

    public void OnGiveUp()
    {
        GameManager.Instance.UnExecutionContinue();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
            OnGiveUp();
    }
}
