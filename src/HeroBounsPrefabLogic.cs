/*
 * Drives one loot slot. It holds an item definition and a count, shows the icon, number and cost,
 * and toggles selection on click. Each toggle keeps the parent manager's total in step with the
 * selected slots.
 */
using UnityEngine;

//有关道具信息的商店预设脚本
public class HeroBounsPrefabLogic : UIPrefabBaseLogic {
	//对应的道具定义文件
	public ItemDef bounsItemDef;

	//点击状态
	bool ClickState;

	//点击需要控制的父级脚本
	HeroBounsInfoManager parentLogic;
	
	public void Init(){
		m_Icon = transform.Find("Icon");
		m_NumberLabel = transform.Find("NumberLabel");
		m_CostLabel = transform.Find("CostLabel");
		m_ClickEffect = transform.Find("XuanzhongEffect");

		m_Number = 0;
		ClickState = false;

		bounsItemDef = null;

		// The slot sits three levels below the manager (slot, Grid, ScrollView), so this reaches
		// HeroBounsInfoManager.
		parentLogic = transform.parent.parent.parent.GetComponent<HeroBounsInfoManager>();

		SetClickEffectEnable(false);

		Transform m_TransForm = transform;
		UIEventListener.Get(m_TransForm.gameObject).onClick = ClickHeroBounsPrefabButton;
	}

	public void SetItemInfo(int id){
		ItemDef m_ItemDef = ItemConfig.GetDefinition(id);
		if(m_ItemDef == null){
			return;
		}

		m_Number = 1;

		bounsItemDef = m_ItemDef;
		
		SetUIObjectSpriteName(bounsItemDef.spriteName);
		SetNumberText(m_Number);
		SetCostText(bounsItemDef._itemCost, "G");
	}

	public void AddItemNumber(int p_Number = 1){
		if(bounsItemDef == null){
			return;
		}

		//添加数量
		m_Number += p_Number;
		// A selected slot adds the new units' cost at once; with cost 5, adding 2 units adds 10 to
		// the total.
		if(ClickState == true){
			parentLogic.AddTotalCost(bounsItemDef._itemCost * p_Number);
		}
		//刷新
		SetNumberText(m_Number);
		//设置花费
		SetCostText(bounsItemDef._itemCost * m_Number, "G");
	}

	//清除预设中数据，将预设设置成默认状态
	public void ClearBounsPrefab(){
		// Clearing drops the selection without telling the parent, so callers reset the total
		// themselves, as ResetBounsUI does.
		ClickState = false;
		bounsItemDef = null;

		//调用父级方法
		ClearAll();
	}

	//点击预设中按钮
	public void ClickHeroBounsPrefabButton(GameObject button){
		//没有设置物品信息的预设不允许点击
		if(bounsItemDef == null){
			return;
		}

		// A toggle adds or subtracts cost times count; with cost 5 and count 3, selecting adds 15
		// and deselecting removes 15.
		if(ClickState == true){
			SetClickEffectEnable(false);
			ClickState = false;
			parentLogic.AddTotalCost(bounsItemDef._itemCost * m_Number * (-1));
		}else{
			SetClickEffectEnable(true);
			ClickState = true;
			parentLogic.AddTotalCost(bounsItemDef._itemCost * m_Number);
		}
	}
}
