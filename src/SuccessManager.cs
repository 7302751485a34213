/*
 * Runs the success result screen. It shows the stage label with the clear time, or a dashed
 * placeholder after a continue, and shows the PR window when a native ad is loaded. Start writes a
 * bundled image to persistent storage under shareImageFileName, and OnShare sends that file with
 * generated text through SocialConnector. The fade-out callback set in Awake switches to
 * StageSelect and closes the native ad. ChangeSceneStageSelectOrReview may open the review dialog
 * instead, and ChangeSceneStageSelect fires the canvas Close trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using UnityEngine.Serialization;

/// <summary>
/// 成功リザルトマネージャー
/// </summary>
public class SuccessManager : SingletonMonoBehaviour<SuccessManager> {

    public SceneChanger sceneChanger;
    public FadeEventReceiver fadeEventReceiver;

    /// <summary>
    /// Keeps inspector values that were serialized under the older field name.
    /// </summary>
    [FormerlySerializedAs("radishHeight")]
    public Text timeRecordText;

    public GameObject updateTimeRecord;

    public RectTransform prWindow;

    public Animator canvasAnimator;

    // ネイティブ広告のインスペクタ設定
    public Text nativeAdText1;
    public Text nativeAdText2;
    public Image nativeAdImage;
    IMobileNativeAdObject currentNativeAdDataForGameObject;

    public string shareImageFileName = "radish.png";

    void Awake()
    {
        updateTimeRecord.SetActive(GameManager.Instance.UpdateTimeRecord);

        // A continued run shows no time; the label gets a dashed placeholder instead.
        if (!GameManager.Instance.IsContinued)
        {
            timeRecordText.text = $"{GameManager.Instance.StageData.StageNumberingH} {GameManager.Instance.TimeRecord.ToTimeString()}";
        }
        else
        {
            timeRecordText.text = $"{GameManager.Instance.StageData.StageNumberingH} --'--\"---";
        }

        // シーン遷移は蔓延ナシでフェードしたあとに
        fadeEventReceiver.FadeOutCallback = () => {
            sceneChanger.ImmidiateChangeScene("StageSelect");

            AdManager.Instance.closeNativeAd();
        };
    }

    void Start()
    {

        // Decided once at Start; an ad that loads later does not show the window.
        if (AdManager.Instance.LoadedNativeAd)
        {
            prWindow.gameObject.SetActive(true);
        }
        else
        {
            prWindow.gameObject.SetActive(false);
        }

        // スクショは保存しない仕様に変更（顔が映る）
        var imagePath = $"{Application.persistentDataPath}/{shareImageFileName}";

        // Rewrites the file on every Start. EncodeToPNG needs the loaded texture to be readable.
        var twitterImg = Resources.Load<Texture2D>("twitterImg");
        var bytes = twitterImg.EncodeToPNG();
        File.WriteAllBytes(imagePath, bytes);
    }

    void Update()
    {
    }

    /// <summary>
    /// TwitterやLINEなどで共有する
    /// </summary>
    public void OnShare()
    {
        // Reports the share and sends the file written in Start.
        AnalyticsManager.Share(GameManager.Instance.StageData);

        var imagePath = $"{Application.persistentDataPath}/{shareImageFileName}";

        // 本文生成
        var text = Const.ShareText(RadishManager.Instance.stageData.StageNumbering);

        SocialConnector.Share(text, null, imagePath);
    }

    /// <summary>
    /// Deletes any old file and hides the PR window for one frame so it is left out. It then
    /// captures a screenshot and polls each frame until the file appears at imagePath before
    /// sharing.
    /// </summary>
    IEnumerator Share()
    {
        // 先に削除しておく
        var imagePath = $"{Application.persistentDataPath}/{shareImageFileName}";
        if (File.Exists(imagePath))
        {
            File.Delete(imagePath);
        }

        prWindow.gameObject.SetActive(false);
        yield return null;

        // スクリーンショットを取得
        Application.CaptureScreenshot(shareImageFileName);

        while (!File.Exists(imagePath))
        {
            yield return null;
        }


        // 共有データの生成
        prWindow.gameObject.SetActive(true);

        // 本文生成
        var text = Const.ShareText(RadishManager.Instance.stageData.StageNumbering);

        // 共有関数
        SocialConnector.Share(text, null, imagePath);
    }

    /// <summary>
    /// ネイティブ広告の生成
    /// </summary>
    public void ShowNativeAd()
    {
        AdManager.Instance.showNativeAd();
    }

    /// <summary>
    /// シーン遷移スキップ
    /// </summary>
    public void ChangeSceneStageSelectOrReview()
    {
        // レビューダイアログの表示を拒否した場合、もしくはステージ数が10に満たないものはスルー
        if (!DataManager.Exists(Const.ReviewDisableTag) && GameManager.Instance.StageData.StageNumbering >= 10)
        {
            // レビューダイアログを出して、ステージ選択に戻るプロセス
            AdManager.Instance.closeNativeAd();

            // Opened additively over this scene for stage 10 or later when review has not been
            // disabled.
            SceneManager.LoadScene("ReviewDialog", LoadSceneMode.Additive);
        }
        else
        {
            ChangeSceneStageSelect();
        }
    }

    /// <summary>
    /// シーン遷移スキップ
    /// </summary>
    public void ChangeSceneStageSelect()
    {
        // Only fires the Close trigger; the scene change comes from the fade-out callback set in
        // Awake.
        canvasAnimator.SetTrigger("Close");

        // 遷移と同時に、キャッシュを消しておく
        AdManager.Instance.closeNativeAd();
    }
}
