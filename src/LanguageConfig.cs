/*
 * Holds localized strings keyed by id, loaded once from the "LanguageConfig" table in
 * ConfigDataConllection into a static dictionary. Each row becomes a LanguageDef with an id and
 * one text per language column. GetLanguageDefText picks the column for
 * GameManager.useLanguageType and loads all configs first while the dictionary is still null.
 * GetDefinition loads lazily and returns the whole row.
 */
using UnityEngine;
using System.Collections.Generic;
public class LanguageDef
{
    public string id;
    public string text1;//Chinese
    public string text2;
    public string text3;//Japanese
    public string text4;//Korean

    /// <summary>
    /// Only types 1 and 2 are served. Any other number is logged, and the returned text is the
    /// error message with that number rather than null.
    /// </summary>
    public string GetText(int p_GetType)
    {
        if (p_GetType == 1)
        {
            return text1;
        }
        else if (p_GetType == 2)
        {
            return text2;
        }
        Debug.LogError("获取文本错误：" + p_GetType);
        return "获取文本错误：" + p_GetType;
    }
}

public class LanguageConfig
{
    /// <summary>
    /// Null until LoadCsv succeeds; once set, LoadCsv returns at once, so the table is read a
    /// single time.
    /// </summary>
    public static Dictionary<string, LanguageDef> defs;
    //*************读取配置

    public static void LoadCsv()
    {
        if (defs != null)
        {
            return;
        }

        if (!ConfigDataConllection.configs.ContainsKey("LanguageConfig"))
        {
            Debug.LogError("Can not find LanguageConfig !!");
            return;
        }
        TableData csv = ConfigDataConllection.configs["LanguageConfig"];
        LanguageDef def = null;
        defs = new Dictionary<string, LanguageDef>();
        // Reads rows 0 to length - 2. Add throws on a repeated id, and a row with an empty first
        // column leaves id null, which the dictionary rejects as a key.
        for (int i = 0; i < csv.length - 1; i++)
        {
            def = LoadCustomerDef(csv[i]);
            if (def != null)
            {
                defs.Add(def.id, def);
            }
        }
    }
    private static LanguageDef LoadCustomerDef(Row item)//读取具体文本至类对象，从行开始读取
    {

        // Cells are read by fixed positions 0 to 4. An empty cell leaves its field null, so a
        // missing translation later comes back as null from GetLanguageDefText.
        LanguageDef itemDef = new LanguageDef();
        bool isCorrect = false;

        if (!string.IsNullOrEmpty(item[0]))

        {
            if (isCorrect)
            {
                Debug.LogError(0 + ":" + item[0] + "    Length:" + item[0].Length);
            }
            // Line breaks are removed from the id, and the cleaned value is also written back into
            // the row.
            item[0] = item[0].Replace("\n", string.Empty);
            itemDef.id = item[0];
        }
        else
        {
            if (isCorrect)
            {
                Debug.LogError("LanguageID [" + 0 + "] is null");
            }
        }

        if (!string.IsNullOrEmpty(item[1]))
        {
            if (isCorrect)
            {
                Debug.LogError(1 + ":" + item[1] + "    Length:" + item[1].Length);
            }

            itemDef.text1 = item[1];//Chinese
        }
        else
        {

            if (isCorrect)
            {
                Debug.LogError("Chinese [" + 1 + "] is null");
            }
        }

        if (!string.IsNullOrEmpty(item[2]))
        {
            if (isCorrect)
            {
                Debug.LogError(2 + ":" + item[2] + "    Length:" + item[2].Length);
            }

            itemDef.text2 = item[2];//English
        }
        else
        {

            if (isCorrect)
            {
                Debug.LogError("English [" + 2 + "] is null");
            }
        }

        //-------------------------

        if (!string.IsNullOrEmpty(item[3]))
        {
            if (isCorrect)
            {
                Debug.LogError(3 + ":" + item[3] + "    Length:" + item[3].Length);
            }

            itemDef.text3 = item[3]; //Japanese
        }
        else
        {
            if (isCorrect)
            {
                Debug.LogError("Japanese [" + 3 + "] is null");
            }
        }

        //-------------------------

        if (!string.IsNullOrEmpty(item[4]))
        {
            if (isCorrect)
            {
                Debug.LogError(4 + ":" + item[4] + "    Length:" + item[4].Length);
            }

            itemDef.text4 = item[4]; //Korean
        }
        else
        {
            if (isCorrect)
            {
                Debug.LogError("Korean [" + 4 + "] is null");
            }
        }

        return itemDef;

    }

    public static LanguageDef GetDefinition(string id)
    {
        if (defs == null)
        {
            LoadCsv();
        }
        // An unknown id is logged and returns null.
        if (!defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id);
            return null;
        }
        return defs[id];
    }

    public static string GetLanguageDefText(string id)
    {
        if (defs == null)
        {
            // When nothing is loaded yet, all configs are loaded before this table so its source
            // exists.
            GameManager.LoadAllConfig();
            LoadCsv();
        }

        if (!defs.ContainsKey(id))
        {
            // Unknown ids return an empty string without logging, and so does any language other
            // than the four checked below.
            return string.Empty;
        }

        if (GameManager.useLanguageType == LanguageType.Chinese)
        {
            return defs[id].text1;
        }
        else if (GameManager.useLanguageType == LanguageType.English)
        {
            return defs[id].text2;
        }
        else if (GameManager.useLanguageType == LanguageType.Japanese)
        {
            return  defs[id].text3;
        }
        else if (GameManager.useLanguageType == LanguageType.Korean)
        {
            return defs[id].text4;
        }

        return string.Empty;
    }
}
