/// <summary>
/// ゲームの進行状態
/// </summary>
public enum GameState
{
    Title,
    Opening,
    /// <summary>
    /// The girl climbs only in Main; in every other state her Update returns early unless she is
    /// dead.
    /// </summary>
    Main,
    Pause,
    RecordingConfirm,
    Continue,
    GoalEnding,
    GoalResult,
    FailedEnding,
    FailedResult,
    DestroyTitle,
    ChangeScene,
}
