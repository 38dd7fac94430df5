/*
 * One slot in a crafting-draw panel that shows an item icon and count, used for the smithy or the
 * alchemy panel. Init binds the slot to an item and finds its parent YaojiangLogic. Clicks play a
 * sound and then report to the parent according to m_PrefabType. The count can change through
 * AddItemNum, and SetItemActive hides the slot visually.
 */
using UnityEngine;

public class YaojiangItemPrefabLogic : MonoBehaviour
{
    private Transform m_ItemLabel;

    private Transform m_ItemBack;

    private Transform m_ItemIcon;

    [HideInInspector]
    public int m_ItemNum;

    [HideInInspector]
    public ItemDef m_YaojiangItemDef;

    /// <summary>
    /// Init resets this to true.
    /// </summary>
    public bool m_ItemActiveState = true;

    private YaojiangLogic m_ParentYaojiangLogic;
    /// <summary>
    /// Selects the click behaviour: "item", "finish", "peifang1", "peifang2" or "peifang3".
    /// </summary>
    public string m_PrefabType = "item";


    public void Init(ItemDef p_ItemDef, int p_ItemNumber,bool isTieJiang)
    {
        m_ItemLabel = transform.FindChild("ItemLabel");
        m_ItemIcon = this.transform;
        m_ItemActiveState = true;

		// The parent is looked up once, so only the first Init's isTieJiang decides which panel
		// the slot reports to.
		if (m_ParentYaojiangLogic == null)
        {
			if(isTieJiang){
           	 	m_ParentYaojiangLogic = GameObject.Find("UIManager").transform.FindChild("YaojiangPanel").GetComponent<YaojiangLogic>();
			}else{
				m_ParentYaojiangLogic = GameObject.Find("UIManager").transform.FindChild("LianJinYaoJiangPanel").GetComponent<YaojiangLogic>();
			}
        }
        GameObject clickGameObject = this.gameObject;

        UIEventListener.Get(clickGameObject).onClick = ClickYaoJiangItem;

        // A null item empties the slot, but the click handler stays registered.
        if (p_ItemDef == null)
        {
            ClearYaojiangItemPrefab();
            return;
        }

        if (p_ItemDef != null && this.transform.GetComponent<ItemInfoListener>() != null)
        {
            this.transform.GetComponent<ItemInfoListener>().Init(p_ItemDef);
        }
        m_YaojiangItemDef = p_ItemDef;
        m_ItemNum = p_ItemNumber;

        if (this.m_ItemLabel != null)
        {
            // Hidden first; SetItemNum shows it again because the count text is never empty.
            this.m_ItemLabel.gameObject.SetActive(false);
        }
        SetItemNum(m_ItemNum.ToString());
        SetItemIcon(p_ItemDef.spriteName);
    }

    /// <summary>
    /// Refuses to go below zero: with 2 items, AddItemNum(-3) returns false and changes nothing,
    /// while AddItemNum(-2) leaves 0.
    /// </summary>
    public bool AddItemNum(int p_ItemNum = 1)
    {
        if (m_ItemNum + p_ItemNum < 0)
        {
            return false;
        }
        m_ItemNum += p_ItemNum;
        SetItemNum(m_ItemNum.ToString());
        return true;
    }

    public void SetItemNum(string text)
    {
        if (m_ItemLabel == null)
        {
            return;
        }

        // An empty text hides the label, which is how cleared slots show no count.
        if (string.IsNullOrEmpty(text))
        {
            m_ItemLabel.gameObject.SetActive(false);
        }
        else
        {
            m_ItemLabel.gameObject.SetActive(true);
        }
        UIManager.SetUIObjectText(ref m_ItemLabel, text);
    }

    public void SetItemIcon(string spriteName)
    {
        UIManager.SetUIObjectSpriteName(ref m_ItemIcon, spriteName);
    }

    /// <summary>
    /// Keeps m_ItemNum, so a later AddItemNum continues from the old count.
    /// </summary>
    public void ClearYaojiangItemPrefab()
    {
        m_YaojiangItemDef = null;
        SetItemNum(string.Empty);
        SetItemIcon(string.Empty);


    }
        
    public void ClickYaoJiangItem(GameObject button)
    {
        if (m_ParentYaojiangLogic != null)
        {
			// Sound depends on the parent panel type, and it plays even for prefab types that send
			// no message.
			if(m_ParentYaojiangLogic.IsTieJiang){
				GameSetting.gameManager.soundManager.AddSound ("shop");
			}else{
                //点击炼金材料选择音效 所有NPC
				GameSetting.gameManager.soundManager.AddSound ("potSelect");
			}
            if (m_PrefabType == "item")
            {
                m_ParentYaojiangLogic.ChildSendMessage(this, YaojiangLogic.SCROLLEVENTTYPE_ITEM);
            }
            else if (m_PrefabType == "finish")
            {
                // A finish slot responds only when it holds an item and the parent state is
                // "finish"; it then spawns a drop item before notifying the parent.
                if (this.m_YaojiangItemDef == null || m_ParentYaojiangLogic.m_YaojiangState != "finish")
                {
                    return;
                }
                GameSetting.uiManager.dropItemManager.CreateDropItem(this.m_YaojiangItemDef.id, base.gameObject, "yaojiang");
                KuangPrefabLogic.SendBuyKuangSound();
                m_ParentYaojiangLogic.ChildSendMessage(this, YaojiangLogic.SCROLLEVENTTYPE_FINISH);
            }else if(m_PrefabType == "peifang1")
            {
                m_ParentYaojiangLogic.ChildSendMessage(this, YaojiangLogic.SCROLLEVENTTYPE_PEIFANG1);
            }
            else if (m_PrefabType == "peifang2")
            {
                m_ParentYaojiangLogic.ChildSendMessage(this, YaojiangLogic.SCROLLEVENTTYPE_PEIFANG2);
            }
            else if (m_PrefabType == "peifang3")
            {
                m_ParentYaojiangLogic.ChildSendMessage(this, YaojiangLogic.SCROLLEVENTTYPE_PEIFANG3);
            }
        }
        else
        {
            Debug.LogError("m_ParentYaojiangLogic is null!!");
        } 
    }


    /// <summary>
    /// Only alpha changes, so a hidden slot keeps its GameObject active.
    /// </summary>
    public void SetItemActive(bool p_ActiveState)
    {
        this.m_ItemActiveState = p_ActiveState;
        if (m_ItemActiveState)
        {
           this.m_ItemIcon.GetComponent<UIWidget>().alpha = 1.0f;
        }
        else
        {
           this.m_ItemIcon.GetComponent<UIWidget>().alpha = 0.0f;         
        }
    }
}
