/*
 * Runs one climbing stage. It loads the selected StageData, sets up the HUD, then drives play
 * through a state machine in which ChangeGameState picks the delegates that Update and LateUpdate
 * run. Start waits for asset bundles before PlayOpening (on the first run it waits for
 * EndTitleAnimation instead), BeginPlay moves Opening to Main, and Main ends in a goal, a fall, an
 * obstacle hit, or a continue offer that IsContinuePossible allows only once. Results load as
 * additive scenes and are reported to analytics, to the stage's saved data and, while capturing,
 * to a Lobi post.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Kayac.Lobi.SDK;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class GameManager : SingletonMonoBehaviour<GameManager> {
    public FadeEventReceiver fadeEventReceiver;
    public Text pauseText;
    public Image recordingImage;

    public Text sizeText;
    public Text stageNumberingText;
    [FormerlySerializedAs("climbText")] public Text timeRecordText;
    public Text fastestTimeRecordText;
    public Slider previousDeadPlaceSlider;
    public Slider progressSlider;
    public Slider progressGorillaSlider;
    public Animator canvasAnimator;
    [Multiline(2)] public string climbTextFormat = "最高到達高度\n{0:f1}M";
    public Girl girl;
    public Transform deadLine;
    public Transform halfLine;
    public Transform previousDeadPlaceLine;

	/// <summary>
	/// World y of the dead line, read once in Start. Reaching or dropping below it during Main
	/// counts as a fall.
	/// </summary>
	private float deadLinePosition;
    private float goalHeight;
    /// <summary>
    /// Running maximum, in metres, of HeightLerp times the stage height for this play.
    /// </summary>
    private float maxClimbHeight;
    private StageData stageData;
    /// <summary>
    /// Set when the continue screen opens and never cleared in this class. This limits each scene
    /// load to one continue and stops the time record from then on.
    /// </summary>
    private bool isContinued = false;
    private GameState gameState;
    public StageData StageData
    {
        get { return stageData; }
    }
    public bool IsContinued
    { 
        get { return isContinued; }
    }
    public GameState GameState
    { 
        get { return gameState; }
    }
    private float timeRecord;
    private bool updateTimeRecord;
    /// <summary>
    /// Climb progress from 0 to 1. Mathf.InverseLerp clamps, so climbing past goalHeight still
    /// reads 1.
    /// </summary>
    private float HeightLerp {
        get { 
			return Mathf.InverseLerp(0,  goalHeight, girl.ClimbHeight);
		}
    }

    private float continueRate
    {
        get {
            var failedCount = StageData.FailedCount;
            // Grows with the square of height between half the goal and the goal. Example:
            // goalHeight 100 and ClimbHeight 75 give InverseLerp(2500, 10000, 6400) = 0.52.
            var result = Mathf.InverseLerp(Mathf.Pow(goalHeight/2, 2), Mathf.Pow(goalHeight, 2), Mathf.Pow(girl.ClimbHeight + 5, 2));
            // Below seven failures, 0.08 is subtracted for each failure short of seven. With 3
            // failures, 0.52 − 0.32 = 0.20; at 7 or more nothing is subtracted.
            result -= Mathf.Max(0, 0.08f * (7- failedCount));
            return result;
        }
    }

    private float GorillaHeightLerp
    {
        get
        {
            // ゴリラの初期位置は0だけど、少女の位置が下がってくるので初期化時に記録する
            return (girl.ClimbHeight - ( girl.transform.position.y - RadishManager.Instance.GorillaPositionY)) / goalHeight;
        }
    }
    // 非コンティニューでの達成時間
    public float TimeRecord
    {
        get { return timeRecord; }
    }
    public bool UpdateTimeRecord
    {
        get { return updateTimeRecord; }
    }

    /// <summary>
    /// Both start as no-ops, so Update and LateUpdate do nothing until ChangeGameState assigns a
    /// state's handlers.
    /// </summary>
    private System.Action updateFunc = () => { };
    private System.Action lateUpdateFunc = () => { };
    
    void Awake()
    {
		if (CheckInstance())
        {
			return;
		}
    }

    void Start()
    {
        // A stage chosen on the select screen is found in the cache. Otherwise the first-view
        // stage is used and saved so that later loads find it.
        if (LocalCacheManager.Exists(Const.SelectStageTag))
        {
            stageData = LocalCacheManager.Load<StageData>(Const.SelectStageTag);
        }
        else
        {
            stageData = GameDataManager.FirstViewStageData();
            LocalCacheManager.Save(Const.SelectStageTag, stageData);
        }

		AdManager.Instance.loadNativeAd();

        fadeEventReceiver.FadeOutCallback = () => {SceneManager.LoadScene("StageSelect"); };

        // ステージを選択しなおしたときのUI初期表示
        fastestTimeRecordText.enabled = stageData.ExistsFastestTimeRecord;
        fastestTimeRecordText.text = string.Format("记录  {0}", stageData.FastestTimeRecord.ToTimeString());
        if (stageData.radishSpriteData.radishType == RadishType.Black)
        {
            fastestTimeRecordText.color = Color.white;
        }
        
        sizeText.text = stageData.StageNumberingV;
        stageNumberingText.text = stageData.StageNumberingV;

        var previousDeadPlaceLerp = stageData.PreviousDeadPlaceLerp;
        // PreviousDeadPlaceLerp is -1 when there is no record or the stage has been cleared, and
        // in that case the slider is hidden.
        if (previousDeadPlaceLerp > 0)
        {
            // 登頂失敗したことがあるなら表示
            previousDeadPlaceSlider.value = previousDeadPlaceLerp;
        }
        else
        {
            previousDeadPlaceSlider.gameObject.SetActive(false);
        }

		// Distance from the girl's start to the goal: each block is two orthographic half-heights
		// tall, plus one extra half-height. Example: 3 blocks, size 5 and the girl at y -3 give 30
		// + 5 + 3 = 38.
		goalHeight = stageData.StageBlockCount * Camera.main.orthographicSize * 2 + Camera.main.orthographicSize - girl.transform.position.y;
		deadLinePosition = deadLine.position.y;

        // Applies only after the title has been seen once. The first run just saves ViewedTitle
        // and leaves the opening to EndTitleAnimation.
        if (LocalCacheManager.Exists("ViewedTitle"))
        {
            // 10プレイ目までは5プレイ毎、30プレイ目までは4プレイ毎、それ以降は3プレイ毎
            var playCount = GameDataManager.TotalPlayCount;
            // An interstitial shows at playCount 5, 10, 14, 18 … 30, then 33, 36 and so on.
            if ((playCount <= 10 && playCount % 5 == 0) ||
                (playCount > 10 && playCount <= 30 && (playCount - 10) % 4 == 0) ||
                (playCount > 30 && (playCount - 30) % 3 == 0))
            {
                AdManager.Instance.showInterstitial();
            }

            // アセットバンドル確認
            AssetBundleManager.Instance.SetCallback((count) => {
                if (count == 0)
                {
                    // 登録を解除しないと次のシーン+AssetBundleManagerの保持により、非表示が起こらない
                    AssetBundleManager.Instance.ResetCallback();
                    // PlayOpening runs after the half-second fade-in finishes.
                    FadeManager.Instance.FadeIn(0.5f, PlayOpening);
                }
            });
        }
        else
        {
            // 黒フレームだけ残す
            FadeManager.Instance.FadeIn(0);
            LocalCacheManager.Save("ViewedTitle", true);
        }
        // Positions the guide lines once, before any LateUpdate has moved them.
        UpdateLines();
    }

    void Update()
    {
        updateFunc();

        // ゴリラ捕獲位置に少女が来たら、ゴリラ停止
        if (goalHeight - 7 <= girl.ClimbHeight - (girl.transform.position.y - RadishManager.Instance.GorillaPositionY))
        {
            RadishManager.Instance.StopGorilla();
        }
        
        // GetKey fires on every frame the key is held, but the first frame already leaves Opening
        // or Main, so it acts only once.
        if(Input.GetKey (KeyCode.Escape))
        {
            if(gameState == GameState.Opening)
            {
                canvasAnimator.SetTrigger("FadeOut");
                ChangeScene();
            }
            else if(gameState == GameState.Main)
            {
                OnApplicationPause(true);
            }
        }
    }

    void LateUpdate()
    {
        lateUpdateFunc();
    }

    /// <summary>
    /// アニメーションイベント
    /// </summary>
    public void EndTitleAnimation()
    {
        ChangeGameState(GameState.DestroyTitle);        
    }
        
    void PlayOpening()
    {
        ChangeGameState(GameState.Opening);
        canvasAnimator.SetTrigger("Begin");
        SoundManager.Instance.PlayBGM("Sounds/BGM/bgm_stage");
    }

    private IEnumerator LandGirl()
    {
        yield return null;
        girl.GirlAnimation.LandAnimation();
    }

    // GameStateの変更に関してupdate,lateUpdateの処理の切り替え
    void ChangeGameState(GameState nextGameState)
    {
        gameState = nextGameState;
        switch (nextGameState)
        {
            case GameState.Main:
                updateFunc = UpdateMain;
                lateUpdateFunc = LateUpdateMain;
                break;
            // GoalEnding and Pause replace only updateFunc. The lateUpdateFunc left from Main
            // keeps running UpdateLines in those states.
            case GameState.GoalEnding:
                updateFunc = UpdateGoalEnding;
                break;
            case GameState.DestroyTitle:
                // Runs on the next Update only, because PlayOpening switches to Opening and the
                // default branch then resets both delegates.
                updateFunc = () => {
					SceneManager.UnloadScene("Title");
					PlayOpening();
				};
                break;
            case GameState.Pause:
                updateFunc = UpdatePause;
                break;
            // Every other state, including Opening, the result states and ChangeScene, runs
            // nothing per frame.
            default:
                updateFunc = ()=>{};
                lateUpdateFunc = ()=>{};
                break;
        }
    }

    public void BeginPlay()
    {
        // Calls outside Opening are ignored, so a second tap cannot count a play or report
        // analytics again.
        if (gameState != GameState.Opening) return;

        AnalyticsManager.StageBegin(stageData);
        GameDataManager.AddPlayCount();
        PlayTimeRecorder.Instance.Save();

        var isEnableRecording = DataManager.Load<bool>(Const.LobiRecordingTag, false);
        // RecordingConfirm has no handlers, so play stays idle while the dialog scene is open;
        // BeginRecording is what leads on to Main.
        if (isEnableRecording)
        {
            ChangeGameState(GameState.RecordingConfirm);
            SceneManager.LoadScene("VideoRecordingDialog", LoadSceneMode.Additive);
        }
        else
        {
            ChangeGameState(GameState.Main);
            canvasAnimator.SetTrigger("End");
        }
    }
    
    void UpdateMain()
    {
        bool hasInput = false;
        // A press of any mouse button from 0 to 4 in this frame counts as a tap.
        for (int i = 0; i < 5; i++)
        {
            if (Input.GetMouseButtonDown(i))
            {
                hasInput = true;
                break;
            }
        }
        // タップ操作
        if (hasInput && !EventSystem.current.IsPointerOverGameObject())
        {
            girl.Climb();
        }
        
        // The goal is tested before the fall. Both change state, so at most one of them fires per
        // frame.
        if (girl.transform.position.y >= RadishManager.Instance.GoalLinePositionY)
        {
            Goal();
        }
        else if (girl.transform.position.y <= deadLinePosition)
        {
            FailedFall();
        }
        
        progressGorillaSlider.value = GorillaHeightLerp;
		var rate = HeightLerp;
		progressSlider.value = rate;
        var currentClimbHeight = rate * stageData.Height;
        maxClimbHeight = Mathf.Max(maxClimbHeight, currentClimbHeight);
        
        // コンティニュー後は記録更新しない
        if (!isContinued)
        {
            // Uses scaled deltaTime, so the clock stops while timeScale is 0 during Pause.
            timeRecord += Time.deltaTime;
            timeRecordText.text = timeRecord.ToTimeString();
        }
    }

    void LateUpdateMain()
    {
        UpdateLines();
    }

    void UpdateLines()
    {
        // ゴール地点から移動しちゃった大根の初期開始位置の相対移動分
        var adjustRadish = girl.ClimbHeight - girl.transform.position.y;
        halfLine.SetPositionY(goalHeight * 0.5f - adjustRadish);
        // With no record the lerp is -1, which places this line below the start; its slider is
        // hidden in that case.
        previousDeadPlaceLine.SetPositionY(goalHeight * stageData.PreviousDeadPlaceLerp - adjustRadish);
    }
    
    void UpdatePause()
    {
        if(Input.GetMouseButtonDown(0))
        {
            recordingImage.gameObject.SetActive(LobiRecBridge.IsCapturing());
            pauseText.gameObject.SetActive(false);
            ChangeGameState(GameState.Main);
            // Restores normal time after the zero set in OnApplicationPause.
            Time.timeScale = 1.0f;
        }
    }

    void UpdateGoalEnding()
    {
        // Scrolls 10 units per second of scaled time.
        RadishManager.Instance.Scroll(Time.deltaTime * 10);
    }

    public void BeginRecording(bool enabled)
    {
        if (enabled)
        {
            LobiRecBridge.SetCapturePerFrame(2);
            LobiRecBridge.StartCapturing();
            recordingImage.gameObject.SetActive(true);
        }

        ChangeGameState(GameState.Main);
        canvasAnimator.SetTrigger("End");
    }

    void StopRecording()
    {
        if (LobiRecBridge.IsCapturing())
        {
            LobiRecBridge.StopCapturing();
            recordingImage.gameObject.SetActive(false);
        
            var title = string.Empty;
            // Runs two seconds after a result scene loads, so the state is normally GoalResult or
            // FailedResult. Any other state posts an empty title.
            switch (gameState)
            {
                case GameState.GoalResult:
                    title = "登頂成功！！";
                    break;
                case GameState.FailedResult:
                    title = "登頂失敗…";
                    break;
            }
            LobiRecBridge.PresentLobiPost(string.Format("{0}の大根に挑戦", stageData.StageNumberingH),
                title,
                (int)(HeightLerp * stageData.Height),
                stageData.lobiRecCategoryName
            );
        }
    }

    public void Goal()
    {
        if (isContinued)
        {
            AnalyticsManager.StageEnd(stageData, StageEndState.Cleared);
        }
        else
        {
            AnalyticsManager.StageEnd(stageData, StageEndState.PerfectCleared);
        }
        
        // True only when an earlier record made without a continue existed and this run beat it;
        // see StageData.UpdateTimeRecord.
        updateTimeRecord = stageData.UpdateTimeRecord(isContinued, timeRecord);

        // A NonCleared or Skipped stage is marked cleared even after a continue. An already
        // Cleared stage is saved again only for a run without a continue.
        switch (stageData.StageState)
        {
            case StageState.NonCleared:
                LocalCacheManager.Save(Const.StageClearIndexTag, stageData.Index);
                stageData.StageClear(isContinued);
                break;
            case StageState.Skipped:
                LocalCacheManager.Save(Const.StageClearIndexTag, stageData.Index);
                LocalCacheManager.Save(Const.StageClearOverrideFlagTag, true);
                stageData.StageClear(isContinued);
                break;
            case StageState.Cleared:
                if (!isContinued)
                {
                    LocalCacheManager.Save(Const.StageClearIndexTag, stageData.Index);
                    LocalCacheManager.Save(Const.StageClearOverrideFlagTag, true);
                    stageData.StageClear(isContinued);
                }
                break;
        }

        // GoalEnding scrolls the radish until girl.Goal calls back, and that callback loads the
        // success scene.
        ChangeGameState(GameState.GoalEnding);
        girl.Goal(AddSceneSuccess);
        canvasAnimator.SetTrigger("Hide");
    }

    public void StageSkip()
    {
        AnalyticsManager.StageEnd(stageData, StageEndState.Skipped);
        
        stageData.StageSkip();
        
        LocalCacheManager.Save(Const.StageSkipIndexTag, stageData.Index);
        SceneManager.LoadScene("StageSelect");
    }

    IEnumerator WaitStopRecording()
    {
        // WaitForSeconds counts scaled time, so the wait stretches if timeScale drops.
        yield return new WaitForSeconds(2.0f);
        StopRecording();
    }

    void FailedFall()
    {
        // 動作全部止まるので、アウトを武器に何度も発火しやがった
        if (girl.GirlState == GirlState.Dead) return;
        
        if (isContinued)
        {
            AnalyticsManager.StageEnd(stageData, StageEndState.FailedContinueFall);
        }
        else
        {
            AnalyticsManager.StageEnd(stageData, StageEndState.FailedFall);
        }
        
        // GirlDead saves the height and the failure count before the failed scene loads and
        // FailedResult begins.
        girl.FallFailed();
        GirlDead();
        AddSceneFailed();
    }

    /// <summary>
    /// Reports the outcome and shows the failed scene only; unlike FailedFall, it does not call
    /// GirlDead.
    /// </summary>
    public void FailedObstacle(bool isGorilla)
    {
        if (isGorilla)
        {
            if (isContinued)
            {
                AnalyticsManager.StageEnd(stageData, StageEndState.FailedContinueGorilla);
            }
            else
            {
                AnalyticsManager.StageEnd(stageData, StageEndState.FailedGorilla);
            }
        }
        else
        {
            if (isContinued)
            {
                AnalyticsManager.StageEnd(stageData, StageEndState.FailedContinueObstacle);
            }
            else
            {
                AnalyticsManager.StageEnd(stageData, StageEndState.FailedObstacle);
            }
        }
        
        AddSceneFailed();
    }

    public void GirlDead()
    {
        ChangeGameState(GameState.FailedEnding);
        // Keeps the best height, because SavePreviousDeadPlaceLerp writes only when the new value
        // is higher.
        stageData.SavePreviousDeadPlaceLerp(HeightLerp);
        stageData.AddFailedCount();
        canvasAnimator.SetTrigger("Hide");
    }
    
    public bool IsContinuePossible()
    {
        if (Debug.isDebugBuild) Debug.Log(continueRate);
        // Needs no earlier continue, a ready video ad, no capture running, at least half the
        // climb, and a winning random roll. Example: a rate of 0.20 gives a 0.35 chance.
        return !isContinued && AdManager.Instance.isReadyMovieAd() && !LobiRecBridge.IsCapturing() && 0.5f <= HeightLerp && Random.value < continueRate + 0.15f;
    }
    
    private bool openedContinueWithGorilla;
    // 落ちた、あるいは障害物に引っかかった際にContinue画面を開く。
    public void OpenContinue(bool isGorilla)
    {
        // Set before the player decides, so it stays true even when UnExecutionContinue follows.
        isContinued = true;
        // Kept so that UnExecutionContinue can pass the cause of death on to the girl.
        openedContinueWithGorilla = isGorilla;
        ChangeGameState(GameState.Continue);
        RadishManager.Instance.StopGorilla();
        SceneManager.LoadScene("Continue", LoadSceneMode.Additive);
    }

    public void ExecutionContinue()
    {
        SceneManager.UnloadScene("Continue");
        // After a continue the time is no longer counted, so the display shows a placeholder.
        timeRecordText.text = "--'--\"---";
        RadishManager.Instance.DestroyObstacles(girl.transform.position, 2);
        RadishManager.Instance.FallGorilla(girl.transform.position);
        girl.Continue(() => {
            // Main resumes only when the girl's continue callback runs.
            ChangeGameState(GameState.Main);
        });
    }

    public void UnExecutionContinue()
    {
        RadishManager.Instance.BeginGorilla();
        SceneManager.UnloadScene("Continue");
        girl.ObstacleDead(openedContinueWithGorilla);
    }

    void AddSceneFailed()
    {
        SceneManager.LoadScene("Failed", LoadSceneMode.Additive);
        ChangeGameState(GameState.FailedResult);
        StartCoroutine(WaitStopRecording());
    }

    void AddSceneSuccess()
    {
        SceneManager.LoadScene("Success", LoadSceneMode.Additive);
        ChangeGameState(GameState.GoalResult);
        StartCoroutine(WaitStopRecording());
    }

    public void ChangeScene()
    {
        ChangeGameState(GameState.ChangeScene);
    }

    /// <summary>
    /// Escape during Main also arrives here with true. Only Main pauses. A resume from the OS, or a
    /// call in any other state, just refreshes the recording icon, and play stays paused until a
    /// tap in UpdatePause.
    /// </summary>
    void OnApplicationPause(bool pauseStatus){
        if (pauseStatus && gameState == GameState.Main)
        {
            pauseText.gameObject.SetActive(true);
            Time.timeScale = 0;
            ChangeGameState(GameState.Pause);
        }
        else
        {
            recordingImage.gameObject.SetActive(LobiRecBridge.IsCapturing());
        }
    }
    
    /// <summary>
    /// The parameter is ignored; any call marks the native ad as loaded.
    /// </summary>
    public void NativeBridgeCallback(string param_str){  
        AdManager.Instance.LoadedNativeAd = true;  
    }
}
