/*
 * Runs the panel where a hero is sent to one of four jobs. Init binds the four bars and the two
 * buttons and registers the panel hidden. ShowWorkUI opens it for a hero and stores the callback.
 * Clicking a bar calls ClickChildEvent, which records the selection and highlights it. Confirm
 * passes the selected job's definition to the callback and closes the panel, and cancel only
 * closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkUIManager : MonoBehaviour {

    GameObject confirmButton;//确定按钮
    GameObject canecelButton;//取消按钮
    WorkUIPrefabLogic currenWorkLogic;//选中的是那个工作

    WorkUIPrefabLogic work1;
    WorkUIPrefabLogic work2;
    WorkUIPrefabLogic work3;
    WorkUIPrefabLogic work4;
    List<WorkUIPrefabLogic> workPrefabList;

    UILabel titleLabel;

    //选择工作后回掉的函数
    public delegate void WorkDelegate(WorkInfoDef work);
    /// <summary>
    /// Set by ShowWorkUI; ClickConfirmButton calls it without a null check, so the panel is meant
    /// to be opened through ShowWorkUI.
    /// </summary>
    WorkDelegate finishEvent;


    /// <summary>
    /// Each bar's Init looks up WorkInfoConfig, so WorkInfoConfig.Load has to run before this.
    /// </summary>
    public void Init()
    {
        workPrefabList = new List<WorkUIPrefabLogic>();
        work1 = transform.Find("ClickBar1").GetComponent<WorkUIPrefabLogic>();
        work2 = transform.Find("ClickBar2").GetComponent<WorkUIPrefabLogic>();
        work3 = transform.Find("ClickBar3").GetComponent<WorkUIPrefabLogic>();
        work4 = transform.Find("ClickBar4").GetComponent<WorkUIPrefabLogic>();
        // 编辑器里设置的固定量（场景不在此）
        work1.workID = EnumType.WorkInfoID.Work1;
        work2.workID = EnumType.WorkInfoID.Work2;
        work3.workID = EnumType.WorkInfoID.Work3;
        work4.workID = EnumType.WorkInfoID.Work4;

        titleLabel = transform.Find("titleLabel").GetComponent<UILabel>();
        workPrefabList.Add(work1);
        workPrefabList.Add(work2);
        workPrefabList.Add(work3);
        workPrefabList.Add(work4);

        foreach (var p_Prefab in workPrefabList)
        {
            p_Prefab.Init();
        }

        confirmButton = transform.Find("ConfirmButton").gameObject;
        canecelButton = transform.Find("CancelButton").gameObject;

        UIEventListener.Get(confirmButton).onClick = ClickConfirmButton;
        UIEventListener.Get(canecelButton).onClick = ClickCancelButton;

        finishEvent = null;

        // Registers the panel as a second-level UI in the hidden state.
        GameSetting.uiManager.SendUIState(this.gameObject, EnumType.UILayerType.TwoLevelUI, false, false);
    }

    /// <summary>
    /// Title is the hero's name followed by the localized go-to-work text.
    /// </summary>
    void Reset(HeroProfile p_WorkHeroProfile)
    {
        string goText = LanguageConfig.GetLanguageDefText("heroGotoWork");
        titleLabel.text =  p_WorkHeroProfile.def.heroName + goText;

        foreach(var p_Prefab in workPrefabList)
        {
            p_Prefab.Reset(p_WorkHeroProfile);
        }
    }

    /// <summary>
    /// The selection is kept between openings, because neither ShowWorkUI nor Reset clears it.
    /// </summary>
    public void ClickConfirmButton(GameObject button)
    {
        if (currenWorkLogic == null)
        {
            //弹出提示
			string mes = LanguageConfig.GetLanguageDefText("selectAWorkingPlan");
			GameSetting.uiManager.TanChuTip(mes,"normal",false);
            return;
        }

        finishEvent(currenWorkLogic.workDef);

        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Exactly one bar ends up highlighted; a prefab not in the list leaves none selected.
    /// </summary>
    public void ClickChildEvent(WorkUIPrefabLogic p_ClickPrefab)
    {
        currenWorkLogic = null;
        foreach (var p_Prefab in workPrefabList)
        {
            if (p_Prefab == p_ClickPrefab)
            {
                currenWorkLogic = p_Prefab;
                p_Prefab.IsClickEffect(true);
            }
            else
            {
                p_Prefab.IsClickEffect(false);
            }
        }
    }

    public void ShowWorkUI(HeroProfile p_WorkHeroProfile, WorkDelegate p_FinishEvent)
    {
        // Null hero or callback leaves the panel closed and the previous callback in place.
        if (p_WorkHeroProfile == null || p_FinishEvent == null)
        {
            return;
        }
        
        GameSetting.uiManager.SendUIState(this.gameObject, EnumType.UILayerType.TwoLevelUI, true, false);
        Reset(p_WorkHeroProfile);
        this.finishEvent = p_FinishEvent;
    }

    /// <summary>
    /// Closes without invoking the callback.
    /// </summary>
    public void ClickCancelButton(GameObject button)
    {
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

}
