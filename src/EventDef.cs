/*
 * Holds the data for one game event: its type and display depth, its hero slots, the conditions it
 * needs, its rewards and value changes, and its step-by-step text. The conditions cover items,
 * hero levels, dungeon clear counts, event ID lists, sex, time ranges and hero values.
 */
using System.Collections.Generic;

/// <summary>
/// A plain data holder with no logic; its collection fields are null until they are assigned.
/// </summary>
public class EventDef
{
    //事件ID
    public int eventID;
    //事件名称
    public string name;
    //事件类型
    public EnumType.EventType eventType;
    //事件显示深度
    public int eventDepth;
    //事件问号符号位置信息
    public List<string> questMarkPosList;
    //事件第一位置英雄ID
    public string pos1HeroID;
    //事件第二位置英雄ID
    public string pos2HeroID;
    //事件第三位置英雄ID
    public string pos3HeroID;
    //事件需求达到等级列表
    public List<string> needUnlockHeroID;
    //突破之前的英雄ID
    public string beforeRankUpHeroID;
    //突破之后的英雄ID
    public string afterRankUpHeroID;
    //需要完成地牢次数情报
    public Dictionary<int, int> needCompleteDilaoCountDict;
    //需要领主等级情报
    public Dictionary<string, int> needHeroLevelDict;
    //解锁地牢ID列表
    public List<int> eventUnlockDungeonIDList;
    //需要完成事件ID列表
    public List<int> needCompleteEventIDList;
    //不需要完成事件ID列表
    public List<int> canNotNeedCompleteEventIDList;
    //事件性别限制
    public EnumType.Sex eventNeedSex;
    //事件完成奖励道具列表
    public List<ItemInfo> eventBounsItemList;
    //事件特殊逻辑Key
    public string eventSpecialLogicId;
    //事件交互信息
    public string eventQuestInfoText;
    //事件完成必要道具列表
    public List<ItemInfo> eventNeedItemList;
    //支持每步的剧情文本以及选项文本（触发选项对话）的信息
    public List<EventStep> eventStepList;
    //发生事件的时候时间段情报
    public List<TimeRange> timeRangeList;
    //英雄值需求
    public List<HeroEventValueInfo> heroEventValueNeedList;
    //英雄值改变
    public List<HeroEventValueInfo> heroEventValueChangeList;
}
