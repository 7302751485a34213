/// <summary>
/// ステージ終了の理由（分析用）
/// </summary>
public enum StageEndState
{
    Cleared,
    PerfectCleared,
    Skipped,
    FailedFall,
    FailedContinueFall,
    FailedObstacle,
    FailedContinueObstacle,
    FailedGorilla,
    FailedContinueGorilla,
}
