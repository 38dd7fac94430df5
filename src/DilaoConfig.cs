/*
 * Builds and serves an in-memory table of dungeon definitions keyed by integer id, filled from the
 * language-specific variant of the DungeonConfig spreadsheet held in ConfigDataConllection.
 * LoadCsv picks the table for the requested language and walks its rows. For each row,
 * LoadDungeonDef either refreshes the definition already stored under that row's id or fills a new
 * DilaoDef that is then added. LoadDungeonDef splits the multi-value cells on backtick and tilde
 * separators. Lookups by id and by dungeon type read the shared static dictionary, so LoadCsv or
 * Load must run before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bmob;

public class DilaoConfig
{
    /// <summary>
    /// Shared by every static method here and keyed by DilaoDef.id. It stays null until LoadCsv or
    /// Load creates it.
    /// </summary>
    public static Dictionary<int, DilaoDef> defs;
    private static Dictionary<string, int> gt;


    public DilaoConfig()
    {

    }

    /// <summary>
    /// Loads one language variant into defs. Calling it again with another language overwrites the
    /// fields of the existing entries in place instead of creating new objects.
    /// </summary>
    public static void LoadCsv(string p_LanguageState)
    {
        // Only the base table's key is checked. When it is absent, Load leaves an empty
        // dictionary, so later lookups log "not found" instead of dereferencing null.
        if (!ConfigDataConllection.configs.ContainsKey("DungeonConfig"))
        {
            Debug.LogError("Can not find DungeonConfig !!");
            Load();
            return;
        }

        TableData p_TableData = null;

        // "english", "japan" and "korean" select suffixed tables. Any other value, including null,
        // falls through to the base "DungeonConfig" table.
        if (p_LanguageState == "english")
        {
            p_TableData = ConfigDataConllection.configs["DungeonConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            p_TableData = ConfigDataConllection.configs["DungeonConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            p_TableData = ConfigDataConllection.configs["DungeonConfig-korean"];
        }
        else
        {
            p_TableData = ConfigDataConllection.configs["DungeonConfig"];
        }

        DilaoDef p_DilaoDef = null;

        // The dictionary is created only once, so entries from an earlier call survive and can be
        // refreshed by the loop below.
        if (null == defs)
            defs = new Dictionary<int, DilaoDef>();

        int p_NewCsvtId = 0;

        // Rows are read from index 0 up to length - 2, so the final row is not visited.
        for (int i = 0; i < p_TableData.length - 1; i++)
        {
            p_NewCsvtId = GetCsvtId(p_TableData[i], 0);
            // An id that is already known reuses its DilaoDef. LoadDungeonDef then rebuilds its
            // lists and overwrites every field whose cell is non-empty.
            if (defs.ContainsKey(p_NewCsvtId))
            {
                LoadDungeonDef(p_TableData[i], defs[p_NewCsvtId]);
            }
            else
            {
                p_DilaoDef = new DilaoDef();
                LoadDungeonDef(p_TableData[i], p_DilaoDef);
                if (null != p_DilaoDef)
                {
                    // The id comes from the same column 0 that GetCsvtId read, so a clash here
                    // only arises for ids not yet present. An empty id cell gives 0 in both
                    // places.
                    if (defs.ContainsKey(p_DilaoDef.id))
                    {
                        Debug.LogError("有相同的Key" + p_DilaoDef.id);
                    }
                    else
                    {
                        defs.Add(p_DilaoDef.id, p_DilaoDef);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always reads column 0 through the local index, whatever p_Index is. An empty cell yields 0,
    /// and non-numeric text makes int.Parse throw FormatException.
    /// </summary>
    private static int GetCsvtId(Row item, int p_Index)
    {
        int id = 0;
        if (!string.IsNullOrEmpty(item[id]))
            return int.Parse(item[id]);
        return 0;
    }


    /// <summary>
    /// Picks uniformly among definitions of the given type in two passes over the same unchanged
    /// dictionary. The first pass counts the matches. The second returns the match at a random
    /// position, so both passes see the same enumeration order.
    /// </summary>
    public static DilaoDef GetRondomDilaoDefByType(EnumType.DilaoType p_DilaoType)
    {
        int p_EqualsTypeDefCount = 0;
        int p_EqTargetPos = 0;
        if (null != defs && defs.Count > 0)
        {
            foreach (var item in defs.Values)
            {
                if (item.dilaoType == p_DilaoType)
                {
                    p_EqualsTypeDefCount++;
                }
            }
        }

        // With no matches, because defs is null, empty, or holds no entry of this type, control
        // falls through to the error log and null is returned.
        if (p_EqualsTypeDefCount > 0)
        {
            // The integer overload of Random.Range excludes the max, so the result lies in
            // 0..count-1. For example, with 3 matches a roll of 2 returns the third match in
            // dictionary order.
            p_EqTargetPos = UnityEngine.Random.Range(0, p_EqualsTypeDefCount);
            int s_EqsCount = 0;
            // s_EqsCount is increased only for matching entries that are not the target, so it
            // tracks the position among matches alone.
            foreach (var item in defs.Values)
            {
                if (item.dilaoType == p_DilaoType)
                {
                    if (s_EqsCount == p_EqTargetPos)
                    {
                        //命中目标位置
                        return item;
                    }
                    else
                    {
                        s_EqsCount++;
                    }
                }
            }
        }

        Debug.LogError("地牢尚未初始化无法取出地牢信息");
        return null;
    }

    /// <summary>
    /// Fetches the definition stored under id 1001 through GetDefinition, so a missing entry logs
    /// an error and yields null.
    /// </summary>
    public static DilaoDef GetYewaiTargetDilao()
    {
        return GetDefinition(1001);
    }

    /// <summary>
    /// Fills p_DilaoDef from the fixed column layout of one row. Scalar fields are assigned only
    /// when their cell is non-empty, so an empty cell keeps the value the object already had: the
    /// default for a new object, or the earlier language's value for a reused one.
    /// </summary>
    private static void LoadDungeonDef(Row item, DilaoDef p_DilaoDef)
    {
        // A local switch for the per-cell debug logging below. While false, none of those logs
        // run.
        bool p_Test = false;

        // The lists are recreated on every call, so reloading an existing definition replaces its
        // collections instead of appending to them.
        p_DilaoDef.dropItemIDList = new List<int>();
        p_DilaoDef.dilaoUnlockInfoList = new List<DilaoUnlockInfo>();
        p_DilaoDef.dilaopertyAddInfoList = new List<DilaoPropertyAdditionInfo>();
        p_DilaoDef.monsterIDList = new List<string>();
        p_DilaoDef.bossIDList = new List<string>();

        int index = 0;

        //id
        index = 0;
        // An empty id cell leaves id at its prior value, which is 0 for a new object.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.id = int.Parse(item[index]);
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //地牢显示名
        index = 1;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.showName = item[index];
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //地牢类型
        index = 2;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            // Type cells are matched against the exact Chinese labels. Unknown text falls back to
            // Dilao and logs the cell, while an empty cell leaves the type unchanged.
            switch (item[index])
            {
                case "地牢":
                    p_DilaoDef.dilaoType = EnumType.DilaoType.Dilao;
                    break;
                case "野外":
                    p_DilaoDef.dilaoType = EnumType.DilaoType.Yewai;
                    break;
                case "资源":
                    p_DilaoDef.dilaoType = EnumType.DilaoType.ZiYuan;
                    break;
                case "随机地牢":
                    p_DilaoDef.dilaoType = EnumType.DilaoType.RandomDilao;
                    break;
                default:
                    p_DilaoDef.dilaoType = EnumType.DilaoType.Dilao;
                    Debug.LogError("地牢类型读表出错：" + item[index]);
                    break;
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //monsterIDList
        index = 3;
        // Splits the monster cell on backticks. For "a`b", 'a' is buffered, the backtick adds "a",
        // then 'b' is buffered and added by the last-character check below. A trailing backtick
        // adds an empty string as well.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            string p_ResultString = string.Empty;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '`')
                {
                    p_DilaoDef.monsterIDList.Add(p_ResultString);
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                // Flushes the buffer at the final character, since a cell does not end with a
                // separator. This runs after the separator branch on the same character.
                if (p_Index == item[index].Length - 1)
                {
                    p_DilaoDef.monsterIDList.Add(p_ResultString);
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //monsterNumber
        index = 4;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.monsterNumber = int.Parse(item[index]);
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //bossIDList
        index = 5;
        // Boss ids use the same backtick splitting as the monster list above.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            string p_ResultString = string.Empty;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '`')
                {
                    p_DilaoDef.bossIDList.Add(p_ResultString);
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                if (p_Index == item[index].Length - 1)
                {
                    p_DilaoDef.bossIDList.Add(p_ResultString);
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //monsterLevel
        index = 6;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.monsterLevel = int.Parse(item[index]);
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //difficultyValue
        index = 7;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.difficultyValue = int.Parse(item[index]);
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //dropItemIDList
        index = 8;
        // Same splitting, but each piece goes through int.Parse, so an empty piece throws
        // FormatException.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            string p_ResultString = string.Empty;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '`')
                {
                    p_DilaoDef.dropItemIDList.Add(int.Parse(p_ResultString));
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                if (p_Index == item[index].Length - 1)
                {
                    p_DilaoDef.dropItemIDList.Add(int.Parse(p_ResultString));
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //dropListKey
        index = 9;
        // The non-empty cell is copied verbatim, and the inner emptiness test cannot be true
        // inside this branch. The same holds for columns 10 to 12 and for the two message columns.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.dropListKey = string.Empty;
            }
            else
            {
                p_DilaoDef.dropListKey = item[index];
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //bounsItemCount
        index = 10;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.bounsItemCount = 0;
            }
            else
            {
                p_DilaoDef.bounsItemCount = int.Parse(item[index]);
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //completeDilaoNeedCount
        index = 11;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.completeDilaoNeedCount = 1;
            }
            else
            {
                p_DilaoDef.completeDilaoNeedCount = int.Parse(item[index]);
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //bounsEXP
        index = 12;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.bounsEXP = 0;
            }
            else
            {
                p_DilaoDef.bounsEXP = int.Parse(item[index]);
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        //Hero相关属性加成
        index = 13;
        // Parses hero bonuses of the form name~+n`name~-n. For "atk~+10`def~-5", the tilde stores
        // "atk" as the name, '+' sets adding, the backtick parses 10 into Init("atk", 10), and the
        // final character yields Init("def", -5).
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            string p_ResultString = string.Empty;
            string p_NumString = string.Empty;
            int p_NumAny = 0;
            bool p_IsAdd = true;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '~')
                {

                    p_NumString = p_ResultString;
                    p_ResultString = string.Empty;

                    // Steps past the sign character so it is never added to the buffer. An
                    // unrecognised character here is logged, and the sign of the previous entry
                    // stays in effect.
                    p_Index++;

                    if (item[index][p_Index] == '+')
                    {
                        p_IsAdd = true;
                    }
                    else if (item[index][p_Index] == '-')
                    {
                        p_IsAdd = false;
                    }
                    else
                    {
                        Debug.LogError("表格属性加成读取错误!!");
                    }

                }
                else if (item[index][p_Index] == '`')
                {
                    // p_IsAdd is not reset after an entry, so a sign carries over until the next
                    // tilde sets it again.
                    p_NumAny = int.Parse(p_ResultString);

                    if (!p_IsAdd)
                    {
                        p_NumAny *= -1;
                    }

                    DilaoPropertyAdditionInfo p_PropertyAdditionInfo = new DilaoPropertyAdditionInfo();
                    p_PropertyAdditionInfo.Init(p_NumString, p_NumAny);
                    p_DilaoDef.dilaopertyAddInfoList.Add(p_PropertyAdditionInfo);
                    if (p_Test)
                    {
                        Debug.LogError("type:" + p_NumString + " rate:" + p_NumAny.ToString());
                    }
                    p_NumString = string.Empty;
                    p_NumAny = 0;
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                // The last entry has no trailing backtick, so it is completed here with the name
                // and sign gathered since the last tilde.
                if (p_Index == item[index].Length - 1)
                {
                    p_NumAny = int.Parse(p_ResultString);

                    if (!p_IsAdd)
                    {
                        p_NumAny *= -1;
                    }

                    DilaoPropertyAdditionInfo p_PropertyAdditionInfo = new DilaoPropertyAdditionInfo();
                    p_PropertyAdditionInfo.Init(p_NumString, p_NumAny);
                    p_DilaoDef.dilaopertyAddInfoList.Add(p_PropertyAdditionInfo);
                    if (p_Test)
                    {
                        Debug.LogError("type:" + p_NumString + " rate:" + p_NumAny.ToString());
                    }
                    p_NumString = string.Empty;
                    p_NumAny = 0;
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //道具属性加成
        index = 14;
        // Same grammar as column 13, but the part before the tilde is parsed as an integer item id
        // and passed to the integer Init overload. Both kinds of bonus land in the same
        // dilaopertyAddInfoList.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            string p_ResultString = string.Empty;
            int p_ItemId = 0;
            int p_NumAny = 0;
            bool p_IsAdd = true;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '~')
                {

                    // A non-numeric item id throws FormatException here.
                    p_ItemId = int.Parse(p_ResultString);
                    p_ResultString = string.Empty;

                    p_Index++;

                    if (item[index][p_Index] == '+')
                    {
                        p_IsAdd = true;
                    }
                    else if (item[index][p_Index] == '-')
                    {
                        p_IsAdd = false;
                    }
                    else
                    {
                        Debug.LogError("表格属性加成读取错误!!");
                    }

                }
                else if (item[index][p_Index] == '`')
                {
                    p_NumAny = int.Parse(p_ResultString);

                    if (!p_IsAdd)
                    {
                        p_NumAny *= -1;
                    }

                    DilaoPropertyAdditionInfo p_PropertyAdditionInfo = new DilaoPropertyAdditionInfo();
                    p_PropertyAdditionInfo.Init(p_ItemId, p_NumAny);
                    p_DilaoDef.dilaopertyAddInfoList.Add(p_PropertyAdditionInfo);
                    if (p_Test)
                    {
                        Debug.LogError("itemID:" + p_ItemId.ToString() + " rate:" + p_NumAny.ToString());
                    }
                    p_ItemId = 0;
                    p_NumAny = 0;
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                if (p_Index == item[index].Length - 1)
                {
                    p_NumAny = int.Parse(p_ResultString);

                    if (!p_IsAdd)
                    {
                        p_NumAny *= -1;
                    }

                    DilaoPropertyAdditionInfo p_PropertyAdditionInfo = new DilaoPropertyAdditionInfo();
                    p_PropertyAdditionInfo.Init(p_ItemId, p_NumAny);
                    p_DilaoDef.dilaopertyAddInfoList.Add(p_PropertyAdditionInfo);
                    if (p_Test)
                    {
                        Debug.LogError("itemID:" + p_ItemId.ToString() + " rate:" + p_NumAny.ToString());
                    }
                    p_ItemId = 0;
                    p_NumAny = 0;
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        // message1 and message2 are plain text cells taken as-is.
        index = 15;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.message1 = string.Empty;
            }
            else
            {
                p_DilaoDef.message1 = item[index];
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        index = 16;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            if (string.IsNullOrEmpty(item[index]))
            {
                p_DilaoDef.message2 = string.Empty;
            }
            else
            {
                p_DilaoDef.message2 = item[index];
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        //随机地牢活跃时间
        index = 17;
        // Reads an hour range written as start`end. For "20`22", the backtick sets randomStartHour
        // to 20 and the final character sets randomEndHour to 22.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
           
            string p_ResultString = string.Empty;
            for (int p_Index = 0; p_Index < item[index].Length; p_Index++)
            {
                if (item[index][p_Index] == '`')
                {
                    // Each backtick overwrites randomStartHour, so with more than one separator
                    // only the piece before the last backtick remains.
                    p_DilaoDef.randomStartHour = int.Parse(p_ResultString);
                    p_ResultString = string.Empty;
                }
                else
                {
                    p_ResultString += item[index][p_Index];
                }

                if (p_Index == item[index].Length - 1)
                {
                    // A cell with no backtick, such as "22", sets only randomEndHour, and
                    // randomStartHour keeps its previous value.
                    p_DilaoDef.randomEndHour = int.Parse(p_ResultString);
                    p_ResultString = string.Empty;
                }
            }
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        //地牢名
        index = 18;
        // Column 18 fills name, which is separate from showName in column 1.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.name = item[index];
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //BackSpriteName
        index = 19;
        // An empty sprite cell keeps any earlier backSpriteName.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (p_Test)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_DilaoDef.backSpriteName = item[index];
        }
        else
        {
            if (p_Test)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }
        //通关后解锁的地牢 通关次数~地牢ID`通关次数~地牢ID (次数0即开局解锁)
        index = 20;
        if (!string.IsNullOrEmpty(item[index]))
        {
            foreach (string p_UnlockString in item[index].Split('`'))
            {
                string[] p_UnlockPair = p_UnlockString.Split('~');
                p_DilaoDef.dilaoUnlockInfoList.Add(new DilaoUnlockInfo(int.Parse(p_UnlockPair[0]), int.Parse(p_UnlockPair[1])));
            }
        }
    }

    /// <summary>
    /// Replaces defs with a new empty dictionary and drops every loaded definition. LoadCsv calls
    /// it when the base table is missing.
    /// </summary>
    public static void Load()
    {
        defs = new Dictionary<int, DilaoDef>();        
    }

    /// <summary>
    /// Logs and returns null for an unknown id, so callers must handle a null result.
    /// </summary>
    public static DilaoDef GetDefinition(int id)
    {
        if (!defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id.ToString());
            return null;
        }
        return defs[id];
    }
}
