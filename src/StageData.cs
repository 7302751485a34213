/*
 * Holds one stage's authored settings and exposes derived labels and per-stage progress saved
 * through DataManager. Saved keys are built from StageNumbering, which comes from the asset's
 * position in GameDataManager.GameData.stages, so reordering the stages moves their saved data.
 * StageState and PreviousDeadPlaceLerp are cached on the asset after the first read. GameManager
 * calls UpdateTimeRecord, StageClear, AddFailedCount and SavePreviousDeadPlaceLerp as runs end.
 */
using UnityEngine;
using System.Linq;
using AdvancedInspector;

[CreateAssetMenu(fileName = "StageData", menuName = "ScriptableObjects/StageData", order = 1)]
public class StageData : ScriptableObject
{
    [Header("種類")]
    // 大根の種類
    public RadishSpriteData radishSpriteData;
    
    /// <summary>
    /// ステージのサイズ表示用の文字列
    /// </summary>
    public string sizeTextFormat = "{0}M級";
    
    public string stageNumberingFormat = "{0}本目";
    
    [Header("高さ")]
    // ステージの高さ(m)
    [SerializeField]
    private int height;
    
    public int Height
    {
        get { return height; }
    }
    
    public string StageNameA
    { 
        // sizeTextFormat and typename are joined into a single format string. For example, "{0}M級"
        // + "大根" with Height 30 gives "30M級大根".
        get { return string.Format(sizeTextFormat + radishSpriteData.typename, Height); }
    }
    
    public string StageNameC
    { 
        get { return ChineseNumeralsReplacer(StageNameA); }
    }
    
    public int Index
    {
        // Linear search through the stage list. An asset that is not in the list gets -1, which
        // makes StageNumbering 0.
        get { return GameDataManager.GameData.stages.ToList().IndexOf(this); }
    }
    
    public int StageNumbering
    {
        get { return Index + 1; }
    }
    
    public string StageNumberingV
    {
        // Digits are replaced one at a time, not read as a number: 12 becomes 一二, giving 一二本目.
        get { return string.Format(stageNumberingFormat, ChineseNumeralsReplacer(StageNumbering.ToString())); }
    }

    public string StageNumberingH
    {
        get { return string.Format(stageNumberingFormat, StageNumbering); }
    }
    
    public string StageNumberingAnalytics
    {
        // Zero-padded to three digits, so stage 7 becomes Stage007.
        get { return string.Format("Stage{0:000}", StageNumbering); }
    }
    
    public string StageInfo
    { 
        get { return  StageNumberingH + " " + StageNameA; }
    }
    
    private string ChineseNumeralsReplacer(string str)
    {
        return str.Replace("0", "〇")
            .Replace("1", "一")
            .Replace("2", "二")
            .Replace("3", "三")
            .Replace("4", "四")
            .Replace("5", "五")
            .Replace("6", "六")
            .Replace("7", "七")
            .Replace("8", "八")
            .Replace("9", "九");
    }

    [Header("ステージ構成")]
    // ステージの内容を1ブロックにまとめて配置
    public StageBlock[] stageBlockPrefabs;

    public int StageBlockCount
    {
        get { return stageBlockPrefabs.Length; }
    }

    [Header("大根状態異常構成")]
    // 異常を1ブロックにまとめて配置
    public StatusAilmentBlock[] statusAilmentBlockPrefabs;

    public int StatusAilmentBlockCount
    {
        get { return statusAilmentBlockPrefabs.Length; }
    }

    [Header("すずめ出現匹数")]
    // すずめの出現数
    public int sparrowCount;

    [Header("ゴリラ出現")]
    // ゴリラが出るか
    public bool enabledGorilla;

    // プレイ失敗回数
    private string FailedCountTag
    {
        get { return string.Format("FailedCount_{0}", StageNumbering); }
    }

    public int FailedCount
    {
        get { return DataManager.Load(FailedCountTag, 0); }
    }

    public void AddFailedCount()
    {
        // Reads the saved count, which defaults to 0, and saves it plus one under this stage's
        // key.
        DataManager.Save(FailedCountTag, FailedCount + 1);
    }

    private StageState stateCache;

    private string StageStateTag
    {
        get { return string.Format("StageState_Numbering{0}", StageNumbering); }
    }

    public StageState StageState
    {
        get
        {
            // A cached value equal to default(StageState) counts as not loaded, so that value is
            // read again on every access.
            if (stateCache == default(StageState))
            {
                stateCache = DataManager.Load(StageStateTag, StageState.NonCleared);
            }
            return stateCache;
        }
        
        set
        {
            stateCache = value;
            DataManager.Save(StageStateTag, stateCache);
        }
    }
    
    // 一度非コンティニューで登頂したか
    public bool IsCleared
    {
        // Relies on the enum order: any state declared at or after Cleared counts as cleared.
        get { return StageState >= StageState.Cleared; }
    }

    // 過去プレイの最高到達高度
    private string PreviousDeadPlaceTag
    {
        get { return string.Format("PreviousDeadPlace_{0}", StageNumbering); }
    }

    // このステージの非コンティニュー登頂の最短時間
    private string FastestTimeRecordTag
    {
        get { return string.Format("FastestTimeRecord_{0}", StageNumbering); }
    }
    
    // 非コンティニュー登頂記録があるか
    public bool ExistsFastestTimeRecord
    {
        get { return DataManager.Exists(FastestTimeRecordTag); }
    }
    
    // 最短時間の取得
    public float FastestTimeRecord
    {
        // With no saved record the default is 3599.999 seconds, just under one hour, so any faster
        // run replaces it.
        get { return DataManager.Load(FastestTimeRecordTag, 59 * 60 + 60 - 0.001f); }
    }

    /// <summary>
    /// 非コンティニューで登頂したか。更新の有無を返す。
    /// </summary>
    public bool UpdateTimeRecord(bool isContinued, float timeRecord)
    {
        if (!isContinued && FastestTimeRecord > timeRecord)
        {
            // Read before saving. The first record ever made is saved but returns false; later
            // improvements return true.
            var result = ExistsFastestTimeRecord;
            DataManager.Save(FastestTimeRecordTag, timeRecord);
            return result;
        }

        return false;
    }

    /// <summary>
    /// ステージ登頂時に呼び出す。
    /// </summary>
    public void StageClear(bool isContinued)
    {
        // The state is not lowered when it is already Cleared or a later value.
        if (!IsCleared)
        {
            StageState = StageState.Cleared;
        }

        // Progress marker is dropped on clear, and the cache takes the getter's cleared value.
        DataManager.Remove(PreviousDeadPlaceTag);
        previousDeadPlaceLerpCache = -1f;
    }

    public void StageSkip()
    {
        StageState = StageState.Skipped;
    }

    /// <summary>
    /// 最高到達高度取得
    /// </summary>
    public float PreviousDeadPlaceLerp
    {
        get
        {
            // Values below -1, such as the initial -10, mean not loaded yet. A value of -1 means
            // there is no record.
            if (previousDeadPlaceLerpCache < -1f)
            {
                // 一回でも登頂したらリセットするのでファイルには保存しない。
                if (IsCleared)
                {
                    previousDeadPlaceLerpCache = -1f;
                }
                else
                {
                    previousDeadPlaceLerpCache = DataManager.Load(PreviousDeadPlaceTag, -1f);
                }
            }
            return previousDeadPlaceLerpCache;
        }
        
        set
        {
            previousDeadPlaceLerpCache = value;
            DataManager.Save(PreviousDeadPlaceTag, previousDeadPlaceLerpCache);
        }
    }

    // 一度でも登頂したら無効のフラグはキャッシュしてほしいので、setterを分けた
    private float previousDeadPlaceLerpCache = -10;

    public void SavePreviousDeadPlaceLerp(float value)
    {
        // Only higher values are written, so the saved value is the best fraction reached.
        if (PreviousDeadPlaceLerp < value)
        {
            PreviousDeadPlaceLerp = value;
        }
    }

    [Header("スキップ可能条件の失敗回数")]
    public int failedCountOfSkippableConditions = 3;
    
    public bool IsSkippable
    {
        // Needs a NonCleared stage, at least the set number of failures, and a stage that is not
        // the last one, compared by instance ID.
        get { return StageState == StageState.NonCleared && failedCountOfSkippableConditions <= FailedCount && GameDataManager.LastStage().GetInstanceID() != this.GetInstanceID(); }
    }
    
    [Header("ヒント表示条件の失敗回数")]
    public int failedCountOfTipsDisplayConditions = 3;
    
    public bool IsEnabledTips
    {
        get { return failedCountOfTipsDisplayConditions <= FailedCount; }
    }

    [Header("ゴリラスピードLv")]
    [Range(1, 3)]
    public int gorillaSpeedLevel = 1;

    public string lobiRecCategoryName
    {
        get { return StageNumbering.ToString(); }
    }
}
