/*
 * Builds a static lookup of monster definitions, keyed by id, from the "MonsterConfig" table in
 * ConfigDataConllection.configs. LoadCsv walks the table rows and hands each one to
 * LoadMonsterDef, which fills a MonsterDef by fixed column position, then adds the result to defs.
 * A row whose id is "jichu" writes its six attribute numbers into static fields shared by every
 * MonsterDef instead of into its own fields, but it is still added to defs. GetDefinition reads
 * defs. LoadCsv or Load must therefore run first; otherwise defs is null and the ContainsKey call
 * throws NullReferenceException.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonsterConfig
{
    /// <summary>
    /// Null until LoadCsv or Load runs; each of those calls replaces it with a new dictionary, so
    /// definitions from an earlier load are dropped.
    /// </summary>
    public static Dictionary<string, MonsterDef> defs;

    public static void LoadCsv()
    {
        if (ConfigDataConllection.configs.ContainsKey("MonsterConfig"))
        {
            TableData table = ConfigDataConllection.configs["MonsterConfig"];
            MonsterDef tempDef = null;
            defs = new Dictionary<string, MonsterDef>();
            // The bound is length - 1, so the row at index length - 1 is never read; a table of
            // length 1 adds nothing.
            for (int i = 0; i < table.length - 1; i++)
            {
                tempDef = LoadMonsterDef(table[i]);
                // LoadMonsterDef as written always returns an object, so every row that is read
                // reaches Add.
                if (tempDef != null)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate id, which aborts the
                    // loop and leaves defs holding only the rows before the duplicate.
                    defs.Add(tempDef.id, tempDef);
                }
            }
        }
        else
        {
            Debug.LogError("Can not find MonsterConfig !!");
            // Load leaves an empty dictionary, so later GetDefinition calls log a warning and
            // return null instead of throwing on a null defs.
            Load();
        }
    }

    /// <summary>
    /// Reads columns 0 to 12 by position. A non-empty cell has its "\n" characters stripped, and
    /// the stripped text is written back into the Row itself. An empty cell leaves that field at
    /// MonsterDef's default. needErrorLog is a local false, so none of the logging branches run.
    /// float.Parse and int.Parse throw FormatException on non-numeric text, and that exception
    /// escapes to LoadCsv.
    /// </summary>
    private static MonsterDef LoadMonsterDef(Row item)
    {
        MonsterDef temp = new MonsterDef();
        bool needErrorLog = false;
        int index = 0;

        if (!string.IsNullOrEmpty(item[index]))
        {
            if(needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // The id must be read before columns 2 to 7, because those columns branch on whether
            // it equals "jichu".
            temp.id = item[index];
        }
        else
        {
            if(needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 1;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if(needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            temp.name = item[index];
        }
        else
        {
            if(needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }

        index = 2;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if(needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // A cell holding only newlines becomes empty after stripping; this empty branch then
            // skips parsing, so the field keeps its default.
            if (string.IsNullOrEmpty(item[index]))
            {
            }
            else if (temp.id == "jichu")
            {
                // On the "jichu" row the value goes into the static nYanzhi shared by all
                // definitions. For example, a cell "5" sets nYanzhi to 5, and MonsterProfile later
                // adds that 5 to every monster's own kYanzhi.
                MonsterDef.nYanzhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // On any other row the value is this monster's own offset, kYanzhi, which is added
                // to the shared base.
                temp.kYanzhi = float.Parse(item[index], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            if(needErrorLog)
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
                // Same split as column 2: the "jichu" row sets the shared nHaoyun, and other rows
                // set their own kHaoyun.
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
                // The "jichu" row sets the shared nBili; MonsterProfile scales it by level
                // together with kBili.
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
                // Columns 8 to 10 are integers with no "jichu" branch. Text such as "3.0" makes
                // int.Parse throw.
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
            // A cell that is empty after stripping leaves the field at its default, as in columns
            // 8 and 9.
            if (!string.IsNullOrEmpty(item[index]))
                temp.fuzhuID = int.Parse(item[index]);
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
            // The effect name is matched exactly and is case-sensitive against twelve known names.
            // For example, "firea" matches none of them, so it falls through to the logged HitFire
            // default below.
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
                // The log message includes the unrecognised text; the monster then gets HitFire as
                // its attack effect.
                Debug.LogError("无法识别的特效类型 ：" + item[index]);
                temp.attackEffect = EffectController.EffectControllerType.HitFire;
            }
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
            // An empty cell gives MiscA, a different default from the HitFire used for an
            // unrecognised name.
            temp.attackEffect = EffectController.EffectControllerType.MiscA;
        }

        index = 12;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (needErrorLog)
                Debug.LogError(index + ":" + item[index] + "    Length:" + item[index].Length);
            item[index] = item[index].Replace("\n", string.Empty);
            // The prefab name is stored as text, newlines removed; nothing else is done with it
            // here.
            temp.prefabName = item[index];
        }
        else
        {
            if (needErrorLog)
                Debug.LogError("item [" + index + "] is null");
        }


        return temp;
    }

    /// <summary>
    /// Gives an empty but non-null defs, so GetDefinition can be called safely when the table is
    /// missing.
    /// </summary>
    public static void Load()
    {
        defs = new Dictionary<string, MonsterDef>();
    }

    /// <summary>
    /// Returns null, after a warning, for an unknown id, so callers must check the result. A null
    /// id makes ContainsKey throw ArgumentNullException.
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
