/*
 * Holds one item definition as filled by the config reader. The create time, the stats and the
 * base cost are held offset by GameSetting.randomSeed, and each public property subtracts the seed
 * on read. The underscore and o_ fields therefore only give real values through those getters.
 * itemCost also applies the player's per-item price rate.
 */
using UnityEngine;
public class ItemDef
{
    public int id;
    /// <summary>
    /// 名称
    /// </summary>
    public string itemName;
    /// <summary>
    /// 动画播放名称与UI显示名称
    /// </summary>
    public string spriteName;
    /// <summary>
    /// 说明
    /// </summary>
    public string shuoming;
    /// <summary>
    /// 生产时间
    /// </summary>
    public int _createTime;
    /// <summary>
    /// 物品类型值
    /// </summary>
    public EnumType.ItemType itemType;
    /// <summary>
    /// 是否是铁匠生产
    /// </summary>
    public bool itemCreateTypeIsTieJiang;
    /// <summary>
    /// 铁匠生产的数据
    /// </summary>
    public string createListKey;
    /// <summary>
    /// 前提任务
    /// </summary>
    public string createListKeyPrep;


    //以下由ItemConfig.cs 读取 1.toc
    /// <summary>
    /// 演智、装备附魔需要物品属性
    /// </summary>
    public int _itemYanzhi;

    /// <summary>
    /// 幸运(巧克力) 穿搭需要
    /// </summary>
    public int _itemLuck;
    /// <summary>
    /// 穿搭用 速度
    /// </summary>
    public int _itemBili;
    /// <summary>
    /// ackSpeed 穿搭用 速度
    /// </summary>
    public int _itemJizhi;

    public int _itemZouwei;
    public int _itemPiqi;

    /// <summary>
    /// 成本价格
    /// </summary>
    public int o_itemCost;


    public string shipeiType;
    public int peifang1;
    public int peifang2;
    public int peifang3;

    public EffectController.EffectControllerType hitEffect;
    private float accessoryPlusX;
    private float accessoryPlusY;
    private string accessoryParentName;

    public int createTime
    {
        get
        {
            // For example, a stored 1030 with a seed of 1000 reads as 30; every stat getter below
            // works the same way.
            return _createTime - GameSetting.randomSeed;
        }
    }

    public int itemYanzhi {
        get {
            return _itemYanzhi - GameSetting.randomSeed;
        }
    }

    public int itemLuck
    {
        get
        {
            return _itemLuck - GameSetting.randomSeed;
        }
    }

    public int itemBili
    {
        get
        {
            return _itemBili - GameSetting.randomSeed;
        }
    }

    public int itemJizhi
    {
        get
        {
            return _itemJizhi - GameSetting.randomSeed;
        }
    }

    public int itemZouwei
    {
        get
        {
            return _itemZouwei - GameSetting.randomSeed;
        }
    }

    public int itemPiqi
    {
        get
        {
            return _itemPiqi - GameSetting.randomSeed;
        }
    }

    public int itemCost
    {
        get
        {
            // An id of 0 or one unknown to ItemConfig logs an error and falls back to the unscaled
            // base cost.
            if(id == 0 || ItemConfig.GetDefinition(id) == null)
            {
                Debug.LogError("获取价格发生错误:" + id);
                return _itemCost;
            }
            // Otherwise the base cost is scaled by PlayerData.GetItemCostRate and truncated: 100
            // at a rate of 1.25 gives 125, and at 0.333 gives 33.
            float l_Value = _itemCost * PlayerData.GetItemCostRate(id);
            return (int)l_Value;
        }
    }

    /// <summary>
    /// Base cost before the player's rate, derived from o_itemCost in the same way as the stats.
    /// </summary>
    public int _itemCost
    {
        get
        {
            return o_itemCost - GameSetting.randomSeed;
        }
    }
}
