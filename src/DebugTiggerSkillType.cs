/// <summary>
/// Three codes from 0 to 2, with None as the zero default.
/// </summary>
public enum DebugTiggerSkillType
{
    None = 0,
    Buff = 1,
    Debuff = 2,
}
