using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 他アプリのストアへ誘導する際のダイアログです。
/// </summary>
public class AppliStoreDialogManager : MonoBehaviour
{
    public Animator canvasAnimator;

    public FadeEventReceiver fadeEventReceiver;

    public string appliName = "Ojichu";

    void Awake()
    {
        fadeEventReceiver.FadeOutCallback = delegate
        {
            // Removes this dialog's own scene once its fade-out has finished.
            SceneManager.UnloadScene("AppliStoreDialog");
        };
    }

    public void Store(bool enabled)
    {
        AnalyticsManager.AppliStore(appliName, enabled);
        // どちらの答えでも、このバージョンでは再び出さない
        DataManager.Save(Const.OjimonDisableTag, Application.version);

        if (enabled)
        {
            Application.OpenURL(Const.StoreOjichuURL);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 戻るキーは断った扱い
            Store(false);
            // Escape answers first, then closes, as the No button does.
            canvasAnimator.SetTrigger("End");
        }
    }
}
