/*
 * Loads scenes either immediately or after a delay of interval seconds. The delayed path keeps its
 * coroutine, so only the first ChangeScene call on an instance has any effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
	/// <summary>
	/// シーン遷移までの待機時間です。
	/// </summary>
	public float interval;

	private Coroutine coroutine;

	/// <summary>
    /// 非同期でシーンを遷移させたいのであればこのメソッドを呼びましょう。
	/// </summary>
	/// <param name="sceneName">シーンの名前。</param>
	public void ChangeScene(string sceneName)
	{
        // Later calls are ignored even for a different scene, because nothing clears this field.
        if (coroutine != null)
        {
            return;
        }
        coroutine = StartCoroutine(_ChangeScene(sceneName, interval));
	}

	/// <summary>
    /// 即指定したシーンへ遷移させたいのであればこのメソッドを呼びましょう。
	/// </summary>
	/// <param name="sceneName">シーンの名前。</param>
	public void ImmidiateChangeScene(string sceneName)
	{
        // Loads at once, bypassing both interval and the coroutine guard.
        SceneManager.LoadScene(sceneName);
	}

    private IEnumerator _ChangeScene(string sceneName, float interval)
	{
		// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the load waits until
		// time resumes.
		yield return new WaitForSeconds(interval);
        SceneManager.LoadScene(sceneName);
	}
}
