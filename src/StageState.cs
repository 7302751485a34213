/// <summary>
/// ステージのクリア状態。大小で比較する。
/// </summary>
public enum StageState
{
    NonCleared,
    Skipped,
    /// <summary>
    /// 閲覧済みの閾値（スキップもクリアも含む）
    /// </summary>
    ClearedOrViewed = Skipped,
    Cleared,
}
