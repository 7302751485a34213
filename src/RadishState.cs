/// <summary>
/// 大根のスクロール状態
/// </summary>
public enum RadishState
{
    White,
    ChangeGreen,
    Green,
    ChangeEnd,
    End,
    NonScrollable,
}
