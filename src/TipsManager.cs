/*
 * Keeps two stacks of floating tips, normal and skill, each with its own list and prefab.
 * CreateTip instantiates a tip under this object and gives it an ID one above the largest in its
 * list. It then sets text and depth, and CheckMessageLogicState re-arranges the whole list: the
 * newest stays, older ones rise, and those far enough down fade out. Each tip calls DestroyItem
 * when its position tween ends, which removes it by ID. Init must run before CreateTip, as only
 * Init creates the lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipsManager : MonoBehaviour {

	public GameObject m_TipPrefab;
	public GameObject m_TipPrefabSkill;

	public int m_TipsCount = 10;

	private GameObject currentTip;
	private List<GameObject> m_TipsList;
	private List<GameObject> m_SkillTipsList;

	void Start () {
	}
	
	/// <summary>
	/// 初始化信息框
	/// </summary>
	public void Init()
	{
		m_TipsList = new List<GameObject>();
		m_SkillTipsList = new List<GameObject>();
	}

	void Update()
	{
		// Only this object's own layer is reset, not its children.
		this.CheckLayer(this.gameObject);
	}
	
	void CheckLayer(GameObject p_Obj)
	{
		if(p_Obj != null && p_Obj.layer != GameSetting.LAYER_LOADING)
		{
			p_Obj.layer = GameSetting.LAYER_LOADING;
		}
	}

	/// <summary>
	/// 创建一个Clone的信息体
	/// </summary>
	/// <param name="p_TipText">P_ tip text.</param>
	public void CreateTip(string p_TipText, string p_TipType = "normal")
	{
		List<GameObject> tempTargetList = null;
		GameObject tempTargetPrefab = null;
		if(p_TipType == "normal")
		{
			tempTargetPrefab = m_TipPrefab;
			tempTargetList = m_TipsList;
		}
		else if(p_TipType == "skill")
		{
			tempTargetPrefab = m_TipPrefabSkill;
			tempTargetList = m_SkillTipsList;
		}
		else
		{
			Debug.LogError("tips类型出错:" + p_TipType);
			return;
		}

		// A destroyed entry still in the list reads as null here and stops the new tip from being
		// created at all.
		foreach(GameObject tempObj in tempTargetList)
		{
			if(tempObj == null)
			{
				return;
			}
		}

		int messageID = -1;
		currentTip = NGUITools.AddChild(this.gameObject,tempTargetPrefab);

		tempTargetList.Add(currentTip);

		// The new tip is already listed but still has tipId 0, so it cannot raise the maximum; the
		// first tip gets 2, and with IDs 2 and 3 present the next gets 4.
		messageID = GetMaxIndex(tempTargetList) + 1;
		currentTip.GetComponent<TipItemLogic>().Init(messageID,p_TipType);
		currentTip.GetComponent<TipItemLogic>().SetTipLabel(p_TipText);
		currentTip.GetComponent<TipItemLogic>().SetDepth(messageID);

		CheckMessageLogicState(tempTargetList);
		return;
	}

	int GetMaxIndex(List<GameObject> p_TargetList)
	{
		// The floor of 1 covers empty lists and lists whose IDs are all lower.
		int tempMaxIndex = 1;
		foreach(GameObject tempItem in p_TargetList)
		{
			if(tempItem.GetComponent<TipItemLogic>().tipId > tempMaxIndex)
			{
				tempMaxIndex = tempItem.GetComponent<TipItemLogic>().tipId;
			}
		}
		return tempMaxIndex;
	}

	public void DestroyItem(int l_ItemTipLogicID,string p_TipType)
	{
		List<GameObject> tempTargetList = null;
		if(p_TipType == "normal")
		{
			tempTargetList = m_TipsList;
		}
		else if(p_TipType == "skill")
		{
			tempTargetList = m_SkillTipsList;
		}
		else
		{
			Debug.LogError("tips类型出错:" + p_TipType);
			return;
		}

		// Returns right after Remove, so the loop never continues over the changed list; only the
		// first match is removed.
		foreach(GameObject tempItemTip in tempTargetList)
		{
			if(tempItemTip.GetComponent<TipItemLogic>().tipId == l_ItemTipLogicID)
			{
				NGUITools.Destroy(tempItemTip);
				tempTargetList.Remove(tempItemTip);
				return;
			}
		}
	}

	/// <summary>
	/// 只做开始播放动画
	/// </summary>
	/// <param name="m_TipText">M_ tip text.</param>
	public void ResetItemEffect(TipItemLogic p_ResetItemLogic, string m_TipText)
	{
		// SetTipLabel multiplies the tween durations again on each reset.
		p_ResetItemLogic.GetComponent<TipItemLogic>().SetTipLabel(m_TipText);
		p_ResetItemLogic.GetComponent<TipItemLogic>().StartEffect();
	}

	/// <summary>
	/// 检查当前TIPS的逻辑状态
	/// </summary>
	private void CheckMessageLogicState(List<GameObject> p_TargetList)
	{
		if(p_TargetList == null || p_TargetList.Count == 0)
		{
			return;
		}

		int currentForIndex = 0;
		int tipsListCount = 0;
		currentForIndex = 0;
		tipsListCount = 0;

		foreach(GameObject tempItem in p_TargetList)
		{
			if(tempItem != null)
			{
				tipsListCount ++;
			}
		}

		// currentForIndex is the 1-based position among non-null tips, oldest first, so
		// tipsListCount - currentForIndex counts the newer tips after this one.
		foreach(GameObject tempItem in p_TargetList)
		{
			if(tempItem == null)
			{
				continue;
			}
			currentForIndex ++;
			TipItemLogic tempItemTip = tempItem.GetComponent<TipItemLogic>();
			if(tempItem.GetComponent<TipItemLogic>().isDestroy)
			{
				continue;
			}
			if(tipsListCount - currentForIndex == 0)
			{
				continue;
			}
			// With no null entries, p_TargetList[currentForIndex - 1] is the current tip itself. A
			// tip with exactly three newer ones therefore rises unless it is the oldest, and then
			// it fades. With five tips: 1 fades (four newer), 2, 3 and 4 rise, and 5 is untouched.
			if(tipsListCount - currentForIndex == 3)
			{
				if(currentForIndex - 1 > 0 && !p_TargetList[currentForIndex - 1].GetComponent<TipItemLogic>().isDestroy)
				{
					tempItemTip.StartUpEffect();
				}
				else if(!p_TargetList[currentForIndex - 1].GetComponent<TipItemLogic>().isDestroy)
				{
					tempItem.GetComponent<TipItemLogic>().StartDestroyEffect();
				}
			}
			else if(tipsListCount - currentForIndex > 3)
			{
				tempItem.GetComponent<TipItemLogic>().StartDestroyEffect();
			}
			else
			{
				tempItemTip.StartUpEffect();
			}
		}
	}
}
