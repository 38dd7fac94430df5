/*
 * One floor of the home screen. It keeps the floor's furniture objects, shows or hides a mask from
 * the PlayerPrefs key "buildingDataState" plus floorID, and runs the purchase flow behind the plus
 * button. Init must run before update or LoadData, because it binds the button, finds the mask and
 * initialises the HomeItemLogic on each furniture object. A purchase goes from ClickPlusButton
 * through a confirm dialog to ClickLogic. ClickLogic either pays needMonsey and saves the floor as
 * "build", or offers a gem conversion through BuyFloorByGem. needMonsey is the value these three
 * steps share.
 */
using UnityEngine;

public class HomeFloorLogic : MonoBehaviour
{
    public GameObject[] floorFurnitureList;
    /// <summary>
    /// 未建造时，显示建造按钮
    /// </summary>
    [HideInInspector]
    public Transform plusButton;
    /// <summary>
    /// 层ID
    /// </summary>
    public string floorID;
    /// <summary>
    /// 层状态
    /// </summary>
    [HideInInspector]
    private string floorState;

    /// <summary>
    /// 遮罩
    /// </summary>
    [HideInInspector]
    public UISprite mask;

    private HomeItemLogic targetLogic;
    /// <summary>
    /// Cost set by ClickPlusButton and read later by ClickLogic and BuyFloorByGem. It keeps its
    /// previous value (zero at first) when the definition has no entry with objectID 111.
    /// </summary>
    private int needMonsey;

	void Start()
	{
	}

	void Update()
	{
		// Debug key B reapplies LoadData, but only while GameManager.CheckDebug allows it.
		if (Input.GetKeyDown (KeyCode.B) && GameManager.CheckDebug()) {
			LoadData();
		}
	}

	/// <summary>
	/// Per-frame tick called from HomeManager.update rather than by Unity. It forwards to every
	/// furniture item, and each element must carry a HomeItemLogic.
	/// </summary>
	public void update()
	{
		if (floorFurnitureList == null || floorFurnitureList.Length == 0) {
			return;
		}

		foreach (GameObject itemObj in floorFurnitureList) {
			targetLogic = itemObj.GetComponent<HomeItemLogic>();
			targetLogic.update();
		}
	}
	public void Init ()
	{
		// The click handler is bound only when InitUIObject reports that it found "PlusButton".
		if (UIManager.InitUIObject (transform, ref plusButton, "PlusButton")) {
			UIEventListener.Get(plusButton.gameObject).onClick =  ClickPlusButton;
		}

		// A mask assigned in the inspector is kept; otherwise the child named "mask" is looked up.
		if (mask == null) {
			mask = transform.Find ("mask").GetComponent<UISprite>();
		}
		// The mask stays visible until the saved state is exactly "build"; any other stored value,
		// or none, keeps the floor covered.
		if (PlayerPrefs.GetString ("buildingDataState" + floorID) == "build") {
			mask.gameObject.SetActive(false);
		} else {
			mask.gameObject.SetActive(true);
		}
		HomeItemLogic itemLogic = null;
		// Unlike update, there is no null check here; HomeManager.Init replaces a null list with
		// an empty array before calling this.
		foreach (GameObject itemObj in floorFurnitureList) {
			itemLogic = itemObj.GetComponent<HomeItemLogic>();
			itemLogic.Init();
		}
	}

	public void ClickPlusButton (GameObject button)
	{
        // The price comes from the floor's building definition; if floorID has no definition, the
        // click does nothing.
        BuildingDef buildingDef = BuildingConfig.GetDefinition(floorID);
        if (buildingDef != null)
        {
            // If several entries have objectID 111, the last one sets the cost.
            foreach (ItemInfo needItemTemp in buildingDef.createNeedItemList)
            {
                if (needItemTemp.objectID == 111)
                {
                    needMonsey = needItemTemp.num;
                }
            }

            string leftStr1 = LanguageConfig.GetLanguageDefText ("canYouSureExpansionFloor1");
            string leftStr2 = LanguageConfig.GetLanguageDefText ("canYouSureExpansionFloor2");

            // ClickLogic runs on confirm; no cancel callback is passed.
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI (leftStr1 + needMonsey.ToString () + leftStr2, ClickLogic, null, string.Empty);
        }
	}
	private void ClickLogic(GameObject button)
    {
        // Example: money 300 and needMonsey 500 give a shortfall of 200, which
        // GetGemToMoneyNeedGem turns into a gem price that is offered instead of building.
        if (PlayerData.money < needMonsey)
        {
            int needGem = GameSetting.GetGemToMoneyNeedGem(-(PlayerData.money - needMonsey));

            string leftStr1 = LanguageConfig.GetLanguageDefText("gemToMoney1");
            string leftStr2 = LanguageConfig.GetLanguageDefText("gemToMoney2");

            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(leftStr1 + needGem.ToString() + leftStr2, BuyFloorByGem, BuyFloorCancelLogic, string.Empty);
            return;
        }

        // With enough money the cost is paid, the floor is saved as built and the save is written.
        // HomeManager.CreateFloorEvent then updates every floor's mask and plus button for the
        // next stage.
        PlayerData.AddMoney(-needMonsey);

        string visitMessageTip = LanguageConfig.GetLanguageDefText("floorExpansionSuccess");
        GameSetting.uiManager.TanChuTip(visitMessageTip, "normal", false);
        PlayerPrefs.SetString("buildingDataState" + floorID, "build");
        
        SaveLoadData.SavePlayerData();
        GameSetting.uiManager.homeManager.CreateFloorEvent(floorID);
        GameSetting.uiManager.createSystemManager.CheckCreateItemUnlockNewBuilding();
		
        GameSetting.uiManager.ReturnUI (null, string.Empty, false, true);
    }
    /// <summary>
    /// 扩建需要宝石
    /// </summary>
    /// <param name="p_Obj"></param>
    private void BuyFloorByGem(GameObject p_Obj)
    {
        // The shortfall is recomputed from the current money in the same way as in ClickLogic, so
        // money 300 and cost 500 again give 200.
        int needMoney = -(PlayerData.money - needMonsey);
        int needGem = GameSetting.GetGemToMoneyNeedGem(needMoney);

        // With too few gems the dialog closes and control passes to GemNoEnough; nothing is spent.
        if (PlayerData.gem < needGem)
        {
            string visitMessageTip = LanguageConfig.GetLanguageDefText("gemNouEnough");
            GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
            GameSetting.uiManager.GemNoEnough();
           
            return;
        }

        // Gems are exchanged for exactly the shortfall. The floor is not bought here, so the
        // player still has to confirm through ClickPlusButton to pay and build.
        PlayerData.AddMoney(needMoney);
        PlayerData.AddGem(-needGem);
       
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Declining the gem offer only shows the not-enough-money tip.
    /// </summary>
    private void BuyFloorCancelLogic(GameObject p_Obj)
    {
        string visitMessageTip = LanguageConfig.GetLanguageDefText("moneyIsNotEnough");
        GameSetting.uiManager.TanChuTip(visitMessageTip, "normal", false);
    }

	/// <summary>
	/// "floor001" counts as built whatever its saved state. On a built floor each item shows only
	/// when its profile state is "build"; on an unbuilt floor every item is hidden.
	/// </summary>
	public void LoadData()
	{
		if (PlayerPrefs.GetString ("buildingDataState" + floorID) == "build" || floorID == "floor001") {
			if (floorFurnitureList != null && floorFurnitureList.Length > 0) {
				HomeItemLogic itemLogic = null;
				foreach (GameObject itemObj in floorFurnitureList) {
					itemLogic = itemObj.GetComponent<HomeItemLogic>();
					if (itemLogic.itemProfile.buildingState == "build") {
						itemLogic.Reset ("build");
					}
					else{
						itemLogic.Reset ("none");
					}
				}
			}
		} else {
			HomeItemLogic localLogic = null;
			foreach (GameObject itemObj in floorFurnitureList) {
				localLogic = itemObj.GetComponent<HomeItemLogic>();
				localLogic.Reset ("none");
			}
		}
	}
}
