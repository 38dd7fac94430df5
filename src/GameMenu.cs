/*
 * Drives the start screen through string states. Init caches the child widgets and sets "start",
 * and nothing advances until LaterInit sets "load". Update then raises the bar by LoadSpeed per
 * second, holding at 99 until GameSetting.uiManager reports initState "over", after which the
 * start button appears. A click either ends the menu at once on first entry or fades for
 * BackEffectTime before EndMenu runs. After the menu has ended, the same object hosts the exit
 * prompts, with its back, bar and label hidden.
 */
using UnityEngine;

/// <summary>
/// 开始菜单：显示加载进度(loadValue驱动UIManager分步初始化),加载完成后点击开始进入村庄
/// menuState: start → init → load → loadFinish → uiBackEffect → uiBackFinish → end
/// </summary>
public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Read with PlayerPrefs.GetInt, which returns 0 for a missing key, so a device that never
    /// stored it takes the first-entry path in ClickStartButton.
    /// </summary>
    public static string SAVEKEY_FIRSTENTER = "firstEnterGame";         //是否进入过游戏(int)
    public static string SAVEKEY_HDCREGISTERTIME = "hdcRegisterTime";   //HDC注册时间(string)

    /// <summary>
    /// At 30 per second the bar goes from 0 to its 99 cap in about 3.3 seconds.
    /// </summary>
    public static float LoadSpeed = 30f;        //每秒增加的加载进度
    /// <summary>
    /// Used both as the fade countdown in Update and as the delay given to
    /// UIManager.SetObjectInvisible, so the two end together.
    /// </summary>
    public static float BackEffectTime = 0.5f;  //菜单背景淡出时间

    /// <summary>
    /// Read only once, in Init, to show or hide BanHaoLabel; changing it later has no effect.
    /// </summary>
    public bool showBanHaoMessage = false;      //显示版号信息(审核版本,关闭广告与交易)

    /// <summary>
    /// Kept in step with the bar and the label only through SetLoadValue.
    /// </summary>
    [HideInInspector]
    public float loadValue;                     //加载进度 0-100
    /// <summary>
    /// Empty until Init sets "start"; Update and ClickStartButton compare it against fixed strings.
    /// </summary>
    [HideInInspector]
    public string menuState = string.Empty;

    private UISprite m_LoadBar;
    private UILabel m_LoadLabel;
    private GameObject m_StartButton;
    private GameObject m_ExitGameTip;
    private GameObject m_ExitGameTip2;
    /// <summary>
    /// Seconds left in the fade, set from BackEffectTime when the player clicks start.
    /// </summary>
    private float m_EffectTime;
    /// <summary>
    /// Makes Update return until Init has assigned the widget fields that it and SetLoadValue use.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Each child named here must exist, or Find returns null and the call after it throws;
    /// SetLoadValue(0) must stay after m_LoadBar and m_LoadLabel are assigned.
    /// </summary>
    public void Init()
    {
        m_LoadBar = transform.Find("LoadBar").GetComponent<UISprite>();
        m_LoadLabel = transform.Find("LoadLabel").GetComponent<UILabel>();
        m_StartButton = transform.Find("StartButton").gameObject;
        m_ExitGameTip = transform.Find("ExitGameTip").gameObject;
        m_ExitGameTip2 = transform.Find("ExitGameTip2").gameObject;
        transform.Find("BanHaoLabel").gameObject.SetActive(showBanHaoMessage);
        UIEventListener.Get(m_StartButton).onClick = ClickStartButton;
        // Hidden until Update sees loading reach 100 with UI init over.
        m_StartButton.SetActive(false);
        m_ExitGameTip.SetActive(false);
        m_ExitGameTip2.SetActive(false);
        loadValue = 0;
        menuState = "start";
        SetLoadValue(0);
        isInit = true;
    }

    /// <summary>
    /// UI管理器初始化后开始加载各个界面
    /// </summary>
    public void LaterInit()
    {
        menuState = "load";
    }

    void Update()
    {
        if (!isInit)
        {
            return;
        }
        if (menuState == "init" || menuState == "load")
        {
            //UI分步初始化完成前进度停在99
            bool l_InitOver = GameSetting.uiManager != null && GameSetting.uiManager.initState == "over";
            // Example: a 0.1 s frame adds 3; before initState is "over" Min pins the value at 99,
            // and afterwards it may reach 100.
            SetLoadValue(Mathf.Min(loadValue + LoadSpeed * Time.deltaTime, l_InitOver ? 100f : 99f));
            // Both tests are needed, so the button appears only when the bar shows 100 and the UI
            // manager has finished.
            if (l_InitOver && loadValue >= 100f)
            {
                menuState = "loadFinish";
                m_StartButton.SetActive(true);
            }
        }
        else if (menuState == "uiBackEffect")
        {
            m_EffectTime -= Time.deltaTime;
            if (m_EffectTime <= 0)
            {
                menuState = "uiBackFinish";
            }
        }
        else if (menuState == "uiBackFinish")
        {
            // Runs only once, because EndMenu sets menuState to "end" and no branch of Update
            // matches it.
            EndMenu();
            UIManager.SetObjectInvisible(gameObject);
        }
    }

    void SetLoadValue(float p_Value)
    {
        loadValue = p_Value;
        m_LoadBar.fillAmount = loadValue / 100f;
        // The cast truncates, so 99.7 shows as "99%".
        m_LoadLabel.text = (int)loadValue + "%";
    }

    /// <summary>
    /// 点击开始：第一次进入先起名,否则直接进入村庄
    /// </summary>
    void ClickStartButton(GameObject p_Button)
    {
        // Ignores clicks in any other state, including a second click after the state has already
        // moved on.
        if (menuState != "loadFinish")
        {
            return;
        }
        m_StartButton.SetActive(false);
        GameSetting.gameManager.soundManager.AddSound("click1");
        if (PlayerPrefs.GetInt(SAVEKEY_FIRSTENTER) == 0)
        {
            // On first entry the fade is skipped: the menu ends now and the UI manager takes over.
            EndMenu();
            GameSetting.uiManager.ClickStartButton();   //加载幕布中隐藏菜单,显示起名界面
            return;
        }
        // Fade path: the object is hidden after BackEffectTime while Update counts down the same
        // time, then calls EndMenu and hides it again at once.
        menuState = "uiBackEffect";
        m_EffectTime = BackEffectTime;
        GameSetting.uiManager.ClickEnterVillage();
        UIManager.SetObjectInvisible(gameObject, BackEffectTime);
    }

    void EndMenu()
    {
        // Setting "end" also switches SetExitTip into its after-menu layout.
        menuState = "end";
        GameSetting.uiManager.timeToCheckDayBouns = true;
        EventManager.CheckEvent();
        // Falls back to the Village filter when switching to All returns false.
        if (GameSetting.uiManager.questMarkManager.ChangeShowType(QuestUIType.All) == false)
        {
            GameSetting.uiManager.questMarkManager.ChangeShowType(QuestUIType.Village);
        }
    }

    /// <summary>
    /// 退出游戏提示(关闭时两个提示都关闭)
    /// </summary>
    public void ShowCloseExitGameTip(bool p_State)
    {
        // Opening the first prompt leaves the second alone; closing it closes both.
        SetExitTip(m_ExitGameTip, p_State);
        if (!p_State)
        {
            SetExitTip(m_ExitGameTip2, false);
        }
    }

    public void ShowCloseExitGameTip2(bool p_State)
    {
        SetExitTip(m_ExitGameTip2, p_State);
    }

    //菜单结束后只显示提示本身
    void SetExitTip(GameObject p_Tip, bool p_State)
    {
        // Before the menu ends only the prompt itself is toggled. After that, the whole object is
        // shown whenever either prompt is active, with back, bar and label hidden, and hidden
        // again once both are closed.
        p_Tip.SetActive(p_State);
        if (menuState != "end")
        {
            return;
        }
        // Read after SetActive above, so it reflects the change just made; for example, prompt 2
        // open and prompt 1 just closed still gives true.
        bool l_ShowMenu = m_ExitGameTip.activeSelf || m_ExitGameTip2.activeSelf;
        transform.Find("Back").gameObject.SetActive(!l_ShowMenu);
        m_LoadBar.gameObject.SetActive(!l_ShowMenu);
        m_LoadLabel.gameObject.SetActive(!l_ShowMenu);
        if (l_ShowMenu)
        {
            UIManager.SetObjectVisible(gameObject);
        }
        else
        {
            UIManager.SetObjectInvisible(gameObject);
        }
    }

    /// <summary>
    /// 广告或界面关闭后重新计算屏幕尺寸
    /// </summary>
    public static void ResetGameScreen()
    {
        // Only calls GameSetting.Init again.
        GameSetting.Init();
    }
}
