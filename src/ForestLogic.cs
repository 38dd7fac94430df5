/*
 * Runs the timed storage behind the mine and forest panels; the mode depends on whether the object
 * is named ForestPanel. Init builds one slot per unit of capacity and loads the drop list and
 * interval, then LoadKuangData restores stored items and credits production missed while the game
 * was closed. While storage is not full, update counts down and adds one random drop per interval.
 * RemoveKuang sells items to the player, the clear button empties storage, and capacity grows
 * through AddSpace or gem purchases. Because the countdown stops while storage is full, each path
 * that frees space or adds capacity restarts it from the current time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 矿井(KuangPanel)与林场(ForestPanel)共用的逻辑：
/// 每隔一段时间从掉落表产出一个素材放入存储格(同种素材叠放),存满后停止产出;
/// 玩家点击格子以折扣价买下素材。存档键以 kuang / forest 为前缀。
/// </summary>
public class ForestLogic : MonoBehaviour
{
    public static string ForestDropListSaveKey = "ForestDropListSaveKey";   //林场掉落表(string)
    public static string MineDropListSaveKey = "MineDropListSaveKey";       //矿井掉落表(string)
    public static int DefaultKuangNumber = 35;      //存储上限 35 为0级
    public static int PlusKuangNumber = 5;          //每次用钻石扩建增加的存储

    public GameObject m_KuangPrefab;                //素材格子预设
    [HideInInspector]
    public List<KuangPrefabLogic> m_KuangItemList;

    private bool isForest;
    private string m_Key;                           //kuang / forest
    private int MaxKuangNumber = 0;                 //存储上限(格子数)
    private int m_CurrentKuangNumber = 0;           //已存储的素材数
    private DropListDef m_DropListDef;
    private int m_IntervalTime;                     //产出间隔(秒)
    private float m_WaitTime;                       //距下次产出的时间
    private long m_LogicTime;                       //上次产出的系统时间

    private Transform m_KuangScrollView;
    private Transform m_KuangGrid;
    private UILabel m_TimeLabel;
    private UILabel m_NumLabel;
    private GameObject npcMasterObject;
    private GameObject npcBoard;

    public bool IsFull
    {
        // The cap applies to the total item count, not to occupied slots, since identical items
        // stack. Before Init the list is null, so storage never counts as full.
        get { return m_KuangItemList != null && m_CurrentKuangNumber >= MaxKuangNumber; }
    }

    public void Init()
    {
        isForest = transform.name == "ForestPanel";
        m_Key = isForest ? "forest" : "kuang";
        m_KuangItemList = new List<KuangPrefabLogic>();
        Transform l_KuangScrollBack = null;
        if (UIManager.InitUIObject(transform, ref l_KuangScrollBack, "ScrollBack"))
            if (UIManager.InitUIObject(l_KuangScrollBack, ref m_KuangScrollView, "ScrollView"))
                UIManager.InitUIObject(m_KuangScrollView, ref m_KuangGrid, "Grid");
        m_TimeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        m_NumLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        npcMasterObject = transform.Find("heroNpc").gameObject;
        npcBoard = transform.Find("board").gameObject;
        UIEventListener.Get(transform.Find("ClearButton").gameObject).onClick = ClickClearButtonLogic;
        UIEventListener.Get(transform.Find("PlusButton").gameObject).onClick = ClickPlusButton;

        // Capacity is the base, plus space added through AddSpace, plus five per gem purchase:
        // with 2 added and 3 purchases, 35 + 2 + 3 × 5 = 52.
        MaxKuangNumber = DefaultKuangNumber + PlayerPrefs.GetInt(AddCountKey)
            + PlayerPrefs.GetInt(PlusCountKey) * PlusKuangNumber;
        for (int i = 0; i < MaxKuangNumber; i++)
        {
            AddKuangSpacePrefab();
        }
        // The drop list and interval must be set before LoadKuangData, which uses both to credit
        // offline production.
        ResetDropList();
        m_IntervalTime = GameSetting.GetInvertalTime(m_Key);
        LoadKuangData();
        UIManager.FlushRank(ref m_KuangGrid, ref m_KuangScrollView);
        gameObject.SetActive(false);
    }

    string AddCountKey { get { return isForest ? "ForestAddCount" : "KuangAddCount"; } }
    string PlusCountKey { get { return (isForest ? SaveLoadData.FOREST : SaveLoadData.MINE) + "PlusCount"; } }

    #region 存档
    /// <summary>
    /// 读取存储的素材,并补上离线期间的产出
    /// </summary>
    void LoadKuangData()
    {
        m_CurrentKuangNumber = 0;
        for (int i = 0; i < m_KuangItemList.Count; i++)
        {
            // Slot i saves its item ID under the slot index, but the stack size is saved under the
            // item ID; an item ID of 0 marks an empty slot.
            int l_ItemID = PlayerPrefs.GetInt(m_Key + "ItemID" + i);
            ItemDef l_ItemDef = l_ItemID != 0 ? ItemConfig.GetDefinition(l_ItemID) : null;
            int l_ItemNum = l_ItemDef != null ? PlayerPrefs.GetInt(m_Key + "ItemNum" + l_ItemID) : 0;
            if (l_ItemNum > 0)
            {
                m_KuangItemList[i].Init(l_ItemDef, "forest");
                m_KuangItemList[i].SetKuangNum(l_ItemNum);
                m_CurrentKuangNumber += l_ItemNum;
            }
        }
        long l_Now = GameSetting.GetSystemTime();
        string l_SaveTime = PlayerPrefs.GetString(m_Key + "LogicTime");
        // The last production time is kept as a string because PlayerPrefs has no long setter.
        // With no saved value the clock starts now, and a saved time in the future is pulled back
        // to now.
        m_LogicTime = string.IsNullOrEmpty(l_SaveTime) ? l_Now : long.Parse(l_SaveTime);
        if (m_LogicTime > l_Now)
        {
            m_LogicTime = l_Now;
        }
        //离线期间的产出,最多补到存满
        long l_PassCount = System.Math.Min((l_Now - m_LogicTime) / m_IntervalTime, MaxKuangNumber - m_CurrentKuangNumber);
        // The credited count is the number of whole elapsed intervals, capped by free space: an
        // interval of 60, 250 seconds elapsed and 10 free gives 4 drops. A roll that yields
        // nothing adds no item.
        for (long i = 0; i < l_PassCount; i++)
        {
            AddRandomKuang();
        }
        // Keeping the remainder preserves partial progress: in the example, 250 mod 60 = 10, so
        // m_LogicTime becomes now minus 10 and m_WaitTime becomes 50. If storage filled up, the
        // clock is set to now and a full interval is waited.
        m_LogicTime = IsFull ? l_Now : l_Now - (l_Now - m_LogicTime) % m_IntervalTime;
        m_WaitTime = m_IntervalTime - (l_Now - m_LogicTime);
        SaveKuangData();
    }

    void SaveKuangData()
    {
        PlayerPrefs.SetInt(m_Key + "ItemCount", m_CurrentKuangNumber);
        for (int i = 0; i < m_KuangItemList.Count; i++)
        {
            KuangPrefabLogic l_Kuang = m_KuangItemList[i];
            PlayerPrefs.SetInt(m_Key + "ItemID" + i, l_Kuang.m_KuangDef != null ? l_Kuang.m_KuangDef.id : 0);
            // Item counts are only written for occupied slots, which is why code that empties a
            // slot zeroes its ItemNum key explicitly.
            if (l_Kuang.m_KuangDef != null)
            {
                PlayerPrefs.SetInt(m_Key + "ItemNum" + l_Kuang.m_KuangDef.id, l_Kuang.m_KuangNum);
            }
        }
        PlayerPrefs.SetString(m_Key + "LogicTime", m_LogicTime.ToString());
    }
    #endregion

    public void update()
    {
        if (m_KuangItemList == null)
        {
            return;
        }
        // Pinning m_WaitTime at the full interval freezes production until space is freed.
        if (IsFull)
        {
            //存满时不计时
            m_WaitTime = m_IntervalTime;
        }
        else
        {
            m_WaitTime -= Time.deltaTime;
            if (m_WaitTime <= 0)
            {
                m_WaitTime = m_IntervalTime;
                // m_LogicTime is stamped at each production, so LoadKuangData can measure offline
                // time from it.
                m_LogicTime = GameSetting.GetSystemTime();
                AddRandomKuang();
                SaveKuangData();
            }
        }
        // Production continues while the panel is hidden; only the label refresh is skipped.
        if (gameObject.activeInHierarchy)
        {
            ResetLabel();
        }
    }

    void ResetLabel()
    {
        m_NumLabel.text = m_CurrentKuangNumber + "/" + MaxKuangNumber;
        if (IsFull)
        {
            m_TimeLabel.text = string.Empty;
        }
        else
        {
            Transform l_TimeTran = m_TimeLabel.transform;
            // The countdown is rounded up, so 0.2 seconds left shows as 1.
            UIManager.SetTime(ref l_TimeTran, Mathf.CeilToInt(m_WaitTime));
        }
    }

    #region 素材操作
    /// <summary>
    /// 从掉落表随机产出一个素材
    /// </summary>
    void AddRandomKuang()
    {
        if (m_DropListDef == null)
        {
            return;
        }
        // A result of 0 or less adds nothing, and a missing drop list skips the roll entirely.
        int l_ItemID = DropListConfig.RandomDropList(m_DropListDef);
        if (l_ItemID > 0)
        {
            AddKuang(l_ItemID);
        }
    }

    /// <summary>
    /// 放入一个素材,同种素材叠放在同一格
    /// </summary>
    public void AddKuang(int p_ItemID)
    {
        ItemDef l_ItemDef = ItemConfig.GetDefinition(p_ItemID);
        if (l_ItemDef == null || IsFull)
        {
            return;
        }
        // An existing stack of the same item is preferred. Otherwise the first empty slot takes
        // the item, and with neither, the item is dropped without changing the count.
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            if (KuangItem.m_KuangDef != null && KuangItem.m_KuangDef.id == p_ItemID)
            {
                KuangItem.AddKuangNum(1);
                m_CurrentKuangNumber++;
                return;
            }
        }
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            if (KuangItem.m_KuangDef == null)
            {
                KuangItem.Init(l_ItemDef, "forest");
                m_CurrentKuangNumber++;
                return;
            }
        }
    }

    /// <summary>
    /// 玩家买下一个素材(KuangPrefabLogic点击),成功返回true
    /// </summary>
    public bool RemoveKuang(int p_ItemID)
    {
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            if (KuangItem.m_KuangDef == null || KuangItem.m_KuangDef.id != p_ItemID || KuangItem.m_KuangNum <= 0)
            {
                continue;
            }
            // The price is the item cost times KuangDiscountRate, truncated: a cost of 45 at a
            // rate of 0.5 gives 22.
            int l_Cost = (int)(KuangItem.m_KuangDef._itemCost * KuangPrefabLogic.KuangDiscountRate);
            if (PlayerData.money < l_Cost)
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("moneyIsNotEnough"), "normal");
                return false;
            }
            // Money is checked before the player's stack limit; either failure shows a tip and
            // leaves storage unchanged.
            if (PlayerData.GetItemNumByID(p_ItemID) >= PlayerData.MaxItemCount)
            {
                GameSetting.uiManager.TanChuTip(KuangItem.m_KuangDef.itemName + LanguageConfig.GetLanguageDefText("itemIsFull"), "normal");
                return false;
            }
            // Checked before the count drops, because a full storage had its countdown frozen.
            if (IsFull)
            {
                //存满时停止的计时从现在重新开始
                m_WaitTime = m_IntervalTime;
                m_LogicTime = GameSetting.GetSystemTime();
            }
            PlayerData.AddMoney(-l_Cost);
            PlayerData.Additem(p_ItemID, 1);
            KuangItem.AddKuangNum(-1);
            if (KuangItem.m_KuangNum <= 0)
            {
                // The key is zeroed here because SaveKuangData skips empty slots and would
                // otherwise leave the old count behind.
                PlayerPrefs.SetInt(m_Key + "ItemNum" + p_ItemID, 0);
                KuangItem.ClearKuangPrefab();
            }
            m_CurrentKuangNumber--;
            SaveKuangData();
            GameSetting.uiManager.loadingManager.saveWaitTime = 0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 清空存储,重新开始计时(建造矿井/林场时也会调用)
    /// </summary>
    public void ClickClearButtonLogic(GameObject p_Button)
    {
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            if (KuangItem.m_KuangDef != null)
            {
                // Keys must be zeroed before ClearKuangPrefab, while the slot still knows which
                // item ID it held.
                PlayerPrefs.SetInt(m_Key + "ItemNum" + KuangItem.m_KuangDef.id, 0);
                KuangItem.ClearKuangPrefab();
            }
        }
        m_CurrentKuangNumber = 0;
        m_WaitTime = m_IntervalTime;
        m_LogicTime = GameSetting.GetSystemTime();
        SaveKuangData();
    }

    /// <summary>
    /// 增加存储上限(家具等建筑效果)
    /// </summary>
    public void AddSpace(int p_Count)
    {
        // Persisting the added amount lets Init rebuild the same capacity on the next load.
        PlayerPrefs.SetInt(AddCountKey, PlayerPrefs.GetInt(AddCountKey) + p_Count);
        AddSpacePrefab(p_Count);
    }

    void AddSpacePrefab(int p_Count)
    {
        // Tested before the cap rises, because only a full storage had its countdown frozen.
        if (IsFull)
        {
            m_WaitTime = m_IntervalTime;
            m_LogicTime = GameSetting.GetSystemTime();
        }
        for (int i = 0; i < p_Count; i++)
        {
            AddKuangSpacePrefab();
        }
        MaxKuangNumber += p_Count;
        SaveKuangData();
        UIManager.FlushRank(ref m_KuangGrid, ref m_KuangScrollView);
    }

    void AddKuangSpacePrefab()
    {
        GameObject newKuang = NGUITools.AddChild(m_KuangGrid.gameObject, m_KuangPrefab);
        // Slot names and list order follow the index used by the ItemID save keys.
        newKuang.name = "Kuang" + m_KuangItemList.Count;
        KuangPrefabLogic l_NewKuang = newKuang.GetComponent<KuangPrefabLogic>();
        l_NewKuang.m_PrefabType = m_Key;
        l_NewKuang.m_ShowItemNum = true;
        l_NewKuang.m_ShowItemCost = true;
        l_NewKuang.m_CanClickBuy = true;
        l_NewKuang.Init(null);
        m_KuangItemList.Add(l_NewKuang);
    }

    /// <summary>
    /// 重置各格子显示的价格
    /// </summary>
    public void ResetKuangCost()
    {
        if (m_KuangItemList == null)
        {
            return;
        }
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            KuangItem.ResetKuangCost();
        }
    }
    #endregion

    #region 设定
    /// <summary>
    /// 读取当前使用的掉落表(建筑升级后会改变)
    /// </summary>
    public void ResetDropList()
    {
        string l_DropKey = PlayerPrefs.GetString(isForest ? ForestDropListSaveKey : MineDropListSaveKey);
        if (string.IsNullOrEmpty(l_DropKey))
        {
            // Without a saved choice, the table forest1 or mine1 is used.
            l_DropKey = isForest ? "forest1" : "mine1";
        }
        m_DropListDef = DropListConfig.GetDefinition(l_DropKey);
    }

    /// <summary>
    /// 重新读取产出间隔,p_ResetTime 为 true 时从现在重新计时
    /// </summary>
    public void UpdateIntervalTime(bool p_ResetTime)
    {
        m_IntervalTime = GameSetting.GetInvertalTime(m_Key);
        if (p_ResetTime)
        {
            m_WaitTime = m_IntervalTime;
            m_LogicTime = GameSetting.GetSystemTime();
            SaveKuangData();
        }
        else if (m_WaitTime > m_IntervalTime)
        {
            // Without a reset, the running countdown is only shortened to fit the new interval:
            // 100 seconds left with a new interval of 60 becomes 60.
            m_WaitTime = m_IntervalTime;
        }
    }

    /// <summary>
    /// 看广告双倍奖励的提示文字
    /// </summary>
    public static string GetForestAdMessage()
    {
        return LanguageConfig.GetLanguageDefText("forestAdMessage");
    }
    #endregion

    #region 界面
    /// <summary>
    /// 打开界面时：显示矿主/林场主(不在村中时显示告示板),刷新价格
    /// </summary>
    public void ShowUILogic()
    {
        string l_NpcID = isForest ? "npc_005" : "npc_003";
        bool l_NpcInVillage = GameSetting.gameManager.NpcIsInVillage(l_NpcID);
        // The board replaces the NPC when that NPC is not in the village.
        npcBoard.SetActive(!l_NpcInVillage);
        npcMasterObject.SetActive(l_NpcInVillage);
        ResetKuangCost();
        ResetLabel();
        UIManager.FlushRank(ref m_KuangGrid, ref m_KuangScrollView);
    }

    public void CloseNpc()
    {
        npcBoard.SetActive(false);
        npcMasterObject.SetActive(false);
    }

    #region 扩建存储
    public int GetPlusNeedGem()
    {
        int l_BaseGem = isForest ? GameSetting.ForestPlusNeedGem : GameSetting.MinePlusNeedGem;
        // Each purchase adds 3 gems to the price, capped at 30: a base of 10 after 4 purchases
        // costs 22, and after 7 purchases the price would be 31 and is capped at 30.
        int l_NeedGem = l_BaseGem + PlayerPrefs.GetInt(PlusCountKey) * 3;
        return l_NeedGem > 30 ? 30 : l_NeedGem;
    }

    void ClickPlusButton(GameObject p_Button)
    {
        string l_Text1 = LanguageConfig.GetLanguageDefText("addFieldText1");
        string l_Text2 = LanguageConfig.GetLanguageDefText("addFieldText2");
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Text1 + GetPlusNeedGem() + l_Text2, ClickPlusLogic);
    }

    void ClickPlusLogic(GameObject p_Button)
    {
        // The price is recomputed at confirmation. The purchase count is raised before space is
        // added, so the next price is higher and Init restores the five extra slots on the next
        // load.
        int l_NeedGem = GetPlusNeedGem();
        if (PlayerData.gem < l_NeedGem)
        {
            GameSetting.uiManager.GemNoEnough();
            return;
        }
        PlayerData.AddGem(-l_NeedGem);
        PlayerPrefs.SetInt(PlusCountKey, PlayerPrefs.GetInt(PlusCountKey) + 1);
        AddSpacePrefab(PlusKuangNumber);
        GameSetting.gameManager.soundManager.AddSound("get");
    }
    #endregion
    #endregion
}
