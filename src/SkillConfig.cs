/*
 * Builds and refreshes a static table of SkillDef objects keyed by skill id, read from the loaded
 * config tables. LoadCsv picks the table for the requested language and reads each row through
 * LoadSkillDef. A row whose id is new gets a fresh SkillDef; a row whose id is already stored
 * overwrites that SkillDef, so a second call with another language updates the same objects in
 * place. GetDefinition does the lookup afterwards and needs LoadCsv to have run first, because
 * defs starts null.
 */
using UnityEngine;
using System.Collections.Generic;
public class SkillConfig
{
    /// <summary>
    /// Starts null and is created on the first LoadCsv call. Entries are never removed, so a reload
    /// only adds or overwrites.
    /// </summary>
    public static Dictionary<int, SkillDef> defs = null;
    /// <summary>
    /// When true, LoadSkillDef logs every cell it reads together with its length, or a note when
    /// the cell is empty. When false, parsing is silent apart from the real error logs.
    /// </summary>
    static bool isDebug = false;
    /// <summary>
    /// "english", "japan" and "korean" select their suffixed table keys. Any other value, null
    /// included, falls back to the base "SkillConfig" table.
    /// </summary>
    public static void LoadCsv(string p_LanguageState)
    {
        // Only the base key is checked before any table is read, whatever language is requested.
        if (!ConfigDataConllection.configs.ContainsKey("SkillConfig"))
        {
            Debug.LogError("Can not find SkillConfig !!");
            return;
        }
        TableData _Temp = null;
        if (p_LanguageState == "english")
        {
            _Temp = ConfigDataConllection.configs["SkillConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            _Temp = ConfigDataConllection.configs["SkillConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            _Temp = ConfigDataConllection.configs["SkillConfig-korean"];
        }
        else
        {
            _Temp = ConfigDataConllection.configs["SkillConfig"];
        }
        SkillDef _Def = null;
        if (defs == null)
            defs = new Dictionary<int, SkillDef>();
        int _CsvId = 0;
        // The loop stops at length - 1, so the table's final row is never read. A table of length
        // 1 or 0 processes no rows.
        for (int i = 0; i < _Temp.length - 1; ++i)
        {
            // The id is read from column 0 before full parsing so that an existing entry can be
            // found. An empty id cell logs an error and yields 0.
            _CsvId = GetCsvtId(_Temp[i], 0);
            if (defs.ContainsKey(_CsvId))
            {
                // Existing entry: LoadSkillDef writes into the stored object, so anything holding
                // that SkillDef sees the new language's text. Cells left empty in this table keep
                // the values from the earlier load.
                defs[_CsvId] = LoadSkillDef(_Temp[i], defs[_CsvId]);
            }
            else
            {
                // New entry: any field not set by a non-empty cell keeps its C# default, which is
                // 0, null, or enum value 0.
                _Def = new SkillDef();
                _Def = LoadSkillDef(_Temp[i], _Def);
                if (_Def != null)
                {
                    // If this id is already stored, the error is logged and the first entry is
                    // kept.
                    if (defs.ContainsKey(_Def.id))
                    {
                        Debug.LogError("有相同的Key" + _Def.id);
                    }
                    else
                    {
                        defs.Add(_Def.id, _Def);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns column p_Index parsed as an int, so non-numeric text makes int.Parse throw. An empty
    /// or null cell logs an error and returns 0, and that 0 is then used as the key.
    /// </summary>
    static int GetCsvtId(Row item, int p_Index)
    {
        if (!string.IsNullOrEmpty(item[p_Index]))
        {
            return int.Parse(item[p_Index]);
        }
        Debug.LogError("获取ID出错");
        return 0;
    }
    /// <summary>
    /// Copies columns 0 to 9 of a row into p_SkillDef and returns the same object. Each field is
    /// written only when its cell is non-empty; otherwise the field stays as it was. Columns 2 to 6
    /// are matched exactly against fixed table labels and converted to enum values.
    /// </summary>
    static SkillDef LoadSkillDef(Row item, SkillDef p_SkillDef)
    {
        int _Index = 0;
        //主键ID
        _Index = 0;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogWarning(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // Column 0 also sets id, which matches the key LoadCsv derived from the same cell.
            p_SkillDef.id = int.Parse(item[_Index]);
        }
        else
        {
            if (isDebug) Debug.LogWarning("item [" + _Index + "] is null");
        }
        //string
        _Index = 1;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            p_SkillDef.name = item[_Index];
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        _Index = 2;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // A label that matches none of the four logs an error and falls back to LifeBuff.
            if (item[_Index] == "战斗增益技能")
            {
                p_SkillDef.skillType = SkillType.BattleBuff;
            }
            else if (item[_Index] == "战斗减益技能")
            {
                p_SkillDef.skillType = SkillType.BattleDebuff;
            }
            else if (item[_Index] == "生活增益技能")
            {
                p_SkillDef.skillType = SkillType.LifeBuff;
            }
            else if (item[_Index] == "生活减益技能")
            {
                p_SkillDef.skillType = SkillType.LifeDebuff;
            }
            else
            {
                Debug.LogError("技能类型读取错误:" + item[_Index]);
                p_SkillDef.skillType = SkillType.LifeBuff;
            }
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        _Index = 3;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // Unmatched text in this column sets SkillTiggerType.None without logging.
            if (item[_Index] == "白天")
            {
                p_SkillDef.skillTiggerType = SkillTiggerType.Day;
            }
            else if (item[_Index] == "夜晚")
            {
                p_SkillDef.skillTiggerType = SkillTiggerType.Night;
            }
            else if (item[_Index] == "下雨天")
            {
                p_SkillDef.skillTiggerType = SkillTiggerType.Rain;
            }
            else
            {
                p_SkillDef.skillTiggerType = SkillTiggerType.None;
            }
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        _Index = 4;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // Any label not listed here sets SkillTiggerEffect.None without logging.
            if (item[_Index] == "自己属性变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.SelfPowerChange;
            }
            else if (item[_Index] == "队伍属性变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.TeamPowerChange;
            }
            else if (item[_Index] == "产出战利品数量变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.BounsItemChange;
            }
            else if (item[_Index] == "旅馆休息时间变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.HotelSleepTimeChange;
            }
            else if (item[_Index] == "购买玩家物品出价变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.BuyPlayerItemCostChange;
            }
            else if (item[_Index] == "战利品卖给玩家价格变化")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.PlayerBuyHeroItemCostChange;
            }
            else if (item[_Index] == "丢弃没收购的物品数量")
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.ThrowItemChange;
            }
            else
            {
                p_SkillDef.skillTiggetEffect = SkillTiggerEffect.None;
            }
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        _Index = 5;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // An unmatched label logs an error and becomes ChangeTargetValueType.None, the same
            // value one of the listed labels maps to.
            if (item[_Index] == "所有")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.All;
            }
            else if (item[_Index] == "无")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.None;
            }
            else if (item[_Index] == "臂力")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Bili;
            }
            else if (item[_Index] == "颜值")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Yanzhi;
            }
            else if (item[_Index] == "机智")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Jizhi;
            }
            else if (item[_Index] == "好运")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Haoyun;
            }
            else if (item[_Index] == "脾气")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Piqi;
            }
            else if (item[_Index] == "走位")
            {
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.Zouwei;
            }
            else
            {
                Debug.LogError("影响的属性读取错误:" + item[_Index]);
                p_SkillDef.changeTargetValueType = ChangeTargetValueType.None;
            }

        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        _Index = 6;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // An unmatched label logs an error and falls back to PercentagePlus.
            if (item[_Index] == "百分比数值增加")
            {
                p_SkillDef.skillValueChangeType = SkillValueChangeType.PercentagePlus;
            }
            else if (item[_Index] == "百分比数值减少")
            {
                p_SkillDef.skillValueChangeType = SkillValueChangeType.PercentageNegative;
            }
            else if (item[_Index] == "直接数值增加")
            {
                p_SkillDef.skillValueChangeType = SkillValueChangeType.NormalPlus;
            }
            else if (item[_Index] == "直接数值减少")
            {
                p_SkillDef.skillValueChangeType = SkillValueChangeType.NormalNegative;
            }
            else
            {
                Debug.LogError("属性增减方式读取错误:" + item[_Index]);
                p_SkillDef.skillValueChangeType = SkillValueChangeType.PercentagePlus;
            }
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }

        //Number
        _Index = 7;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogWarning(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // Invariant culture makes a decimal point parse the same on every device locale, so
            // "12.5" becomes 12.5f. Text that float.Parse cannot read throws.
            p_SkillDef.skillChangeValue = float.Parse(item[_Index], System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            if (isDebug) Debug.LogWarning("item [" + _Index + "] is null");
        }
        //string
        _Index = 8;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            // Columns 8 and 9 are copied as raw strings without validation.
            p_SkillDef.skillTiggerSayMessage = item[_Index];
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        //string
        _Index = 9;
        if (!string.IsNullOrEmpty(item[_Index]))
        {
            if (isDebug) Debug.LogError(_Index + ":" + item[_Index] + "    Length:" + item[_Index].Length);
            p_SkillDef.skillIconName = item[_Index];
        }
        else
        {
            if (isDebug) Debug.LogError("item [" + _Index + "] is null");
        }
        return p_SkillDef;
    }
    /// <summary>
    /// An unknown id logs a warning and returns null. A call before any LoadCsv dereferences the
    /// null defs and throws.
    /// </summary>
    public static SkillDef GetDefinition(int id)
    {
        if (!defs.ContainsKey(id))
        {
            Debug.LogWarning("can not find id :" + id);
            return null;
        }
        return defs[id];
    }
}
