/*
 * Runs the top bar: the village name, the money and gem counts, a return button and two plus
 * buttons. Init binds children by name, fills the labels from PlayerData and wires the clicks. The
 * Reset methods later refresh the counts, and they need Init to have run first. Both click
 * handlers check which first- and second-level panels the global UI manager has open. From that
 * they choose between ignoring the click, closing a panel, opening the market or showing the exit
 * dialog.
 */
using UnityEngine;

public class GameTitle : MonoBehaviour {

	//返回按钮
	Transform back;

	//店名标签
	public Transform villageLabel;
	
	//金钱标签
	Transform moneyLabel;

	//宝石标签
	Transform gemLabel;

	//返回游戏按钮
	Transform returnButton;

	//右上角金钱添加按钮
	GameObject plusButtonMoney;

	//右上角宝石添加按钮
	GameObject plusButtonGem;

	//UI管理器
	UIManager uiManager;

	void Start () {
		Init();
	}
	
	void Update () {
	
	}
	
	public void Init(){
		//获取UI管理器组件
		uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();

		// Each block runs only when InitUIObject returns true for the named child, so a missing
		// child leaves its label or button unset and unwired.
		if(UIManager.InitUIObject(transform, ref back, "Back")){
			float backY = GameSetting.screenHeight * 0.5f - back.GetComponent<UISprite>().height * 0.5f;
		}

		if(UIManager.InitUIObject(transform, ref villageLabel, "VillageNameLabel")){
			// An empty saved village name falls back to the localized default text.
			if(PlayerData.cunName.Length > 0){
				villageLabel.GetComponent<UILabel>().text = PlayerData.cunName.ToString();
			}else{
				villageLabel.GetComponent<UILabel>().text = LanguageConfig.GetLanguageDefText("gameTitleVillageDefaultName");
			}
		}

		if(UIManager.InitUIObject(transform, ref moneyLabel, "MoneyLabel")){
			moneyLabel.GetComponent<UILabel>().text = PlayerData.money.ToString();
		}

		if(UIManager.InitUIObject(transform, ref gemLabel, "GemLabel")){
			gemLabel.GetComponent<UILabel>().text = PlayerData.gem.ToString();
		}

		if(UIManager.InitUIObject(transform, ref returnButton, "ReturnButton")){
			UIEventListener.Get(returnButton.gameObject).onClick = ClickReturnButton;
		}

		// Both plus buttons share one handler, so the money and gem buttons behave the same.
		plusButtonMoney = transform.Find("MoneyLabel/PlusButton").gameObject;
		plusButtonGem = transform.Find("GemLabel/PlusButton").gameObject;
		UIEventListener.Get(plusButtonMoney).onClick = ClickPlusButton;
		UIEventListener.Get(plusButtonGem).onClick = ClickPlusButton;
	}

	/// <summary>
	/// Ignored while the system or event panel is open, and on the hotel panel in debug mode.
	/// Otherwise it closes an open second-level panel or, if none is open, plays the loading effect
	/// into the market.
	/// </summary>
	void ClickPlusButton(GameObject button){
		if(GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "SystemPanel"){
			return;
		}

		if(GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "HotelPanel"){
			if(GameSetting.gameManager.DebugMode == true)
				return;
		}

		if(GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "EventPanel"){
			return;
		}

		if(GameSetting.uiManager.m_TwoLevelUI != null){
			GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
		}else{
			GameSetting.uiManager.loadingManager.StartLoadingEffect(GameSetting.uiManager.ChangeToMarketEffect);
		}
	}

	void ClickReturnButton(GameObject button){
		if(GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "SystemPanel"){
			return;
		}

		// In the village scene with no panel open, the return button asks to exit instead of going
		// back.
		if(GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI == null && GameSetting.uiManager.m_TwoLevelUI == null){
			if(GameSetting.gameManager.senceManager.m_CurrentSenceName == "village"){
				GameSetting.uiManager.ShowExitUI ();
				return;
			}
		}

		uiManager.ReturnUI(null, string.Empty, false, true);
		GameSetting.gameManager.soundManager.AddSound("click1");
	}

	public void ResetMoneyLabel(){
		moneyLabel.GetComponent<UILabel>().text = PlayerData.money.ToString();
	}

	public void ResetGemLabel(){
		gemLabel.GetComponent<UILabel>().text = PlayerData.gem.ToString();
	}

	void StartButtonEffectEvent(){
		Debug.LogError("StartB11uttonEffectEvent");
	}
}
