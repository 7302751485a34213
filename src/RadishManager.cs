/*
 * Runs the climbing stage as a looping set of radish sprites. Start picks the selected stage data,
 * loads the gorilla and radish sprites from asset bundles, measures the spacing between the first
 * two radish renderers, plans sparrow heights and calls Scroll once. Each Scroll adds the climbed
 * height to a running total, advances the state through White, ChangeGreen, Green, ChangeEnd and
 * End, spawns due sparrows and moves radishes, ground, far background and gorilla down. A radish
 * pushed far enough down is cleared, gets the next stage block and is lifted back above, taking
 * the sprite for the current state. Placing the goal radish lets scrolling stop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ステージ管理
/// </summary>
public class RadishManager : SingletonMonoBehaviour<RadishManager>
{
	public int ScrollRadishCount { get { return scrollRadishCount; } }

    public float GorillaPositionY
    {
        // Falls back to -10 while no gorilla exists, either because it is disabled or because it
        // is still loading.
        get { return gorilla ? gorilla.transform.position.y : -10.0f; }
    }

    public float TotalScrollHeight { get { return totalScrollHeight; } }

    public float GoalLinePositionY
    {
        get
        {
            // Half a radish length below the goal radish; before a goal exists it is
            // float.MaxValue, so every height compares below it.
            if (goalLine)
                return goalLine.position.y - radishDistance * 0.5f;
            else
                return float.MaxValue;
        }
    }

    public Vector2 RadishTopPosition
    {
        get
        {
            // Offset of -2 in X and -0.2 in Y from the goal radish; goalLine is only set once the
            // ChangeEnd teleport has run.
            return goalLine.position.AddX(-2.0f).AddY(-0.2f);
        }
    }

    /// <summary>
    /// ステージデータ
    /// </summary>
    [HideInInspector]
    public StageData stageData;

    /// <summary>
    /// 白大根の割合
    /// </summary>
    [Header("白大根の割合")]
    [Range(0, 1.0f)]
    [SerializeField]
    public float whiteRadishProportion = 0.75f;

    /// <summary>
    /// 障害物発生下限位置
    /// </summary>
    [Header("障害物発生下限位置")]
    public float spawnObstaclePositionYMin = 4.0f;

    /// <summary>
    /// しがみつき回数
    /// </summary>
    int scrollRadishCount = 0;

    // 大根A,Bの管理
    public SpriteRenderer[] radishSpriteRenderers;

    /// <summary>
    /// 大根の長さ
    /// </summary>
    float radishDistance;

    // ゴリラ
    Gorilla gorilla;

    // ゴリラアイコン
    [SerializeField]
    public Image gorillaIconImage;

    RadishState state;

    // 大根全体のスクロール量
    float totalScrollHeight;

    // 地面管理
    public SpriteRenderer[] groundSpriteRenderers;

    // 地面背景
    [SerializeField]
    public Transform[] groundObjects;

    // 遠景管理
    [SerializeField]
    public Transform[] farGroundObjects;
    [Header("遠景オブジェクト係数")]
    public float farGroundCoefficient = 0.25f;

    // ゴールライン
    Transform goalLine;

    // アイテム強度表示
    [SerializeField]
    public ItemLevel itemLevelPrefab;

    // すずめ
    [Header("すずめPrefab")]
    [SerializeField]
    public Sparrow sparrowPrefab;
    [SerializeField]
    public Transform sparrowView;
    /// <summary>
    /// Starts at float.MaxValue so no sparrow spawns unless Start plans some.
    /// </summary>
    float nextSparrowSpawnHeight = float.MaxValue;
    float sparrowInterval;
    int spawnedSparrowCount;

    /// <summary>
    /// Filled by the LoadRadishBody callback and used by Teleport to dress radishes for each state.
    /// </summary>
    Sprite radishBodyRoot, radishBodyNormal, radishBodyBeginGreen, radishBodyGreen, radishBodyTop;

    void Awake()
    {
        if (CheckInstance())
            return;
    }

    void Start()
    {
        // Reuses the cached stage selection; otherwise the first-view stage is stored so later
        // loads find it.
        if (LocalCacheManager.Exists(Const.SelectStageTag))
        {
            stageData = LocalCacheManager.Load<StageData>(Const.SelectStageTag);
        }
        else
        {
            stageData = GameDataManager.FirstViewStageData();
            LocalCacheManager.Save(Const.SelectStageTag, stageData);
        }

        LoadGorilla(stageData);
        LoadRadishBody(stageData);

        // The spacing between the first two radish renderers sets both the teleport threshold and
        // the teleport jump.
        radishDistance = Mathf.Abs(radishSpriteRenderers[0].transform.position.y - radishSpriteRenderers[1].transform.position.y);
        // 障害物発生位置を初期化
        if (0 < stageData.sparrowCount)
        {
            // Spreads the sparrows evenly above the minimum height: Height 100, minimum 4 and 3
            // sparrows give an interval of 24 and spawns at 28, 52 and 76, with the +1 keeping the
            // last one below the top.
            sparrowInterval = (stageData.Height - spawnObstaclePositionYMin) / (stageData.sparrowCount + 1);
            nextSparrowSpawnHeight = spawnObstaclePositionYMin + sparrowInterval;
        }

        // Scroll(0) evaluates the state without moving anything; with a single stage block and a
        // White state it already switches to ChangeGreen.
        Scroll(0.0f);
    }

    /// <summary>
    /// ゴリラ読み込み
    /// </summary>
    /// <param name="stageData"></param>
    void LoadGorilla(StageData stageData)
    {
        if (!stageData.enabledGorilla)
            return;

        string path = "Gorilla/";
        // Bronze, Silver and Gold load their own bundle, such as "Gorilla/Gold"; every other type
        // loads "Gorilla/Normal".
        switch (stageData.radishSpriteData.radishType)
        {
            case RadishType.Bronze:
            case RadishType.Silver:
            case RadishType.Gold:
                path += stageData.radishSpriteData.radishType.ToString();
                break;
            default:
                path += "Normal";
                break;
        }

        // Loading may finish later, so gorilla can still be null when Scroll (which skips it) or
        // TeleportRadish touch it.
        AssetBundleManager.Instance.LoadAssetBundle(path, assetBundle =>
        {
            gorilla = Instantiate(assetBundle.LoadAsset<GameObject>("Gorilla")).GetComponent<Gorilla>();
            // Instantiate puts the object in the active scene, so it is moved into this manager's
            // scene before being parented to it.
            SceneManager.MoveGameObjectToScene(gorilla.gameObject, gameObject.scene);
            gorilla.transform.parent = transform;
            gorilla.Initialize(stageData.gorillaSpeedLevel);
        });

    }

    /// <summary>
    /// 大根読み込み
    /// </summary>
    /// <param name="stageData"></param>
    void LoadRadishBody(StageData stageData)
    {
        // Unlike the gorilla, every radish type has its own bundle folder.
        string path = "RadishBody/" + stageData.radishSpriteData.radishType.ToString();
        AssetBundleManager.Instance.LoadAssetBundle(path, assetBundle =>
        {
            radishBodyRoot = assetBundle.LoadAsset<Sprite>("Root");
            radishBodyNormal = assetBundle.LoadAsset<Sprite>("Normal");
            radishBodyBeginGreen = assetBundle.LoadAsset<Sprite>("BeginGreen");
            radishBodyGreen = assetBundle.LoadAsset<Sprite>("Green");
            radishBodyTop = assetBundle.LoadAsset<Sprite>("Top");
            // Both radishes and their child renderers start with the Normal sprite, and the ground
            // renderers use the Root sprite.
            foreach (var radish in radishSpriteRenderers)
            {
                radish.sprite = radishBodyNormal;
                radish.transform.FindAllChildComponent<SpriteRenderer>(child =>
                {
                    child.sprite = radishBodyNormal;
                });
            }

            foreach (var ground in groundSpriteRenderers)
            {
                ground.sprite = radishBodyRoot;
            }
        });
    }

    /// <summary>
    /// 少女が登った分スクロール
    /// </summary>
    /// <param name="scrollHeight">スクロールする量</param>
    public void Scroll(float scrollHeight)
    {
        // Once scrolling has stopped at the goal, further calls leave the total, the sparrows and
        // all objects untouched.
        if (state == RadishState.NonScrollable)
            return;

        totalScrollHeight += scrollHeight;

        switch (state)
        {
            case RadishState.White:
                // 大根の最後の方でゴールラインまたは緑の大根
                if ((whiteRadishProportion <= totalScrollHeight / stageData.Height) || (scrollRadishCount >= stageData.StageBlockCount - 1))
                {
                    state = RadishState.ChangeGreen;
                }
                break;
            case RadishState.Green:
                // ゴールタワーの最後の方でゴール
                if (1.0f <= totalScrollHeight / stageData.Height)
                {
                    state = RadishState.ChangeEnd;
                }
                break;
            default:
                break;
        }

        // 障害物発生
        if (nextSparrowSpawnHeight <= totalScrollHeight && spawnedSparrowCount < stageData.sparrowCount)
        {
            ++spawnedSparrowCount;
            nextSparrowSpawnHeight += sparrowInterval;
            InstantiateSparrow(-5.0f, 0.0f);
        }

        ScrollObjects(scrollHeight);
    }

    /// <summary>
    /// 少女が登った分背景をスクロール
    /// </summary>
    /// <param name="scrollHeight">スクロールする量</param>
    void ScrollObjects(float scrollHeight)
    {
        // ゴールラインに達したらスクロールを止める
        if (goalLine)
        {
            // If this step would carry the goal radish to or below y 0, no radish moves in this
            // call, while ground, far background and gorilla still do.
            if (goalLine.position.y - scrollHeight <= 0.0f)
            {
                state = RadishState.NonScrollable;
            }
        }

        foreach (var radish in radishSpriteRenderers)
        {
            if (state == RadishState.NonScrollable)
                break;

            ScrollRadish(radish, scrollHeight);
        }

        // 地面を動かす
        foreach (var ground in groundObjects)
        {
            ground.AddPositionY(-scrollHeight);
        }

        // 遠景を動かす
        foreach (var ground in farGroundObjects)
        {
            // Parallax: with a coefficient of 0.25, climbing 4 units moves the far background by
            // 1.
            ground.AddPositionY(-scrollHeight * farGroundCoefficient);
        }

        // Returns before moving the rival when it is disabled or its bundle has not loaded yet,
        // since gorilla stays null then.
        if (!stageData.enabledGorilla || !gorilla)
            return;

        // ゴリラを動かす
        gorilla.transform.AddPositionY(-scrollHeight);
    }

    /// <summary>
    /// 大根を動かす
    /// </summary>
    /// <param name="radish"></param>
    /// <param name="scrollHeight"></param>
    void ScrollRadish(SpriteRenderer radish, float scrollHeight)
    {
        // 大根A,Bを動かす
        radish.transform.AddPositionY(-scrollHeight);

        // 半周より下に行ったらループテレポーテーション
        if (-radishDistance * 1.5f <= radish.transform.position.y)
            return;

        TeleportRadish(radish);
    }

    /// <summary>
    /// 大根移動（テレポーテーション処理）
    /// </summary>
    /// <param name="radish">大根</param>
    void TeleportRadish(SpriteRenderer radish)
    {
        // DestroyImmediate removes the old blocks at once rather than at frame end, before the new
        // ones are parented to the same radish.
        CleanObstacles(radish.transform);

        // ステージが残っていれば追加する
        if (scrollRadishCount < stageData.StageBlockCount)
        {
            var stageBlock = Instantiate(stageData.stageBlockPrefabs[scrollRadishCount].transform);
            SceneManager.MoveGameObjectToScene(stageBlock.gameObject, gameObject.scene);
            // 大根と親子関係を結ぶ
            stageBlock.SetParentKeepState(radish.transform);
            // 位置をリセット
            stageBlock.localPosition = Vector3.zero;

            // 状態異常ブロックも追加する
            if (scrollRadishCount < stageData.StatusAilmentBlockCount && stageData.statusAilmentBlockPrefabs[scrollRadishCount] != null)
            {
                var statusAilmentBlock = Instantiate(stageData.statusAilmentBlockPrefabs[scrollRadishCount].transform);
                SceneManager.MoveGameObjectToScene(statusAilmentBlock.gameObject, gameObject.scene);
                statusAilmentBlock.SetParentKeepState(radish.transform);
                statusAilmentBlock.localPosition = Vector3.zero;
            }

            ++scrollRadishCount;

            // When the second block is placed, the gorilla is moved to minus the total scroll
            // minus 4.5 (-24.5 after 20 climbed), its icon appears and it starts climbing.
            if (scrollRadishCount == 2 && stageData.enabledGorilla)
            {
                gorilla.transform.SetPositionY(-TotalScrollHeight + -4.5f);
                gorillaIconImage.enabled = true;
                BeginGorilla();
            }
        }
        else
        {
            // ステージが残っていなければゴールへ
            if (state == RadishState.Green)
                state = RadishState.ChangeEnd;
        }

        // 大根をループテレポーテーションする
        Teleport(radish);
    }

    /// <summary>
    /// 妨害物をすべて削除
    /// </summary>
    void CleanObstacles(Transform t)
    {
        t.FindAllChildComponent<StageBlock>(sb =>
        {
            DestroyImmediate(sb.gameObject);
        });
        t.FindAllChildComponent<StatusAilmentBlock>(sab =>
        {
            DestroyImmediate(sab.gameObject);
        });
    }

    /// <summary>
    /// 大根のループテレポーテーション処理
    /// </summary>
    /// <param name="radish">テレポーテーションさせる大根オブジェクト</param>
    void Teleport(SpriteRenderer radish)
    {
        // 大根を上に移動させてループテレポーテーションさせる
        radish.gameObject.SetActive(true);
        // Lifts the radish by three radish lengths; the state then picks its sprite and flip.
        radish.transform.AddPositionY(radishDistance * 3.0f);
        switch (state)
        {
            // The transition sprite is shown on exactly one radish before the state becomes Green.
            case RadishState.ChangeGreen:
                radish.sprite = radishBodyBeginGreen;
                radish.flipY = false;
                radish.transform.FindChildComponent<SpriteRenderer>(sr =>
                {
                    sr.sprite = radishBodyBeginGreen;
                    sr.flipY = false;
                });
                // 状態を変更
                state = RadishState.Green;
                break;
            case RadishState.Green:
                radish.sprite = radishBodyGreen;
                radish.transform.FindChildComponent<SpriteRenderer>(sr =>
                {
                    sr.sprite = radishBodyGreen;
                });
                break;
            case RadishState.ChangeEnd:
                // The first top radish becomes the goal line and loses its children whose names
                // contain "Sprites"; radishes after it use the flipped top sprite.
                radish.sprite = radishBodyTop;
                radish.flipY = false;
                radish.transform.FindChildComponent<SpriteRenderer>(sr =>
                {
                    sr.sprite = radishBodyTop;
                    sr.flipY = false;
                });
                // 状態を変更
                state = RadishState.End;
                // 終了
                goalLine = radish.transform;
                foreach (Transform t in radish.transform)
                {
                    if (t.name.Contains("Sprites"))
                    {
                        Destroy(t.gameObject);
                    }
                }
                break;
            case RadishState.End:
                radish.sprite = radishBodyTop;
                radish.flipY = true;
                radish.transform.FindChildComponent<SpriteRenderer>(sr =>
                {
                    sr.sprite = radishBodyTop;
                    sr.flipY = true;
                });
                break;
            default:
                // In the default branch radishes alternate flips by block count: a count of 2
                // flips and 3 does not, so neighbours mirror each other.
                var flipY = (0 == scrollRadishCount % 2);
                radish.flipY = flipY;
                radish.transform.FindChildComponent<SpriteRenderer>(child =>
                {
                    child.flipY = flipY;
                });
                break;
        }
    }

    /// <summary>
    /// すずめをインスタンス化して指定位置からスタートする
    /// </summary>
    /// <param name="speed">通常-5.0f</param>
    /// <param name="positionY"></param>
    public void InstantiateSparrow(float speed = -5.0f, float positionY = 0.0f)
    {
        // The copy is moved into this scene, activated, parented under sparrowView and offset by
        // positionY; the default speed of -5 makes Sparrow travel toward negative X.
        var instance = Instantiate(sparrowPrefab);
        SceneManager.MoveGameObjectToScene(instance.gameObject, gameObject.scene);
        instance.speed = speed;
        var t = instance.transform;
        t.gameObject.SetActive(true);
        t.SetParentKeepState(sparrowView);
        t.AddPositionY(positionY);
    }

    /// <summary>
    /// ゴリラを落下させる
    /// </summary>
    public void FallGorilla(Vector3 girlPosition)
    {
        // Does nothing when the stage has no gorilla; otherwise it pulls the gorilla down 5 units
        // over 2 seconds.
        if (!stageData.enabledGorilla)
            return;
        // ゴリラを引き剝がす
        StartCoroutine(FallGorilla(-5.0f, 2.0f));
    }

    /// <summary>
    /// ゴリラに登らせる
    /// </summary>
    public void BeginGorilla()
    {
        if (!stageData.enabledGorilla)
            return;
        gorilla.ClimbAnim(true);
    }

    /// <summary>
    /// ゴリラを止める
    /// </summary>
    public void StopGorilla()
    {
        if (!stageData.enabledGorilla)
            return;
        gorilla.ClimbAnim(false);
    }

    /// <summary>
    /// ゴリラを落下させる
    /// </summary>
    /// <param name="distance"></param>
    /// <param name="duration"></param>
    /// <returns></returns>
    IEnumerator FallGorilla(float distance, float duration)
    {
        // アニメーションを止める
        StopGorilla();

        // t reaches 1 after duration seconds, and sqrt(t) makes the fall fast at first and slow at
        // the end: t = 0.25 already covers half the distance.
        var t = 0.0f;
        var positionY = gorilla.transform.position.y;
        while (t < 1.0f)
        {
            t += Time.smoothDeltaTime / duration;
            gorilla.transform.SetPositionY(positionY + Mathf.Sqrt(t) * distance);
            yield return null;
        }
    }

    /// <summary>
    /// 大根から指定範囲内の障害物を取り除く
    /// </summary>
    /// <param name="destroyPosition"></param>
    /// <param name="destroyDistance"></param>
    public void DestroyObstacles(Vector3 destroyPosition, float destroyDistance)
    {
        // destroyDistance is squared once here; each grandchild of a radish is then checked inside
        // the FindComponent<FibrousRootParent> callback by comparing MagnitudeNotSqrt of its XY
        // offset from destroyPosition with that square.
        destroyDistance *= destroyDistance;
        foreach (var radish in radishSpriteRenderers)
        {
            foreach (Transform child in radish.transform)
            {
                foreach (Transform obstacle in child)
                {
                    obstacle.FindComponent<FibrousRootParent>(frp =>
                    {
                        if ((obstacle.position - destroyPosition).ToVector2().MagnitudeNotSqrt() < destroyDistance)
                        {
                            Destroy(obstacle.gameObject);
                        }
                    });
                }
            }
        }
    }
}
