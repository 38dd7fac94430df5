/*
 * Handles name entry: Start calls Init, which finds the two input labels and records their
 * starting text. The shop button's click validates the village and player names, saves them, sets
 * the first-enter flag, hides the panel and hands off to the village.
 */
using UnityEngine;

public class StartName : MonoBehaviour {
	Transform back;
	Transform gameTitle;  
	Transform startShopButton;
	UILabel cunUiInputLabel;
	UILabel playerUiInputLabel;
	string m_DefaultVillageName;
	string m_DefaultPlayerName;
	/// <summary>
	/// Guards against double submission; every failed check clears it so the player can retry,
	/// while a success leaves it set.
	/// </summary>
	bool isClick = false;
	UIManager uiManager;
	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(){
		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager>();
		if(UIManager.InitUIObject(this.transform, ref back, "Back")){
			
		}
		if(UIManager.InitUIObject(this.transform, ref gameTitle, "GameTitle")){

		}
		
		if(UIManager.InitUIObject(this.transform, ref startShopButton, "ShopButton")){
			UIEventListener.Get(startShopButton.gameObject).onClick = ClickStartShopButton;
		}

		cunUiInputLabel = transform.Find("CunUiInput/InputLabel").GetComponent<UILabel>();
		playerUiInputLabel = transform.Find("PlayerUiInput/InputLabel").GetComponent<UILabel>();
		m_DefaultVillageName = cunUiInputLabel.text;
		m_DefaultPlayerName = playerUiInputLabel.text;
		isClick = false;
	}

	void ClickStartShopButton(GameObject button){
		Debug.LogError ("234");
		if(isClick){
			return;
		}
		isClick = true;
		string m_VillageName = cunUiInputLabel.text;
		string m_PlayerName = playerUiInputLabel.text;
		// Both names need at least three characters; "ab" in either field shows the too-short tip.
		if(m_VillageName.Length < 3 || m_PlayerName.Length < 3){
			string tip = LanguageConfig.GetLanguageDefText("startNameIsShort");
			uiManager.TanChuTip(tip,"normal",false);
			isClick = false;
			return;
		}

		// Only the village name is checked for spaces, '@' and '#'; both names are checked against
		// the ban list.
		if(m_VillageName.IndexOf(" ")>=0 || m_VillageName.IndexOf("@")>=0 || m_VillageName.IndexOf("#")>=0 || GameSetting.gameManager.GetStringInBanList(m_VillageName) || GameSetting.gameManager.GetStringInBanList(m_PlayerName)){
			string tip = LanguageConfig.GetLanguageDefText("nameHasSpecialText");
			uiManager.TanChuTip(tip,"normal",false);
			isClick = false;
			return;
		}

		// Names are saved first, so the first-enter flag is set only after they are stored.
		PlayerData.ChangeCunName(m_VillageName);
		PlayerData.ChangePlayerName(m_PlayerName);
		SaveLoadData.SavePlayerData();
		PlayerPrefs.SetInt(GameMenu.SAVEKEY_FIRSTENTER, 1);   //起好名字才算进入过游戏
		UIManager.SetObjectInvisible(gameObject);
		uiManager.ClickEnterVillage();
	}
}
