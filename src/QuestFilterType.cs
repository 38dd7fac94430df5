/// <summary>
/// Numbered quest filter conditions, with Close at zero as the default value.
/// </summary>
public enum QuestFilterType
{
    Close = 0,
    ShopHasHero = 1,
    ZhizaoIsComplete = 2,
    LianjinIsComplete = 3,
    YaojiangIsComplete = 4,
    LianjinYaojiangIsComplete = 5,
    KuangIsFull = 6,
    ForestIsFull = 7,
    HomeIsCreate = 8,
}
