/*
 * Builds and queries a static registry of drop tables keyed by string, and picks a random item ID
 * from one of them. LoadCsv parses the "DropListConfig" table into DropListDef entries through
 * LoadDropListDef and AddDropList. When that table is absent it falls back to the hard-coded
 * tables in Load, and both paths first call InitRandomRange. RandomDropList rolls a rarity tier
 * against the shared ranges, narrows the table to items of that tier and picks one, rolling again
 * when the tier is empty. The lookups and the roll read the shared statics, so a load must run
 * before any of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropListConfig  {

    /// <summary>
    /// Consecutive half-open slices of the 0–99 roll, one per rarity tier, set by InitRandomRange;
    /// each slice starts where the previous one ends.
    /// </summary>
    public static RareLevelRange m_CommonRange;
    public static RareLevelRange m_NormalRange;
    public static RareLevelRange m_RareRange;
    public static RareLevelRange m_SuperRareRange;
    public static RareLevelRange m_LegendRange;

    /// <summary>
    /// Drop tables by key; LoadCsv and Load each replace it with a new dictionary, so it is null
    /// until one of them runs.
    /// </summary>
    public static Dictionary<string, DropListDef> defs;

    /// <summary>
    /// Cap on the re-rolls RandomDropList makes when the rolled tier has no items in the table.
    /// </summary>
    static int maxRandomCount = 10;

    /// <summary>
    /// Re-rolls made so far in the current RandomDropList call chain; it is shared by every caller
    /// and set back to 0 when a roll ends in an item or gives up after the cap.
    /// </summary>
    static int randomCount = 0;

    DropItemInfo[] l_dropArray;

    public DropListConfig()
    {
        
    }

    /// <summary>
    /// 添加掉落物品列表
    /// </summary>
    /// <param name="p_Key"></param>
    /// <param name="p_DropArray"></param>
    public static void AddDropList(string p_Key, DropItemInfo[] p_DropArray, DropListDef p_dropDef = null)
    {
        // The caller's definition is used when given, so LoadDropListDef keeps the name it already
        // set; otherwise a fresh one is made. Nothing is stored when Init returns false, and a key
        // already in defs keeps its first table, so later duplicates are dropped silently.
        DropListDef l_dropListDef = null;
        if (p_dropDef == null)
        {
            l_dropListDef = new DropListDef();
        }
        else
        {
            l_dropListDef = p_dropDef;
        }

        if (l_dropListDef.Init(p_Key, p_DropArray))
        {
            if (!defs.ContainsKey(p_Key))
            {
                defs.Add(l_dropListDef.m_DropKey, l_dropListDef);
            }
        }
    }

    /// <summary>
    /// 初始随机几率范围
    /// </summary>
    public static void InitRandomRange()
    {
        // Each tier's width is its GameSetting weight, and the tiers stack up from 0. With weights
        // of, say, 50, 30, 15, 4 and 1, the ranges are [0,50), [50,80), [80,95), [95,99) and
        // [99,100).
        m_CommonRange = new RareLevelRange(0, GameSetting.COMMON_RARELEVEL);
        m_NormalRange = new RareLevelRange(m_CommonRange.rangeMax, m_CommonRange.rangeMax + GameSetting.NORMAL_RARELEVEL);
        m_RareRange = new RareLevelRange(m_NormalRange.rangeMax, m_NormalRange.rangeMax + GameSetting.RARE_RARELEVEL);
        m_SuperRareRange = new RareLevelRange(m_RareRange.rangeMax, m_RareRange.rangeMax + GameSetting.SUPERRARE_REARELEVEL);
        m_LegendRange = new RareLevelRange(m_SuperRareRange.rangeMax, m_SuperRareRange.rangeMax + GameSetting.LEGEND_REARELEVEL);
    }

    /// <summary>
    /// 随机一个掉落物品
    /// </summary>
    /// <param name="p_DropDef"></param>
    /// <returns></returns>
    public static int RandomDropList(DropListDef p_DropDef)
    {
        List<DropItemInfo> l_dropItemInfo = new List<DropItemInfo>();
        // Unity's integer Random.Range excludes its upper bound, so the roll is 0–99, matching the
        // half-open tests below.
        int l_value = Random.Range(0, 100);
        EnumType.RareLevel l_itemRareType = EnumType.RareLevel.Common;

        if (l_value >= m_CommonRange.rangeMin && l_value < m_CommonRange.rangeMax)
        {
            l_itemRareType = EnumType.RareLevel.Common;
        }
        else if (l_value >= m_NormalRange.rangeMin && l_value < m_NormalRange.rangeMax)
        {
            l_itemRareType = EnumType.RareLevel.Normal;
        }
        else if (l_value >= m_RareRange.rangeMin && l_value < m_RareRange.rangeMax)
        {
            l_itemRareType = EnumType.RareLevel.Rare;
        }
        else if (l_value >= m_SuperRareRange.rangeMin && l_value < m_SuperRareRange.rangeMax)
        {
            l_itemRareType = EnumType.RareLevel.SuperRare;
        }
        else if (l_value >= m_LegendRange.rangeMin && l_value < m_LegendRange.rangeMax)
        {
            l_itemRareType = EnumType.RareLevel.Legend;
        }
        else
        {
            // A roll past every range can only happen when the weights sum to less than 100; it
            // yields no item.
            return -1;
        }
        
        // With a nonzero "buyVIP" preference, one roll in 20 (the value 8 out of 0–19) replaces
        // whatever tier was rolled with Rare, including a higher tier.
        if( PlayerPrefs.GetInt( "buyVIP" ) != 0 )
        {
            int l_value1 = Random.Range(0, 20);
            if (l_value1 == 8)
            {
                l_itemRareType = EnumType.RareLevel.Rare;
            }
        }

        // Collects every entry of the chosen tier; an item listed twice in m_DropList is kept
        // twice, which doubles its chance.
        foreach (DropItemInfo item in p_DropDef.m_DropList)
        {
            if (item.itemRareLevel == l_itemRareType)
            {
                l_dropItemInfo.Add(item);
            }
        }

        // When the tier has no items, the whole roll, tier and VIP check included, is repeated
        // recursively up to maxRandomCount times before returning -1. For example, a table with
        // only Common items that rolls Legend simply tries again with a fresh roll.
        if (l_dropItemInfo.Count <= 0)
        {
            if (randomCount < maxRandomCount)
            {
                randomCount++;
                return RandomDropList(p_DropDef);
            }
            else
            {
                randomCount = 0;
                return -1;
            }
        }
        else if (l_dropItemInfo.Count == 1)
        {
            randomCount = 0;
            return l_dropItemInfo[0].itemID;
        }
        else
        {
            randomCount = 0;
            // Uniform pick among the tier's items; the single-item branch above gives the same
            // result without a random draw.
            int l_dropIndex = Random.Range(0, l_dropItemInfo.Count);
            return l_dropItemInfo[l_dropIndex].itemID;
        }

    }

    /// <summary>
    /// 从CSV文件加载掉落表
    /// </summary>
    public static void LoadCsv()
    {
        // Each load builds a new dictionary, discarding tables from any earlier load.
        if (ConfigDataConllection.configs.ContainsKey("DropListConfig"))
        {
            DropListConfig.InitRandomRange();
            TableData mapData = ConfigDataConllection.configs["DropListConfig"];
            defs = new Dictionary<string, DropListDef>();
            for (int i = 0; i < mapData.length - 1; i++)
            {
                LoadDropListDef(mapData[i]);
            }
        }
        else
        {
            Debug.LogError("Can not find DropListConfig !!");

            // Falls back to the built-in tables so that defs is still filled after the error.
            Load();
        }
    }

    /// <summary>
    /// Maps the five rarity labels used in the CSV to RareLevel by exact match; any other text,
    /// including an empty or misspelt label, yields Legend.
    /// </summary>
    private static EnumType.RareLevel CheckRareType(string p_RareType)
    {
        if (p_RareType == "常见")
        {
            return EnumType.RareLevel.Common;
        }
        else if (p_RareType == "普通")
        {
            return EnumType.RareLevel.Normal;
        }
        else if (p_RareType == "稀有")
        {
            return EnumType.RareLevel.Rare;
        }
        else if (p_RareType == "非常稀有")
        {
            return EnumType.RareLevel.SuperRare;
        }
        else if (p_RareType == "传说")
        {
            return EnumType.RareLevel.Legend;
        }
        return EnumType.RareLevel.Legend;
    }

    /// <summary>
    /// 加载掉落表
    /// </summary>
    /// <param name="item"></param>
    private static void LoadDropListDef(Row item)
    {
        // Column 0 holds the table key, column 1 its display name and column 2 the items; the
        // table is registered only when column 2 is present.
        DropListDef def = new DropListDef();
        // Set to true to log every column and each parsed item.
        bool l_Debug = false;
        int l_columCount = 0;

        int colum = 0;
        if (!string.IsNullOrEmpty(item[colum]))
        {
            if (l_Debug) Debug.LogError(colum + ":" + item[colum] + "    Length:" + item[colum].Length);
            // Line breaks are stripped from the key, and the cleaned value is written back into
            // the row.
            item[colum] = item[colum].Replace("\n", string.Empty);
            def.m_DropKey = item[colum];
        }
        else if (l_Debug) Debug.LogError("item [" + colum + "] is null");

        colum = 1;
        if (!string.IsNullOrEmpty(item[colum]))
        {
            if (l_Debug) Debug.LogError(colum + ":" + item[colum] + "    Length:" + item[colum].Length);
            def.m_DropListName = item[colum];
        }
        else if (l_Debug) Debug.LogError("item [" + colum + "] is null");

        colum = 2;
        if (!string.IsNullOrEmpty(item[colum]))
        {
            DropItemInfo[] l_DropArray = null;
            int l_count = 0;
            string l_RareString = string.Empty;
            int l_itemID = 0;

            if (l_Debug) Debug.LogError(colum + ":" + item[colum] + "    Length:" + item[colum].Length);
            // Column 2 holds entries such as "101-X`105-Y": an ID, a hyphen and a rarity label,
            // with a backtick between entries. The entry count is the number of backticks plus one
            // for the final character, here 1 + 1 = 2.
            for (int i = 0; i < item[colum].Length; i++)
            {
                if (item[colum][i] == '`' || i == item[colum].Length - 1)
                {
                    l_columCount++;
                }
            }
            if (l_columCount > 0)
            {
                l_DropArray = new DropItemInfo[l_columCount];
            }
            else
            {
                Debug.LogError("掉落物品ID数组出错!!");
                return;
            }
            // Characters collect in l_RareString. A hyphen parses the collected text as the ID,
            // and a backtick or the last character closes an entry using that ID and the text as
            // its label. Tracing "101-X`105-Y": "101" becomes the ID and "X" is closed by the
            // backtick, then "105" and "Y" form the second entry at the end. A non-numeric ID
            // makes int.Parse throw.
            for (int i = 0; i < item[colum].Length; i++)
            {
                if (item[colum][i] == '`')
                    {
                        if (l_Debug) Debug.LogError("掉落物品ID:" + l_itemID + " 稀有度:" + CheckRareType(l_RareString).ToString());
                        l_DropArray[l_count] = new DropItemInfo(l_itemID, CheckRareType(l_RareString));
                        l_RareString = string.Empty;
                        l_count++;
                    }
                    else if (i == item[colum].Length - 1)
                    {
                        l_RareString += item[colum][i];
                        if (l_Debug) Debug.LogError("掉落物品ID:" + l_itemID + " 稀有度:" + CheckRareType(l_RareString).ToString());
                        l_DropArray[l_count] = new DropItemInfo(l_itemID, CheckRareType(l_RareString));
                        l_RareString = string.Empty;
                    }
                    else if (item[colum][i] == '-')
                    {
                        l_itemID = int.Parse(l_RareString);
                        l_RareString = string.Empty;
                    }
                    else
                    {
                        l_RareString += item[colum][i];
                    }

            }

            // Passing def keeps the key and name set above; AddDropList then calls Init with the
            // parsed items.
            AddDropList(def.m_DropKey, l_DropArray, def);
        }
        else if (l_Debug) Debug.LogError("item [" + colum + "] is null");
        
    }

    /// <summary>
    /// 加载掉落物
    /// </summary>
    public static void Load()
    {
        // Hard-coded tables used when the CSV table is missing; like LoadCsv, this resets the
        // ranges and replaces defs.
        DropListConfig.InitRandomRange();

        DropItemInfo[] l_DropArray = null;
        defs = new Dictionary<string, DropListDef>();

        l_DropArray = new DropItemInfo[]{  new DropItemInfo(102, EnumType.RareLevel.Common),
                                            new DropItemInfo(103, EnumType.RareLevel.SuperRare),
                                            new DropItemInfo(105, EnumType.RareLevel.Rare),
                                            new DropItemInfo(107, EnumType.RareLevel.Normal),
                                            new DropItemInfo(108, EnumType.RareLevel.Normal)};
        AddDropList("mine1", l_DropArray);

        l_DropArray = new DropItemInfo[] {  new DropItemInfo(101, EnumType.RareLevel.Common),
                                            new DropItemInfo(103, EnumType.RareLevel.SuperRare),
                                            new DropItemInfo(105, EnumType.RareLevel.Rare),
                                            new DropItemInfo(109, EnumType.RareLevel.Normal),
                                            new DropItemInfo(104, EnumType.RareLevel.Normal)};
        AddDropList("forest1", l_DropArray);

        l_DropArray = new DropItemInfo[] {  new DropItemInfo(102, EnumType.RareLevel.Common),
                                            new DropItemInfo(107, EnumType.RareLevel.Normal),
                                            new DropItemInfo(101, EnumType.RareLevel.Common),
                                            new DropItemInfo(103, EnumType.RareLevel.SuperRare),
                                            new DropItemInfo(105, EnumType.RareLevel.Rare),
                                            new DropItemInfo(109, EnumType.RareLevel.Normal),
                                            new DropItemInfo(104, EnumType.RareLevel.Normal)};
        AddDropList("1001", l_DropArray);

        l_DropArray = new DropItemInfo[]{  new DropItemInfo(102, EnumType.RareLevel.Common),
                                            new DropItemInfo(103, EnumType.RareLevel.SuperRare),
                                            new DropItemInfo(105, EnumType.RareLevel.Rare),
                                            new DropItemInfo(107, EnumType.RareLevel.Normal),
                                            new DropItemInfo(108, EnumType.RareLevel.Normal)};
        AddDropList("dilao1", l_DropArray);

        l_DropArray = new DropItemInfo[]{  new DropItemInfo(102, EnumType.RareLevel.Common),
                                            new DropItemInfo(103, EnumType.RareLevel.SuperRare),
                                            new DropItemInfo(105, EnumType.RareLevel.Rare),
                                            new DropItemInfo(107, EnumType.RareLevel.Normal),
                                            new DropItemInfo(108, EnumType.RareLevel.Normal)};
        AddDropList("dilao2", l_DropArray);
    }


    /// <summary>
    ///  通过掉落名称获取掉落物品ID
    /// </summary>
    /// <param name="p_DropListName"></param>
    /// <returns></returns>
    public static string GetDropListByName( string p_DropListName )
    {
        // Finds the 1-based position of the first table whose display name matches, then walks
        // Keys to the same position. A Dictionary enumerates Keys and Values in the same order, so
        // this yields that table's key. Returns an empty string when no name matches.
        bool l_Find = false;
        int l_border = 0;
        int l_count = 0;

        foreach (DropListDef l_listDef in defs.Values)
        {
            l_border++;
            if (p_DropListName == l_listDef.m_DropListName)
            {
                l_Find = true;
                break;
            }

        }
        
        if (l_Find)
        {
            foreach (string key in defs.Keys)
            {
                l_count++;
                if (l_count == l_border)
                {
                    return key;
                }
            }
        }


        return string.Empty;
    }

    public static DropListDef GetDefinition( string id )
    {
        // A missing id logs an error and returns null, so callers must handle null.
        if ( !defs.ContainsKey( id ) )
        {
            Debug.LogError( "can not find id :" + id );
            return null;
        }
        return defs[ id ];
    }
}
