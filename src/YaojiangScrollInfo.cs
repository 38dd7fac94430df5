/*
 * Runs a lottery-style scrolling strip of item cells. Init fills the grid with
 * YaojiangLogic.SCROLL_COUNT cells: the first is always the target item and the rest are weighted
 * random picks among CaiLiao items. It then resets the scroll position. Start sets the effect
 * deadlines, and Update, when called each frame, nudges the scroll view every INTERVAL_TIME and
 * calls Finish once SCROLLEFFECT_TIME has passed and the centered cell is the target. Finish
 * recenters the grid and sets m_ScrollState from "start" to "finish", and Update later turns it to
 * "stop"; Clear only acts in "stop".
 */
using UnityEngine; using System.Collections; using System.Collections.Generic;
//这个类是用来管理抽奖随机显示的图片的
public class YaojiangScrollInfo
{
	public UIScrollView m_ScrollView;
	public UICenterOnChild m_Grid;
	
	public float m_EffectFinishTime;
	public float m_EffectIntervalTime;
	public float m_EffectToStopTime;
	public float m_CenterOnTime;
	
	public bool m_EffectSwitch;
	public GameObject m_ItemPrefab;
	
	public List<YaojiangScrollItemPrefabLogic> m_ScrollItemList;
	public ItemDef m_TargetItem;
	/// <summary>
	/// Holds "stop", "start" or "finish"; Clear and Update compare against these exact strings.
	/// </summary>
	public string m_ScrollState;
	
	public YaojiangScrollInfo(UIScrollView p_ScrollView,UICenterOnChild p_Grid)
	{
		m_ScrollView = p_ScrollView;
		m_Grid = p_Grid;
	}
	public void Clear()
	{
		//清除所有没用的物件
		if(m_ScrollState != "stop")
		{
			// Returns while a spin or its settling phase is running, so cells under the scroll
			// view are not destroyed mid-animation.
			return ;
		}
		foreach(YaojiangScrollItemPrefabLogic g in m_ScrollItemList)
		{
			NGUITools.Destroy(g.gameObject);
		}
		m_ScrollItemList.Clear();
		m_EffectSwitch= false;
	}
	
	public void Init(ItemDef p_PeifangItem)
	{
		m_EffectSwitch= false;
		m_TargetItem = p_PeifangItem;
		// The list is created on the first Init; later calls destroy the previous cells first, so
		// the grid does not keep old children.
		if(m_ScrollItemList == null)
		{
			m_ScrollItemList = new List<YaojiangScrollItemPrefabLogic>();
		}
		else
		{
			foreach(YaojiangScrollItemPrefabLogic g in m_ScrollItemList)
			{
				NGUITools.Destroy(g.gameObject);
			}
			m_ScrollItemList.Clear();
		}
		m_EffectFinishTime	= 0.0f;
		m_EffectIntervalTime 	= 0.0f;
		m_EffectToStopTime	= 0.0f;
		m_CenterOnTime	= 0.0f;
		// Init leaves the state at "stop", so Clear works before Start is ever called.
		m_ScrollState = "stop";
		if(m_ItemPrefab == null)
		{
			m_ItemPrefab = (GameObject)Resources.Load("Prefab/YaojiangScrollItem");
		}
		ItemDef tempCaiLiao = null;
		// Running total for the weighted pick; it is reset for each slot.
		float tempCurrentPercent = 0;
		for(int v = 0;v < YaojiangLogic.SCROLL_COUNT;v++)
		{                                                   // 挨个把中选菜单添加进去
			tempCurrentPercent= 0;
			if(v == 0)   // 第一位的一定是指定的菜
			{
				AddYaojiangItemSpacePrefab(m_TargetItem.id);
			}
			else
			{
				int tempCount = 0;
				foreach(ItemDef i in ItemConfig.defs.Values)
				{    
					if(i.itemType == EnumType.ItemType.CaiLiao)
					{
						tempCaiLiao = i;
						int tempHaveRate = UnityEngine.Random.Range(0,100);
						// Each CaiLiao item adds 100/defs.Count to the total, and the first whose
						// truncated total reaches a 0..99 draw wins. Example with 50 defs: each
						// adds 2; a draw of 7 is reached at the 4th CaiLiao, where the total is 8.
						// Non-CaiLiao defs still count in defs.Count but add nothing.
						float tempNowRate = 100f/ItemConfig.defs.Count;     // 用浮点数计算，避免向下取整为0
						tempCurrentPercent = tempCurrentPercent + tempNowRate;
						// tempCount counts every def, so reaching Count-1 forces a pick at the
						// last def; this gives each slot exactly one cell.
						if(tempCount == ItemConfig.defs.Count-1 || (int)tempCurrentPercent >= tempHaveRate)
						{
							AddYaojiangItemSpacePrefab(i.id);
							tempCount++;
							break;
						}
					}
					else
					{
						// When the last def is not CaiLiao, the slot falls back to the last
						// CaiLiao item seen.
						if(tempCount == ItemConfig.defs.Count-1)
						{
							AddYaojiangItemSpacePrefab(tempCaiLiao.id);
							tempCount++;
							break;	
						}
					}
					tempCount++;					
				}
			}
		}
		// After the children are added, UIWrapContent reorders them and the view returns to its
		// starting position.
		m_Grid.transform.GetComponent<UIWrapContent>().SortBasedOnScrollMovement();
		m_ScrollView.ResetPosition();
	}
	
	public void Start()
	{
		if(!m_EffectSwitch)
		{
			// Deadlines are absolute Time.time values that Update compares against. The
			// m_EffectSwitch guard keeps a repeated Start from resetting the timers or replaying
			// the sound.
			m_EffectFinishTime  	= Time.time + YaojiangLogic.SCROLLEFFECT_TIME;
			m_EffectIntervalTime 	= Time.time + YaojiangLogic.INTERVAL_TIME;
			m_EffectSwitch			= true;
			m_ScrollState = "start";
			//播放音效
			GameSetting.gameManager.soundManager.AddSound("choujiang",true);
			
			
		}
	}
	
	public void Update()
	{
		if(m_EffectSwitch)
		{
			if(Time.time >= m_EffectIntervalTime)
			{
				// Rescheduling from the current time means a late frame delays the later pulses
				// instead of bunching them.
				m_EffectIntervalTime = Time.time + YaojiangLogic.INTERVAL_TIME;
				m_Grid.Recenter();
				m_ScrollView.Scroll(YaojiangLogic.SCROLL_STRENGTH);
			}
			// Stopping needs both the minimum spin time and the target centered, matched by the
			// cell name set in AddYaojiangItemSpacePrefab. The spin therefore continues past
			// SCROLLEFFECT_TIME until the target lands.
			if(m_TargetItem!=null && Time.time >= m_EffectFinishTime && m_Grid.centeredObject.name == m_TargetItem.id.ToString())	
			{
				Finish();
			}
		}
		// In "finish", CenterOn repeats each frame until m_CenterOnTime. Once m_EffectToStopTime
		// passes, the first branch wins and the state becomes "stop".
		if(m_ScrollState == "finish" && Time.time > m_EffectToStopTime)
		{
			m_ScrollState = "stop";
		}
		else if(m_ScrollState == "finish" && Time.time < m_CenterOnTime)
		{
			m_Grid.CenterOn();
		}
	}
	
	public void Finish()
	{
		m_EffectSwitch= false;
		GameSetting.gameManager.soundManager.AddSound("choujiangStop",true);
		m_Grid.CenterOn();
		m_ScrollState = "finish";
		m_CenterOnTime = Time.time + YaojiangLogic.SCROLLCENTERONTIME;
		m_EffectToStopTime = Time.time + YaojiangLogic.SCROLLFINISH_TIME;
	}
	
	public void AddYaojiangItemSpacePrefab(int p_ItemID=0)
	{
		GameObject temp 	= NGUITools.AddChild(m_Grid.gameObject,m_ItemPrefab);
		// The cell is named with the item id so Update can find the target. Id 0 makes an empty
		// cell through Init(null).
		temp.name = p_ItemID.ToString();
		YaojiangScrollItemPrefabLogic tempPrefab = temp.GetComponent<YaojiangScrollItemPrefabLogic>();
		if(p_ItemID != 0)
		{
			ItemDef tempItemdef = ItemConfig.GetDefinition(p_ItemID); 
			tempPrefab.Init(tempItemdef);
		}
		else
		{
			tempPrefab.Init(null);
		}
		m_ScrollItemList.Add(tempPrefab);
	}
}
