/*
 * Makes a character attached to this object say a random line at random intervals, once the game
 * menu is in the "uiBackEffect" or "end" state. Each instance keeps its own next-speak time, but a
 * static cooldown and the id of the last speaker are shared by all instances. After a non-hero
 * speaks, no other non-hero can speak until the static update method has counted the cooldown
 * down. The same hero id also cannot speak twice in a row. Instances with isHero set ignore both
 * of these limits. Init runs lazily, on the first Update that gets past the menu gate.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcRandomSayMessage : MonoBehaviour
{
    /// <summary>
    /// The length, in seconds, of the shared cooldown started whenever a non-hero speaks.
    /// </summary>
    public static float WAITTIME = 5f;
    //控制随机说话时候的等待时间
    public static List<NpcRandomSayMessage> m_NpcRandomSayMessageList;
    /// <summary>
    /// Shared by every instance; decreased only by the static update method.
    /// </summary>
    public static float m_WaitSpeakTime;//等待发言的时间倒数计时器
    /// <summary>
    /// Holds the id of the last speaker, so that the same heroID cannot speak twice in a row unless
    /// it is a hero.
    /// </summary>
    public static string m_BeforeSpeakNpcName;
    //
    public string heroID;
    public bool sayBannerAdMessage;
    public float minShakeWaitTime = 10;//默认最小等待10秒
    public float maxShakeWaitTime = 20;//默认最大等待20秒
    [HideInInspector]
    public bool isHero;
    [HideInInspector]
    public bool isHighDepth;
    public string messageTransformType = "3d";
    public int NpcSortIndex = -1;
    private HeroDef m_HeroDef;
    private GameObject m_PosObject;
    private bool isInit;
    /// <summary>
    /// Stores an absolute Time.time deadline; any value of zero or less means no deadline has been
    /// scheduled yet.
    /// </summary>
    float curretnWaitTime = -1;//默认最开始说话为 不进行说话的 等待时间
    [HideInInspector]
    public bool needSayMessageNaoTou = true;
    Animator heroAnimator;
    void Start()
    {
    }
    void Update()
    {
        // Waits until the UI manager and game menu exist and the menu is in one of the two listed
        // states.
        if (GameSetting.uiManager == null || GameSetting.uiManager.gameMenu == null || (GameSetting.uiManager.gameMenu.menuState != "uiBackEffect" && GameSetting.uiManager.gameMenu.menuState != "end"))
        {
            return;
        }
        if (!isInit)
        {
            // isInit is set before Init runs, so a failed hero lookup is never retried; m_HeroDef
            // then stays null and the check below returns on every frame.
            isInit = true;
            Init(heroID, gameObject);
        }
        if (string.IsNullOrEmpty(heroID) || m_HeroDef == null || HeroConfig.defs == null || GameSetting.uiManager == null || GameSetting.uiManager.initState != "over")
        {
            return;
        }
        if (curretnWaitTime <= 0)
        {
            // The first schedule is set here. For example, at Time.time 3 with a range of 10 to 20
            // seconds, the first line comes somewhere between times 13 and 23.
            curretnWaitTime = Time.time + Random.Range(minShakeWaitTime, maxShakeWaitTime);
        }
        if (Time.time > curretnWaitTime && curretnWaitTime > 0)
        {
            //说话
            curretnWaitTime = Time.time + Random.Range(minShakeWaitTime, maxShakeWaitTime);

            // A non-hero speaks only when the shared cooldown has run out and it was not the last
            // speaker; a hero always speaks when its own timer fires.
            if ((m_WaitSpeakTime <= 0 && heroID != m_BeforeSpeakNpcName) || isHero)
            {
                if (!isHero)
                {
                    // Only non-heroes start the shared cooldown, so heroes never hold back the
                    // others.
                    m_WaitSpeakTime = WAITTIME;
                }
                m_BeforeSpeakNpcName = heroID;
                RandomSayMessage();
            }
        }
    }
    /// <summary>
    ///  在generalManager 调用  控制组件的等待时间
    /// </summary>
    public static void update()
    {
        // Must be called every frame from outside. If it is not, the cooldown stays at WAITTIME
        // after the first non-hero speaks, and no non-hero ever speaks again.
        if (m_WaitSpeakTime > 0)
        {
            m_WaitSpeakTime -= Time.deltaTime;
        }
    }
    /// <summary>
    /// 组件初始化
    /// </summary>
    public void Init(string p_HeroID, GameObject p_PosObject)
    {
        m_HeroDef = HeroConfig.GetDefinition(p_HeroID);
        m_PosObject = p_PosObject;
        heroAnimator = gameObject.GetComponent<Animator>();
        if (m_HeroDef == null || m_PosObject == null)
        {
            return;
        }
        // The layer setup runs only for a positive sort index; the default -1 skips it.
        if (NpcSortIndex > 0)
        {
            HeroPartsLayerLogic HeroPartsLayerLogic = null;
            HeroPartsLayerLogic = new HeroPartsLayerLogic();
            HeroPartsLayerLogic.Init(transform, NpcSortIndex, m_HeroDef, true);
            HeroPartsLayerLogic.ResetLayer(NpcSortIndex);
        }

        // Registers with the shared list only if that list has already been created.
        if (m_NpcRandomSayMessageList != null)
        {
            m_NpcRandomSayMessageList.Add(this);
        }
    }
    /// <summary>
    /// 说话
    /// </summary>
    /// <param name="p_Text"></param>
    public void SayMessage(string p_Text)
    {
        if (m_HeroDef == null || m_PosObject == null)
        {
            return;
        }
        if (heroAnimator != null && needSayMessageNaoTou)
        {
            heroAnimator.SetTrigger("naotou");
        }
        //主界面轮播广告修改—随机诚招赞助/Click for booster!/诚招赞助
        if (sayBannerAdMessage && sayBannerAdMessage && AppStore.specialParam1 == 3 && GameSetting.uiManager.gameMenu != null && !GameSetting.uiManager.gameMenu.showBanHaoMessage)
        {
            // The integer overload of Random.Range excludes its upper bound, so this gives 0 or 1:
            // a one-in-two chance of replacing the line with the banner message.
            int value = Random.Range(0, 2);
            if (value == 1)
            {
                string l_BannerAdClickMessage = LanguageConfig.GetLanguageDefText("clickBannerAdMessage");
                GameSetting.uiManager.SayMessage(gameObject, l_BannerAdClickMessage, isHighDepth, messageTransformType);
                // Returns early so that the banner line is said instead of p_Text, never as well
                // as it.
                return;
            }
        }
        GameSetting.uiManager.SayMessage(gameObject, p_Text, isHighDepth, messageTransformType);
    }
    /// <summary>
    /// 随机说话
    /// </summary>
    public void RandomSayMessage()
    {
        if (m_HeroDef == null || m_PosObject == null)
        {
            return;
        }
        // Each call draws a fresh line from the hero definition's "random" message set.
        string l_RandomSayMessage = m_HeroDef.GetRandomMessage("random");
        SayMessage(l_RandomSayMessage);
    }
}
