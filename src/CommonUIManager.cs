/*
 * Runs one shared second-level dialog in three states: confirm, notice and wait. Each show records
 * the callbacks, bumps m_ShowIndex and claims UIManager.m_TwoLevelUI. update watches that field to
 * notice when other code took the slot, hides the dialog once scaling has stopped, and counts down
 * the wait state. After a callback runs, the dialog is closed only if the index is unchanged, so a
 * callback that opened a new dialog keeps it.
 */
using UnityEngine;

/// <summary>
/// 通用弹窗(二级UI)：
/// common  确认框(确定/取消)
/// common2 提示框(只有确定)
/// common3 等待框(无按钮,超时回调)
/// 点击按钮先执行回调,回调中没有关闭或重新打开弹窗时自动关闭
/// </summary>
public class CommonUIManager : MonoBehaviour
{
    public static string zfCommonState = "common";     //传给支付SDK的附加参数

    public AnimationCurve effectCurve;                  //ui缩放效果曲线

    [HideInInspector]
    public Transform commonConfirmUI;
    [HideInInspector]
    public string commonState = "none";                 //none / common / common2 / common3

    private UILabel m_TextLabel;
    private GameObject m_OkButton;
    private GameObject m_CancelButton;
    private GameObject m_AdMark;                        //广告类弹窗在确定按钮上显示广告标记

    private UIEventListener.VoidDelegate m_OkEvent;
    private UIEventListener.VoidDelegate m_CancelEvent;
    private UIEventListener.VoidDelegate m_TimeOutEvent;
    private float m_WaitTime;
    private int m_ShowIndex;                            //每次打开弹窗加一,用于判断回调中是否打开了新弹窗

    public void Init()
    {
        commonConfirmUI = transform.Find("CommonConfirmUI");
        m_TextLabel = commonConfirmUI.Find("Label").GetComponent<UILabel>();
        m_OkButton = commonConfirmUI.Find("OkButton").gameObject;
        m_CancelButton = commonConfirmUI.Find("CancelButton").gameObject;
        m_AdMark = commonConfirmUI.Find("OkButton/AdMark").gameObject;
        UIEventListener.Get(m_OkButton).onClick = ClickOkButton;
        UIEventListener.Get(m_CancelButton).onClick = ClickCancelButton;
        commonState = "none";
        commonConfirmUI.gameObject.SetActive(false);
    }

    public void update()
    {
        UIManager l_UIManager = GameSetting.uiManager;
        //弹窗被其他逻辑关闭(ReturnUI等)
        if (commonState != "none" && l_UIManager.m_TwoLevelUI != commonConfirmUI.gameObject)
        {
            ClearState();
        }
        //关闭效果结束后隐藏
        if (commonState == "none" && commonConfirmUI.gameObject.activeSelf && !l_UIManager.m_IsScaling
            && l_UIManager.m_TwoLevelUI != commonConfirmUI.gameObject)
        {
            commonConfirmUI.gameObject.SetActive(false);
        }
        if (commonState == "common3")
        {
            m_WaitTime -= Time.deltaTime;
            if (m_WaitTime <= 0)
            {
                int l_Index = m_ShowIndex;
                // The event is cleared before it runs, so it fires once even if it opens another
                // wait box.
                UIEventListener.VoidDelegate l_Event = m_TimeOutEvent;
                m_TimeOutEvent = null;
                if (l_Event != null)
                {
                    l_Event(commonConfirmUI.gameObject);
                }
                if (l_Index == m_ShowIndex && commonState == "common3")
                {
                    FinishCommon();
                }
            }
        }
    }

    /// <summary>
    /// 确认框
    /// </summary>
    public void ShowCommonConfirmUI(string p_Text, UIEventListener.VoidDelegate p_OkEvent, UIEventListener.VoidDelegate p_CancelEvent = null, string p_Type = "")
    {
        ShowCommon("common", p_Text, p_OkEvent, p_CancelEvent, true, p_Type);
    }

    /// <summary>
    /// 提示框,只有一个确定按钮
    /// </summary>
    public void ShowCommonConfirmUI2(string p_Text, UIEventListener.VoidDelegate p_OkEvent = null)
    {
        ShowCommon("common2", p_Text, p_OkEvent, null, false, string.Empty);
    }

    /// <summary>
    /// 等待框,p_WaitTime秒后执行p_TimeOutEvent
    /// </summary>
    public void ShowCommonConfirmUI3(string p_Text, UIEventListener.VoidDelegate p_TimeOutEvent, float p_WaitTime)
    {
        // ShowCommon clears m_TimeOutEvent and turns the OK button on, so both are set after it.
        ShowCommon("common3", p_Text, null, null, false, string.Empty);
        m_OkButton.SetActive(false);
        m_TimeOutEvent = p_TimeOutEvent;
        m_WaitTime = p_WaitTime;
    }

    void ShowCommon(string p_State, string p_Text, UIEventListener.VoidDelegate p_OkEvent, UIEventListener.VoidDelegate p_CancelEvent, bool p_ShowCancel, string p_Type)
    {
        UIManager l_UIManager = GameSetting.uiManager;
        GameObject l_Dialog = commonConfirmUI.gameObject;
        // Another second-level UI is hidden without effect before the dialog takes its place.
        if (l_UIManager.m_TwoLevelUI != null && l_UIManager.m_TwoLevelUI != l_Dialog)
        {
            UIManager.SetObjectInvisible(l_UIManager.m_TwoLevelUI);
        }
        m_ShowIndex++;
        commonState = p_State;
        m_OkEvent = p_OkEvent;
        m_CancelEvent = p_CancelEvent;
        m_TimeOutEvent = null;
        m_TextLabel.text = p_Text;
        m_OkButton.SetActive(true);
        m_CancelButton.SetActive(p_ShowCancel);
        // The ad mark shows only for these three p_Type values.
        m_AdMark.SetActive(p_Type == "adZhizao" || p_Type == "adDilao" || p_Type == "workAD");
        ScaleEffectManager.StartScaleEffect("MaxScaleIsFinish", l_Dialog, true);
        l_UIManager.m_TwoLevelUI = l_Dialog;
    }

    void ClickOkButton(GameObject p_Button)
    {
        ClickButtonLogic(m_OkEvent, p_Button);
    }

    void ClickCancelButton(GameObject p_Button)
    {
        ClickButtonLogic(m_CancelEvent, p_Button);
    }

    void ClickButtonLogic(UIEventListener.VoidDelegate p_Event, GameObject p_Button)
    {
        // The wait box has no buttons to answer, and a closed dialog ignores late clicks.
        if (commonState == "none" || commonState == "common3")
        {
            return;
        }
        GameSetting.gameManager.soundManager.AddSound("click1");
        int l_Index = m_ShowIndex;
        if (p_Event != null)
        {
            p_Event(p_Button);
        }
        // Example: if p_Event calls ShowCommonConfirmUI2, m_ShowIndex has moved on and the new
        // notice stays open.
        if (l_Index == m_ShowIndex && commonState != "none")
        {
            FinishCommon();
        }
    }

    /// <summary>
    /// 关闭等待框,之后执行p_FinishEvent
    /// </summary>
    public void FinishCommon3(bool p_WithEffect, UIEventListener.VoidDelegate p_FinishEvent = null)
    {
        if (commonState == "common3")
        {
            FinishCommon(p_WithEffect);
        }
        // The finish event runs even when no wait box was open.
        if (p_FinishEvent != null)
        {
            p_FinishEvent(commonConfirmUI.gameObject);
        }
    }

    /// <summary>
    /// 关闭当前弹窗
    /// </summary>
    public void FinishCommon(bool p_WithEffect = true)
    {
        UIManager l_UIManager = GameSetting.uiManager;
        GameObject l_Dialog = commonConfirmUI.gameObject;
        // State is cleared first, so callbacks are dropped even when the slot now belongs to
        // another UI.
        ClearState();
        //已被其他逻辑关闭(如回调中的ReturnUI)
        if (l_UIManager.m_TwoLevelUI != l_Dialog)
        {
            return;
        }
        l_UIManager.ClearUILevel(EnumType.UILayerType.TwoLevelUI);
        // With effect, the dialog scales down instead of vanishing at once.
        if (p_WithEffect)
        {
            ScaleEffectManager.StartScaleEffect("MinScaleIsFinish", l_Dialog, false);
        }
        else
        {
            UIManager.SetObjectInvisible(l_Dialog);
        }
    }

    void ClearState()
    {
        commonState = "none";
        m_OkEvent = null;
        m_CancelEvent = null;
        m_TimeOutEvent = null;
    }
}
