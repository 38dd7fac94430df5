/*
 * Runs one crafting station panel, either the forge or the alchemy pot, chosen by the GameObject's
 * name. Init fills a grid of bag slots from PlayerData, and clicks from slot components come in
 * through ChildSendMessage, which moves items between the bag and three formula slots. The start
 * button matches those three items, or the formula shown on three scrolling reels, against
 * ItemFormulaConfig, consumes them and starts a countdown. YaojiangUpdate must run every frame to
 * stagger the reels and tick that countdown until the state goes from "start" to "finish".
 * UIShowLogic restores an unfinished craft saved in PlayerPrefs once, and collecting the result
 * marks that saved record "none".
 */
using UnityEngine;
using System.Collections.Generic;

public class YaojiangLogic : MonoBehaviour {
	public static float SCROLLEFFECT_TIME = 3f;			//滚动动画时间
	public static float INTERVAL_TIME = 0.1f;			//间隔时间
	public static float SCROLL_STRENGTH = 0.6f;			//滚动强弱
	public static int SCROLL_COUNT = 6;					//条滚动
	/// <summary>
	/// YaojiangUpdate uses this as the gap in Time.time between reel starts, so three reels start
	/// at 0, 0.5 and 1.0 seconds.
	/// </summary>
	public static float SCROLLSTARTWAIT_TIME = 0.5f;	//开始滚动时间
	public static float SCROLLFINISH_TIME = 2f;			//滚动时间
	public static float SCROLLCENTERONTIME = 0.5f;		//滚动定位时间
	/// <summary>
	/// Multiplied by GameSetting.TimeSpeed to give the real-time length of one countdown tick; each
	/// tick takes one unit off m_FinishTime.
	/// </summary>
	public static float CREATESEND_TIME = 1f;			//计时器每次响应减少的时间
	
	/// <summary>
	/// ChildSendMessage dispatches on these exact strings, so a changed value must also change
	/// wherever the event is raised.
	/// </summary>
	public static string SCROLLEVENTTYPE_ITEM = "ItemClick";			//滚动物品点击
	public static string SCROLLEVENTTYPE_FINISH = "FinshClick";			//成品点击
	public static string SCROLLEVENTTYPE_PEIFANG1 = "Peifang1";			//配方栏1
	public static string SCROLLEVENTTYPE_PEIFANG2 = "Peifang2";			//配方栏2
	public static string SCROLLEVENTTYPE_PEIFANG3 = "Peifang3";			//配方栏3
	
	/// <summary>
	/// True at once when the live countdown has reached 0 in "start" or the state is "finish".
	/// Otherwise it checks the saved record. Reading it also sets this station's save lock flag in
	/// SaveLoadData as a side effect.
	/// </summary>
	[HideInInspector]
	public bool YaojiangIsComplete
	{
		get
		{
			if( (m_FinishTime < 1f && m_YaojiangState == "start") || m_YaojiangState == "finish" )
			{
				return true;	
			}
			
			string l_SaveKey = string.Empty;
			if(IsTieJiang)
			{
				l_SaveKey = SaveLoadData.YAOJIANGTIEJIANG;
				SaveLoadData.yaojiangSaveLock = true;
			}
			else
			{
				l_SaveKey = SaveLoadData.YAOJIANGLIANJIN;
				SaveLoadData.lianjinyaojiangSaveLock = true;
			}
			
			// Only a saved record still in "init" (not yet restored by UIShowLogic) is checked
			// against the clock; any other saved state counts as not complete.
			if(PlayerPrefs.GetString(l_SaveKey + "State") == "init")
			{
				
			}
			else
			{
				return false;
			}
			int l_Peifang1 = PlayerPrefs.GetInt(l_SaveKey + "Peifang1");
			int l_Peifang2 = PlayerPrefs.GetInt(l_SaveKey + "Peifang2");
			int l_Peifang3 = PlayerPrefs.GetInt(l_SaveKey + "Peifang3");
			long l_SystemTime = long.Parse( PlayerPrefs.GetString(l_SaveKey + "SystemTime") );
			long l_FinishTime = PlayerPrefs.GetInt(l_SaveKey + "FinishTime");
			
			// Remaining = saved duration minus wall-clock time since saving. Example: FinishTime
			// 100, SystemTime 1000, now 1097 gives 100 - 97 = 3, which is within the 5-unit
			// margin, so the craft counts as complete.
			long l_NowTime = l_FinishTime - (GameSetting.GetSystemTime() - l_SystemTime);
			if(l_NowTime <= 5)
			{
				return true;
			}
			return false;
		}
	}
	
	private GameObject m_YaojiangItemPrefab;			//Item预制体
	
	/// <summary>
	/// Number of bag slots in the grid: 130, or the next multiple of 5 above the player's item
	/// count when that count is over 130.
	/// </summary>
	private int MaxYaojiangItemNumber;					//背包道具个数
	
	private Transform m_MainBack;
	private Transform m_StartButton;					//开始按钮
	private UILabel m_StartButtonlabel;					//开始按钮文字
	private Transform m_ShouqiButton;					//收起按钮按钮
	private Transform m_YaojiangItemScrollView;			//背包
	private Transform m_YaojiangGrid;					//背包
	[HideInInspector]
	public string m_CurrentScrollKey;					//当前滚动的道具信息
	private Transform m_FinishTimeLabel;				//计时器文字
	private Transform m_FinishItem;						//产出成品
	[HideInInspector]
	public int m_FinishTime;							//计时器
	
	[HideInInspector]
	public YaojiangItemPrefabLogic m_PeifangItem1;		//配方背包1
	[HideInInspector]
	public YaojiangItemPrefabLogic m_PeifangItem2;		//配方背包2
	[HideInInspector]
	public YaojiangItemPrefabLogic m_PeifangItem3;		//配方背包3
	
	[HideInInspector]
	public GameObject m_EffectRoot 	= null;				//效果
	[HideInInspector]
	public GameObject m_Effect1 	= null;				//铁匠铺烈火效果
	[HideInInspector]
	public GameObject m_Effect2 	= null;				//炼金炉烈火效果
	
	private UIManager uiManager;
	#region internal var
	
	private List<YaojiangItemPrefabLogic> m_YaojiangItemList;			//背包列表
	private string l_TestFormulaKey = string.Empty;
	/// <summary>
	/// -1 means no reel of the current stagger has started yet; otherwise it is the Time.time at
	/// which the next reel starts.
	/// </summary>
	private float l_StartIntervalTime = -1f;							//滚动器每次响应减少的时间
	
	#endregion
	public bool IsTieJiang = false; 									//判断炼金是否是铁匠
		
	/// <summary>
	/// Set by StartScroll; YaojiangUpdate clears it after the last reel has been started.
	/// </summary>
	private bool m_ScrollEffectSwitch = false;							//滚动效果开关
	[HideInInspector]
	public string m_YaojiangState;										//当前锻造状态
	private List<YaojiangScrollInfo> m_ScrollInfoList;					//当前滚动列表
	/// <summary>
	/// Index into m_ScrollInfoList of the next reel to start.
	/// </summary>
	private int l_StartIndex=0;
	
	/// <summary>
	/// GetSystemTime value at the last countdown tick. It lets the countdown catch up on time that
	/// passed without frames.
	/// </summary>
	private long l_StartTime = 0;										//滚动开始时间
	[HideInInspector]
	public float l_CreateTime = -1f;
	
	#region UNITY
	void Start () {
	}
	
	/// <summary>
	/// Only debug keys are handled here. The crafting tick is in YaojiangUpdate, which this class
	/// never calls itself.
	/// </summary>
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.H))
		{		
			Debug.LogError(m_YaojiangState);
		}
		
		if (Input.GetKeyDown(KeyCode.G))
		{		
			ResetPeifang();
		}
		
		if (Input.GetKeyDown(KeyCode.I) && GameManager.CheckDebug())
		{		
			UIManager.FlushRank(ref m_YaojiangGrid, ref m_YaojiangItemScrollView, "no1");
		}
	}
	#endregion
	
	/// <summary>
	/// 锻造界面的Update
	/// </summary>
	public void YaojiangUpdate()
	{
		//滚动更新
		if(m_ScrollInfoList != null)
        {
        	// Reels animate only through this call, so they stay frozen whenever YaojiangUpdate is
        	// not being called.
        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic != null) scrollLogic.Update();
        	}
        }
        
        //检测是否锁定滚动视图
        if(m_ScrollEffectSwitch)
		{			
			// Stagger trace with three reels: the first frame starts reel 0 and sets the index to
			// 1. Each later expiry starts the next reel, 0.5 s apart. When the index reaches 3
			// after reel 2 starts, the sentinel, index and switch all reset.
			if(l_StartIntervalTime < 0)
			{
				l_StartIntervalTime = Time.time + YaojiangLogic.SCROLLSTARTWAIT_TIME;
				m_ScrollInfoList[l_StartIndex].Start();
				++l_StartIndex;
			}
			
			if(l_StartIntervalTime < Time.time)
			{
				l_StartIntervalTime = Time.time + YaojiangLogic.SCROLLSTARTWAIT_TIME;
				m_ScrollInfoList[l_StartIndex].Start();
				++l_StartIndex;
				if(l_StartIndex == m_ScrollInfoList.Count)
				{
					l_StartIntervalTime = -1;
					l_StartIndex = 0;
					m_ScrollEffectSwitch = false;
				}
			}		
			
			
		}
        
        if(m_ScrollInfoList != null)
		{
			bool l_IsScrolled = false;
			
			foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic.m_ScrollState != "stop")
        		{
        			l_IsScrolled = true;
        		}
        	}
        	
        	// ClickShouqiButton sets m_IsScaling when the reels start. It is released here only
        	// once every reel reports "stop".
        	if( (!l_IsScrolled) && GameSetting.uiManager.m_IsScaling )
			{
				GameSetting.uiManager.m_IsScaling = false;
			}
			
		}
        
        
        //计时器更新和检测锻造状态
        if(m_YaojiangState == "start")
        {
        	
        	// Keeps the village furnace animation in step with a running forge craft. The pot
        	// panel never switches it on, but it is switched off in the else branch for the forge
        	// only.
        	if(!GameSetting.gameManager.senceManager.m_VillageManager.m_FurnaceAnimationSwitch && IsTieJiang)
        	{
        		GameSetting.gameManager.senceManager.m_VillageManager.SetVillageFurnaceAnimationState(true);
        	}
        	
        	// The first tick of a craft lands one tick length after the state became "start".
        	if(l_CreateTime < 0)
        	{
        		l_CreateTime = Time.time + CREATESEND_TIME * GameSetting.TimeSpeed;
        	}

        	if(Time.time > l_CreateTime)
        	{
        		l_CreateTime = Time.time + CREATESEND_TIME * GameSetting.TimeSpeed;
				m_FinishTime--;
				// A craft finishes when the per-tick decrement brings the timer to 0 or below. The
				// result icon is then shown, the button label reset, the effect enabled and the
				// state set to "finish".
				if(m_FinishTime <= 0)
				{
					m_FinishTime = 0;
					YaojiangItemPrefabLogic l_YaojiangItemPrefab = m_FinishItem.GetComponent<YaojiangItemPrefabLogic>();
					l_YaojiangItemPrefab.SetItemActive(true);
					l_YaojiangItemPrefab.SetItemIcon(l_YaojiangItemPrefab.m_YaojiangItemDef.spriteName);
					m_YaojiangState = "finish";
					m_StartButtonlabel.text = LanguageConfig.GetLanguageDefText("choujiangStartButton");
					m_EffectRoot.SetActive(true);
				}
        		
        		// Catch-up for long gaps, such as a paused app. Example: timer 100, 60 units
        		// passed since the last tick. The decrement gives 99, then this gives 39. The
        		// finish check above runs first, so reaching 0 this way is acted on at the next
        		// tick.
        		if(GameSetting.GetSystemTime() - l_StartTime > 3)
        		{
        			long l_FinishTime = GameSetting.GetSystemTime() - l_StartTime;
        		
					m_FinishTime -= (int)l_FinishTime;
					if(m_FinishTime < 0)
					{
						m_FinishTime = 0;
					}
        		}
        		
        		UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
        		// Recording the wall clock every tick means only gaps longer than 3 between ticks
        		// trigger the catch-up.
        		l_StartTime = GameSetting.GetSystemTime();
        	}
        	
        }	
		else	
		{
			if(GameSetting.gameManager.senceManager.m_VillageManager.m_FurnaceAnimationSwitch && IsTieJiang)
        	{
        		GameSetting.gameManager.senceManager.m_VillageManager.SetVillageFurnaceAnimationState(false);
        	}
    	}
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{	
		// Can run more than once. On a repeat call the existing bag list is kept and only pruned,
		// instead of being rebuilt.
		uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		//场景里设的值: "YaojiangPanel" 是熔炉(铁匠), "LianJinYaoJiangPanel" 是锅(炼金)
		IsTieJiang = name == "YaojiangPanel";
		m_YaojiangItemPrefab = (GameObject)Resources.Load("Prefab/YaojiangItem");
		
		if (m_YaojiangItemList == null)
			m_YaojiangItemList = new List<YaojiangItemPrefabLogic>();
		else
		{
			// Slots holding an item whose own count is 0 are destroyed and replaced by an empty
			// slot at the end, so the slot total stays the same. i-- revisits the index that the
			// removal shifted down.
			for(int i = 0; i < m_YaojiangItemList.Count; ++i)
			{
				if(m_YaojiangItemList[i].m_YaojiangItemDef != null && m_YaojiangItemList[i].m_ItemNum == 0)
				{
					NGUITools.Destroy(m_YaojiangItemList[i].gameObject);
					m_YaojiangItemList.Remove(m_YaojiangItemList[i]);
					i--;
					AddYaojiangItemSpacePrefab();
				}
			}
		}
		
		m_FinishTimeLabel	= this.transform.Find("BackPanel/FinishTime/FinishTimeLabel");
		m_StartButton	 	= this.transform.Find("BackPanel/StartButton");
		m_StartButtonlabel 	= this.transform.Find("BackPanel/StartButton/StartLabel").GetComponent<UILabel>();
		m_ShouqiButton	 	= this.transform.Find("BackPanel/ShouqiButton");
		m_YaojiangItemScrollView	= this.transform.Find("ItemScrollBack/ScrollView");
		m_YaojiangGrid 	 	= this.transform.Find("ItemScrollBack/ScrollView/Grid");
		m_FinishItem		= this.transform.Find("BackPanel/FinishItem");
		m_PeifangItem1		= this.transform.Find("PeifangItem1").GetComponent<YaojiangItemPrefabLogic>();
		m_PeifangItem2		= this.transform.Find("PeifangItem2").GetComponent<YaojiangItemPrefabLogic>();
		m_PeifangItem3		= this.transform.Find("PeifangItem3").GetComponent<YaojiangItemPrefabLogic>();
		//场景里设的值: 成品槽和三个配方槽的类型
		m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().m_PrefabType = "finish";
		m_PeifangItem1.m_PrefabType = "peifang1";
		m_PeifangItem2.m_PrefabType = "peifang2";
		m_PeifangItem3.m_PrefabType = "peifang3";
		
		//排序
		UIManager.FlushRank(ref m_YaojiangGrid, ref m_YaojiangItemScrollView, "no1");
		
		if(m_StartButton != null)
		{	
			UIEventListener.Get(m_StartButton.gameObject).onClick = ClickStartButton;
		}

		if(m_ShouqiButton != null)
		{	
			UIEventListener.Get(m_ShouqiButton.gameObject).onClick = ClickShouqiButton;
		}
		
		//配方表中最多物品数
		MaxYaojiangItemNumber = 130;
		m_CurrentScrollKey = string.Empty;
		m_FinishTime = 0;
		m_ScrollEffectSwitch = false;
		
		int l_PlayerItemNum = PlayerData.itemDict.Count;
		if(l_PlayerItemNum > 130)
		{
			// Rounds up to the next multiple of 5 and always adds at least one slot: 133 items
			// gives 133 - 3 + 5 = 135, and 135 items gives 140.
			MaxYaojiangItemNumber = l_PlayerItemNum - l_PlayerItemNum%5 + 5;
		}
		
		// Starts at the current count, so a repeat Init adds only the missing slots.
		for(int i = m_YaojiangItemList.Count; i < MaxYaojiangItemNumber; ++i)
		{
			AddYaojiangItemSpacePrefab();
		}
		
		// Must run after the slots exist, because it only fills slots already in
		// m_YaojiangItemList.
		AddPlayerDataItem();
		//初始化成品槽
		m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().Init(null, 0, IsTieJiang);
		
		
		
		m_PeifangItem1.Init(null, 0, IsTieJiang);
		m_PeifangItem2.Init(null, 0, IsTieJiang);
		m_PeifangItem3.Init(null, 0, IsTieJiang);	
		m_PeifangItem1.SetItemActive(false);
		m_PeifangItem2.SetItemActive(false);
		m_PeifangItem3.SetItemActive(false);	
		
		
		// The live state always starts as "stop"; a saved craft is restored afterwards by
		// UIShowLogic.
		m_YaojiangState = "stop";
		
		m_EffectRoot = this.transform.Find("ScrollBack/Kuang1/effectRoot").gameObject;	
		
		m_EffectRoot.SetActive(false);
		
		UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
	}
	
	/// <summary>
	/// Same as ResetPeifang, but only while no craft is running.
	/// </summary>
	public void ResetPeifang2()
	{
		if(m_YaojiangState == "stop")
		{
			ResetPeifang();
		}
	}
	
	public void ResetPeifang()
	{
		// Any reel still moving blocks the reset, because ClearYaojiangScroll would refuse anyway.
		if (m_ScrollInfoList != null)
        {
        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic.m_ScrollState != "stop")
        		{
        			return ;
        		}
        	}
        }
        
		// Dropping the key makes ClickStartButton use the formula slots. ClearYaojiangScroll then
		// sets the key to an empty string if the reels are stopped.
		if(m_CurrentScrollKey != string.Empty)
		{				
			m_CurrentScrollKey = null;
			ClearYaojiangScroll();	
		}
	}
	
	public void InitYaojiangScrollView(string p_ItemFormulaKey)
	{
		//获取当前配方
		ItemFormulaDef l_ItemFormula = ItemFormulaConfig.GetDefinition(p_ItemFormulaKey);		
		if(l_ItemFormula == null)
		{
			return ;
		}
		
		// The list is reused, so the old reel objects are dropped here without their Clear being
		// called. StartScroll calls ClearYaojiangScroll first for that reason.
		if(m_ScrollInfoList == null)
			m_ScrollInfoList = new List<YaojiangScrollInfo>();
		else
		{
			m_ScrollInfoList.Clear();
		}
		
		//初始化第一个滚动器
		YaojiangScrollInfo l_ScrollInfo = new YaojiangScrollInfo(
			this.transform.Find("ScrollBack1/ScrollView").GetComponent<UIScrollView>(),
			this.transform.Find("ScrollBack1/ScrollView/Grid").GetComponent<UICenterOnChild>());
		// Each reel shows one ingredient of the formula, so createList needs at least three
		// entries.
		l_ScrollInfo.Init(ItemConfig.GetDefinition(l_ItemFormula.createList[0].objectID));
		m_ScrollInfoList.Add(l_ScrollInfo);
		
		//初始化第二个滚动器
		l_ScrollInfo = new YaojiangScrollInfo(
			this.transform.Find("ScrollBack2/ScrollView").GetComponent<UIScrollView>(),
			this.transform.Find("ScrollBack2/ScrollView/Grid").GetComponent<UICenterOnChild>());
		l_ScrollInfo.Init(ItemConfig.GetDefinition(l_ItemFormula.createList[1].objectID));
		m_ScrollInfoList.Add(l_ScrollInfo);

		//初始化第三个滚动器
		l_ScrollInfo = new YaojiangScrollInfo(
			this.transform.Find("ScrollBack3/ScrollView").GetComponent<UIScrollView>(),
			this.transform.Find("ScrollBack3/ScrollView/Grid").GetComponent<UICenterOnChild>());
		l_ScrollInfo.Init(ItemConfig.GetDefinition(l_ItemFormula.createList[2].objectID));
		m_ScrollInfoList.Add(l_ScrollInfo);
	}
	
	/// <summary>
	/// 添加物品
	/// </summary>
	public void AddPlayerDataItem()
	{	
		ItemDef l_ItemDef = null;
		bool l_IsAdd = false;
		int l_ItemNum = 0;
		// For each owned item with a count above 0 that is not story, letter, accessory or storage
		// type, the matching slot is refreshed; otherwise the first empty slot is filled.
		foreach (ItemInfo info in PlayerData.itemDict.Values)
		{
			l_ItemNum = PlayerData.GetItemNumByID(info.objectID);
			l_IsAdd = false;
			l_ItemDef = ItemConfig.GetDefinition(info.objectID);
			
			if( m_YaojiangItemList != null && l_ItemNum > 0 && l_ItemDef.itemType != EnumType.ItemType.Juqing 
																&& l_ItemDef.itemType != EnumType.ItemType.Letter 
																&& l_ItemDef.itemType != EnumType.ItemType.Accessory
																&& l_ItemDef.itemType != EnumType.ItemType.Cangku)
			{
				//添加数据对应的物体
				foreach (YaojiangItemPrefabLogic yaojiangItem in m_YaojiangItemList)
				{
					//检测背包中是否已有道具
					if(yaojiangItem.m_YaojiangItemDef != null && yaojiangItem.m_YaojiangItemDef.id == info.objectID)
					{
						ItemDef l_ItemDef1 = ItemConfig.GetDefinition(info.objectID);
						yaojiangItem.Init(l_ItemDef1, l_ItemNum, IsTieJiang);
						l_IsAdd = true;
						break;
					}
				}
				
				//若背包中没有相应物品则添加
				if(!l_IsAdd)
				{
					// When no slot is empty, the item is simply not shown.
					foreach (YaojiangItemPrefabLogic yaojiangItem in m_YaojiangItemList)
					{
						//添加道具
						if(yaojiangItem.m_YaojiangItemDef == null)
						{
							ItemDef l_ItemDef1 = ItemConfig.GetDefinition(info.objectID);
							yaojiangItem.Init(l_ItemDef1, l_ItemNum, IsTieJiang);
							break;
						}
						
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// 重设背包
	/// </summary>
	public void ResetScrollItemList()
	{
		// Formula slots are emptied without returning their items. Bag counts are instead re-read
		// from PlayerData below.
		m_PeifangItem1.Init(null, 0, IsTieJiang);
		m_PeifangItem2.Init(null, 0, IsTieJiang);
		m_PeifangItem3.Init(null, 0, IsTieJiang);
		
		if (m_YaojiangItemList == null)
			m_YaojiangItemList = new List<YaojiangItemPrefabLogic>();
		else
		{
			int l_ItemNum = 0;
			for(int i = 0; i < m_YaojiangItemList.Count; ++i)
			{
				if(m_YaojiangItemList[i].m_YaojiangItemDef != null)
				{
					l_ItemNum = PlayerData.GetItemNumByID(m_YaojiangItemList[i].m_YaojiangItemDef.id);
				}
				
				// l_ItemNum is fresh whenever this condition can be true, because both checks need
				// a non-null def.
				if(m_YaojiangItemList[i].m_YaojiangItemDef != null && l_ItemNum == 0)
				{
					NGUITools.Destroy(m_YaojiangItemList[i].gameObject);
					m_YaojiangItemList.Remove(m_YaojiangItemList[i]);
					i--;
					AddYaojiangItemSpacePrefab();
				}
			}
		}

		AddPlayerDataItem();
		
		//排序
		UIManager.FlushRank(ref m_YaojiangGrid, ref m_YaojiangItemScrollView, "no1");
	}
	
	/// <summary>
	/// 添加姜剂
	/// </summary>
	public void AddYaojiangItem(int p_ItemID)
	{
		ItemDef l_ItemDef = ItemConfig.GetDefinition(p_ItemID);
		if(l_ItemDef == null) return ;

		// Does not look for an existing slot with this ID. It fills the first empty slot, and does
		// nothing if none is empty.
		foreach (YaojiangItemPrefabLogic yaojiangItem in m_YaojiangItemList)
		{
			//添加道具
			if(yaojiangItem.m_YaojiangItemDef == null)
			{
				yaojiangItem.Init(l_ItemDef, PlayerData.itemDict[p_ItemID].num, IsTieJiang);
				break;
			}
		}
	}
	
	/// <summary>
	/// 添加物品预制体
	/// </summary>
	public void AddYaojiangItemSpacePrefab(int ItemID = 0)
	{
		// The slot becomes a child of the grid and is appended to the list; callers re-sort
		// through FlushRank when needed.
		GameObject l_AddItemPrefab = NGUITools.AddChild(m_YaojiangGrid.gameObject, m_YaojiangItemPrefab);
		YaojiangItemPrefabLogic l_AddItemLogic = l_AddItemPrefab.GetComponent<YaojiangItemPrefabLogic>();
		
		if(ItemID != 0)
		{
			ItemDef l_ItemDef = ItemConfig.GetDefinition(ItemID);
			l_AddItemLogic.Init(l_ItemDef, 0, IsTieJiang);
		}
		else
		{
			l_AddItemLogic.Init(null, 0, IsTieJiang);
		}
		
		m_YaojiangItemList.Add(l_AddItemLogic);
	}
	
	//确认快速完成的回调
	private void SkipCreateEvent(GameObject button)
	{
		// The gem price is based on the remaining time at confirmation, not at the moment the
		// dialog opened.
		int l_Gem = GameSetting.GetNeedGem(m_FinishTime);
		if(PlayerData.gem >= l_Gem)
		{
			PlayerData.AddGem(l_Gem*-1);
			// Setting the timer to 0 lets the next YaojiangUpdate tick take it to -1 and finish
			// the craft normally.
			m_FinishTime = 0;
			GameSetting.gameManager.soundManager.AddSound("get", true, false);
			GameSetting.uiManager.ReturnUI();
		}
		else
		{
			string l_TanchuText = LanguageConfig.GetLanguageDefText("gemNouEnough");
			GameSetting.uiManager.ReturnUI();
			uiManager.GemNoEnough();
		}
	}
	
	/// <summary>
	/// 点击开始按钮事件
	/// </summary>
	/// <param name="button">Button.</param>
	public void ClickStartButton(GameObject button)
	{		
		ItemFormulaDef l_ItemFormula = null;	
		GameSetting.gameManager.soundManager.AddSound("click2", true, false);
		
		GameSetting.uiManager.loadingManager.saveWaitTime = 0f;

		// In "finish" the button does nothing. Collecting goes through the finish slot click in
		// ChildSendMessage.
		if(m_YaojiangState != "stop" && m_YaojiangState != "start")
		{
			return ;
		}
		
		// During a craft the button offers the gem skip instead of starting.
		if(m_YaojiangState == "start")
		{
			int l_Gem = GameSetting.GetNeedGem(m_FinishTime);
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("确定花费" + l_Gem.ToString() + "鉆快速完成吗？", SkipCreateEvent, null);
			return;
		}
		
		// No start while any reel is still moving.
		if (m_ScrollInfoList != null)
        {
        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic.m_ScrollState != "stop")
        		{
        			return ;
        		}
        	}
        }
        
        // The reel formula takes priority over the hand-filled slots. It needs the player to own
        // all materials; StartCreateCheck then consumes one of each.
        if(!string.IsNullOrEmpty(m_CurrentScrollKey))
        {
        	l_ItemFormula = ItemFormulaConfig.GetDefinition(m_CurrentScrollKey);
        	
        	if(!PlayerData.CheckItemEnough(m_CurrentScrollKey))
        	{
        		string l_TanChuText = LanguageConfig.GetLanguageDefText("tanchuCaiLiaoBuzu");
				uiManager.TanChuTip(l_TanChuText, "normal", false);
				return ;
        	}
        	
        	if(IsTieJiang)
			{
				GameSetting.gameManager.soundManager.AddSound("FurnaceStart", true, false);
			}
			else
			{
				GameSetting.gameManager.soundManager.AddSound("potStart", true, false);
			}
        	
        	// Uses the formula's ingredient IDs, which also pass the matching in StartCreateCheck.
        	if(l_ItemFormula != null)
        	{
        		StartCreateCheck(l_ItemFormula.createList[0].objectID, l_ItemFormula.createList[1].objectID, l_ItemFormula.createList[2].objectID);
        	}
        }
        else if(m_PeifangItem1.m_YaojiangItemDef != null && 
				m_PeifangItem2.m_YaojiangItemDef != null && 
				m_PeifangItem3.m_YaojiangItemDef != null)
        {
        	if(IsTieJiang)
			{
				GameSetting.gameManager.soundManager.AddSound("FurnaceStart", true, false);
			}
			else
			{
				GameSetting.gameManager.soundManager.AddSound("potStart", true, false);
			}
        	StartCreateCheck(m_PeifangItem1.m_YaojiangItemDef.id, m_PeifangItem2.m_YaojiangItemDef.id, m_PeifangItem3.m_YaojiangItemDef.id);
        }
	}
	
	/// <summary>
	/// 点击收起按钮事件
	/// </summary>
	/// <param name="button">Button.</param>
	public void ClickShouqiButton(GameObject button)
	{
		GameSetting.gameManager.soundManager.AddSound("click2", true, false);
		
		GameSetting.uiManager.loadingManager.saveWaitTime = 0f;
		if (m_ScrollInfoList != null)
        {
        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic.m_ScrollState != "stop")
        		{
        			return ;
        		}
        	}
        }
        
		// A new random formula is only drawn when no stagger is in progress and no craft is
		// running.
		if(!m_ScrollEffectSwitch && m_YaojiangState == "stop")
		{
			string l_KeyItemFormula = PlayerData.GetRandomItemFormula(IsTieJiang);
			if(string.IsNullOrEmpty(l_KeyItemFormula))
			{
				string l_TanChuText = LanguageConfig.GetLanguageDefText("itemNotEnoughToMarkNewItem");
				uiManager.TanChuTip(l_TanChuText, "normal", false);
				return ;
			}
			StartScroll(l_KeyItemFormula);
			
			// Released by YaojiangUpdate once all reels stop.
			GameSetting.uiManager.m_IsScaling = true;
		}
	}
	
	/// <summary>
	/// 检测是否开始制作
	/// </summary>
	/// <param name="p_ItemId1">P_item identifier 1.</param>
	/// <param name="p_ItemId2">P_item identifier 2.</param>
	/// <param name="p_ItemId3">P_item identifier 3.</param>
	public void StartCreateCheck(int p_ItemId1, int p_ItemId2, int p_ItemId3, bool p_UseItem = true)
	{			
		// The button label changes before any check, because this method always ends in
		// StartCreate.
		m_StartButtonlabel.text = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText17");
		
		
		bool isLianjin = false;
		//检查配方
		foreach (ItemFormulaDef def in ItemFormulaConfig.defs.Values)
		{
			// A formula qualifies only if its target item exists and its forge flag matches this
			// panel, so forge and pot never share formulas.
			if(IsTieJiang && ItemConfig.GetDefinition(def.targetItemId) != null && ItemConfig.GetDefinition(def.targetItemId).itemCreateTypeIsTieJiang)
			{
				isLianjin = true;
			}
			else if(!IsTieJiang && ItemConfig.GetDefinition(def.targetItemId) != null && !ItemConfig.GetDefinition(def.targetItemId).itemCreateTypeIsTieJiang)
			{
				isLianjin = true;
			}
			else
			{
				isLianjin = false;
			}
			// Formulas are tried in the order defs.Values returns them, and the first one whose
			// CheckEnough accepts the three IDs wins. p_UseItem is false for restored crafts,
			// whose materials were already taken.
			if( isLianjin && def.CheckEnough(p_ItemId1, p_ItemId2, p_ItemId3))
			{
				if(p_UseItem)
				{
				PlayerData.Additem(p_ItemId1, -1);
				PlayerData.Additem(p_ItemId2, -1);
				PlayerData.Additem(p_ItemId3, -1);
				}
				m_CurrentScrollKey = def.itemKeyID;
				
				StartCreate(ItemConfig.GetDefinition(def.targetItemId));
				
				return ;
			}
		}

		// With no matching formula the materials are still consumed.
		if(p_UseItem)
		{
		PlayerData.Additem(p_ItemId1, -1);
		PlayerData.Additem(p_ItemId2, -1);
		PlayerData.Additem(p_ItemId3, -1);
		}
		//配方不匹配时产出失败品
		StartCreate(ItemConfig.GetDefinition(10001));
	}
	
	/// <summary>
	/// 开始制作
	/// </summary>
	/// <param name="p_CreateItemDef">P_create item def.</param>
	private void StartCreate(ItemDef p_CreateItemDef)
	{
		string l_SpeedNormalKey = string.Empty;
		if(IsTieJiang)
		{
			l_SpeedNormalKey = "tiejiangChoujiang";
		}
		else
		{
			l_SpeedNormalKey = "lianjinChoujiang";
		}
		
		m_YaojiangState = "start";
		// Duration = createTime times the station's speed rate, cut down to an int. Example: 120
		// with rate "0.33" gives 39.6, which becomes 39.
		m_FinishTime = (int)(p_CreateItemDef.createTime * float.Parse(GameSetting.GetInvertalTimeRate(l_SpeedNormalKey)));
		// Resets the catch-up reference so time before this craft is not subtracted.
		l_StartTime = GameSetting.GetSystemTime();
		
		//目标物品
		m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().m_YaojiangItemDef = p_CreateItemDef;
		UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
	}
	
	/// <summary>
	/// 开始滚动
	/// </summary>
	/// <param name="p_ItemFormulaKey">P_item formula key.</param>
	public void StartScroll(string p_ItemFormulaKey)
	{
		if (m_ScrollInfoList != null)
        {
        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
        	{
        		if(scrollLogic.m_ScrollState != "stop")
        		{
        			return ;
        		}
        	}
        }
        
        ItemFormulaDef l_ItemFormula = ItemFormulaConfig.GetDefinition(p_ItemFormulaKey);
		if(l_ItemFormula != null)
		{
			//检查闭合剩余道具
			CheckClosePeifangItemLogic(m_PeifangItem1, false);
			CheckClosePeifangItemLogic(m_PeifangItem2, false);
			CheckClosePeifangItemLogic(m_PeifangItem3, false);
			// This must come before setting the key, because it empties m_CurrentScrollKey.
			ClearYaojiangScroll();
			//初始化配方用滚动视图
			InitYaojiangScrollView(p_ItemFormulaKey);
			m_CurrentScrollKey = p_ItemFormulaKey;
			// The reels are started over the following frames by YaojiangUpdate.
			m_ScrollEffectSwitch = true;
		}
	}
	
	/// <summary>
	/// 清除锻造滚动器
	/// </summary>
	public void ClearYaojiangScroll()
	{		
		// Does nothing while a reel is moving, so the key and reels then stay as they were.
		if( m_ScrollInfoList != null && m_ScrollInfoList.Count > 0)
		{
			foreach(YaojiangScrollInfo l_YaojiangScrollInfo in m_ScrollInfoList)
        	{
        		if(l_YaojiangScrollInfo.m_ScrollState != "stop")
				{
        			return ;
				}
        	}
			
			foreach(YaojiangScrollInfo l_YaojiangScrollInfo in m_ScrollInfoList)
        	{
        		l_YaojiangScrollInfo.Clear();
        	}
			m_ScrollInfoList.Clear();
			m_CurrentScrollKey = string.Empty;
		}
	}
	
	/// <summary>
	/// 锻造item消息队列
	/// </summary>
	/// <param name="p_ChildLogic"></param>
	/// <param name="p_EventType"></param>
	public void ChildSendMessage(YaojiangItemPrefabLogic p_ChildLogic, string p_EventType)
	{
		if(p_EventType == SCROLLEVENTTYPE_ITEM)
		{
			// The clicked item goes into the first empty formula slot, tried in order 1, 2, 3.
			if( ClickItemPrefabLogic(p_ChildLogic, m_PeifangItem1)) return;
        	if( ClickItemPrefabLogic(p_ChildLogic, m_PeifangItem2)) return;
        	if( ClickItemPrefabLogic(p_ChildLogic, m_PeifangItem3)) return;
			
		}
		else if(p_EventType == SCROLLEVENTTYPE_FINISH)
		{
			// Collecting works only after the countdown has finished and a target item is set.
			if(m_YaojiangState == "finish" && m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().m_YaojiangItemDef != null)
			{
				string l_SaveDataKey = string.Empty;
				
				if(IsTieJiang)
				{
					l_SaveDataKey = SaveLoadData.YAOJIANGTIEJIANG;
				}
				else
				{
					l_SaveDataKey = SaveLoadData.YAOJIANGLIANJIN;
				}
				
				// Marks the saved record finished so YaojiangIsComplete and UIShowLogic stop
				// acting on it.
				PlayerPrefs.SetString(l_SaveDataKey + "State", "none");
				PlayerPrefs.SetInt(l_SaveDataKey + "Peifang1", 0);
				PlayerPrefs.SetInt(l_SaveDataKey + "Peifang2", 0);
				PlayerPrefs.SetInt(l_SaveDataKey + "Peifang3", 0);
				
				//添加物品
				PlayerData.Additem(m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().m_YaojiangItemDef.id, 1);
				//添加配方
				
				if(!string.IsNullOrEmpty(m_CurrentScrollKey))
				{
					// A formula crafted from the reels is recorded for the player; a hand-filled
					// craft has no key here.
					PlayerData.AddItemFormulaKey(m_CurrentScrollKey);
				}
				
				m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().ClearYaojiangItemPrefab();
				
				//开放剩余道具
				CheckClosePeifangItemLogic(m_PeifangItem1, false);
				CheckClosePeifangItemLogic(m_PeifangItem2, false);
				CheckClosePeifangItemLogic(m_PeifangItem3, false);
				
				// The state returns to "stop" only after the bag and reels are reset.
				ResetScrollItemList();
				ClearYaojiangScroll();
				m_CurrentScrollKey = string.Empty;
				m_YaojiangState = "stop";
				m_EffectRoot.SetActive(false);
			}
		}
		else if(p_EventType == SCROLLEVENTTYPE_PEIFANG1 || p_EventType == SCROLLEVENTTYPE_PEIFANG2 || p_EventType == SCROLLEVENTTYPE_PEIFANG3)
		{
			ClickPeifangItemLogic(p_ChildLogic);
		}
		
		
	}

	/// <summary>
	/// 点击物品预制体
	/// </summary>
	private bool ClickItemPrefabLogic(YaojiangItemPrefabLogic p_ClickLogic, YaojiangItemPrefabLogic p_TargetLogic)
	{
		// Slots can be filled only while idle and while no reel moves. Returning false lets
		// ChildSendMessage try the next slot.
		if(m_YaojiangState != "stop")
		{
			return false;
		}
		
		if(p_TargetLogic.m_YaojiangItemDef == null)
		{
			if(m_ScrollInfoList != null)
	        {
	        	foreach(YaojiangScrollInfo scrollLogic in m_ScrollInfoList)
	        	{
	        		if(scrollLogic.m_ScrollState != "stop")
	        		{
	        			return false;
	        		}
	        	}
	        }
			
			if(p_ClickLogic.m_YaojiangItemDef == null)
			{
				return false;
			}
			
			// A mold-type item is copied into the slot without lowering the bag count, and
			// ClickPeifangItemLogic adds nothing back for it.
			if(p_ClickLogic.m_YaojiangItemDef.itemType == EnumType.ItemType.Moju)
			{
				if(m_CurrentScrollKey != string.Empty)
				{				
					m_CurrentScrollKey = null;
					ClearYaojiangScroll();	
				}
				p_TargetLogic.Init(p_ClickLogic.m_YaojiangItemDef, 0, IsTieJiang);
		
				p_TargetLogic.SetItemActive(true);
				
				return true;
			}
			
			// Other items move only when AddItemNum(-1) on the bag slot returns true. Picking by
			// hand drops the reel formula.
			if(p_ClickLogic.AddItemNum(-1))
			{
				if(m_CurrentScrollKey != string.Empty)
				{				
					m_CurrentScrollKey = null;
					ClearYaojiangScroll();	
				}
				p_TargetLogic.Init(p_ClickLogic.m_YaojiangItemDef, 0, IsTieJiang);
		
				p_TargetLogic.SetItemActive(true);
				
				return true;
			}
		}
		return false;
		
	}
	
	/// <summary>
	/// 点击配方预制体
	/// </summary>
	private void ClickPeifangItemLogic(YaojiangItemPrefabLogic p_TargetLogic)
	{
		if(m_YaojiangState != "stop")
		{
			return ;
		}
		
		// Precondition: the target slot holds an item. The scan stops at the first slot with the
		// same ID when its type is mold, story, accessory, letter or storage, so that one gets
		// nothing back.
		foreach(YaojiangItemPrefabLogic l_Item in m_YaojiangItemList)
		{
			if((l_Item.m_YaojiangItemDef != null && p_TargetLogic.m_YaojiangItemDef.id == l_Item.m_YaojiangItemDef.id) && (l_Item.m_YaojiangItemDef.itemType == EnumType.ItemType.Moju || 
					l_Item.m_YaojiangItemDef.itemType == EnumType.ItemType.Juqing ||
					l_Item.m_YaojiangItemDef.itemType == EnumType.ItemType.Accessory || 
					l_Item.m_YaojiangItemDef.itemType == EnumType.ItemType.Letter ||
					l_Item.m_YaojiangItemDef.itemType == EnumType.ItemType.Cangku))
			{
				break;
			}
			
			// Other matching slots get one back, which undoes the -1 taken in
			// ClickItemPrefabLogic.
			if(l_Item.m_YaojiangItemDef != null && p_TargetLogic.m_YaojiangItemDef.id == l_Item.m_YaojiangItemDef.id)
			{
				l_Item.AddItemNum(1);
			}
		}
		
		//删除里面道具
		p_TargetLogic.ClearYaojiangItemPrefab();
		//关闭当前Item
		p_TargetLogic.SetItemActive(false);
	}
	
	/// <summary>
	/// 合上配方卡槽
	/// </summary>
	/// <param name="p_TargetLogic">P_target logic.</param>
	private void CheckClosePeifangItemLogic(YaojiangItemPrefabLogic p_TargetLogic, bool p_ActiveState)
	{
		//判定是否状态一致
		if(p_TargetLogic.m_ItemActiveState != p_ActiveState)
		{			
			//闭合配方视图和还原背包
			if(!p_ActiveState)
			{
				// Only acts when the slot's active state differs from the wanted one. When
				// closing, any item is handed back before the slot is emptied.
				if(p_TargetLogic.m_YaojiangItemDef != null)
				{
					ClickPeifangItemLogic(p_TargetLogic);
				}
				
				//关闭当前Item
				p_TargetLogic.ClearYaojiangItemPrefab();
			}
			
			p_TargetLogic.SetItemActive(p_ActiveState);
			
		}
		
	}
	
	/// <summary>
	/// 添加等待完成的制作
	/// </summary>
	/// <param name="p_Item1Id">P_item1 identifier.</param>
	/// <param name="p_Item2Id">P_item2 identifier.</param>
	/// <param name="p_Item3Id">P_item3 identifier.</param>
	public void AddWaitFinishItem(int p_Item1Id, int p_Item2Id, int p_Item3Id, int p_FinishTime = -1)
	{
		// Restores the three ingredients of a saved craft into the formula slots without touching
		// bag counts.
		m_PeifangItem1.Init(ItemConfig.GetDefinition(p_Item1Id), 0, IsTieJiang);
		m_PeifangItem2.Init(ItemConfig.GetDefinition(p_Item2Id), 0, IsTieJiang);
		m_PeifangItem3.Init(ItemConfig.GetDefinition(p_Item3Id), 0, IsTieJiang);
		
		m_PeifangItem1.SetItemActive(true);
		m_PeifangItem2.SetItemActive(true);
		m_PeifangItem3.SetItemActive(true);
		
		//读档恢复的制作: 材料在开始时已扣过
		StartCreateCheck(m_PeifangItem1.m_YaojiangItemDef.id, 
					m_PeifangItem2.m_YaojiangItemDef.id, 
					m_PeifangItem3.m_YaojiangItemDef.id, false);
					
		// The restored remaining time replaces the one StartCreateCheck computed. Resetting
		// l_StartTime keeps the catch-up from subtracting time already taken off.
		if(p_FinishTime >= 0)
		{
			UIManager.SetTime(ref m_FinishTimeLabel, p_FinishTime);
			m_FinishTime = p_FinishTime;
			l_StartTime = GameSetting.GetSystemTime();
		}
		
	}
	
	public void UIShowLogic()
	{
		string l_SaveDataKey = string.Empty;
				
		// Sets this station's save lock flag, as YaojiangIsComplete does.
		if(IsTieJiang)
		{
			l_SaveDataKey = SaveLoadData.YAOJIANGTIEJIANG;
			SaveLoadData.yaojiangSaveLock = true;
		}
		else
		{
			l_SaveDataKey = SaveLoadData.YAOJIANGLIANJIN;
			SaveLoadData.lianjinyaojiangSaveLock = true;
		}
		
		//对话特效摄像机开
		GameSetting.uiManager.ChangeNpcCamera("effect");
		if(m_EffectRoot.layer != GameSetting.LAYER_EFFECT)
		{
			m_EffectRoot.layer = GameSetting.LAYER_EFFECT;
		}
		
		// Shows the ready effect when the saved duration has already run out for the current
		// target.
		if(m_FinishItem.GetComponent<YaojiangItemPrefabLogic>().m_YaojiangItemDef != null)
		{
			long l_FinishTime2 = PlayerPrefs.GetInt(l_SaveDataKey + "FinishTime");
			long l_NowTime2 = l_FinishTime2 - (GameSetting.GetSystemTime() - long.Parse( PlayerPrefs.GetString(l_SaveDataKey + "SystemTime") ));
			if(l_NowTime2 < 0)
			{
				m_EffectRoot.SetActive(true);
			}
			else
			{
				m_EffectRoot.SetActive(false);
			}
		}
		else
		{
			m_EffectRoot.SetActive(false);
		}
		
		// Flipping "init" to "create" makes the restore below run only once per saved record.
		if(PlayerPrefs.GetString(l_SaveDataKey + "State") == "init")
		{
			PlayerPrefs.SetString(l_SaveDataKey + "State", "create");
		}
		else
		{
			return ;
		}
		
		int l_Peifang1 = PlayerPrefs.GetInt(l_SaveDataKey + "Peifang1");
		int l_Peifang2 = PlayerPrefs.GetInt(l_SaveDataKey + "Peifang2");
		int l_Peifang3 = PlayerPrefs.GetInt(l_SaveDataKey + "Peifang3");
		
		long l_SystemTime = long.Parse( PlayerPrefs.GetString(l_SaveDataKey + "SystemTime") );
		long l_FinishTime = PlayerPrefs.GetInt(l_SaveDataKey + "FinishTime");
		
		long l_NowTime = l_FinishTime - (GameSetting.GetSystemTime() - l_SystemTime);
		
		// Example: FinishTime 300, saved at 5000, now 5400 gives -100. That is raised to 0, so the
		// next tick in YaojiangUpdate finishes the craft.
		if(l_NowTime < 0)
		{
			l_NowTime = 0;
			m_EffectRoot.SetActive(true);
		}
		
		// Restored time is held to at most 3600.
		if(l_NowTime > 3600)
		{
			l_NowTime = 3600;
		}
		
		AddWaitFinishItem(l_Peifang1, l_Peifang2, l_Peifang3, (int)l_NowTime);
		m_YaojiangGrid.GetComponent<UICenterOnChild>().Recenter();
	}
	
	public void UIReturnLogic()
	{
		// Hides the effect when the panel is left; UIShowLogic decides again on the next show.
		m_EffectRoot.SetActive(false);
	}
}
