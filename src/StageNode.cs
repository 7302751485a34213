/*
 * Draws one stage node as a radish whose height follows the stage data, and wires its button to
 * select that stage. UpdateItem decides whether the node is shown from the viewed-stage count and
 * cached clear/skip tags, then calls Initialize. Initialize sets the sprites, the click handler,
 * the button height and the animator's NonClear flag. InitializeRadishImage rebuilds the stacked
 * body images and can be called again at any time. StageSelectManager calls PlayAnimationClear and
 * PlayAnimationAppear to play the result sequences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class StageNode : MonoBehaviour {

    public string sizeTextFormat = "{0}M級大根";

    public SceneChanger sceneChanger;
    public FadeEventReceiver fadeEventReceiver;
    public ScrollRect scrollRect;

    public Image radishRoot;
    public Image radishBody;
    public Image radishHead;
    public Image radishLeaf;
    public Button button;

    public RectTransform radishTop;
    public Image radishCenter;

    public Text stageNumberingText;

    public GameObject clearEffect;
    public GameObject perfectClearEffect;

    /// <summary>
    /// Clones made by InitializeRadishImage. They are destroyed and the list is cleared on each
    /// rebuild, so repeated calls never stack segments.
    /// </summary>
    List<GameObject> centerImages = new List<GameObject>();

    StageData stageData;

    Animator animator;

    // 大根の胴体画像の差
    float centerImageDiffY;

    #region 描画最適化用のもの

    int viewedStageCount;

    #endregion

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Vertical step between body segments, measured once in Awake before InitializeRadishImage
        // moves radishTop.
        centerImageDiffY = radishTop.transform.localPosition.y - radishCenter.transform.localPosition.y;

        // Read once, so UpdateItem does not see later changes to ViewedStageCount.
        viewedStageCount = GameDataManager.GameData.ViewedStageCount;
    }

    public void UpdateItem(int index)
    {
        // A node is shown when its index is below viewedStageCount. The last viewed node is
        // hidden, unless it is the final stage, while a clear result without the override flag is
        // pending or a skip is pending. StageSelectManager then reveals it with
        // PlayAnimationAppear.
        var isShow = index < viewedStageCount;

        // 前が未クリアだったら、今見れない（クリア不可）扱いにする
        if(index == viewedStageCount-1 
            && index < GameDataManager.GameData.StageCount-1)
        {
            // && binds tighter than ||, so this reads as (clear pending and no override) or (skip
            // pending).
            if (LocalCacheManager.Exists(Const.StageClearIndexTag)
                && !LocalCacheManager.Exists(Const.StageClearOverrideFlagTag)
            ||
                LocalCacheManager.Exists(Const.StageSkipIndexTag)
            ) isShow = false;
        }


        Initialize(index, GameDataManager.GameData.stages[index], isShow);
    }


    public void Initialize(int index, StageData stageData, bool isShow) {

        this.stageData = stageData;
        
        // Scroll position of this node; with 11 stages, index 3 gives 3 / 10 = 0.3.
        var horizontalNormalizedPosition = 0f;
        switch (index)
        {
            case 0:
                horizontalNormalizedPosition = 0f;
                break;

            // 最後は1.0f固定
            case var _ when index == GameDataManager.GameData.StageCount - 1:
                horizontalNormalizedPosition = 1f;
                break;

            // 最初と最後以外は均等に
            default:
                horizontalNormalizedPosition = (float)index / (GameDataManager.GameData.StageCount - 1);
                break;
        }

        radishRoot.sprite = stageData.radishSpriteData.stageRadishRoot;
        radishBody.sprite = stageData.radishSpriteData.stageRadishBody;
        radishHead.sprite = stageData.radishSpriteData.stageRadishHead;
        radishLeaf.sprite = stageData.radishSpriteData.stageRadishLeaf;

        // Clearing first keeps a reinitialized node from stacking click handlers.
        button.onClick.RemoveAllListeners();
        // The click caches the stage, plays Select, eases the scroll to this node over 0.5 s and
        // starts a fade-out whose callback switches to the Stage scene.
        button.onClick.AddListener(() => {
            // iTween使ってない版

            LocalCacheManager.Save(Const.SelectStageTag, stageData);
            animator.SetTrigger("Select");

            StartCoroutine(Scroll(horizontalNormalizedPosition, 0.5f));


            // 完了時に本番へ
            fadeEventReceiver.Animator.SetTrigger("FadeOut");
            fadeEventReceiver.FadeOutCallback = () => {
                sceneChanger.ImmidiateChangeScene("Stage");
            };
        });

        // 葉部分の座標もやります
        var height = (stageData.StageBlockCount + 5) * centerImageDiffY + radishTop.sizeDelta.y - button.transform.localPosition.y;
        var buttonRect = button.GetComponent<RectTransform>();
        // Height is (StageBlockCount + 5) steps plus the top piece, minus the button's local y.
        // With 10 blocks, a 20 step, a 40 top and y 0, that is 15 * 20 + 40 = 340.
        buttonRect.sizeDelta = buttonRect.sizeDelta.SetY(height);

        animator.SetBool("NonClear", !isShow);

        InitializeRadishImage(stageData, isShow);
    }

    /// <summary>
    /// Eases with the Smooth01 curve rather than moving linearly; t is not clamped here, so the
    /// loop ends once it passes 1.
    /// </summary>
    IEnumerator Scroll(float horizontalNormalizedPosition, float duration) {

        var from = scrollRect.horizontalNormalizedPosition;
        var t = 0f;

        while(t < 1f) {
            t += Time.smoothDeltaTime / duration;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(from, horizontalNormalizedPosition, AnimationCurveExtensions.Smooth01.Evaluate(t));
            yield return null;
        }
    }

    private void InitializeRadishImage(StageData stageData, bool isShow)
    {
        foreach (var image in centerImages)
        {
            Destroy(image);
        }
        centerImages.Clear();

        stageNumberingText.gameObject.SetActive(isShow);

        if (isShow)
        {            
            // 描画最適値のため、undisplayだけshowしてないと、最大大根数で
            // ロードしてしまう！！！
            int height;
            // Integer math: Height 100 gives 75 / 3 + 5 = 30, so the loop clones segments 1 to 29
            // above the template and the top sits at 30 steps. Height 26 gives 0 + 5 = 5.
            height = (stageData.Height - 25) / 3 + 5;

            for (var i = 1; i < height; ++i)
            {
                var center = Instantiate(radishCenter);
                center.transform.SetParentKeepState(radishCenter.transform.parent);
                center.transform.localPosition = new Vector3(radishCenter.transform.localPosition.x, i * centerImageDiffY, 0);
                centerImages.Add(center.gameObject);
            }

            radishTop.transform.SetLocalPositionY(height * centerImageDiffY);
            stageNumberingText.GetComponent<AnimateHierarchyOrder>().UpdateOrder(100000);

            // Both effects follow IsCleared; there is no separate perfect check.
            clearEffect.SetActive(stageData.IsCleared);
            perfectClearEffect.SetActive(stageData.IsCleared);
            stageNumberingText.text = stageData.StageNumberingV;
        }
        else
        {
            // A hidden node shows only the template segment, with the top one step above it.
            radishTop.transform.SetLocalPositionY(1 * centerImageDiffY);

            clearEffect.SetActive(false);
            perfectClearEffect.SetActive(false);
        }


        button.interactable = isShow;
    }

    public void PlayAnimationClear()
    {
        clearEffect.SetActive(true);
        perfectClearEffect.SetActive(true);
        animator.SetTrigger("Clear");
    }

    public void PlayAnimationHide()
    {
        animator.SetBool("NonClear", true);
    }

    /// <summary>
    /// Rebuilds the node as shown before triggering Appear, so the segments exist while the
    /// animation plays.
    /// </summary>
    public void PlayAnimationAppear()
    {
        InitializeRadishImage(stageData, true);
        animator.SetTrigger("Appear");
        SoundManager.Instance.PlaySE("Sounds/SE/se_stageAppear");

        // 次のフレームでNonClearをfalseにする必要がある
        StartCoroutine(Appear());
    }

    IEnumerator Appear()
    {
        yield return null;
        animator.SetBool("NonClear", false);
    }
}
