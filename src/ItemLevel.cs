using UnityEngine;

/// <summary>
/// アイテムの強度表示
/// </summary>
public class ItemLevel : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// 強度1から順のスプライト
    /// </summary>
    public Sprite[] levelSprites;

    public void Initialize(int level)
    {
        spriteRenderer.sprite = levelSprites[level - 1];
    }
}
