/*
 * 英雄配置表 HeroConfig（按语言读取 HeroConfig / HeroConfig-english / -japan / -korean）。
 * 一列一个 HeroDef 字段，第一行即数据，最后一行不读（与其他配置表相同）：
 *  0 id  1 heroName  2 heroTypeName  3 isMan(男/女)  4 spriteName  5 prefabName  6 tiredRate  7 heroLevelUpExpRate
 *  8-19 成长: defaultYanzhi growYanzhi defaultHaoyun growHaoyun defaultBili growBili
 *             defaultJizhi growJizhi defaultZouwei growZouwei defaultPiqi growPiqi
 *  20 heroSkillIdList  21 heroShiPeiIdList  22 message_SleepUI  23 message_ReadyUI  24 message_Go
 *  25 message_Back  26 message_RandomMessage  27 libraryMessage  28 heroVoiceNameList
 * 列表项之间用 ` 分隔（CSVProvider 只按逗号切分）。成长值按表中原值存入带下划线的字段，
 * 随机种子偏移由 GameSetting.HeroConfigChangeRandom 加减（与 ItemConfig 相同）。
 */
using UnityEngine;
using System.Collections.Generic;

public static class HeroConfig
{
    /// <summary>
    /// Created on first load and kept across calls, so reloading for another language refreshes
    /// existing entries rather than replacing the dictionary.
    /// </summary>
    public static Dictionary<string, HeroDef> defs;

    public static void LoadCsv(string p_LanguageState)
    {
        if (!ConfigDataConllection.configs.ContainsKey("HeroConfig"))
        {
            Debug.LogError("Can not find HeroConfig !!");
            // When the base table is missing, defs is still made non-null, so GetDefinition
            // returns null with a warning rather than failing on the dictionary.
            if (defs == null)
                defs = new Dictionary<string, HeroDef>();
            return;
        }
        TableData _Temp = null;
        if (p_LanguageState == "english")
        {
            _Temp = ConfigDataConllection.configs["HeroConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            _Temp = ConfigDataConllection.configs["HeroConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            _Temp = ConfigDataConllection.configs["HeroConfig-korean"];
        }
        else
        {
            // Any language string other than english, japan or korean falls back to the base
            // table.
            _Temp = ConfigDataConllection.configs["HeroConfig"];
        }
        if (defs == null)
            defs = new Dictionary<string, HeroDef>();

        string _CsvId = string.Empty;
        // Stops one short of length, so a table of 5 rows reads rows 0 to 3.
        for (int i = 0; i < _Temp.length - 1; ++i)
        {
            // Newlines are stripped from the id; an id that is empty afterwards is logged and its
            // row skipped.
            _CsvId = _Temp[i][0].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(_CsvId))
            {
                Debug.LogError("获取ID出错");
                continue;
            }
            //已有的定义（切换语言时）原地刷新
            if (defs.ContainsKey(_CsvId))
            {
                // Refreshing the same object keeps every reference already held to this HeroDef
                // pointing at the new values.
                LoadHeroDef(_Temp[i], defs[_CsvId]);
            }
            else
            {
                HeroDef _Def = new HeroDef();
                _Def.id = _CsvId;
                LoadHeroDef(_Temp[i], _Def);
                defs.Add(_Def.id, _Def);
            }
        }
    }

    /// <summary>
    /// Overwrites every field except id and allocates fresh lists and a fresh HeroGrowInfo, so
    /// nothing from a previous load survives.
    /// </summary>
    static void LoadHeroDef(Row item, HeroDef p_HeroDef)
    {
        p_HeroDef.heroName = item[1];
        p_HeroDef.heroTypeName = item[2];
        // Any cell value other than the one compared here, including an empty one, gives false.
        p_HeroDef.isMan = item[3] == "男";
        p_HeroDef.spriteName = item[4];
        p_HeroDef.prefabName = item[5];
        p_HeroDef.tiredRate = GetFloat(item[6]);
        p_HeroDef.heroLevelUpExpRate = GetFloat(item[7]);

        //初始属性与成长属性
        HeroGrowInfo _Grow = new HeroGrowInfo();
        _Grow._defaultYanzhi = GetInt(item[8]);
        _Grow._growYanzhi = GetInt(item[9]);
        _Grow._defaultHaoyun = GetInt(item[10]);
        _Grow._growHaoyun = GetInt(item[11]);
        _Grow._defaultBili = GetInt(item[12]);
        _Grow._growBili = GetInt(item[13]);
        _Grow._defaultJizhi = GetInt(item[14]);
        _Grow._growJizhi = GetInt(item[15]);
        _Grow._defaultZouwei = GetInt(item[16]);
        _Grow._growZouwei = GetInt(item[17]);
        _Grow._defaultPiqi = GetInt(item[18]);
        _Grow._growPiqi = GetInt(item[19]);
        p_HeroDef.heroGrowInfo = _Grow;

        p_HeroDef.heroSkillIdList = new List<int>();
        foreach (string _SkillId in Split(item[20]))
        {
            // Each piece must parse as an int or int.Parse throws; "3`7" gives [3, 7] and an empty
            // cell gives no skills.
            p_HeroDef.heroSkillIdList.Add(int.Parse(_SkillId));
        }
        p_HeroDef.heroShiPeiIdList = Split(item[21]);
        p_HeroDef.message_SleepUI = Split(item[22]);
        p_HeroDef.message_ReadyUI = Split(item[23]);
        p_HeroDef.message_Go = Split(item[24]);
        p_HeroDef.message_Back = Split(item[25]);
        p_HeroDef.message_RandomMessage = Split(item[26]);
        p_HeroDef.libraryMessage = item[27];
        p_HeroDef.heroVoiceNameList = Split(item[28]);
    }

    //按 ` 切分，空格子得到空列表
    static List<string> Split(string p_Cell)
    {
        // "a`b" gives ["a", "b"], an empty or null cell gives an empty list, and "a``b" keeps an
        // empty middle entry.
        List<string> _Result = new List<string>();
        if (!string.IsNullOrEmpty(p_Cell))
        {
            _Result.AddRange(p_Cell.Split('`'));
        }
        return _Result;
    }

    static int GetInt(string p_Cell)
    {
        // An empty cell counts as 0; other text must be a valid integer.
        return string.IsNullOrEmpty(p_Cell) ? 0 : int.Parse(p_Cell);
    }

    static float GetFloat(string p_Cell)
    {
        // Invariant culture makes "1.5" parse the same whatever the device locale.
        return string.IsNullOrEmpty(p_Cell) ? 0f : float.Parse(p_Cell, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static HeroDef GetDefinition(string id)
    {
        // Returns null with a warning for a missing dictionary, a null id or an unknown id; the
        // null check comes before ContainsKey, which throws on a null key.
        if (defs == null || id == null || !defs.ContainsKey(id))
        {
            Debug.LogWarning("can not find id :" + id);
            return null;
        }
        return defs[id];
    }
}
