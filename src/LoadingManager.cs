/*
 * Runs a full-screen curtain that fades in over GameSetting.LoadingEffectTime, holds, runs the
 * stored callback and then any appended ones, and fades out. The three StartLoadingEffect methods
 * choose the plain curtain, the plain curtain with a title and hold time, or the flash curtain.
 * Its owner must call the lowercase update() every frame, since Unity does not call it. The same
 * update counts down the autosave and saves only while no curtain is running.
 */
using System;
using UnityEngine;

/// <summary>
/// 切换场景用的加载幕布：淡入→(全黑时执行回调)→淡出
/// 兼管定时存档(saveWaitTime 归零即尽快存档)
/// </summary>
public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// The countdown keeps falling during a transition, so an overdue save happens on the first
    /// idle frame after it.
    /// </summary>
    public static float SaveIntervalTime = 30f;     //自动存档间隔(秒)
    public static float TitleShowTime = 0.4f;       //带标题的幕布在全黑时停留的时间

    /// <summary>
    /// Any state other than "ready" makes CheckIsLoading return true.
    /// </summary>
    [HideInInspector]
    public string state = "ready";                  //ready 空闲 / in 淡入 / out 淡出
    [HideInInspector]
    public float saveWaitTime;                      //距下次存档的时间,设为0会在下一帧存档

    private UISprite m_Back;                        //普通幕布
    private UISprite m_Flash;                       //变身闪光幕布
    private UILabel m_TitleLabel;                   //事件标题
    /// <summary>
    /// Remembered so that a restart during the fade-out can continue from this widget's current
    /// alpha.
    /// </summary>
    private UIWidget m_CurrentCurtain;

    private Action m_Event;                         //幕布全黑时执行
    /// <summary>
    /// Cleared by every StartCurtain, so extra events added before a curtain starts are dropped.
    /// </summary>
    private Action m_PlusEvent;                     //m_Event之后追加执行
    private float m_Time;
    /// <summary>
    /// Extra time the curtain stays fully opaque before the callback; only the titled variant
    /// passes a non-zero value.
    /// </summary>
    private float m_HoldTime;

    /// <summary>
    /// Must run before any StartLoadingEffect call, because the curtain widgets are looked up here.
    /// </summary>
    public void Init()
    {
        m_Back = transform.Find("Back").GetComponent<UISprite>();
        m_Flash = transform.Find("Flash").GetComponent<UISprite>();
        m_TitleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        m_Back.gameObject.SetActive(false);
        m_Flash.gameObject.SetActive(false);
        m_TitleLabel.gameObject.SetActive(false);
        m_Event = null;
        m_PlusEvent = null;
        state = "ready";
        saveWaitTime = SaveIntervalTime;
    }

    /// <summary>
    /// 普通切换
    /// </summary>
    public void StartLoadingEffect(Action p_Event)
    {
        StartCurtain(p_Event, m_Back, 0f);
    }

    /// <summary>
    /// 带标题的切换(任务事件)
    /// </summary>
    public void StartLoadingEffect2(Action p_Event, string p_Title)
    {
        // The title stays visible until the fade-out finishes.
        m_TitleLabel.text = p_Title;
        m_TitleLabel.gameObject.SetActive(true);
        StartCurtain(p_Event, m_Back, TitleShowTime);
    }

    /// <summary>
    /// 变身白光
    /// </summary>
    public void StartLoadingEffect3(Action p_Event)
    {
        StartCurtain(p_Event, m_Flash, 0f);
    }

    /// <summary>
    /// A request made during the fade-in is dropped together with its callback; a request made
    /// during the fade-out reverses it from the current opacity.
    /// </summary>
    void StartCurtain(Action p_Event, UIWidget p_Curtain, float p_HoldTime)
    {
        //已在淡入中,不重复开始
        if (state == "in")
        {
            return;
        }
        float l_Alpha = 0f;
        if (state == "out" && m_CurrentCurtain != null)
        {
            //淡出中再次开始,从当前透明度继续淡入
            l_Alpha = m_CurrentCurtain.alpha;
            if (m_CurrentCurtain != p_Curtain)
            {
                m_CurrentCurtain.gameObject.SetActive(false);
            }
        }
        m_CurrentCurtain = p_Curtain;
        m_CurrentCurtain.gameObject.SetActive(true);
        m_CurrentCurtain.alpha = l_Alpha;
        m_Event = p_Event;
        m_PlusEvent = null;
        m_HoldTime = p_HoldTime;
        // Example: with alpha 0.6 and an effect time of 0.5, m_Time starts at 0.3, so the fade-in
        // resumes at 60%.
        m_Time = l_Alpha * GameSetting.LoadingEffectTime;
        state = "in";
    }

    /// <summary>
    /// 追加在本次切换回调之后执行的事件
    /// </summary>
    public void AddPlusEvent(Action p_Event)
    {
        // Handlers are combined in the order added and run after m_Event; they are discarded if a
        // new curtain starts before the switch.
        m_PlusEvent += p_Event;
    }

    public bool CheckIsLoading()
    {
        return state != "ready";
    }

    public void update()
    {
        //定时存档
        saveWaitTime -= Time.deltaTime;
        if (saveWaitTime <= 0f && state == "ready")
        {
            // Reset before saving, so the next save is a full interval away.
            saveWaitTime = SaveIntervalTime;
            SaveLoadData.SaveAllData();
        }

        if (state == "ready")
        {
            return;
        }
        m_Time += Time.deltaTime;
        float l_EffectTime = GameSetting.LoadingEffectTime;
        if (state == "in")
        {
            m_CurrentCurtain.alpha = Mathf.Clamp01(m_Time / l_EffectTime);
            //全黑,且界面缩放效果结束后再切换(缩放效果卡住时最多再等两个周期)
            if (m_Time < l_EffectTime + m_HoldTime ||
                (GameSetting.uiManager.m_IsScaling && m_Time < l_EffectTime * 3 + m_HoldTime))
            {
                // Waits at least effect time plus hold; while uiManager.m_IsScaling is true it
                // waits up to three effect times plus hold, e.g. 0.9 s minimum and 1.9 s maximum
                // for 0.5 and 0.4.
                return;
            }
            // Callbacks are copied and cleared, and the state is set to "out", before they run, so
            // a callback that starts a new curtain is not blocked by the "in" guard and its own
            // event is not wiped.
            Action l_Event = m_Event;
            Action l_PlusEvent = m_PlusEvent;
            m_Event = null;
            m_PlusEvent = null;
            m_Time = 0f;
            state = "out";
            if (l_Event != null)
            {
                l_Event();
            }
            if (l_PlusEvent != null)
            {
                l_PlusEvent();
            }
        }
        else if (state == "out")
        {
            // After the fade-out the curtain and title are hidden and the manager is idle again.
            m_CurrentCurtain.alpha = 1f - Mathf.Clamp01(m_Time / l_EffectTime);
            if (m_Time >= l_EffectTime)
            {
                m_CurrentCurtain.gameObject.SetActive(false);
                m_TitleLabel.gameObject.SetActive(false);
                state = "ready";
            }
        }
    }
}
