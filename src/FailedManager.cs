/*
 * Drives the stage-failed screen. On entry it shows the AdManager rectangle and shows the skip and
 * tips buttons according to the stage data and video readiness. Leaving hides the rectangle and
 * arms the fade-out callback with the scene to load. Skipping plays a rewarded video and calls
 * GameManager.StageSkip only if that video reported FinishedPlaying before AdClose.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FailedManager : MonoBehaviour 
{
	public SceneChanger sceneChanger;

	public FadeEventReceiver fadeEventReceiver;
	
	public Camera canvasCamera;

	public RectTransform rectangleTransform;

	public Button skipButton;

	public Button tipsButton;

	private bool finishedPlayingFlag = false;

	private void Awake()
	{
		AdManager.Instance.showRectangle();
        // The skip button appears only when a video is ready right now and the stage allows
        // skipping; it is not re-evaluated if a video becomes ready later.
        skipButton.gameObject.SetActive(AdManager.Instance.isReadyMovieAd() && GameManager.Instance.StageData.IsSkippable);
		tipsButton.gameObject.SetActive(GameManager.Instance.StageData.IsEnabledTips);
	}

    // 外部誘導
    public void OpenDeveloperStore()
    {
		AnalyticsManager.DeveloperStore(GameManager.Instance.StageData);
		Application.OpenURL(Const.DeveloperURL);
    }

    // ステージ紹介
    public void OpenLobiVideos()
    {
		Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPlay(string.Empty, GameManager.Instance.StageData.lobiRecCategoryName, false, string.Empty);
    }

	public void OnStageSelect()
    { 
		// The scene loads when the fade-out animation reports its end, not at this call.
		fadeEventReceiver.FadeOutCallback = delegate { 
		sceneChanger.ImmidiateChangeScene("StageSelect");
		};
		AdManager.Instance.closeRectangle();
	}

	public void OnRetry()
    {
		fadeEventReceiver.FadeOutCallback = delegate { 
			sceneChanger.ImmidiateChangeScene("Stage");
		};
		AdManager.Instance.closeRectangle();
	}

	public void OpenSkip()
	{
		// The rectangle is hidden while the skip panel is open; CloseSkip re-shows the same view
		// through showRectangle.
		AdManager.Instance.closeRectangle();
	}

	public void CloseSkip()
	{
		AdManager.Instance.showRectangle();
	}

    public void OnSkip()
    {
		// Checked again here, since the readiness seen in Awake may no longer hold.
		if (!AdManager.Instance.isReadyMovieAd())
		{
			return;
		}

		// Cleared before each attempt so a finish from an earlier video cannot grant this skip.
		finishedPlayingFlag = false;

		// Registers this object so AdManager's SendMessage reaches MovieRewardCallback below.
		AdManager.Instance.setMovieRewardCallback(gameObject);
		AdManager.Instance.playMovieAd();
	}

	private void MovieRewardCallback(AdManager.RAD_MovieStatus state) 
	{
		Debug.Log(string.Format("move_state_name = {0}\n", state));
		switch (state)
		{
			case AdManager.RAD_MovieStatus.FinishedPlaying:
			{
				finishedPlayingFlag = true;
				break;
			}
			case AdManager.RAD_MovieStatus.AdClose:  // リザルト画面の表示
			{
				// Closing without a full play grants nothing, and FailedPlaying changes nothing
				// either.
				if (finishedPlayingFlag)
				{
					GameManager.Instance.StageSkip();
				}
				break;
			}
			case AdManager.RAD_MovieStatus.FailedPlaying:
			{
                break;
			}
		}
	}

}
