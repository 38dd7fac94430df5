/*
 * Shows one hero card in the shop or ready UI. Init caches the child transforms, wires the three
 * equipment buttons and reads any cost-changing life skill from the profile into
 * lifeSkill_ShopCostRate and lifeSkill_IsPlus. It then calls ResetUI, which redraws the labels,
 * spawns the hero model under HeroPosPoint and fills the slots from the profile. SetWeponInfo sets
 * or clears a slot keyed "wuqi", "fangju" or "fuzhu" and picks the message line from the hero's
 * weapon fit. Clicking a filled slot while isShop is true puts the item back into the popup shop
 * stock and clears the slot. SetClickEffect(true) passes the skill's cost rate to that popup.
 */
using UnityEngine; using System.Collections;
public class YingXioPrefabLogic : MonoBehaviour {
	/// <summary>
	/// Unequip clicks only act while this is true.
	/// </summary>
	public bool isShop = true;

	private Transform back; 
	private Transform clickBack;
	private Transform readyBack;
	private Transform heroWuqiButton;
	private Transform heroFangjuButton;
	private Transform heroFuzhuButton;
	
	private Transform heroWuqiIcon;
	private Transform heroFangjuIcon;
	private Transform heroFuzhuIcon;
	private Transform heroWuqiLabel;
	private Transform heroFangjuLabel;
	private Transform heroFuzhuLabel;
	
	/// <summary>
	/// Each slot field mirrors what that slot shows: ResetUI nulls all three, SetWeponInfo fills or
	/// clears them and GetWeponInfo reads them.
	/// </summary>
	public ItemDef m_wuqiDef;
	public ItemDef m_fangjuDef;
	public ItemDef m_fuzhuDef;
	
	private UIManager uiManager;
	private HeroProfile _heroProfile;
	public HeroProfile heroProfile
	{
		get{return _heroProfile;}
	}

	private GameObject heroPosPoint;
	private HeroDefaultAnim heroAnim;
	private GameObject heroModel;

	private Transform heroLevel;
	private Transform heroIcon;
	private Transform heroNameLabel;
	private Transform heroLiuyan;
	
	[HideInInspector]
	public float lifeSkill_ShopCostRate = 0;
	[HideInInspector]
	public bool lifeSkill_IsPlus = false;
	private HeroPartsLayerLogic l_HeroPartsLogic;
	[HideInInspector]
	public string shopType;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Init(HeroProfile hp,string p_UseType)
	{
	
		// Found by object name on each Init; SetHeroFangjuSprite and SetHeroFuzhuSprite send their
		// messages through it.
		uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		
		_heroProfile = hp;
		
		// InitUIObject returns whether the child was found, so the nested lookups run only when
		// the parent exists. clickBack and readyBack back the two highlight effects.
		if(UIManager.InitUIObject(transform,ref back,"Back"))
		{
			UIManager.InitUIObject(back,ref clickBack,"ClickBack");
			UIManager.InitUIObject(back,ref readyBack,"ReadyBack");
		}
		
		if(UIManager.InitUIObject(transform,ref heroWuqiButton,"WuqiButton"))
		{
			UIEventListener.Get(heroWuqiButton.gameObject).onClick = ClickWuqiIcon;
			UIManager.InitUIObject(heroWuqiButton,ref heroWuqiIcon,"WuqiIcon");
			heroWuqiLabel = heroWuqiButton.Find("WuqiLabel");
		}
		
		if(UIManager.InitUIObject(transform,ref heroFangjuButton,"FangjuButton"))
		{
			UIEventListener.Get(heroFangjuButton.gameObject).onClick = ClickFangjuIcon;
			UIManager.InitUIObject(heroFangjuButton,ref heroFangjuIcon,"FangjuIcon");
			heroFangjuLabel = heroFangjuButton.Find("FangjuLabel");
		}
		
		// The fuzhu slot uses a button and label named DaojuButton and DaojuLabel, but an icon
		// named FuzhuIcon.
		if(UIManager.InitUIObject(transform,ref heroFuzhuButton,"DaojuButton"))
		{
			UIEventListener.Get(heroFuzhuButton.gameObject).onClick = ClickFuzhuIcon;
			UIManager.InitUIObject(heroFuzhuButton,ref heroFuzhuIcon,"FuzhuIcon");
			heroFuzhuLabel = heroFuzhuButton.Find("DaojuLabel");
		}
		
		heroIcon = transform.Find("HeroIcon");
		heroLevel = heroIcon.Find("levelLabel");
		heroNameLabel = transform.Find("HeroIcon/HeroNameLabel");
		heroLiuyan = transform.Find("LiuyanBack/LiuyanLabel");
		heroPosPoint = transform.Find("HeroIcon/HeroPosPoint").gameObject;
		
		shopType = "putong";
		if(heroIcon==null)
			Debug.LogError("can not find heroIcon");
		if(heroNameLabel==null)
			Debug.LogError("can not find heroNameLabel");
		if(heroLiuyan==null)
			Debug.LogError("can not find heroLiuyan");
		
		int tempSkillID = 0;
		SkillDef tempSkillDef = null;
		// "shop" checks BuyPlayerItemCostChange; any other use type checks
		// PlayerBuyHeroItemCostChange with the extra true flag. A nonzero id means a skill
		// applies.
		if(p_UseType == "shop")
		{
			tempSkillID = heroProfile.IsTargetEffectSkill(SkillTiggerEffect.BuyPlayerItemCostChange);
		}
		else
		{
			tempSkillID = heroProfile.IsTargetEffectSkill(SkillTiggerEffect.PlayerBuyHeroItemCostChange,true);
		}
		//生活技能查询
		if(tempSkillID != 0)
		{
			tempSkillDef = SkillConfig.GetDefinition(tempSkillID);
			heroProfile.SkillTriggerVisualEffect(tempSkillID,"cost");
			lifeSkill_IsPlus = tempSkillDef.skillValueChangeIsPlus;
			// The rate comes from the skill definition; the debug text multiplies it by 100 only
			// for display.
			lifeSkill_ShopCostRate = tempSkillDef.CalculateSkillEffectResult();
			
			// The two branches differ only in the suffix of the debug text.
			if(tempSkillDef.skillValueChangeIsPlus)
			{
				if(GameSetting.uiManager.ShowDebugMessage)
				{
					Debug.LogError("Debug信息 发动技能 "+SkillConfig.GetDefinition(tempSkillID).name+" 商店价格变化:"+(lifeSkill_ShopCostRate*100).ToString()+"垣");	
				}
			}
			else
			{
				if(GameSetting.uiManager.ShowDebugMessage)
				{
					Debug.LogError("Debug信息 发动技能 "+SkillConfig.GetDefinition(tempSkillID).name+" 商店价格变化:"+(lifeSkill_ShopCostRate*100).ToString()+"%");		
				}
			}
		}
		else
		{
			lifeSkill_ShopCostRate = 0;
			lifeSkill_IsPlus = false;
		}
		ResetUI(_heroProfile);
	}
	
	
	
	
	
	
	/// <summary>
	/// These only forward a slot tag to UIManager.YingXioPrefabMessage.
	/// </summary>
	private void SetHeroFangjuSprite(GameObject button)
	{
		uiManager.YingXioPrefabMessage("fangju");
	}
	
	private void SetHeroFuzhuSprite(GameObject button)
	{
		uiManager.YingXioPrefabMessage("fuzhu");
	}
	
	/// <summary>
	/// Does nothing until ResetUI has built the parts logic.
	/// </summary>
	public void CheckLayer()
	{
		if(l_HeroPartsLogic != null)
		{
			l_HeroPartsLogic.CheckFixLayer();
			l_HeroPartsLogic.CheckLayer();
		}
	}

	public void ResetUILevel(HeroProfile hp)
	{
		// Uses the same level text format as ResetUI: the localized "libraryLevel" text, a
		// newline, then the level.
		if(heroLevel != null)
			heroLevel.GetComponent<UILabel>().text = LanguageConfig.GetLanguageDefText("libraryLevel")+"\n"+hp.level.ToString();
	}	
	
	public void ResetUI(HeroProfile hp)
	{
		m_wuqiDef = null;
		m_fangjuDef = null;
		m_fuzhuDef = null;
		
		SetNameLabel(hp.def.heroName);
		SetLiuyanLabel(hp.def.GetRandomMessage("ready"));
		SetHeroIcon(hp.def.spriteName);
		if(heroLevel != null)
			heroLevel.GetComponent<UILabel>().text = LanguageConfig.GetLanguageDefText("libraryLevel")+"\n"+hp.level.ToString();

		// The model prefab is loaded from Resources under Prefab/ by the definition's prefabName.
		GameObject heroObj_=(GameObject)Resources.Load("Prefab/" + HeroConfig.GetDefinition(_heroProfile.def.id).prefabName);
		// The old model is destroyed and its parts logic dropped, so a new one is built for the
		// new model and repeated ResetUI calls do not stack models.
		if(heroModel != null)
		{
			Destroy(heroModel);
			l_HeroPartsLogic = null;
		}
		GameObject tempObj=NGUITools.AddChild(heroPosPoint.gameObject,heroObj_);
		heroModel = tempObj;
		if(l_HeroPartsLogic == null)
		{
			l_HeroPartsLogic = new HeroPartsLayerLogic();
			l_HeroPartsLogic.Init(tempObj.transform, 1,_heroProfile.def, false);		
			l_HeroPartsLogic.InitLayer();
		}
		// The layer check runs on every ResetUI, even when the parts logic already existed.
		l_HeroPartsLogic.CheckLayer();
		
		heroAnim=tempObj.transform.Find("hero").GetComponent<HeroDefaultAnim>();
		tempObj.transform.localScale=new Vector3(70,70,70);
		
		tempObj.AddComponent<CheckLayer>();
		// The added CheckLayer component is pointed at LAYER_CAMERANPC.
		tempObj.GetComponent<CheckLayer>().m_SetLayerIndex = GameSetting.LAYER_CAMERANPC;
		
		// An empty profile slot takes the clear path, which shows the placeholder label. A filled
		// slot looks up its definition by objectID.
		if(hp.wuqi == null)
		{
			SetWeponInfo("wuqi",null,true);
		}
		else
		{
			SetWeponInfo("wuqi",ItemConfig.GetDefinition(hp.wuqi.objectID));
		}
		
		if(hp.fangju == null)
		{
			SetWeponInfo("fangju",null,true);
		}
		else
		{
			SetWeponInfo("fangju",ItemConfig.GetDefinition(hp.fangju.objectID));
		}
		
		if(hp.fuzhu == null)
		{
			SetWeponInfo("fuzhu",null,true);
		}
		else
		{
			SetWeponInfo("fuzhu",ItemConfig.GetDefinition(hp.fuzhu.objectID));
		}
		
		// The card starts unselected and without the ready marker.
		SetClickEffect(false);
		SetYiJiaofuEffect(false);

	}
	
	public void SetNameLabel(string text)
	{
		UIManager.SetUIObjectText(ref heroNameLabel,text);
	}
	
	public void SetLiuyanLabel(string text)
	{
		UIManager.SetUIObjectText(ref heroLiuyan,text);
	}
	
	public void SetHeroIcon(string spriteName)
	{
		UIManager.SetUIObjectSpriteName(ref heroIcon,spriteName);
	}
	
	public void SetClickEffect(bool p_state)
	{
		if(p_state)
		{
			// TweenAlpha.Begin with a zero duration sets the alpha at once: 1 shows the highlight
			// and 0 hides it.
			TweenAlpha.Begin(clickBack.gameObject,0,1);
			Vector3 tempScale = new Vector3(1,1,1);
			clickBack.localScale = tempScale;
			//传技能价格变化给商铺UI管理器
			GameSetting.uiManager.shopUI.tanchuUI.GetComponent<TanchuUILogic>().ResetShangpinCostRate(lifeSkill_ShopCostRate,lifeSkill_IsPlus);
			
		}
		else
		{
			TweenAlpha.Begin(clickBack.gameObject,0,0);		
		}
	}
	
	public void SetYiJiaofuEffect(bool p_state)
	{
		if(p_state)
		{
			UIManager.SetObjectVisible(readyBack.gameObject);
		}
		else
		{
			UIManager.SetObjectInvisible(readyBack.gameObject);
		}
	}
	
	public void SetWeponInfo(string p_stringWeponType,ItemDef p_itemDef,bool p_isClear=false)
	{
		// The first three branches set a slot when not clearing, and the last three clear it. An
		// unknown type changes no slot, but the message line below still updates.
		if(p_stringWeponType == "wuqi" && !p_isClear)
		{
			m_wuqiDef = p_itemDef;
			UIManager.SetUIObjectSpriteName(ref heroWuqiIcon,m_wuqiDef.spriteName);
			heroWuqiLabel.gameObject.SetActive(false);
		}
		else if(p_stringWeponType == "fangju" && !p_isClear)
		{
			m_fangjuDef = p_itemDef;
			UIManager.SetUIObjectSpriteName(ref heroFangjuIcon,m_fangjuDef.spriteName);
			heroFangjuLabel.gameObject.SetActive(false);
		}
		else if(p_stringWeponType == "fuzhu" && !p_isClear)
		{
			m_fuzhuDef = p_itemDef;
			UIManager.SetUIObjectSpriteName(ref heroFuzhuIcon,m_fuzhuDef.spriteName);
			heroFuzhuLabel.gameObject.SetActive(false);
		}
		else if(p_stringWeponType == "wuqi")
		{
			m_wuqiDef = null;
			UIManager.SetUIObjectSpriteName(ref heroWuqiIcon,string.Empty);
			heroWuqiLabel.gameObject.SetActive(true);
		}
		else if(p_stringWeponType == "fangju")
		{
			m_fangjuDef = null;
			UIManager.SetUIObjectSpriteName(ref heroFangjuIcon,string.Empty);
			heroFangjuLabel.gameObject.SetActive(true);
		}
		else if(p_stringWeponType == "fuzhu")
		{
			m_fuzhuDef = null;
			UIManager.SetUIObjectSpriteName(ref heroFuzhuIcon,string.Empty);
			heroFuzhuLabel.gameObject.SetActive(true);
	
		}
		// The weapon fit value is used as an index into message_ReadyUI, and only when the list
		// has at least index+1 entries; for example, a fit of 2 needs 3 messages. Otherwise the
		// current message stays.
		int tempWeaponShipei = heroProfile.GetHeroWeaponShipei();
		
		//武器加入话语信息
		if(heroProfile.def.message_ReadyUI.Count >= tempWeaponShipei+1)
		{
			SetLiuyanLabel(heroProfile.def.ReplaceMessageHeroVillageName(heroProfile.def.message_ReadyUI[tempWeaponShipei]));
		}
	}
	
		/// <summary>
		/// An unknown slot type returns null.
		/// </summary>
		public ItemDef GetWeponInfo(string p_stringWeponType)
	{
		if(p_stringWeponType == "wuqi")
		{
			return m_wuqiDef;
		}
		else if(p_stringWeponType == "fangju")
		{
			return m_fangjuDef;
		}
		else if(p_stringWeponType == "fuzhu")
		{
			return m_fuzhuDef;
		}
		return null;
	}
	
	
	/// <summary>
	/// 点击到 武器选择图标  卸掉武器信息
	/// </summary>
	public void ClickWuqiIcon(GameObject button)
	{
		// Plays the sound, returns one unit of the item id to the popup stock, then clears both
		// the profile's slot and the card's slot. The id is read before the clearing.
		if(m_wuqiDef != null && isShop)
		{
			GameSetting.gameManager.soundManager.AddSound("drop1",true);
			GameSetting.uiManager.shopUI.tanchuUI.GetComponent<TanchuUILogic>().AddShangpinNum(m_wuqiDef.id,1);
			m_wuqiDef = null;
			heroProfile.wuqi = null;
			SetWeponInfo("wuqi",null,true);
		}
	}
	
	/// <summary>
	/// 点击到 防具选择图标  卸掉防具信息
	/// </summary>
	public void ClickFangjuIcon(GameObject button)
	{
		if(m_fangjuDef != null && isShop)
		{
			// The armour slot plays "drop2"; the other two slots play "drop1".
			GameSetting.gameManager.soundManager.AddSound("drop2",true);
			GameSetting.uiManager.shopUI.tanchuUI.GetComponent<TanchuUILogic>().AddShangpinNum(m_fangjuDef.id,1);
			m_fangjuDef = null;
			heroProfile.fangju= null;
			SetWeponInfo("fangju",null,true);
		}
	}
	
	/// <summary>
	/// 点击到 道具选择图标  卸掉道具信息
	/// </summary>
	public void ClickFuzhuIcon(GameObject button)
	{
		if(m_fuzhuDef != null && isShop)
		{
			GameSetting.gameManager.soundManager.AddSound("drop1",true);
			GameSetting.uiManager.shopUI.tanchuUI.GetComponent<TanchuUILogic>().AddShangpinNum(m_fuzhuDef.id,1);
			m_fuzhuDef = null;
			heroProfile.fuzhu = null;
			SetWeponInfo("fuzhu",null,true);
		}
	}
}
