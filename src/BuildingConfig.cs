/*
 * Turns a loaded building table into BuildingDef objects kept in a static dictionary keyed by the
 * id in column 0, and looks them up by id. LoadCsv picks the table for the requested language,
 * walks its rows and hands each row to LoadBuildingDef, which parses nineteen fixed columns,
 * several of them small delimited formats, into one definition. Load only resets the dictionary,
 * and GetDefinition needs one of the two to have run first. BuildingInfo holds per-hero-level
 * pairs parsed from two of those columns and picks the value that matches a hero's level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class BuildingConfig
{
    /// <summary>
    /// Shared by every caller and null until Load or LoadCsv runs. Definitions stay in place across
    /// reloads, so a second LoadCsv call rewrites the same objects rather than replacing them.
    /// </summary>
    public static Dictionary<string, BuildingDef> defs;

    /// <summary>
    /// 读取CSV表 解析表格
    /// </summary>
    public static void LoadCsv(string p_LanguageState)
    {
        // Only the base table is checked for. When it is missing, the dictionary is just emptied;
        // a requested language variant is looked up directly.
        if (!ConfigDataConllection.configs.ContainsKey("BuildingConfig"))
        {
            Debug.LogError("Can not find BuildingConfig !!");
            Load();
            return;
        }
        //获取表格数据
        TableData collection = null;
        // Each language name selects the table loaded from the file with that suffix, for example
        // "japan" reads "BuildingConfig-japan". Any other value, including null, falls back to the
        // base table.
        if (p_LanguageState == "english")
        {
            collection = ConfigDataConllection.configs["BuildingConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            collection = ConfigDataConllection.configs["BuildingConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            collection = ConfigDataConllection.configs["BuildingConfig-korean"];
        }
        else
        {
            collection = ConfigDataConllection.configs["BuildingConfig"];
        }
        BuildingDef def = null;

        // An existing dictionary is kept, so loading a second language updates the definitions
        // already there instead of dropping them.
        if (defs == null)
        {
            defs = new Dictionary<string, BuildingDef>();
        }
        string tempID = string.Empty;
        // Reads rows 0 up to length minus 2, so the table's final row is never turned into a
        // definition.
        for (int i = 0; i < collection.length - 1; ++i)
        {
            tempID = GetCsvtId(collection[i], 0);
            // A row whose id is already known is parsed into the existing definition. This is the
            // path a language reload takes, and it still logs the duplicate-key error each time.
            if (defs.ContainsKey(tempID))
            {
                Debug.LogError("有相同的Key" + tempID);
                LoadBuildingDef(collection[i], defs[tempID]);
                continue;
            }
            else
            {
                def = new BuildingDef();
                LoadBuildingDef(collection[i], def);
            }
            // def is never reset inside the loop, but the continue above skips this block for
            // known ids, so each new id adds a fresh definition here at most once.
            if (def != null)
            {
                // Keys by the id that LoadBuildingDef stored, which is the same newline-stripped
                // column 0 text as tempID.
                if (defs.ContainsKey(def.id))
                {
                    Debug.LogError("有相同的Key" + def.id);
                    continue;
                }
                else
                {
                    defs.Add(def.id, def);
                }
            }
        }

    }

    /// <summary>
    /// Reads one cell as an id with every newline removed. Rows split on carriage returns keep the
    /// line feed of a CRLF file at the start of their first cell. An empty cell logs an error and
    /// yields an empty string.
    /// </summary>
    private static string GetCsvtId(Row item, int p_Index)
    {
        string idKey = string.Empty;
        if (!string.IsNullOrEmpty(item[p_Index]))
        {
            idKey = item[p_Index];
            idKey = idKey.Replace("\n", string.Empty);
            return idKey;
        }
        else
        {
            Debug.LogError("获取ID出错");
            return string.Empty;
        }

    }

    /// <summary>
    /// 读取Collection 建造建筑信息
    /// </summary>
    /// <param name="item">Item.</param>
    private static void LoadBuildingDef(Row item, BuildingDef p_BuildingDef)
    {
        // Switches the per-column trace logging below; with false, every isDebug branch is
        // skipped.
        bool isDebug = false;
        // The lists and the dungeon requirement are rebuilt on every call, so a reload never
        // appends to old entries. Scalar fields are not reset, so an empty cell keeps whatever an
        // earlier load put there.
        p_BuildingDef.createNeedItemList = new List<ItemInfo>();
        p_BuildingDef.heroWorkTimeList = new List<BuildingInfo>();
        p_BuildingDef.heroWokrBounsExpList = new List<BuildingInfo>();
        p_BuildingDef.needCreateBuildingList = new List<string>();
        p_BuildingDef.needCompleteDilaoCountInfo = new ItemInfo(0, 0, false);

        int index = 0;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            // Overwrites the row's own cell with the stripped id as well as setting the
            // definition's id.
            item[index] = item[index].Replace("\n", string.Empty);
            p_BuildingDef.id = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 1;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.name = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 2;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);

            // Column 2 must hold one of four fixed labels, mapped to the codes "show", "build",
            // "update" and "kuojian". Any other text logs an error and leaves type unchanged.
            if (item[index] == "显示")
            {
                p_BuildingDef.type = "show";
            }
            else if (item[index] == "建造")
            {
                p_BuildingDef.type = "build";
            }
            else if (item[index] == "升级")
            {
                p_BuildingDef.type = "update";
            }
            else if (item[index] == "扩建")
            {
                p_BuildingDef.type = "kuojian";
            }
            else
            {
                Debug.LogError("数据读取错误：" + item[index]);
            }

        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 3;
        // Column 3 lists id-count pairs joined by backticks, so "101-5`102-3" gives ItemInfo(101,
        // 5, true) and ItemInfo(102, 3, true). Characters gather in idStr: a dash closes the id, a
        // backtick closes the count and stores the pair, and the final character closes the last
        // count.
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            string idStr = string.Empty;
            int tempBuildingDefID = 0;
            int tempNum = 0;
            ItemInfo tempItemInfo = null;
            for (int i = 0; i < item[index].Length; i++)
            {
                if (item[index][i] == '-')
                {
                    // A dash with nothing before it leaves the id at 0, as does an entry with no
                    // dash, so "5" becomes ItemInfo(0, 5, true).
                    if (!string.IsNullOrEmpty(idStr))
                    {
                        tempBuildingDefID = int.Parse(idStr);
                    }

                    idStr = string.Empty;
                }
                else if (item[index][i] == '`')
                {
                    tempNum = int.Parse(idStr);
                    tempItemInfo = new ItemInfo(tempBuildingDefID, tempNum, true);
                    p_BuildingDef.createNeedItemList.Add(tempItemInfo);
                    tempBuildingDefID = 0;
                    tempNum = 0;
                    idStr = string.Empty;
                }
                else
                {
                    idStr = idStr + item[index][i];
                }
                // The last entry has no closing backtick, so it is stored when the final character
                // is reached. A field ending in a backtick would leave idStr empty here, and
                // int.Parse would throw.
                if (i == item[index].Length - 1)
                {
                    tempNum = int.Parse(idStr);
                    tempItemInfo = new ItemInfo(tempBuildingDefID, tempNum, true);
                    p_BuildingDef.createNeedItemList.Add(tempItemInfo);
                    tempBuildingDefID = 0;
                    tempNum = 0;
                    idStr = string.Empty;
                }

            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 4;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            if (string.IsNullOrEmpty(item[index]))
            {
                p_BuildingDef.dropItemKey = string.Empty;
            }
            else
            {
                p_BuildingDef.dropItemKey = item[index];
            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 5;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            // Parses the cell as a float and scales it by 60, so 1.5 becomes 90.
            p_BuildingDef.giveItemTimeInterval = float.Parse(item[index], CultureInfo.InvariantCulture);
            p_BuildingDef.giveItemTimeInterval = p_BuildingDef.giveItemTimeInterval * 60;

        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 6;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.clickCreateItemNum = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 7;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            // Column 7 holds level-time pairs joined by backticks, with each time scaled by 60, so
            // "1-10`2-15" yields (1,600) and (2,900). Every entry needs its level and dash,
            // because the BuildingInfo is only created when a dash is seen; an entry without one
            // would find it null.
            string idStr = string.Empty;
            BuildingInfo tempBuildingInfo = null;
            for (int i = 0; i < item[index].Length; i++)
            {
                if (item[index][i] == '-')
                {
                    if (isDebug)
                        Debug.LogError("打工相关等级:" + idStr);
                    tempBuildingInfo = new BuildingInfo();
                    tempBuildingInfo.heroLevel = int.Parse(idStr);
                    idStr = string.Empty;
                }
                else if (item[index][i] == '`')
                {
                    if (isDebug)
                        Debug.LogError("打工相关持续时间:" + idStr);
                    tempBuildingInfo.value = int.Parse(idStr) * 60;
                    p_BuildingDef.heroWorkTimeList.Add(tempBuildingInfo);
                    idStr = string.Empty;
                }
                else
                {
                    idStr = idStr + item[index][i];
                }
                // Stores the last pair, which has no closing backtick.
                if (i == item[index].Length - 1)
                {
                    if (isDebug)
                        Debug.LogError("打工相关持续时间:" + idStr);
                    tempBuildingInfo.value = int.Parse(idStr) * 60;
                    p_BuildingDef.heroWorkTimeList.Add(tempBuildingInfo);
                    idStr = string.Empty;

                }
            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        //打工经验

        index = 8;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            // Column 8 uses the same level-value layout as column 7 but keeps the number unscaled,
            // so "1-20`2-35" yields (1,20) and (2,35).
            string idStr = string.Empty;
            BuildingInfo tempBuildingInfo = null;
            for (int i = 0; i < item[index].Length; i++)
            {
                if (item[index][i] == '-')
                {
                    if (isDebug)
                        Debug.LogError("打工相关等级:" + idStr);
                    tempBuildingInfo = new BuildingInfo();
                    tempBuildingInfo.heroLevel = int.Parse(idStr);
                    idStr = string.Empty;
                }
                else if (item[index][i] == '`')
                {
                    if (isDebug)
                        Debug.LogError("打工相关奖励经验:" + idStr);
                    tempBuildingInfo.value = int.Parse(idStr);
                    p_BuildingDef.heroWokrBounsExpList.Add(tempBuildingInfo);
                    idStr = string.Empty;
                }
                else
                {
                    idStr = idStr + item[index][i];
                }
                if (i == item[index].Length - 1)
                {
                    if (isDebug)
                        Debug.LogError("打工相关奖励经验:" + idStr);
                    tempBuildingInfo.value = int.Parse(idStr);
                    p_BuildingDef.heroWokrBounsExpList.Add(tempBuildingInfo);
                    idStr = string.Empty;

                }
            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        //前置条件
        index = 9;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);

            // Column 9 is a backtick-separated list of building ids kept as strings, so "A01`B02"
            // yields "A01" and "B02"; nothing is trimmed.
            string idStr = string.Empty;
            string tempstr = string.Empty;

            for (int i = 0; i < item[index].Length; i++)
            {
                if (item[index][i] == '`')
                {
                    if (isDebug)
                        Debug.LogError("建筑需要完成的前置建筑ID:" + idStr);
                    tempstr = idStr;
                    p_BuildingDef.needCreateBuildingList.Add(tempstr);
                    idStr = string.Empty;
                }
                else
                {
                    idStr = idStr + item[index][i];

                }

                // Adds the final id. A trailing backtick would add an empty id here.
                if (i == item[index].Length - 1)
                {
                    if (isDebug)
                        Debug.LogError("建筑需要完成的前置建筑ID:" + idStr);
                    tempstr = idStr;
                    p_BuildingDef.needCreateBuildingList.Add(tempstr);
                    idStr = string.Empty;
                }
            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        //地牢
        index = 10;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);


            // Column 10 is one dungeon-count pair. The text before the dash becomes objectID, and
            // the rest, read at the last character, becomes num, so "3-2" means dungeon 3 cleared
            // twice. Without a dash, objectID stays 0, which BuildingProfile.dilaoComplete treats
            // as no requirement.
            string idStr = string.Empty;
            string tempstr = string.Empty;

            for (int i = 0; i < item[index].Length; i++)
            {
                if (item[index][i] == '-')
                {
                    if (isDebug)
                        Debug.LogError("需通关地牢ID:" + idStr);
                    tempstr = idStr;
                    p_BuildingDef.needCompleteDilaoCountInfo.objectID = int.Parse(tempstr);
                    idStr = string.Empty;
                }
                else
                {
                    idStr = idStr + item[index][i];

                }

                if (i == item[index].Length - 1)
                {
                    if (isDebug)
                        Debug.LogError("需通关地牢次数:" + idStr);
                    tempstr = idStr;
                    p_BuildingDef.needCompleteDilaoCountInfo.num = int.Parse(tempstr);
                    idStr = string.Empty;
                }
            }
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 11;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.spriteName = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 12;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            // Columns 12 and 13 parse as floats and columns 14 and 15 as integers, so a width
            // written as 1.5 makes int.Parse throw.
            p_BuildingDef.spritePlusX = float.Parse(item[index], CultureInfo.InvariantCulture);
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 13;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.spritePlusY = float.Parse(item[index], CultureInfo.InvariantCulture);
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 14;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.spriteWidth = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 15;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.spriteHeight = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 16;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.createStartLogic = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 17;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.buildingShuoMing = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }
        index = 18;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            p_BuildingDef.bannerText = item[index];
        }
        else
        {
            if (isDebug)
                Debug.LogError("item [" + index + "] is null");
        }


    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Load()
    {
        // Replaces any earlier dictionary and drops all definitions; LoadCsv calls it when the
        // base table is missing.
        defs = new Dictionary<string, BuildingDef>();

    }

    /// <summary>
    /// 获取BuildingDef实例
    /// </summary>
    /// <returns>The definition.</returns>
    /// <param name="id">唯一ID.</param>
    public static BuildingDef GetDefinition(string id)
    {
        // defs must already exist through Load or LoadCsv, otherwise ContainsKey is called on
        // null. An unknown id logs an error and returns null, so callers such as BuildingProfile
        // can end up with no definition.
        if (!defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id);
            return null;
        }

        return defs[id];
    }


}

/// <summary>
/// One entry of a per-level lookup. heroLevel must equal a hero's level exactly, and value holds
/// either a work time already scaled by 60 or bonus experience, depending on which column filled
/// it.
/// </summary>
public class BuildingInfo
{
    public int heroLevel;//英雄等级，等于此等级时存在该奖励
    public int value;//时间或者奖励经验

    public BuildingInfo()
    {
        this.heroLevel = 0;
        this.value = 0;
    }

    public BuildingInfo(int p_HeroLevel, int p_Value)
    {
        this.heroLevel = p_HeroLevel;
        this.value = p_Value;
    }

    /// <summary>
    /// Scans the list in order and returns the value of the first entry whose level equals the
    /// hero's level; for example, level 2 against (1,600),(2,900) gives 900. A null hero, a null or
    /// empty list, or a level with no entry logs an error and yields 0, so every level must be
    /// listed on its own rather than as a range.
    /// </summary>
    public static int GetWorkTimeOrExp(HeroProfile p_HeroProfile, List<BuildingInfo> p_BuildingInfoList)
    {
        if (p_HeroProfile == null || p_BuildingInfoList == null || p_BuildingInfoList.Count == 0)
        {
            Debug.LogError("打工数据出错!");
            return 0;
        }
        foreach (var item in p_BuildingInfoList)
        {
            if (item.heroLevel == p_HeroProfile.level)
            {
                return item.value;
            }
        }
        Debug.LogError("打工数据出错:" + p_HeroProfile.level);
        return 0;
    }

}
