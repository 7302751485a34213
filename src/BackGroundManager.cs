/*
 * Picks a sky and mountain look for the current stage from its number and loads it from an asset
 * bundle. Start walks backgroundConditions, whose keys are the first stage number of each time of
 * day, keeps the largest key not above the stage number, then loads the bundle named after that
 * TimesOfDay and sets the sprites when the load calls back. Night also turns both texts white, and
 * this happens at once, not after the load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AdvancedInspector;

public class BackGroundManager : MonoBehaviour
{
    //プロパティ
    public SpriteRenderer sky;
    public SpriteRenderer mountain;
    public Text timeRecordText;
    public Text stageNunberingText;
    
    //条件キー 開始番号 以下の背景で始める
    [System.Serializable]
    public class BackgroundConditionsDictionary : UDictionary<int, TimesOfDay> { }
    /// <summary>
    /// Keys are starting stage numbers: with {1: DayTime, 20: Night}, stage 25 gets Night and stage
    /// 5 gets DayTime.
    /// </summary>
    public BackgroundConditionsDictionary backgroundConditions = new BackgroundConditionsDictionary();

    void Start()
    {
        var number = GameManager.Instance.StageData.StageNumbering;
        TimesOfDay timesOfDay = TimesOfDay.DayTime;
        // Holds the best key so far. Because it starts at 0, negative keys never match, and if no
        // key is at most the stage number the DayTime default stays.
        int startNumber = 0;

        foreach (KeyValuePair<int, TimesOfDay> condition in backgroundConditions)
        {
            // The key must be at least the best so far, so the largest qualifying key wins in
            // whatever order the dictionary is enumerated.
            if (startNumber <= condition.Key && condition.Key <= number)
            {
                startNumber = condition.Key;
                timesOfDay = condition.Value;
            }
        }
        
        // The path uses the enum name, so each TimesOfDay value needs a bundle here that holds Sky
        // and Mountain sprites.
        string backgroundPath = "StageBackground/" + timesOfDay;
        AssetBundleManager.Instance.LoadAssetBundle(backgroundPath,(assetBundle) => {
            var skySprite = assetBundle.LoadAsset<Sprite>("Sky");
            sky.sprite = skySprite;
            sky.transform.FindAllChildComponent<SpriteRenderer>(sr => sr.sprite = skySprite);
            var mountainSprite = assetBundle.LoadAsset<Sprite>("Mountain");
            mountain.sprite = mountainSprite;
            mountain.transform.FindAllChildComponent<SpriteRenderer>(sr=> sr.sprite = mountainSprite);
        });
        
        //夜の設定
        if(timesOfDay == TimesOfDay.Night){
            timeRecordText.color = Color.white;
            stageNunberingText.color = Color.white;
        }
    }

}
