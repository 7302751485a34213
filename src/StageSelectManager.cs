/*
 * Runs the stage select scene. It loads ground sprites, shows a banner ad, scrolls to the last
 * selected stage and plays sequences after a result or a skip. LateStart reads cached tags: after
 * a clear it plays the clear effect and scrolls on to reveal the next node; with the override flag
 * or on the last stage it plays only the clear; after a skip it scrolls to the next node.
 * canvasOverrap covers the screen during these sequences. Update opens a quit dialog on Escape,
 * and OnDestroy closes the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// ステージセレクトシーンのステージセレクトマネージャ
/// </summary>
public class StageSelectManager : SingletonMonoBehaviour<StageSelectManager> {

    public Animator ojimonAnimator;

    public FadeEventReceiver fadeEventReceiver;

    public InfiniteScroll infiniteScroll;

    public ScrollRect scrollRect;

    public TransformShaker shaker;
    public GameObject canvasOverrap;

    // 地面
    public Transform grounds;

    void Awake()
    {
        if (CheckInstance())
            return;
    }

    void Start()
    {
        // 各画像の読み込み
        AssetBundleManager.Instance.LoadAssetBundle("StageSelectGround", (assetBundle) => {
            var ground = assetBundle.LoadAsset<Sprite>("Ground");

            // Applies the loaded Ground sprite to the Images that FindAllChildComponent reports
            // under grounds.
            grounds.FindAllChildComponent<Image>((i) => {
                i.sprite = ground;
            });
        });


        AdManager.Instance.showBanner();

        StartCoroutine(LateStart());

        // ステージ3クリア以降、バーガーが現れる可能性
        ojimonAnimator.gameObject.SetActive(false);
        // The character stays hidden unless at least 3 stages are viewed and the disable tag is
        // absent.
        if (GameDataManager.GameData.ViewedStageCount >= 3 && !DataManager.Exists(Const.OjimonDisableTag))
        {
            StartCoroutine(AppearOjimon());
        }
    }

    /// <summary>
    /// Waits 2.5 s, shows the character for 10 s, then fires End; this method never deactivates the
    /// object.
    /// </summary>
    IEnumerator AppearOjimon()
    {
        yield return new WaitForSeconds(2.5f);

        ojimonAnimator.gameObject.SetActive(true);
        yield return new WaitForSeconds(10f);
        ojimonAnimator.SetTrigger("End");

    }

    IEnumerator LateStart()
    {
        // このあと必ず１個分差を開ける関係上、最後のひとつのステージ（クリア時点の？）を１個先までスクロールしてから通過するとバグる
        var index = LocalCacheManager.Load<StageData>(Const.SelectStageTag, GameDataManager.FirstViewStageData()).Index;

        // infiniteScrollの計算が終わってから実行しないといけないようだ
        var horizontalNormalizedPosition = (float)index / (GameDataManager.GameData.StageCount - 1);
        // One node step past the selected stage; with 11 stages and index 4, the values are 0.4
        // and 0.5.
        var nextHorizontalNormalizedPosition = (float)(index + 1) / (GameDataManager.GameData.StageCount - 1);

        // 即時スクロール
        scrollRect.horizontalNormalizedPosition = horizontalNormalizedPosition;

        yield return null;

        FadeManager.Instance.FadeIn(0);

        // 遷移要素が何かあるときはステージリザルトによばれたとき
        if (LocalCacheManager.Exists(Const.StageClearIndexTag))
        {
            // Removing the tag right away means the sequence plays only once per result.
            var clearStageIndex = LocalCacheManager.Load<int>(Const.StageClearIndexTag);
            LocalCacheManager.Remove(Const.StageClearIndexTag);

            // Clamped to the last stage. Clearing stage 19 of 20 gives next 19, which is not
            // greater than the cleared index, so the else branch plays only the clear.
            var nextNodeIndex = Mathf.Min(clearStageIndex + 1, GameDataManager.GameData.StageCount - 1);

            var stageNodeObj = infiniteScroll.GetItem(clearStageIndex);


            var clearNode = stageNodeObj.GetComponent<StageNode>();
            // Hidden now so that PlayAnimationClear turns it back on when the fade-in ends.
            clearNode.clearEffect.SetActive(false);

            // クリア表示カバー
            canvasOverrap.SetActive(true);

            // 実質次がないとき（スキップ経由）は_STAGEまでスキップする
            if (clearStageIndex < nextNodeIndex && !LocalCacheManager.Exists(Const.StageClearOverrideFlagTag))
            {

                fadeEventReceiver.FadeInCallback = () => {
                    clearNode.PlayAnimationClear();                  

                    // 次を出し
                    var nextNodeObj = infiniteScroll.GetItem(nextNodeIndex);
                    var nextNode = nextNodeObj.GetComponent<StageNode>();
                    // Waits 2.5 s, then scrolls for 0.5 s to the position one step past the cached
                    // selected stage.
                    StartCoroutine(ScrollNextNode(nextNode, 2.5f, 0.5f, nextHorizontalNormalizedPosition));
                };
            }
            else
            {
                // The override tag is consumed here; UpdateItem checks it when deciding
                // visibility.
                LocalCacheManager.Remove(Const.StageClearOverrideFlagTag);

                fadeEventReceiver.FadeInCallback = () => {
                    StartCoroutine(ClearOverride(clearNode));
                };
            }

        }
        else if(LocalCacheManager.Exists(Const.StageSkipIndexTag))
        {
            // クリア表示カバー
            canvasOverrap.SetActive(true);

            // 次を出し
            var nextNodeIndex = LocalCacheManager.Load<int>(Const.StageSkipIndexTag) + 1;
            // Removed once read; the revealed node is the one after the skipped stage, and the
            // scroll below starts with no delay.
            LocalCacheManager.Remove(Const.StageSkipIndexTag);


            fadeEventReceiver.FadeInCallback = () => {
                var nextNodeObj = infiniteScroll.GetItem(nextNodeIndex);
                var nextNode = nextNodeObj.GetComponent<StageNode>();
                StartCoroutine(ScrollNextNode(nextNode, 0f, 0.5f, nextHorizontalNormalizedPosition));
            };
        }
    }

    /// <summary>
    /// Seconds since the dialog last opened. It starts at 0, so Escape is ignored for the first
    /// second. Because GetKey repeats while the key is held, the reset limits reopening to about
    /// once per second.
    /// </summary>
    float viewDialogInterval;

    // ダイアログ表示
    void Update()
    {
        // 設定画面のときはスルー
        if (SceneManager.GetSceneByName("Option").name == "Option") return;

        // エスケープキーでダイアログ表示
        if (Input.GetKey(KeyCode.Escape) && viewDialogInterval > 1)
        {
            DialogManager.Instance.SetLabel("OK", "キャンセル", "Close");
            DialogManager.Instance.ShowSelectDialog("大根にしがみつく女子高生", "終了しますか？", (bool result) => {
                if (result)
                    Application.Quit();
            });

            viewDialogInterval = 0;
        }
        else
        {
            viewDialogInterval += Time.deltaTime;
        }
    }

    /// <summary>
    /// Waits delay, moves the scroll linearly over duration, plays Appear with a shake, and then
    /// removes the cover after one more second.
    /// </summary>
    IEnumerator ScrollNextNode(StageNode stageNode, float delay, float duration, float to)
    {
        yield return new WaitForSeconds(delay);

        var from = scrollRect.horizontalNormalizedPosition;
        var t = 0f;

        while (t < 1)
        {
            t += Time.smoothDeltaTime / duration;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(from, to, t);
            yield return null;
        }

        // 到着後の実体化
        stageNode.PlayAnimationAppear();
        shaker.Shake();

        yield return new WaitForSeconds(1);

        // 到着後のカバーを除く
        canvasOverrap.SetActive(false);
    }

    /// <summary>
    /// Used when there is no next node to reveal: plays the clear, and removes the cover after 2 s.
    /// </summary>
    IEnumerator ClearOverride(StageNode clearNode)
    {
        clearNode.PlayAnimationClear();

        yield return new WaitForSeconds(2f);
        canvasOverrap.SetActive(false);
    }




    public override void OnDestroy()
    {
        base.OnDestroy();
        // Closes the banner only if the AdManager instance still exists at destroy time.
        if (AdManager.ExistsInstance)
        {
            AdManager.Instance.closeBanner();
        }
    }

    /// <summary>
    /// 設定画面を開く
    /// </summary>
    public void OpenSettings()
    {
        // シーン開く
        SceneManager.LoadScene("Option", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Additive loading keeps stage select loaded underneath the dialog.
    /// </summary>
    public void OpenAppliStoreDialog()
    {
        // シーン開く
        SceneManager.LoadScene("AppliStoreDialog", LoadSceneMode.Additive);
    }
}
