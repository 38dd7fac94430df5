using UnityEngine;
using System.Collections.Generic;

public class DropItemManager : MonoBehaviour
{
	[HideInInspector]
	public GameObject m_DropItemPrefab;

	[HideInInspector]
	public GameObject m_DropTextPrefab;

	[HideInInspector]
	public GameObject m_DropCritTextPrefab;

	[HideInInspector]
	public List<DropItemPrefabLogic> dropItemList;

	[HideInInspector]
	public List<DropItemPrefabLogic> dropTextList;

	private List<DropItemPrefabLogic> deleteMessageList;

	private List<string> deleteTextList;

	public void update()
	{
		foreach (DropItemPrefabLogic current in this.dropItemList)
		{
			current.update();
		}
		foreach (DropItemPrefabLogic current2 in this.dropTextList)
		{
			current2.update();
		}
		foreach (DropItemPrefabLogic current3 in this.deleteMessageList)
		{
			if (!this.dropItemList.Contains(current3))
			{
				this.deleteMessageList.Remove(current3);
				break;
			}
			foreach (DropItemPrefabLogic current4 in this.dropItemList)
			{
				if (!(current4 == null) && current4.m_DropItemDef != null && current4 == current3 && (current4.m_DropItemState == "ClickEffectFinish" || current4.m_DropItemState == "TimeUpEffectFinish"))
				{
					NGUITools.Destroy(current4.gameObject);
					this.dropItemList.Remove(current4);
					this.deleteMessageList.Remove(current4);
					break;
				}
				if (!(current4 == null) && current4.m_DropItemDef == null)
				{
					if (current4.m_DropItemState == "ClickEffectFinish" || current4.m_DropItemState == "TimeUpEffectFinish")
					{
						NGUITools.Destroy(current4.gameObject);
						this.dropItemList.Remove(current4);
						this.deleteMessageList.Remove(current4);
						break;
					}
				}
			}
			break;
		}
		foreach (string current5 in this.deleteTextList)
		{
			foreach (DropItemPrefabLogic current6 in this.dropTextList)
			{
				if (!(current6 == null) && current6.m_DropText.text == current5 && (current6.m_DropItemState == "ClickEffectFinish" || current6.m_DropItemState == "TimeUpEffectFinish"))
				{
					NGUITools.Destroy(current6.gameObject);
					this.dropTextList.Remove(current6);
					break;
				}
			}
		}
		this.deleteTextList.Clear();
	}

	public void Init()
	{
		this.m_DropItemPrefab = (GameObject)Resources.Load("Prefab/DropItemPrefab");
		this.m_DropTextPrefab = (GameObject)Resources.Load("Prefab/DropAttackValue");
		this.m_DropCritTextPrefab = (GameObject)Resources.Load("Prefab/DropCritValue");
		this.dropItemList = new List<DropItemPrefabLogic>();
		this.dropTextList = new List<DropItemPrefabLogic>();
		this.deleteMessageList = new List<DropItemPrefabLogic>();
		this.deleteTextList = new List<string>();
	}

	public void CreateDropItem(int p_ItemID, GameObject p_DropPosBoj, string p_DropItemType = "", bool p_IsShopEffect = false)
	{
		GameObject gameObject = null;
		if (p_ItemID == 999)
		{
			gameObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
			gameObject.GetComponent<DropItemPrefabLogic>().InitCustomer("Gold", p_DropPosBoj, p_DropItemType, p_IsShopEffect);
			this.dropItemList.Add(gameObject.GetComponent<DropItemPrefabLogic>());
			return;
		}
		if (p_ItemID == 888)
		{
			gameObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
			gameObject.GetComponent<DropItemPrefabLogic>().InitCustomer("gemstone", p_DropPosBoj, p_DropItemType, p_IsShopEffect);
			this.dropItemList.Add(gameObject.GetComponent<DropItemPrefabLogic>());
			return;
		}
		ItemDef definition = ItemConfig.GetDefinition(p_ItemID);
		if (definition == null)
		{
			return;
		}
		gameObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
		gameObject.GetComponent<DropItemPrefabLogic>().Init(definition, p_DropPosBoj, p_DropItemType, p_IsShopEffect);
		this.dropItemList.Add(gameObject.GetComponent<DropItemPrefabLogic>());
	}

	public void CreateDropText(string p_Text, GameObject p_DropPosBoj, string p_DropItemType, bool p_IsShopEffect = false, bool p_IsCrit = false)
	{
		GameObject gameObject = null;
		if (p_DropPosBoj == null || this.dropItemList == null)
		{
			return;
		}
		if (p_IsCrit)
		{
			gameObject = NGUITools.AddChild(base.gameObject, this.m_DropCritTextPrefab);
		}
		else
		{
			gameObject = NGUITools.AddChild(base.gameObject, this.m_DropTextPrefab);
		}
		gameObject.GetComponent<DropItemPrefabLogic>().Init(p_Text, p_DropPosBoj, p_DropItemType, p_IsShopEffect);
		this.dropTextList.Add(gameObject.GetComponent<DropItemPrefabLogic>());
	}

	public void DestroyItem(DropItemPrefabLogic p_DestroyLogic)
	{
		this.deleteMessageList.Add(p_DestroyLogic);
	}

	public void RemoveAllDropItem()
	{
		foreach (DropItemPrefabLogic current in this.dropItemList)
		{
			NGUITools.Destroy(current.gameObject);
		}
		this.dropItemList.Clear();
	}

	public void DestroyTextItem(string p_DestroyText)
	{
		this.deleteTextList.Add(p_DestroyText);
	}

	public void ResetDropItemActive(string p_DropItemType)
	{
		foreach (DropItemPrefabLogic current in this.dropItemList)
		{
			current.SetItemActive(p_DropItemType);
		}
	}
}
