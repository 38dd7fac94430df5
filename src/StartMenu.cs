/*
 * Sets up the start-menu panel: Init finds the UIManager, sets the panel depth for the start-menu
 * UI type, stretches the background to the screen size and wires the start button's click to
 * ClickStartGameButton.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {
	 Transform back;
	 Transform gameTitle;  
	 Transform startGameButton;
	 UIManager uiManager;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(){
		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager>();
		transform.GetComponent<UIPanel> ().depth = UIPanelDepthManager.GetDepthByType(EnumType.UIType.GameStartMenuUI);

		// Each child is configured only when InitUIObject returns true for it.
		if(UIManager.InitUIObject(this.transform, ref back, "Back")){
			back.GetComponent<UISprite>().width = GameSetting.screenWidth;
			back.GetComponent<UISprite>().height = GameSetting.screenHeight;
		}
		if(UIManager.InitUIObject(this.transform, ref gameTitle, "GameTitle")){

		}

		if(UIManager.InitUIObject(this.transform, ref startGameButton, "StartGameButton")){
			UIEventListener.Get(startGameButton.gameObject).onClick = ClickStartGameButton;
		}
	}

	void ClickStartGameButton(GameObject button){
	}
}
