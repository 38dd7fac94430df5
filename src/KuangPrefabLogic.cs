/*
 * Drives one item slot in the UI: Init binds an ItemDef and fills the icon, a count label with its
 * backdrop, and a price label, and the setters below update count and price later. BuyKuang runs
 * on click and reads the shared m_KuangDef, m_ItemCost, m_PrefabType and m_CanClickBuy. It routes
 * the purchase to the deal manager, to the dilao info UI, or to the ForestLogic on the slot's
 * fourth ancestor. When money is short it opens a confirm dialog whose callbacks are BuyKuangByGem
 * and BuyKuangCancelLogic. Init must run before the setters because it looks up the child
 * transforms they use.
 */
using UnityEngine;
using System;

/// <summary>
/// 矿前段逻辑
/// </summary>
public class KuangPrefabLogic : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. BuyKuang, the "forest" path of Init and ResetKuangCost multiply
    /// _itemCost by it and truncate, so 0.75 turns a cost of 99 into (int)74.25 = 74.
    /// </summary>
    public static float KuangDiscountRate = 0.75f;//物品矿折扣
    private Transform m_KuangNumLabel;
    private Transform m_KuangBack;
    private Transform m_KuangIcon;
    private Transform m_CostLabel;

    /// <summary>
    /// Backdrop of the count; SetKuangNum shows it only for a positive count.
    /// </summary>
    private Transform m_NumBack;

    [HideInInspector]
    public int m_KuangNum = 0;//矿的数目
    [HideInInspector]
    public ItemDef m_KuangDef;
    [HideInInspector]
    public string m_PrefabType;//买卖保险
    [HideInInspector]
    public int m_ItemCost = 0;//花费
    public bool m_ShowItemCost = false;//是否显示物品矿
    /// <summary>
    /// When true, Init and ResetKuangCost show itemCost instead of _itemCost, and Init may append a
    /// rise or fall marker.
    /// </summary>
    public bool m_ShowItemUpDown = false;
    public bool m_CanClickBuy = false;//是否能点击买
    public bool m_ClickBuyIsSell = false;
    public bool m_ShowItemNum = false;


    /// <summary>
    /// Binds p_ItemDef to the slot, and a null item clears the slot instead. p_ItemType "forest"
    /// shows the discounted price, so an _itemCost of 100 gives "75垣".
    /// </summary>
    public void Init(ItemDef p_ItemDef,string p_ItemType = "" )
    {
        // Only the looked-up transforms matter here, not the returned flags.
        if (UIManager.InitUIObject(transform, ref m_KuangNumLabel, "KuangLabel"))
        {
        }
        
        if (UIManager.InitUIObject(transform, ref m_KuangBack, "KuangBack"))
        {

        }

        // Passes the item to an attached ItemInfoListener; slots without one skip this.
        if (p_ItemDef != null)
        {
            if (transform.GetComponent<ItemInfoListener>() != null)
            {
                transform.GetComponent<ItemInfoListener>().Init(p_ItemDef);
            }
        }

        // These lookups come before the null check because ClearKuangPrefab uses m_NumBack and
        // m_CostLabel.
        m_NumBack = transform.Find("KuangLabel/NumBack");
        m_CostLabel = transform.FindChild("CostLabel");
        // The slot's own transform carries the icon sprite that SetKuangIcon changes.
        m_KuangIcon = transform;

        if (p_ItemDef == null )
        {
            ClearKuangPrefab();
            return;
        }
        // Visibility follows the inspector flags, so a price written below stays hidden when
        // m_ShowItemCost is false.
        m_CostLabel.gameObject.SetActive(m_ShowItemCost);
        m_KuangNumLabel.gameObject.SetActive(m_ShowItemNum);
        if (p_ItemDef != null)
        {

            if (p_ItemType == "forest")
            {
                m_CostLabel.GetComponent<UILabel>().text = ((int)(p_ItemDef._itemCost * KuangDiscountRate)) + "垣";
            }
            else
            {
                if (m_ShowItemUpDown)
                {
                    m_CostLabel.GetComponent<UILabel>().text = p_ItemDef.itemCost + "垣";
                }
                else
                {
                    m_CostLabel.GetComponent<UILabel>().text = p_ItemDef._itemCost + "垣";
                }
            }
        }
        else
        {
            m_CostLabel.gameObject.SetActive(false);
        }
        m_KuangDef = p_ItemDef;

        // Compares the current itemCost with the base _itemCost: 120 against 100 appends "凸", 80
        // against 100 appends "凹", and equal values add nothing. Only ids present in
        // PlayerData.itemCostDict get a marker.
        if (m_KuangDef != null && m_ShowItemUpDown && PlayerData.itemCostDict.ContainsKey(m_KuangDef.id))
        {
            if (p_ItemDef.itemCost > p_ItemDef._itemCost)
            {
                m_CostLabel.GetComponent<UILabel>().text = m_CostLabel.GetComponent<UILabel>().text + "凸";
            }
            else if (p_ItemDef.itemCost < p_ItemDef._itemCost)
            {
                m_CostLabel.GetComponent<UILabel>().text = m_CostLabel.GetComponent<UILabel>().text + "凹";
            }
        }
        // A freshly bound slot shows a count of 1, which also turns the backdrop on.
        m_KuangNum = 1;
        SetKuangNum(m_KuangNum.ToString());
        SetKuangIcon(p_ItemDef.spriteName);
        
    }

    /// <summary>
    /// 重置矿的价格
    /// </summary>
    public void ResetKuangCost()
    {
        // With no item bound this does nothing. Unlike Init, the case without up/down display
        // applies the discount whatever the item type.
        if (m_KuangDef != null)
        {
            if (m_ShowItemUpDown)
            {
                m_CostLabel.GetComponent<UILabel>().text = m_KuangDef.itemCost + "垣";
            }
            else
            {
                m_CostLabel.GetComponent<UILabel>().text = ((int)(m_KuangDef._itemCost * KuangDiscountRate)) + "垣";
            }
        }
    }

    #region 矿的操作类

    /// <summary>
    /// 添加矿的数目
    /// </summary>
    /// <param name="p_KuangNum"></param>
    public void AddKuangNum(int p_KuangNum = 1)
    {
        // Negative amounts subtract, and reaching 0 or less hides the backdrop through
        // SetKuangNum.
        m_KuangNum += p_KuangNum;
        SetKuangNum(m_KuangNum.ToString());
    }

    /// <summary>
    /// 设置矿的数目
    /// </summary>
    /// <param name="p_KuangNum"></param>
    public void SetKuangNum(int p_KuangNum)
    {
        m_KuangNum = p_KuangNum;
        SetKuangNum(m_KuangNum.ToString());
    }

    /// <summary>
    /// 设置矿的数目
    /// </summary>
    /// <param name="text"></param>
    public void SetKuangNum(string text)
    {
        // The text must be empty or an integer string. Empty, "0" or "-2" all hide the backdrop,
        // and text that int.Parse cannot read throws FormatException after the label has already
        // been set.
        UIManager.SetUIObjectText(ref m_KuangNumLabel, text);
        if (string.IsNullOrEmpty(text) || int.Parse(text) <= 0)
        {
            m_NumBack.gameObject.SetActive(false);
        }
        else 
        {
            m_NumBack.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置矿的价格
    /// </summary>
    /// <param name="p_Cost">基准价格</param>
    /// <param name="p_CostRate">浮动价格</param>
    /// <param name="p_IsPlus">浮动价格是否增加</param>
    public void SetKuangCost(int p_Cost, float p_CostRate = 0, bool p_IsPlus = false)
    {
        // p_CostRate is a fraction of p_Cost unless p_IsPlus is set, in which case it is an
        // absolute amount. For example, 100 with 0.2 gives 100 + 20 = 120 and shows "100垣>120垣",
        // while 100 with 15 and p_IsPlus gives 115.
        int totalCost = 0;
        // Only a zero rate without p_IsPlus shows the single price. A zero rate with p_IsPlus
        // still prints the arrow form "100垣>100垣".
        if (p_CostRate == 0 && !p_IsPlus)
        {
            m_CostLabel.GetComponent<UILabel>().text = p_Cost.ToString() + "垣";
            m_ItemCost = p_Cost;
        }
        else
        {
            if (p_IsPlus)
            {
                totalCost = p_Cost + (int)p_CostRate;
            }
            else
            {
                // The cast truncates toward zero: 99 at 0.1 adds (int)9.9 = 9, and a negative rate
                // lowers the price.
                totalCost = p_Cost + (int)(p_Cost * p_CostRate);
            }
            m_ItemCost = totalCost;
            m_CostLabel.GetComponent<UILabel>().text = p_Cost.ToString() + "垣"+ ">" + totalCost.ToString() + "垣";
        }
    }
    #endregion

    #region 矿的icon

    /// <summary>
    /// 更新矿的icon
    /// </summary>
    /// <param name="spriteName"></param>
    public void SetKuangIcon(string spriteName)
    {
        UIManager.SetUIObjectSpriteName(ref m_KuangIcon, spriteName);
    }
    #endregion


    #region 矿的总体属性操作

    /// <summary>
    /// 清除矿
    /// </summary>
    public void ClearKuangPrefab()
    {
        // Init calls this for a null item, so m_NumBack and m_CostLabel must already be found. The
        // empty count text hides the backdrop.
        m_KuangDef = null;
        SetKuangNum(string.Empty);
        SetKuangIcon(string.Empty);
        m_CostLabel.GetComponent<UILabel>().text = string.Empty;

		if(transform.GetComponent<ItemInfoListener>() != null)
        {
			transform.GetComponent<ItemInfoListener>().m_ItemDef = null;
		}
    }

    /// <summary>
    /// 设置矿预制体的状态
    /// </summary>
    /// <param name="p_ShowState"></param>
    public void SetPrefabState(string p_ShowState)
    {
        // Any other string leaves visibility and m_CanClickBuy unchanged.
        if (p_ShowState == "none")
        {
            m_KuangNumLabel.gameObject.SetActive(false);
            m_CostLabel.gameObject.SetActive(false);
            m_CanClickBuy = false;
        }
        else if (p_ShowState == "num")
        {
            m_KuangNumLabel.gameObject.SetActive(true);
            m_CostLabel.gameObject.SetActive(false);
            m_CanClickBuy = false;
        }
        else if (p_ShowState == "canbuy")
        {
            m_KuangNumLabel.gameObject.SetActive(true);
            m_CostLabel.gameObject.SetActive(true);
            m_CanClickBuy = true;
        }
    }
    #endregion

    #region 点击矿购买
    /// <summary>
    /// Does nothing until SetPrefabState("canbuy") or the inspector enables clicking. m_KuangDef
    /// must then be set, because its id is read first.
    /// </summary>
    public  void BuyKuang()
    {
        if (m_CanClickBuy)
        {
            int kuangID = m_KuangDef.id;
            
            // Only the smoke effect's name differs between dilao slots and the rest.
            if (m_PrefabType == "dilao")
            {
                SkillEffectManager.AddSkillEffect(this.gameObject, EffectController.EffectControllerType.Smoke, "uiDilao", 0, 0.7f, 0.5f);
            }
            else
            {
                SkillEffectManager.AddSkillEffect(this.gameObject, EffectController.EffectControllerType.Smoke, "ui", 0, 0.7f, 0.5f);
            }

            // Deal slots pay out according to the item's configured itemCost. Under 50 spawns one
            // drop of item 999 with one coin sound, 50 to 149 spawns two, and 150 and up spawns
            // three. The deal manager then handles the item, and the money check below is skipped.
            if (m_PrefabType == "deal")
            {
                int itemType = ItemConfig.GetDefinition(kuangID).itemCost;
                if (itemType < 50)
                {
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                }
                else if (itemType >= 50 && itemType < 150)
                {
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                }
                else
                {
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "deal", true);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                    GameSetting.gameManager.soundManager.AddSound("gold", true, false);
                }
                GameSetting.uiManager.dealManager.ClickDealItem(kuangID);
                return;
            }
            // The price is recomputed here. A dilao slot keeps whatever SetKuangCost stored, while
            // other slots charge the discounted _itemCost.
            if (m_PrefabType != "dilao")
                m_ItemCost = (int)(m_KuangDef._itemCost * KuangDiscountRate);
            
            if (PlayerData.money < m_ItemCost)
            {
                // The shortfall is price minus money: a price of 75 with 60 money passes 15. The
                // dialog text wraps the resulting gem count between two localized strings.
                int gemToMoneyNeedGem = GameSetting.GetGemToMoneyNeedGem(-(PlayerData.money - m_ItemCost));
                string strongboxStr = LanguageConfig.GetLanguageDefText("gemToMoney1");
                string affordStr = LanguageConfig.GetLanguageDefText("gemToMoney2");
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(strongboxStr + gemToMoneyNeedGem + affordStr, BuyKuangByGem, BuyKuangCancelLogic, string.Empty);
            }
            else
            {
                if (m_PrefabType == "dilao")
                {
                    // A held stack at PlayerData.MaxItemCount blocks the purchase with a tip; an
                    // item not yet held passes this check.
                    if (PlayerData.itemDict.ContainsKey(kuangID) && PlayerData.GetItemNumByID(kuangID) >= PlayerData.MaxItemCount)
                    {
                        string topStr = LanguageConfig.GetLanguageDefText("itemIsFull");
                        GameSetting.uiManager.TanChuTip(ItemConfig.GetDefinition(m_KuangDef.id).itemName + topStr, "normal");
                        return;
                    }

                    GameSetting.uiManager.dropItemManager.CreateDropItem(kuangID, this.gameObject, "dilao",true);
                    GameSetting.uiManager.dilaoInfoUI.RemoveItem(kuangID, m_ItemCost);
                    SendBuyKuangSound();
                    
                }
                else if (this.transform.parent.parent.parent.parent.name == "KuangPanel")
                {
                        // The slot's fourth ancestor is the panel carrying ForestLogic, and the
                        // drop and sound only happen when RemoveKuang returns true.
                        if (this.transform.parent.parent.parent.parent.GetComponent<ForestLogic>().RemoveKuang(kuangID))
                        {
                            GameSetting.uiManager.dropItemManager.CreateDropItem(kuangID, this.gameObject, "kuang",true);
                            SendBuyKuangSound();
                        }
                }
                else if (this.transform.parent.parent.parent.parent.name == "ForestPanel")
                {
                        // Works like the KuangPanel case but uses the "forest" drop tag and plays
                        // the sound before the drop. A slot under any other ancestor buys nothing.
                        if (this.transform.parent.parent.parent.parent.GetComponent<ForestLogic>().RemoveKuang(kuangID))
                        {
                            SendBuyKuangSound();
                            GameSetting.uiManager.dropItemManager.CreateDropItem(kuangID, this.gameObject, "forest",true);
                        }
                }
            }
        }
    }

    /// <summary>
    /// Confirm callback. costGem is money minus price, so it is negative when money is short: with
    /// 60 money and a price of 75 it is -15, AddMoney(15) tops up the difference, and the gems for
    /// 15 are taken.
    /// </summary>
    private void BuyKuangByGem(GameObject p_Obj)
    {
        int costGem = PlayerData.money - m_ItemCost;
        int gemToMoneyNeedGem = GameSetting.GetGemToMoneyNeedGem(-costGem);
        // With too few gems, this closes the dialog and shows the gem shortage UI without changing
        // money.
        if (PlayerData.gem < gemToMoneyNeedGem)
        {
            string topStr = LanguageConfig.GetLanguageDefText("gemNouEnough");

            GameSetting.uiManager.ReturnUI();
            GameSetting.uiManager.GemNoEnough();
            return;
        }
        PlayerData.AddMoney(-costGem);
        PlayerData.AddGem(-gemToMoneyNeedGem);
        if (m_PrefabType == "dilao")
        {
            GameSetting.uiManager.dropItemManager.CreateDropItem(m_KuangDef.id, this.gameObject, "dilao",true);
            GameSetting.uiManager.dilaoInfoUI.RemoveItem(m_KuangDef.id, m_ItemCost);
            SendBuyKuangSound();
        }
        else if (this.transform.parent.parent.parent.parent.name == "KuangPanel")
        {
            GameSetting.uiManager.dropItemManager.CreateDropItem(m_KuangDef.id, this.gameObject, "kuang",true);
            this.transform.parent.parent.parent.parent.GetComponent<ForestLogic>().RemoveKuang(m_KuangDef.id);
            SendBuyKuangSound();
        }
        else if (this.transform.parent.parent.parent.parent.name == "ForestPanel")
        {
            GameSetting.uiManager.dropItemManager.CreateDropItem(m_KuangDef.id, this.gameObject, "forest", true);
            this.transform.parent.parent.parent.parent.GetComponent<ForestLogic>().RemoveKuang(m_KuangDef.id);
            SendBuyKuangSound();
        }
        
        // Closes the confirm dialog in every branch, including when no panel name matched.
        GameSetting.uiManager.ReturnUI();
    }



    /// <summary>
    /// Declining the dialog only shows the not-enough-money tip.
    /// </summary>
    private void BuyKuangCancelLogic(GameObject p_Obj)
    {
        string topStr = LanguageConfig.GetLanguageDefText("moneyIsNotEnough");
        GameSetting.uiManager.TanChuTip(topStr, "normal");
    }
    public static void SendBuyKuangSound()
    {
        // Integer Random.Range excludes its upper bound, so the result is 0 or 1 and each drop
        // sound has even odds.
        int ranodmNumber = UnityEngine.Random.Range(0, 2);
        if (ranodmNumber == 0)
        {
            GameSetting.gameManager.soundManager.AddSound("drop1", true, false);
        }
        else 
        {
            GameSetting.gameManager.soundManager.AddSound("drop2", true, false);
        }
        
    }
    #endregion
}
