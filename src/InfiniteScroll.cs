using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ選択の横スクロールリスト。ステージ毎に項目を複製し、UpdateItem(index)を送る。
/// </summary>
public class InfiniteScroll : MonoBehaviour
{
    public ScrollRect scrollRect;
    /// <summary>
    /// 複製元（シーン上で非アクティブ）
    /// </summary>
    public GameObject itemPrototype;
    public float itemWidth = 150;

    List<GameObject> items = new List<GameObject>();

    void Start()
    {
        var count = GameDataManager.GameData.StageCount;
        for (var i = 0; i < count; ++i)
        {
            var item = Instantiate(itemPrototype);
            item.name = "Stage" + (i + 1);
            item.transform.SetParentKeepState(scrollRect.content);
            item.transform.localPosition = new Vector3(i * itemWidth, 0, 0);
            item.SetActive(true);
            item.SendMessage("UpdateItem", i);
            items.Add(item);
        }
        scrollRect.content.sizeDelta = new Vector2(count * itemWidth, scrollRect.content.sizeDelta.y);
    }

    public GameObject GetItem(int index)
    {
        return items[index];
    }
}
