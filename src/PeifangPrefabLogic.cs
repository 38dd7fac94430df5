/*
 * Drives one entry in the crafting recipe list. Init must be called before anything else. It finds
 * the child widgets by name, hooks the click handler, finds the ZhizaoUI four parent levels up,
 * looks up the item definition by id and fills the name, time and icon. A click forwards this
 * entry, together with that panel's isTieJiang flag, to the UI manager.
 */
using UnityEngine;

public class PeifangPrefabLogic : MonoBehaviour
{
    Transform Icon;
    Transform nameLabel;
    Transform timeLabel;
    Transform xuanZhongEffect;
    UIManager uiManager;
    int objectID;
    public ItemDef itemDef;
    public string itemFormulaKey;
    bool isTiejiang;
    ZhizaoUI zhizaoUI;

	void Start () 
    {
       
	}
	
	void Update () 
    {
        
	}

    public void Init(int id,string p_ItemFormula = "")
    {
        uiManager = GameSetting.uiManager;

        if (UIManager.InitUIObject(transform, ref Icon, "Icon"))
        {
        }
        if (UIManager.InitUIObject(transform, ref nameLabel, "NameLabel"))
        {
        }
        if (UIManager.InitUIObject(transform, ref timeLabel, "TimeLabel"))
        {
        }
        // The selection highlight starts off, but only when the child exists; later
        // SetXuanZhongEffect calls dereference the field without a check.
        if (UIManager.InitUIObject(transform, ref xuanZhongEffect, "XuanZhongEffect"))
        {
            SetXuanZhongEffect(false);
        }
        UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(ClickPeifangObject);
        // This depends on the exact hierarchy depth: the ZhizaoUI must sit on the fourth ancestor.
        // If it does not, an error is logged and every later click throws NullReferenceException
        // when it reads isTieJiang.
        zhizaoUI = transform.parent.parent.parent.parent.GetComponent<ZhizaoUI>();
        if (zhizaoUI == null)
        {
            Debug.LogError("zhizaoUI is null!!");
        }
        objectID = id;
        itemFormulaKey = p_ItemFormula;

        // ResetUI dereferences the result, so an id with no item definition throws here.
        itemDef = ItemConfig.GetDefinition(objectID);
        ResetUI(itemDef);
    }

    public void SetNameLabel(string text)
    {
        UIManager.SetUIObjectText(ref nameLabel, text);
    }

    public void SetTimeLabelTime(int sec)
    {
        // Appends the seconds unit to the number, so 30 shows as "30秒".
        UIManager.SetUIObjectText(ref timeLabel, sec.ToString() + "秒");
    }

    public void SetIconSprite(string spriteName)
    {
        UIManager.SetUIObjectSpriteName(ref Icon, spriteName);
    }

    /// <summary>
    /// 设置选中效果
    /// </summary>
    /// <param name="l_XuanZhongState"></param>
    public void SetXuanZhongEffect(bool l_XuanZhongState = false)
    {
        xuanZhongEffect.gameObject.SetActive(l_XuanZhongState);
    }

    private void ResetUI(ItemDef def)
    {
        SetNameLabel(def.itemName);
        SetTimeLabelTime(def.createTime);
        UIManager.SetUIObjectSpriteName(ref Icon, def.spriteName);
    }

    public ItemDef GetObjectDef()
    {
        return itemDef;
    }

    private void ClickPeifangObject(GameObject button)
    {
        // Passes this entry to the shared UIManager together with the recipe panel's isTieJiang
        // flag.
        uiManager.ClickPeifangObject(this, zhizaoUI.isTieJiang);
    }
}
