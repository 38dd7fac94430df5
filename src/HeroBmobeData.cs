/*
 * Holds a player's save record as a Bmob table row whose sections are lists of strings, and
 * supplies a static parser that pulls a marked token out of one such string. readFields and write
 * map each list field to a Bmob column of the same name, and both call the base class first so its
 * own columns are handled too.
 */
using cn.bmob.io;
using System.Collections.Generic;
using UnityEngine;

public class HeroBmobeData : BmobTable
{
    public List<string> newPlayerData;
    public List<string> tjljCjData;
    public string tjCjData;
    public string ljCjData;
    public List<string> zhizaoData;
    public List<string> lianjinData;
    public List<string> heroData;
    public List<string> forestData;
    public List<string> kuangData;
    public List<string> dilaoUnlockData;
    public List<string> standPointData;
    public List<string> homeData;
    public List<string> buildingData;
    public List<string> otherData;

    /// <summary>
    /// Returns the characters between the last reset character and the first p_NeedType. For
    /// example, "a#b$" with '$' gives "b", because the '#' clears the buffer before 'b' is added.
    /// Null or empty input returns an empty string without logging.
    /// </summary>
    public static string PlayerDataParser(string p_text, char p_NeedType, bool p_MayBeNull = false)
    {
        if (string.IsNullOrEmpty(p_text) || p_text.Length == 0)
        {
            return string.Empty;
        }
        string dataStr = string.Empty;
        for (int i = 0; i < p_text.Length; i++)
        {
            // The end marker is checked before the reset set, so a marker that is also in that
            // set, such as '#', still ends the token.
            if (p_text[i] == p_NeedType)
            {
                return dataStr;
            }
            // Any of these punctuation marks or listed character codes throws away the text
            // gathered so far.
            if (p_text[i] == '!' || p_text[i] == '@' || p_text[i] == '#' || p_text[i] == '$' || p_text[i] == '%' || p_text[i] == '^' ||
                p_text[i] == '&' || p_text[i] == '*' || p_text[i] == '(' || p_text[i] == ')' || p_text[i] == '=' || p_text[i] == '+' ||
                p_text[i] == '[' || p_text[i] == ']' || p_text[i] == '{' || p_text[i] == '}' || p_text[i] == ';' || p_text[i] == ':' ||
                p_text[i] == '<' || p_text[i] == '>' || p_text[i] == 32047 || p_text[i] == 27882 || p_text[i] == 20301 || p_text[i] == 21619 ||
                p_text[i] == 32423 || p_text[i] == 26426 || p_text[i] == 29983 || p_text[i] == 21319 || p_text[i] == 20107 || p_text[i] == 26159 ||
                p_text[i] == 26007 || p_text[i] == 25238 || p_text[i] == 32463 || p_text[i] == 31934 || p_text[i] == 27494 || p_text[i] == 27745 ||
                p_text[i] == 38450 || p_text[i] == 25918 || p_text[i] == 36741 || p_text[i] == 26381 || p_text[i] == 26639 || p_text[i] == 28866 ||
                p_text[i] == 31995 || p_text[i] == 32454 || p_text[i] == 30719 || p_text[i] == 26694 || p_text[i] == 37327 || p_text[i] == 31918)
            {
                dataStr = string.Empty;
            }
            else
            {
                dataStr += p_text[i].ToString();
            }
        }
        // An empty result can mean either that the marker was missing or that the token was empty;
        // only a missing marker logs an error, and only when p_MayBeNull is false.
        if (!p_MayBeNull)
        {
            Debug.LogError(p_text + " 玩家信息解析发生错误:" + p_NeedType);
        }
        return string.Empty;
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        // These column names must match the ones in write, or saved lists will not come back.
        this.newPlayerData = input.getList<string>("newPlayerData");
        this.tjljCjData = input.getList<string>("tjljCjData");
        this.zhizaoData = input.getList<string>("zhizaoData");
        this.lianjinData = input.getList<string>("lianjinData");
        this.heroData = input.getList<string>("heroData");
        this.forestData = input.getList<string>("forestData");
        this.kuangData = input.getList<string>("kuangData");
        this.dilaoUnlockData = input.getList<string>("dilaoUnlockData");
        this.standPointData = input.getList<string>("standPointData");
        this.homeData = input.getList<string>("homeData");
        this.buildingData = input.getList<string>("buildingData");
        this.otherData = input.getList<string>("otherData");
    }
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
        output.Put<string>("newPlayerData", this.newPlayerData);
        output.Put<string>("tjljCjData", this.tjljCjData);
        output.Put<string>("zhizaoData", this.zhizaoData);
        output.Put<string>("lianjinData", this.lianjinData);
        output.Put<string>("heroData", this.heroData);
        output.Put<string>("forestData", this.forestData);
        output.Put<string>("kuangData", this.kuangData);
        output.Put<string>("dilaoUnlockData", this.dilaoUnlockData);
        output.Put<string>("standPointData", this.standPointData);
        output.Put<string>("homeData", this.homeData);
        output.Put<string>("buildingData", this.buildingData);
        output.Put<string>("otherData", this.otherData);
    }
}
