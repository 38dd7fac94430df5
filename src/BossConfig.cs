/*
 * Builds a static lookup of boss definitions, keyed by id, from the "BossConfig" table, using the
 * same column layout and MonsterDef type as the monster table. LoadCsv walks the rows, LoadBossDef
 * parses each row by position, and the results go into this class's own defs, kept apart from
 * MonsterConfig.defs. A "jichu" row here writes into the same static base fields on MonsterDef
 * that the monster table writes. So when both tables carry one, whichever LoadCsv runs later
 * decides the shared base values for the columns it fills. GetDefinition needs LoadCsv or Load to
 * have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossConfig
{
    /// <summary>
    /// Null until LoadCsv or Load assigns it; each of those calls replaces the whole dictionary.
    /// </summary>
    public static Dictionary<string, MonsterDef> defs;

    public static void LoadCsv()
    {
        if (ConfigDataConllection.configs.ContainsKey("BossConfig"))
        {
            TableData table = ConfigDataConllection.configs["BossConfig"];
            MonsterDef tempDef = null;
            defs = new Dictionary<string, MonsterDef>();
            // Stops before index length - 1, so the row at that index is never parsed.
            for (int i = 0; i < table.length - 1; i++)
            {
                tempDef = LoadBossDef(table[i]);
                if (tempDef != null)
                {
                    // A repeated boss id makes Add throw, which abandons the rest of the table.
                    defs.Add(tempDef.id, tempDef);
                }
            }
        }
        else
        {
            Debug.LogError("Can not find BossConfig !!");
            // Falls back to an empty dictionary, so lookups fail with a warning rather than a
            // NullReferenceException.
            Load();
        }
    }

    /// <summary>
    /// Parses columns 0 to 12 by position, as MonsterConfig does. Each non-empty cell is stripped
    /// of "\n" and written back into the Row. Empty cells leave fields at their defaults, and
    /// malformed numbers throw FormatException out to LoadCsv. The logging branches never run,
    /// because needErrorLog is a local false.
    /// </summary>
    private static MonsterDef LoadBossDef(Row item)
    {
        MonsterDef temp = new MonsterDef();
        bool needErrorLog = false;
        int index = 0;

        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // The id is read first, because columns 2 to 7 test it against "jichu".
            temp.id = item[index];
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 1;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            temp.name = item[index];
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 2;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // Covers a cell that held only newlines, which is empty after stripping; parsing is
            // skipped and the field keeps its default.
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // A "jichu" row in this table overwrites the static nYanzhi that MonsterConfig may
                // already have set, and the change affects monsters as well as bosses.
                MonsterDef.nYanzhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // Any other row stores its own kYanzhi, which MonsterProfile adds to the shared
                // base.
                temp.kYanzhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 3;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // The "jichu" row sets the shared nHaoyun; other rows set kHaoyun.
                MonsterDef.nHaoyun = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                temp.kHaoyun = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 4;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // The "jichu" row sets the shared nBili; other rows set kBili.
                MonsterDef.nBili = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                temp.kBili = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 5;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // The "jichu" row sets the shared nJizhi; other rows set kJizhi.
                MonsterDef.nJizhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                temp.kJizhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 6;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // The "jichu" row sets the shared nZouwei; other rows set kZouwei.
                MonsterDef.nZouwei = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                temp.kZouwei = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 7;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // The "jichu" row sets the shared nPiqi; other rows set kPiqi.
                MonsterDef.nPiqi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                temp.kPiqi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 8;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else
            {
                // Columns 8 to 10 hold integers for every row, including "jichu"; decimal text
                // makes int.Parse throw.
                temp.wuqiID = int.Parse(item[index]);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 9;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else
            {
                temp.fangjuID = int.Parse(item[index]);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 10;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // Here, as in columns 8 and 9, a cell that is empty after stripping skips parsing and
            // keeps the default.
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else
            {
                temp.fuzhuID = int.Parse(item[index]);
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 11;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // The effect name is matched exactly and is case-sensitive; a name outside the twelve
            // known ones is logged below and replaced by HitFire.
            if (item[index] == "HitFire")
            {
                temp.attackEffect = EffectController.EffectControllerType.HitFire;
            }
            else if (item[index] == "EleA")
            {
                temp.attackEffect = EffectController.EffectControllerType.EleA;
            }
            else if (item[index] == "FireA")
            {
                temp.attackEffect = EffectController.EffectControllerType.FireA;
            }
            else if (item[index] == "FireABlue")
            {
                temp.attackEffect = EffectController.EffectControllerType.FireABlue;
            }
            else if (item[index] == "FireAGreen")
            {
                temp.attackEffect = EffectController.EffectControllerType.FireAGreen;
            }
            else if (item[index] == "FireAYellow")
            {
                temp.attackEffect = EffectController.EffectControllerType.FireAYellow;
            }
            else if (item[index] == "IceA")
            {
                temp.attackEffect = EffectController.EffectControllerType.IceA;
            }
            else if (item[index] == "LightA")
            {
                temp.attackEffect = EffectController.EffectControllerType.LightA;
            }
            else if (item[index] == "LightB")
            {
                temp.attackEffect = EffectController.EffectControllerType.LightB;
            }
            else if (item[index] == "MiscA")
            {
                temp.attackEffect = EffectController.EffectControllerType.MiscA;
            }
            else if (item[index] == "MiscC")
            {
                temp.attackEffect = EffectController.EffectControllerType.MiscC;
            }
            else if (item[index] == "Smoke")
            {
                temp.attackEffect = EffectController.EffectControllerType.Smoke;
            }
            else
            {
                Debug.LogError("无法识别的特效类型 ：" + item[index]);
                temp.attackEffect = EffectController.EffectControllerType.HitFire;
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
            // An empty effect cell yields MiscA, whereas an unrecognised name yields HitFire.
            temp.attackEffect = EffectController.EffectControllerType.MiscA;
        }

        index = 12;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // The prefab name is kept as plain text once newlines are removed.
            temp.prefabName = item[index];
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }


        return temp;
    }

    public static void Load()
    {
        defs = new Dictionary<string, MonsterDef>();
    }

    /// <summary>
    /// Returns null with a warning for an unknown id; callers must check for null before using the
    /// result.
    /// </summary>
    public static MonsterDef GetDefinition(string id)
    {
        if (!defs.ContainsKey(id))
        {
            Debug.LogWarning("can not find id :" + id);
            return null;
        }
        return defs[id];
    }
}
