/*
 * Runs the options overlay. Awake shows the stored sound and recording choices by activating one
 * button of each on/off pair, and the button handlers change only local fields. The fade-out
 * callback saves both choices and unloads the Option scene. Sound is switched on SoundManager
 * immediately, but its saved setting, like recording, is written only when the overlay fades out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Kayac.Lobi.SDK;

public class OptionManager : MonoBehaviour
{
	public FadeEventReceiver fadeEventReceiver;

	public Button soundButtonOn;
	public Button soundButtonOff;
	public Text recordingText;
    public Button recordingButtonOn;
    public Button recordingButtonOff;
    public Text versionText;
    public Animator canvasAnimator;

    bool enabledSound = true;
    bool enabledRecording;

	private void Awake()
	{
		versionText.text = Application.version;

		// The local field starts from SoundManager's current state, so closing without changes
		// saves the same value back.
		enabledSound = SoundManager.Instance.EnabledSound;
		soundButtonOn.gameObject.SetActive(enabledSound);
		soundButtonOff.gameObject.SetActive(!enabledSound);

		enabledRecording = DataManager.Load<bool>(Const.LobiRecordingTag, false);
        if (!LobiRecBridge.IsSupported())
        {
            // 非対応の場合他ボタンを打てなくする
            recordingButtonOff.interactable = false;
        }
        recordingButtonOn.gameObject.SetActive(enabledRecording);
        recordingButtonOff.gameObject.SetActive(!enabledRecording);

		fadeEventReceiver.FadeOutCallback = delegate {
			SoundManager.Instance.SaveEnabledSound(enabledSound);
			SceneManager.UnloadScene("Option");
			DataManager.Save(Const.LobiRecordingTag, enabledRecording);
            // With recording on and a cached half size present, the resolution returns to the
            // doubled cached values in a window, e.g. 540 x 960 becomes 1080 x 1920. Removing the
            // height key stops this from repeating, while the width key stays.
            if (enabledRecording && LocalCacheManager.Exists(Const.DefaultScreenHalfHeightTag))
            {
                var height = LocalCacheManager.Load<int>(Const.DefaultScreenHalfHeightTag) << 1;
                var width = LocalCacheManager.Load<int>(Const.DefaultScreenHalfWidthTag) << 1;
                Screen.SetResolution(width, height, false);
                LocalCacheManager.Remove(Const.DefaultScreenHalfHeightTag);
            }
		};
	}

    void Update()
    {
		// GetKeyDown is true only on the frame the key goes down, so the End trigger is set once.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            canvasAnimator.SetTrigger("End");
		}
    }

	/// <summary>
	/// Takes effect on SoundManager at once; SaveEnabledSound runs only in the fade-out callback.
	/// </summary>
	public void EnabledSound(bool enabled)
	{
		enabledSound = enabled;
		SoundManager.Instance.EnabledSound = enabled;
	}

	public void EnabledRecording(bool enabled)
	{
		// Held only in this field until the fade-out callback saves it.
		enabledRecording = enabled;
	}

	// ステージ紹介
	public void OpenLobiVideos()
    {
        LobiRecBridge.PresentLobiPlay();
    }
}
