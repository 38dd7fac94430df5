/// <summary>
/// Ad kinds coded 1 to 4, so an unset zero value matches no member.
/// </summary>
public enum AdType
{
    Yomob = 1,
    UC = 2,
    BAIDU = 3,
    HuaWei = 4,
}
