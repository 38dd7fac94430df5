/*
 * Wires the main screen's corner buttons to UIManager and shows or hides them by unlock state.
 * Init finds the UIManager object, looks up each named child through UIManager.InitUIObject and
 * routes its press to ClickGameButton. It then sets the map button's label and applies the unlock
 * flags. CheckButtonUnlock and ChangeMapLabel rely on the fields Init fills. A press sends the
 * button's object name to UIManager and plays a click sound, unless a load is in progress.
 */
using UnityEngine;

/// <summary>
/// 主界面右下按钮
/// 1. 商店按钮
/// 2. 图书 按钮
/// 3. 道具  按钮
/// </summary>
public class GameButton : MonoBehaviour {
	private Transform m_ShopButton ;
	private Transform m_LibraryButton;
	private Transform m_ItemButton;
	private Transform m_QuestButton;
	private Transform m_BuildButton;
	private Transform m_MapButton;
	
	/*存储数据key*/
	public static string SAVEKEY_SHOP = "shopButtonUnlcok";
	public static string SAVEKEY_LIBRARY = "libraryButtonUnlcok";
	public static string SAVEKEY_BUILD = "buildButtonUnlcok";

	private UILabel 			m_MapButtonLabel ;

	private UIManager 	uiManager ;

	private string villageText = "野外";
	private string mapText = "村庄";
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Init(){


		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager> ();

		if (UIManager.InitUIObject (transform, ref m_ShopButton, "ShopButton")) {
			UIEventListener.Get(m_ShopButton.gameObject).onPress = ClickGameButton;
		}

		if (UIManager.InitUIObject (transform, ref m_LibraryButton, "LibraryButton")) {
			UIEventListener.Get(m_LibraryButton.gameObject).onPress = ClickGameButton;
		}

		if (UIManager.InitUIObject (transform, ref m_ItemButton, "ItemButton")) {
			UIEventListener.Get(m_ItemButton.gameObject).onPress = ClickGameButton;
		}

		if (UIManager.InitUIObject (transform, ref m_BuildButton, "BuildButton")) {
			UIEventListener.Get(m_BuildButton.gameObject).onPress = ClickGameButton;
		}

		if(UIManager.InitUIObject(transform,ref m_MapButton,"MapButton")){
			UIEventListener.Get(m_MapButton.gameObject).onPress = ClickGameButton;
			m_MapButtonLabel = m_MapButton.Find("MapButtonLabel").transform.GetComponent<UILabel>();
		}



		ChangeMapLabel ("village");
		CheckButtonUnlock ();
	}

	/// <summary>
	/// 通过解锁来检测锁定按钮
	/// </summary>
	public  void CheckButtonUnlock(){

		//检查是否已经解锁
		//未解锁直接隐藏，已解锁开放显示，测试时同时开放按钮显示
		if(PlayerPrefs.GetInt(SAVEKEY_SHOP) == 0 && !GameSetting.uiManager.GameButtonUnlock ){
			// A button is hidden only when its saved flag is 0 and the global GameButtonUnlock
			// override is off; the item and map buttons are not gated here.
			m_ShopButton.gameObject.SetActive(false);
		}
		else{
			m_ShopButton.gameObject.SetActive(true);
		}

		if(PlayerPrefs.GetInt(SAVEKEY_LIBRARY) == 0 && !GameSetting.uiManager.GameButtonUnlock){
			m_LibraryButton.gameObject.SetActive(false);
		}
		else{
			m_LibraryButton.gameObject.SetActive(true);
		}
		if(PlayerPrefs.GetInt(SAVEKEY_BUILD) == 0 && !GameSetting.uiManager.GameButtonUnlock){
			m_BuildButton.gameObject.SetActive(false);
		}
		else{
			m_BuildButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 主界面游戏按钮点击方法
	/// </summary>
	/// <param name="button">Button.</param>
	public void ClickGameButton(GameObject button,bool p_Press){
		
		// NGUI's onPress fires on both press and release, so acting only on true gives one event
		// per tap.
		if( !p_Press ){
			return ;
		}

		/*在载入界面时候不能切换地图，UI等等*/
		if( !GameSetting.uiManager.isLoading){
			// The child's GameObject name, such as ShopButton, is the event key, so renaming a
			// child changes what UIManager receives.
			uiManager.SendGameButtonEvent( button.name );
			
			GameSetting.gameManager.soundManager.AddSound("click2", true, false, -1.0f);
		}
		
	}

	/// <summary>
	/// 根据当前地图切换地图按钮文字
	/// </summary>
	/// <param name="p_ChangeState">P change state.</param>
	public void ChangeMapLabel( string p_ChangeState ){
		// "village" shows the GameButtonYeWai text, and every other state shows gameButtonVillage.
		if( p_ChangeState == "village"){
			m_MapButtonLabel.text = LanguageConfig.GetLanguageDefText("GameButtonYeWai");
		}
		else{
			m_MapButtonLabel.text = LanguageConfig.GetLanguageDefText("gameButtonVillage");
		}
	}
}
