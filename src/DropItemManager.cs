/*
 * Owns the floating item pickups and text labels that appear as NGUI children of this object. Init
 * loads the prefabs and lists; CreateDropItem and CreateDropText instantiate a prefab, initialize
 * its DropItemPrefabLogic and track it. The lowercase update must be called each frame from
 * outside: it ticks every tracked object, then works through deletion requests that the objects
 * post through DestroyItem and DestroyTextItem when their effects finish. Destruction and list
 * removal happen together here, so the tracking lists stay in step with the scene.
 */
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
		foreach (DropItemPrefabLogic dropItem in this.dropItemList)
		{
			dropItem.update();
		}
		foreach (DropItemPrefabLogic dropText in this.dropTextList)
		{
			dropText.update();
		}
		// Only the first queued item is looked at per call: one no longer in the list is dropped
		// from the queue, a finished one is destroyed and dropped, and an unfinished one waits for
		// a later frame. Each break leaves the loop right after a Remove, so no enumerator
		// continues over a changed list.
		foreach (DropItemPrefabLogic queuedItem in this.deleteMessageList)
		{
			if (!this.dropItemList.Contains(queuedItem))
			{
				this.deleteMessageList.Remove(queuedItem);
				break;
			}
			foreach (DropItemPrefabLogic dropItem in this.dropItemList)
			{
				if (!(dropItem == null) && dropItem.m_DropItemDef != null && dropItem == queuedItem && (dropItem.m_DropItemState == "ClickEffectFinish" || dropItem.m_DropItemState == "TimeUpEffectFinish"))
				{
					NGUITools.Destroy(dropItem.gameObject);
					this.dropItemList.Remove(dropItem);
					this.deleteMessageList.Remove(dropItem);
					break;
				}
				if (!(dropItem == null) && dropItem.m_DropItemDef == null)
				{
					if (dropItem.m_DropItemState == "ClickEffectFinish" || dropItem.m_DropItemState == "TimeUpEffectFinish")
					{
						NGUITools.Destroy(dropItem.gameObject);
						this.dropItemList.Remove(dropItem);
						this.deleteMessageList.Remove(dropItem);
						break;
					}
				}
			}
			break;
		}
		// Texts are queued by label string, so the first finished text whose label matches is
		// destroyed; the queue is cleared every call, so a match that is not finished yet is not
		// retried.
		foreach (string queuedText in this.deleteTextList)
		{
			foreach (DropItemPrefabLogic dropText in this.dropTextList)
			{
				if (!(dropText == null) && dropText.m_DropText.text == queuedText && (dropText.m_DropItemState == "ClickEffectFinish" || dropText.m_DropItemState == "TimeUpEffectFinish"))
				{
					NGUITools.Destroy(dropText.gameObject);
					this.dropTextList.Remove(dropText);
					break;
				}
			}
		}
		this.deleteTextList.Clear();
	}

	/// <summary>
	/// Must run before any other call: it loads the three prefabs and creates all four lists.
	/// </summary>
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
		GameObject dropObject = null;
		// IDs 999 and 888 skip the item table and use the Gold and gemstone sprites; any other ID
		// missing from ItemConfig creates nothing.
		if (p_ItemID == 999)
		{
			dropObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
			dropObject.GetComponent<DropItemPrefabLogic>().InitCustomer("Gold", p_DropPosBoj, p_DropItemType, p_IsShopEffect);
			this.dropItemList.Add(dropObject.GetComponent<DropItemPrefabLogic>());
			return;
		}
		if (p_ItemID == 888)
		{
			dropObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
			dropObject.GetComponent<DropItemPrefabLogic>().InitCustomer("gemstone", p_DropPosBoj, p_DropItemType, p_IsShopEffect);
			this.dropItemList.Add(dropObject.GetComponent<DropItemPrefabLogic>());
			return;
		}
		ItemDef definition = ItemConfig.GetDefinition(p_ItemID);
		if (definition == null)
		{
			return;
		}
		dropObject = NGUITools.AddChild(base.gameObject, this.m_DropItemPrefab);
		dropObject.GetComponent<DropItemPrefabLogic>().Init(definition, p_DropPosBoj, p_DropItemType, p_IsShopEffect);
		this.dropItemList.Add(dropObject.GetComponent<DropItemPrefabLogic>());
	}

	public void CreateDropText(string p_Text, GameObject p_DropPosBoj, string p_DropItemType, bool p_IsShopEffect = false, bool p_IsCrit = false)
	{
		GameObject dropObject = null;
		// A null dropItemList means Init has not run yet.
		if (p_DropPosBoj == null || this.dropItemList == null)
		{
			return;
		}
		if (p_IsCrit)
		{
			dropObject = NGUITools.AddChild(base.gameObject, this.m_DropCritTextPrefab);
		}
		else
		{
			dropObject = NGUITools.AddChild(base.gameObject, this.m_DropTextPrefab);
		}
		dropObject.GetComponent<DropItemPrefabLogic>().Init(p_Text, p_DropPosBoj, p_DropItemType, p_IsShopEffect);
		this.dropTextList.Add(dropObject.GetComponent<DropItemPrefabLogic>());
	}

	public void DestroyItem(DropItemPrefabLogic p_DestroyLogic)
	{
		this.deleteMessageList.Add(p_DestroyLogic);
	}

	/// <summary>
	/// Destroys items at once, leaving texts and the deletion queue as they are.
	/// </summary>
	public void RemoveAllDropItem()
	{
		foreach (DropItemPrefabLogic dropItem in this.dropItemList)
		{
			NGUITools.Destroy(dropItem.gameObject);
		}
		this.dropItemList.Clear();
	}

	public void DestroyTextItem(string p_DestroyText)
	{
		this.deleteTextList.Add(p_DestroyText);
	}

	/// <summary>
	/// Shows only items of the given type and hides the rest; texts are untouched.
	/// </summary>
	public void ResetDropItemActive(string p_DropItemType)
	{
		foreach (DropItemPrefabLogic dropItem in this.dropItemList)
		{
			dropItem.SetItemActive(p_DropItemType);
		}
	}
}
