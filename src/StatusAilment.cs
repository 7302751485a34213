using UnityEngine;

/// <summary>
/// 状態異常
/// </summary>
public abstract class StatusAilment : MonoBehaviour
{
    /// <summary>
    /// 状態異常開始時の初期化
    /// </summary>
    protected abstract void Initialize();

    /// <summary>
    /// 状態異常終了時の後処理
    /// </summary>
    protected abstract void Destruct();

    /// <summary>
    /// 影響がなくなるまでの登る距離
    /// </summary>
	public float effectHeight = 10.0f;

    /// <summary>
    /// 状態異常が消えるまでの登る距離
    /// </summary>
    float cureHeight = float.MaxValue;

    void Update()
    {
        // 状態異常を解除する
        if (GameManager.Instance.girl.ClimbHeight < cureHeight)
            return;

        End();
    }

    /// <summary>
    /// 状態異常を開始する
    /// </summary>
    public void Begin()
    {
        // Called again while active, this moves the cure point forward and runs Initialize again.
        cureHeight = GameManager.Instance.girl.ClimbHeight + effectHeight;
        Initialize();
    }

    /// <summary>
    /// 状態異常を終了する
    /// </summary>
    public void End()
    {
        // The MaxValue sentinel marks the effect inactive, so End does nothing unless Begin ran
        // first.
        if (float.MaxValue * 0.5f < cureHeight)
            return;

        // Resets before Destruct so Update does not call End again.
        cureHeight = float.MaxValue;
        Destruct();
    }
}
