/*
 * 本地存档：把玩家、英雄、冒险、站位、制造队列写入PlayerPrefs，GameManager与各界面读回。
 * Keys match their readers (GameManager.InitHeroBot/CreateHero, ZhizaoUI, YaojiangLogic) and the
 * cloud copy in SystemManager, so a cloud download and a local load read the same keys.
 * A crafting queue's "<prefix>State" is "init" while saved data waits for its panel, "create"
 * once the panel holds it; LoadAllData turns "create" back into "init" at start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers that move game state to and from PlayerPrefs. Every key is a fixed string joined
/// with an ID, index, name or prefix, so a reader must build exactly the same concatenation.
/// </summary>
public static class SaveLoadData
{
    //PlayerPrefs 前缀
    public const string ZHIZAO = "zhizao";
    /// <summary>
    /// Each prefix is joined with suffixes such as State, count, id, time or Peifang1, so changing
    /// a value here orphans keys already saved.
    /// </summary>
    public const string LIANJINZHIZAO = "lianjinZhizao";
    public const string YAOJIANGTIEJIANG = "yaojiangTiejiang";
    public const string YAOJIANGLIANJIN = "yaojiangLianjin";
    public const string FOREST = "forest";
    public const string MINE = "kuang";

    //界面已经读取过存档（本次运行）
    public static bool zhizaoSaveLock;
    /// <summary>
    /// SaveZhizaoData and SaveYaojiangData write nothing while the matching flag is false;
    /// LoadAllData resets all four to false.
    /// </summary>
    public static bool lianjinzhizaoSaveLock;
    public static bool yaojiangSaveLock;
    public static bool lianjinyaojiangSaveLock;

    #region 全部
    /// <summary>
    /// Reads back what SavePlayerData wrote. Item counts and dungeon flags are read only for IDs
    /// already present in ItemConfig.defs and DilaoConfig.defs, so those tables must be loaded
    /// first.
    /// </summary>
    public static void LoadAllData()
    {
        PlayerData.ChangeCunName(PlayerPrefs.GetString("CunName"));
        PlayerData.ChangePlayerName(PlayerPrefs.GetString("PlayerName"));
        // Entries are indexed from 0 to count minus 1, and blank ones are skipped; for example, a
        // count of 3 reads UnlockItemFormulaList0 to UnlockItemFormulaList2.
        for (int i = 0; i < PlayerPrefs.GetInt("UnlockItemCount"); i++)
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("UnlockItemFormulaList" + i)))
            {
                PlayerData.AddItemFormulaKey(PlayerPrefs.GetString("UnlockItemFormulaList" + i));
            }
        }
        for (int i = 0; i < PlayerPrefs.GetInt("UnlockHeroIDCount"); i++)
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("UnlockHeroIDList" + i)))
            {
                PlayerData.AddUnlockHeroID(PlayerPrefs.GetString("UnlockHeroIDList" + i));
            }
        }
        // A stored 0 or a missing key keeps PlayerData's current MaxItemCount instead of setting
        // it to zero.
        if (PlayerPrefs.GetInt("MaxItemCount") > 0)
        {
            PlayerData.MaxItemCount = PlayerPrefs.GetInt("MaxItemCount");
        }
        if (ItemConfig.defs != null)
        {
            foreach (int l_ID in ItemConfig.defs.Keys)
            {
                // Missing keys read as 0, so items with no saved count are not added. An ID
                // already in itemDict keeps its entry, and the saved count is ignored.
                int l_Num = PlayerPrefs.GetInt("ItemList" + l_ID);
                if (l_Num > 0 && !PlayerData.itemDict.ContainsKey(l_ID))
                {
                    PlayerData.itemDict.Add(l_ID, new ItemInfo(l_ID, l_Num));
                }
            }
        }
        if (DilaoConfig.defs != null)
        {
            foreach (DilaoDef def in DilaoConfig.defs.Values)
            {
                // Anything other than the exact text "true", including a missing key, loads as
                // locked.
                def.isUnlock = PlayerPrefs.GetString("dilaoDataUnlock" + def.id) == "true";
                def.completeCount = PlayerPrefs.GetInt("dilaoDataCompleteCount" + def.id);
                def.failureCount = PlayerPrefs.GetInt("dilaoDataFailureCount" + def.id);
            }
        }
        //上次运行界面持有的制造数据 等待界面重新读取
        foreach (string l_Key in new string[] { ZHIZAO, LIANJINZHIZAO, YAOJIANGTIEJIANG, YAOJIANGLIANJIN })
        {
            // Only "create" is reset. A queue already in "init" keeps waiting, and any other value
            // is left as it is.
            if (PlayerPrefs.GetString(l_Key + "State") == "create")
            {
                PlayerPrefs.SetString(l_Key + "State", "init");
            }
        }
        // With the locks cleared, the queue save methods leave the restored keys untouched until a
        // panel takes the data over again.
        zhizaoSaveLock = lianjinzhizaoSaveLock = yaojiangSaveLock = lianjinyaojiangSaveLock = false;
    }

    /// <summary>
    /// Writes each section in turn. The yaojiang queues are written inside SavePlayerData, and
    /// adventure infos are saved only for those currently in dilaoMaoxianUpdateList, after the
    /// stand points.
    /// </summary>
    public static void SaveAllData()
    {
        SavePlayerData();
        SaveAllHeroData();
        SaveZhizaoData(true);
        SaveZhizaoData(false);
        SaveStandPointData();
        SaveHomeItemData();
        if (GameSetting.gameManager != null && GameSetting.gameManager.dilaoMaoxianUpdateList != null)
        {
            foreach (DilaoMaoxianInfo info in GameSetting.gameManager.dilaoMaoxianUpdateList)
            {
                DilaoMaoxianInfoSaveData(info);
            }
        }
    }

    /// <summary>
    /// 家具的产出计时与存档时刻（HomeItemLogic.Init 读回）
    /// </summary>
    public static void SaveHomeItemData()
    {
        // Returns early when the home objects are missing, leaving the previously saved timers and
        // the HomeItemTime stamp as they were.
        if (GameSetting.uiManager == null || GameSetting.uiManager.homeManager == null || GameSetting.uiManager.homeManager.floorList == null)
        {
            return;
        }
        foreach (HomeFloorLogic l_Floor in GameSetting.uiManager.homeManager.floorList)
        {
            foreach (GameObject l_ItemObj in l_Floor.floorFurnitureList)
            {
                HomeItemLogic l_Item = l_ItemObj.GetComponent<HomeItemLogic>();
                // Furniture without an itemProfile has no def ID to key by and is skipped.
                if (l_Item.itemProfile != null)
                {
                    PlayerPrefs.SetFloat("HomeItemTime" + l_Item.itemProfile.def.id, l_Item.currentTime);
                }
            }
        }
        // One timestamp is shared by all the furniture timers saved above.
        PlayerPrefs.SetString("HomeItemTime", GameSetting.GetSystemTime().ToString());
    }

    /// <summary>
    /// Counterpart of LoadAllData for names, unlock lists, item cap and dungeon flags; it also
    /// writes both yaojiang queues at the end.
    /// </summary>
    public static void SavePlayerData()
    {
        PlayerPrefs.SetString("CunName", PlayerData.cunName);
        PlayerPrefs.SetString("PlayerName", PlayerData.playerName);
        if (PlayerData.unlockItemFormulaList != null)
        {
            // Only the current count is written. If the list shrank, entries past the count stay
            // in PlayerPrefs but are never read, because loading stops at the count. For example,
            // an old 5 and a new 3 writes indices 0 to 2 and a count of 3.
            PlayerPrefs.SetInt("UnlockItemCount", PlayerData.unlockItemFormulaList.Count);
            for (int i = 0; i < PlayerData.unlockItemFormulaList.Count; i++)
            {
                PlayerPrefs.SetString("UnlockItemFormulaList" + i, PlayerData.unlockItemFormulaList[i]);
            }
        }
        if (PlayerData.unlockHeroIDList != null)
        {
            PlayerPrefs.SetInt("UnlockHeroIDCount", PlayerData.unlockHeroIDList.Count);
            for (int i = 0; i < PlayerData.unlockHeroIDList.Count; i++)
            {
                PlayerPrefs.SetString("UnlockHeroIDList" + i, PlayerData.unlockHeroIDList[i]);
            }
        }
        PlayerPrefs.SetInt("MaxItemCount", PlayerData.MaxItemCount);
        if (DilaoConfig.defs != null)
        {
            foreach (DilaoDef def in DilaoConfig.defs.Values)
            {
                // Stored as the text "true" or "false" to match the exact string comparison in
                // LoadAllData.
                PlayerPrefs.SetString("dilaoDataUnlock" + def.id, def.isUnlock ? "true" : "false");
                PlayerPrefs.SetInt("dilaoDataCompleteCount" + def.id, def.completeCount);
                PlayerPrefs.SetInt("dilaoDataFailureCount" + def.id, def.failureCount);
            }
        }
        // This marker is written on every player save; nothing in this class reads it.
        PlayerPrefs.SetString("GamePregress", "save");
        SaveYaojiangData(true);
        SaveYaojiangData(false);
    }
    #endregion

    #region 英雄
    /// <summary>
    /// Saves the bot roster order as heroData0 to heroData(N-1) plus heroDataCount, then each
    /// hero's stats keyed by heroID.
    /// </summary>
    public static void SaveAllHeroData()
    {
        if (GameSetting.gameManager == null || GameSetting.gameManager.m_HeroBotList == null)
        {
            return;
        }
        List<MineBotAI> l_BotList = GameSetting.gameManager.m_HeroBotList;
        PlayerPrefs.SetString("heroDataLoadState", "init");
        PlayerPrefs.SetInt("heroDataCount", l_BotList.Count);
        for (int i = 0; i < l_BotList.Count; i++)
        {
            // Each bot must have a heroProfile, since heroID is read here before
            // HeroBaseDataSave's own null check.
            PlayerPrefs.SetString("heroData" + i, l_BotList[i].heroProfile.heroID);
            HeroBaseDataSave(l_BotList[i].heroProfile);
        }
    }

    /// <summary>
    /// Writes per-hero stats under keys ending in heroID. Each equipment slot stores the item's
    /// objectID, or 0 for an empty slot, and LoadItem turns 0 back into null.
    /// </summary>
    public static void HeroBaseDataSave(HeroProfile p_Hero)
    {
        if (p_Hero == null)
        {
            return;
        }
        string l_ID = p_Hero.heroID;
        PlayerPrefs.SetInt("heroDataLevel" + l_ID, p_Hero.level);
        PlayerPrefs.SetInt("heroDataExp" + l_ID, p_Hero.Exp);
        PlayerPrefs.SetInt("heroDataEventValue" + l_ID, p_Hero.eventValue);
        PlayerPrefs.SetInt("heroDataTiredPoint" + l_ID, p_Hero.TiredPoint);
        PlayerPrefs.SetInt("heroDataTiggerLifeSkillID" + l_ID, p_Hero.tiggerLifeSkillID);
        PlayerPrefs.SetInt("heroDataTiggerBattleSkillID" + l_ID, p_Hero.tiggerBattleSkillID);
        PlayerPrefs.SetInt("heroDataWuqi" + l_ID, p_Hero.wuqi != null ? p_Hero.wuqi.objectID : 0);
        PlayerPrefs.SetInt("heroDataFangju" + l_ID, p_Hero.fangju != null ? p_Hero.fangju.objectID : 0);
        PlayerPrefs.SetInt("heroDataFuzhu" + l_ID, p_Hero.fuzhu != null ? p_Hero.fuzhu.objectID : 0);
    }

    public static void HeroBaseDataLoad(HeroProfile p_Hero)
    {
        string l_ID = p_Hero.heroID;
        // A level of 0 or below, or a missing key, means nothing is restored and the profile keeps
        // its current values.
        if (PlayerPrefs.GetInt("heroDataLevel" + l_ID) <= 0)
        {
            return;
        }
        p_Hero.level = PlayerPrefs.GetInt("heroDataLevel" + l_ID);
        p_Hero.CopyExp(PlayerPrefs.GetInt("heroDataExp" + l_ID));
        p_Hero.eventValue = PlayerPrefs.GetInt("heroDataEventValue" + l_ID);
        p_Hero.TiredPoint = PlayerPrefs.GetInt("heroDataTiredPoint" + l_ID);
        p_Hero.tiggerLifeSkillID = PlayerPrefs.GetInt("heroDataTiggerLifeSkillID" + l_ID);
        p_Hero.tiggerBattleSkillID = PlayerPrefs.GetInt("heroDataTiggerBattleSkillID" + l_ID);
        p_Hero.wuqi = LoadItem("heroDataWuqi" + l_ID);
        p_Hero.fangju = LoadItem("heroDataFangju" + l_ID);
        p_Hero.fuzhu = LoadItem("heroDataFuzhu" + l_ID);
    }

    static ItemProfile LoadItem(string p_Key)
    {
        // 0 marks an empty slot. Any other ID builds a new ItemProfile, so every load creates
        // fresh item objects.
        return PlayerPrefs.GetInt(p_Key) != 0 ? new ItemProfile(PlayerPrefs.GetInt(p_Key)) : null;
    }

    //回到商店
    public static void HeroBackShopSaveData(HeroProfile p_Hero)
    {
        // heroDataState records which state to restore. "shop" is also what LoadHeroWorkData falls
        // back to when a work slot cannot be restored.
        PlayerPrefs.SetString("heroDataState" + p_Hero.heroID, "shop");
        HeroBaseDataSave(p_Hero);
    }

    //去旅馆睡觉 从此刻开始计算睡眠时间
    public static void HeroHotelSleepSaveData(HeroProfile p_Hero)
    {
        PlayerPrefs.SetString("heroDataState" + p_Hero.heroID, "sleep");
        // The sleep start time is saved as text, like the other timestamps in this class.
        PlayerPrefs.SetString("heroDataSleepTime" + p_Hero.heroID, GameSetting.GetSystemTime().ToString());
        HeroBaseDataSave(p_Hero);
    }

    //地牢冒险中 时间为最后一次保存的时刻（读档时从已保存的战斗步骤继续推进）
    public static void DilaoMaoxianSaveData(HeroProfile p_Hero)
    {
        string l_ID = p_Hero.heroID;
        // The state and time are written even when no bot or target dungeon is found. In that case
        // the dungeon ID and index keep whatever values were saved before.
        PlayerPrefs.SetString("heroDataState" + l_ID, "dilaoMaoxian");
        PlayerPrefs.SetString("heroDataDilaoTime" + l_ID, GameSetting.GetSystemTime().ToString());
        MineBotAI l_Bot = GameSetting.gameManager.GetBotByHeroPorille(p_Hero);
        if (l_Bot == null || l_Bot.targetDilao == null)
        {
            return;
        }
        PlayerPrefs.SetInt("heroDataDilaoID" + l_ID, l_Bot.targetDilao.id);
        DilaoMaoxianInfo l_Info = l_Bot.m_SingleMaoxianInfo;
        if (l_Info == null)
        {
            // A bot without its own single-adventure info falls back to the team info stored in
            // maoxianDict under the dungeon name.
            GameSetting.gameManager.maoxianDict.TryGetValue(l_Bot.targetDilao.name, out l_Info);
        }
        // The index is the hero's position in the info's heroList when the hero is there,
        // otherwise the bot's maoxianIndex; for example, the third hero in heroList saves 2.
        PlayerPrefs.SetInt("heroDataDilaoIndex" + l_ID, l_Info != null && l_Info.heroList.Contains(p_Hero) ? l_Info.heroList.IndexOf(p_Hero) : l_Bot.maoxianIndex);
        PlayerPrefs.SetInt("heroDataDilaoAnimState" + l_ID, l_Bot.m_RandomAnimIndex);
    }

    //回村在站位等待领取战利品
    public static void HeroWaitBounsSaveData(HeroProfile p_Hero, Vector3 p_Pos, int p_AnimState)
    {
        string l_ID = p_Hero.heroID;
        PlayerPrefs.SetString("heroDataState" + l_ID, "waitBouns");
        // The position is saved as three float strings, one key per axis.
        PlayerPrefs.SetString("heroDataTargetPosX" + l_ID, p_Pos.x.ToString());
        PlayerPrefs.SetString("heroDataTargetPosY" + l_ID, p_Pos.y.ToString());
        PlayerPrefs.SetString("heroDataTargetPosZ" + l_ID, p_Pos.z.ToString());
        PlayerPrefs.SetInt("heroDataDilaoAnimState" + l_ID, p_AnimState);
        // Without a bot, only the state, position and anim state are written; the index, dungeon
        // ID and stand point keep their older values.
        MineBotAI l_Bot = GameSetting.gameManager.GetBotByHeroPorille(p_Hero);
        if (l_Bot == null)
        {
            return;
        }
        PlayerPrefs.SetInt("heroDataDilaoIndex" + l_ID, l_Bot.maoxianIndex);
        if (l_Bot.targetDilao != null)
        {
            PlayerPrefs.SetInt("heroDataDilaoID" + l_ID, l_Bot.targetDilao.id);
        }
        // Keyed by hero ID, the same key that SaveStandPointData rewrites for every bot. A missing
        // wait point stores an empty name, which FindStandPoint reads back as null.
        PlayerPrefs.SetString("dilaoMaoxianInfoStandPointName" + l_ID, l_Bot.m_WaitBounsPoint != null ? l_Bot.m_WaitBounsPoint.pointTran.name : string.Empty);
    }
    #endregion

    #region 冒险信息
    //队伍地牢用地牢名 单人野外冒险另加英雄ID（同一野外可有多人）
    static string GetMaoxianInfoKey(DilaoMaoxianInfo p_Info)
    {
        // For example, a YeWai info for dungeon name N whose first hero has ID H gives the key N
        // followed by H. A non-YeWai dungeon, or an empty hero list, gives N alone.
        if (p_Info.targetDilaoDef.dilaoType == EnumType.DilaoType.YeWai && p_Info.heroList.Count > 0)
        {
            return p_Info.targetDilaoDef.name + p_Info.heroList[0].heroID;
        }
        return p_Info.targetDilaoDef.name;
    }

    /// <summary>
    /// Saves an adventure's state texts, FSM state name, battle step, monster seed, dropped items
    /// and stand point, all under GetMaoxianInfoKey.
    /// </summary>
    public static void DilaoMaoxianInfoSaveData(DilaoMaoxianInfo p_Info)
    {
        if (p_Info == null || p_Info.targetDilaoDef == null)
        {
            return;
        }
        string l_Key = GetMaoxianInfoKey(p_Info);
        PlayerPrefs.SetString("dilaoMaoxianInfoState" + l_Key, p_Info.maoxianState);
        // The FSM state is stored by enum name and parsed back with Enum.Parse, so renaming an
        // enum member breaks old saves.
        PlayerPrefs.SetString("dilaoMaoxianInfoEnum" + l_Key, p_Info.fsm.currentStateID.ToString());
        PlayerPrefs.SetString("dilaoMaoxianInfoBounsState" + l_Key, p_Info.bounsState);
        PlayerPrefs.SetInt("dilaoMaoxianInfoBattleStepIndex" + l_Key, p_Info.battleStepIndex);
        PlayerPrefs.SetInt("dilaoMaoxianInfoRandomSeed" + l_Key, p_Info.monsterListRandomSeed);
        // Items are written as ID and num pairs indexed from 0, then the count. For example, two
        // entries give ItemID and ItemNum at 0 and 1, and ItemCount 2; any older, higher indices
        // are left in place but ignored.
        int l_Count = 0;
        if (p_Info.maoxianGetItemInfoList != null)
        {
            foreach (ItemInfo info in p_Info.maoxianGetItemInfoList)
            {
                PlayerPrefs.SetInt("dilaoMaoxianInfoItemID" + l_Key + l_Count, info.objectID);
                PlayerPrefs.SetInt("dilaoMaoxianInfoItemNum" + l_Key + l_Count, info.num);
                l_Count++;
            }
        }
        PlayerPrefs.SetInt("dilaoMaoxianInfoItemCount" + l_Key, l_Count);
        // No occupancy check is made here, unlike SaveStandPointData. In SaveAllData this call
        // runs later, so for a non-YeWai dungeon it overwrites the value SaveStandPointData wrote
        // under the dungeon name.
        PlayerPrefs.SetString("dilaoMaoxianInfoStandPointName" + l_Key, p_Info.m_StandPoint != null ? p_Info.m_StandPoint.pointTran.name : string.Empty);
    }

    /// <summary>
    /// 读回单人野外冒险（GameManager.InitHeroBot 对队伍地牢做同样的事）
    /// </summary>
    public static void DilaoMaoxianInfoLoadData(MineBotAI p_Bot)
    {
        // The dungeon ID comes from the hero keys written by DilaoMaoxianSaveData or
        // HeroWaitBounsSaveData; an unknown ID leaves the bot untouched.
        string l_ID = p_Bot.heroProfile.heroID;
        DilaoDef l_Def = DilaoConfig.GetDefinition(PlayerPrefs.GetInt("heroDataDilaoID" + l_ID));
        if (l_Def == null)
        {
            return;
        }
        DilaoMaoxianInfo l_Info = new DilaoMaoxianInfo(l_Def);
        p_Bot.SetTargetDilao(l_Def);
        p_Bot.SetMaoxianInfo(l_Info);
        // The key is derived from the new info, so for a YeWai dungeon it depends on what heroList
        // holds after SetMaoxianInfo.
        string l_Key = GetMaoxianInfoKey(l_Info);
        long l_Time = 0;
        long.TryParse(PlayerPrefs.GetString("heroDataDilaoTime" + l_ID), out l_Time);
        // Time elapsed since the save, in GetSystemTime units; a missing or unparsable time gives
        // 0. For example, saved at 1000 and loaded at 1060 gives 60.
        long l_ThroughTime = l_Time > 0 ? GameSetting.GetSystemTime() - l_Time : 0;

        l_Info.SaveLoadInitData();
        l_Info.maoxianState = PlayerPrefs.GetString("dilaoMaoxianInfoState" + l_Key);
        l_Info.bounsState = PlayerPrefs.GetString("dilaoMaoxianInfoBounsState" + l_Key);
        EnumType.DilaoMaoxianState l_State = EnumType.DilaoMaoxianState.Dilao;
        // An empty saved state means no info was stored under this key. The adventure then
        // restores as Dilao with the state text "dilao", and the saved enum name is not parsed.
        if (string.IsNullOrEmpty(l_Info.maoxianState))
        {
            l_Info.maoxianState = "dilao";
        }
        else
        {
            // Enum.Parse throws on an empty or unknown name, so a non-empty state text must have
            // been saved together with a valid enum name.
            l_State = (EnumType.DilaoMaoxianState)Enum.Parse(typeof(EnumType.DilaoMaoxianState), PlayerPrefs.GetString("dilaoMaoxianInfoEnum" + l_Key));
        }
        if (l_State == EnumType.DilaoMaoxianState.Dilao)
        {
            // Only the Dilao state restores the saved monster seed.
            l_Info.monsterListRandomSeed = PlayerPrefs.GetInt("dilaoMaoxianInfoRandomSeed" + l_Key);
        }
        l_Info.fsm.Jump(l_State);
        // Guarded so that repeated loads do not add the same info twice to the update list that
        // SaveAllData walks.
        if (!GameSetting.gameManager.dilaoMaoxianUpdateList.Contains(l_Info))
        {
            GameSetting.gameManager.dilaoMaoxianUpdateList.Add(l_Info);
        }
        // Each saved stack is replayed as single AddDropItem calls; for example, ID 7 with num 3
        // calls AddDropItem(7) three times.
        for (int i = 0; i < PlayerPrefs.GetInt("dilaoMaoxianInfoItemCount" + l_Key); i++)
        {
            for (int j = 0; j < PlayerPrefs.GetInt("dilaoMaoxianInfoItemNum" + l_Key + i); j++)
            {
                l_Info.AddDropItem(PlayerPrefs.GetInt("dilaoMaoxianInfoItemID" + l_Key + i));
            }
        }
        l_Info.m_StandPoint = FindStandPoint(PlayerPrefs.GetString("dilaoMaoxianInfoStandPointName" + l_Key));
        // Start rebuilds every battle step from scratch and then advances by the elapsed time,
        // while Dilao jumps to the saved step first. Any other state skips the replay.
        if (l_State == EnumType.DilaoMaoxianState.Start)
        {
            l_Info.ResetBattleInfo();
            l_Info.BuildAllBattleStep();
            l_Info.ThroughBattleStep(l_ThroughTime);
        }
        else if (l_State == EnumType.DilaoMaoxianState.Dilao)
        {
            l_Info.JumpBattleStep(PlayerPrefs.GetInt("dilaoMaoxianInfoBattleStepIndex" + l_Key));
            l_Info.ThroughBattleStep(l_ThroughTime);
        }
    }

    /// <summary>
    /// 普通探险：读回掉落物品与结果
    /// </summary>
    public static void NormalMaoxianInfoLoadData(MineBotAI p_Bot)
    {
        string l_ID = p_Bot.heroProfile.heroID;
        DilaoDef l_Def = DilaoConfig.GetDefinition(PlayerPrefs.GetInt("heroDataDilaoID" + l_ID));
        if (l_Def == null)
        {
            return;
        }
        string l_Key = l_Def.name + l_ID;
        p_Bot.SetTargetDilao(l_Def);
        p_Bot.m_SingleMaoxianInfo = null;
        p_Bot.m_BounsState = PlayerPrefs.GetString("dilaoMaoxianInfoBounsState" + l_Key);
        p_Bot.dropItemList = new List<ItemInfo>();
        for (int i = 0; i < PlayerPrefs.GetInt("dilaoMaoxianInfoItemCount" + l_Key); i++)
        {
            // Here each saved pair becomes one ItemInfo with its full count, unlike the per-unit
            // replay in DilaoMaoxianInfoLoadData.
            p_Bot.dropItemList.Add(new ItemInfo(PlayerPrefs.GetInt("dilaoMaoxianInfoItemID" + l_Key + i), PlayerPrefs.GetInt("dilaoMaoxianInfoItemNum" + l_Key + i)));
        }
    }
    #endregion

    #region 站位
    static StandPointInfo FindStandPoint(string p_Name)
    {
        // An empty name returns null without searching.
        if (string.IsNullOrEmpty(p_Name) || GameSetting.gameManager.senceManager.m_StandPointInfoList == null)
        {
            return null;
        }
        // Matches by transform name and the first match wins, so duplicate names resolve to the
        // earliest point in the list.
        return GameSetting.gameManager.senceManager.m_StandPointInfoList.Find(x => x.pointTran.name == p_Name);
    }

    /// <summary>
    /// 站位：椅子上是谁 + 每个英雄/每个地牢等待的站位名
    /// </summary>
    public static void SaveStandPointData()
    {
        // Writes three key groups: the occupant per stand point name, the wait point per hero ID,
        // and the stand point per dungeon name.
        GameManager l_Manager = GameSetting.gameManager;
        if (l_Manager == null || l_Manager.senceManager == null || l_Manager.senceManager.m_StandPointInfoList == null)
        {
            return;
        }
        foreach (StandPointInfo point in l_Manager.senceManager.m_StandPointInfoList)
        {
            // An empty point stores an empty hero ID.
            PlayerPrefs.SetString("StandPointHero" + point.pointTran.name, point.standHeroProfile != null ? point.standHeroProfile.heroID : string.Empty);
        }
        foreach (MineBotAI bot in l_Manager.m_HeroBotList)
        {
            // A wait point is kept only while someone stands on it; otherwise an empty name is
            // stored.
            bool l_Hold = bot.m_WaitBounsPoint != null && bot.m_WaitBounsPoint.standHeroProfile != null;
            PlayerPrefs.SetString("dilaoMaoxianInfoStandPointName" + bot.heroProfile.heroID, l_Hold ? bot.m_WaitBounsPoint.pointTran.name : string.Empty);
        }
        // Keyed by dungeon name only, which matches GetMaoxianInfoKey for non-YeWai dungeons.
        foreach (DilaoMaoxianInfo info in l_Manager.maoxianDict.Values)
        {
            bool l_Hold = info.m_StandPoint != null && info.m_StandPoint.standHeroProfile != null;
            PlayerPrefs.SetString("dilaoMaoxianInfoStandPointName" + info.targetDilaoDef.name, l_Hold ? info.m_StandPoint.pointTran.name : string.Empty);
        }
    }
    #endregion

    #region 制造 炼金 摇奖
    /// <summary>
    /// 铁匠(true)/炼金(false)的制造队列 界面持有数据时才写入
    /// </summary>
    public static void SaveZhizaoData(bool p_IsTieJiang)
    {
        // Writes only when the panel exists, its lock is set and State is already "create". While
        // State is "init", the save that has not yet been read is left as it is.
        ZhizaoUI l_UI = p_IsTieJiang ? GameSetting.uiManager.zhizaoUI : GameSetting.uiManager.lianjinZhizaoUI;
        string l_Key = p_IsTieJiang ? ZHIZAO : LIANJINZHIZAO;
        bool l_Lock = p_IsTieJiang ? zhizaoSaveLock : lianjinzhizaoSaveLock;
        if (l_UI == null || l_UI.jishiList == null || !l_Lock || PlayerPrefs.GetString(l_Key + "State") != "create")
        {
            return;
        }
        int l_Count = 0;
        foreach (JishiPrefabLogic logic in l_UI.jishiList)
        {
            // Entries in the "plus" state are skipped and use no index, so the saved indices stay
            // contiguous; for example, item, plus, item saves id0 and id1 with a count of 2.
            if (logic == null || logic.m_JishiState == "plus")
            {
                continue;
            }
            PlayerPrefs.SetInt(l_Key + "id" + l_Count, logic.itemProfile != null ? logic.itemProfile.def.id : 0);
            // A finish time of zero or below is stored as 0.
            PlayerPrefs.SetInt(l_Key + "time" + l_Count, logic.m_FinishTime > 0 ? logic.m_FinishTime : 0);
            l_Count++;
        }
        PlayerPrefs.SetInt(l_Key + "count", l_Count);
        PlayerPrefs.SetString(l_Key + "SystemTime", GameSetting.GetSystemTime().ToString());
    }

    //摇奖锻造（正在制作或已完成未领取）
    static void SaveYaojiangData(bool p_IsTieJiang)
    {
        // Unlike SaveZhizaoData, this writes whenever State is anything but "init", and it sets
        // State to "create" itself.
        YaojiangLogic l_Logic = GameSetting.uiManager != null ? (p_IsTieJiang ? GameSetting.uiManager.yaojiangLogic : GameSetting.uiManager.lianJinYaojiangLogic) : null;
        string l_Key = p_IsTieJiang ? YAOJIANGTIEJIANG : YAOJIANGLIANJIN;
        bool l_Lock = p_IsTieJiang ? yaojiangSaveLock : lianjinyaojiangSaveLock;
        //摇奖开始的制作配方槽是空的: 存摇奖选的配方的材料
        ItemFormulaDef l_Formula = l_Logic == null || string.IsNullOrEmpty(l_Logic.m_CurrentScrollKey) ? null : ItemFormulaConfig.GetDefinition(l_Logic.m_CurrentScrollKey);
        // The slot defs are used only when all three are set; otherwise the first three createList
        // entries of the scroll's formula are saved.
        bool l_Slots = l_Logic != null && l_Logic.m_PeifangItem1.m_YaojiangItemDef != null && l_Logic.m_PeifangItem2.m_YaojiangItemDef != null && l_Logic.m_PeifangItem3.m_YaojiangItemDef != null;
        // Only the "start" and "finish" states are saved. Any other state leaves the previous
        // keys, including Peifang and FinishTime, unchanged.
        if (l_Logic == null || !l_Lock || PlayerPrefs.GetString(l_Key + "State") == "init"
            || (l_Logic.m_YaojiangState != "start" && l_Logic.m_YaojiangState != "finish")
            || (!l_Slots && l_Formula == null))
        {
            return;
        }
        PlayerPrefs.SetString(l_Key + "State", "create");
        // The formula path needs createList to hold at least three entries.
        PlayerPrefs.SetInt(l_Key + "Peifang1", l_Slots ? l_Logic.m_PeifangItem1.m_YaojiangItemDef.id : l_Formula.createList[0].objectID);
        PlayerPrefs.SetInt(l_Key + "Peifang2", l_Slots ? l_Logic.m_PeifangItem2.m_YaojiangItemDef.id : l_Formula.createList[1].objectID);
        PlayerPrefs.SetInt(l_Key + "Peifang3", l_Slots ? l_Logic.m_PeifangItem3.m_YaojiangItemDef.id : l_Formula.createList[2].objectID);
        PlayerPrefs.SetInt(l_Key + "FinishTime", l_Logic.m_FinishTime);
        PlayerPrefs.SetString(l_Key + "SystemTime", GameSetting.GetSystemTime().ToString());
    }
    #endregion

    #region 打工
    static ZhizaoUI GetWorkUI(string p_WorkType)
    {
        if (GameSetting.uiManager == null)
        {
            return null;
        }
        // Only "tiejiang" and "lianjin" map to a panel; any other type gives null.
        return p_WorkType == "tiejiang" ? GameSetting.uiManager.zhizaoUI : p_WorkType == "lianjin" ? GameSetting.uiManager.lianjinZhizaoUI : null;
    }

    /// <summary>
    /// 英雄去打工 p_WorkType: tiejiang/lianjin
    /// </summary>
    public static void SaveHeroWorkData(HeroProfile p_Hero, int p_WorkID, string p_WorkType, string p_WorkState)
    {
        string l_ID = p_Hero.heroID;
        // The work type doubles as the hero state, so heroDataState holds "tiejiang" or "lianjin"
        // for a working hero.
        PlayerPrefs.SetString("heroDataState" + l_ID, p_WorkType);
        PlayerPrefs.SetInt("heroDataWorkID" + l_ID, p_WorkID);
        PlayerPrefs.SetString("heroDataWorkState" + l_ID, p_WorkState);
        ZhizaoUI l_UI = GetWorkUI(p_WorkType);
        WorkHeroInfo l_Info = l_UI != null ? l_UI.GetWorkHeroInfo(p_Hero) : null;
        // Without a WorkHeroInfo, the position and finish time keys keep their older values.
        if (l_Info != null)
        {
            PlayerPrefs.SetString("heroDataWorkPos" + l_ID, l_Info.workHeroPosName);
            // Stored as text and read back with long.TryParse in LoadHeroWorkData.
            PlayerPrefs.SetString("heroDataWorkFinishTime" + l_ID, l_Info.workFinishTime.ToString());
        }
        HeroBaseDataSave(p_Hero);
    }

    /// <summary>
    /// 读档时把打工中的英雄放回工作位 无法恢复的回商店
    /// </summary>
    public static void LoadHeroWorkData(HeroProfile p_Hero, string p_WorkType, bool p_CreateWorkHero)
    {
        string l_ID = p_Hero.heroID;
        ZhizaoUI l_UI = GetWorkUI(p_WorkType);
        // An ID missing from WorkInfoConfig.defs gives null without calling GetDefinition.
        WorkInfoDef l_Def = WorkInfoConfig.defs != null && WorkInfoConfig.defs.ContainsKey(PlayerPrefs.GetInt("heroDataWorkID" + l_ID)) ? WorkInfoConfig.GetDefinition(PlayerPrefs.GetInt("heroDataWorkID" + l_ID)) : null;
        string l_Pos = PlayerPrefs.GetString("heroDataWorkPos" + l_ID);
        // A missing panel, an unknown work ID, or a position other than pos1 or pos2 sends the
        // hero back: its state becomes "shop", and it is added to the village list only if it is
        // not already there.
        if (l_UI == null || l_Def == null || (l_Pos != "pos1" && l_Pos != "pos2"))
        {
            HeroBackShopSaveData(p_Hero);
            if (!GameSetting.gameManager.FindHeroInVillageList(l_ID))
            {
                GameSetting.gameManager.m_InVillageHeroProfileList.Add(p_Hero);
            }
            return;
        }
        // When p_CreateWorkHero is false, a hero with restorable work data is left unchanged.
        if (!p_CreateWorkHero)
        {
            return;
        }
        // The slot def is set before ClickStandPointLogic places the hero.
        if (l_Pos == "pos1")
        {
            l_UI.m_Work1 = l_Def;
        }
        else
        {
            l_UI.m_Work2 = l_Def;
        }
        l_UI.ClickStandPointLogic(l_Def, l_Pos, false, false, p_Hero);
        long l_FinishTime = 0;
        // A missing or unparsable finish time skips setting the hero's finish time.
        if (long.TryParse(PlayerPrefs.GetString("heroDataWorkFinishTime" + l_ID), out l_FinishTime))
        {
            l_UI.SetWorkHeroFinishWorkTime(p_Hero, l_FinishTime);
        }
    }

    /// <summary>
    /// 打工完成未领取的金币（tiejiang/lianjin WorkStatePos1/2 = gold）
    /// </summary>
    public static void LoadWorkBounsData()
    {
        // Restores uncollected work gold per panel and slot. Keys join the type with
        // "WorkStatePos" or "WorkdefIDPos" and the slot number 1 or 2.
        foreach (string l_Type in new string[] { "tiejiang", "lianjin" })
        {
            ZhizaoUI l_UI = GetWorkUI(l_Type);
            if (l_UI == null)
            {
                continue;
            }
            for (int i = 1; i <= 2; i++)
            {
                int l_WorkID = PlayerPrefs.GetInt(l_Type + "WorkdefIDPos" + i);
                // A slot is restored only when its state is "gold" and the work ID exists; for
                // example, lianjinWorkStatePos2 set to gold with a known lianjinWorkdefIDPos2 sets
                // m_Work2 on lianjinZhizaoUI.
                if (PlayerPrefs.GetString(l_Type + "WorkStatePos" + i) != "gold" || WorkInfoConfig.defs == null || !WorkInfoConfig.defs.ContainsKey(l_WorkID))
                {
                    continue;
                }
                if (i == 1)
                {
                    l_UI.m_Work1 = WorkInfoConfig.GetDefinition(l_WorkID);
                }
                else
                {
                    l_UI.m_Work2 = WorkInfoConfig.GetDefinition(l_WorkID);
                }
                // Passes "pos1" or "pos2" to match the slot just set.
                l_UI.ChangePosButtonState("pos" + i, true);
            }
        }
    }
    #endregion
}
