/*
 * Finds a hero's sprite parts under a fixed child-path hierarchy and keeps them in a name-keyed
 * dictionary. It then sets their sorting orders, sorting layer, Unity layer and tint. Init must
 * run first, since it builds partsDict, which every other instance method reads. A per-hero
 * accessory id saved in PlayerPrefs decides whether an accessory prefab is loaded, attached to one
 * body part and stored under the key "accessory", and whether the two hair parts are shown. A
 * static map from root GameObject to instance lets ResetHeroAccessory rebuild the accessory on
 * every registered root showing a given hero.
 */
using UnityEngine;
using System.Collections.Generic;
using User;

public class HeroPartsLayerLogic {

	/// <summary>
	/// Shared by all instances and created lazily by CheckHeroAccessory, which stores the first
	/// instance seen for each root; ResetHeroAccessory walks it to reach every root showing a hero.
	/// </summary>
	private static Dictionary<GameObject,HeroPartsLayerLogic> checkAccessoryObjectDict;

	SpriteRenderer heroBody;
	
	SpriteRenderer bodyDown;
	SpriteRenderer leftLeg1;
	SpriteRenderer leftLeg2;
	SpriteRenderer leftLeg3;
	SpriteRenderer rightLeg1;
	SpriteRenderer rightLeg2;
	SpriteRenderer rightLeg3;
	SpriteRenderer bodyUp;
	SpriteRenderer rigthHand1;
	SpriteRenderer rigthHand2;
	SpriteRenderer rigthHand3;
	SpriteRenderer lefHand1;
	SpriteRenderer lefHand2;
	SpriteRenderer lefHand3;
	SpriteRenderer face;
	SpriteRenderer eye1;
	SpriteRenderer eyeball1;
	SpriteRenderer eye2;
	SpriteRenderer eyeball2;
	SpriteRenderer hairf;
	SpriteRenderer hairBehand;
	SpriteRenderer mouse;
	SpriteRenderer sword1;
	SpriteRenderer nasalMucus;

	SpriteRenderer cloak1;
	SpriteRenderer cloak2;
	SpriteRenderer glasses;
	SpriteRenderer mask;

	SpriteRenderer shadow;

	/// <summary>
	/// Keys are transform names, except the body, which is stored as "hero", and the attached
	/// accessory, which is renamed "accessory"; Dictionary.Add throws if two parts share a name.
	/// </summary>
	Dictionary<string,SpriteRenderer> partsDict;
	/// <summary>
	/// Assigned only while still null, so the first HeroDef passed to Init or CheckHeroAccessory
	/// stays in use.
	/// </summary>
	public HeroDef heroPartsDef;

	Transform heroParentTran;

	[HideInInspector]
	public int spriteSortIndex;

	/// <summary>
	/// Base sorting orders of each part inside one hero band, used by ResetPartsLayer; a higher
	/// value draws on top within the same sorting layer.
	/// </summary>
	const int Layer_hero = 2;
	const int Layer_bodyDown = 3;
	const int Layer_leftleg1 = 1;
	const int Layer_leftleg2 = 2;
	const int Layer_leftleg3 = 2;
	const int Layer_rightleg1 = 1;
	const int Layer_rightleg2 = 2;
	const int Layer_rightleg3 = 2;
	const int Layer_bodyup = 3;
	const int Layer_righthand1 = 2;
	const int Layer_righthand2 = 3;
	const int Layer_righthand3 = 4;
	const int Layer_sword = 8;
	const int Layer_lefthand1 = 2;
	const int Layer_lefthand2 = 3;
	const int Layer_lefthand3 = 4;
	const int Layer_face = 4;
	const int Layer_eye1 = 6;
	const int Layer_eyeball1 = 7;
	const int Layer_eye2 = 6;
	const int Layer_eyeball2 = 7;
	const int Layer_hairf = 5;
	const int Layer_hairbehand = 1;
	const int Layer_mouse = 6;
	const int Layer_nasalMucus = 8;
	const int Layer_cloak1 = 1;
	const int Layer_cloak2 = 7;
	const int Layer_shadow = 1;
	const int Layer_mask = 7;
	const int Layer_accessory = 9;

	/// <summary>
	/// Band stride for ResetPartsLayer: with p_SortIndex 2, bodydown gets 3 + 2 * 9 = 21 and hero
	/// gets 2 + 18 = 20.
	/// </summary>
	const int MaxLayer = 9;

	public static string HeroAccessory_SaveKey ="HeroAccessorySaveKey";

	/// <summary>
	/// Raised by InitLayer to the highest non-sword order seen; only Init resets it.
	/// </summary>
	int maxLayer = 0;
	int minLayer = 99999;

	/// <summary>
	/// Each required part is fetched with Find(path).GetComponent, so a missing child throws
	/// NullReferenceException; sword1, nasal mucus, cloak, cloak2, glasses and mask are optional
	/// and checked for null first.
	/// </summary>
	public void Init(Transform p_HeroParentRoot,int p_SortIndex,HeroDef p_HeroDef = null,bool p_NeedChangeColor = false){
		maxLayer = 0;
		minLayer = 99999;

		if(heroPartsDef == null){
			heroPartsDef = p_HeroDef;
		}

		spriteSortIndex = p_SortIndex;
		partsDict = new Dictionary<string, SpriteRenderer>();

		heroParentTran = p_HeroParentRoot;
		// The root may itself carry the body renderer; otherwise the body must be a child named
		// "hero".
		heroBody = p_HeroParentRoot.GetComponent<SpriteRenderer>();
		if(heroBody == null){
			heroBody = heroParentTran.Find("hero").GetComponent<SpriteRenderer>();
		}
		bodyDown = heroBody.transform.Find("bodydown").GetComponent<SpriteRenderer>();
		leftLeg1 = heroBody.transform.Find("bodydown/leftleg1").GetComponent<SpriteRenderer>();
		leftLeg2 = heroBody.transform.Find("bodydown/leftleg1/leftleg2").GetComponent<SpriteRenderer>();
		leftLeg3 = heroBody.transform.Find("bodydown/leftleg1/leftleg3").GetComponent<SpriteRenderer>();
		rightLeg1 = heroBody.transform.Find("bodydown/rightleg1").GetComponent<SpriteRenderer>();
		rightLeg2 = heroBody.transform.Find("bodydown/rightleg1/rightleg2").GetComponent<SpriteRenderer>();
		rightLeg3 = heroBody.transform.Find("bodydown/rightleg1/rightleg3").GetComponent<SpriteRenderer>();

		bodyUp = heroBody.transform.Find("bodyup").GetComponent<SpriteRenderer>();
		rigthHand1 = heroBody.transform.Find("bodyup/righthand1").GetComponent<SpriteRenderer>();
		rigthHand2 = heroBody.transform.Find("bodyup/righthand1/righthand2").GetComponent<SpriteRenderer>();
		rigthHand3 = heroBody.transform.Find("bodyup/righthand1/righthand3").GetComponent<SpriteRenderer>();
		lefHand1 = heroBody.transform.Find("bodyup/lefthand1").GetComponent<SpriteRenderer>();
		lefHand2 = heroBody.transform.Find("bodyup/lefthand1/lefthand2").GetComponent<SpriteRenderer>();
		lefHand3 = heroBody.transform.Find("bodyup/lefthand1/lefthand3").GetComponent<SpriteRenderer>();
		face = heroBody.transform.Find("bodyup/face").GetComponent<SpriteRenderer>();
		eye1 = heroBody.transform.Find("bodyup/face/eye1").GetComponent<SpriteRenderer>();
		eyeball1 = heroBody.transform.Find("bodyup/face/eye1/eyeball1").GetComponent<SpriteRenderer>();
		eye2 = heroBody.transform.Find("bodyup/face/eye2").GetComponent<SpriteRenderer>();
		eyeball2 = heroBody.transform.Find("bodyup/face/eye2/eyeball2").GetComponent<SpriteRenderer>();

		hairf = heroBody.transform.Find("bodyup/face/hairf").GetComponent<SpriteRenderer>();
		hairBehand = heroBody.transform.Find("bodyup/face/hairbehand").GetComponent<SpriteRenderer>();

		mouse = heroBody.transform.Find("bodyup/face/mouse").GetComponent<SpriteRenderer>();
		// Shadow is looked up first under the body and then as a sibling of the body; if neither
		// exists only an error is logged and shadow stays null.
		if(heroBody.transform.Find("shadow") != null){
			shadow = heroBody.transform.Find("shadow").GetComponent<SpriteRenderer>();
		}
		else if(heroBody.transform.parent.Find("shadow") != null){
			shadow = heroBody.transform.parent.Find("shadow").GetComponent<SpriteRenderer>();
		}
		else{
			Debug.LogError("找不到shadow");
		}

		if(heroBody.transform.Find("bodyup/righthand1/righthand3/sword1") != null){
			sword1 = heroBody.transform.Find("bodyup/righthand1/righthand3/sword1").GetComponent<SpriteRenderer>();
		}
		if(heroBody.transform.Find("bodyup/face/nasal mucus") != null){
			nasalMucus = heroBody.transform.Find("bodyup/face/nasal mucus").GetComponent<SpriteRenderer>();
		}

		if(heroBody.transform.Find("bodyup/cloak") != null){
			cloak1 = heroBody.transform.Find("bodyup/cloak").GetComponent<SpriteRenderer>();
		}

		if(heroBody.transform.Find("bodyup/cloak2") != null){
			cloak2 = heroBody.transform.Find("bodyup/cloak2").GetComponent<SpriteRenderer>();
		}
		if(heroBody.transform.Find("bodyup/face/glasses") != null){
			glasses = heroBody.transform.Find("bodyup/face/glasses").GetComponent<SpriteRenderer>();
		}
		if(heroBody.transform.Find("bodyup/face/mask") != null){
			mask = heroBody.transform.Find("bodyup/face/mask").GetComponent<SpriteRenderer>();
		}

		
		if(p_SortIndex == 1){
		}
		else if(p_SortIndex == 2){
		}
		// The body is keyed "hero" whatever its object is called, which is why ResetPartsLayer
		// matches it by key instead of by object name.
		partsDict.Add("hero",heroBody);
		partsDict.Add(bodyDown.transform.name,bodyDown);
		partsDict.Add(leftLeg1.transform.name,leftLeg1);
		partsDict.Add(leftLeg2.transform.name,leftLeg2);
		partsDict.Add(leftLeg3.transform.name,leftLeg3);
		partsDict.Add(rightLeg1.transform.name,rightLeg1);
		partsDict.Add(rightLeg2.transform.name,rightLeg2);
		partsDict.Add(rightLeg3.transform.name,rightLeg3);
		partsDict.Add(bodyUp.transform.name,bodyUp);
		partsDict.Add(rigthHand1.transform.name,rigthHand1);
		partsDict.Add(rigthHand2.transform.name,rigthHand2);
		partsDict.Add(rigthHand3.transform.name,rigthHand3);
		partsDict.Add(lefHand1.transform.name,lefHand1);
		partsDict.Add(lefHand2.transform.name,lefHand2);
		partsDict.Add(lefHand3.transform.name,lefHand3);
		partsDict.Add(face.transform.name,face);
		partsDict.Add(eye1.transform.name,eye1);
		partsDict.Add(eyeball1.transform.name,eyeball1);
		partsDict.Add(eye2.transform.name,eye2);
		partsDict.Add(eyeball2.transform.name,eyeball2);
		partsDict.Add(hairf.transform.name,hairf);
		partsDict.Add(hairBehand.transform.name,hairBehand);
		partsDict.Add(mouse.transform.name,mouse);
		if(sword1 != null){
			partsDict.Add(sword1.transform.name,sword1);
		}
		if(nasalMucus != null){
			partsDict.Add(nasalMucus.transform.name,nasalMucus);
		}
		if(cloak1 != null){
			partsDict.Add(cloak1.transform.name,cloak1);
		}
		if(cloak2 != null){
			partsDict.Add(cloak2.transform.name,cloak2);
		}
		if(glasses != null){
			partsDict.Add(glasses.transform.name,glasses);
		}
		if(mask != null){
			partsDict.Add(mask.transform.name,mask);
		}
		//需要gameObject有SpriteRenderer组件
		if(shadow != null){
			// Shadow takes the hair's sorting layer and the raw order 1, without any band offset,
			// until InitLayer or a reset moves it.
			shadow.sortingLayerName = hairf.sortingLayerName;
			shadow.sortingOrder = Layer_shadow;
			partsDict.Add(shadow.transform.name,shadow);

		}
		// With no HeroDef given, CheckHeroAccessory returns at once, so no accessory is applied.
		CheckHeroAccessory(p_HeroDef,p_HeroParentRoot.gameObject,p_NeedChangeColor);

	}

	/// <summary>
	/// Returns early on a null def or root. It registers the root for ResetHeroAccessory, then
	/// applies the saved accessory. It does not remove an existing accessory, and
	/// HeroCheckAddAccessory skips adding while one is present, so callers delete first to swap it.
	/// </summary>
	public void CheckHeroAccessory(HeroDef p_HeroDef,GameObject p_ParentRoot,bool p_NeedChangeColor = false){
		if(p_HeroDef == null || p_ParentRoot == null){
			return;
		}
		if(heroPartsDef == null){
			heroPartsDef = p_HeroDef;
		}

		if(checkAccessoryObjectDict == null){
			checkAccessoryObjectDict=new Dictionary<GameObject, HeroPartsLayerLogic>();
		}

		if(checkAccessoryObjectDict.ContainsKey(p_ParentRoot) == false){
			checkAccessoryObjectDict.Add(p_ParentRoot,this);
		}

		// The key joins the hero id and the suffix, e.g. id "h1" reads "h1HeroAccessorySaveKey";
		// GetInt yields 0 when the key is absent, which means no accessory.
		int accessoryID = PlayerPrefs.GetInt(p_HeroDef.id + HeroAccessory_SaveKey);

		ItemDef itemDef = null;

		// A zero id or an unknown item resets the hair to visible and stops.
		if(accessoryID == 0 || ItemConfig.GetDefinition(accessoryID) == null){
			ShowHideAccessoryRelationParts(0);
			return;
		}else {
			itemDef = ItemConfig.GetDefinition(accessoryID);
			//不是时装类就不管。
			if(itemDef.itemType != EnumType.ItemType.Accessory || Resources.Load("Prefab/prefab_"+itemDef.spriteName) == null){
				ShowHideAccessoryRelationParts(0);
				return;
			}
			
			ShowHideAccessoryRelationParts (accessoryID);

			HeroCheckAddAccessory(p_ParentRoot, accessoryID, p_NeedChangeColor, p_HeroDef.id);
		}
	}

	//隐藏不会出现的部位
	public void ShowHideAccessoryRelationParts(int p_AccessoryId){
		// Refreshes the library page only when it is the open one-level panel, so that it reflects
		// the changed accessory.
		if(GameSetting.uiManager != null && GameSetting.uiManager.libraryManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "LibraryPanel"){
			GameSetting.uiManager.libraryManager.ResetCurrentPage();
		}
	
		// Mirrors the choice into the hero's profile: null for id 0, otherwise the item
		// definition; skipped when no profile exists.
		if(heroPartsDef != null){
			HeroProfile heroTmepProfile = GameSetting.gameManager.GetHeroProfileByID(heroPartsDef.id);
			if(p_AccessoryId == 0 && heroTmepProfile != null){
				heroTmepProfile.shizhuang = null;
			}else if(p_AccessoryId != 0 && heroTmepProfile != null){
				heroTmepProfile.shizhuang = ItemConfig.GetDefinition(p_AccessoryId);
			}
		}

		// Id 0 and every non-zero id except 80009 show both hair parts; id 80009 hides them.
		if(p_AccessoryId == 0){
			//无时装，显示发型
			if(partsDict.ContainsKey("hairf")){
			partsDict["hairf"].enabled = true;
			}
			if(partsDict.ContainsKey("hairbehand")){
			partsDict["hairbehand"].enabled = true;
			}
			return;
		}

		if(p_AccessoryId == 80009){
			//有特殊时装，隐藏发型
			if(partsDict.ContainsKey("hairf")){
			partsDict["hairf"].enabled = false;
			}
			if(partsDict.ContainsKey("hairbehand")){
			partsDict["hairbehand"].enabled = false;
			}
			return;
		}

		// Always true at this point, since id 0 returned above.
		if(p_AccessoryId != 0){
			//有时装，显示发型
			if(partsDict.ContainsKey("hairf")){
			partsDict["hairf"].enabled = true;
			}
			if(partsDict.ContainsKey("hairbehand")){
			partsDict["hairbehand"].enabled = true;
			}
			return;
		}
	}

	/// <summary>
	/// For each registered instance whose HeroDef id matches, destroys the accessory and re-applies
	/// the saved one. Roots named "HeroSpriteRoot" pass p_NeedChangeColor true, so their accessory
	/// is tinted with the current time color. A destroyed root compares equal to null, so
	/// CheckHeroAccessory returns early for it.
	/// </summary>
	public static void ResetHeroAccessory(string p_HeroId){
		if(checkAccessoryObjectDict == null){
			return;
		}
		foreach(KeyValuePair<GameObject,HeroPartsLayerLogic> dicTemp in checkAccessoryObjectDict){
			if(dicTemp.Value.heroPartsDef.id == p_HeroId){
				dicTemp.Value.DeleteHeroAccessory();

				if(dicTemp.Key != null && dicTemp.Key.name == "HeroSpriteRoot"){
					dicTemp.Value.CheckHeroAccessory(dicTemp.Value.heroPartsDef,dicTemp.Key,true);
				}else{
					dicTemp.Value.CheckHeroAccessory(dicTemp.Value.heroPartsDef,dicTemp.Key);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the accessory object and drops its key, which lets HeroCheckAddAccessory attach a
	/// new one.
	/// </summary>
	public void DeleteHeroAccessory(){
		if(partsDict.ContainsKey("accessory")){
			if(partsDict["accessory"] != null && (partsDict["accessory"]).gameObject != null){
				NGUITools.Destroy((partsDict["accessory"]).gameObject);
			}

			partsDict.Remove("accessory");
		}
	}

	/// <summary>
	/// Finds the highest order among all parts except swords, puts sword1 one above it, then shifts
	/// every part by (maxLayer + 1) * (spriteSortIndex + 1). Example: highest 7 gives sword1 8, and
	/// index 1 adds 16, so shadow 1 becomes 17 and sword1 becomes 24. A second call without Init
	/// measures the shifted orders and shifts again.
	/// </summary>
	public void InitLayer(){
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			if(tempSpr.sortingOrder > maxLayer && tempSpr.name != "sword1" && tempSpr.name != "sword"){
				maxLayer = tempSpr.sortingOrder;
			}
		}
		if(sword1 != null){
			sword1.sortingOrder = maxLayer + 1;
		}
		
		
		
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			tempSpr.sortingOrder += (maxLayer + 1) * ( spriteSortIndex + 1);
		}
	}


	/// <summary>
	/// Rebuilds the orders when the highest order is above 100 or at most 0; an empty dictionary
	/// gives -99 and takes the second branch. The flag passed to FixLayerBug has no effect on its
	/// result.
	/// </summary>
	public void CheckFixLayer(bool p_NeedChangeColor = false){
		int tempMaxLayer = GetMaxLayer(partsDict);

		if(tempMaxLayer > 100){
			FixLayerBug(true,spriteSortIndex);
		}else if(tempMaxLayer <= 0){
			FixLayerBug(false,spriteSortIndex);
		}
	}

	/// <summary>
	/// Moves every part, including the accessory when present, to the given sorting layer.
	/// </summary>
	public void ResetPartsSortLayer(string p_SortLayerName){
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			tempSpr.sortingLayerName = p_SortLayerName;
		}
	}

	/// <summary>
	/// Sets the base order plus p_SortIndex * MaxLayer. Only the body is matched by p_Name
	/// ("hero"); every other part is matched by its object name. Glasses use cloak2's base, and the
	/// accessory uses the sword's base.
	/// </summary>
	public void ResetPartsLayer(string p_Name,SpriteRenderer p_Obj,int p_SortIndex = 0){
		if(p_Obj == null){
			Debug.LogError("重置层错误:"+p_Name);
			return;
		}
		if(p_Name == "hero"){
			p_Obj.sortingOrder = Layer_hero + p_SortIndex * MaxLayer;
		}else if(p_Obj.name == "bodydown"){
			p_Obj.sortingOrder = Layer_bodyDown + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "leftleg1"){
			p_Obj.sortingOrder = Layer_leftleg1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "leftleg2"){
			p_Obj.sortingOrder = Layer_leftleg2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "leftleg3"){
			p_Obj.sortingOrder = Layer_leftleg3 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "rightleg1"){
			p_Obj.sortingOrder = Layer_rightleg1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "rightleg2"){
			p_Obj.sortingOrder = Layer_rightleg2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "rightleg3"){
			p_Obj.sortingOrder = Layer_rightleg3 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "bodyup"){
			p_Obj.sortingOrder = Layer_bodyup + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "righthand1"){
			p_Obj.sortingOrder = Layer_righthand1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "righthand2"){
			p_Obj.sortingOrder = Layer_righthand2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "righthand3"){
			p_Obj.sortingOrder = Layer_righthand3 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "lefthand1"){
			p_Obj.sortingOrder = Layer_lefthand1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "lefthand2"){
			p_Obj.sortingOrder = Layer_lefthand2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "lefthand3"){
			p_Obj.sortingOrder = Layer_lefthand3 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "face"){
			p_Obj.sortingOrder = Layer_face + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "eye1"){
			p_Obj.sortingOrder = Layer_eye1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "eyeball1"){
			p_Obj.sortingOrder = Layer_eyeball1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "eye2"){
			p_Obj.sortingOrder = Layer_eye2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "eyeball2"){
			p_Obj.sortingOrder = Layer_eyeball2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "hairf"){
			p_Obj.sortingOrder = Layer_hairf + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "hairbehand"){
			p_Obj.sortingOrder = Layer_hairbehand + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "mouse"){
			p_Obj.sortingOrder = Layer_mouse + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "nasal mucus"){
			p_Obj.sortingOrder = Layer_nasalMucus + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "cloak"){
			p_Obj.sortingOrder = Layer_cloak1 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "cloak2"){
			p_Obj.sortingOrder = Layer_cloak2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "glasses"){
			p_Obj.sortingOrder = Layer_cloak2 + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "mask"){
			p_Obj.sortingOrder = Layer_mask + p_SortIndex * MaxLayer;
		}
		else if (p_Obj.name == "shadow")
		{
			p_Obj.sortingOrder = Layer_shadow + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "sword" || p_Obj.name == "sword1"){
			p_Obj.sortingOrder = Layer_sword + p_SortIndex * MaxLayer;
		}
		else if(p_Obj.name == "accessory"){
			p_Obj.sortingOrder = Layer_sword + p_SortIndex * MaxLayer;
		}
		else{
			// Unknown part names fall back to order 1 with no band offset and log an error.
			p_Obj.sortingOrder = 1; 
			Debug.LogError("重置物品层级出错:"+p_Obj.name);
		}
	}

	//修复层级问题 尝试以最上层或者最下层为标准重置所有层级。
	public void FixLayerBug(bool l_IsToLager,int p_SpriteSortIndex){

		// First puts every part in band 0, then shifts all parts together by (highest + 1) *
		// (spriteSortIndex + 1). With the accessory present the highest band-0 order is 8, so
		// index 2 adds 27 and hero ends at 29.
		foreach(string tempStr in partsDict.Keys){
			ResetPartsLayer(tempStr,partsDict[tempStr],0);
		}

		int tempMaxLayer = GetMaxLayer(partsDict);
		
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			tempSpr.sortingOrder  += (tempMaxLayer + 1) * ( spriteSortIndex + 1);
		}
	}

	/// <summary>
	/// Places every part in band p_SortIndex with no extra shift, so bands are 9 apart here, unlike
	/// the (max + 1) * (index + 1) shift of InitLayer.
	/// </summary>
	public void ResetLayer(int p_SortIndex = 0){
		foreach(string tempStr in partsDict.Keys){
			ResetPartsLayer(tempStr,partsDict[tempStr],p_SortIndex);
		}
	}

	/// <summary>
	/// Scans partsDict itself and returns -99 when it is empty.
	/// </summary>
	int GetMaxLayer(Dictionary<string,SpriteRenderer> p_Dict){
		int maxInt = -99;
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			if(tempSpr.sortingOrder > maxInt){
				maxInt = tempSpr.sortingOrder;
			}
		}

		return maxInt;
	}

	/// <summary>
	/// Keeps each renderer's own alpha. Color is a struct, so changing p_Color.a inside the loop
	/// does not reach the caller.
	/// </summary>
	public void ChangeColor(Color p_Color){
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			if(tempSpr == null){
				continue;
			}
			
				p_Color.a = tempSpr.color.a;
				tempSpr.color = p_Color;
		}
	}

	/// <summary>
	/// Moves every part's GameObject to GameSetting.LAYER_CAMERANPC; the overload below writes the
	/// layer only when it differs.
	/// </summary>
	public void CheckLayer(){
		foreach(SpriteRenderer tempSpr in partsDict.Values){
			CheckLayer(tempSpr.gameObject,GameSetting.LAYER_CAMERANPC);
		}
	}

	void CheckLayer(GameObject p_Obj,int l_Layer){
		if(p_Obj != null && p_Obj.layer != l_Layer){
			p_Obj.layer = l_Layer;
		}
	}

	/// <summary>
	/// 测试添加时装
	/// </summary>
	/// <param name="p_HeroParent">人物的根结点，在此寻找人物的身体部位</param>
	public void HeroCheckAddAccessory(GameObject p_HeroParent, int p_ItemID, bool p_NeedChangeColor, string p_HeroID = "") {
		//拿到id之后查询对应的配置表
		ItemDef itemDef = ItemConfig.GetDefinition(p_ItemID);
		GameObject accessoryObj = null;
		// Needs a known item and a live root; at most one accessory is attached at a time.
		if (itemDef == null || p_HeroParent == null)
		{
			return;
		}

		if (partsDict.ContainsKey("accessory"))//如果已经有这个对象了，则不添加
			return;

		accessoryObj = Resources.Load("Prefab/prefab_" + itemDef.spriteName) as GameObject;

		if(accessoryObj == null){
			Debug.LogError("未找到对应时装：prefab_" + itemDef.spriteName);
			return;
		}

		// Instantiates the prefab as a child of the hero root; the prefab must carry
		// AccessoryInfo, which supplies the parent part name and placement.
		AccessoryInfo addAccessorySprite =  NGUITools.AddChild(p_HeroParent,accessoryObj).GetComponent<AccessoryInfo>();
		
		
		GameObject parentBody = null;
		
		string parentBodyName = string.Empty;
		float itemPlusx = 0f;
		float itemPlusy = 0f;

		// When the hero id matches the prefab's special hero id, the sp* parent name and offsets
		// are used instead of the general ones.
		if(p_HeroID == addAccessorySprite.specialHeroID){
			parentBodyName = addAccessorySprite.spParentObjectName;
			itemPlusx = addAccessorySprite.spPlusX;
			itemPlusy = addAccessorySprite.spPlusY;
		}else{
			parentBodyName = addAccessorySprite.parentObjectName;
			itemPlusx = addAccessorySprite.plusX;
			itemPlusy = addAccessorySprite.plusY;
		}

		// The parent is found by name among the parts; if none matches, parentBody stays null and
		// the reparenting below throws.
		foreach(SpriteRenderer tempPair in partsDict.Values){
			if(tempPair.transform.name == parentBodyName){
				parentBody = tempPair.gameObject;
				break;
			}
		}

		addAccessorySprite.transform.parent = parentBody.transform;
		addAccessorySprite.transform.localScale = accessoryObj.transform.localScale;

		// The special scale replaces the prefab scale only when above 0.1.
		if(p_HeroID == addAccessorySprite.specialHeroID && addAccessorySprite.spScale > 0.1f){
			addAccessorySprite.transform.localScale = new Vector3(addAccessorySprite.spScale,addAccessorySprite.spScale,addAccessorySprite.spScale);
		}
		
		Vector3 tempV3 = Vector3.zero;
		tempV3.x = itemPlusx;
		tempV3.y = itemPlusy;
		addAccessorySprite.transform.localPosition = tempV3;
		// For eye1 the offset is applied relative to the eye, then the accessory moves up to the
		// eye's parent. Unity's transform.parent setter keeps world position, so the placement is
		// preserved.
		if(parentBodyName == "eye1"){
			addAccessorySprite.transform.parent = addAccessorySprite.transform.parent.parent;
		}
		addAccessorySprite.gameObject.layer = parentBody.layer;

		SpriteRenderer parentSpriteRenderer = parentBody.GetComponent<SpriteRenderer>();
		SpriteRenderer myselfRenderer = addAccessorySprite.GetComponent<SpriteRenderer>();
		// Uses order 9, or the parent's order + 5 when the parent is already higher; a parent at
		// 20 gives 25.
		myselfRenderer.sortingOrder = Layer_accessory;
		if(parentSpriteRenderer != null && myselfRenderer.sortingOrder < parentSpriteRenderer.sortingOrder){
			myselfRenderer.sortingOrder = parentSpriteRenderer.sortingOrder + 5;
		}
		if(parentSpriteRenderer != null){
			myselfRenderer.sortingLayerName = parentSpriteRenderer.sortingLayerName;
			if(p_NeedChangeColor){
				myselfRenderer.color = GameSetting.gameManager.colorChangeManager.GetCurrentTimeColor();
			}
			
		}
		addAccessorySprite.transform.localRotation = accessoryObj.transform.localRotation;
		// The fixed name "accessory" is what DeleteHeroAccessory, HeroCheckAddAccessory and
		// ResetPartsLayer look for.
		addAccessorySprite.transform.name = "accessory";
		partsDict.Add(addAccessorySprite.transform.name,addAccessorySprite.GetComponent<SpriteRenderer>());
	}
}
