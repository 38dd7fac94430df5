/*
 * Holds the player's persistent state in static fields. Money, gem and per-item counts are read
 * from and written to PlayerPrefs under "Money", "Gem" and "ItemList" plus the item id, while
 * _itemDict keeps ItemInfo records in memory. Init must run before the other members, since it
 * creates the collections they use and builds one ItemCostInfo per item definition. The per-frame
 * update passes the system time to every ItemCostInfo about every three seconds. Each one drifts
 * its price rate on a timer, saves it and raises resetAllCost, so the UI prices are refreshed
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// Upper bound for one item's count. Additem raises it to 99 whenever it is lower, so values
    /// below 99 never take effect there.
    /// </summary>
    public static int MaxItemCount;
    /// <summary>
    /// Cache of the money amount. The money getter and AddMoney reload it from PlayerPrefs before
    /// using it, so the stored value is the one that counts.
    /// </summary>
    public static int _money;
    private static string _cunName = string.Empty;
    private static string _playerName = string.Empty;
    /// <summary>
    /// Cache of the gem amount, reloaded from PlayerPrefs the same way as _money.
    /// </summary>
    public static int _gem;
    public static EnumType.Sex sex;
    /// <summary>
    /// Price drift state keyed by item id, with one entry per ItemConfig definition. It stays null
    /// until Init runs, and update returns early while it is null.
    /// </summary>
    public static Dictionary<int, ItemCostInfo> itemCostDict;
    /// <summary>
    /// Raised by ItemCostInfo.ChangeItemCost and cleared by update, which then refreshes all UI
    /// prices once, however many items changed in that pass.
    /// </summary>
    public static bool resetAllCost = false;
    /// <summary>
    /// Per-type views rebuilt from _itemDict by SortItemDictByType. Their entries are fresh
    /// ItemInfo copies, so changing their num leaves _itemDict untouched.
    /// </summary>
    public static Dictionary<int, ItemInfo> wuqiDict;
    public static Dictionary<int, ItemInfo> fangjuDict;
    public static Dictionary<int, ItemInfo> fuzhuDict;
    public static Dictionary<int, ItemInfo> cailiaoDict;
    public static Dictionary<int, ItemInfo> juqingDict;
    public static List<string> unlockItemFormulaList;
    public static List<string> unlockHeroIDList;
    /// <summary>
    /// Item id to ItemInfo for everything held. Additem keeps each entry's num equal to its
    /// PlayerPrefs count.
    /// </summary>
    private static Dictionary<int, ItemInfo> _itemDict;
    /// <summary>
    /// Scratch definition reused by the boolean overload of GetRandomItemFormula.
    /// </summary>
    private static ItemDef tempItemDef;
    public static string cunName
    {
        get
        {
            // 只在尚未赋值的情况下允许修改
            return _cunName;
        }
        set
        {
            // The setter only writes while no name is stored. Assigning an empty string keeps it
            // empty, so a later set still works, and ChangeCunName skips this guard.
            if (_cunName.Length > 0) { return; }
            _cunName = value;
            // The village label refresh is skipped when no UI manager is set.
            if (GameSetting.uiManager != null)
            {
                GameSetting.uiManager.UpdateVillageName();
            }
        }
    }
    public static string playerName
    {
        get
        {
            return _playerName;
        }
        set
        {
            // Same write-once rule as cunName. ChangePlayerName overwrites instead.
            if (_playerName.Length > 0) { return; }
            _playerName = value;
            if (GameSetting.uiManager != null)
            {
                GameSetting.uiManager.UpdatePlayerName();
            }
        }
    }
    /// <summary>
    /// Each read goes back to PlayerPrefs, giving 0 when the key is absent, and overwrites the
    /// _money cache as a side effect.
    /// </summary>
    public static int money { get { _money = PlayerPrefs.GetInt("Money"); return _money; } }
    public static int gem { get { _gem = PlayerPrefs.GetInt("Gem"); return _gem; } }
    public static Dictionary<int, ItemInfo> itemDict { get { return _itemDict; } }

    /// <summary>
    /// Allocates every collection and resets the caches. Calling it again discards in-memory items,
    /// formulas and heroes and rebuilds the price table from PlayerPrefs, but stored item counts
    /// remain.
    /// </summary>
    public static void Init()
    {
        _money = 0;
        _gem = 0;
        sex = EnumType.Sex.None;
        wuqiDict = new Dictionary<int, ItemInfo>();
        fangjuDict = new Dictionary<int, ItemInfo>();
        fuzhuDict = new Dictionary<int, ItemInfo>();
        cailiaoDict = new Dictionary<int, ItemInfo>();
        juqingDict = new Dictionary<int, ItemInfo>();
        _itemDict = new Dictionary<int, ItemInfo>();
        unlockItemFormulaList = new List<string>();
        unlockHeroIDList = new List<string>();
        InitItemCostDict();
    }

    /// <summary>
    /// Seconds accumulated from Time.deltaTime since the last price check.
    /// </summary>
    private static float checkCostInfoTime = 0;
    public static void update()
    {
        if (itemCostDict == null) { return; }
        // Once the timer exceeds 3, one frame runs the check and resets the timer without adding
        // that frame's deltaTime. Other frames only add to the timer.
        if (checkCostInfoTime > 3f)
        {
            checkCostInfoTime = 0;
            long sysTime = GameSetting.GetSystemTime();
            // Each entry decides on its own whether its due time has passed.
            foreach (ItemCostInfo x in itemCostDict.Values)
            {
                x.update(sysTime);
            }
        }
        else
        {
            checkCostInfoTime += Time.deltaTime;
        }

        // Checked on every call, so a flag raised inside x.update above is handled in the same
        // call.
        if (resetAllCost)
        {
            resetAllCost = false;
            GameSetting.uiManager.ResetAllUICost();
        }
    }
    /// <summary>
    /// 设置玩家名（该方法会覆盖原名字）
    /// </summary>
    /// <param name="p_NewName"></param>
    public static void ChangePlayerName(string p_NewName)
    {
        // Null or empty names leave the current name as it is. Any other value overwrites it, and
        // no UI refresh follows.
        if (string.IsNullOrEmpty(p_NewName) || p_NewName.Length == 0) { return; }
        _playerName = p_NewName;
    }

    /// <summary>
    /// 设置小村名字（该方法会覆盖原名字）
    /// </summary>
    /// <param name="p_NewName"></param>
    public static void ChangeCunName(string p_NewName)
    {
        // Overwrites even a name that is already set, then refreshes the village label if a UI
        // manager exists.
        if (string.IsNullOrEmpty(p_NewName) || p_NewName.Length == 0) { return; }
        _cunName = p_NewName;
        if (GameSetting.uiManager != null)
        {
            GameSetting.uiManager.UpdateVillageName();
        }
    }

    /// <summary>
    /// 添加道具配方
    /// </summary>
    /// <param name="p_FormulaKey"></param>
    public static void AddItemFormulaKey(string p_FormulaKey)
    {
        // The linear Contains scan keeps the list free of duplicates.
        if (!unlockItemFormulaList.Contains(p_FormulaKey))
        {
            unlockItemFormulaList.Add(p_FormulaKey);
        }
    }

    /// <summary>
    /// 添加已解锁的伙伴ID
    /// </summary>
    /// <param name="p_HeroID"></param>
    public static void AddUnlockHeroID(string p_HeroID)
    {
        if (!unlockHeroIDList.Contains(p_HeroID))
        {
            unlockHeroIDList.Add(p_HeroID);
        }
    }

    /// <summary>
    /// Removes one occurrence. An id that is absent leaves the list unchanged.
    /// </summary>
    public static void RemoveUnlockHeroID(string p_HeroID)
    {
        if (unlockHeroIDList.Contains(p_HeroID))
        {
            unlockHeroIDList.Remove(p_HeroID);
        }
    }

    /// <summary>
    /// 增加金钱
    /// </summary>
    /// <param name="moneyValue"></param>
    public static void AddMoney(int moneyValue)
    {
        // Works from the stored value, so a negative moneyValue deducts. A result below zero is
        // saved as 0 and logged, e.g. 50 stored plus -80 saves 0.
        _money = PlayerPrefs.GetInt("Money");
        _money = _money + moneyValue;
        if (_money < 0)
        {
            _money = 0;
            Debug.LogError("扣钱出现负数: " + moneyValue);
        }
        // Saved before the title's money label is refreshed. Both UI objects are null-checked.
        PlayerPrefs.SetInt("Money", _money);
        if (GameSetting.uiManager != null)
        {
            if (GameSetting.uiManager.gameTitle != null)
            {
                GameSetting.uiManager.gameTitle.ResetMoneyLabel();
            }
        }

        _money = _money + GameManager.GetRandomSeed();
    }

    /// <summary>
    /// 增加钻石
    /// </summary>
    /// <param name="gemValue"></param>
    public static void AddGem(int gemValue)
    {
        // Same flow as AddMoney: 10 stored plus -15 saves 0 and logs.
        _gem = PlayerPrefs.GetInt("Gem");
        _gem = _gem + gemValue;
        if (_gem < 0)
        {
            _gem = 0;
            Debug.LogError("扣钻出现负数: " + gemValue);
        }
        PlayerPrefs.SetInt("Gem", _gem);
        if (GameSetting.uiManager != null)
        {
            if (GameSetting.uiManager.gameTitle != null)
            {
                GameSetting.uiManager.gameTitle.ResetGemLabel();
            }
        }

        _gem = _gem + GameManager.GetRandomSeed();
    }

    /// <summary>
    /// 对道具进行重新分类整理
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, ItemInfo> SortItemDict(EnumType.ItemType type)
    {
        // Rebuilds and returns the dictionary for the requested type. Any other ItemType, such as
        // Accessory, returns null, so callers must handle null.
        switch (type)
        {
            case EnumType.ItemType.WuQi:
                SortItemDictByType(ref wuqiDict, EnumType.ItemType.WuQi);
                return wuqiDict;
            case EnumType.ItemType.FangJu:
                SortItemDictByType(ref fangjuDict, EnumType.ItemType.FangJu);
                return fangjuDict;
            case EnumType.ItemType.FuZhu:
                SortItemDictByType(ref fuzhuDict, EnumType.ItemType.FuZhu);
                return fuzhuDict;
            case EnumType.ItemType.CaiLiao:
                SortItemDictByType(ref cailiaoDict, EnumType.ItemType.CaiLiao);
                return cailiaoDict;
            case EnumType.ItemType.Juqing:
                SortItemDictByType(ref juqingDict, EnumType.ItemType.Juqing);
                return juqingDict;
        }
        return null;
    }

    /// <summary>
    /// 按指定类型重新分类
    /// </summary>
    /// <param name="targetDict"></param>
    /// <param name="type"></param>
    public static void SortItemDictByType(ref Dictionary<int, ItemInfo> targetDict, EnumType.ItemType type)
    {
        // Cleared first, so the result matches _itemDict at this moment.
        targetDict.Clear();
        ItemDef def = null;
        foreach (ItemInfo x in _itemDict.Values)
        {
            // The definition is dereferenced without a null check, so every id in _itemDict needs
            // an ItemConfig entry.
            def = ItemConfig.GetDefinition(x.objectID);
            if (def.itemType == type)
            {
                targetDict.Add(x.objectID, new ItemInfo(x.objectID, x.num));
            }
        }
    }

    /// <summary>
    /// 添加道具 【keyID为111时加钱，keyID为222时增加钻石】
    /// </summary>
    /// <param name="keyID"></param>
    /// <param name="p_Num"></param>
    /// <param name="p_CheckNegative"></param>
    public static void Additem(int keyID, int p_Num = 1, bool p_CheckNegative = false, string p_SpecialState = "")
    {
        // Zero changes nothing. Ids 111 and 222 go to the money and gem totals and never enter
        // _itemDict.
        if (p_Num == 0)
        {
            return;
        }
        if (keyID == 111)
        {
            AddMoney(p_Num);
            return;
        }
        if (keyID == 222)
        {
            AddGem(p_Num);
            return;
        }

        if (MaxItemCount < 99) { MaxItemCount = 99; }
        // Accessory items are refused here, whatever p_Num is.
        ItemDef def = ItemConfig.GetDefinition(keyID);
        //配饰必须从接口添加
        if (def.itemType == EnumType.ItemType.Accessory) { return; }

        int tempNum = 0;
        if (_itemDict.ContainsKey(keyID))
        {
            // 图鉴道具不会重复获得（只有第一次添加能成功）
            if (def.itemType == EnumType.ItemType.Moju
                || (def.itemType == EnumType.ItemType.Juqing && p_SpecialState != "event")
                || (def.itemType == EnumType.ItemType.Letter && p_SpecialState != "event"))
            {
                // Moju items, and Juqing or Letter items unless p_SpecialState is "event", keep
                // their first count. Any further add or remove returns unchanged and is logged
                // only when positive.
                if (p_Num > 0)
                {
                    Debug.LogError("获得了不该获得多个物品:" + def.itemName);
                }
                return;
            }
            // The stored PlayerPrefs count, not _itemDict, is the base for the arithmetic.
            tempNum = PlayerPrefs.GetInt("ItemList" + keyID.ToString());
            if (p_CheckNegative && p_Num < 0 && tempNum < p_Num)
            {
                // 负数检查，当数量不够减不成功时直接赋值为0
                tempNum = 0;
            }
            else
            {
                // Adding to a stack already at or above the cap pins it to MaxItemCount and shows
                // the full tip unless SkipEvent is set. Otherwise the sum is capped: with cap 99,
                // 95 + 10 gives 99 and 95 - 10 gives 85.
                if (tempNum >= MaxItemCount && p_Num > 0)
                {
                    tempNum = MaxItemCount;
                    string str = LanguageConfig.GetLanguageDefText("itemIsFull");
                    if (!GameSetting.uiManager.SkipEvent)
                    {
                        GameSetting.uiManager.TanChuTip(def.itemName + str, "normal", false);
                    }
                }
                else
                {
                    tempNum += p_Num;
                    if (tempNum > MaxItemCount)
                    {
                        tempNum = MaxItemCount;
                    }
                }
            }
            // Final clamp to 0..MaxItemCount. A removal larger than the stack, such as 5 - 8, ends
            // at 0 instead of -3.
            if (tempNum > MaxItemCount)
            {
                tempNum = MaxItemCount;
            }
            else if (tempNum < 0)
            {
                tempNum = 0;
            }
            // The entry stays in _itemDict even at count 0. Memory and PlayerPrefs are written
            // together.
            _itemDict[keyID].num = tempNum;
            PlayerPrefs.SetInt("ItemList" + keyID.ToString(), tempNum);
        }
        else
        {
            // A new item needs a positive amount, so removing an item not held does nothing. The
            // first amount is stored as given, without the MaxItemCount clamp.
            if (p_Num <= 0) { return; }
            _itemDict.Add(keyID, new ItemInfo(keyID, p_Num));
            PlayerPrefs.SetInt("ItemList" + keyID.ToString(), p_Num);
        }
    }

    /// <summary>
    /// 根据id获取道具数量
    /// </summary>
    /// <param name="keyID"></param>
    /// <returns></returns>
    public static int GetItemNumByID(int keyID)
    {
        // Reads PlayerPrefs directly, so ids never stored return 0 and _itemDict is not consulted.
        return PlayerPrefs.GetInt("ItemList" + keyID.ToString());
    }

    /// <summary>
    /// 获取一个随机的道具配方
    /// </summary>
    /// <returns></returns>
    public static string GetRandomItemFormula()
    {
        // Draws a random position in the enumeration order of defs.Values. It returns the formula
        // at that position when CheckItemEnough passes, retrying ten times.
        int curV = 0;
        int checkMaxNum = 10;
        int curCheckNum = 0;
        int rankStatrNum = 0;
        while (true)
        {
            rankStatrNum = UnityEngine.Random.Range(0, ItemFormulaConfig.defs.Count);
            curV = 0;
            // On the eleventh pass one more position is drawn and tried. If that also fails the
            // result is an empty string, which is also what an empty formula table gives.
            if (curCheckNum >= checkMaxNum)
            {
                foreach (ItemFormulaDef x in ItemFormulaConfig.defs.Values)
                {
                    if (curV == rankStatrNum && CheckItemEnough(x.itemKeyID))
                    {
                        return x.itemKeyID;
                    }
                    curV++;
                }
                //找不到随机物品并且材料充足
                return string.Empty;
            }
            foreach (ItemFormulaDef x in ItemFormulaConfig.defs.Values)
            {
                if (curV == rankStatrNum && CheckItemEnough(x.itemKeyID))
                {
                    return x.itemKeyID;
                }
                curV++;
            }
            curCheckNum++;
        }
    }

    /// <summary>
    /// 获取一个随机的道具配方(true:铁匠配方 false:司库配方)
    /// </summary>
    /// <returns></returns>
    public static string GetRandomItemFormula(bool p_isTieJiang)
    {
        // Same random-position search with up to 100 draws. A formula only counts when its target
        // item's itemCreateTypeIsTieJiang equals p_isTieJiang.
        int curV = 0;
        int checkMaxNum = 100;
        int curCheckNum = 0;
        int rankStatrNum = 0;
        while (true)
        {
            rankStatrNum = UnityEngine.Random.Range(0, ItemFormulaConfig.defs.Count);
            curV = 0;
            // After 100 failed draws the table is scanned in order instead. With p_isTieJiang the
            // first affordable formula whose target is a TieJiang WuQi or FangJu wins; otherwise
            // the first affordable non-TieJiang FuZhu wins. A target without a definition ends the
            // scan with an empty string.
            if (curCheckNum >= checkMaxNum)
            {
                ItemDef tempDef = null;
                foreach (ItemFormulaDef x in ItemFormulaConfig.defs.Values)
                {
                    tempDef = ItemConfig.GetDefinition(x.targetItemId);
                    if (tempDef == null)
                    {
                        return string.Empty;
                    }
                    if (p_isTieJiang && tempDef.itemCreateTypeIsTieJiang == true)
                    {
                        if (tempDef.itemType == EnumType.ItemType.WuQi || tempDef.itemType == EnumType.ItemType.FangJu)
                        {
                            if (CheckItemEnough(x.itemKeyID))
                            {
                                return x.itemKeyID;
                            }
                        }
                    }
                    if (!p_isTieJiang && tempDef.itemCreateTypeIsTieJiang == false && tempDef.itemType == EnumType.ItemType.FuZhu)
                    {
                        if (CheckItemEnough(x.itemKeyID))
                        {
                            return x.itemKeyID;
                        }
                    }
                }
                //找不到随机物品并且材料充足
                return string.Empty;
            }
            foreach (ItemFormulaDef x in ItemFormulaConfig.defs.Values)
            {
                tempItemDef = ItemConfig.GetDefinition(x.targetItemId);
                // During random draws only the creation flag is checked, not the target's itemType
                // as in the ordered scan.
                if (curV == rankStatrNum
                    && p_isTieJiang
                    && CheckItemEnough(x.itemKeyID)
                    && tempItemDef.itemCreateTypeIsTieJiang == true)
                {
                    return x.itemKeyID;
                }
                if (!p_isTieJiang
                    && tempItemDef.itemCreateTypeIsTieJiang == false
                    && curV == rankStatrNum
                    && CheckItemEnough(x.itemKeyID))
                {
                    return x.itemKeyID;
                }
                curV++;
            }
            curCheckNum++;
        }
    }

    /// <summary>
    /// 检查道具是否足够
    /// </summary>
    /// <param name="p_FormulaKey"></param>
    /// <returns></returns>
    public static bool CheckItemEnough(string p_FormulaKey)
    {
        // An unknown formula key is never enough.
        ItemFormulaDef formulaDef = ItemFormulaConfig.GetDefinition(p_FormulaKey);

        if (formulaDef == null)
        {
            return false;
        }
        // Merges createList entries by objectID, so each material is checked once against its
        // stored count.
        List<ItemInfo> tempList = new List<ItemInfo>();
        bool isFind = false;
        foreach (ItemInfo x in formulaDef.createList)
        {
            isFind = false;
            foreach (ItemInfo y in tempList)
            {
                if (y.objectID == x.objectID)
                {
                    isFind = true;
                    y.num = y.num + 1;
                    break;
                }
            }
            if (!isFind)
            {
                tempList.Add(new ItemInfo(x.objectID, x.num));
            }
        }

        foreach (ItemInfo x in tempList)
        {
            // Fails on the first material whose PlayerPrefs count is below the need. An empty list
            // yields true.
            if (PlayerData.GetItemNumByID(x.objectID) >= x.num)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 初始化所有的道具的价格信息
    /// </summary>
    private static void InitItemCostDict()
    {
        // Each constructor loads that item's saved price state. Dictionary.Add throws if two
        // definitions share an id.
        ItemCostInfo info = null;
        itemCostDict = new Dictionary<int, ItemCostInfo>();
        foreach (ItemDef x in ItemConfig.defs.Values)
        {
            info = new ItemCostInfo(x.id);
            itemCostDict.Add(x.id, info);
        }
    }

    /// <summary>
    /// 获取商品的对应价格
    /// </summary>
    /// <param name="p_ItemID"></param>
    /// <returns></returns>
    public static float GetItemCostRate(int p_ItemID)
    {
        // Unknown ids log an error and fall back to 1, the rate a fresh item starts with.
        if (itemCostDict.ContainsKey(p_ItemID))
        {
            return itemCostDict[p_ItemID].costChangeRate;
        }
        Debug.LogError("找不到指定KEY:" + p_ItemID);
        return 1f;
    }
}

/// <summary>
/// Per-item price drift. costChangeRate moves by a random step each time the system time passes
/// nextChangeCostRateTime, biased by costRateState, and every ChangeCostRateStateCount steps the
/// state is re-rolled. The four fields round-trip through PlayerPrefs keys suffixed with the item
/// id.
/// </summary>
public class ItemCostInfo
{
    public ItemDef itemDef;
    public float costChangeRate;
    public long nextChangeCostRateTime;
    public int nextChangeStateCount;
    public ItemCostRateState costRateState;

    public ItemCostInfo(int p_ItemID)
    {
        itemDef = ItemConfig.GetDefinition(p_ItemID);
        // No saved state string means a fresh item: Normal state, rate 1, no steps and a due time
        // of now. The first update with a later time then changes the price.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("ItemCostChangeState" + itemDef.id)))
        {
            costRateState = ItemCostRateState.Normal;
            nextChangeCostRateTime = GameSetting.GetSystemTime();
            costChangeRate = 1;
            nextChangeStateCount = 0;
        }
        else if (PlayerPrefs.GetString("ItemCostChangeState" + itemDef.id) == "Up")
        {
            costRateState = ItemCostRateState.Up;
            // A saved state expects the companion keys to be present. long.Parse throws if the
            // stored time string is missing or not numeric.
            nextChangeCostRateTime = long.Parse(PlayerPrefs.GetString("ItemCostNextChangeTime" + itemDef.id));
            costChangeRate = PlayerPrefs.GetFloat("ItemCostChangeRate" + itemDef.id);
            nextChangeStateCount = PlayerPrefs.GetInt("ItemCostChangeStateCount" + itemDef.id);
        }
        else if (PlayerPrefs.GetString("ItemCostChangeState" + itemDef.id) == "Down")
        {
            costRateState = ItemCostRateState.Down;
            nextChangeCostRateTime = long.Parse(PlayerPrefs.GetString("ItemCostNextChangeTime" + itemDef.id));
            costChangeRate = PlayerPrefs.GetFloat("ItemCostChangeRate" + itemDef.id);
            nextChangeStateCount = PlayerPrefs.GetInt("ItemCostChangeStateCount" + itemDef.id);
        }
        else if (PlayerPrefs.GetString("ItemCostChangeState" + itemDef.id) == "Normal")
        {
            costRateState = ItemCostRateState.Normal;
            nextChangeCostRateTime = long.Parse(PlayerPrefs.GetString("ItemCostNextChangeTime" + itemDef.id));
            costChangeRate = PlayerPrefs.GetFloat("ItemCostChangeRate" + itemDef.id);
            nextChangeStateCount = PlayerPrefs.GetInt("ItemCostChangeStateCount" + itemDef.id);
        }
        else
        {
            // An unknown state string is only logged. The numeric fields stay 0, so the next
            // update steps the price at once, and the floor lifts a falling rate to 0.1.
            Debug.LogError("道具涨跌信息出错:" + PlayerPrefs.GetString("ItemCostChangeState" + itemDef.id));
        }
    }

    /// <summary>
    /// After this many price steps, CheckChangeCostState re-rolls the state.
    /// </summary>
    private static int ChangeCostRateStateCount = 10;//价格状态的转换轮数(10轮转换一次状态)
    /// <summary>
    /// Added to the system time to schedule the next step, in whatever unit
    /// GameSetting.GetSystemTime uses.
    /// </summary>
    private static int ChangeCostRateTime = 600;//轮换时间
    private static float BigChangeRate = 0.3f;//大幅度涨跌幅度
    private static float SmallChangeRate = 0.1f;//小幅度涨跌幅度
    private static float ChangeRateFloatRate = 0.3f;//计算小幅浮动价格的浮动范围
    /// <summary>
    /// Chance of a rise per step in Normal state. Up rises 80% and Down 20% of the time.
    /// </summary>
    private static float Normal_Rate = 0.5f;//平稳时涨跌概率50%(概率的简单说明:Random.range(概率浮动范围内的随机数) 0.5f)
    private static float Up_Rate = 0.8f;//涨的时候涨跌概率80%
    private static float Down_Rate = 0.2f;//跌的时候涨跌概率20%
    /// <summary>
    /// At or above this rate, and at or below DownRateLock, CheckChangeCostState uses skewed
    /// thresholds.
    /// </summary>
    private static float UpRateLock = 1.5f;//涨幅在一定范围内时不再转变状态
    private static float DownRateLock = 0.2f;//跌幅在一定范围内时不再转变状态
    private long l_NowTime;
    public void update(long p_SystemTime)
    {
        l_NowTime = p_SystemTime;

        // A due time more than 3000 ahead of now is pulled back to now plus ChangeCostRateTime.
        if (nextChangeCostRateTime - l_NowTime > 3000) nextChangeCostRateTime = l_NowTime + ChangeCostRateTime;

        // At most one step per call, however long the gap. The next due time counts from now, not
        // from the missed time.
        if (l_NowTime > nextChangeCostRateTime)
        {
            nextChangeCostRateTime = p_SystemTime + ChangeCostRateTime;
            ChangeItemCost();
            CheckChangeCostState();

            // Saved only when a step happened.
            SaveItemCostInfoData();
        }
    }

    /// <summary>
    /// 本地缓存价格数据
    /// </summary>
    public void SaveItemCostInfoData()
    {
        PlayerPrefs.SetInt("ItemCostChangeStateCount" + itemDef.id, nextChangeStateCount);
        PlayerPrefs.SetFloat("ItemCostChangeRate" + itemDef.id, costChangeRate);
        PlayerPrefs.SetString("ItemCostNextChangeTime" + itemDef.id, nextChangeCostRateTime.ToString());
        PlayerPrefs.SetString("ItemCostChangeState" + itemDef.id, costRateState.ToString());
    }

    /// <summary>
    /// 改变价格方法
    /// </summary>
    public void ChangeItemCost()
    {
        // The chance of a rise. 0.5 stays if the state matches none of the three.
        float percent = 0.5f;
        if (costRateState == ItemCostRateState.Up)
        {
            percent = Up_Rate;
        }
        else if (costRateState == ItemCostRateState.Down)
        {
            percent = Down_Rate;
        }
        else if (costRateState == ItemCostRateState.Normal)
        {
            percent = Normal_Rate;
        }

        float random = UnityEngine.Random.Range(0f, 1f);
        float changeRate = 0;
        // Integer Random.Range excludes the upper bound, so this is 0 or 1.
        int randomBigOrSmallChange = UnityEngine.Random.Range(0, 2);
        if (randomBigOrSmallChange == 0)//大幅度变动
        {
            changeRate = BigChangeRate;
        }
        else if (randomBigOrSmallChange == 1)//小幅度变动
        {
            changeRate = SmallChangeRate;
        }
        else
        {
            Debug.LogError("计算价格出错:" + randomBigOrSmallChange);
        }
        //对幅度进行小浮动
        changeRate = UnityEngine.Random.Range(changeRate - (changeRate * ChangeRateFloatRate), changeRate + (changeRate * ChangeRateFloatRate));
        // The step is jittered by ±30%: a big step of 0.3 becomes 0.21–0.39, and a small step
        // becomes 0.07–0.13. For example, rate 1.0 in Up with random 0.5 and step 0.25 gives 1.25.
        if (random < percent)
        {
            costChangeRate = costChangeRate + changeRate;
        }
        else
        {
            costChangeRate = costChangeRate - changeRate;
        }

        // Makes PlayerData's next update refresh UI prices once.
        PlayerData.resetAllCost = true;
        //最低价限制
        if (costChangeRate < 0.1f)
        {
            // Hitting the 0.1 floor also forces Up, e.g. 0.15 - 0.2 ends as 0.1 in Up state.
            costChangeRate = 0.1f;
            costRateState = ItemCostRateState.Up;
        }

        // Counts steps toward the next state roll.
        nextChangeStateCount++;
    }

    /// <summary>
    /// 检查商品价格状态
    /// </summary>
    public void CheckChangeCostState()
    {
        // The re-roll happens only once the counter reaches ten, and the counter then restarts.
        if (nextChangeStateCount < ChangeCostRateStateCount)
        {
            return;
        }
        nextChangeStateCount = 0;
        //价格状态转换概率
        float changeState_up_rate = 0.3f;
        float changeState_down_rate = 0.6f;
        float randomNum = UnityEngine.Random.Range(0f, 1f);
        //根据当前价格比率调整状态转换概率
        if (costChangeRate >= UpRateLock)
        {
            changeState_up_rate = 0.1f;
            changeState_down_rate = 0.8f;
        }
        else if (costChangeRate <= DownRateLock)
        {
            changeState_up_rate = 0.8f;
            changeState_down_rate = 0.1f;
        }
        // One draw is split by thresholds: below up_rate picks Up, below down_rate picks Down,
        // otherwise Normal. The defaults give Up 30%, Down 30% and Normal 40%. At rate 1.5 or
        // above it is Up 10%, Down 70%, Normal 20%. At 0.2 or below it is Up 80% and Normal 20%,
        // with no Down, since 0.1 lies below Up's threshold.
        if (randomNum < changeState_up_rate)
        {
            costRateState = ItemCostRateState.Up;
        }
        else if (randomNum < changeState_down_rate)
        {
            costRateState = ItemCostRateState.Down;
        }
        else
        {
            costRateState = ItemCostRateState.Normal;
        }
    }
}
