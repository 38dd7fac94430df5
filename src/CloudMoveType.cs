/// <summary>
/// Four move directions coded 0 to 3, with up as the zero default.
/// </summary>
public enum CloudMoveType
{
    up = 0,
    down = 1,
    left = 2,
    right = 3,
}
