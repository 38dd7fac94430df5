/*
 * Sets up one cell of the lottery strip. Init finds the ItemBack child and uses the cell's own
 * transform as the icon. Given an item, it shows the sprite and hooks a click handler; given null,
 * it clears the cell. A click calls ResetPeifang on the YaojiangLogic four parents up, but only
 * while that logic reports "stop".
 */
using UnityEngine; using System.Collections;
//这个类是单个抽奖图级项目预设的逻辑
public class YaojiangScrollItemPrefabLogic : MonoBehaviour
{
	private Transform m_ItemBack;
	private Transform m_ItemIcon;
	
	[HideInInspector]
	public ItemDef m_YaojiangItemDef;
	
	public void Init(ItemDef p_ItemDef)
	{
		if(UIManager.InitUIObject(transform,ref m_ItemBack,"ItemBack"))
		{
		}	
	
		m_ItemIcon = transform;
		

		if(p_ItemDef == null)
		{
			ClearYaojiangItemPrefab();
			return ;
		}
		
		m_YaojiangItemDef = p_ItemDef;
		SetItemIcon(p_ItemDef.spriteName);

		UIEventListener.Get(this.gameObject).onClick = ClickScrollItem;
	}

	public void SetItemIcon(string spriteName)
	{
		UIManager.SetUIObjectSpriteName(ref m_ItemIcon,spriteName);
	}
	
	public void ClearYaojiangItemPrefab()
	{
		m_YaojiangItemDef = null;
		SetItemIcon(string.Empty);
	}
	
	public void ClickScrollItem(GameObject button)
	{
		if(transform.parent.parent.parent.parent.GetComponent<YaojiangLogic>().m_YaojiangState == "stop")
		{
			//转运到目标去
			transform.parent.parent.parent.parent.GetComponent<YaojiangLogic>().ResetPeifang();
		}
	}
}
