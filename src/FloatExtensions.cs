/// <summary>
/// floatの拡張
/// </summary>
public static class FloatExtensions
{
    /// <summary>
    /// 秒を mm'ss"fff にする（83.456 → 01'23"456）
    /// </summary>
    public static string ToTimeString(this float time)
    {
        var ms = (int)(time * 1000);
        return string.Format("{0:00}'{1:00}\"{2:000}", ms / 60000, ms / 1000 % 60, ms % 1000);
    }
}
