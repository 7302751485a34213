/*
 * Asset listing every stage. Each validation in the editor re-sorts the array by stage name, so an
 * index into stages follows name order. Other code reaches a stage by index through FindStageData.
 */
using System;
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class GameData : ScriptableObject
{
    public StageData[] stages;

	public int StageCount
    {
        get
        {
            return stages.Length;
        }
    }

    /// <summary>
    /// クリアしたステージの数を取得します。
    /// </summary>
    public int ClearedStageCount
    {
        get
        {
            return stages.Count(stage => stage.IsCleared);
        }
    }

    /// <summary>
    /// 閲覧したステージの数を取得します。
    /// </summary>
    public int ViewedStageCount
    {
        get
        {
            // Counts stages whose state is ClearedOrViewed or later and adds one; with 3 such
            // stages the result is 4.
            return stages.Count(stage => stage.StageState >= StageState.ClearedOrViewed) + 1;
        }
    }

    /// <summary>
    /// 指定したインデックス番号を持つ要素にactionを実行します。
    /// </summary>
    /// <param name="index">配列のインデックス</param>
    /// <param name="action">実行する処理</param>
    public void FindStageData(int index, System.Action<StageData> action)
    {
        // An out-of-range index, negative or too large, skips the action without throwing.
        if (index < 0 || stages.Length <= index)
        {
            return;
        }

        action(stages[index]);
    }

    private void OnValidate()
    {
        stages = stages.OrderBy(stage => stage.name).ToArray();
    }
}
