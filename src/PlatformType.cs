/// <summary>
/// Numbered platform kinds; Hero is zero, the default value.
/// </summary>
public enum PlatformType
{
    Hero = 0,
    UC = 1,
    Baidu = 2,
    HuaWei = 3,
}
