/// <summary>
/// Value targets coded 0 to 7; None is zero and All is the last code.
/// </summary>
public enum ChangeTargetValueType
{
    None = 0,
    Bili = 1,
    Jizhi = 2,
    Yanzhi = 3,
    Haoyun = 4,
    Zouwei = 5,
    Piqi = 6,
    All = 7,
}
