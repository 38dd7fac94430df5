/*
 * Drives the village building buttons. Init finds each child button by its scene name, clears
 * every built flag and hides the root. SetButtonActive shows or hides the root while setting each
 * child to its flag. While the buttons are shown and the deal building is not available, update
 * reloads the deal data every CheckDealWaitTime seconds.
 */
using UnityEngine;

/// <summary>
/// 村庄建筑点击按钮(名字与GameSetting.SENCE_*相同,由RayTest点击后进入建筑)
/// xxxLock 为 true 表示该建筑已建成,按钮可以显示
/// </summary>
public class BuildingButton : MonoBehaviour
{
    public static string SAVEKEY_UNLOCKADMARK = "unlockAdMark";     //广告标记是否解锁(int)
    public static float CheckDealWaitTime = 5f;                      //检查交易所商人是否回来的间隔

    [HideInInspector] public Transform furnaceButton;
    [HideInInspector] public Transform alchemyButton;
    [HideInInspector] public Transform potButton;
    [HideInInspector] public Transform forestButton;
    [HideInInspector] public Transform mineButton;
    [HideInInspector] public Transform homeButton;
    [HideInInspector] public Transform dealButton;

    [HideInInspector] public bool furnaceLock;
    [HideInInspector] public bool alchemyLock;
    [HideInInspector] public bool potLock;
    [HideInInspector] public bool forestLock;
    [HideInInspector] public bool mineLock;
    [HideInInspector] public bool homeLock;
    [HideInInspector] public bool dealLock;

    private bool m_ShowState;
    private float m_CheckDealTime;

    public void Init()
    {
        furnaceButton = transform.Find(GameSetting.SENCE_FURNACE);
        alchemyButton = transform.Find(GameSetting.SENCE_LIANJIN);
        potButton = transform.Find(GameSetting.SENCE_POT);
        forestButton = transform.Find(GameSetting.SENCE_FOREST);
        mineButton = transform.Find(GameSetting.SENCE_MINE);
        homeButton = transform.Find(GameSetting.SENCE_HOME);
        dealButton = transform.Find(GameSetting.SENCE_DEAL);
        //商店、旅店、铁匠铺的按钮始终显示
        transform.Find(GameSetting.SENCE_SHOP);
        transform.Find(GameSetting.SENCE_HOTEL);
        transform.Find(GameSetting.SENCE_SMITHY);

        furnaceLock = false;
        alchemyLock = false;
        potLock = false;
        forestLock = false;
        mineLock = false;
        homeLock = false;
        dealLock = false;
        // The first deal check comes a full interval after the buttons are shown.
        m_CheckDealTime = CheckDealWaitTime;
        //进入村庄前不显示
        SetButtonActive(false);
    }

    public void update()
    {
        //商人离开后定时检查是否回来
        if (!m_ShowState || dealLock)
        {
            return;
        }
        // Time.deltaTime is subtracted on each call: with 5 s and 0.02 s frames the reload runs
        // once every 250 calls, and the timer restarts at the full interval.
        m_CheckDealTime -= Time.deltaTime;
        if (m_CheckDealTime <= 0)
        {
            m_CheckDealTime = CheckDealWaitTime;
            GameSetting.uiManager.dealManager.LoadDealData();
        }
    }

    /// <summary>
    /// 显示/隐藏全部建筑按钮,未建成的建筑始终隐藏
    /// </summary>
    public void SetButtonActive(bool p_State)
    {
        // Children follow their flags whatever p_State is, and they stay hidden anyway while the
        // root is inactive. Init must run first, since the button fields are null until then.
        m_ShowState = p_State;
        gameObject.SetActive(p_State);
        furnaceButton.gameObject.SetActive(furnaceLock);
        alchemyButton.gameObject.SetActive(alchemyLock);
        potButton.gameObject.SetActive(potLock);
        forestButton.gameObject.SetActive(forestLock);
        mineButton.gameObject.SetActive(mineLock);
        homeButton.gameObject.SetActive(homeLock);
        dealButton.gameObject.SetActive(dealLock);
    }
}
