/*
 * Asks whether to record video. Recording only stores a fade-out callback that calls
 * BeginRecording with the choice and unloads this scene. Escape triggers End and stores a callback
 * that passes false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VideoRecordingDialogManager : MonoBehaviour {

    public Animator canvasAnimator;

    public FadeEventReceiver fadeEventReceiver;

    public void Recording(bool enabled)
    {
        fadeEventReceiver.FadeOutCallback = () => {
            GameManager.Instance.BeginRecording(enabled);
            SceneManager.UnloadScene("VideoRecordingDialog");
        };
    }

    void Update () {
        // エスケープキーでダイアログ終了
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            canvasAnimator.SetTrigger("End");

            fadeEventReceiver.FadeOutCallback = () => {
                GameManager.Instance.BeginRecording(false);
                SceneManager.UnloadScene("VideoRecordingDialog");
            };
        }
    }
}
