/*
 * One piece of home furniture that, once built, gathers time and shows a collectable mark when
 * giveItemTimeInterval is reached; clicking the mark rolls the drop list and grants items. Init
 * links the object to its BuildingDef and to the matching BuildingProfile from
 * GameSetting.gameManager, and it must run before update, which HomeFloorLogic calls every frame.
 * Holding a press opens the item-info panel after a short delay and refreshes it about once a
 * second until release. currentTime is the shared counter: Init restores it from PlayerPrefs,
 * update adds to it and ClickMark resets it.
 */
using System;
using UnityEngine;

public class HomeItemLogic : MonoBehaviour
{
	/// <summary>
	/// 对应doc/table/HomeItem中的id属性
	/// </summary>
	public String buildingID;
	private BuildingDef buildingDef;

	/// <summary>
	/// 物品片
	/// </summary>
	[HideInInspector]
	public UISprite itemSprite;
	/// <summary>
	/// 物品数据
	/// </summary>
	[HideInInspector]
	public BuildingProfile itemProfile;

    [HideInInspector]
    public float currentTime;
	/// <summary>
	/// 标签
	/// </summary>
	public UISprite mark;
    /// <summary>
    /// 显示详情使用的时间
    /// </summary>
    private float m_PressTime;
    /// <summary>
    /// Set once the info panel has opened during the current press; cleared on both press and
    /// release.
    /// </summary>
    private bool isShow = false;
    /// <summary>
    /// 搬运工作间的时间相关
    /// </summary>
    private int uiWaitTime;
    /// <summary>
    /// How long a press must last before the info panel first appears.
    /// </summary>
    private float m_WaitTiem = 0.1f;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G) && GameManager.CheckDebug())
        {
            // Debug key G fills the timer, so the mark appears on the next update.
            currentTime = itemProfile.def.giveItemTimeInterval;
        }
    }
    public void update()
    {
        // A positive m_PressTime means a press is in progress; -1 after Init and 0 after release
        // both turn this block off.
        if (m_PressTime > 0 && Time.time > m_PressTime)
        {
            // Remaining time shown in the panel, truncated: an interval of 60 and a currentTime of
            // 45.7 show 14.
            uiWaitTime = (int)(itemProfile.def.giveItemTimeInterval - currentTime);
            if (!isShow)
            {
                // The first opening passes true; the refreshes that follow pass false.
                GameSetting.uiManager.itemInfoUI.Init(buildingDef, uiWaitTime, transform.localPosition, true);
            }
            else
            {
                GameSetting.uiManager.itemInfoUI.Init(buildingDef, uiWaitTime, transform.localPosition, false);
            }
            isShow = true;
            // While the press is held, the next refresh is scheduled one second later.
            m_PressTime = Time.time + 1.0f;
        }

		// Items without a drop key stop here, and so does any item whose mark is already up, so
		// the timer pauses until the mark is collected.
		if (string.IsNullOrEmpty(buildingDef.dropItemKey) || mark.gameObject.activeSelf == true) {
			return;
		}
		// Unbuilt items, and intervals below one, never add time.
		if (itemProfile == null || itemProfile.buildingState != "build" || buildingDef.giveItemTimeInterval < 1) {
			return;
		}
		currentTime += Time.deltaTime;
		// Once the interval is reached the mark is shown, and the check above then stops further
		// counting.
		if(currentTime >= itemProfile.def.giveItemTimeInterval && mark.gameObject.activeInHierarchy == false)
		{
			ShowHideMark (true);
		}
    }

	/// <summary>
	/// 初始化物品
	/// </summary>
	public void Init ()
	{
		itemSprite = GetComponent<UISprite> ();
		buildingDef = BuildingConfig.GetDefinition (buildingID);
        m_PressTime = -1;
		UIEventListener.Get (gameObject).onPress = OnPress;
		// The whole profile list is scanned; if several profiles share this buildingID, the last
		// match is kept.
		foreach (BuildingProfile thisProfile in GameSetting.gameManager.m_BuildingProfileList) {
			if (thisProfile.buildingID == buildingID) {
				this.itemProfile = thisProfile;
			}
		}
		// Without a profile the item keeps its current visibility and its mark gets no click
		// handler.
		if (itemProfile == null) {
			Debug.LogError ("未找到建筑：" + buildingID);
			return;
		}

		// The sprite starts hidden and is shown below only for built items.
		if (itemSprite != null) {
			itemSprite.gameObject.SetActive(false);
		}

		if (mark != null) {
			UIEventListener.Get(mark.gameObject).onClick = ClickMark;
		
			ShowHideMark(false);
		}

		if (itemProfile.buildingState == "build") {
			itemSprite.gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(buildingDef.dropItemKey)) {
				// The saved timer is read from a key per definition id, then the gap since the
				// shared "HomeItemTime" stamp is added: a saved 20 and a gap of 100 give 120.
				currentTime = PlayerPrefs.GetFloat("HomeItemTime" + itemProfile.def.id);
				if (!string.IsNullOrEmpty (PlayerPrefs.GetString ("HomeItemTime")) && long.Parse (PlayerPrefs.GetString ("HomeItemTime")) > 0) {
					int leveTime = (int)(GameSetting.GetSystemTime() - long.Parse(PlayerPrefs.GetString ("HomeItemTime")));
					currentTime += leveTime;
					// A negative total rewrites the stamp with the current system time;
					// currentTime itself stays negative.
					if (currentTime < 0) {
						PlayerPrefs.SetString ("HomeItemTime", GameSetting.GetSystemTime ().ToString ());
					}
					if (currentTime < itemProfile.def.giveItemTimeInterval) {
					} 
				}
				else if(mark != null){
				}
			}
			else{
			}
		} else {
			// Unbuilt items start counting from zero.
			currentTime = 0;
			if (mark != null) {
			}
		}
	}

	/// <summary>
	/// 显示隐藏标记
	/// </summary>
	/// <param name="p_State"></param>
	public void ShowHideMark (bool p_State)
	{
		if (mark != null) {
			mark.gameObject.SetActive (p_State);
			if (p_State) {
			}
		}
	}
    /// <summary>
    /// 收集物品
    /// </summary>
    /// <param name="button"></param>
    public void ClickMark(GameObject button)
    {
        ShowHideMark(false);
        currentTime = 0;

		int p_dropItemID = 0;
		int l_ClickCreateNum = itemProfile.def.clickCreateItemNum;
		// A clickCreateItemNum of zero or less is treated as 1 and logged as an error.
		if (l_ClickCreateNum <= 0) {
			l_ClickCreateNum = 1;
			Debug.LogError ("制造物品出错:" + itemProfile.def.name);
		}
		for (int i = 0; i < l_ClickCreateNum; i++) {
			p_dropItemID = DropListConfig.RandomDropList (DropListConfig.GetDefinition (itemProfile.def.dropItemKey));
			// A roll that returns zero or less falls back to item 10001.
			if (p_dropItemID <= 0) {
				p_dropItemID = 10001;
			}
            GameSetting.uiManager.dropItemManager.CreateDropItem(p_dropItemID, gameObject, "home", true);
            KuangPrefabLogic.SendBuyKuangSound();
            // Each pass spawns a drop effect, plays a sound and adds one of the rolled item to the
            // player's items.
            PlayerData.Additem(p_dropItemID, 1, false, string.Empty);
		}

        GameSetting.uiManager.loadingManager.saveWaitTime = 0f;
    }

	/// <summary>
	/// Only the sprite changes: "build" and "create" show it, any other value hides it. The timer
	/// and the mark are left as they are.
	/// </summary>
	public void Reset (string p_ResetState)
	{
		if (p_ResetState == "build") {
			itemSprite.gameObject.SetActive(true);
		}
		else if(p_ResetState == "create"){		
			itemSprite.gameObject.SetActive(true);
		}
		else{	
			itemSprite.gameObject.SetActive(false);
		}
	}
    /// <summary>
    /// Press handler bound in Init. Pressing schedules the panel m_WaitTiem later; releasing closes
    /// the panel if it was shown and stops the refreshes.
    /// </summary>
    public void OnPress(GameObject button, bool isDown)
    {
        if (isDown)
        {
            isShow = false;
            m_PressTime =Time.time + m_WaitTiem;
        }
        else
        {
            if (isShow)
            {
                GameSetting.uiManager.itemInfoUI.CloseItemInfo(true);
            }

            m_PressTime = 0;
            isShow = false;
        }
    }
}
