/*
 * Runs a sliding item panel: Init finds its labels, tab buttons, scroll grid and action buttons.
 * StartTanChuEffect tweens the panel out and loads the WuQi items, and ChangeUIShowByType rebuilds
 * the grid from PlayerData.SortItemDict by reusing, adding or destroying ShangpinPrefabLogic rows.
 * A row click reaches SendChildClickSignal, which fills the attribute and description labels,
 * stores that row as the pick for the active type and highlights it. Tab and action clicks are
 * passed to UIManager.YingXioPrefabMessage as strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class TanchuUILogic : MonoBehaviour {
	UIManager uiManager;

	Transform shuomingLabel;
	Transform shuomingTitle;
	Transform shuxingNameLabel;
	Transform shuxingShuziLabel;

	Transform shangpinScrollView;
	Transform shangpinGrid;
	/// <summary>
	/// Rows now in the grid, in dictionary order; SortLeaderBoard reuses them by index.
	/// </summary>
	List<ShangpinPrefabLogic> shangpingUIList;
	EnumType.ItemType _currentUIType;
	/// <summary>
	/// One remembered pick per item type, so switching tabs can restore the highlight; null means
	/// nothing is picked.
	/// </summary>
	[HideInInspector]
	public ShangpinPrefabLogic currentSelectWuqi;
	[HideInInspector]
	public ShangpinPrefabLogic currentSelectFangju;
	[HideInInspector]
	public ShangpinPrefabLogic currentSelectFuzhu;

	Transform qiehuanWuqiButton;
	Transform qiehuanFangjuButton;
	Transform qiehuanFuzhuButton;
	Transform qiehuanWuqiBack;
	Transform qiehuanFangjuBack;
	Transform qiehuanFuzhuBack;

	public GameObject shangpinPrefab;

	Transform jiaofuButton;
	Transform chufaButton;

	List<GameObject> destroyObjectList;
	/// <summary>
	/// True while the panel sits at the offset position; fp keeps the starting position so the next
	/// toggle can tween back to it.
	/// </summary>
	bool tanchuState;
	Vector3 fp = Vector3.zero;
	/// <summary>
	/// Time after which Update destroys the queued objects; -1 means no destruction is pending.
	/// </summary>
	float destroyTime = -1;

	public EnumType.ItemType currentUIType{
		get{
			return _currentUIType;
		}
	}

	void Start () {
	
	}

	void Update () {
		if(destroyTime>0 && Time.time>destroyTime){
			foreach(GameObject tempObj in destroyObjectList){
				NGUITools.Destroy(tempObj);
			}
			destroyObjectList.Clear();
			destroyTime=-1;
		}
	}

	/// <summary>
	/// Must run before the other methods, since it creates shangpingUIList and finds the tab backs
	/// that SetQieHuanButtonSelectEffect colours. Each nested lookup runs only if its parent was
	/// found, and it ends by clearing the picks and labels.
	/// </summary>
	public void Init(){
		Transform shuomingBack = null;
		Transform itemShuxingBack = null;
		Transform shangpinBack = null;
		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager>();
		shangpingUIList = new List<ShangpinPrefabLogic>();
		_currentUIType = EnumType.ItemType.WuQi;

		/*解析说明部分*/
		if(UIManager.InitUIObject(this.transform, ref shuomingBack, "ShuomingBack")){
			if(UIManager.InitUIObject(shuomingBack, ref shuomingLabel, "ShuomingLabel")){
				if(UIManager.InitUIObject(shuomingLabel, ref shuomingTitle, "ShuomingTitle")){
				}
			}
		}
		if(UIManager.InitUIObject(this.transform, ref itemShuxingBack, "ItemShuxingBack")){
			if(UIManager.InitUIObject(itemShuxingBack, ref shuxingNameLabel, "ShuxingNameLabel")){
			}
			if(UIManager.InitUIObject(itemShuxingBack, ref shuxingShuziLabel, "ShuxingShuziLabel")){
			}
		}

		if(UIManager.InitUIObject(this.transform, ref shangpinBack, "ShangpinBack")){
			if(UIManager.InitUIObject(shangpinBack, ref qiehuanWuqiButton, "WuqiButton")){
				UIManager.InitUIObject(qiehuanWuqiButton, ref qiehuanWuqiBack, "WuqiButtonBack");
				UIEventListener.Get(qiehuanWuqiButton.gameObject).onClick = ClickWuqiButton;
			}
			if(UIManager.InitUIObject(shangpinBack, ref qiehuanFangjuButton, "FangjuButton")){
				UIManager.InitUIObject(qiehuanFangjuButton, ref qiehuanFangjuBack, "FangjuButtonBack");
				UIEventListener.Get(qiehuanFangjuButton.gameObject).onClick = ClickFangjuButton;
			}
			if(UIManager.InitUIObject(shangpinBack, ref qiehuanFuzhuButton, "FuzhuButton")){
				UIManager.InitUIObject(qiehuanFuzhuButton, ref qiehuanFuzhuBack, "FuzhuButtonBack");
				UIEventListener.Get(qiehuanFuzhuButton.gameObject).onClick = ClickFuzhuButton;
			}

			/*解析商品部分*/
			if(UIManager.InitUIObject(shangpinBack,ref shangpinScrollView,"ScrollView")){
				if(UIManager.InitUIObject(shangpinScrollView,ref shangpinGrid,"Grid")){
				}
			}

			// Highlights the WuQi tab to match _currentUIType set above.
			SetQieHuanButtonSelectEffect(EnumType.ItemType.WuQi);
		}

		if(UIManager.InitUIObject(this.transform, ref jiaofuButton, "JiaoFuButton")){
			UIEventListener.Get(jiaofuButton.gameObject).onClick = ClickJiaofuButton;
		}
		//出发按钮
		if(UIManager.InitUIObject(this.transform, ref chufaButton, "ChuFaButton")){
			UIEventListener.Get(chufaButton.gameObject).onClick = ClickChuFaButton;
		}
		ResetTanchuUI();
	}

	/// <summary>
	/// Yellow marks the chosen tab and white the other two; a type outside the three cases leaves
	/// the colours unchanged.
	/// </summary>
	public void SetQieHuanButtonSelectEffect(EnumType.ItemType p_SelectType){
		switch(p_SelectType){
		case EnumType.ItemType.WuQi:
			qiehuanWuqiBack.GetComponent<UISprite>().color = Color.yellow;
			qiehuanFangjuBack.GetComponent<UISprite>().color = Color.white;
			qiehuanFuzhuBack.GetComponent<UISprite>().color = Color.white;
			break;
		case EnumType.ItemType.FangJu:
			qiehuanWuqiBack.GetComponent<UISprite>().color = Color.white;
			qiehuanFangjuBack.GetComponent<UISprite>().color = Color.yellow;
			qiehuanFuzhuBack.GetComponent<UISprite>().color = Color.white;
			break;
		case EnumType.ItemType.FuZhu:
			qiehuanWuqiBack.GetComponent<UISprite>().color = Color.white;
			qiehuanFangjuBack.GetComponent<UISprite>().color = Color.white;
			qiehuanFuzhuBack.GetComponent<UISprite>().color = Color.yellow;
			break;
		}
	}

	public void AddShangpinUI(ItemInfo p_ItemInfo){
		GameObject go = NGUITools.AddChild(shangpinGrid.gameObject, shangpinPrefab);
		ShangpinPrefabLogic logic = go.GetComponent<ShangpinPrefabLogic>();
		ItemDef def = ItemConfig.GetDefinition(p_ItemInfo.objectID);
		// The row is appended to shangpingUIList, which SortLeaderBoard later reuses by index.
		shangpingUIList.Add(logic);
		logic.Init(def,p_ItemInfo.num);
	}

	public void SetFristShangpinSelect(){
		// Simulates a click on the first row; with no rows it does nothing.
		if(shangpingUIList.Count>=1){
			shangpingUIList[0].ClickPeifangObject(shangpingUIList[0].gameObject);
		}
	}

	public void ResetShangpinCostRate(float p_CostRate,bool p_IsPlus){
		// Does nothing when the list was never built or is empty.
		if(shangpingUIList==null || shangpingUIList.Count==0){
			return;
		}
		foreach(ShangpinPrefabLogic tempLogic in shangpingUIList){
			tempLogic.SetCostRate(p_CostRate,p_IsPlus);
		}
	}

	/// <summary>
	/// Turns the remembered pick for changeType into an item id, with 0 for none, then lights only
	/// the rows with that id. With no FangJu pick, switching to FangJu turns every row's effect
	/// off.
	/// </summary>
	public void CheckResetXuanZhongEffect(EnumType.ItemType changeType){
		int m_SelectId = 0;
		switch(changeType){
		case EnumType.ItemType.WuQi:
			if(currentSelectWuqi == null){
				m_SelectId = 0;
			}else{
				m_SelectId = currentSelectWuqi.itemDef.id;
			}
			break;
		case EnumType.ItemType.FangJu:
			if(currentSelectFangju == null){
				m_SelectId = 0;
			}else{
				m_SelectId = currentSelectFangju.itemDef.id;
			}
			break;
		case EnumType.ItemType.FuZhu:
			if(currentSelectFuzhu == null){
				m_SelectId = 0;
			}else{
				m_SelectId = currentSelectFuzhu.itemDef.id;
			}
			break;
		}
		SetQieHuanButtonSelectEffect(changeType);
		if(m_SelectId<=0){
			foreach(ShangpinPrefabLogic tempLogic in shangpingUIList){
				tempLogic.SetXuanZhongEffectState(false);
			}
		}else{
			foreach(ShangpinPrefabLogic tempLogic in shangpingUIList){
				if(tempLogic.itemDef.id == m_SelectId){
					tempLogic.SetXuanZhongEffectState(true);
				}else{
					tempLogic.SetXuanZhongEffectState(false);
				}
			}
		}
	}

	void SortLeaderBoard(Dictionary<int, ItemInfo> targetDict) {
		int tempCount = 0;
		// A null or empty dictionary destroys every row and skips the layout flush.
		if (targetDict == null || targetDict.Count <= 0) {
			foreach (ShangpinPrefabLogic tempLogic in shangpingUIList) {
				NGUITools.Destroy(tempLogic.gameObject);
			}
			shangpingUIList.Clear();
			return;
		}

		foreach (ItemInfo tempItem in targetDict.Values) {
			tempCount++;

			GameSetting.uiManager.shopUI.CheckItemIsJiaofu(tempItem);
			
			// Existing rows are reused in order; past the end, a row is added only when num is
			// above zero or CheckShopHeroHasWepon returns true.
			if(tempCount>shangpingUIList.Count){
				if(tempItem.num>0 || GameSetting.uiManager.shopUI.CheckShopHeroHasWepon(tempItem.objectID)){
					AddShangpinUI(tempItem);
				}
			}else{
				shangpingUIList[tempCount-1].GetComponent<ShangpinPrefabLogic>().ResetUI(tempItem);
			}

			// After the last item, surplus rows are removed at index tempCount again and again,
			// because RemoveAt shifts later rows down; five rows and three items remove index 3
			// twice.
			if(tempCount == targetDict.Count && shangpingUIList.Count>targetDict.Count){
				int m_ChangeCount = shangpingUIList.Count-targetDict.Count;
				for(int i=0;i<m_ChangeCount;i++){
					int tempPos = tempCount;
					NGUITools.Destroy(shangpingUIList[tempPos].gameObject);
					shangpingUIList.RemoveAt(tempPos);
				}
			}
		}
		UIManager.FlushRank(ref shangpinGrid, ref shangpinScrollView, string.Empty);
	}

	/// <summary>
	/// Clears the three picks and empties the attribute and description labels; the rows themselves
	/// stay.
	/// </summary>
	public void ResetTanchuUI(){
		currentSelectWuqi = null;
		currentSelectFangju = null;
		currentSelectFuzhu = null;

		UIManager.SetUIObjectText(ref shuxingNameLabel, string.Empty);
		UIManager.SetUIObjectText(ref shuxingShuziLabel, string.Empty);
		UIManager.SetUIObjectText(ref shuomingLabel, string.Empty);
	}

	/// <summary>
	/// Unlike ResetTanchuUI, destroys every row but keeps the remembered picks.
	/// </summary>
	public void ClearTanchuUI(){
		foreach (ShangpinPrefabLogic tempLogic in shangpingUIList) {
			NGUITools.Destroy(tempLogic.gameObject);
		}
		shangpingUIList.Clear();
	}

	/// <summary>
	/// Receives row clicks: fills both labels from the row's ItemDef, stores the row as the pick
	/// for the tab now shown, then refreshes tab colours and highlights.
	/// </summary>
	public void SendChildClickSignal(ShangpinPrefabLogic p_Logic){
		ResetShuxingUI (p_Logic.itemDef);
		ResetShuomingUI (p_Logic.itemDef);
		switch(_currentUIType){
		case EnumType.ItemType.WuQi:
			currentSelectWuqi = p_Logic;
			break;
		case EnumType.ItemType.FangJu:
			currentSelectFangju = p_Logic;
			break;
		case EnumType.ItemType.FuZhu:
			currentSelectFuzhu = p_Logic;
			break;
		}
		CheckResetXuanZhongEffect(_currentUIType);
	}

	public void ResetShuomingUI (ItemDef def) {
		string msg = def.shuoming;
		UIManager.SetUIObjectText(ref shuomingLabel, msg);
	}

	/// <summary>
	/// Builds two parallel columns, one line per nonzero stat in a fixed order, with a newline
	/// before every entry after the first so names and numbers stay aligned. With only itemLuck 3
	/// and itemPiqi -2, the names column holds the haoyun and piqi texts and the numbers column
	/// holds "3\n-2".
	/// </summary>
	public void ResetShuxingUI (ItemDef def) {
		string nameMsg = string.Empty;
		string shuziMsg = string.Empty;
		bool hasTempText = false;

		if(def.itemYanzhi !=0 ){
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("yanzhi");
			shuziMsg += def.itemYanzhi.ToString();
		}

		if(def.itemLuck !=0 ){
			if(hasTempText){
				nameMsg += "\n";
				shuziMsg += "\n";
			}
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("haoyun");
			shuziMsg += def.itemLuck.ToString();
		}

		if(def.itemBili !=0 ){
			if(hasTempText){
				nameMsg += "\n";
				shuziMsg += "\n";
			}
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("bili");
			shuziMsg += def.itemBili.ToString();
		}

		if(def.itemJizhi !=0 ){
			if(hasTempText){
				nameMsg += "\n";
				shuziMsg += "\n";
			}
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("jizhi");
			shuziMsg += def.itemJizhi.ToString();
		}

		if(def.itemZouwei !=0 ){
			if(hasTempText){
				nameMsg += "\n";
				shuziMsg += "\n";
			}
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("zouwei");
			shuziMsg += def.itemZouwei.ToString();
		}

		if(def.itemPiqi !=0 ){
			if(hasTempText){
				nameMsg += "\n";
				shuziMsg += "\n";
			}
			hasTempText = true;
			nameMsg += LanguageConfig.GetLanguageDefText("piqi");
			shuziMsg += def.itemPiqi.ToString();
		}
		
		UIManager.SetUIObjectText(ref shuxingNameLabel, nameMsg);
		UIManager.SetUIObjectText(ref shuxingShuziLabel, shuziMsg);
	}

	/// <summary>
	/// Sets the active type before sorting, so later row clicks store picks under this type;
	/// FlushRank runs here again after SortLeaderBoard's own flush.
	/// </summary>
	public void ChangeUIShowByType(EnumType.ItemType changeType){
		Dictionary<int,ItemInfo> tempDict = null;
		_currentUIType = changeType;
		tempDict = PlayerData.SortItemDict(currentUIType);
		
		SortLeaderBoard(tempDict);
		UIManager.FlushRank(ref shangpinGrid, ref shangpinScrollView, string.Empty);
	}
	/// <summary>
	/// The first call saves the local position in fp, tweens to offset and loads the WuQi items;
	/// the next call tweens from the current position back to fp and ignores offset.
	/// </summary>
	public void StartTanChuEffect(Vector3 offset){
		if(tanchuState){
			tanchuState = false;
			TweenPosition tp = transform.GetComponent<TweenPosition>();
			tp.from = transform.localPosition;
			tp.to = fp;
			tp.ResetToBeginning();			
			tp.Play();
		}else{
			TweenPosition tp = transform.GetComponent<TweenPosition>();
			fp = transform.localPosition;
			tp.ResetToBeginning();
			tp.from = fp;
			
			tp.to = offset;
			tp.Play();
			ChangeUIShowByType(EnumType.ItemType.WuQi);
			tanchuState = true;
		}
	}

	/// <summary>
	/// Tab clicks only message UIManager and clear the picks of the other two types; the tab's own
	/// pick is kept.
	/// </summary>
	void ClickWuqiButton(GameObject button){
		uiManager.YingXioPrefabMessage("wuqi");
		currentSelectFangju = null;
		currentSelectFuzhu = null;
	}
	void ClickFangjuButton(GameObject button){
		uiManager.YingXioPrefabMessage("fangju");
		currentSelectWuqi = null;
		currentSelectFuzhu = null;
	}
	void ClickFuzhuButton(GameObject button){
		uiManager.YingXioPrefabMessage("fuzhu");
		currentSelectWuqi = null;
		currentSelectFangju = null;
	}
	void ClickJiaofuButton(GameObject button){
		uiManager.YingXioPrefabMessage("jiaofu");
	}
	void ClickChuFaButton(GameObject button){
		uiManager.YingXioPrefabMessage("chufa");
	}

	public void AddShangpinNum(int p_AddItemId,int p_AddNum = 1){
		// Adds to every row whose item id matches; an unknown id changes nothing.
		foreach(ShangpinPrefabLogic tempLogic in shangpingUIList){
			if(tempLogic.itemDef.id == p_AddItemId){
				tempLogic.AddShangpinNum(p_AddNum);
			}
		}
	}
}
