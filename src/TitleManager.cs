/*
 * Loads the Stage scene additively as soon as the title wakes and sets the canvas animator's
 * IsAndroid flag. The title animation starts only after the splash screen finishes, and
 * EndTitleAnimation forwards to GameManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour {

    public Animator canvasAnimator;

    private void Awake()
    {
        // まあ落ち着いて（キャッシュからAsyncじゃない形でシーンを読んで、ステージで2度シーンロードして不安定になるのを防ぐ）
        SceneManager.LoadScene("Stage", LoadSceneMode.Additive);
        canvasAnimator.SetBool("IsAndroid", true);
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, polling the splash flag each frame.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitWhile(() => Application.isShowingSplashScreen);

        // アニメーションスタート
        canvasAnimator.enabled = true;
    }

    public void EndTitleAnimation()
    {
        GameManager.Instance.EndTitleAnimation();
    }
}
