/*
 * Handles the review prompt overlay. Either answer logs the choice and stores the current version
 * under ReviewDisableTag, and only a yes opens the review page. When the fade-out ends, the dialog
 * scene unloads and SuccessManager moves to stage select.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// レビューへ誘導する際のダイアログです。
/// </summary>
public class ReviewDialogManager : MonoBehaviour
{
	public Animator canvasAnimator;

	public FadeEventReceiver fadeEventReceiver;

    void Awake()
    {
        fadeEventReceiver.FadeOutCallback = delegate 
		{ 
			SceneManager.UnloadScene("ReviewDialog");
			SuccessManager.Instance.ChangeSceneStageSelect();
		};
    }

    public void Review(bool enabled)
    {
		AnalyticsManager.Review(GameManager.Instance.StageData, enabled);
		// The version is stored for both answers, so a decline is recorded the same way as an
		// accept.
		DataManager.Save(Const.ReviewDisableTag, Application.version);

        if (enabled)
        {
            Application.OpenURL(Const.ReviewURL);
        }
    }

    void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape counts as declining, so the decline is logged and stored before the End
			// animation starts.
			Review(false);
            canvasAnimator.SetTrigger("End");
		}
    }
}
