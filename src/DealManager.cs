/*
 * Runs the trader screen. LoadDealData decides from saved flags and a stored time whether the
 * trader is available. Init builds a grid of empty material slots sized to the inventory, and
 * ResetCangku refills those slots from PlayerData. Selling through ClickDealItem removes items,
 * adds their itemCost as money and then rebuilds the slots, so the grid follows the inventory
 * after each sale. A toggle switches selling between one unit and up to ten.
 */
using UnityEngine;
using System.Collections.Generic;

public class DealManager : MonoBehaviour {

    public GameObject m_KuangPrefab;            //矿物实体预设
    /// <summary>
    /// Set in Init: 35, or more when the inventory has more than 35 entries.
    /// </summary>
    private int MaxKuangNumber = 0;                  //矿井最大矿石数 35 为0级
    private Transform m_MainBack;
    private Transform m_KuangScrollView;        //矿物ScrollView
    private Transform m_KuangGrid;              //矿物Grid

    private UIManager uiManager;
    private List<KuangPrefabLogic> m_KuangItemList;

    /// <summary>
    /// Counts filled slots, not units; AddKuang stops once it reaches MaxKuangNumber.
    /// </summary>
    private int m_CurrentKuangNumber = 0;        //实际矿苗编号

    private UISprite ClickMark;
    private UISprite ClickIcon;
    [HideInInspector]
    public bool l_IsClickCheckButton = false;
    [HideInInspector]
    public bool IsSellItem = false;
    void Start () {
	
	}
	
	void Update () {
	
	}

    //读取交易系统
    public void LoadDealData()
    {
        // The checks run in order. The first flag hides the trader, and GameButtonUnlock returns
        // without changing its state. The trader stays hidden unless DealNpc is the string true.
        if (GameSetting.uiManager.gameMenu.showBanHaoMessage)
        {
            GameSetting.gameManager.SetDealSystemActive(false);
            return;
        }
        if (GameSetting.uiManager.GameButtonUnlock)
        {
            return;
        }
        if (PlayerPrefs.GetString("DealNpc") !="true")
        {
            GameSetting.gameManager.SetDealSystemActive(false);
            return;
        }

        // With no stored time, as before the first ResetWaitTime, the trader opens at once.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("DealTime")))
        {
            GameSetting.gameManager.SetDealSystemActive(true);
        }
        else
        {
            // long.Parse throws if the stored string is not a number.
            long l_WaitTime = long.Parse(PlayerPrefs.GetString("DealTime"));
            // A wait more than 3600 ahead is cut short. With now at 1000 and 10000 stored, the
            // local wait becomes 1100 and 1500 is stored, so the trader stays hidden on this call.
            if ((l_WaitTime - GameSetting.GetSystemTime()) > 3600)
            {
                l_WaitTime = GameSetting.GetSystemTime() + 100;
                PlayerPrefs.SetString("DealTime" , (GameSetting.GetSystemTime() +500).ToString());
            }

            if (GameSetting.GetSystemTime() > l_WaitTime)
            {
                GameSetting.gameManager.SetDealSystemActive(true);
            }
            else
            {
                GameSetting.gameManager.SetDealSystemActive(false);
            }
        }
    }

    public void ResetWaitTime()
    {
        // Sets the wait to 1800 ahead, under the 3600 limit that LoadDealData cuts back.
        PlayerPrefs.SetString("DealTime",(GameSetting.GetSystemTime()+1800).ToString());

    }

    public void Init()
    {
        // Availability is checked again each time the screen is built.
        LoadDealData();
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        if (m_KuangItemList == null)
            m_KuangItemList = new List<KuangPrefabLogic>();
        else
        {
            // On a repeat Init the old slots are destroyed before new ones are made, so slots
            // never pile up.
            foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
            {
                NGUITools.Destroy(KuangItem.gameObject);
            }
            m_KuangItemList.Clear();
        }
        Transform l_KuangScrollBack = null;
        ClickIcon = transform.Find("MainBack/ClickMark/Icon").GetComponent<UISprite>();
        ClickMark = transform.Find("MainBack/ClickMark").GetComponent<UISprite>();
        UIEventListener.Get(ClickMark.gameObject).onClick = ClickCheckButton;
        // Each lookup runs only if the one before it found its object, so m_KuangGrid stays unset
        // if ScrollBack or ScrollView is missing.
        if (UIManager.InitUIObject(transform, ref l_KuangScrollBack, "ScrollBack"))
            if (UIManager.InitUIObject(l_KuangScrollBack, ref m_KuangScrollView, "ScrollView"))
                UIManager.InitUIObject(m_KuangScrollView, ref m_KuangGrid, "Grid");
        MaxKuangNumber = 35;    //35 为0级

        int l_Level = PlayerData.itemDict.Count;

        if (l_Level > 35)
        {
            // Rounds down to a multiple of 5 and adds 5, which always gives more slots than
            // entries: 37 gives 40, 40 gives 45.
            MaxKuangNumber = l_Level - (l_Level % 5) + 5;
        }
        for (int i = 0; i < MaxKuangNumber; i++)
        {
            AddKuangSpacePrefab(0);
        }
        ResetCangku();
        UIManager.FlushRank(ref m_KuangGrid, ref m_KuangScrollView);
    }
    /// <summary>
    /// 添加材料到矿位
    /// </summary>
    public void AddKuang(int p_ItemID, int p_ItemNumber)
    {
        ItemDef l_ItemDef = ItemConfig.GetDefinition(p_ItemID);

        if (l_ItemDef == null)
        {
            return;
        }
        if (m_CurrentKuangNumber >= MaxKuangNumber)
        {
            return;
        }
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            // An existing slot for this id gets one more unit and counts as another filled slot.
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
                KuangItem.Init(l_ItemDef);
                // An empty slot takes the item plus p_ItemNumber - 1 on top of what Init leaves;
                // for example, 7 owned adds 6.
                KuangItem.AddKuangNum(p_ItemNumber - 1);
                m_CurrentKuangNumber++;
                return;
            }
        }
    }
    public void ClickCheckButton(GameObject button)
    {
        l_IsClickCheckButton = !l_IsClickCheckButton;
        CheckClickMarkShowHide();
    }

    public void CheckClickMarkShowHide()
    {
        // The mark icon is shown only while ten-at-a-time mode is on.
        ClickIcon.gameObject.SetActive(l_IsClickCheckButton);
    }
    /// <summary>
    /// 新添加的空矿苗预设
    /// </summary>
    public void AddKuangSpacePrefab(int ItemID = 0)
    {
        GameObject newKuang = NGUITools.AddChild(m_KuangGrid.gameObject, m_KuangPrefab);
        KuangPrefabLogic l_NewKuang = newKuang.GetComponent<KuangPrefabLogic>();
        l_NewKuang.m_PrefabType = "deal";
        //交易所的矿预设在场景中设为可点击出售,显示数量与浮动后的价格
        l_NewKuang.m_CanClickBuy = true;
        l_NewKuang.m_ShowItemUpDown = true;
        l_NewKuang.m_ShowItemNum = true;
        l_NewKuang.m_ShowItemCost = true;
        if (ItemID != 0)
        {
            ItemDef l_ItemDef = ItemConfig.GetDefinition(ItemID);
            l_NewKuang.Init(l_ItemDef);
        }
        l_NewKuang.Init(null);
        m_KuangItemList.Add(l_NewKuang);
    }
    /// <summary>
    /// 重置材料起始位置
    /// </summary>
    public void ResetCangku()
    {
        CheckClickMarkShowHide();
        if (m_KuangItemList != null)
        {
            foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
            {
                // Only filled slots are cleared; the counter is then reset so AddKuang fills from
                // the first slot again.
                if (KuangItem.m_KuangDef != null && KuangItem.m_KuangNum != 0)
                {
                    KuangItem.ClearKuangPrefab();
                }
            }
            m_CurrentKuangNumber = 0;
        }
        ItemDef l_ItemDef = null;
        int l_ItemNum = 0;
        foreach (ItemInfo itemInfo in PlayerData.itemDict.Values)
        {
            l_ItemNum = PlayerData.GetItemNumByID(itemInfo.objectID);
            l_ItemDef = ItemConfig.GetDefinition(itemInfo.objectID);
            // Materials with a count above zero are listed, except the types Moju, Letter, Juqing,
            // Accessory and Cangku.
            if (l_ItemNum > 0 && l_ItemDef.itemType != EnumType.ItemType.Moju && l_ItemDef.itemType != EnumType.ItemType.Letter && l_ItemDef.itemType != EnumType.ItemType.Juqing && l_ItemDef.itemType != EnumType.ItemType.Accessory && l_ItemDef.itemType != EnumType.ItemType.Cangku)
            {
                AddKuang(itemInfo.objectID, l_ItemNum);
            }
        }
    }
    /// <summary>
    /// 点击出售材料按钮
    /// </summary>
    public void ClickDealItem(int p_ItemID)
    {
        // Set on every sale and never cleared here.
        IsSellItem = true;
        if (!l_IsClickCheckButton)
        {
            // Single mode takes one unit and pays one itemCost.
            PlayerData.Additem(p_ItemID, -1, false, string.Empty);
            PlayerData.AddMoney((ItemConfig.GetDefinition(p_ItemID).itemCost));
            ResetCangku();
        }
        else
        {
            int l_ItemNumber = 0;
            int l_SellNumber = 0;
            if (PlayerData.itemDict.ContainsKey(p_ItemID))
            {
                l_ItemNumber = PlayerData.GetItemNumByID(p_ItemID);
            }
            else
            {
                // An item the player does not hold sells nothing.
                return;
            }
            // Sells the smaller of the count held and 10: 23 held sells 10, and 4 held sells all
            // 4.
            if (l_ItemNumber < 10)
            {
                l_SellNumber = l_ItemNumber;
            }
            else
            {
                l_SellNumber = 10;
            }
            PlayerData.Additem(p_ItemID, -1 * l_SellNumber,false,string.Empty);
            PlayerData.AddMoney(ItemConfig.GetDefinition(p_ItemID).itemCost * l_SellNumber);
            ResetCangku();
            // Only the batch path zeroes saveWaitTime.
            GameSetting.uiManager.loadingManager.saveWaitTime = 0f;
        }
    }
}
