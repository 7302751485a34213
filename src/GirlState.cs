/// <summary>
/// 少女の状態
/// </summary>
public enum GirlState
{
    Climbing,
    Stopped,
    Goal,
    Dead,
}
