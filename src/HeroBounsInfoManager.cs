/*
 * Builds the loot screen as a grid of 24 slots, each driven by a HeroBounsPrefabLogic. Init picks
 * the drop list, creates the slots once and sets the title for either a hero or a dungeon run.
 * GetItemByNum and GetItemByID then put items in through AddBounsItem. Slots report selection
 * changes back through AddTotalCost. ClickShougouButton charges that total, adds every filled
 * slot's items to PlayerData and sends the hero or run back. ClickCancleButton does the same
 * without paying or keeping items.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroBounsInfoManager : MonoBehaviour {
	//滚动条View节点
	[HideInInspector]
	public Transform m_ScrollView;
	//格子节点
	[HideInInspector]
	public Transform m_Grid;
	//道具预预设
	[HideInInspector]
	public GameObject	m_HeroBounsPrefab;
	//道具管理逻辑脚本集合
	List<HeroBounsPrefabLogic> m_BounsPrefabLogicList;

	//收购按钮
	Transform m_ShougouButton;
	//取消按钮
	Transform m_CancleButton;
	//结算金额
	UILabel m_CostLabel;
	//标题
	UILabel m_TitleLabel;

	public DropListDef m_BounsDropList;

	HeroDef m_HeroDef;

	//收购总金额
	int m_TotalCost;

	bool bousTypeIsDilao = false;
	DilaoMaoxianInfo currentMaoxianInfo = null;

	//初始化
	public void Init(string p_BounsName = "", string p_DropListKey = "", DilaoMaoxianInfo maoxianInfo = null, string p_BounsState = "none"){
		m_ScrollView = transform.Find("ScrollView");
		m_Grid = transform.Find("ScrollView/Grid");

		currentMaoxianInfo = maoxianInfo;
		
		//预设简称初始化
		if(m_BounsPrefabLogicList == null){
			m_BounsPrefabLogicList = new List<HeroBounsPrefabLogic>();
		}

		// The prefab is reloaded on every Init, but slots are created below only while the list is
		// empty.
		m_HeroBounsPrefab = (GameObject)Resources.Load("Prefab/HeroBounsPrefab");
		
		if(UIManager.InitUIObject(transform, ref m_ShougouButton, "ShougouButton")){
			UIEventListener.Get(m_ShougouButton.gameObject).onClick = ClickShougouButton;
			m_CostLabel = m_ShougouButton.Find("ShougouLabel").GetComponent<UILabel>();	
		}
		
		if(UIManager.InitUIObject(transform, ref m_CancleButton, "CancleButton")){
			UIEventListener.Get(m_CancleButton.gameObject).onClick = ClickCancleButton;
		}

		m_TitleLabel = transform.Find("TitleBack/BounsTitleLabel").GetComponent<UILabel>();

		if(string.IsNullOrEmpty(p_DropListKey) == true){
			//掉落列表:调试为1001掉落列表
			m_BounsDropList = DropListConfig.GetDefinition("1001");
		}else{
			m_BounsDropList = DropListConfig.GetDefinition(p_DropListKey);
		}

		//掉落列表判空
		if(m_BounsDropList == null){
			// With no drop list, Init stops here, before the slots and the title are set up.
			return;
		}

		//总金额
		m_TotalCost = 0;

		//掉落空格子，目前掉落24个
		int m_BounsSpaceCount = 24;
		// The grid is built once; later Init calls reuse the same 24 slots, which ResetBounsUI has
		// cleared.
		if(m_BounsPrefabLogicList.Count <= 0){
			for(int i = 0; i < m_BounsSpaceCount; i ++){
				AddBounsSpace();
			}
		}

		//掉落结算界面标题修改
		if(currentMaoxianInfo == null){
			// A null maoxianInfo marks hero loot, titled from the hero name plus an outcome
			// suffix. Otherwise the dungeon run's showName is used. Any state other than perfet,
			// success or failure gives an error title.
			bousTypeIsDilao = false;
			//掉落标题判空
			if(string.IsNullOrEmpty(p_BounsName) == true){
				m_TitleLabel.text = " 的战利品";
			}else{
				HeroDef p_HeroDef = HeroConfig.GetDefinition(p_BounsName);
				if(p_HeroDef != null){
					m_HeroDef = p_HeroDef;
					m_TitleLabel.text = p_HeroDef.heroName;
				}
				if(p_BounsState == "perfet"){
					m_TitleLabel.text += "冒险大成功的战利品";
				}else if(p_BounsState == "success"){
					m_TitleLabel.text += "冒险成功的战利品";
				}else if(p_BounsState == "failure"){
					m_TitleLabel.text += "冒险失败的战利品";
				}else{
					m_TitleLabel.text += "错误";
				}
			}
		}else{
			bousTypeIsDilao = true;
			if(p_BounsState == "perfet"){
				m_TitleLabel.text = "完美通过 " + currentMaoxianInfo.targetDilaoDef.showName + " 的战利品" ;
			}else if(p_BounsState == "success"){
				m_TitleLabel.text = "通过 " + currentMaoxianInfo.targetDilaoDef.showName + " 的战利品" ;
			}else if(p_BounsState == "failure"){
				m_TitleLabel.text = "通过 " + currentMaoxianInfo.targetDilaoDef.showName + " 失败的战利品" ;
			}else{
				m_TitleLabel.text = "错误";
			}
		}
	}

	//添加掉落格子
	public void AddBounsSpace(){
		// Each new slot is parented under the grid, and the grid is laid out again after every
		// added slot.
		GameObject m_Space = NGUITools.AddChild(m_Grid.gameObject, m_HeroBounsPrefab);
		
		HeroBounsPrefabLogic p_BounsPrefabLogic = m_Space.GetComponent<HeroBounsPrefabLogic>();
		p_BounsPrefabLogic.Init();
		m_BounsPrefabLogicList.Add(p_BounsPrefabLogic);

		//清空预设所有信息
		p_BounsPrefabLogic.ClearBounsPrefab();
		
		//刷新格子
		UIManager.FlushRank(ref m_Grid, ref m_ScrollView);
	}

	//根据数量获得物品,调用掉落表抓取物品
	public void GetItemByNum(int p_GetCount){
		//获得的掉落道具ID
		int p_GetItemID = 0;

		MineBotAI p_MineBotAILogic = null;

		if(bousTypeIsDilao == false){
			if(m_HeroDef != null){
				foreach(MineBotAI m_HeroLogic in GameSetting.gameManager.m_HeroBotList){
					if(m_HeroLogic.heroProfile.heroID == m_HeroDef.id){
						p_MineBotAILogic = m_HeroLogic;
						break;
					}
				}
			}
		}
		
		// Each of the p_GetCount rolls draws independently from the drop list. A roll of -1 adds
		// nothing, so fewer than p_GetCount items can arrive.
		for(int i = 0; i < p_GetCount; i ++){
			p_GetItemID = DropListConfig.RandomDropList(m_BounsDropList);	
			if(p_GetItemID != -1){
				AddBounsItem(p_GetItemID);

				if(p_MineBotAILogic != null){
					
				}
			}
		}
	}

	//根据道具ID获得
	public void GetItemByID(int p_GetItemID, int p_GetCount = 1){
		// A zero or negative count adds nothing. Otherwise the same item is added p_GetCount times
		// and stacks into one slot.
		if(p_GetCount <= 0){
			return;
		}
		
		MineBotAI p_MineBotAILogic = null;
		
		if(bousTypeIsDilao == false){
			if(m_HeroDef != null){
				foreach(MineBotAI m_HeroLogic in GameSetting.gameManager.m_HeroBotList){
					if(m_HeroLogic.heroProfile.heroID == m_HeroDef.id){
						p_MineBotAILogic = m_HeroLogic;
						break;
					}
				}
			}
		}
		
		for(int i = 0; i < p_GetCount; i ++){
			AddBounsItem(p_GetItemID);
			
			if(p_MineBotAILogic != null){
				
			}
		}
	}

	public void SetDropList(string p_DropListName){
		m_BounsDropList = DropListConfig.GetDefinition(p_DropListName);
	}

	//检测奖励物品，并自动添加到预设中
	public void AddBounsItem(int p_ItemId){
		//遍历所有预设,若有物品则检测ID，然后数量加1 
		foreach(HeroBounsPrefabLogic bounsPrefabLogic in m_BounsPrefabLogicList){
			// Slots are scanned in order and filled from the front, so the filled slots form a
			// prefix, and an item already present is found before the first empty slot. Example:
			// with slots holding A and B, adding B raises B's count, while adding C fills slot 3.
			if(bounsPrefabLogic.bounsItemDef != null && bounsPrefabLogic.bounsItemDef.id == p_ItemId){
				bounsPrefabLogic.AddItemNumber();
				return;
			}else if(bounsPrefabLogic.bounsItemDef == null){
				bounsPrefabLogic.SetItemInfo(p_ItemId);
				return;
			}
		}

		//没有找到未添加物品的预设
		Debug.LogError("AddBounsItem error");
		// Reached only when every slot holds some other item; the item is then dropped.
		return;
	}

	//收购
	public void ClickShougouButton(GameObject button){
		//1.结算金额
		//收入添加
		if(PlayerData.money - m_TotalCost < 0){
			string p_Str = LanguageConfig.GetLanguageDefText("moneyIsNotEnough");
			GameSetting.uiManager.TanChuTip(p_Str);
			return;
		}

		if(m_TotalCost <= 0){
			string p_Str = LanguageConfig.GetLanguageDefText("noItemsSelecte");
			GameSetting.uiManager.TanChuTip(p_Str);
			return;
		}
		// Both checks above leave the screen open with a tip; only after them is the selected
		// total deducted.
		PlayerData.AddMoney(m_TotalCost * -1);
		
		//2.获得预设中的所有道具。
		foreach(HeroBounsPrefabLogic m_HeroBounsPrefabLogic in m_BounsPrefabLogicList){
			// Every filled slot is taken, selected or not. The scan stops at the first empty slot
			// because the filled slots form a prefix.
			if(m_HeroBounsPrefabLogic == null || m_HeroBounsPrefabLogic.bounsItemDef == null){
				//遇到控组，返回
				break;
			}

			//遇到物品则添加物品到背包，然后清空预设
			PlayerData.Additem(m_HeroBounsPrefabLogic.bounsItemDef.id, m_HeroBounsPrefabLogic.GetItemNumber());
			m_HeroBounsPrefabLogic.ClearBounsPrefab();
		}
		
		//3.重置界面状态供下次使用
		ResetBounsUI();
		
		//4.返回主界面等待玩家下一步操作
		GameSetting.uiManager.ReturnUI(null, string.Empty, true, true);

		// Only dungeon loot has a maoxianInfo, so the run callback is used just in that case.
		if(bousTypeIsDilao == false){
			//查找对应的机器人 调用BackStateLogic方法，让机器人离开冒险状态
			foreach(MineBotAI m_HeroLogic in GameSetting.gameManager.m_HeroBotList){
				if(m_HeroDef != null && m_HeroLogic.heroProfile.heroID == m_HeroDef.id){
					m_HeroLogic.BackStateLogic();
					break;
				}
			}
		}else{
			currentMaoxianInfo.MaoxianStartBack();
		}
	}

	//取消
	public void ClickCancleButton(GameObject button){
		//1.退还结算中所有道具
		foreach(HeroBounsPrefabLogic m_HeroBounsPrefabLogic in m_BounsPrefabLogicList){
			// Cancel clears the slots without charging or adding items, then closes the screen the
			// same way as buying.
			m_HeroBounsPrefabLogic.ClearBounsPrefab();
		}

		//2.重置界面状态供下次使用
		ResetBounsUI();

		//3.返回主界面等待玩家下一步操作
		GameSetting.uiManager.ReturnUI(null, string.Empty, true, true);

		if(bousTypeIsDilao == false){
			//查找对应的机器人 调用BackStateLogic方法，让机器人离开冒险状态
			foreach(MineBotAI m_HeroLogic in GameSetting.gameManager.m_HeroBotList){
				if(m_HeroDef != null && m_HeroLogic.heroProfile.heroID == m_HeroDef.id){
					m_HeroLogic.BackStateLogic();
					break;
				}
			}
		}else{
			currentMaoxianInfo.MaoxianStartBack();
		}
	}

	//重置结算界面
	public void ResetBounsUI(){
		//清空所有预设
		foreach(HeroBounsPrefabLogic m_HeroBounsPrefabLogic in m_BounsPrefabLogicList){
			m_HeroBounsPrefabLogic.ClearBounsPrefab();
		}
		//额外清空总价
		m_TotalCost = 0;
		m_CostLabel.text = "收购";
	}

	//增加收购金额
	public void AddTotalCost(int p_AddCost){
		//加钱
		m_TotalCost += p_AddCost;

		// AddTotalCost receives negative amounts when a slot is deselected, so the label tracks
		// only the selected slots.
		m_CostLabel.text = "收购(" + m_TotalCost.ToString() + "G)";
	}
}

//奖励信息类
public class BounsInfo
{
	//掉落表名称
	public string dropKey;
	//票数
	public int dropCount;
	
	public BounsInfo(string p_DropKey, int p_dropCount){
		dropKey = p_DropKey;
		dropCount = p_dropCount;
	}
}
