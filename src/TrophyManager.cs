/*
 * Shows trophies whose stage ranges are fully cleared. Awake sorts the entries by key, and for
 * each one checks every stage from the previous key up to key minus one. It activates the trophy
 * only if all of them are Cleared or better, and shows the sheet when at least one trophy is
 * active.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TrophyManager : MonoBehaviour {

    [Serializable]
    public class TrophyDictionary : AdvancedInspector.UDictionary<int, GameObject> { }

    // 各クリア条件
    public TrophyDictionary trophies = new TrophyDictionary();

    public GameObject sheet;

    void Awake()
    {
        var trophyCollection = IEnumerator2List(trophies.GetEnumerator());
        // Ascending by key, so each range starts where the previous one ended.
        trophyCollection.Sort((a, b) => a.Key - b.Key);

        var count = 0;
        var pre = 0;

        foreach(var data in trophyCollection)
        {
            bool isTrophyTarget = true;

            // そのステージが未クリアのものが一つでも 含まれる場合は飾らない
            for(var i=pre; i < data.Key && isTrophyTarget; ++i)
                GameDataManager.GameData.FindStageData(i, (StageData sd) => isTrophyTarget = sd.StageState >= StageState.Cleared);

            // With keys 10 and 20, the first checks stages 0 to 9 and the second checks 10 to 19.
            // The check stops at the first uncleared stage.
            if (isTrophyTarget)
            {
                data.Value.SetActive(true);
                count ++;
            }

            pre = data.Key;
        }

        if(count > 0)
            sheet.SetActive(true);
    }

    /// <summary>
    /// Drains the enumerator into a new list so it can be sorted.
    /// </summary>
    public List<T> IEnumerator2List<T>(IEnumerator<T> e)
    {
        List<T> list = new List<T>();
        while (e.MoveNext())
        {
            list.Add(e.Current);
        }
        return list;
    }
}
