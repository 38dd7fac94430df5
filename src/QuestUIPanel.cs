/*
 * Owns every quest marker under this transform and decides together which ones are visible. Init
 * creates a default set of markers if the root has no children. It then sorts the QuestUILogic
 * children by filterType: Close markers go to questUILogicList for events, and the rest go to
 * otherUILogicList for building status. ChangeShowType evaluates event markers first, so a status
 * marker stays hidden whenever an event marker for the same building is shown. The remaining
 * methods look up markers by questMarkShowID or event ID to bind, clear, flag or click them.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestUIPanel : MonoBehaviour
{
    [HideInInspector]
    public List<QuestUILogic> questUILogicList;

    [HideInInspector]
    public List<QuestUILogic> otherUILogicList;

    /// <summary>
    /// Building types whose event markers were shown in the last ChangeShowType call; rebuilt on
    /// every call.
    /// </summary>
    List<BuildingType> TiggerEventBuildingTypeList;

    Vector3 newPos;
    /// <summary>
    /// Only event markers are repositioned; markers in otherUILogicList are not updated here.
    /// </summary>
    public void update()
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            item.update();
        }
    }

    public void Init()
    {
        questUILogicList = new List<QuestUILogic>();
        otherUILogicList = new List<QuestUILogic>();
        TiggerEventBuildingTypeList = new List<BuildingType>();
        // Defaults must be created before the loop below so that the loop picks them up as
        // children.
        if (transform.childCount == 0)
        {
            CreateSceneQuestMark();
        }
        QuestUILogic q;
        foreach (Transform item in transform)
        {
            q = item.GetComponent<QuestUILogic>();
            if (q != null && q.filterType == QuestFilterType.Close)
            {
                AddQuestUI(item.gameObject);
            }
            else if (q != null)
            {
                AddOtherUI(item.gameObject);
            }
        }
        // Starts with the Close view, which hides markers and closes all button tips.
        ChangeShowType(QuestUIType.Close);
    }

    /// <summary>
    /// 场景里摆在 QuestMarkRoot 下的任务标记（编辑器里设置 questMarkShowID、questType、returnBackUIType、filterType）不存在时，
    /// 按代码与事件表用到的位置补上：地牢 2000；旅馆 101、铁匠铺 102、商店 106 在村庄里与建筑里各一个；村庄里各建筑的提示标记
    /// </summary>
    void CreateSceneQuestMark()
    {
        AddSceneQuestMark("2000", QuestUIType.Dilao, BuildingType.Dilao, QuestFilterType.Close);
        AddSceneQuestMark("101", QuestUIType.Village, BuildingType.Hotel, QuestFilterType.Close);
        AddSceneQuestMark("101", QuestUIType.Hotel, BuildingType.Hotel, QuestFilterType.Close);
        AddSceneQuestMark("102", QuestUIType.Village, BuildingType.Tiejiang, QuestFilterType.Close);
        AddSceneQuestMark("102", QuestUIType.Tiejiang, BuildingType.Tiejiang, QuestFilterType.Close);
        AddSceneQuestMark("106", QuestUIType.Village, BuildingType.Shop, QuestFilterType.Close);
        AddSceneQuestMark("106", QuestUIType.Shop, BuildingType.Shop, QuestFilterType.Close);
        AddSceneQuestMark("106", QuestUIType.Village, BuildingType.Shop, QuestFilterType.ShopHasHero);
        AddSceneQuestMark("102", QuestUIType.Village, BuildingType.Tiejiang, QuestFilterType.ZhizaoIsComplete);
        AddSceneQuestMark("104", QuestUIType.Village, BuildingType.Lianjin, QuestFilterType.LianjinIsComplete);
        AddSceneQuestMark("103", QuestUIType.Village, BuildingType.Furnace, QuestFilterType.YaojiangIsComplete);
        AddSceneQuestMark("105", QuestUIType.Village, BuildingType.Pot, QuestFilterType.LianjinYaojiangIsComplete);
        AddSceneQuestMark("108", QuestUIType.Village, BuildingType.Mine, QuestFilterType.KuangIsFull);
        AddSceneQuestMark("107", QuestUIType.Village, BuildingType.Forest, QuestFilterType.ForestIsFull);
        AddSceneQuestMark("110", QuestUIType.Village, BuildingType.Home, QuestFilterType.HomeIsCreate);
    }

    void AddSceneQuestMark(string p_ShowID, QuestUIType p_QuestType, BuildingType p_BackType, QuestFilterType p_FilterType)
    {
        // Names the object after the view type for plain markers and after the filter otherwise,
        // for example "Village101" or "ShopHasHero106".
        GameObject mark = new GameObject((p_FilterType == QuestFilterType.Close ? p_QuestType.ToString() : p_FilterType.ToString()) + p_ShowID);
        mark.transform.parent = transform;
        mark.AddComponent<UISprite>();
        QuestUILogic q = mark.AddComponent<QuestUILogic>();
        q.questMarkShowID = p_ShowID;
        q.questType = p_QuestType;
        q.returnBackUIType = p_BackType;
        q.filterType = p_FilterType;
        // ShowQuestMark lets these markers raise their alpha to 1 whenever CheckShowType shows
        // them.
        q.ShowQuestMark = true;
    }

    public void AddQuestUI(GameObject p_AddObj)
    {
        if (p_AddObj != null)
        {
            p_AddObj.GetComponent<QuestUILogic>().Init(null);
            questUILogicList.Add(p_AddObj.GetComponent<QuestUILogic>());
        }
    }

    public void AddOtherUI(GameObject p_AddObj)
    {
        if (p_AddObj != null)
        {
            p_AddObj.GetComponent<QuestUILogic>().Init(null);
            otherUILogicList.Add(p_AddObj.GetComponent<QuestUILogic>());
        }
    }

    /// <summary>
    /// Returns true if at least one event marker was shown for the view. While SkipEvent is set,
    /// every event marker is hidden instead.
    /// </summary>
    public bool ChangeShowType(QuestUIType p_ChangeUIType)
    {
        int showOtherCount = 0;
        TiggerEventBuildingTypeList.Clear();
        foreach (QuestUILogic item in questUILogicList)
        {
            if (GameSetting.uiManager.SkipEvent)
            {
                item.CheckShowType(QuestUIType.Close);
            }
            else if (item.CheckShowType(p_ChangeUIType))
            {
                TiggerEventBuildingTypeList.Add(item.returnBackUIType);
            }
        }
        foreach (QuestUILogic item in otherUILogicList)
        {
            showOtherCount = 0;
            foreach (BuildingType bt in TiggerEventBuildingTypeList)
            {
                if (item.returnBackUIType == bt)
                {
                    showOtherCount++;
                }
            }
            // Each status marker is hidden first and then re-checked only if no shown event marker
            // shares its building. Example: a shown Shop event marker keeps the ShopHasHero marker
            // for Shop hidden.
            item.CheckShowType(QuestUIType.Close);
            if (showOtherCount == 0)
            {
                item.CheckShowType(p_ChangeUIType);
            }
        }

        if (p_ChangeUIType == QuestUIType.Close) {
            GameSetting.uiManager.buttonTipsManager.CloseAll();
        }

        if (TiggerEventBuildingTypeList.Count > 0)
        {
            return true;
        }
        else {
        
            return false;
        }
    }

    public void ClearAllQuestMark() {
        foreach (QuestUILogic item in questUILogicList)
        {
            item.Clear();
        }
    }

    /// <summary>
    /// Only the first marker with this ID decides the result, even though IDs such as "101" are
    /// shared by a village marker and a building marker.
    /// </summary>
    public bool CheckQuestMarkIsEmpty(string p_ShowTypeID)
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.questMarkShowID == p_ShowTypeID) {
                if (item.questID == 0)
                {
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        Debug.LogError("找不到指定任务图标 showID:" + p_ShowTypeID.ToString());
        return false;
    }

    /// <summary>
    /// Flags only the first matching marker.
    /// </summary>
    public void SetOneClickMark(string p_TargetMarkID)
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.questMarkShowID == p_TargetMarkID)
            {
                item.oneClickShow = true;
                return;
            }
        }
    }

    /// <summary>
    /// Every marker with this ID is assigned the event, so "101" binds both its village and hotel
    /// markers. Markers already bound keep their old event.
    /// </summary>
    public void SetQuestMark(string p_ShowTypeID, int p_EventID)
    {
        bool finded = false;
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.questMarkShowID == p_ShowTypeID)
            {
                item.questID = p_EventID;
                finded = true;
            }
        }
        if (!finded) {
            Debug.LogError("找不到指定任务图标 showID:" + p_ShowTypeID.ToString() + " eventID:" + p_EventID.ToString());
        }

    }

    /// <summary>
    /// Clicks the first visible (alpha above 0) marker whose ID matches the dungeon number; passing
    /// this panel as the button has no effect on ClickQuestMark.
    /// </summary>
    public bool ClickDilaoFindQuestMark(int p_DilaoID)
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.questMarkShowID == p_DilaoID.ToString() && item.questIcon.alpha > 0)
            {
                item.ClickQuestMark(this.gameObject);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passing 0 would clear every unbound marker too, since unbound markers hold questID 0.
    /// </summary>
    public void ClearEvent(int p_EventID)
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.questID == p_EventID)
            {
                item.Clear();
            }
        }
    }

    /// <summary>
    /// Looks only at event markers, and counts one as visible only when its alpha is above 0.5.
    /// </summary>
    public bool CheckQuestIsShow(QuestUIType p_ShowType,BuildingType p_BuildintType)
    {
        foreach (QuestUILogic item in questUILogicList)
        {
            if (item.returnBackUIType == p_BuildintType && item.questType == p_ShowType && item.questIcon.alpha >0.5f)
            {
                return true;
            }
        }
        return false;
    }
}
