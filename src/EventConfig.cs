/*
 * 事件配置表 EventConfig（按语言读取 EventConfig / EventConfig-english / -japan / -korean）。
 * 一列一个 EventDef 字段，第一行即数据，最后一行为空行不读：
 *  0 eventID  1 name  2 eventType(枚举名)  3 eventDepth  4 questMarkPosList  5 pos1HeroID  6 pos2HeroID  7 pos3HeroID
 *  8 needUnlockHeroID  9 beforeRankUpHeroID  10 afterRankUpHeroID  11 needCompleteDilaoCountDict(地牢ID~次数)
 *  12 needHeroLevelDict(英雄~等级)  13 eventUnlockDungeonIDList  14 needCompleteEventIDList  15 canNotNeedCompleteEventIDList
 *  16 eventNeedSex(男/女)  17 eventBounsItemList(道具ID~数量)  18 eventSpecialLogicId  19 eventQuestInfoText
 *  20 eventNeedItemList(道具ID~数量)  21 eventStepList(位置~文本[~选项文本>跳转步骤]...)  22 timeRangeList(开始时~结束时)
 *  23 heroEventValueNeedList(英雄类型~最小~最大)  24 heroEventValueChangeList(英雄类型~增减)
 * 列表项之间用 ` 分隔，项内用 ~ 分隔（CSVProvider 只按逗号切分）。
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every event definition by eventID, filled from the table for the chosen language.
/// </summary>
public class EventConfig
{
    public static Dictionary<int, EventDef> defs;

    public static void LoadCsv(string p_LanguageState)
    {
        // Without the base table, defs is replaced by an empty dictionary and nothing is read.
        if (!ConfigDataConllection.configs.ContainsKey("EventConfig"))
        {
            Debug.LogError("Can not find EventConfig !!");
            Load();
            return;
        }
        TableData _Temp = null;
        if (p_LanguageState == "english")
        {
            _Temp = ConfigDataConllection.configs["EventConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            _Temp = ConfigDataConllection.configs["EventConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            _Temp = ConfigDataConllection.configs["EventConfig-korean"];
        }
        else
        {
            // Any other language value falls back to the base table.
            _Temp = ConfigDataConllection.configs["EventConfig"];
        }
        // Existing entries are kept and their fields overwritten, so EventDef objects already held
        // elsewhere pick up the new language's text.
        if (defs == null)
            defs = new Dictionary<int, EventDef>();
        // Reads _Temp.length - 1 rows: a table of 10 rows yields rows 0 to 8.
        for (int i = 0; i < _Temp.length - 1; ++i)
        {
            int _CsvId = int.Parse(_Temp[i][0]);
            if (!defs.ContainsKey(_CsvId))
            {
                defs.Add(_CsvId, new EventDef());
            }
            LoadEventDef(_Temp[i], defs[_CsvId]);
        }
    }

    public static void Load()
    {
        defs = new Dictionary<int, EventDef>();
    }

    public static EventDef GetDefinition(int id)
    {
        // A missing id or an unloaded table logs an error and returns null, so callers must check.
        if (defs == null || !defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id);
            return null;
        }
        return defs[id];
    }

    //` 分隔的列表项
    static string[] Split(string p_Cell)
    {
        // Example: " 3~1`5~2 " gives "3~1" and "5~2". A blank cell gives no items, so every list
        // built from it is empty rather than null.
        return p_Cell.Trim().Split(new char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
    }

    static List<int> ToIntList(string p_Cell)
    {
        List<int> list = new List<int>();
        foreach (string s in Split(p_Cell)) list.Add(int.Parse(s));
        return list;
    }

    static List<ItemInfo> ToItemList(string p_Cell)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        foreach (string s in Split(p_Cell))
        {
            string[] p = s.Split('~');
            // Each item must hold an integer id and count, or the read throws.
            list.Add(new ItemInfo(int.Parse(p[0]), int.Parse(p[1])));
        }
        return list;
    }

    static void LoadEventDef(Row item, EventDef p_Def)
    {
        // Column 0 is parsed again here, so the id stored in the def matches its dictionary key.
        p_Def.eventID = int.Parse(item[0]);
        p_Def.name = item[1];
        // The name must match an EventType member exactly after trimming, or Enum.Parse throws. A
        // blank depth below reads as 0.
        p_Def.eventType = (EnumType.EventType)Enum.Parse(typeof(EnumType.EventType), item[2].Trim());
        p_Def.eventDepth = string.IsNullOrEmpty(item[3]) ? 0 : int.Parse(item[3]);
        p_Def.questMarkPosList = new List<string>(Split(item[4]));
        p_Def.pos1HeroID = item[5];
        p_Def.pos2HeroID = item[6];
        p_Def.pos3HeroID = item[7];
        p_Def.needUnlockHeroID = new List<string>(Split(item[8]));
        p_Def.beforeRankUpHeroID = item[9];
        p_Def.afterRankUpHeroID = item[10];
        p_Def.needCompleteDilaoCountDict = new Dictionary<int, int>();
        foreach (string s in Split(item[11]))
        {
            string[] p = s.Split('~');
            // A repeated dungeon id keeps the last count given.
            p_Def.needCompleteDilaoCountDict[int.Parse(p[0])] = int.Parse(p[1]);
        }
        p_Def.needHeroLevelDict = new Dictionary<string, int>();
        foreach (string s in Split(item[12]))
        {
            string[] p = s.Split('~');
            p_Def.needHeroLevelDict[p[0]] = int.Parse(p[1]);
        }
        p_Def.eventUnlockDungeonIDList = ToIntList(item[13]);
        p_Def.needCompleteEventIDList = ToIntList(item[14]);
        p_Def.canNotNeedCompleteEventIDList = ToIntList(item[15]);
        // Anything but the male or female character, including a blank cell, means no sex
        // requirement.
        if (item[16] == "男")
            p_Def.eventNeedSex = EnumType.Sex.Male;
        else if (item[16] == "女")
            p_Def.eventNeedSex = EnumType.Sex.Female;
        else
            p_Def.eventNeedSex = EnumType.Sex.None;
        p_Def.eventBounsItemList = ToItemList(item[17]);
        p_Def.eventSpecialLogicId = item[18];
        p_Def.eventQuestInfoText = item[19];
        p_Def.eventNeedItemList = ToItemList(item[20]);
        p_Def.eventStepList = new List<EventStep>();
        foreach (string s in Split(item[21]))
        {
            //位置~文本~选项文本>跳转步骤~...
            string[] p = s.Split('~');
            // Example: "1~Hello~Yes>3~No>5" gives hero position 1 and text Hello, with options Yes
            // leading to step 3 and No to step 5.
            EventStep step = new EventStep();
            step.heroPos = int.Parse(p[0]);
            step.text = p.Length > 1 ? p[1] : string.Empty;
            for (int i = 2; i < p.Length; i++)
            {
                // The last '>' splits an option, so option text may itself contain '>'. An option
                // without one makes Substring throw.
                int mark = p[i].LastIndexOf('>');
                step.optionTextList.Add(p[i].Substring(0, mark));
                step.optionNextStepList.Add(int.Parse(p[i].Substring(mark + 1)));
            }
            p_Def.eventStepList.Add(step);
        }
        p_Def.timeRangeList = new List<TimeRange>();
        foreach (string s in Split(item[22]))
        {
            string[] p = s.Split('~');
            // Ranges are stored in the order listed, and the pair is not checked for start before
            // end.
            p_Def.timeRangeList.Add(new TimeRange(int.Parse(p[0]), int.Parse(p[1])));
        }
        p_Def.heroEventValueNeedList = new List<HeroEventValueInfo>();
        foreach (string s in Split(item[23]))
        {
            string[] p = s.Split('~');
            HeroEventValueInfo info = new HeroEventValueInfo();
            info.heroTypeName = p[0];
            info.minValue = int.Parse(p[1]);
            // Need entries carry a min and a max for the hero type. Change entries below carry
            // only changeValue, leaving the other fields at their defaults.
            info.maxValue = int.Parse(p[2]);
            p_Def.heroEventValueNeedList.Add(info);
        }
        p_Def.heroEventValueChangeList = new List<HeroEventValueInfo>();
        foreach (string s in Split(item[24]))
        {
            string[] p = s.Split('~');
            HeroEventValueInfo info = new HeroEventValueInfo();
            info.heroTypeName = p[0];
            info.changeValue = int.Parse(p[1]);
            p_Def.heroEventValueChangeList.Add(info);
        }
    }
}
