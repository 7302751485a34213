using UnityEngine;

/// <summary>
/// 画面全体の黒フェード（DontDestroyObject上）
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    public ImageColorTo imageColorTo;

    void Awake()
    {
        CheckInstance();
    }

    /// <summary>
    /// 黒から透明へduration秒かけてフェードし、終わったらcallbackを呼ぶ（0なら即時）
    /// </summary>
    public void FadeIn(float duration, System.Action callback = null)
    {
        // A zero or negative duration turns the image clear at once and calls back before
        // returning.
        if (duration <= 0)
        {
            imageColorTo.ChangeColor(Color.clear);
            if (callback != null)
                callback();
            return;
        }
        // An empty delegate stands in, so ChangeColor always gets a callback.
        imageColorTo.ChangeColor(Color.black, Color.clear, duration, callback ?? delegate { });
    }
}
