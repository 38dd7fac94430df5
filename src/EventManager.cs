/*
 * Splits every configured event into board events, which appear on building and dungeon quest
 * marks, and hero events, which are keyed by a special logic ID, then decides whether each one may
 * start. CheckEvent walks all events deepest first, clears the marks of events that cannot start,
 * and fills empty mark positions with those that can. CheckEvent2 picks one hero event for a given
 * logic ID and hero. Both go through CheckEventCanStart, which chains every condition check. Init
 * must run first, because every lookup reads the two dictionaries it creates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 事件管理：持有全部事件状态，判断事件条件，把条件满足的事件分配到建筑/地牢的任务标记上
/// </summary>
public class EventManager
{
    //剧情事件（显示在建筑、地牢的任务标记上）
    public static Dictionary<int, EventProfile> eventProfileDict;
    //英雄事件（带特殊逻辑ID，冒险/工作结束后在英雄身上触发，见 CheckEvent2）
    public static Dictionary<int, EventProfile> eventProfileDict2;

    public static void Init()
    {
        // Both dictionaries are rebuilt from scratch, so calling Init again reloads every
        // EventProfile and its saved state; Add throws if two definitions in the same group share
        // an eventID.
        eventProfileDict = new Dictionary<int, EventProfile>();
        eventProfileDict2 = new Dictionary<int, EventProfile>();
        foreach (EventDef def in EventConfig.defs.Values)
        {
            if (string.IsNullOrEmpty(def.eventSpecialLogicId))
                eventProfileDict.Add(def.eventID, new EventProfile(def));
            else
                eventProfileDict2.Add(def.eventID, new EventProfile(def));
        }
    }

    public static EventProfile GetEventProfile(int p_EventID)
    {
        // Board events are looked up before hero events, so an ID present in both groups resolves
        // to the board event. An unknown ID gives null, which the prerequisite checks treat as not
        // complete.
        if (eventProfileDict.ContainsKey(p_EventID)) return eventProfileDict[p_EventID];
        if (eventProfileDict2.ContainsKey(p_EventID)) return eventProfileDict2[p_EventID];
        return null;
    }

    //按显示深度排列（深度大的优先）
    static IEnumerable<EventProfile> SortByDepth(IEnumerable<EventProfile> p_List)
    {
        return p_List.OrderByDescending(x => x.def.eventDepth).ToList();
    }

    /// <summary>
    /// 检查任务标记：已完成或条件不再满足的事件撤下标记，未完成且条件全部满足的事件放到它空着的标记位置上
    /// </summary>
    public static void CheckEvent()
    {
        QuestUIPanel marks = GameSetting.uiManager.questMarkManager;
        // Hero events are included, so a hero event that lists mark positions can also appear
        // here. Deeper events run first and so claim empty positions before shallower ones.
        foreach (EventProfile ep in SortByDepth(eventProfileDict.Values.Concat(eventProfileDict2.Values)))
        {
            if (ep.def.questMarkPosList.Count == 0)
            {
                continue;
            }
            if (!CheckEventCanStart(ep))
            {
                // Clearing on every check removes a mark once its event is completed or a
                // condition, such as the hour range, stops holding.
                marks.ClearEvent(ep.eventID);
                continue;
            }
            foreach (string pos in ep.def.questMarkPosList)
            {
                // Positions already reported as taken are skipped, so a deeper event placed
                // earlier in this pass keeps its position.
                if (marks.CheckQuestMarkIsEmpty(pos))
                {
                    marks.SetQuestMark(pos, ep.eventID);
                }
            }
        }
    }

    /// <summary>
    /// 英雄事件：找一个特殊逻辑ID为 p_EventID、需求英雄为 p_HeroTypeName 且条件满足的事件
    /// 901 地牢成功 902 地牢失败 903 铁匠工作 904 炼金工作
    /// </summary>
    public static EventProfile CheckEvent2(string p_EventID, string p_HeroTypeName)
    {
        foreach (EventProfile ep in SortByDepth(eventProfileDict2.Values))
        {
            // Only the first entry of heroEventValueNeedList names the hero to match, and events
            // with an empty list are never returned. The deepest qualifying event wins, for
            // example depth 5 over depth 2.
            if (ep.def.eventSpecialLogicId == p_EventID && ep.def.heroEventValueNeedList.Count > 0 &&
                ep.def.heroEventValueNeedList[0].heroTypeName == p_HeroTypeName && CheckEventCanStart(ep))
            {
                return ep;
            }
        }
        return null;
    }

    public static bool CheckEventCanStart(EventProfile ep)
    {
        if (ep == null || ep.def == null)
        {
            return false;
        }
        // Resetting first lets a daily repeat event completed on an earlier day pass the
        // !isComplete test. The && chain short-circuits, so the message builders at the end run
        // only when the earlier checks pass, and each must return null to mean nothing is missing.
        ep.CheckDayReset();
        return !ep.isComplete && CheckEventComplete(ep.def) && CheckCanNotNeedCompeteEvent(ep.def) &&
            CheckDoubleUnlockHero(ep.def) && CheckNeedHero(ep.def) && CheckNeedHeroLevel(ep.def) &&
            CheckNeedSexAndTime(ep.def) && CheckNeedItem(ep.def) == null &&
            GetNeedCompleteDilao(ep.def) == null && GetHeroEventValueMessage(ep.def) == null;
    }

    /// <summary>
    /// 前置事件是否全部完成
    /// </summary>
    public static bool CheckEventComplete(EventDef p_Def)
    {
        foreach (int id in p_Def.needCompleteEventIDList)
        {
            EventProfile ep = GetEventProfile(id);
            if (ep == null || !ep.isComplete) return false;
        }
        return true;
    }

    /// <summary>
    /// 互斥事件是否一个都没完成
    /// </summary>
    public static bool CheckCanNotNeedCompeteEvent(EventDef p_Def)
    {
        foreach (int id in p_Def.canNotNeedCompleteEventIDList)
        {
            EventProfile ep = GetEventProfile(id);
            if (ep != null && ep.isComplete) return false;
        }
        return true;
    }

    /// <summary>
    /// 突破后的英雄已经在队伍里时不再触发（防止重复解锁）
    /// </summary>
    public static bool CheckDoubleUnlockHero(EventDef p_Def)
    {
        return string.IsNullOrEmpty(p_Def.afterRankUpHeroID) || GetHeroProfile(p_Def.afterRankUpHeroID) == null;
    }

    /// <summary>
    /// 需求英雄（以及突破前英雄）是否都在队伍里
    /// </summary>
    public static bool CheckNeedHero(EventDef p_Def)
    {
        foreach (string id in p_Def.needUnlockHeroID)
        {
            if (GetHeroProfile(id) == null) return false;
        }
        return string.IsNullOrEmpty(p_Def.beforeRankUpHeroID) || GetHeroProfile(p_Def.beforeRankUpHeroID) != null;
    }

    public static bool CheckNeedHeroLevel(EventDef p_Def)
    {
        foreach (KeyValuePair<string, int> kv in p_Def.needHeroLevelDict)
        {
            HeroProfile p = GetHeroProfile(kv.Key);
            if (p == null || p.level < kv.Value) return false;
        }
        return true;
    }

    static bool CheckNeedSexAndTime(EventDef p_Def)
    {
        // Sex.None accepts either player sex. With no time ranges any hour passes; otherwise at
        // least one range must contain the current hour.
        if (p_Def.eventNeedSex != EnumType.Sex.None && p_Def.eventNeedSex != PlayerData.sex)
        {
            return false;
        }
        if (p_Def.timeRangeList.Count == 0)
        {
            return true;
        }
        int hour = GameSetting.GetHour();
        return p_Def.timeRangeList.Exists(x => x.InRange(hour));
    }

    /// <summary>
    /// 缺少的必要道具（text1 道具名 text2 拥有/需要），不缺时为 null
    /// </summary>
    public static QuestPointMessage CheckNeedItem(EventDef p_Def)
    {
        foreach (ItemInfo info in p_Def.eventNeedItemList)
        {
            // Only the first shortfall is reported: needing 5 while holding 3 gives text2 "(3/5)",
            // and later entries are not checked.
            int has = GetItemCount(info.objectID);
            if (has < info.num)
            {
                return new QuestPointMessage { text1 = GetItemName(info.objectID), text2 = "(" + has + "/" + info.num + ")" };
            }
        }
        return null;
    }

    /// <summary>
    /// 还需完成的地牢（text1 地牢名 text2 完成/需要），不缺时为 null
    /// </summary>
    public static QuestPointMessage GetNeedCompleteDilao(EventDef p_Def)
    {
        foreach (KeyValuePair<int, int> kv in p_Def.needCompleteDilaoCountDict)
        {
            DilaoDef dilao = DilaoConfig.GetDefinition(kv.Key);
            // A dungeon ID with no definition counts as zero completions and is shown by its raw
            // ID.
            int count = dilao == null ? 0 : dilao.completeCount;
            if (count < kv.Value)
            {
                return new QuestPointMessage { text1 = dilao == null ? kv.Key.ToString() : dilao.showName, text2 = "(" + count + "/" + kv.Value + ")" };
            }
        }
        return null;
    }

    /// <summary>
    /// 英雄事件值不在需求范围内的英雄（text1 英雄名 text2 当前值/目标值），都满足时为 null
    /// </summary>
    public static QuestPointMessage GetHeroEventValueMessage(EventDef p_Def)
    {
        foreach (HeroEventValueInfo info in p_Def.heroEventValueNeedList)
        {
            HeroProfile p = GetHeroProfile(info.heroTypeName);
            // A hero not in the party counts as value 0. The target shown is the bound that was
            // crossed: with a range of 10 to 20, value 25 gives "(25/20)" and value 5 gives
            // "(5/10)".
            int value = p == null ? 0 : p.eventValue;
            if (value < info.minValue || value > info.maxValue)
            {
                HeroDef def = GetHeroDef(info.heroTypeName);
                return new QuestPointMessage
                {
                    text1 = def == null ? info.heroTypeName : def.heroName,
                    text2 = "(" + value + "/" + (value < info.minValue ? info.minValue : info.maxValue) + ")"
                };
            }
        }
        return null;
    }

    /// <summary>
    /// 按英雄ID或英雄类型名找到队伍里的英雄
    /// </summary>
    public static HeroProfile GetHeroProfile(string p_IdOrType)
    {
        // Empty input returns null without asking the game manager. Otherwise the argument is
        // first mapped to a hero ID through GetHeroIdByHeroType, and that ID is then looked up.
        if (string.IsNullOrEmpty(p_IdOrType)) return null;
        return GameSetting.gameManager.GetHeroProfileByID(GameSetting.gameManager.GetHeroIdByHeroType(p_IdOrType));
    }

    /// <summary>
    /// 按英雄ID或英雄类型名找英雄定义
    /// </summary>
    public static HeroDef GetHeroDef(string p_IdOrType)
    {
        if (string.IsNullOrEmpty(p_IdOrType)) return null;
        foreach (HeroDef def in HeroConfig.defs.Values)
        {
            if (def.id == p_IdOrType || def.heroTypeName == p_IdOrType) return def;
        }
        return null;
    }

    public static int GetItemCount(int p_ItemID)
    {
        // Item IDs 111 and 222 read the player's money and gem totals instead of the inventory,
        // matching GetItemName, so events can require them like any item.
        if (p_ItemID == 111) return PlayerData.money;
        if (p_ItemID == 222) return PlayerData.gem;
        return PlayerData.GetItemNumByID(p_ItemID);
    }

    public static string GetItemName(int p_ItemID)
    {
        if (p_ItemID == 111) return LanguageConfig.GetLanguageDefText("EventUIPanelLogicText3");
        if (p_ItemID == 222) return LanguageConfig.GetLanguageDefText("EventUIPanelLogicText7");
        ItemDef def = ItemConfig.GetDefinition(p_ItemID);
        return def == null ? p_ItemID.ToString() : def.itemName;
    }
}
