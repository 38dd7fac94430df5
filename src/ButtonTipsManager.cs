/*
 * Keeps every registered ButtonTipLogic by object name and shows or hides their hint bubbles
 * together. Init must run before any button registers, and CloseAll and EnableButton also assume
 * it has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 按钮管理关闭
/// </summary>
public class ButtonTipsManager
{
    /// <summary>
    /// 按钮上面的逻辑
    /// </summary>
    public Dictionary<string, ButtonTipLogic> m_ButtonTipLogicList;


    public ButtonTipsManager()
    {

    }

    public void Init()
    {
        m_ButtonTipLogicList = new Dictionary<string, ButtonTipLogic>();
    }

    /// <summary>
    /// 添加键值
    /// </summary>
    /// <param name="p_Key">唯一键.</param>
    /// <param name="p_Logic">逻辑.</param>
    public void AddButtonLogic(string p_Key, ButtonTipLogic p_Logic)
    {
        if (m_ButtonTipLogicList == null)
        {
            Debug.LogError("模块未初始化!");
            return;
        }
        if (p_Logic == null)
        {
            Debug.LogError("模块未初始化!");
            return;
        }
        // The first button registered under a name wins. A later one with the same object name is
        // logged and ignored, so it never receives hints.
        if (!m_ButtonTipLogicList.ContainsKey(p_Key))
        {
            m_ButtonTipLogicList.Add(p_Key, p_Logic);
        }
        else
        {
            Debug.LogError("已有重复KEY值:" + p_Key);
        }

    }

    /// <summary>
    /// 关闭所有按钮框
    /// </summary>
    public void CloseAll()
    {
        foreach (var item in m_ButtonTipLogicList.Values)
        {
            item.SetTipActive(false);
            // Clearing jumpEventLogic means no button keeps a link to the earlier quest.
            item.jumpEventLogic = null;
        }
    }

    /// <summary>
    /// 开启某个按钮提示框
    /// </summary>
    /// <param name="p_QuestLogic">任务逻辑.</param>
    /// <param name="p_Text">提示文字.</param>
    /// <param name="p_DilaoID">地牢ID.</param>
    public void EnableButton(QuestUILogic p_QuestLogic, string p_Text, int p_DilaoID = 0)
    {
        // Bubbles that do not match stay as they are, so a caller wanting a single hint calls
        // CloseAll first. Buttons match on returnBackUIType, and a Dilao button also needs DilaoID
        // equal to p_DilaoID. With the default 0, no Dilao button that has an id is chosen, while
        // every other matching button is enabled.
        foreach (var item in m_ButtonTipLogicList.Values)
        {
            //先判断类型
            if (item.ButtonBuildingType == p_QuestLogic.returnBackUIType)
            {
                //是否该按钮的地牢等于这个入参内地牢
                if (item.ButtonBuildingType == BuildingType.Dilao && item.DilaoID == p_DilaoID)
                {
                    item.SetTipActive(true);
                    item.SetTipLabel(p_Text);
                    item.ResetDilaoComplete();
                    item.jumpEventLogic = p_QuestLogic;
                }
                else if (item.ButtonBuildingType != BuildingType.Dilao)
                {
                    item.SetTipActive(true);
                    item.SetTipLabel(p_Text);
                    item.jumpEventLogic = p_QuestLogic;

                }
            }

        }

    }



}
