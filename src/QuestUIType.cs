/// <summary>
/// Numbered quest UI targets; Close is zero, the default value.
/// </summary>
public enum QuestUIType
{
    Close = 0,
    All = 1,
    Village = 2,
    Yewai = 3,
    Dilao = 4,
    Shop = 5,
    Tiejiang = 6,
    Lianjin = 7,
    Hotel = 8,
    Kuang = 9,
    Forest = 10,
}
