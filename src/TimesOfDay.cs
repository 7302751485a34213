/// <summary>
/// 時間帯
/// </summary>
public enum TimesOfDay
{
    DayTime,
    Evening,
    Night,
}
