/*
 * Shows one buildable entry in the create list and builds it when the player clicks. Init caches
 * the child widgets by path and wires the button. It must run before Reset or ShowResetLogic,
 * because both write to those cached widgets. Reset fills in the name, banner text, icon and up to
 * three "needed/owned" rows from a BuildingProfile, and enables the button only when dilaoComplete
 * is set. On a click, if the stock covers the full cost, the cost is deducted, the state is saved,
 * createSystemManager removes and refreshes its lists, and the entry destroys itself. Otherwise a
 * gem-purchase confirm appears, and confirming it buys the missing items and reruns the click.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateSystemPrefabLogic : MonoBehaviour
{
	 UISprite m_ItemIconSprite;		//造什么的图片
	 /// <summary>
	 /// Arrow overlay on the icon, shown only when def.type is "update".
	 /// </summary>
	 UISprite arrowIcon;

	 UILabel m_ItemNameLabel;		//名字,和获得物品的tip
    UILabel m_TipLabel;
	 UILabel m_HasLabel1;			//3个拥有和需要的label
	 UILabel m_NeedLabel1;
	 UILabel m_HasLabel2;
	 UILabel m_NeedLabel2;
	 UILabel m_HasLabel3;
	 UILabel m_NeedLabel3;

	 GameObject m_CreateButton;			//造什么的button
	 UILabel m_CreateButtonLabel;		//造什么按钮的label,造什么or需要回修复

	 [HideInInspector]
	 public BuildingProfile m_BuildingProfile;//造什么的BuildingProfile	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Clears the profile so ShowResetLogic does nothing until Reset has been given one.
	/// </summary>
	public void Init(){
		m_BuildingProfile = null;
		m_ItemIconSprite = transform.Find("IconBack/ItemIcon").GetComponent<UISprite>();
		arrowIcon = transform.Find("IconBack/Arrow").GetComponent<UISprite>();
        m_TipLabel = transform.Find("IconBack/tipLabel").GetComponent<UILabel>();
        m_ItemNameLabel = transform.Find("IconBack/ItemNameLabel").GetComponent<UILabel>();
        m_HasLabel1 = transform.Find("TextBack/hasLabel1").GetComponent<UILabel>();
        m_NeedLabel1 = transform.Find("TextBack/needLabel1").GetComponent<UILabel>();
        m_HasLabel2 = transform.Find("TextBack/hasLabel2").GetComponent<UILabel>();
        m_NeedLabel2 = transform.Find("TextBack/needLabel2").GetComponent<UILabel>();
        m_HasLabel3 = transform.Find("TextBack/hasLabel3").GetComponent<UILabel>();
        m_NeedLabel3 = transform.Find("TextBack/needLabel3").GetComponent<UILabel>();

        m_CreateButton = transform.Find("TextBack/LikeButton").gameObject;
        m_CreateButtonLabel = transform.Find("TextBack/LikeButton/LikeLabel").GetComponent<UILabel>();

        // Plain assignment replaces any handler already on the listener, so calling Init again
        // does not stack click handlers.
        UIEventListener.Get(m_CreateButton.gameObject).onClick = ClickCreateButton;
	}

    //显示之前先重置一次
    public void ShowResetLogic()
    {
        // With no profile yet, the widgets are left untouched.
        if (m_BuildingProfile == null)
        {
            return;
        }
        Reset(m_BuildingProfile);
    }

	#region 根据不同的创造建筑,设置显示内容
	//重置,根据BuildingProfile的不同,重新刷新显示内容
	public void Reset(BuildingProfile p_BuildingProfile){
		// A null profile or an empty cost list returns before anything is stored, so the previous
		// profile and labels stay as they were.
		if (p_BuildingProfile == null || p_BuildingProfile.def.createNeedItemList == null || p_BuildingProfile.def.createNeedItemList.Count == 0)
		{
			return;	
		}

		int num = 0;			//需要制作的材料种类
		UILabel l_haslabel = null;	//拥有的label
		UILabel l_NeedLabel = null;	//需要的label

		m_BuildingProfile = p_BuildingProfile;

		// Only three label pairs exist, so at most three costs are displayed. For example, five
		// entries give num 3 and rows for entries 0 to 2. CheckHasItem and the deduction still use
		// the whole list.
		if (p_BuildingProfile.def.createNeedItemList.Count > 3){
			num = 3;
		}

		else{
			num = p_BuildingProfile.def.createNeedItemList.Count;
		}

		//先重置显示文字
		m_HasLabel1.text = string.Empty;
		// All six labels are cleared so that unused rows stay blank when a profile with fewer
		// costs replaces one with more.
		m_NeedLabel1.text = string.Empty;
		m_HasLabel2.text = string.Empty;
		m_NeedLabel2.text = string.Empty;
		m_HasLabel3.text = string.Empty;
		m_NeedLabel3.text = string.Empty;

		//显示的建筑名称
		m_ItemNameLabel.text = p_BuildingProfile.def.name;

        //显示的文本
        m_TipLabel.text = m_BuildingProfile.def.bannerText;

		//显示的建筑图片
		m_ItemIconSprite.spriteName = m_BuildingProfile.def.spriteName;

		//设置造房button的显示情况
        BoxCollider m_CreateButoonBoxCollder = m_CreateButton.GetComponent<BoxCollider>();
        // The BoxCollider is what lets the button receive clicks, so enabling or disabling it
        // gates ClickCreateButton. The sprite is tinted only if one is present.
        UISprite m_CreateButtonSprite = m_CreateButton.GetComponent<UISprite>();
		//如果迪迦的boss战打完了,将按钮设置为可点击
		if (p_BuildingProfile.dilaoComplete){
            m_CreateButoonBoxCollder.enabled = true;
            if (m_CreateButtonSprite != null)
            {
                m_CreateButtonSprite.color = Color.white;
            }
            // The enabled state uses a light gradient on the label, and the disabled branch below
            // uses grey.
            m_CreateButtonLabel.gradientTop = new Color(0.9f, 0.81f, 0.73f);
            m_CreateButtonLabel.gradientBottom = new Color(0.9f, 0.81f, 0.73f);
            m_CreateButtonLabel.text = LanguageConfig.GetLanguageDefText("CreateSystemPrefabButtonLabel1");
		}
		//否则不可点击
		else{
            m_CreateButoonBoxCollder.enabled = false;
            m_CreateButtonLabel.gradientTop = new Color(0.5f, 0.5f, 0.5f);
            m_CreateButtonLabel.gradientBottom = new Color(0.5f, 0.5f, 0.5f);
            m_CreateButtonLabel.text = LanguageConfig.GetLanguageDefText("CreateSystemPrefabButtonLabel2");
		}

		//如果制作的种类是"update",则arrowIcon为显示状态,否则是隐藏状态
		if (p_BuildingProfile.def.type == "update"){
			arrowIcon.gameObject.SetActive(true);
		}
		else{
			arrowIcon.gameObject.SetActive(false);
		}

		//改变制作需要显示的文字
		//需要3个,为了方便,特地分成已拥有和需要两种情况

		//循环显示制作时需要的东西
		for (int i = 0; i < num; i++){
			//根据次序选择不同的label
			if (i == 0){
				l_haslabel = m_HasLabel1;
				l_NeedLabel = m_NeedLabel1;
			}
			else if (i == 1){
				l_haslabel = m_HasLabel2;
				l_NeedLabel = m_NeedLabel2;
			}
			else if (i == 2){
				l_haslabel = m_HasLabel3;
				l_NeedLabel = m_NeedLabel3;
			}

			//需要的材料是金币
			if (p_BuildingProfile.def.createNeedItemList[i].objectID == 111){
                l_NeedLabel.text = "垣";
                l_haslabel.text = p_BuildingProfile.def.createNeedItemList[i].num + "/" + PlayerData.money;
			}
			//需要的是脂贝
			else if (p_BuildingProfile.def.createNeedItemList[i].objectID == 222){
                l_NeedLabel.text = "鉆";
                l_haslabel.text = p_BuildingProfile.def.createNeedItemList[i].num + "/" + PlayerData.gem;
			}
			//是其他的item
			else{
				l_NeedLabel.text = ItemConfig.GetDefinition(p_BuildingProfile.def.createNeedItemList[i].objectID).itemName;
				l_haslabel.text = p_BuildingProfile.def.createNeedItemList[i].num + "/" + PlayerData.GetItemNumByID(p_BuildingProfile.def.createNeedItemList[i].objectID);
			}
			
		}

		// A width or height of zero or less keeps the sprite's current size.
		if (p_BuildingProfile.def.spriteWidth > 0){
			m_ItemIconSprite.width = p_BuildingProfile.def.spriteWidth;
		}

		if (p_BuildingProfile.def.spriteHeight > 0){
			m_ItemIconSprite.height = p_BuildingProfile.def.spriteHeight;
		}

		// The icon's x and y are always set to spritePlusX and spritePlusY; z is kept.
		Vector3 l_localPos = m_ItemIconSprite.transform.localPosition;
		l_localPos.x = p_BuildingProfile.def.spritePlusX;
		l_localPos.y = p_BuildingProfile.def.spritePlusY;
		m_ItemIconSprite.transform.localPosition = l_localPos;
	}
	#endregion

	#region 点击制作按钮,判断是否够资源制作,否则跳出询问是否用脂贝制作
	/// <summary>
	/// On success the order is: deduct, tip, save, remove from the manager, set buildingState to
	/// "build", then ResetUnlockState, the unlock check, ResetCailiao and any special logic.
	/// Destruction comes last.
	/// </summary>
	public void ClickCreateButton(GameObject button){	//点击制作
        //判定是否物品和金币够用
		if (CheckHasItem()){
			GameSetting.gameManager.soundManager.AddSound("zhizao1");
			//物品和金币够用
			//扣除制作需要的物品/金币
			foreach (ItemInfo item in m_BuildingProfile.def.createNeedItemList){
				// A negative amount deducts. Money and gem entries go through Additem by their IDs
				// like any other item.
				PlayerData.Additem(item.objectID, -item.num);
			}
	
			//显示创造成功的提示
            string itemDes = LanguageConfig.GetLanguageDefText("createSystemBuildSuccess");
            GameSetting.uiManager.TanChuTip(m_BuildingProfile.def.name + itemDes + "+e");
			//给个存档
			PlayerPrefs.SetString("buildingDataState" + m_BuildingProfile.def.id, "build");
			SaveLoadData.SavePlayerData();
			
			//点击button之后,从创造列表中去掉,返回原本的UI中
			//从createSystemPrefabLogic的List中移除
			GameSetting.uiManager.createSystemManager.Remove(this);
	
			//将buildprofile的状态改为建造过
			m_BuildingProfile.buildingState = "build";  
			
			//更新buildinglist,从未建造状态转到需要升级/不需要升级的种类
			GameSetting.uiManager.createSystemManager.ResetUnlockState();
			
			//点击是否解锁新的建房按钮
			GameSetting.uiManager.createSystemManager.CheckCreateItemUnlockNewBuilding();
			
			GameSetting.uiManager.createSystemManager.ResetCailiao();

            //进行建造建筑物的特殊逻辑
            if (!string.IsNullOrEmpty(m_BuildingProfile.def.createStartLogic))
            {
                GameSetting.StartSpecialLogic(m_BuildingProfile.def.createStartLogic);
            }

			//销毁自己
			NGUITools.Destroy(gameObject);
		}
		
        //如果不够
		else{
			//不够,显示需要缺少物品花费多少钱,然后确认是否用钱来买
			List<ItemInfo> LackItem = GameManager.GetLackItem(m_BuildingProfile.def.createNeedItemList.ToArray());
			int cost = GameManager.GetLackItemTotalCost(LackItem);
			int gem = GameSetting.GetGemToMoneyNeedGem(cost);
            string text1 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods1");
            string text2 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods2");
            string text = text1 + gem + text2;

            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(text, CreateLackItemUseGemLogic);
			return;
		}
	}

	//用脂贝制作造房需要的缺少物品
	public void CreateLackItemUseGemLogic(GameObject button){
        //一定会先判定是否有足够的资源制作,如果没有足够的资源,这个函数才会被执行
        List<ItemInfo> LackItem = GameManager.GetLackItem(m_BuildingProfile.def.createNeedItemList.ToArray());
        int cost = GameManager.GetLackItemTotalCost(LackItem);
        int gem = GameSetting.GetGemToMoneyNeedGem(cost);

        //如果脂贝数量不够,直接弹框,提示脂贝不足
        if (PlayerData.gem < gem)
        {
            //如果脂贝不够的话,弹出充值界面
            //0720 - 弹部分的文字提示窗
            GameSetting.uiManager.GemNoEnough();
            GameSetting.uiManager.ReturnUI();
            return;
        }

        //扣除相应的脂贝
        PlayerData.AddGem(-gem);

        //给玩家脂贝不够的道具
        foreach (ItemInfo item in LackItem)
        {
            PlayerData.Additem(item.objectID, item.num * 1, false, string.Empty);
        }

		//先给玩家脂贝不够的道具,再走造成功创建的接口
		ClickCreateButton(button);

		//制造完后点击返回按钮
        GameSetting.uiManager.ReturnUI();
	}
	#endregion

	#region 检查物品是否足够造物体
	//检查物品是否足够
	private bool CheckHasItem(){
		
		// Every entry is checked, not only the three displayed, and the method returns false at
		// the first short entry. For example, needing 300 of ID 111 with money 200 fails. An empty
		// list returns true.
		int num = 0;
		//遍历m_BuildingProfile的
		foreach (ItemInfo item in m_BuildingProfile.def.createNeedItemList){
			//"金币的objectID"
			if (item.objectID == 111){
				num = PlayerData.money;
			}
			
			//"脂贝的objectID"
			else if (item.objectID == 222){
				num = PlayerData.gem;
			}
			
			else{
				num = PlayerData.GetItemNumByID(item.objectID);
			}
			
			//拥有的数量不足
			if (num < item.num){
				return false;
			}
		}
		
		return true;
	}
	#endregion
}
