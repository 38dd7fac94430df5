/// <summary>
/// Animation choices coded 0 to 10, with Idle as the zero default.
/// </summary>
public enum DefaultAnimType
{
    Idle = 0,
    Battle = 1,
    Walk = 2,
    Run = 3,
    Tiaowu = 4,
    Daodi = 5,
    Attack2 = 6,
    ZuoXia = 7,
    WaKuang = 8,
    Magic = 9,
    WaKuang2 = 10,
}
