/*
 * Holds one shop product's data, filled from the market table. buyCost subtracts
 * GameSetting.randomSeed from the stored _buyCost on every read, so a stored 106 with seed 100
 * reads 6.
 */
using System.Collections.Generic;
public class MarketDef
{
    public EnumType.MarketID marketID;
    public EnumType.MarketType marketType;
    public EnumType.MarketTitleType marketTitleType;
    /// <summary>
    /// 价格(元),带随机种子偏移,读取用 buyCost
    /// </summary>
    public int _buyCost;
    /// <summary>
    /// 是否只能购买一次
    /// </summary>
    public bool oneBuy;
    /// <summary>
    /// 购买后获得的物品
    /// </summary>
    public List<ItemInfo> giveItemInfo;
    /// <summary>
    /// 说明
    /// </summary>
    public string shuoming;
    public string iconTitle;
    public string titleText;
    public int fixWidth;
    public int fixHeight;
    public float fixX;
    public float fixY;
    /// <summary>
    /// 解锁等级
    /// </summary>
    public int unlockLevel;
    public string targetPhoneType;
    public string spriteName;

    public int buyCost
    {
        get
        {
            return _buyCost - GameSetting.randomSeed;
        }
    }
}
