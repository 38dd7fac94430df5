/*
 * Drives one shop item entry in the list. Init finds the child widgets by name, stores the item
 * definition and count, and fills in the name, count, cost and icon through ResetUI. Later calls
 * change the count, show a raised price or toggle the selection highlight. A click passes the
 * entry to a TanchuUILogic higher up. Init must run before the other methods, because only Init
 * fills the widget fields.
 */
using UnityEngine;

public class ShangpinPrefabLogic : MonoBehaviour
{
    Transform Icon;
    Transform nameLabel;
    Transform costLabel;
    Transform xuanzhongEffect;

    UIManager uiManager;

    ItemDef _itemDef;
    [HideInInspector]
    public ItemDef itemDef
    {
        get { return _itemDef; }
    }

    UILabel numLabel;
    [HideInInspector]
    public int itemNum;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(ItemDef l_ItemDef, int p_Num)
    {
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        itemNum = p_Num;
        if (UIManager.InitUIObject(transform, ref Icon, "Icon")) { }
        if (UIManager.InitUIObject(transform, ref nameLabel, "NameLabel")) { }
        if (UIManager.InitUIObject(transform, ref costLabel, "CostLabel")) { }
        if (UIManager.InitUIObject(transform, ref xuanzhongEffect, "XuanzhongEffect"))
        {
            xuanzhongEffect.gameObject.SetActive(false);
        }
        numLabel = transform.Find("ItemNumLabel").GetComponent<UILabel>();
        UIEventListener.Get(this.gameObject).onClick = ClickPeifangObject;

        _itemDef = l_ItemDef;

        SetNumLabel(itemNum);
        // Builds a new ItemInfo, so ResetUI loads the definition again by id and writes the same
        // values back into _itemDef and itemNum.
        ResetUI(new ItemInfo(l_ItemDef.id, p_Num, false));
    }

    public void SetNameLabel(string text)
    {
        UIManager.SetUIObjectText(ref nameLabel, text);
    }

    public void SetNumLabel(int p_Num)
    {
        Transform tempTran = numLabel.transform;
        UIManager.SetUIObjectText(ref tempTran, p_Num.ToString());
    }

    public void SetCostLabelText(int cost)
    {
        UIManager.SetUIObjectText(ref costLabel, cost.ToString()+"垣");
    }

    public void SetIconSprite(string spriteName)
    {
        UIManager.SetUIObjectSpriteName(ref Icon, spriteName);
    }

    //设置商品涨价 如果p_IsPlus则直接加上p_CostRate，否则按比例涨价
    public void SetCostRate(float p_CostRate, bool p_IsPlus)
    {
        if(_itemDef == null)
            return;

        // A zero rate in ratio mode shows the plain cost label again instead of an unchanged "old
        // > new" pair.
        if (p_CostRate == 0 && !p_IsPlus)
        {
            ResetUI(null);
            return;
        }

        // Example: a cost of 100 with ratio 0.2 gives 120, shown as "100垣 > 120垣", while adding 15
        // gives 115. The new value is cut to an int.
        float tempCost = 0;
        if (p_IsPlus)
            tempCost = _itemDef._itemCost + p_CostRate;
        else
            tempCost = _itemDef._itemCost + itemDef._itemCost * p_CostRate;
        UIManager.SetUIObjectText(ref costLabel, itemDef._itemCost.ToString() + "垣" + " > " + ((int)tempCost).ToString() + "垣");
    }

    public void ResetUI(ItemInfo p_ItemInfo)
    {
        ItemDef temDef = null;
        // A null argument redraws from the stored definition and count. Otherwise the id is looked
        // up through ItemConfig and both values are replaced.
        if (p_ItemInfo == null)
        {
            temDef = _itemDef;
        }
        else
        {
            temDef = ItemConfig.GetDefinition(p_ItemInfo.objectID);
            _itemDef = temDef;
            itemNum = p_ItemInfo.num;
        }
        SetNumLabel(itemNum);
        SetCostLabelText(temDef._itemCost);
        SetNameLabel(temDef.itemName);
        SetIconSprite(temDef.spriteName);

        UIManager.SetUIObjectSpriteName(ref Icon, temDef.spriteName);
    }

    public ItemDef GetObjectDef()
    {
        return _itemDef;
    }

    public void SetXuanZhongEffectState(bool state)
    {
        xuanzhongEffect.gameObject.SetActive(state);
    }

    public void ClickPeifangObject(GameObject button)
    {
        // The entry must sit exactly four levels below the object that holds TanchuUILogic.
        TanchuUILogic ui = transform.parent.parent.parent.parent.GetComponent<TanchuUILogic>();
        ui.SendChildClickSignal(this);
    }

    //增加数量
    public void AddShangpinNum(int p_Num)
    {
        itemNum += p_Num;
        SetNumLabel(itemNum);
    }

    //上缴物品
    public bool JiaofuShangpin()
    {
        // Returns false when no items are left, so this method never takes the count below zero.
        if (itemNum <= 0)
            return false;
        itemNum--;
        SetNumLabel(itemNum);
        return true;
    }
}
