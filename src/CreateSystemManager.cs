/*
 * Keeps a list of buildable-building rows and keeps the village scene in step with which buildings
 * are built. Init fills the NGUI grid with one row for each building whose state is "noBuild" and
 * whose prerequisites are met. CheckCreateItemUnlockNewBuilding adds only the rows that are
 * missing and shows a notice for each. ResetUnlockState and CheckUnlockState read the per-building
 * PlayerPrefs state to show or hide each building, its keeper and its menu button. Init must run
 * before the other list methods, because it creates the list and finds the grid and prefab they
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateSystemManager : MonoBehaviour
{
    /// <summary>
    /// Public static key strings whose values match their own field names, so other classes can
    /// refer to them through this class.
    /// </summary>
    public static string SaveKey_AddYanzhiValue = "SaveKey_AddYanzhiValue";
    public static string SaveKey_AddYanzhiRate = "SaveKey_AddYanzhiRate";

    public static string SaveKey_AddHaoyunValue = "SaveKey_AddHaoyunValue";
    public static string SaveKey_AddHaoyunRate = "SaveKey_AddHaoyunRate";

    public static string SaveKey_AddBiliValue = "SaveKey_AddBiliValue";
    public static string SaveKey_AddBiliRate = "SaveKey_AddBiliRate";

    public static string SaveKey_AddJizhiValue = "SaveKey_AddJizhiValue";
    public static string SaveKey_AddJizhiRate = "SaveKey_AddJizhiRate";

    public static string SaveKey_AddZouweiValue = "SaveKey_AddZouweiValue";
    public static string SaveKey_AddZouweiRate = "SaveKey_AddZouweiRate";

    public static string SaveKey_AddPiqiValue = "SaveKey_AddPiqiValue";
    public static string SaveKey_AddPiqiRate = "SaveKey_AddPiqiRate";

    public static string SaveKey_HotelSleepLessRate = "SaveKey_HotelSleepLessRate";
    public static string SaveKey_ZhiZaoLessRate = "SaveKey_ZhiZaoLessRate";
    public static string SaveKey_LianjinLessRate = "SaveKey_LianjinLessRate";

	/// <summary>
	/// One entry per row on screen. It is used to skip buildings that already have a row and to
	/// refresh every row's costs.
	/// </summary>
	private List<CreateSystemPrefabLogic> m_CreatePrefabList;
	/// <summary>
	/// Loaded from Resources only on the first Init and reused as the template for every row after
	/// that.
	/// </summary>
	private GameObject m_CreateSystemPrefab;
	private Transform m_ScrollView;
	private Transform m_Grid;
	

	void Start () {
		
	}

    void Update()
    {
        // Pressing A at any time runs Init again over the whole profile list.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Init();
        }
    }

	/// <summary>
	/// The list and prefab are created only when null, so calling Init again keeps the existing
	/// rows and appends rows only for qualifying buildings that do not have a row yet.
	/// </summary>
	public void Init(){
		if(m_CreatePrefabList == null)
		{
			m_CreatePrefabList = new List<CreateSystemPrefabLogic>();
		}

		if(m_CreateSystemPrefab == null){
			m_CreateSystemPrefab = (GameObject)Resources.Load("Prefab/CreateSystemPrefab");
		}
		// Both transforms are looked up again on every call and are passed by ref to
		// UIManager.FlushRank for re-sorting.
		m_ScrollView = transform.Find("ScrollView");
		m_Grid = 	transform.Find("ScrollView/Grid");
		foreach(var itemProfile in GameSetting.gameManager.m_BuildingProfileList)
		{
			//1. 查找建筑是否已经建造，如果建造，跳过。
			if(itemProfile.buildingState == "noBuild")
			{
				//2. 检查是否拥有该建筑所需的 建筑条件
				if(CheckUnlockNeddCreateBuilding(itemProfile.def) && !m_CreatePrefabList.Exists(p => p.m_BuildingProfile.buildingID == itemProfile.def.id))
				{
                    //3. 创建UI列表
                    GameObject	itemObj = NGUITools.AddChild(m_Grid.gameObject, m_CreateSystemPrefab);
                    // The row is initialised before Reset receives the profile, and the GameObject
                    // is named after the sprite name.
                    CreateSystemPrefabLogic itemLogic = itemObj.GetComponent<CreateSystemPrefabLogic>();
                    itemLogic.Init(); 
                    itemLogic.Reset(itemProfile); //设置建筑信息
                    itemObj.name = itemProfile.def.spriteName;
                    m_CreatePrefabList.Add(itemLogic);//保存到建筑列表
                    // The grid is re-sorted after each row is added, not just once after the loop.
                    UIManager.FlushRank(ref m_Grid, ref m_ScrollView);//刷新排序
                
				}
			}
		}
	
		// After the list is built, the village objects and buttons are synced for every profile,
		// including buildings with no row.
		ResetUnlockState();
	}

    /// <summary>
    /// Relies on Init having run, since it uses the list, grid and prefab that Init sets. For
    /// example, if building 104 already has a row, ifNotNeedCreate becomes true and 104 is skipped,
    /// even if it still qualifies.
    /// </summary>
    public void CheckCreateItemUnlockNewBuilding()
    {
        bool ifNotNeedCreate = false;
        foreach (var itemProfile in GameSetting.gameManager.m_BuildingProfileList)
        {
            // Reset for each profile so that a match found for one building does not carry over to
            // the next.
            ifNotNeedCreate = false;
            foreach (var itemCreate in m_CreatePrefabList)
            {
                // Matches on the row's stored buildingID against the definition id. The inner loop
                // does not break, so it scans every row.
                if (itemCreate.m_BuildingProfile.buildingID == itemProfile.def.id)
                {
                    ifNotNeedCreate = true;
                }
            }
            // A row is added only when all three hold: the building is not built, its
            // prerequisites are met, and no row exists for it yet.
            if (itemProfile.buildingState == "noBuild" && CheckUnlockNeddCreateBuilding(itemProfile.def) && !ifNotNeedCreate)
            {
                    GameObject itemObj = NGUITools.AddChild(m_Grid.gameObject, m_CreateSystemPrefab);
                    CreateSystemPrefabLogic itemLogic = itemObj.GetComponent<CreateSystemPrefabLogic>();
                    itemLogic.Init();
                    itemLogic.Reset(itemProfile); //设置建筑信息
                    itemObj.name = itemProfile.def.spriteName;
                    m_CreatePrefabList.Add(itemLogic);//保存到建筑列表
                    UIManager.FlushRank(ref m_Grid, ref m_ScrollView);//刷新排序
                    string unlockStr = LanguageConfig.GetLanguageDefText("createSystemUnlockNewBuilding");
                    // The notice joins the localized unlock text, the building's name and the
                    // literal suffix "+e".
                    GameSetting.uiManager.TanChuTip(unlockStr + itemProfile.def.name + "+e");

            }
        }    
    }

    #region - 是否增加建筑 -
    /// <summary>
    /// Returns true when every id in needCreateBuildingList counts as built, and false as soon as
    /// one does not.
    /// </summary>
    public bool CheckUnlockNeddCreateBuilding(BuildingDef p_Building)
    {
        // When createStartLogic contains "buildEquipment" and GameSetting.GetAccessoryIsCreate
        // returns true for it, the building is never offered, whatever its prerequisites.
        if(!string.IsNullOrEmpty(p_Building.createStartLogic) && p_Building.createStartLogic.Contains("buildEquipment") && GameSetting.GetAccessoryIsCreate(p_Building.createStartLogic))
        {
            return false;
        }
        // A building with no prerequisites is always unlocked, unless the check above excludes it.
        if(p_Building.needCreateBuildingList.Count == 0)
        {
            return true;
        }
        bool unlock = false;
        //遍历  需要的建筑Id
        foreach (var itemID in p_Building.needCreateBuildingList)
        {
            // Each prerequisite is checked on its own. One satisfied id does not count for the
            // next one.
            unlock = false;
            //遍历 已经建造的建筑profile
            foreach (var itemProfile in GameSetting.gameManager.m_BuildingProfileList)
            {
                // The in-memory profile counts only when its state is exactly "build".
                if (itemProfile.def.id == itemID && itemProfile.buildingState == "build")
                {
                    unlock = true;
                }
            }
            // If the profile does not show the building as built, the saved "buildingDataState"+id
            // string is checked as well. Example: needs ["103","104"], 103's profile is "build",
            // 104's profile is "noBuild" and its saved state is empty, so the method returns false
            // at 104.
            if(!unlock && itemID == "110" && PlayerPrefs.GetString("buildingDataState110") == "build")
            {
                unlock = true;

            }else if (!unlock && PlayerPrefs.GetString("buildingDataState" + itemID) == "build")
            {
                unlock = true;
            }

            if(!unlock)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region - UI状态 -

    /// <summary>
    /// Re-sorts the grid, then has every row refresh its displayed material costs.
    /// </summary>
    public void UIShowLogic()
    {
        UIManager.FlushRank(ref m_Grid, ref m_ScrollView);//刷新排序
        ResetCailiao();
    }

    public void ResetCailiao()
    {
        // The null check covers calls made before Init has created the list.
        if (m_CreatePrefabList != null && m_CreatePrefabList.Count > 0)
        {
            foreach (var itemPrefab in m_CreatePrefabList)
            {
                itemPrefab.ShowResetLogic();
            }
        }
    }


    #endregion


    #region - 移除建筑逻辑 -
    /// <summary>
    /// Destroys every row's GameObject and then empties the list. The grid is not re-sorted here.
    /// </summary>
    public void RemoveAll()
    {
        if (m_CreatePrefabList == null || m_CreatePrefabList.Count == 0)
        {
            return;
        }

        foreach (var itemPrefab in m_CreatePrefabList)
        {
            NGUITools.Destroy(itemPrefab.gameObject);
        }
        m_CreatePrefabList.Clear();

    }

    /// <summary>
    /// Takes the row out of the tracked list and re-sorts the grid. It does not destroy the row's
    /// GameObject. A null target, or a list that is missing or empty, does nothing.
    /// </summary>
    public void Remove(CreateSystemPrefabLogic l_TargetRemoveLogic){

		if(l_TargetRemoveLogic == null || m_CreatePrefabList == null || m_CreatePrefabList.Count == 0)
		{
			return;
		}
		m_CreatePrefabList.Remove(l_TargetRemoveLogic);
		UIManager.FlushRank(ref m_Grid, ref m_ScrollView);
		

	}
    #endregion

    #region - 重置建筑解锁状态 -
    /// <summary>
    /// Runs CheckUnlockState for every profile in the game manager's list.
    /// </summary>
    public void ResetUnlockState()
    {
        foreach (var itemProfile in GameSetting.gameManager.m_BuildingProfileList)
        {
            CheckUnlockState(itemProfile);
        }
    }

    #endregion

    #region - 检查解锁状态 -
    /// <summary>
    /// Chooses the case from the definition id, but reads the built state from the saved
    /// "buildingDataState"+id string, not from the profile's buildingState. Ids without a case are
    /// ignored.
    /// </summary>
    public void CheckUnlockState(BuildingProfile p_BuildProfile)
    {
        if (p_BuildProfile == null)
        {
            return;
        }

        switch (p_BuildProfile.def.id)
        {
            //冶金 103号建筑
            case "103":
                // When built, the building object turns on, its Diji object turns off, the menu
                // button is shown and furnaceLock is set to true. When not built, all of these are
                // reversed.
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Furnace.gameObject.SetActive(true);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_FurnaceDiji.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.furnaceButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.furnaceLock = true;
                }
                else
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Furnace.gameObject.SetActive(false);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_FurnaceDiji.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.furnaceButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.furnaceLock = false;
                }
                break;
            //藏炼 104号建筑
            case "104":
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_House.gameObject.SetActive(true);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_HouseDiji.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.alchemyButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.alchemyLock = true;


                    GameSetting.gameManager.senceManager.m_VillageManager.m_LianjinMaster.gameObject.SetActive(true);
                    // Building 104 also activates m_LianjinMaster and saves HeroUnlocknpc_004 as
                    // 1. Nothing in this method sets that key back to 0 when the building is not
                    // built.
                    PlayerPrefs.SetInt(("HeroUnlocknpc_004"), 1);
                }
                else
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_House.gameObject.SetActive(false);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_HouseDiji.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.alchemyButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.alchemyLock = false;

                    GameSetting.gameManager.senceManager.m_VillageManager.m_LianjinMaster.gameObject.SetActive(false);
                }
                break;
            //造物 105号建筑
            case "105":
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Pot.gameObject.SetActive(true);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_PotDiji.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.potButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.potLock = true;
                }
                else
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Pot.gameObject.SetActive(false);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_PotDiji.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.potButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.potLock = false;

                }
                break;
            //林场 107号建筑
            case "107":
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    // Buildings 107 and 108 have no Diji object. Instead the building and its
                    // master object are shown or hidden together.
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Forest.gameObject.SetActive(true);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_ForestMaster.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.forestButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.forestLock = true;
                    // This saves HeroUnlocknpc_005 for 107, and 108 saves HeroUnlocknpc_003. As
                    // with 104, neither key is cleared in the not-built branch.
                    PlayerPrefs.SetInt(("HeroUnlocknpc_005"), 1);
                }
                else
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Forest.gameObject.SetActive(false);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_ForestMaster.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.forestButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.forestLock = false;
                }
                break;
            //矿场 108号建筑
            case "108":
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Mine.gameObject.SetActive(true);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_MineMaster.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.mineButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.mineLock = true;
                    PlayerPrefs.SetInt(("HeroUnlocknpc_003"), 1);
                }
                else
                {
                    GameSetting.gameManager.senceManager.m_VillageManager.m_Mine.gameObject.SetActive(false);
                    GameSetting.gameManager.senceManager.m_VillageManager.m_MineMaster.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.mineButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.mineLock = false;
                }
                break;
            //会客厅
            case "110":
                // Building 110 has no scene object to toggle. Only homeButton and homeLock follow
                // its saved state.
                if (PlayerPrefs.GetString("buildingDataState" + p_BuildProfile.def.id) == "build")
                {
                    GameSetting.uiManager.buildingButton.homeButton.gameObject.SetActive(true);
                    GameSetting.uiManager.buildingButton.homeLock = true;
                }
                else
                {
                    GameSetting.uiManager.buildingButton.homeButton.gameObject.SetActive(false);
                    GameSetting.uiManager.buildingButton.homeLock = false;
                }
                break;
            default:
                break;
        }
    }
    #endregion
}
