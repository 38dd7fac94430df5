/*
 * Controls one dungeon or village marker on the map: clicks on it, a screen-space title that
 * follows it, and, for random dungeons, a time-window state machine. Init sets up visibility and
 * the title, or records a pending init in needInit when the UI managers do not exist yet. update
 * must be called repeatedly by other code; it retries that pending init and steps the random state
 * from ready to open, progress or end. Start-day and complete-day markers are kept in PlayerPrefs
 * under keys built from the dungeon id. OnMouseDown and OnMouseUp share the parent DragBackLogic
 * to tell a click from a drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class DilaoClickLogic : MonoBehaviour
{
    public Color m_UnlockColor;

    /// <summary>
    /// Seconds after a press during which a release still counts as a click.
    /// </summary>
    private const float canClickTime = 0.2f;
    private DragBackLogic dragBackLogic;
    private GameObject completeMark;
    [HideInInspector]
    public DilaoDef m_DilaoDef;
    [HideInInspector]
    public GameObject m_TitleObj;
    /// <summary>
    /// Holds "dilao" or "village" while an Init call is waiting for the UI managers, and is emptied
    /// once Init finishes.
    /// </summary>
    private string needInit;
    /// <summary>
    /// Each key is joined with the dungeon id, so dungeon 5 stores its day under
    /// "randomDilaoCompleteKey5".
    /// </summary>
    public static string RandomDilaoCompleteDay_SaveKey = "randomDilaoCompleteKey";
    public static string RandomDilaoStartDay_SaveKey = "randomDilaoStartKey";

    //是否开启随机地牢 状态有 ready(准备就绪) open(打开) progress(进行中) close(关闭) end(结束)
    [HideInInspector]
    public string randomState;
    /// <summary>
    /// Time.time before which update skips the next random-state check; it is set to one second
    /// ahead after each check.
    /// </summary>
    private float waitTime;
    private Vector3 newPos;

    private float onClickTime;

    void Start()
    {
        if (completeMark == null)
        {
            completeMark = transform.Find("Mark").gameObject;
            completeMark.SetActive(false);
        }
    }

    /// <summary>
    /// The lowercase name means Unity does not call this on its own, so it runs only when called.
    /// </summary>
    public void update()
    {
        //F键 解锁后续县城
        if (Input.GetKeyDown(KeyCode.F) && GameManager.CheckDebug())
        {
            DilaoDef t_DilaoDef = DilaoConfig.GetDefinition(9002);
            t_DilaoDef.isUnlock = true;
            // Both fixed definitions are unlocked in place, and their own markers are not
            // re-initialised here.
            t_DilaoDef = DilaoConfig.GetDefinition(9003);
            t_DilaoDef.isUnlock = true;
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            // Not tied to debug mode: it lets the next ready or open check run at once.
            waitTime = 0;
        }

        if (Input.GetKeyDown(KeyCode.B) && GameManager.CheckDebug())
        {
            if (m_DilaoDef == null)
            {
                // Returning here also skips the title update and the state checks for this call.
                return;
            }
            PlayerPrefs.SetInt(RandomDilaoCompleteDay_SaveKey + m_DilaoDef.id, 0);
        }

        if (Input.GetKeyDown(KeyCode.M) && GameManager.CheckDebug())
        {
            if (m_DilaoDef == null)
            {
                return;
            }
            PlayerPrefs.SetInt(RandomDilaoStartDay_SaveKey + m_DilaoDef.id, 0);
        }

        //测试用   训练英雄35级  
        if (Input.GetKeyDown(KeyCode.L) && GameManager.CheckDebug())
        {
            List<MineBotAI> p_HeroBotList = GameSetting.gameManager.m_HeroBotList;
            foreach (MineBotAI mineBotAI in p_HeroBotList)
            {
                mineBotAI.heroProfile.level = 35;
            }
        }

        // The title is moved every call; the pending Init is retried only while there is no title
        // or UI manager.
        if (m_TitleObj != null && GameSetting.uiManager != null)
        {
            newPos = GameSetting.uiManager.WorldToNgui(gameObject) + GameSetting.uiManager.fubenTitleManager.plusMovePos;
            m_TitleObj.transform.position = newPos;
        }
        else if (needInit == "dilao")
        {
            Init(m_DilaoDef);
        }
        else if (needInit == "village")
        {
            Init();
        }

        if (randomState == "ready" && Time.time > waitTime && m_DilaoDef != null)
        {
            // The same-day completion check is skipped in debug mode, but the third check below
            // still keeps a dungeon completed today from reopening.
            if (PlayerPrefs.GetInt(RandomDilaoCompleteDay_SaveKey + m_DilaoDef.id) == GameSetting.GetDay() && GameSetting.gameManager != null && !GameSetting.gameManager.DebugMode)
            {
                randomState = "end";
                return;
            }

            // A run started today resumes as progress whatever the hour, so a run begun before the
            // window closed carries on.
            if (PlayerPrefs.GetInt(RandomDilaoStartDay_SaveKey + m_DilaoDef.id) == GameSetting.GetDay())
            {
                randomState = "progress";
                transform.gameObject.SetActive(true);
                m_TitleObj.SetActive(true);
                return;
            }

            if (PlayerPrefs.GetInt(RandomDilaoCompleteDay_SaveKey + m_DilaoDef.id) != GameSetting.GetDay())
            {
                // Both bounds are inclusive: with a window of 10 to 14, hours 10 through 14 open
                // it and hour 15 does not.
                if (GameSetting.GetHour(false) >= m_DilaoDef.randomStartHour && GameSetting.GetHour(false) <= m_DilaoDef.randomEndHour)
                {
                    //打开随机地牢
                    transform.gameObject.SetActive(true);
                    m_TitleObj.SetActive(true);
                    randomState = "open";
                    string p_String = LanguageConfig.GetLanguageDefText("openRandomDilaoMessage");
                    GameSetting.uiManager.TanChuTip(p_String + m_DilaoDef.showName, "normal", false);
                }
            }

            // Outside the window the dungeon stays in ready and is checked again one second later.
            waitTime = Time.time + 1.0f;
        }
        else if (randomState == "open" && Time.time > waitTime && m_DilaoDef != null)
        {
            // While the hour is inside the window, nothing changes and the check repeats every
            // second.
            if (GameSetting.GetHour(false) < m_DilaoDef.randomStartHour || GameSetting.GetHour(false) > m_DilaoDef.randomEndHour)
            {
                // Closes only when no run started today and no adventure party targets this
                // dungeon; otherwise it becomes progress and stays visible.
                if (PlayerPrefs.GetInt(RandomDilaoStartDay_SaveKey + m_DilaoDef.id) != GameSetting.GetDay() && !HasMaoxian(m_DilaoDef.id)) //时间到了外面 次日开始的人不关闭     只有次日完成地牢 或次日冒险才有用       然后次日开始
                {
                    string p_String = LanguageConfig.GetLanguageDefText("closeRandomDilaoMessage");
                    GameSetting.uiManager.TanChuTip(m_DilaoDef.showName + p_String, "normal", false);

                    transform.gameObject.SetActive(false);
                    m_TitleObj.SetActive(false);
                    randomState = "end";
                }
                else
                {
                    randomState = "progress";
                    return;
                }
            }

            waitTime = Time.time + 1.0f;
        }
    }

    //是否有冒险队列进来
    public static bool HasMaoxian(int p_DilaoID)
    {
        // With no game manager or adventure dictionary it answers true, so update keeps the
        // dungeon in progress instead of closing it.
        if (GameSetting.gameManager == null || GameSetting.gameManager.maoxianDict == null)
        {
            return true;
        }

        // Matches on each queued entry's target dungeon id, and the first match is enough.
        foreach (DilaoMaoxianInfo p_DilaoMaoxianInfo in GameSetting.gameManager.dilaoMaoxianUpdateList)
        {
            if (p_DilaoMaoxianInfo.targetDilaoDef.id == p_DilaoID)
            {
                return true;
            }
        }
        return false;
    }

    //关闭随机地牢
    public void CloseRandomDilao()
    {
        transform.gameObject.SetActive(false);
        // Recording today as the completion day makes a later Init followed by the ready check
        // move to end, or not reopen, for the rest of this day.
        PlayerPrefs.SetInt(RandomDilaoCompleteDay_SaveKey + m_DilaoDef.id, (int)GameSetting.GetDay());
        // No update branch handles "close", so the state stays unchanged until Init sets it again.
        randomState = "close";
    }


    public void OnMouseDown()
    {
        if (dragBackLogic == null)
            dragBackLogic = transform.parent.GetComponent<DragBackLogic>();
        dragBackLogic.OnMouseDown();
        // Starts the click window: a release more than 0.2 seconds later is treated as a drag or
        // long press.
        onClickTime = Time.time + canClickTime;
    }

    public void OnMouseUp()
    {
        // While a one-level UI is open, the release is ignored, and dragging is not finished
        // either.
        if (GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null)
            return;

        dragBackLogic.OnMouseUp();

        // The player town marker has no dungeon definition and opens the map instead.
        if (transform.name == "玩家城镇")
        {
            GameSetting.uiManager.SendGameButtonEvent("MapButton");
            return;
        }

        // Counts as a click only when released within the window and moved less than 1 unit; for
        // example, pressed at 3.0 s and released at 3.15 s with 0.4 units of drag opens the
        // dungeon.
        if (m_DilaoDef != null && Time.time < onClickTime && dragBackLogic.GetOneClickDragDistance() < 1)
        {
            // The UI manager's UnlockDilao flag lets locked dungeons be opened as well.
            if (m_DilaoDef.isUnlock || GameSetting.uiManager.UnlockDilao)
                GameSetting.uiManager.ClickDilaoButton(transform.name);

        }
    }

    public void Init(DilaoDef p_DilaoDef)
    {
        if (p_DilaoDef == null)
        {
            return;
        }

        // The definition is stored before the readiness check, so the retry from update passes the
        // same definition back in.
        m_DilaoDef = p_DilaoDef;
        if (GameSetting.uiManager == null || GameSetting.uiManager.fubenTitleManager == null)
        {
            needInit = "dilao";
            return;
        }
        
        if (m_DilaoDef.isUnlock == false)
        {
            // Locked dungeons are tinted and hidden; unlocking later needs another Init call to
            // show them.
            transform.GetComponent<SpriteRenderer>().color = m_UnlockColor;
            transform.gameObject.SetActive(false);
        }
        else
        {
            if (m_DilaoDef.isUnlock && m_DilaoDef.dilaoType == EnumType.DilaoType.RandomDilao)
            {
                transform.GetComponent<SpriteRenderer>().color = Color.white;
                transform.gameObject.SetActive(false);
                randomState = "ready";

                if (PlayerPrefs.GetInt(RandomDilaoCompleteDay_SaveKey + m_DilaoDef.id) != GameSetting.GetDay() && PlayerPrefs.GetInt(RandomDilaoStartDay_SaveKey + m_DilaoDef.id) == GameSetting.GetDay())
                {
                    // A run that started today and is not yet finished gets its first check after
                    // 5 seconds; other random dungeons wait 20 seconds, or 2 in debug mode.
                    waitTime = Time.time + 5.0f;
                }
                else
                {
                    waitTime = Time.time + 20.0f;
                    if (GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
                    {
                        waitTime = Time.time + 2.0f;
                    }
                }
            }
            else if (m_DilaoDef.isUnlock && m_DilaoDef.dilaoType != EnumType.DilaoType.RandomDilao)
            {
                transform.GetComponent<SpriteRenderer>().color = Color.white;
                transform.gameObject.SetActive(true);
            }
        }
        if (m_TitleObj == null)
        {
            m_TitleObj = GameSetting.uiManager.fubenTitleManager.CreateFubenTitle(gameObject, m_DilaoDef);
        }

        // Random dungeon titles start hidden and are shown by update when the dungeon opens; other
        // titles follow the unlock state.
        if (m_TitleObj != null && m_DilaoDef.dilaoType != EnumType.DilaoType.RandomDilao)
        {
            m_TitleObj.SetActive(m_DilaoDef.isUnlock);
        }
        else
        {
            m_TitleObj.SetActive(false);
        }
        needInit = string.Empty;
    }

    /// <summary>
    /// Village version: it creates a title without a definition and always shows it, with no lock
    /// or random handling.
    /// </summary>
    public void Init()
    {
        if (GameSetting.uiManager == null || GameSetting.uiManager.fubenTitleManager == null)
        {
            needInit = "village";
            return;
        }
        if (m_TitleObj == null)
        {
            m_TitleObj = GameSetting.uiManager.fubenTitleManager.CreateFubenTitle(gameObject);
        }
        if (m_TitleObj != null)
            m_TitleObj.SetActive(true);

        needInit = string.Empty;
    }

    public void UpdateTitleName()
    {
        // Requires the title to exist; it shows the player's village name instead of a dungeon
        // name.
        m_TitleObj.transform.Find("Label").GetComponent<UILabel>().text = PlayerData.cunName;
    }

    public void SetComplete(bool p_State)
    {
        // completeMark is the child "Mark" found in Start, so calling this before Start runs finds
        // no mark.
        completeMark.SetActive(p_State);
    }

    public void ResetName()
    {
        // Restores the dungeon's display name and does nothing if the title, its label or the
        // definition is missing.
        if (m_TitleObj != null && m_TitleObj.transform.Find("Label") != null && m_DilaoDef != null)
        {
            m_TitleObj.transform.Find("Label").GetComponent<UILabel>().text = m_DilaoDef.showName;
        }
    }
}
