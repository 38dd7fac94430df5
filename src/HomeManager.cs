/*
 * Owns the four home floors, sets them up, and keeps their masks and plus buttons in line with how
 * many floors are built. Init fills in missing floor IDs and furniture, initialises each floor,
 * and then builds floorList, which update, homeIsCreate and GetHomeItemLogic iterate; none of
 * these work before Init. ShowUILogic reloads every floor and picks the current stage from the
 * saved states of floors 2 to 4. HomeFloorLogic also calls CreateFloorEvent after a floor is
 * bought.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeManager:MonoBehaviour
{
	public HomeFloorLogic floor1;
	public HomeFloorLogic floor2;
	public HomeFloorLogic floor3;
	public HomeFloorLogic floor4;

    [HideInInspector]
    public List<HomeFloorLogic> floorList;
	/// <summary>
	/// Scratch reference reused by the loops; it holds no lasting state.
	/// </summary>
	private HomeItemLogic l_TargetLogic;

	/// <summary>
	/// True as soon as any furniture item on any floor has an active mark, that is, something is
	/// waiting to be collected.
	/// </summary>
	[HideInInspector]
	public bool homeIsCreate
	{
		get 
		{
			foreach (HomeFloorLogic temp in floorList) 
			{
				foreach (GameObject itemObj in temp.floorFurnitureList) {
					l_TargetLogic = itemObj.GetComponent<HomeItemLogic>();
					if(l_TargetLogic.mark.gameObject.activeSelf){
						return true;
					}
				}
			}
			return false;
		}
	}
	void Start()
	{
	}
	
	void Update()
	{
	}

	public void Init ()
	{
		//场景中各层的ID与家具(HomeItemLogic)在编辑器里设定;没有场景时按建筑表补上:会客厅的家具放在一楼
		HomeFloorLogic[] l_Floors = { floor1, floor2, floor3, floor4 };
		for (int i = 0; i < l_Floors.Length; i++) {
			// Empty IDs default by position: index 0 becomes "floor001" and index 3 becomes
			// "floor004".
			if (string.IsNullOrEmpty(l_Floors[i].floorID)) l_Floors[i].floorID = "floor00" + (i + 1);
			if (l_Floors[i].floorFurnitureList == null) l_Floors[i].floorFurnitureList = new GameObject[0];
		}
		// Only floor1 gets automatic furniture, and only when none is assigned. Each definition of
		// type "build" whose needCreateBuildingList contains "110" is matched to a child of floor1
		// with the same name as its id, so that child must exist.
		if (floor1.floorFurnitureList.Length == 0) {
			List<GameObject> l_Furniture = new List<GameObject>();
			foreach (BuildingDef def in BuildingConfig.defs.Values) {
				if (def.type == "build" && def.needCreateBuildingList.Contains("110")) {
					GameObject l_Item = floor1.transform.Find(def.id).gameObject;
					l_Item.GetComponent<HomeItemLogic>().buildingID = def.id;
					l_Furniture.Add(l_Item);
				}
			}
			floor1.floorFurnitureList = l_Furniture.ToArray();
		}
		// The floors are initialised before floorList exists, so Init on a floor must not depend
		// on it.
		floor1.Init();
		floor2.Init();
		floor3.Init();
		floor4.Init();
        floorList = new List<HomeFloorLogic>();
        floorList.Add(floor1);
        floorList.Add(floor2);
        floorList.Add(floor3);
        floorList.Add(floor4);
		// floor4's mask sprite changes once floor002 is saved as built.
		if (PlayerPrefs.GetString ("buildingDataStatefloor002") == "build") {
			floor4.mask.spriteName = "mask_02";
		}
		else{
			floor4.mask.spriteName = "mask_01";
		}
	}

	public void update ()
	{
		foreach (HomeFloorLogic temp in floorList) {
			temp.update();
		}
	}

	public void CreateFloorEvent(string p_FloorId)
	{
		// Each branch names the highest built floor. Floors up to it lose their mask, floors above
		// keep it, and only the next floor shows its plus button: "floor002" unmasks floors 1 and
		// 2 and shows the button on floor3. "floor004" and any unknown ID hide every mask and
		// button.
		if (p_FloorId == "floor001") {
			floor1.mask.gameObject.SetActive(false);
			floor2.mask.gameObject.SetActive(true);
			floor3.mask.gameObject.SetActive(true);
			floor4.mask.gameObject.SetActive(true);
			
			floor1.plusButton.gameObject.SetActive(false);
			floor2.plusButton.gameObject.SetActive(true);
			floor3.plusButton.gameObject.SetActive(false);
			floor4.plusButton.gameObject.SetActive(false);
		}
		else if(p_FloorId == "floor002"){
			floor1.mask.gameObject.SetActive(false);
			floor2.mask.gameObject.SetActive(false);
			floor3.mask.gameObject.SetActive(true);
			floor4.mask.gameObject.SetActive(true);
			
			floor1.plusButton.gameObject.SetActive(false);
			floor2.plusButton.gameObject.SetActive(false);
			floor3.plusButton.gameObject.SetActive(true);
			floor4.plusButton.gameObject.SetActive(false);
		}
		else if(p_FloorId == "floor003"){
			floor1.mask.gameObject.SetActive(false);
			floor2.mask.gameObject.SetActive(false);
			floor3.mask.gameObject.SetActive(false);
			floor4.mask.gameObject.SetActive(true);
			
			floor1.plusButton.gameObject.SetActive(false);
			floor2.plusButton.gameObject.SetActive(false);
			floor3.plusButton.gameObject.SetActive(false);
			floor4.plusButton.gameObject.SetActive(true);
		}
		else if(p_FloorId == "floor004"){
			floor1.mask.gameObject.SetActive(false);
			floor2.mask.gameObject.SetActive(false);
			floor3.mask.gameObject.SetActive(false);
			floor4.mask.gameObject.SetActive(false);
			
			floor1.plusButton.gameObject.SetActive(false);
			floor2.plusButton.gameObject.SetActive(false);
			floor3.plusButton.gameObject.SetActive(false);
			floor4.plusButton.gameObject.SetActive(false);
		}
		else{
			floor1.mask.gameObject.SetActive(false);
			floor2.mask.gameObject.SetActive(false);
			floor3.mask.gameObject.SetActive(false);
			floor4.mask.gameObject.SetActive(false);
			
			floor1.plusButton.gameObject.SetActive(false);
			floor2.plusButton.gameObject.SetActive(false);
			floor3.plusButton.gameObject.SetActive(false);
			floor4.plusButton.gameObject.SetActive(false);
		}
	}

	public void ShowUILogic()
	{
		floor1.LoadData();
		floor2.LoadData();
		floor3.LoadData();
		floor4.LoadData();
		// The stage comes from the saved states of floors 2 to 4 only. Example: with floor002 and
		// floor003 built but not floor004, the stage is "floor003".
		if (PlayerPrefs.GetString ("buildingDataStatefloor002") != "build") {
			CreateFloorEvent("floor001");
		} else if (PlayerPrefs.GetString ("buildingDataStatefloor003") != "build") {
			CreateFloorEvent("floor002");
		} else if (PlayerPrefs.GetString ("buildingDataStatefloor004") != "build") {
			CreateFloorEvent("floor003");
		} else {
			CreateFloorEvent("floor004");
		}
	}

	/// <summary>
	/// 根据物品id取得到界面该项物品
	/// </summary>
	/// <param name="p_ID"></param>
	/// <returns></returns>
	public HomeItemLogic GetHomeItemLogic(string p_ID)
	{
		// Floors are searched in list order and the first item with a matching buildingID is
		// returned; null if there is none.
		foreach (HomeFloorLogic temp in floorList) 
		{
			foreach (GameObject itemObj in temp.floorFurnitureList) {
				l_TargetLogic = itemObj.GetComponent<HomeItemLogic>();
				if(l_TargetLogic.buildingID == p_ID){
					return l_TargetLogic;
				}
			}
		}
		return null;
	}
}
