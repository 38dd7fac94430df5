public enum SkillTiggerEffect
{
    None = 0,
    SelfPowerChange = 1,             //自己属性变化
    TeamPowerChange = 2,             //队伍属性变化
    BounsItemChange = 3,             //产出战利品数量变化
    HotelSleepTimeChange = 4,        //旅馆休息时间变化
    BuyPlayerItemCostChange = 5,     //购买玩家物品出价变化
    PlayerBuyHeroItemCostChange = 6, //战利品卖给玩家价格变化
    ThrowItemChange = 7,             //丢弃没收购的物品数量
}
