/*
 * Holds one hero's loaded definition data and picks random voice and dialogue text from it.
 * GetRandomMessage maps a situation key to one of five message lists, draws an entry at random and
 * passes it through ReplaceMessageHeroVillageName, which reads the static PlayerData names.
 * Unknown keys or empty lists fall back to a localized default line, while GetVoiceName returns an
 * empty string when it has nothing to pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class HeroDef
{
    public string id;
    public string heroName;
    public string spriteName;
    public string prefabName;
    public float tiredRate;

    // 等级升级时，经验加成点数
    public float heroLevelUpExpRate;
    // 对话
    public List<string> message_SleepUI;
    /// <summary>
    /// Each message list may be null or empty; GetRandomMessage treats both cases alike and returns
    /// the default line.
    /// </summary>
    public List<string> message_ReadyUI;
    public List<string> message_Go;
    public List<string> message_Back;
    public List<string> message_RandomMessage;


    // 英雄的成长系数
    public HeroGrowInfo heroGrowInfo;

    // 英雄技能
    public List<int> heroSkillIdList;

    // 失物寻找地点信息
    public List<string> heroShiPeiIdList;

    // 英雄图鉴
    public string libraryMessage;

    // 肉声列表 xx_xx.ogg
    public List<string> heroVoiceNameList;

    // 获取随机的声音名字
    public string GetVoiceName()
    {
        // 如果有声音列表
        if (heroVoiceNameList != null && heroVoiceNameList.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so with 3 names the index
            // is 0, 1 or 2.
            var soundIndex = UnityEngine.Random.Range(0, heroVoiceNameList.Count);
            return heroVoiceNameList[soundIndex];
        }
        return string.Empty;
    }

    // 替换英雄对话中的玩家名和村名
    public string ReplaceMessageHeroVillageName(string p_Message)
    {
        if (string.IsNullOrEmpty(p_Message))
        {
            return string.Empty;
        }

        // Every "@" becomes the player name and every "$" the village name, so "@ likes $" with
        // names A and B gives "A likes B".
        p_Message = p_Message.Replace("@", PlayerData.playerName);
        p_Message = p_Message.Replace("$", PlayerData.cunName);
        return p_Message;
    }
    // 随机对话
    public string GetRandomMessage(string p_GetMessageType)
    {
        List<string> dialogMessageList = null;
        int dialogMessageListCount = -1;
        switch (p_GetMessageType)
        {
            case "sleep":  // 睡觉时的对话
                dialogMessageList = message_SleepUI;
                break;
            case "ready":  // 在家随机的对话
                dialogMessageList = message_ReadyUI;
                break;
            case "go":     // 出动时的对话
                dialogMessageList = message_Go;
                break;
            case "back":   // 冒险归来时的对话
                dialogMessageList = message_Back;
                break;
            case "random":  // 随机对话
                dialogMessageList = message_RandomMessage;
                break;
            // Keys match exactly and case-sensitively, so "Go" lands here, logs an error and
            // returns the default text.
            default:
                Debug.LogError("对话出错1:" + p_GetMessageType);
                return LanguageConfig.GetLanguageDefText("HeroSayMessageDefault");
        }

        if (dialogMessageList == null || dialogMessageList.Count <= 0)
        {
            Debug.LogError("对话出错2:" + p_GetMessageType);
            return LanguageConfig.GetLanguageDefText("HeroSayMessageDefault");
        }
        else
        {
            // This uses the same exclusive range as the voice pick, so every entry, including the
            // last, can be chosen.
            dialogMessageListCount = UnityEngine.Random.Range(0, dialogMessageList.Count);
            return ReplaceMessageHeroVillageName(dialogMessageList[dialogMessageListCount]);
        }
    }


    // 英雄是否是男/false表示女孩
    public bool isMan;


    // 英雄职业名字
    public string heroTypeName;
}
