/*
 * Shows the player's items as a grid of slots and sells expansions that raise the per-item limit.
 * Init rebuilds the slot list from scratch, sets PlayerData.MaxItemCount from the saved expansion
 * count, and fills the grid through ResetCangku, which only ever adds slots. An expansion is
 * priced by GetPlusNeedGem and confirmed through the common dialog. It is then paid in gems,
 * counted in PlayerPrefs and saved.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 仓库：以格子显示玩家持有的物品;扩建仓库提高每种物品的持有上限
/// </summary>
public class CangkuLogic : MonoBehaviour
{
    public static string PlusCangKuSaveKey = "PlusCangKuSaveKey";   //仓库扩建次数(int)
    public static int DefaultItemCount = 99;                        //0级时每种物品上限
    public static int PlusItemCount = 99;                           //每次扩建增加的上限
    public static int PlusCangKuNeedGem = 6;                        //扩建基础花费

    public GameObject m_KuangPrefab;            //物品格子预设
    private int MaxKuangNumber = 0;             //格子数 35 为0级
    private Transform m_KuangScrollView;
    private Transform m_KuangGrid;
    private UILabel m_MaxLabel;
    private List<KuangPrefabLogic> m_KuangItemList;

    public void Init()
    {
        if (m_KuangItemList == null)
        {
            m_KuangItemList = new List<KuangPrefabLogic>();
        }
        else
        {
            // On a repeat Init the old slots are destroyed and MaxKuangNumber is zeroed below, so
            // ResetCangku builds the full set again.
            foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
            {
                NGUITools.Destroy(KuangItem.gameObject);
            }
            m_KuangItemList.Clear();
        }
        Transform l_KuangScrollBack = null;
        // The grid is looked up only if both of its parents were found.
        if (UIManager.InitUIObject(transform, ref l_KuangScrollBack, "ScrollBack"))
            if (UIManager.InitUIObject(l_KuangScrollBack, ref m_KuangScrollView, "ScrollView"))
                UIManager.InitUIObject(m_KuangScrollView, ref m_KuangGrid, "Grid");
        m_MaxLabel = transform.Find("MaxLabel").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("PlusButton").gameObject).onClick = ClickPlusButton;
        ResetMaxItemCount();
        MaxKuangNumber = 0;
        ResetCangku(true);
    }

    /// <summary>
    /// 根据扩建次数设置物品上限
    /// </summary>
    void ResetMaxItemCount()
    {
        // Example: two saved expansions give 99 + 2 × 99 = 297.
        PlayerData.MaxItemCount = DefaultItemCount + PlayerPrefs.GetInt(PlusCangKuSaveKey) * PlusItemCount;
        PlayerPrefs.SetInt("MaxItemCount", PlayerData.MaxItemCount);
        m_MaxLabel.text = PlayerData.MaxItemCount.ToString();
    }

    /// <summary>
    /// 重新显示仓库物品,p_ResetPos 为 true 时重置列表位置
    /// </summary>
    public void ResetCangku(bool p_ResetPos)
    {
        //格子数跟随物品种类,至少35个,5个一行
        int l_Count = PlayerData.itemDict.Count;
        // Above 35 kinds, the count is rounded down to a multiple of 5 and one row is added: 36
        // gives 40, and 40 gives 45. The result always exceeds the count, so l_Index below stays
        // inside the list.
        int l_NeedNumber = l_Count > 35 ? l_Count - (l_Count % 5) + 5 : 35;
        while (MaxKuangNumber < l_NeedNumber)
        {
            AddKuangSpacePrefab();
            MaxKuangNumber++;
        }
        foreach (KuangPrefabLogic KuangItem in m_KuangItemList)
        {
            // Only filled slots are cleared; the list keeps its length.
            if (KuangItem.m_KuangDef != null)
            {
                KuangItem.ClearKuangPrefab();
            }
        }
        int l_Index = 0;
        foreach (ItemInfo itemInfo in PlayerData.itemDict.Values)
        {
            int l_ItemNum = PlayerData.GetItemNumByID(itemInfo.objectID);
            ItemDef l_ItemDef = ItemConfig.GetDefinition(itemInfo.objectID);
            //时装和仓库类物品不在仓库中显示
            if (l_ItemNum > 0 && l_ItemDef != null && l_ItemDef.itemType != EnumType.ItemType.Accessory && l_ItemDef.itemType != EnumType.ItemType.Cangku)
            {
                // Shown items are packed from slot 0 in dictionary order, and items with a zero
                // count are skipped.
                m_KuangItemList[l_Index].Init(l_ItemDef);
                m_KuangItemList[l_Index].SetKuangNum(l_ItemNum);
                l_Index++;
            }
        }
        m_MaxLabel.text = PlayerData.MaxItemCount.ToString();
        if (p_ResetPos)
        {
            UIManager.FlushRank(ref m_KuangGrid, ref m_KuangScrollView);
        }
    }

    void AddKuangSpacePrefab()
    {
        GameObject newKuang = NGUITools.AddChild(m_KuangGrid.gameObject, m_KuangPrefab);
        // The name uses the count before adding, giving Item0, Item1 and so on.
        newKuang.name = "Item" + m_KuangItemList.Count;
        KuangPrefabLogic l_NewKuang = newKuang.GetComponent<KuangPrefabLogic>();
        l_NewKuang.m_PrefabType = "cangku";
        l_NewKuang.m_ShowItemNum = true;
        l_NewKuang.m_ShowItemCost = false;
        l_NewKuang.m_CanClickBuy = false;
        l_NewKuang.Init(null);
        m_KuangItemList.Add(l_NewKuang);
    }

    #region 扩建仓库
    public int GetPlusNeedGem()
    {
        int l_NeedGem = PlusCangKuNeedGem + PlayerPrefs.GetInt(PlusCangKuSaveKey) * 3;
        // Six gems plus three per expansion done, capped at 30. With 8 done the price is 30; with
        // 9 it would be 33 and is capped to 30.
        return l_NeedGem > 30 ? 30 : l_NeedGem;
    }

    void ClickPlusButton(GameObject p_Button)
    {
        string l_Text1 = LanguageConfig.GetLanguageDefText("addFieldText1");
        string l_Text2 = LanguageConfig.GetLanguageDefText("addCangkuText2");
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Text1 + GetPlusNeedGem() + l_Text2, ClickPlusLogic);
    }

    void ClickPlusLogic(GameObject p_Button)
    {
        // The price is worked out again at confirmation, from the current saved count.
        int l_NeedGem = GetPlusNeedGem();
        if (PlayerData.gem < l_NeedGem)
        {
            GameSetting.uiManager.GemNoEnough();
            return;
        }
        PlayerData.AddGem(-l_NeedGem);
        // The grid is not rebuilt here; only the limit and its label change.
        PlayerPrefs.SetInt(PlusCangKuSaveKey, PlayerPrefs.GetInt(PlusCangKuSaveKey) + 1);
        ResetMaxItemCount();
        GameSetting.gameManager.soundManager.AddSound("get");
        SaveLoadData.SavePlayerData();
    }
    #endregion
}
