/// <summary>
/// 補間の種類
/// </summary>
public enum EasingType
{
    Linear,
    Smooth,
}
