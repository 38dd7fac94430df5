/*
 * Runs a crafting panel in one of two modes, chosen in Init from the GameObject's name: a smithy,
 * or an alchemy house that uses building "104". Init finds the child widgets, wires the click
 * handlers and fills the recipe grid with unlocked formulas whose target item matches the mode.
 * UIShowLogic rebuilds the timer slots from PlayerPrefs, charging the time elapsed since the save.
 * The lowercase update is driven from outside, since Unity's Update is empty. It ticks slots,
 * sends home overdue workers, removes finished slots and paces gold drops. Two stand points put a
 * random village hero on a timed job that ends in a collectable gold bonus, which a rewarded ad
 * can double.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhizaoUI : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned into pfGrid once per shown recipe; it must carry a PeifangPrefabLogic
	/// component.
	/// </summary>
	public GameObject peifangPrefab;
	/// <summary>
	/// Prefab cloned into jsGrid for every timer slot, whether empty, running or the trailing plus
	/// button; it must carry a JishiPrefabLogic component.
	/// </summary>
	public GameObject jishiPrefab;
	/// <summary>
	/// Key looked up in BuildingConfig by CreateHero and HeroBackShop; Init replaces it with "104"
	/// in alchemy mode.
	/// </summary>
	public string BuildingID = "102";
	/// <summary>
	/// Job length, in system-time units, used by CreateHero only when BuildingConfig has no entry
	/// for BuildingID.
	/// </summary>
	public int HeroWorkDurationTime = 500;
	private Transform back;
	private Transform gameTitle;
	private Transform tianjiaButton;
	private Transform peifangBack;
	private Transform pfScrollView;
	private Transform pfGrid;
	private Transform jishiBack;
	private Transform jsScrollView;
	private Transform jsGrid;
	/// <summary>
	/// Mode flag set in Init; it picks the save keys, event ids, sounds, hero animation and drop
	/// tag used everywhere below.
	/// </summary>
	public bool isTieJiang;
	/// <summary>
	/// Recipe entries keyed by the id returned by GetObjectDef. Dictionary.Add throws if two
	/// formulas give the same id.
	/// </summary>
	private Dictionary<int, PeifangPrefabLogic> peifangDict;
	/// <summary>
	/// Timer slots in grid order. Slots with m_JishiState "plus" are add buttons, and
	/// ResetPlusButtonPos keeps one at the end.
	/// </summary>
	[HideInInspector]
	public List<JishiPrefabLogic> jishiList;
	private Transform cailiaoBack;
	private Transform cailiaoNameLabel;
	private Transform cailiaoNumLabel;
	private Transform shuomingBack;
	private Transform shuomingLabel;
	private UIManager uiManager;
	/// <summary>
	/// Highlighted recipe, set only through ResetCailiaoLabel; ClickTianJiaButton does nothing
	/// while it is null.
	/// </summary>
	private PeifangPrefabLogic selectPeifangDef;
	/// <summary>
	/// Slots queued by JishiFinish; update takes out at most one of them per call.
	/// </summary>
	private List<JishiPrefabLogic> m_DeleteJishiList;
	/// <summary>
	/// Seconds added to the current system time when the "AdTime" cooldown is written. Start raises
	/// it to 1200 for buyNoAD players and to 1 in debug mode.
	/// </summary>
	private int adMarkCoolDownTime = 600;
	/// <summary>
	/// Same as adMarkCoolDownTime, but for the "WorkAdTime" key used by the doubled work bonus.
	/// </summary>
	private int adMarkWorkDoubleBounsCoolDownTime = 600;
	/// <summary>
	/// Job definitions kept per position from the work dialog; ClickWork1Logic and ClickWork2Logic
	/// read the pay from them and then set them to null.
	/// </summary>
	[HideInInspector]
	public WorkInfoDef m_Work1;
	[HideInInspector]
	public WorkInfoDef m_Work2;
	[HideInInspector]
	public WorkInfoDef m_Work3;
	/// <summary>
	/// The m_WorkHeroList entry for the hero at position one, or null. ClickStandPointLogic sets it
	/// and HeroBackShop clears it.
	/// </summary>
	private WorkHeroInfo m_Pos1WorkHeroProfile;
	private WorkHeroInfo m_Pos2WorkHeroProfile;
	
	/// <summary>
	/// Click targets "ClickPoint1" and "ClickPoint2"; they are visible while their position is
	/// free.
	/// </summary>
	private Transform m_StandPoint1;
	private Transform m_StandPoint2;
	/// <summary>
	/// Bonus click targets "WorkBouns1/2", visible in the "gold" state; they also anchor the gold
	/// drops.
	/// </summary>
	private Transform m_WorkBounsTran1;
	private Transform m_WorkBounsTran2;
	/// <summary>
	/// "StandPoint1/2" nodes; CreateHero copies their localPosition onto the spawned hero, and each
	/// holds a QuestMark child.
	/// </summary>
	private Transform m_CreatePos1;
	private Transform m_CreatePos2;
	/// <summary>
	/// Hero models spawned by CreateHero; ShowNpc and CloseNpc toggle them.
	/// </summary>
	private Transform m_StandHero1;
	private Transform m_StandHero2;
	/// <summary>
	/// Countdown labels "Time1/2", hidden until CreateHero shows one for its position.
	/// </summary>
	private UILabel m_TiemLabel1;
	private UILabel m_TiemLabel2;
	/// <summary>
	/// Gem icons under the labels that open the pay-to-finish dialog.
	/// </summary>
	private GameObject m_TimeGemIcon1;
	private GameObject m_TimeGemIcon2;
	/// <summary>
	/// "Back" children of the labels that open the stop-work dialog.
	/// </summary>
	private GameObject m_TimeClickObj1;
	private GameObject m_TimeClickObj2;
	/// <summary>
	/// Position state, one of "none", "work" or "gold"; CheckClickState turns it into widget
	/// visibility.
	/// </summary>
	private string m_Point1IsClickState;
	private string m_Point2IsClickState;
	/// <summary>
	/// Every hero working at this building, each with its position name, label, model and finish
	/// time.
	/// </summary>
	[HideInInspector]
	public List<WorkHeroInfo> m_WorkHeroList;
	
	/// <summary>
	/// Quest badges for each position, shown by CheckShowCloseQuestMark.
	/// </summary>
	private GameObject questMark1;
	private GameObject questMark2;
	/// <summary>
	/// Root "ADMark" object; ResetAdMark shows the child whose name matches the requested state.
	/// </summary>
	private GameObject adMark;
	
	/// <summary>
	/// Events found for the hero at each position; the quest badge click handlers open them.
	/// </summary>
	private EventProfile questEvent1;
	private EventProfile questEvent2;
	
	/// <summary>
	/// Set to zero in Init and in ClickTianJiaButton.
	/// </summary>
	[HideInInspector]
	public int levelAppPlusTime;
	//显示
	private string npcType;
	/// <summary>
	/// Left as declared; nothing in this class reads it.
	/// </summary>
	public string npcMasterName;
	/// <summary>
	/// Node "MainBack/Npc/heroNpc"; update forces its localPosition back to npcOriginalPos on every
	/// call.
	/// </summary>
	public GameObject npcMasterObject;
	/// <summary>
	/// Captured in Init only while it still equals Vector3.zero, so repeated Init calls keep the
	/// first position.
	/// </summary>
	public Vector3 npcOriginalPos = Vector3.zero;
	/// <summary>
	/// Node "MainBack/Npc/board", shown in place of the NPC when the NPC is not in the village.
	/// </summary>
	public GameObject npcBoard;
	//检查
	private int CheckWorkBackCount = 0;
	/// <summary>
	/// Together these throttle the smithy animation refresh to every m_CheckEffectCount + 2 calls,
	/// which is every 32 calls by default.
	/// </summary>
	public int m_CurrentCheckCount = 0;
	public int m_CheckEffectCount = 30;
	/// <summary>
	/// Number of empty slots made on first display when no save state exists, before the plus
	/// button is added.
	/// </summary>
	public int DefaultCreateSpace = 3 ;
	
	/// <summary>
	/// Hero picked by ShowWorkUI and placed later by ClickStandPointLogic when the work dialog
	/// confirms.
	/// </summary>
	private HeroProfile ShowWorkFindHero;
	//工作给钱
	private float createGoldWaitTime = 0.5f;
	/// <summary>
	/// Number of drops in the next run; currentCreateGoldCount counts down from it.
	/// </summary>
	private int createGoldCount = 5;
	private float currentCreateGoldWaitTime = 0f;
	private int currentCreateGoldCount = 0;
	/// <summary>
	/// When "start", update emits drops; it switches to "stop" once the count is used up.
	/// </summary>
	private string createGoldState = string.Empty;
	/// <summary>
	/// Anchor handed to CreateDropItem, which is the bonus widget of the position being collected.
	/// </summary>
	private GameObject targetPosObj;
	/// <summary>
	/// Set by an ad success callback and cleared by the next ClickWork1Logic or ClickWork2Logic,
	/// which then pays double.
	/// </summary>
	private bool isDoubleBouns = false;
	/// <summary>
	/// Money credited by ClickWorkGoldBouns when the bonus dialog is confirmed.
	/// </summary>
	private int l_CurrentGiveMoney = 0;
	/// <summary>
	/// True when a live slot's m_FinishTime lies between -0.5 and 1, or, failing that, when saved
	/// data still in the "init" state holds a slot with 5 or fewer units left.
	/// </summary>
	[HideInInspector]
	public bool ZhizaoIsComplete
	{
		get
		{
			if(jishiList != null && jishiList.Count >0)
			{
				foreach(JishiPrefabLogic logic in jishiList)
				{
					if(logic.m_FinishTime < 1 && logic.m_FinishTime>-0.5f) return true;
				}
			}
			
			// Reading this property also raises the save lock flag for the current mode.
			string saveString = string.Empty;
			if(isTieJiang)
			{
				saveString = SaveLoadData.ZHIZAO;
				SaveLoadData.zhizaoSaveLock = true;
			}else{
				saveString = SaveLoadData.LIANJINZHIZAO;
				SaveLoadData.lianjinzhizaoSaveLock = true;
			}
			// Saved remaining time minus the time since the save. For example, saved 100 at time
			// 1000 and now 1097 gives 3, which is 5 or less, so the property is true.
			if(PlayerPrefs.GetString(saveString+"State") == "init")
			{	
				int count = PlayerPrefs.GetInt(saveString + "count");
				int itemID = 0;
				long itemTime = 0;
				long saveSystemTime = 0;
				// An empty SystemTime key leaves saveSystemTime at 0, so the whole current system
				// time counts as elapsed.
				if(!string.IsNullOrEmpty(PlayerPrefs.GetString(saveString+"SystemTime")))
				{
					saveSystemTime = long.Parse(PlayerPrefs.GetString(saveString+"SystemTime"));
				}
				for(int i=0;i<count;i++)
				{
					itemID = PlayerPrefs.GetInt(saveString+"id"+i);
					itemTime = PlayerPrefs.GetInt(saveString+"time"+i)-(GameSetting.GetSystemTime()-saveSystemTime);
					if((itemTime <=5) && itemID !=0)
					{
						return true;
					}
					// An id of 0 or less ends the scan, so the first empty slot stops the check.
					if(itemID <=0)
					{
						break;
					}
				}
			}
			return false;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The debug override is applied after the no-ads doubling, so in debug mode both cooldowns
		// end up at 1 second.
		if(PlayerPrefs.GetInt("buyNoAD") == 1)
		{
			adMarkCoolDownTime = 1200;
			adMarkWorkDoubleBounsCoolDownTime = 1200;
		}
		if(GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
		{
			adMarkCoolDownTime = 1;
			adMarkWorkDoubleBounsCoolDownTime = 1;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Per-call driver, run in this order: pin the NPC, tick slots, check workers for timeout,
	/// remove one finished slot, refresh the smithy animation, then pace the gold drops.
	/// </summary>
	public void update()
	{
		if(npcMasterObject != null)
		{
			npcMasterObject.transform.localPosition = npcOriginalPos;
		}
		// Debug K toggles the recipe grid off and on, the same refresh UIShowLogic does on every
		// display.
		if(Input.GetKeyDown(KeyCode.K) && GameManager.CheckDebug())
		{
			pfGrid.gameObject.SetActive(false);
			pfGrid.gameObject.SetActive(true);
		}
		// Each slot is ticked before the stop test, so running slots tick up to the worker count
		// plus one. With one worker and three running slots, the first two tick and the third does
		// not.
		if(jishiList !=null && jishiList.Count >0)
		{
			bool isKuangwork = false;
			int runningCount = 0;
			foreach(JishiPrefabLogic logic in jishiList)
			{
				if(isKuangwork) break;
				logic.update();
				if(m_WorkHeroList == null || (m_WorkHeroList.Count == 0 && logic.m_FinishTime > 0) ) isKuangwork = true;
				else if(runningCount == m_WorkHeroList.Count && logic.m_FinishTime > 0) isKuangwork = true;
				else if(logic.m_FinishTime > 0) runningCount += 1;
			}
			// Limits each worker's finish time to at most now plus its job length, updates its
			// label, and sends the first overdue worker home. The break is required because
			// HeroBackShop removes that entry from m_WorkHeroList during this foreach.
			if(CheckWorkBackCount>20 && m_WorkHeroList != null)
			{
				int interval = 0;
				foreach(WorkHeroInfo info in m_WorkHeroList)
				{
					interval = (int)(info.workFinishTime - GameSetting.GetSystemTime());
					if(info !=null && info.workDef !=null && interval>info.workDef.workTime)
					{
						info.workFinishTime = GameSetting.GetSystemTime() + info.workDef.workTime;
					}
					UIManager.SetTime2(ref info.workTimeLabel,interval);
					if(GameSetting.GetSystemTime() > info.workFinishTime)
					{
						HeroBackShop(info.workHeroPosName,info,true);
						break;
					}
				}
				CheckWorkBackCount = 0;
			}else
			{
				CheckWorkBackCount += 1;
			}
			// Handles only the first queued slot. It grants one of the slot's item, removes it
			// from both lists, destroys it, re-sorts, adds a fresh empty slot and moves the plus
			// button to the end. Both breaks stop enumeration of lists that were just changed.
			if(m_DeleteJishiList != null && m_DeleteJishiList.Count>0)
			{
				foreach(JishiPrefabLogic logic in m_DeleteJishiList)
				{
					for(int i=0;i<jishiList.Count;i++)
					{
						if(jishiList[i] ==logic)
						{
							PlayerData.Additem(jishiList[i].itemProfile.objectID,1);
							jishiList.Remove(jishiList[i]);
							m_DeleteJishiList.Remove(logic);
							NGUITools.Destroy(logic.gameObject);
							UIManager.FlushRank(ref jsGrid,ref jsScrollView,"no1");
							AddEmptyJishiUI();
							ResetPlusButtonPos();
							break;
						}
					}
					break;
				}
			}
			// Only the smithy drives the village animation: it is on while any slot has an item
			// and time left.
			if(m_CurrentCheckCount > m_CheckEffectCount)
			{
				m_CurrentCheckCount = 0;
				bool temp = false;
				foreach(JishiPrefabLogic logic in jishiList)
				{
					if(logic.itemProfile != null && logic.m_FinishTime > 0) temp = true;
				}
				if(temp && isTieJiang)
				{
					GameSetting.gameManager.senceManager.m_VillageManager.SetVillageSmithyAnimationState(true);
				}
				else if(isTieJiang)
				{
					GameSetting.gameManager.senceManager.m_VillageManager.SetVillageSmithyAnimationState(false);
				}
			}else
			{
				m_CurrentCheckCount += 1;
			}
			
		}else
		{
		
			// With no slots at all, a running smithy animation is switched off.
			if(GameSetting.gameManager.senceManager.m_VillageManager.m_SmithyAnimationSwitch && isTieJiang)
			{
				GameSetting.gameManager.senceManager.m_VillageManager.SetVillageSmithyAnimationState(false);
			}
		}
		//掉落设置
		if(createGoldState == "start")
		{
			if(currentCreateGoldCount <= 0)
			{
				createGoldState = "stop";
			}
			if(currentCreateGoldWaitTime <= 0)
			{
				currentCreateGoldWaitTime = createGoldWaitTime;
				currentCreateGoldCount--;
				if(isTieJiang)
				{
					KuangPrefabLogic.SendBuyKuangSound();
					// Item 999 is dropped at targetPosObj with the mode's tag; the sound is the
					// same in both modes.
					GameSetting.uiManager.dropItemManager.CreateDropItem(999,targetPosObj,"tiejiang",true);
				}else
				{
					KuangPrefabLogic.SendBuyKuangSound();
					GameSetting.uiManager.dropItemManager.CreateDropItem(999,targetPosObj,"lianjin",true);
				}
			}
			currentCreateGoldWaitTime -= UnityEngine.Time.deltaTime;
		}
	}
	
	//初始化方法
	public void Init()
	{
		// Has to run before UIShowLogic, because that method needs the grids, lists and widgets
		// found here.
		levelAppPlusTime = 0;
		//场景里设的值: 铁匠铺面板 "ZhizaoUI" 打造武器防具, "LianJinZhizaoUI" 是炼金屋(建筑104)
		isTieJiang = name == "ZhizaoUI";
		if(!isTieJiang) BuildingID = "104";
		uiManager = GameSetting.uiManager;
		if(m_DeleteJishiList == null )
		{
			m_DeleteJishiList = new List<JishiPrefabLogic>();
		}
		if(m_WorkHeroList == null)
		{
			m_WorkHeroList = new List<WorkHeroInfo>();
		}
		
		//npc目标
		npcMasterObject = base.transform.Find("MainBack/Npc/heroNpc").gameObject;
		if(npcOriginalPos == Vector3.zero)
		{
			npcOriginalPos = npcMasterObject.transform.localPosition;
		}
		npcBoard = base.transform.Find("MainBack/Npc/board").gameObject;
		if(peifangDict == null) peifangDict = new Dictionary<int,PeifangPrefabLogic>();
		if(jishiList == null) jishiList = new List<JishiPrefabLogic>();
		selectPeifangDef = null;
		
		if(isTieJiang)
		{
			npcType = "lianjinZhizao";
		}else
		{
			npcType = "zhizao";
		}
		// Both positions start free; CheckClickState below applies this to the widgets.
		m_Point1IsClickState = "none";
		m_Point2IsClickState = "none";
		//背景
		if(UIManager.InitUIObject(base.transform,ref back,"MainBack"))
		{
			
		}
		//配方板
		if(UIManager.InitUIObject(base.transform,ref peifangBack,"PeifangBack"))
		{
			if(UIManager.InitUIObject(peifangBack,ref pfScrollView,"ScrollView"))
			{
				UIManager.InitUIObject(pfScrollView,ref pfGrid,"Grid");
			}
		}
		//记时板
		if(UIManager.InitUIObject(base.transform,ref jishiBack,"JishiBack"))
		{
			if(UIManager.InitUIObject(jishiBack,ref jsScrollView,"ScrollView"))
			{
				UIManager.InitUIObject(jsScrollView,ref jsGrid,"Grid");
			}
		}
		//添加按钮+
		if(UIManager.InitUIObject(base.transform,ref tianjiaButton,"TianjiaButton"))
		{
			UIEventListener.Get(tianjiaButton.gameObject).onClick = ClickTianJiaButton;
		}
		//材料板
		if(UIManager.InitUIObject(base.transform,ref cailiaoBack,"CailiaoBack"))
		{
			if(UIManager.InitUIObject(cailiaoBack,ref cailiaoNameLabel,"CailiaoNameLabel"))
			{
				
			}
			if(UIManager.InitUIObject(cailiaoBack,ref cailiaoNumLabel,"CailiaoNumLabel"))
			{
				
			}
		}
		//说明板
		if(UIManager.InitUIObject(base.transform,ref shuomingBack,"ShuomingBack"))
		{
			if(UIManager.InitUIObject(shuomingBack,ref shuomingLabel,"ShuomingLabel"))
			{
				
			}
		}
		//工作位置1
		if(UIManager.InitUIObject(base.transform,ref m_StandPoint1,"ClickPoint1"))
		{
			// CreatePos and the quest badge are only looked up when the click point exists.
			UIEventListener.Get(m_StandPoint1.gameObject).onClick = ClickStandPoint1;
			m_CreatePos1 = base.transform.Find("StandPoint1");
			questMark1 = m_CreatePos1.Find("QuestMark").gameObject;
			UIEventListener.Get(questMark1).onClick = ClickQuestMark1;
		}
		//工作位置2
		if(UIManager.InitUIObject(base.transform,ref m_StandPoint2,"ClickPoint2"))
		{
			UIEventListener.Get(m_StandPoint2.gameObject).onClick = ClickStandPoint2;
			m_CreatePos2 = base.transform.Find("StandPoint2");
			questMark2 = m_CreatePos2.Find("QuestMark").gameObject;
			UIEventListener.Get(questMark2).onClick = ClickQuestMark2;
		}
		//获取材料点
		if(UIManager.InitUIObject(base.transform,ref m_WorkBounsTran1,"WorkBouns1"))
		{
			UIEventListener.Get(m_WorkBounsTran1.gameObject).onClick = ClickWorkBouns1;
		}
		//获取材料点2
		if(UIManager.InitUIObject(base.transform,ref m_WorkBounsTran2,"WorkBouns2"))
		{
			UIEventListener.Get(m_WorkBounsTran2.gameObject).onClick = ClickWorkBouns2;
		}
		//广告标记
		adMark = base.transform.Find("ADMark").gameObject;
		adMark.transform.Find(isTieJiang ? "zhizao" : "lianjin");	//场景中ADMark下的标记(场景未带,按名补上)
		UIEventListener.Get(adMark).onClick = ClickAdMarkButton;
		// The empty state hides the ad mark until CheckShowCloseAdMark decides otherwise.
		ResetAdMark(adMark,string.Empty);
		//时间计数

		m_TiemLabel1 = base.transform.Find("Time1").GetComponent<UILabel>();
		m_TiemLabel2 = base.transform.Find("Time2").GetComponent<UILabel>();
		
		m_TimeGemIcon1 = base.transform.Find("Time1/GemIcon").gameObject;
		m_TimeGemIcon2 = base.transform.Find("Time2/GemIcon").gameObject;
		
		m_TimeClickObj1 = m_TiemLabel1.transform.Find("Back").gameObject;
		m_TimeClickObj2 = m_TiemLabel2.transform.Find("Back").gameObject;
		
		// The labels stay hidden until CreateHero activates one for a placed hero.
		m_TiemLabel1.gameObject.SetActive(false);
		m_TiemLabel2.gameObject.SetActive(false);
		UIEventListener.Get(m_TimeClickObj1).onClick = ClickTime1Button;
		UIEventListener.Get(m_TimeClickObj2).onClick = ClickTime2Button;
		
		UIEventListener.Get(m_TimeGemIcon1).onClick = ClickTimeGem1Button;
		UIEventListener.Get(m_TimeGemIcon2).onClick = ClickTimeGem2Button;
		//清理材料
		ResetCailiaoLabel(null);
		//清理说明
		ResetShuomingLabel(null);
		//检查机位置
		CheckClickState();
		
		ItemFormulaDef tempItemFormulaDef = null;
		
		//动态公式ID
		foreach(string key in PlayerData.unlockItemFormulaList)
		{
			tempItemFormulaDef = ItemFormulaConfig.GetDefinition(key);
			ItemDef itemDef = ItemConfig.GetDefinition(tempItemFormulaDef.targetItemId);
			if(itemDef !=null)
			{
				if(isTieJiang)
				{
					if(!itemDef.itemCreateTypeIsTieJiang)
					{
						continue;
					}
				}else
				{
					if(itemDef.itemCreateTypeIsTieJiang)
					{
						continue;
					}
				}
			}
			if(tempItemFormulaDef !=null) AddPeifangUI(key);
		}
		
		//排列
		UIManager.FlushRank(ref pfGrid,ref pfScrollView);
	}
	
	/// <summary>
	/// Opens the event for the hero at position one and sets the building to return to. It then
	/// marks the event as clicked for that hero id, which hides the badge until HeroBackShop writes
	/// "none" back.
	/// </summary>
	public void ClickQuestMark1(GameObject button)
	{
		if(m_Pos1WorkHeroProfile == null || questEvent1== null) 
		{
			Debug.LogError("点击任务出错");
			return;
		}
		
		HeroProfile tempHeroProfile = GameSetting.gameManager.GetHeroProfileByID(m_Pos1WorkHeroProfile.workHeroProfile.def.id);
		GameSetting.uiManager.m_ReturnBackDilaoBot =  GameSetting.gameManager.GetBotByHeroPorille(tempHeroProfile);
		GameSetting.uiManager.eventUIPanel.Init(questEvent1);
		GameSetting.uiManager.ClickQuestMark(questEvent1.def);
		if(isTieJiang)
		{
			GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Tiejiang;
			PlayerPrefs.SetString("ClickTiejiangChangeValueEvent"+ m_Pos1WorkHeroProfile.workHeroProfile.def.id,"click");
		}else
		{
			GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Lianjin;
			PlayerPrefs.SetString("ClickLianjinChangeValueEvent" + m_Pos1WorkHeroProfile.workHeroProfile.def.id,"click");
		}
	}
	
	/// <summary>
	/// Same flow as ClickQuestMark1, using position two's hero and event.
	/// </summary>
	public void ClickQuestMark2(GameObject button)
	{
		if(m_Pos2WorkHeroProfile == null || questEvent2== null) 
		{
			Debug.LogError("点击任务出错");	
			return;
		}
		
		HeroProfile tempHeroProfile = GameSetting.gameManager.GetHeroProfileByID(m_Pos2WorkHeroProfile.workHeroProfile.def.id);
		GameSetting.uiManager.m_ReturnBackDilaoBot =  GameSetting.gameManager.GetBotByHeroPorille(tempHeroProfile);
		GameSetting.uiManager.eventUIPanel.Init(questEvent2);
		GameSetting.uiManager.ClickQuestMark(questEvent2.def);
		if(isTieJiang)
		{
			GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Tiejiang;
			PlayerPrefs.SetString("ClickTiejiangChangeValueEvent"+ m_Pos2WorkHeroProfile.workHeroProfile.def.id,"click");
		}else
		{
			GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Lianjin;
			PlayerPrefs.SetString("ClickLianjinChangeValueEvent" + m_Pos2WorkHeroProfile.workHeroProfile.def.id,"click");
		}
	}
	
	/// <summary>
	/// Call after Init each time the panel opens. It sets the NPC camera, refreshes quest badges
	/// and restores or creates the timer slots.
	/// </summary>
	public void UIShowLogic()
	{
		string preName = string.Empty;
		int count = 0;
		
		//NPC摄像机
		GameSetting.uiManager.ChangeNpcCamera("effect");
		//任务标记检查
		CheckShowCloseQuestMark();
		//防止文字抖动
		pfGrid.gameObject.SetActive(false);
		pfGrid.gameObject.SetActive(true);
		
		if(isTieJiang)
		{
			preName = SaveLoadData.ZHIZAO;
			SaveLoadData.zhizaoSaveLock = true;
		}else
		{
			preName = SaveLoadData.LIANJINZHIZAO;
			SaveLoadData.lianjinzhizaoSaveLock = true;
		}
		
		// A State of "init" falls through to the restore below after being marked "create".
		// "create" only refreshes the ad mark. Any other value builds default empty slots plus the
		// button, then marks "create".
		if(PlayerPrefs.GetString(preName+"State") == "init")
		{
			PlayerPrefs.SetString(preName+"State","create");
		}else
		{
			if(PlayerPrefs.GetString(preName+"State") == "create")
			{
				CheckShowCloseAdMark();
			}else
			{
				for(int i=0;i<DefaultCreateSpace;i++)
				{
					AddEmptyJishiUI();	
				}
				AddEmptyJishiUI(true);
				PlayerPrefs.SetString(preName+"State","create");
			}
			return;
		}
		// At least three saved indices are read; missing keys read as id 0 and become empty slots.
		count = PlayerPrefs.GetInt(preName + "count");
		if(count < 3) 
		{
			count = 3;
		}
		int itemID = 0;
		long itemTime = 0;
		long saveSystemTime = 0;
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(preName+"SystemTime")))
		{
			saveSystemTime = long.Parse(PlayerPrefs.GetString(preName+"SystemTime"));
		}
		// The elapsed time is spent on the slots in order. With elapsed 100, saved times 60 and
		// 200, and no workers: the first slot gets -40, elapsed becomes 140 and the slot clamps to
		// 0. The second slot gets 60 and elapsed drops to 80.
		long runSystemTime = GameSetting.GetSystemTime() - saveSystemTime;
		
		for(int i=0;i<count;i++)
		{
			itemID = PlayerPrefs.GetInt(preName+"id"+i);
			itemTime = PlayerPrefs.GetInt(preName+"time"+i)-runSystemTime;
			if(runSystemTime > itemTime)
			{
				if(m_WorkHeroList.Count > 0)
				{
					// With workers present, each slot uses up only its time divided by the worker
					// count, using integer division.
					runSystemTime -= itemTime/m_WorkHeroList.Count;
				}else
				{
					runSystemTime -= itemTime;
				}
			}else
			{
				runSystemTime = 0;
			}
			if(itemTime <0)
			{
				itemTime = 0;
			}
			// Restored remaining time is clamped to the range 0 to 3600.
			if(itemTime > 3600 )
			{
				itemTime = 3600;
			}
			if(itemID <0)
			{
				Debug.LogError("存档读取出错");
				break;	
			}else if(itemID == 0)
			{
				AddEmptyJishiUI();
			}else
			{
				// Passing needCheckEmpty false appends a new slot rather than filling an existing
				// empty one.
				AddJishiUI(ItemConfig.GetDefinition(itemID),(int)itemTime,false);
			}
		}
		// Appends a plus button, and ResetPlusButtonPos then swaps it for a fresh one at the end,
		// so exactly one remains there.
		AddEmptyJishiUI(true);
		ResetPlusButtonPos();
		CheckShowCloseAdMark();
	}
	
	
	
	//检查广告
	public void CheckShowCloseAdMark()
	{
		// The ad mark needs a slot with more than 10 units left, and an "AdTime" cooldown that is
		// either missing or already past.
		bool haveJishi = false;
		if(jishiList != null && jishiList.Count>0)
		{	
			foreach(JishiPrefabLogic logic in jishiList)
			{
				if(logic.m_FinishTime > 10)
				{
					haveJishi = true;
				}
			}
		}
		string AdType = string.Empty;
		
		if(haveJishi && isTieJiang)
		{
			AdType = "zhizao";
		}else if(haveJishi && !isTieJiang)
		{
			AdType = "lianjin";
		}else
		{
			ResetAdMark(adMark,string.Empty);
			return;
		}
		
		long coolTime = 0;
		string saveString = string.Empty;
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
		}
		
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(saveString+"AdTime")))
		{
			// long.Parse throws if the stored string is not a number.
			coolTime = long.Parse(PlayerPrefs.GetString(saveString+"AdTime"));
			if(GameSetting.GetSystemTime() > coolTime)
			{
				ResetAdMark(adMark,AdType);
				return;
			}
		}else
		{
			ResetAdMark(adMark,AdType);
			return;
		}
		ResetAdMark(adMark,string.Empty);
	}
	
	//检查任务标记
	public void CheckShowCloseQuestMark()
	{
		// A position gets a badge only if its hero has not clicked this mode's event, and event
		// "903" (smithy) or "904" (alchemy) is found for the hero's type. The event's first
		// requirement must also name that same hero type.
		EventProfile temp = null;
		if(m_Pos1WorkHeroProfile != null)
		{
			// && binds tighter than ||, so this reads as (smithy and smithy flag not "click") or
			// (alchemy and alchemy flag not "click").
			if(PlayerPrefs.GetString("ClickTiejiangChangeValueEvent" + m_Pos1WorkHeroProfile.workHeroProfile.def.id) != "click" && isTieJiang
				||PlayerPrefs.GetString("ClickLianjinChangeValueEvent" + m_Pos1WorkHeroProfile.workHeroProfile.def.id) != "click" && !isTieJiang
				)
			{
				
				if(isTieJiang)
				{
					temp  = EventManager.CheckEvent2("903",m_Pos1WorkHeroProfile.workHeroProfile.def.heroTypeName);
				}else
				{
					temp  = EventManager.CheckEvent2("904",m_Pos1WorkHeroProfile.workHeroProfile.def.heroTypeName);
				}
				
				if(temp != null)
				{
					if(temp.def.heroEventValueNeedList.Count >0 )
					{	
						if(temp.def.heroEventValueNeedList[0].heroTypeName == m_Pos1WorkHeroProfile.workHeroProfile.def.heroTypeName)
						{
							questEvent1 = temp;
							if(questMark1 != null)
							{
								questMark1.SetActive(true);
							}
						}else
						{
							questEvent1 = null;
							if(questMark1 != null)
							{
								questMark1.SetActive(false);
							}
						}
					}else
					{
						questEvent1 = null;
						if(questMark1 != null)
						{
							questMark1.SetActive(false);
						}
					}
				}else
				{
					questEvent1 = null;
					if(questMark1 != null)
					{
						questMark1.SetActive(false);
					}
				}
			}else
			{
				// Once clicked, the badge is hidden but the stored questEvent1 is left as it was.
				if(questMark1 != null)
				{
					questMark1.SetActive(false);
				}
			}
		}else
		{
			if(questMark1 != null)
			{
				questMark1.SetActive(false);
			}
		}
		
		// Position two repeats the same checks with its own hero, badge and event field.
		temp = null;
		if(m_Pos2WorkHeroProfile != null)
		{
			if(PlayerPrefs.GetString("ClickTiejiangChangeValueEvent" + m_Pos2WorkHeroProfile.workHeroProfile.def.id) != "click" && isTieJiang
				||PlayerPrefs.GetString("ClickLianjinChangeValueEvent" + m_Pos2WorkHeroProfile.workHeroProfile.def.id) != "click" && !isTieJiang
				)
			{
				
				if(isTieJiang)
				{
					temp  = EventManager.CheckEvent2("903",m_Pos2WorkHeroProfile.workHeroProfile.def.heroTypeName);
				}else
				{
					temp  = EventManager.CheckEvent2("904",m_Pos2WorkHeroProfile.workHeroProfile.def.heroTypeName);
				}
				
				if(temp != null)
				{
					if(temp.def.heroEventValueNeedList.Count >0 )
					{	
						if(temp.def.heroEventValueNeedList[0].heroTypeName == m_Pos2WorkHeroProfile.workHeroProfile.def.heroTypeName)
						{
							questEvent2 = temp;
							if(questMark2 != null)
							{
								questMark2.SetActive(true);
							}
						}else
						{
							questEvent2 = null;
							if(questMark2 != null)
							{
								questMark2.SetActive(false);
							}
						}
					}else
					{
						questEvent2 = null;
						if(questMark2 != null)
						{
							questMark2.SetActive(false);
						}
					}
				}else
				{
					questEvent2 = null;
					if(questMark2 != null)
					{
						questMark2.SetActive(false);
					}
				}
			}else
			{
				if(questMark2 != null)
				{
					questMark2.SetActive(false);
				}
			}
		}else
		{
			if(questMark2 != null)
			{
				questMark2.SetActive(false);
			}
		}
	}
	
	//显示NPC
	public void ShowNpc()
	{
		// "npc_002" is the smithy NPC and "npc_004" the alchemy NPC; the board shows in place of
		// the NPC when it is absent from the village.
		string npcID = "npc_002";
		if(isTieJiang)
		{
			npcID = "npc_002";
		}else
		{
			npcID = "npc_004";
		}
		if(GameSetting.gameManager.NpcIsInVillage(npcID))
		{
			npcBoard.SetActive(false);
			npcMasterObject.SetActive(true);
		}else
		{
			npcBoard.SetActive(true);
			npcMasterObject.SetActive(false);
		}
		if(m_StandHero1 != null) m_StandHero1.gameObject.SetActive(true);
		if(m_StandHero2 != null) m_StandHero2.gameObject.SetActive(true);
	}
	
	//关闭NPC
	public void CloseNpc(){
		// Hides the NPC, its board and any placed hero models.
		npcBoard.SetActive(false);
		npcMasterObject.SetActive(false);
		if(m_StandHero1 != null) m_StandHero1.gameObject.SetActive(false);
		if(m_StandHero2 != null) m_StandHero2.gameObject.SetActive(false);
	}
	
	//按钮点击相应方法
	
	//打开广告
	public void ClickAdMarkButton(GameObject button)
	{	
		// On confirm the dialog calls ClickAdMarkLogic; the "adZhizao" tag is passed along to the
		// dialog.
		string tempString = LanguageConfig.GetLanguageDefText("adToZhizaoTimeHalf");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickAdMarkLogic,null,"adZhizao");
	}
	
	//打开停止
	public void ClickTime1Button(GameObject button){
		// On confirm ClickTime1ButtonLogic ends the job early with no pay.
		string tempString = LanguageConfig.GetLanguageDefText("stopHeroWork");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickTime1ButtonLogic);
	}
	
	public void ClickTime2Button(GameObject button){
		string tempString = LanguageConfig.GetLanguageDefText("stopHeroWork");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickTime2ButtonLogic);
	}
	
	public void ClickTimeGem1Button(GameObject button){
		// The gem cost comes from the seconds left, cast to int. ClickTimeGem1ButtonLogic works it
		// out again at confirm time, since time passes while the dialog is open.
		long time = m_Pos1WorkHeroProfile.workFinishTime - GameSetting.GetSystemTime();
		int needGem = GameSetting.GetNeedGem((int)time);
		string tempString = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork1");
		string tempString2 = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork2");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString + needGem.ToString() + tempString2,ClickTimeGem1ButtonLogic);
	}
	
	/// <summary>
	/// Position two version of ClickTimeGem1Button.
	/// </summary>
	public void ClickTimeGem2Button(GameObject button){
		long time = m_Pos2WorkHeroProfile.workFinishTime - GameSetting.GetSystemTime();
		int needGem = GameSetting.GetNeedGem((int)time);
		string tempString = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork1");
		string tempString2 = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork2");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString + needGem.ToString() + tempString2,ClickTimeGem2ButtonLogic);
	}
	
	
	/// <summary>
	/// Closes the dialog and hides the mark so it cannot be pressed twice. It registers
	/// AdSuccessLogic, shows a wait dialog that calls WaitEventFail after 10 seconds, and then asks
	/// for the ad.
	/// </summary>
	public void ClickAdMarkLogic(GameObject button)
	{
		//删除界面
		GameSetting.uiManager.ReturnUI(null,string.Empty,false,false);
		
		//不允许再次点击广告按钮
		ResetAdMark(adMark,string.Empty);
		
		//广告
		AppStore.VideoAdSuccessEvent = AdSuccessLogic;
		
		string tempString = LanguageConfig.GetLanguageDefText("pleaseWait");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(tempString,MarketPrefabLogic.WaitEventFail,10f);
		
		GameSetting.uiManager.ShowBuildingAd();
	}
	
	/// <summary>
	/// Halves every running slot with integer truncation, so 25 becomes 12. It saves, shows the
	/// reward text and starts the "AdTime" cooldown.
	/// </summary>
	public void AdSuccessLogic(GameObject p_Obj)
	{
		GameMenu.ResetGameScreen();
		foreach(JishiPrefabLogic logic in jishiList)
		{
			if(logic.m_FinishTime>0)
			{
				logic.m_FinishTime = (int)(logic.m_FinishTime*0.5f);
				logic.CheckTime();
			}
		}
		//保存数据
		SaveLoadData.SaveZhizaoData(isTieJiang);
		string saveString = string.Empty;
		string aditionString = string.Empty;
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
			aditionString = LanguageConfig.GetLanguageDefText("zhiZaoAdBouns");
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
			aditionString = LanguageConfig.GetLanguageDefText("lianJinAdBouns");
		}
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(aditionString,ClickCommonLogic);
		PlayerPrefs.SetString(saveString+"AdTime",(GameSetting.GetSystemTime()+adMarkCoolDownTime).ToString());
	}
	/// <summary>
	/// Runs when the reward dialog is confirmed.
	/// </summary>
	private void ClickCommonLogic(GameObject p_Obj)
	{
		GameSetting.uiManager.CheckIosClickAd();
	}
	
	/// <summary>
	/// With too few gems it closes the dialog and opens the gem prompt. Otherwise it takes the gems
	/// and ends the job with pay.
	/// </summary>
	public void ClickTimeGem1ButtonLogic(GameObject button){
		long time = m_Pos1WorkHeroProfile.workFinishTime - GameSetting.GetSystemTime();
		int needGem = GameSetting.GetNeedGem((int)time);
		if(PlayerData.gem < needGem)
		{
			string tempString = LanguageConfig.GetLanguageDefText("gemNouEnough");
			GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
			uiManager.GemNoEnough();
		}else
		{
			PlayerData.AddGem(-needGem);
			HeroBackShop("pos1",m_Pos1WorkHeroProfile,true);
			GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
			MineLocalNotification.NotificatioWorkMessage();
		}
	}
	
	/// <summary>
	/// Position two version of ClickTimeGem1ButtonLogic.
	/// </summary>
	public void ClickTimeGem2ButtonLogic(GameObject button){
		long time = m_Pos2WorkHeroProfile.workFinishTime - GameSetting.GetSystemTime();
		int needGem = GameSetting.GetNeedGem((int)time);
		if(PlayerData.gem < needGem)
		{
			string tempString = LanguageConfig.GetLanguageDefText("gemNouEnough");
			GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
			uiManager.GemNoEnough();
		}else
		{
			PlayerData.AddGem(-needGem);
			HeroBackShop("pos2",m_Pos2WorkHeroProfile,true);
			GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
			MineLocalNotification.NotificatioWorkMessage();
		}
	}
	
	/// <summary>
	/// Ends the job with p_HasGold false, so no experience is given and the position goes back to
	/// "none".
	/// </summary>
	public void ClickTime1ButtonLogic(GameObject button){
		HeroBackShop("pos1",m_Pos1WorkHeroProfile,false);
		GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
		MineLocalNotification.NotificatioWorkMessage();
	}
	
	/// <summary>
	/// Position two version of ClickTime1ButtonLogic.
	/// </summary>
	public void ClickTime2ButtonLogic(GameObject button){
		HeroBackShop("pos2",m_Pos2WorkHeroProfile,false);
		GameSetting.uiManager.ReturnUI(null,string.Empty,false,true);
		MineLocalNotification.NotificatioWorkMessage();
	}
	//重设和记时相关
	public void ResetPeifangUI()
	{
		// Rebuilds only when the unlocked formula count is at least the number of shown entries,
		// which covers only this mode's recipes. It then clears the selection and tells the UI
		// manager.
		if(PlayerData.unlockItemFormulaList.Count >= peifangDict.Count)
		{
			//清理图标
			if(peifangDict == null)
			{
				peifangDict = new Dictionary<int, PeifangPrefabLogic>();
			}else
			{
				foreach(PeifangPrefabLogic logic in peifangDict.Values)
				{
					NGUITools.Destroy(logic.gameObject);
				}
				peifangDict.Clear();
			}
			ItemFormulaDef tempItemFormulaDef = null;
			foreach(string key in PlayerData.unlockItemFormulaList)
			{
				tempItemFormulaDef = ItemFormulaConfig.GetDefinition(key);
				ItemDef itemDef = ItemConfig.GetDefinition(tempItemFormulaDef.targetItemId);
				if(itemDef !=null)
				{
					if(isTieJiang)
					{
						if(!itemDef.itemCreateTypeIsTieJiang)
						{
							continue;
						}
					}else
					{
						if(itemDef.itemCreateTypeIsTieJiang)
						{
							continue;
						}
					}
				}
				if(tempItemFormulaDef !=null) AddPeifangUI(key);
			}
			//文字标记
			selectPeifangDef = null;
			GameSetting.uiManager.ClickPeifangObject(null,isTieJiang);
			UIManager.FlushRank(ref pfGrid,ref pfScrollView);
		}
	}
	
	/// <summary>
	/// Builds NGUI color-tagged text: the description, then a header and one line for each stat
	/// above zero. A luck value of 3 adds "\n" + the localized "haoyun" text + "+3". The final
	/// "[-]" closes the color opened before the header.
	/// </summary>
	public void ResetShuomingLabel(PeifangPrefabLogic l_PeifangLogic)
	{
		if(l_PeifangLogic == null)
		{
			shuomingLabel.GetComponent<UILabel>().text = string.Empty;
			return;
		}
		shuomingLabel.GetComponent<UILabel>().text = "[3C2D23FF]" + (l_PeifangLogic.itemDef.shuoming)+ "[-]";
		shuomingLabel.GetComponent<UILabel>().text += "\n[305F0AFF]" + LanguageConfig.GetLanguageDefText("weponInfo");
		//标记限制
		if(l_PeifangLogic.itemDef.itemYanzhi>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("yanzhi")  + "+"+l_PeifangLogic.itemDef.itemYanzhi;
		}
		if(l_PeifangLogic.itemDef.itemLuck>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("haoyun")  + "+"+l_PeifangLogic.itemDef.itemLuck;	
		}
		if(l_PeifangLogic.itemDef.itemBili>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("bili")  + "+"+l_PeifangLogic.itemDef.itemBili;	
		}
		if(l_PeifangLogic.itemDef.itemJizhi>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("jizhi")  + "+"+l_PeifangLogic.itemDef.itemJizhi;	
		}
		if(l_PeifangLogic.itemDef.itemZouwei>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("zouwei")  + "+"+l_PeifangLogic.itemDef.itemZouwei;	
		}
		if(l_PeifangLogic.itemDef.itemPiqi>0)
		{
			shuomingLabel.GetComponent<UILabel>().text += "\n" + LanguageConfig.GetLanguageDefText("piqi")  + "+"+l_PeifangLogic.itemDef.itemPiqi;	
		}
		shuomingLabel.GetComponent<UILabel>().text +="[-]";
	}
	
	//参数为空就是打刷新标志
	public void ResetCailiaoLabel(PeifangPrefabLogic l_PeifangLogic)
	{
		// There are three cases: with no argument and no selection the labels are cleared; with no
		// argument but a selection the selection is redrawn; with an argument the selection moves,
		// with the previous entry unhighlighted first.
		string nameString = string.Empty;
		string numString = string.Empty;
		if(l_PeifangLogic == null && selectPeifangDef == null)
		{
			cailiaoNameLabel.GetComponent<UILabel>().text = string.Empty;
			cailiaoNumLabel.GetComponent<UILabel>().text = string.Empty;
			return ;
		}else if(l_PeifangLogic ==null && selectPeifangDef != null)
		{
			//跳过赋值
		}else 
		{
			if(selectPeifangDef != null)
			{
				selectPeifangDef.SetXuanZhongEffect();
			}
			selectPeifangDef = l_PeifangLogic;
			selectPeifangDef.SetXuanZhongEffect(true);
		}
		ItemFormulaDef itemFormulaDef = ItemFormulaConfig.GetDefinition(selectPeifangDef.itemFormulaKey);
		List<ItemInfo> tempList = new List<ItemInfo>();
		bool haveItem = false;
		// Merges the formula's inputs by objectID. The first entry keeps its num and each later
		// duplicate adds 1, so [A×2, A×2, B×1] shows A 3 and B 1. Copies are made, so the config
		// list itself is left unchanged.
		foreach(ItemInfo info in itemFormulaDef.createList)
		{
			haveItem = false;
			foreach(ItemInfo info2 in tempList)
			{
				if(info.objectID == info2.objectID)
				{
					haveItem = true;
					info2.num+=1;
				}
			}
			if(!haveItem)
			{
				tempList.Add(new ItemInfo(info.objectID,info.num));
			}
		}
		
		foreach(ItemInfo info in tempList)
		{
			nameString = nameString + ItemConfig.GetDefinition(info.objectID).itemName + "\n";
			// Each line reads "needed/owned", for example "3/7".
			numString = numString + info.num + "/" + PlayerData.GetItemNumByID(info.objectID) + "\n";
		}
		
		cailiaoNameLabel.GetComponent<UILabel>().text = nameString;
		cailiaoNumLabel.GetComponent<UILabel>().text = numString;
	}
	
	//提示窗口
	private void ClickTianJiaButton(GameObject button)
	{
		// haveEmpty starts true and turns false when any slot is null or is a non-plus slot with
		// no item. If it is still true, every slot is busy and the full tip is shown.
		if(selectPeifangDef == null) return;
		bool haveEmpty = true;
		foreach(JishiPrefabLogic logic in jishiList)
		{
			if(logic != null && logic.itemProfile==null&&logic.m_JishiState !="plus")
			{
				haveEmpty = false;
			}else if(logic ==null)
			{
				haveEmpty = false;
			}
		}
		if(haveEmpty)
		{
			string tempString = LanguageConfig.GetLanguageDefText("markingListIsFull");
			GameSetting.uiManager.TanChuTip(tempString,"normal");
			return;
		}
		levelAppPlusTime = 0;
		if(isTieJiang)
		{
			GameSetting.gameManager.soundManager.AddSound("zhizao2",true,false,-1);
		}else
		{
			GameSetting.gameManager.soundManager.AddSound("lianjin",true,false,2);
		}
		// The actual add is left to the UI manager, which gets the selected item def and the mode.
		uiManager.ClickTianjiaButton(selectPeifangDef.itemDef,isTieJiang);
		
		CheckShowCloseAdMark();
		GameSetting.uiManager.loadingManager.saveWaitTime = 0;
	}
	
	//添加配方板
	public void AddPeifangUI(int objectID)
	{
		// This overload sorts the grid right after each add.
		GameObject peifangChild= NGUITools.AddChild(pfGrid.gameObject,peifangPrefab);
		PeifangPrefabLogic tempLogic = peifangChild.GetComponent<PeifangPrefabLogic>();
		tempLogic.Init(objectID);
		peifangDict.Add(tempLogic.GetObjectDef().id,tempLogic);
		UIManager.FlushRank(ref pfGrid,ref pfScrollView);
	}
	
	/// <summary>
	/// Does not sort; callers run FlushRank once after their loop. The child is named after the
	/// formula key.
	/// </summary>
	public void AddPeifangUI(string itemFormulaKey)
	{
		ItemFormulaDef tempLogic = ItemFormulaConfig.GetDefinition(itemFormulaKey);
		if(tempLogic == null) return;
		GameObject peifangChild= NGUITools.AddChild(pfGrid.gameObject,peifangPrefab);
		PeifangPrefabLogic tempPeifangLogic = peifangChild.GetComponent<PeifangPrefabLogic>();
		tempPeifangLogic.Init(tempLogic.targetItemId,itemFormulaKey);
		peifangChild.name = itemFormulaKey;
		peifangDict.Add(tempPeifangLogic.GetObjectDef().id,tempPeifangLogic);
	}
	
	
	//在记时里添加一个空的
	public void AddEmptyJishiUI(bool p_IsPlus = false,string p_SpecialLogic="")
	{
		// Adds the slot at the end and re-sorts using p_SpecialLogic.
		GameObject newLogicObject = NGUITools.AddChild(jsGrid.gameObject,jishiPrefab);
		JishiPrefabLogic tempLogic = newLogicObject.GetComponent<JishiPrefabLogic>();
		int keyID = 0;
		if(jishiList.Count > 0)
		{
			keyID = jishiList[jishiList.Count-1].GetKeyID()+1;
		}
		tempLogic.Init(p_IsPlus);
		jishiList.Add(tempLogic);
		UIManager.FlushRank(ref jsGrid,ref jsScrollView,p_SpecialLogic);
	}
	
	//在记时里添加
	public bool AddJishiUI(ItemDef def,int p_FinishTime = -1,bool needCheckEmpty=true)
	{
		// Returns true only when the list was full and the tip was shown. With needCheckEmpty it
		// fills the first empty non-plus slot in place; otherwise it appends a new one. keyID is
		// the last slot's key plus 1, or 0 for an empty list.
		int keyID = 0;
		if(jishiList.Count > 0)
		{
			keyID = jishiList[jishiList.Count-1].GetKeyID()+1;
		}
		if(needCheckEmpty)
		{
			foreach(JishiPrefabLogic logic in jishiList)
			{
				if(logic.itemProfile == null&&logic.m_JishiState !="plus")
				{
					logic.Init(def.id,keyID,p_FinishTime);
					return false;
				}
			}
			string tempString = LanguageConfig.GetLanguageDefText("markingListIsFull");
			GameSetting.uiManager.TanChuTip(tempString,"normal");
			return true;
		}
		//添加记时
		GameObject newLogicObject = NGUITools.AddChild(jsGrid.gameObject,jishiPrefab);
		JishiPrefabLogic tempLogic = newLogicObject.GetComponent<JishiPrefabLogic>();
		tempLogic.Init(def.id,keyID,p_FinishTime);
		jishiList.Add(tempLogic);
		UIManager.FlushRank(ref jsGrid,ref jsScrollView,"no1");
		return false;
	}
	
	//重设+号位置
	public void ResetPlusButtonPos()
	{
		// Removes the first plus slot found, and the break is needed because the list was changed
		// inside the foreach. It then appends a new plus slot so the button ends up last.
		foreach(JishiPrefabLogic logic in jishiList)
		{
			if(logic.m_JishiState == "plus")
			{
				jishiList.Remove(logic);
				NGUITools.Destroy(logic.gameObject);
				UIManager.FlushRank(ref jsGrid,ref jsScrollView,"no1");
				break;
			}
		}
		AddEmptyJishiUI(true);
	}
	
	/// <summary>
	/// Removal is left to update's delete pass, which also grants the item.
	/// </summary>
	public void JishiFinish(JishiPrefabLogic l_JishiLogic)
	{
		if(l_JishiLogic !=null)
		{
			m_DeleteJishiList.Add(l_JishiLogic);
		}
		else
		{
			Debug.LogError("ItemFinishSleep is error");
		}
	}
	//工作相关
	//打开工作界面
	
	public void ShowWorkUI(string p_Type)
	{
		//随机查找武将
		HeroProfile findHeroProfile = null;
		
		// Picks a random village hero up front, so the dialog can show them. It stores the hero
		// for ClickStandPointLogic and passes the callback for this position. "pos3" has a
		// callback, but Init wires no third stand point.
		findHeroProfile = FindHero();
		ShowWorkFindHero = findHeroProfile;
		
		if(findHeroProfile ==null)
		{
			string tempString = LanguageConfig.GetLanguageDefText("tanchuHeroIsNotEnough");
			GameSetting.uiManager.TanChuTip(tempString,"normal");
			return;
		}
		if(p_Type == "pos1")
		{
			GameSetting.uiManager.workUIManger.ShowWorkUI(findHeroProfile,Pos1FinishLogic);
		}else if(p_Type == "pos2")
		{
			GameSetting.uiManager.workUIManger.ShowWorkUI(findHeroProfile,Pos2FinishLogic);
		}
		else if(p_Type == "pos3")
		{
			GameSetting.uiManager.workUIManger.ShowWorkUI(findHeroProfile,Pos3FinishLogic);
		}else
		{
			Debug.LogError("类型匹配出错:" + p_Type);
			return;
		}
	}
	
	//打工确认方法绑定
	public void Pos1FinishLogic(WorkInfoDef workInfo)
	{
		// Places the chosen hero with a tip and a save, then refreshes the work notification.
		m_Work1 = workInfo;	
		ClickStandPointLogic(m_Work1,"pos1",true,true);
		MineLocalNotification.NotificatioWorkMessage();
	}
	
	public void Pos2FinishLogic(WorkInfoDef workInfo)
	{
		m_Work2 = workInfo;
		ClickStandPointLogic(m_Work2,"pos2",true,true);
		MineLocalNotification.NotificatioWorkMessage();
	}
	
	public void Pos3FinishLogic(WorkInfoDef workInfo)
	{
		m_Work3 = workInfo;
		ClickStandPointLogic(m_Work3,"pos3",true,true);
		MineLocalNotification.NotificatioWorkMessage();
	}
	
	//点击工作模块
	public void ClickStandPoint1(GameObject button)
	{
		// Stand point clicks only open the work dialog; the hero is placed when the dialog calls
		// back.
		ShowWorkUI("pos1");
	}
	
	public void ClickStandPoint2(GameObject button)
	{
		ShowWorkUI("pos2");
	}
	
	public void ClickStandPoint3(GameObject button)
	{
		ShowWorkUI("pos3");
	}
	
	//共有部分
	public void ClickStandPointLogic(WorkInfoDef p_WorkDef,string p_ClickType,bool l_ShowMessage,bool l_SaveData,HeroProfile p_CreateHero = null)
	{
		// p_CreateHero, when given, replaces the hero picked by ShowWorkUI. For "pos3", CreateHero
		// returns false and nothing further happens.
		GameObject tempObject = null;
		if(p_ClickType =="pos1")
		{
			m_Point1IsClickState = "work";
			tempObject = m_StandPoint1.gameObject;
		}else if(p_ClickType =="pos2")
		{
			m_Point2IsClickState = "work";
			tempObject = m_StandPoint2.gameObject;
		}
		
		HeroProfile findHeroProfile = null;
		if(p_CreateHero == null)
		{
			findHeroProfile = ShowWorkFindHero;
		}else
		{
			findHeroProfile = p_CreateHero;
		}
		if(findHeroProfile ==null)
		{
			string tempString = LanguageConfig.GetLanguageDefText("tanchuHeroIsNotEnough");
			GameSetting.uiManager.TanChuTip(tempString,"normal");
			return;
		}
		if(CreateHero(p_ClickType,findHeroProfile,p_WorkDef))
		{
			if(p_ClickType =="pos1")
			{
				// The entry CreateHero just added is matched by reference to the hero profile.
				foreach(WorkHeroInfo info in m_WorkHeroList)
				{
					if(info.workHeroProfile == findHeroProfile)
					{
						m_Pos1WorkHeroProfile = info;
						break;
					}
				}
			}else if(p_ClickType =="pos2")
			{
				foreach(WorkHeroInfo info in m_WorkHeroList)
				{
					if(info.workHeroProfile == findHeroProfile)
					{
						m_Pos2WorkHeroProfile = info;
						break;
					}
				}
			}
			tempObject.SetActive(false);
			//保存状态
			if(l_SaveData)
			{
				if(isTieJiang)
				{
					SaveLoadData.SaveHeroWorkData(findHeroProfile,(int)p_WorkDef.workID,"tiejiang","work");
				}else
				{
					SaveLoadData.SaveHeroWorkData(findHeroProfile,(int)p_WorkDef.workID,"lianjin","work");
				}
			}
			if(l_ShowMessage)
			{
				if(isTieJiang)
				{
					string tempString = LanguageConfig.GetLanguageDefText("heroComeToTiejiangWork");
					GameSetting.uiManager.TanChuTip(findHeroProfile.def.heroName+tempString,"normal");
				}else
				{
					string tempString = LanguageConfig.GetLanguageDefText("heroComeToLianjinWork");
					GameSetting.uiManager.TanChuTip(findHeroProfile.def.heroName+tempString,"normal");
				}
			}
		}
	}
	
	public bool CreateHero(string p_PosName,HeroProfile p_HeroProfile,WorkInfoDef p_Workdef)
	{
		Transform tempTran = null;
		Transform tempTran2 = null;
		UILabel tempLabel = null;
		if(p_PosName == "pos1")
		{
			tempTran = m_StandHero1;
			tempTran2 = m_CreatePos1;
			tempLabel = m_TiemLabel1;
		}else if(p_PosName == "pos2")
		{
			tempTran = m_StandHero2;
			tempTran2 = m_CreatePos2;
			tempLabel = m_TiemLabel2;
		}else
		{
			return false;
		}
		tempLabel.gameObject.SetActive(true);
		// Loads "Prefab/" + prefabName from Resources and adds it under this panel. It uses the
		// create position, a scale of 120, a 180-degree turn on Y, and the heroID as the name.
		GameObject tempPrefab = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
		tempTran = NGUITools.AddChild(gameObject,tempPrefab).transform;
		tempTran.localPosition = tempTran2.localPosition;
		tempTran.localScale = new Vector3(120,120,120);
		tempTran.rotation = Quaternion.Euler(new Vector3(0,180,0));
		tempTran.name = p_HeroProfile.heroID;
		if(p_PosName == "pos1") m_StandHero1 = tempTran; else m_StandHero2 = tempTran;
		
		HeroPartsLayerLogic heroPartsLogic = null;
		heroPartsLogic = new HeroPartsLayerLogic();
		heroPartsLogic.Init(tempTran,1,p_HeroProfile.def,false);
		heroPartsLogic.InitLayer();
		heroPartsLogic.CheckFixLayer(false);
		
		HeroDefaultAnim heroAnim = tempTran.Find("hero").GetComponent<HeroDefaultAnim>();
		// Smithy workers get the mining animation and hammer; alchemists get the magic animation
		// and staff.
		if(isTieJiang)
		{
			heroAnim.SetAnim(DefaultAnimType.WaKuang);
			heroAnim.AddSword("tieChui");
		}else{
			heroAnim.SetAnim(DefaultAnimType.Magic);
			heroAnim.AddSword("faZhang");
		}
		heroAnim.SetObjectActive("shadow",false);
		// Moves the hero from the village list to the working list, adding it at most once.
		GameSetting.gameManager.RemoveHeroInVillageList(p_HeroProfile.heroID);
		if(!GameSetting.gameManager.m_WorkingHeroProfileList.Contains(p_HeroProfile))
		{
			GameSetting.gameManager.m_WorkingHeroProfileList.Add(p_HeroProfile);
		}
		
		BuildingDef building = BuildingConfig.GetDefinition(BuildingID);
		
		WorkHeroInfo tempInfo = new WorkHeroInfo();
		tempInfo.workHeroProfile = p_HeroProfile;
		tempInfo.workHeroObject = tempTran.gameObject;
		tempInfo.workHeroPosName = p_PosName;
		tempInfo.workTimeLabel = tempLabel;
		tempInfo.heroPartsLogic = heroPartsLogic;
		tempInfo.workDef = p_Workdef;
		if(building != null)
		{
			// The finish time is now plus the job's workTime, or now plus HeroWorkDurationTime
			// when the building has no config.
			tempInfo.workFinishTime = GameSetting.GetSystemTime() + tempInfo.workDef.workTime;
		}else
		{
			Debug.LogError("数据读取错误");
			tempInfo.workFinishTime = GameSetting.GetSystemTime() + HeroWorkDurationTime;
		}
		UIManager.SetTime2(ref tempInfo.workTimeLabel,(int)(tempInfo.workFinishTime - GameSetting.GetSystemTime()));
		
		// A zero-length tween sets the model's alpha to 0 at once.
		TweenAlpha.Begin(tempTran.gameObject,0,0);
		m_WorkHeroList.Add(tempInfo);
		return true;
	}
	
	public HeroProfile FindHero()
	{
		if(GameSetting.gameManager.m_InVillageHeroProfileList !=null && GameSetting.gameManager.m_InVillageHeroProfileList.Count>0)
		{
			// Random.Range with int arguments excludes the upper bound, so every index of the
			// village list can be picked.
			int randomNum = UnityEngine.Random.Range(0,GameSetting.gameManager.m_InVillageHeroProfileList.Count);
			return GameSetting.gameManager.m_InVillageHeroProfileList[randomNum];
		}
		return null;
	}
	
		
	/// <summary>
	/// Acts on the first worker at p_PosName. With p_HasGold it gives experience and saves, and
	/// when the building is missing the tip shows 100 that is never added. It then returns the hero
	/// to the village, destroys the model and drops the entry. The break is needed because the list
	/// was changed.
	/// </summary>
	public void HeroBackShop(string p_PosName,WorkHeroInfo p_WorkHeroInfo,bool p_HasGold)
	{
		if(GameSetting.gameManager.m_InVillageHeroProfileList == null) return;
		MineBotAI tempMineBotAI =null;
		foreach(WorkHeroInfo info in m_WorkHeroList)
		{
			if(info.workHeroPosName == p_PosName)
			{
				BuildingDef building = BuildingConfig.GetDefinition(BuildingID);
				int giveExp = 0;
				if(building != null && p_HasGold)
				{
					//给主角经验
					giveExp = GameSetting.GetHeroWorkExp(info.workHeroProfile.level,info.workDef);
					info.workHeroProfile.Exp += giveExp;
					info.workHeroProfile.CheckLevelUp();
					SaveLoadData.SavePlayerData();
					SaveLoadData.SaveAllHeroData();
				}else if(building == null)
				{
					giveExp = 100;
					Debug.LogError("数据读取错误");
				}
				
				
				info.workTimeLabel.gameObject.SetActive(false);
				GameSetting.gameManager.m_WorkingHeroProfileList.Remove(p_WorkHeroInfo.workHeroProfile);
				
				if(!GameSetting.gameManager.FindHeroInVillageList(info.workHeroProfile.heroID))
				{
					GameSetting.gameManager.m_InVillageHeroProfileList.Add(info.workHeroProfile);
				}
				//获取目标
				tempMineBotAI = GameSetting.gameManager.GetBotByHeroPorille(info.workHeroProfile);
				tempMineBotAI.transform.position = GameSetting.gameManager.GetSencePos("villageStandPoint",tempMineBotAI.heroRoot);
				string tempString = LanguageConfig.GetLanguageDefText("workFinish");
				string tempString2 = LanguageConfig.GetLanguageDefText("workGetExp");
				GameSetting.uiManager.TanChuTip(info.workHeroProfile.def.heroName +tempString+","+ tempString2 +giveExp,"normal");
				
				PlayerPrefs.SetString("heroDataState"+p_WorkHeroInfo.workHeroProfile.heroID,"shop");
				
				NGUITools.Destroy(info.workHeroObject);
				//资源释放
				m_WorkHeroList.Remove(info);
				
				// With pay the position moves to "gold" and shows the bonus widget; without pay it
				// goes back to "none".
				ChangePosButtonState(info.workHeroPosName,p_HasGold);
				
				//清理任务标记
				if(p_PosName == "pos1")
				{
					if(questMark1!=null)
					{
						questMark1.SetActive(false);
					}
					if(isTieJiang)
					{
						// Resets the quest flag so the badge can show again. This needs the
						// position reference, which is cleared below.
						PlayerPrefs.SetString("ClickTiejiangChangeValueEvent" + m_Pos1WorkHeroProfile.workHeroProfile.def.id,"none");
					}else
					{
						PlayerPrefs.SetString("ClickLianjinChangeValueEvent" + m_Pos1WorkHeroProfile.workHeroProfile.def.id,"none");
					}
				}else if(p_PosName == "pos2")
				{
					if(questMark2!=null)
					{
						questMark2.SetActive(false);
					}
					if(isTieJiang)
					{
						PlayerPrefs.SetString("ClickTiejiangChangeValueEvent" + m_Pos2WorkHeroProfile.workHeroProfile.def.id,"none");
					}else
					{
						PlayerPrefs.SetString("ClickLianjinChangeValueEvent" + m_Pos2WorkHeroProfile.workHeroProfile.def.id,"none");
					}
				}else
				{
					Debug.LogError("打工完成出错: " + p_PosName);
				}
				
				
				if((m_Pos1WorkHeroProfile != null) && p_PosName =="pos1")
				{
					m_Pos1WorkHeroProfile = null;
					if(isTieJiang)
					{
						if(p_HasGold)
						{
							// Saves the job id and the "gold" state so the unclaimed bonus is
							// kept; without pay only "none" is saved.
							PlayerPrefs.SetInt("tiejiangWorkdefIDPos1",(int)p_WorkHeroInfo.workDef.workID);
							PlayerPrefs.SetString("tiejiangWorkStatePos1","gold");
						}else
						{
							PlayerPrefs.SetString("tiejiangWorkStatePos1","none");
						}
					}else
					{
						if(p_HasGold)
						{
							PlayerPrefs.SetInt("lianjinWorkdefIDPos1",(int)p_WorkHeroInfo.workDef.workID);
							PlayerPrefs.SetString("lianjinWorkStatePos1","gold");
						}else
						{
							PlayerPrefs.SetString("lianjinWorkStatePos1","none");
						}
					}
				}else if((m_Pos2WorkHeroProfile != null) && p_PosName =="pos2")
				{
					m_Pos2WorkHeroProfile = null;
					if(isTieJiang)
					{
						if(p_HasGold)
						{
							PlayerPrefs.SetInt("tiejiangWorkdefIDPos2",(int)p_WorkHeroInfo.workDef.workID);
							PlayerPrefs.SetString("tiejiangWorkStatePos2","gold");
						}else
						{
							PlayerPrefs.SetString("tiejiangWorkStatePos2","none");
						}
					}else
					{
						if(p_HasGold)
						{
							PlayerPrefs.SetInt("lianjinWorkdefIDPos2",(int)p_WorkHeroInfo.workDef.workID);
							PlayerPrefs.SetString("lianjinWorkStatePos2","gold");
						}else
						{
							PlayerPrefs.SetString("lianjinWorkStatePos2","none");
						}
					}
				}else
				{
					Debug.LogError("打工完成出错: " + p_PosName);
				}
				break;
			}
		}
	}
	
	public void ChangePosButtonState(string p_PosName,bool p_HasGold)
	{
		// p_HasGold picks "gold" over "none"; unknown names do nothing.
		if(p_PosName =="pos1"){
			if(!p_HasGold)
			{
				m_Point1IsClickState = "none";
			}else{
				m_Point1IsClickState = "gold";
			}
			CheckClickState();
		}else if(p_PosName =="pos2")
		{
			if(!p_HasGold)
			{
				m_Point2IsClickState = "none";
			}else{
				m_Point2IsClickState = "gold";
			}
			CheckClickState();
		}
	}
	
	//工作材料获取
	public void ClickWorkBouns1(GameObject button)
	{
		// With a missing or expired "WorkAdTime" cooldown the player is offered the doubling ad,
		// and cancelling collects normally. During the cooldown it collects at once.
		string saveString = string.Empty;
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
		}
		
		long coolTime = 0;
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(saveString+"WorkAdTime")))
		{
			coolTime = long.Parse(PlayerPrefs.GetString(saveString+"WorkAdTime"));
			if(GameSetting.GetSystemTime() > coolTime)
			{
				string tempString = ForestLogic.GetForestAdMessage();
				GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickWork1AdLogic,ClickWork1Logic,"workAD");
			}else
			{
				ClickWork1Logic();
			}
		}else
		{
			string tempString = ForestLogic.GetForestAdMessage();
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickWork1AdLogic,ClickWork1Logic,"workAD");
		}
	}
	
	/// <summary>
	/// Same wait dialog and 10-second fallback as ClickAdMarkLogic, but success runs
	/// Work1AdSuccessLogic.
	/// </summary>
	private void ClickWork1AdLogic(GameObject p_Obj)
	{
		GameSetting.uiManager.ReturnUI(null,string.Empty,false,false);
		AppStore.VideoAdSuccessEvent = Work1AdSuccessLogic;
		string tempString = LanguageConfig.GetLanguageDefText("pleaseWait");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(tempString,MarketPrefabLogic.WaitEventFail,10f);
		GameSetting.uiManager.ShowBuildingAd();
	}
	
	/// <summary>
	/// isDoubleBouns must be set before ClickWork1Logic, which reads it and clears it. The cooldown
	/// is written afterwards.
	/// </summary>
	private void Work1AdSuccessLogic(GameObject p_obj)
	{
		GameMenu.ResetGameScreen();
		isDoubleBouns = true;
		ClickWork1Logic();
		string saveString = string.Empty;
		//时间误差
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
		}
		PlayerPrefs.SetString(saveString+"WorkAdTime",(GameSetting.GetSystemTime()+adMarkWorkDoubleBounsCoolDownTime).ToString());
	}
	
	/// <summary>
	/// Drop pacing for each job type: Work1 gives 2 drops 0.3 s apart, up to Work4 with 8 drops
	/// 0.15 s apart. Any other id keeps the previous values.
	/// </summary>
	private void ClickWork1Logic(GameObject p_Obj=null)
	{
		m_Point1IsClickState = "none";
		CheckClickState();
		if(m_Work1.workID == EnumType.WorkInfoID.Work1)
		{
			createGoldWaitTime = 0.3f;
			createGoldCount = 2;
		}else if(m_Work1.workID == EnumType.WorkInfoID.Work2)
		{
			createGoldWaitTime = 0.25f;
			createGoldCount = 4;
		}else if(m_Work1.workID == EnumType.WorkInfoID.Work3)
		{
			createGoldWaitTime = 0.2f;
			createGoldCount = 6;
		}else if(m_Work1.workID == EnumType.WorkInfoID.Work4)
		{
			createGoldWaitTime = 0.15f;
			createGoldCount = 8;
		}
		
		string tempString = LanguageConfig.GetLanguageDefText("getWorkBouns");
		// A doubled bonus shows the money dialog at once. A normal one waits 0.5 s through the
		// timer. Money is only credited when the dialog is confirmed.
		if(isDoubleBouns)
		{
			isDoubleBouns = false;
			l_CurrentGiveMoney = m_Work1.giveMoney*2;
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(tempString+l_CurrentGiveMoney+"垣",ClickWorkGoldBouns);
		}else
		{
			l_CurrentGiveMoney = m_Work1.giveMoney*1;
			//延迟掉落
			TimerEventManager.AddEventTimer(0.5f,ClickWorkGoldBounsWaitEvent);
		}
		
		// Cleared after the pay is read; the saved id and state for position one are reset to
		// match.
		m_Work1 = null;
		SaveLoadData.SavePlayerData();
		if(isTieJiang)
		{
			PlayerPrefs.SetInt("tiejiangWorkdefIDPos1",0);
			PlayerPrefs.SetString("tiejiangWorkStatePos1","none");
		}else
		{
			PlayerPrefs.SetInt("lianjinWorkdefIDPos1",0);
			PlayerPrefs.SetString("lianjinWorkStatePos1","none");
		}
		
		targetPosObj = m_WorkBounsTran1.gameObject;
		currentCreateGoldCount = createGoldCount;
		createGoldState = "start";
	}
	
	/// <summary>
	/// Reads l_CurrentGiveMoney when the timer fires, not when it was scheduled.
	/// </summary>
	public void ClickWorkGoldBounsWaitEvent()
	{
		string tempString = LanguageConfig.GetLanguageDefText("getWorkBouns");
		if(GameSetting.uiManager.commonUIManager != null)
		{
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(tempString+l_CurrentGiveMoney+"垣",ClickWorkGoldBouns);
		}
	}
	
	/// <summary>
	/// Position two version of ClickWorkBouns1, using the same shared "WorkAdTime" cooldown.
	/// </summary>
	public void ClickWorkBouns2(GameObject button)
	{
		string saveString = string.Empty;
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
		}
		
		long coolTime = 0;
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(saveString+"WorkAdTime")))
		{
			coolTime = long.Parse(PlayerPrefs.GetString(saveString+"WorkAdTime"));
			if(GameSetting.GetSystemTime() > coolTime)
			{
				string tempString = ForestLogic.GetForestAdMessage();
				GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickWork2AdLogic,ClickWork2Logic,"workAD");
			}else
			{
				ClickWork2Logic();
			}
		}else
		{
			string tempString = ForestLogic.GetForestAdMessage();
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tempString,ClickWork2AdLogic,ClickWork2Logic,"workAD");
		}
	}
	
	/// <summary>
	/// Position two version of ClickWork1AdLogic.
	/// </summary>
	private void ClickWork2AdLogic(GameObject p_Obj)
	{
		GameSetting.uiManager.ReturnUI(null,string.Empty,false,false);
		AppStore.VideoAdSuccessEvent = Work2AdSuccessLogic;
		string tempString = LanguageConfig.GetLanguageDefText("pleaseWait");
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(tempString,MarketPrefabLogic.WaitEventFail,10f);
		GameSetting.uiManager.ShowBuildingAd();
	}
	
	/// <summary>
	/// Position two version of Work1AdSuccessLogic.
	/// </summary>
	private void Work2AdSuccessLogic(GameObject p_obj)
	{
		GameMenu.ResetGameScreen();
		isDoubleBouns = true;
		ClickWork2Logic();
		string saveString = string.Empty;
		//时间误差
		if(isTieJiang)
		{
			saveString = SaveLoadData.ZHIZAO;
		}else
		{
			saveString = SaveLoadData.LIANJINZHIZAO;
		}
		PlayerPrefs.SetString(saveString+"WorkAdTime",(GameSetting.GetSystemTime()+adMarkWorkDoubleBounsCoolDownTime).ToString());
	}
	
	private void ClickWork2Logic(GameObject p_Obj=null)
	{	
		// Zeroes any pending pay first. The drop pacing is slower than position one: Work1 gives 2
		// drops 0.5 s apart, up to Work4 with 8 drops 0.25 s apart.
		l_CurrentGiveMoney = 0;
		m_Point2IsClickState = "none";
		CheckClickState();
		
		if(m_Work2.workID == EnumType.WorkInfoID.Work1)
		{
			createGoldWaitTime = 0.5f;
			createGoldCount = 2;
		}else if(m_Work2.workID == EnumType.WorkInfoID.Work2)
		{
			createGoldWaitTime = 0.4f;
			createGoldCount = 4;
		}else if(m_Work2.workID == EnumType.WorkInfoID.Work3)
		{
			createGoldWaitTime = 0.3f;
			createGoldCount = 6;
		}else if(m_Work2.workID == EnumType.WorkInfoID.Work4)
		{
			createGoldWaitTime = 0.25f;
			createGoldCount = 8;
		}
		
		string tempString = LanguageConfig.GetLanguageDefText("getWorkBouns");
		if(isDoubleBouns)
		{
			isDoubleBouns = false;
			l_CurrentGiveMoney = m_Work2.giveMoney*2;
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(tempString+l_CurrentGiveMoney+"垣",ClickWorkGoldBouns);
		}else
		{
			l_CurrentGiveMoney = m_Work2.giveMoney*1;
			//延迟掉落
			TimerEventManager.AddEventTimer(0.5f,ClickWorkGoldBounsWaitEvent);
		}
		m_Work2 = null;
		SaveLoadData.SavePlayerData();
		if(isTieJiang)
		{
			PlayerPrefs.SetInt("tiejiangWorkdefIDPos2",0);
			PlayerPrefs.SetString("tiejiangWorkStatePos2","none");
		}else
		{
			PlayerPrefs.SetInt("lianjinWorkdefIDPos2",0);
			PlayerPrefs.SetString("lianjinWorkStatePos2","none");
		}
		
		targetPosObj = m_WorkBounsTran2.gameObject;
		currentCreateGoldCount = createGoldCount;
		createGoldState = "start";
	}
	
	public void ClickWorkGoldBouns(GameObject button)
	{
		// Credits the pending pay and zeroes it, so a second confirm adds nothing.
		PlayerData.AddMoney(l_CurrentGiveMoney);
		l_CurrentGiveMoney = 0;
	}
	
	public void CheckClickState()
	{
		// Position one: "work" hides both widgets, "gold" shows only the bonus, and any other
		// value shows only the stand point.
		if(m_Point1IsClickState =="work")
		{
			m_StandPoint1.gameObject.SetActive(false);
			m_WorkBounsTran1.gameObject.SetActive(false);
		}else if(m_Point1IsClickState =="gold")
		{
			m_StandPoint1.gameObject.SetActive(false);
			m_WorkBounsTran1.gameObject.SetActive(true);
		}else
		{
			m_StandPoint1.gameObject.SetActive(true);
			m_WorkBounsTran1.gameObject.SetActive(false);
		}
		
		if(m_Point2IsClickState =="work")
		{
			m_StandPoint2.gameObject.SetActive(false);
			m_WorkBounsTran2.gameObject.SetActive(false);
		}else if(m_Point2IsClickState =="gold")
		{
			m_StandPoint2.gameObject.SetActive(false);
			m_WorkBounsTran2.gameObject.SetActive(true);
		}
		
		// Position two has no branch for "none" above. Here it shows the stand point while
		// position one is busy. The else test is true for every value of position one, so "none"
		// always shows it too.
		if((m_Point1IsClickState =="work" || m_Point1IsClickState =="gold")
			&& (m_Point2IsClickState !="work" && m_Point2IsClickState !="gold"))
		{
			m_StandPoint2.gameObject.SetActive(true);
			m_WorkBounsTran2.gameObject.SetActive(false);
		}else if(m_Point2IsClickState =="none")
		{
			if(m_Point1IsClickState !="work" || m_Point1IsClickState !="gold")
			{
				m_StandPoint2.gameObject.SetActive(true);
				m_WorkBounsTran2.gameObject.SetActive(false);
			}
		}
	}
	
	public void SetWorkHeroFinishWorkTime(HeroProfile p_HeroProfile,long p_FinishTime)
	{
		// Matches on heroID and updates only the first match.
		foreach(WorkHeroInfo info in m_WorkHeroList)
		{
			if(info.workHeroProfile.heroID == p_HeroProfile.heroID)
			{
				info.workFinishTime = p_FinishTime;
				return;
			}
		}
	}
	
	public WorkHeroInfo GetWorkHeroInfo(HeroProfile p_HeroProfile)
	{
		// Returns null for a hero not working here.
		foreach(WorkHeroInfo info in m_WorkHeroList)
		{
			if(info.workHeroProfile.heroID == p_HeroProfile.heroID)
			{
				return info;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Does nothing for a null object or while the ban message is shown. When ads cannot play, the
	/// state becomes empty, which hides the root. Otherwise the child named p_State is shown along
	/// with the root, and every other child is hidden. For "zhizao", the "zhizao" child is shown
	/// and "lianjin" is hidden.
	/// </summary>
	public static void ResetAdMark(GameObject p_Object,string p_State)
	{
		if(p_Object == null)
		{
			return;
		}
		if(GameSetting.uiManager.androidAdListener !=null && !string.IsNullOrEmpty(p_State) && !GameSetting.uiManager.androidAdListener.CheckCanShowInstlAd())
		{
		}
		if(GameSetting.uiManager != null && GameSetting.uiManager.gameMenu != null && GameSetting.uiManager.gameMenu.showBanHaoMessage)
		{
			return;
		}
		if(!GameManager.GetCanPlayAd())
		{
			p_State = string.Empty;
		}
		bool isFind = false;
		if(string.IsNullOrEmpty(p_State))
		{
			isFind = true;
			p_Object.SetActive(false);
		}
		foreach(Transform tran in p_Object.transform)
		{
			if(tran==null) continue;
			if(p_State == tran.name)
			{
				tran.gameObject.SetActive(true);
				p_Object.SetActive(true);
				isFind = true;
			}else
			{
				tran.gameObject.SetActive(false);
			}
		}
		// A state with no matching child is logged, and the root keeps its previous visibility.
		if(!isFind)
		{
			Debug.LogError("没有找到目标物体:" + p_State);
		}
	}
}
