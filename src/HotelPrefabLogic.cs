/*
 * Drives one hotel bed slot in the village inn UI. One of three Init overloads fills the slot: as
 * a hero card, as an empty bed with a plus button, or as a mining bot's bed. Each overload caches
 * the child transforms and loads the hero model under HeroIcon/HeroPosPoint. AddSleepHero sets the
 * rest time and StartSleep switches the string state to "sleep". The HotelManager found three
 * parents up then calls update() to count that time down. When the time reaches zero or a paid
 * speed-up is confirmed, the manager is notified, the bot is sent back toward the village and
 * saved, and HeroLevelUILogic clears the slot.
 */
using UnityEngine;
/// <summary>
/// 旅馆格子生产的预制体脚本 数据从hotelManager 赋值
/// </summary>
public class HotelPrefabLogic : MonoBehaviour {
    /// <summary>
    /// 存储下来的人物个性数据
    /// </summary>
    public HeroProfile m_SleepHeroProfile;
    /// <summary>
    /// 构建栅格的状态字符串
    /// </summary>
    [HideInInspector]
    public string m_HotelLogicState;
    /// <summary>
    /// 状态值为AI矿工机器人
    /// </summary>
    [HideInInspector]
    public MineBotAI m_HeroAIBot;
    /// <summary>
    /// Set from the scene object named UIManager, or from GameSetting.uiManager in the
    /// parameterless Init; here it is only used for the gem shortage popup.
    /// </summary>
    UIManager uiManager;
    /// <summary>
    /// 英雄图标
    /// </summary>
    Transform m_HeroIcon;
    /// <summary>
    /// UI组件
    /// </summary>
    Transform m_LiuyanLabel;
    /// <summary>
    /// UI组件
    /// </summary>
    Transform m_HeroNameLabel;
    /// <summary>
    /// UI组件
    /// </summary>
    Transform m_LikeButton;
    /// <summary>
    /// UI组件
    /// </summary>
    Transform m_FinishTimeLabel;
    /// <summary>
    /// 休息剩余时间值
    /// </summary>
    [HideInInspector]
    public int m_FinishTime;

    /// <summary>
    /// Found on the transform three levels up in every Init; update() and the speed-up confirmation
    /// report finished sleeps to it through ItemFinishSleep.
    /// </summary>
    HotelManager m_HotelManager;
    GameObject heroPosPoint;
    HeroDefaultAnim heroAnim;

    /// <summary>
    /// Only the parameterless Init looks this up, so SetPlusButtonShoeClose depends on that Init
    /// having run.
    /// </summary>
    GameObject plusButton;
    [HideInInspector]
    public bool isPlusButton;
    GameObject back;
    GameObject liuyanBack;
    GameObject finishBack;
    GameObject heroIcon;
    HeroPartsLayerLogic heroParts;
    /// <summary>
    /// Time.time at which the next one-step countdown is due.
    /// </summary>
    float l_SignalTiem;
    /// <summary>
    /// System time of the last countdown refresh; update() compares against it to catch up on gaps
    /// such as the app being paused.
    /// </summary>
    long l_StartTime;
    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// 心跳周期的时间值
    /// </summary>
    float l_finishTime = -1;
    /// <summary>
    /// 信号的间隔时间
    /// </summary>
    float IntervalTime = 1;

    /// <summary>
    /// 更新信号 
    /// </summary>
    /// <returns></returns>
    void Update () {
	}
    /// <summary>
    /// 村庄旅店管理器统一更新调用 （卸货那边也用了当前旅馆不想让旅店生产休息）
    /// </summary>
    /// <returns></returns>
    public void update() {
        //在睡觉中
        if (m_HotelLogicState == "sleep") {
            // l_finishTime only serves as a first-run flag here: the first sleeping tick arms the
            // signal timer one scaled interval ahead.
            if (l_finishTime < 0) {
                l_finishTime = Time.time + m_FinishTime;
                l_SignalTiem = Time.time + IntervalTime* GameSetting.TimeSpeed;
            }
            if (Time.time > l_SignalTiem){
                // Each step is due after IntervalTime scaled by GameSetting.TimeSpeed and takes
                // exactly one off the remaining time; a TimeSpeed of 0.5 makes steps come every
                // half second.
                l_SignalTiem = Time.time + IntervalTime * GameSetting.TimeSpeed;
                m_FinishTime--;
                //假如计算为负数 我返回大于3600
                if (m_FinishTime > 3600 && m_SleepHeroProfile != null && m_SleepHeroProfile.def != null) {
                    // Any value above 3600 counts as out of range. For example, 5000 is replaced
                    // by GameManager.GetHeroSleepTime for the sleeping hero, and the else branch
                    // falls back to 600 when there is no profile or definition.
                    m_FinishTime  = GameManager.GetHeroSleepTime(m_SleepHeroProfile);
                }
                else if (m_FinishTime > 3600)
                {
                    m_FinishTime = 600;
                }

                //生产完成
                if (m_FinishTime <= 0) {
                    // The state goes to "stop" before the manager is told, so later update() calls
                    // skip this slot.
                    m_FinishTime = 0;
                    m_HotelLogicState = "stop";
                    m_HotelManager.ItemFinishSleep(this);
                    if (m_HeroAIBot != null) {
                        // StartSleep hid the bot. It has to be reactivated, sent back and saved
                        // here, before HeroLevelUILogic nulls m_HeroAIBot.
                        m_HeroAIBot.gameObject.SetActive(true);

                        m_HeroAIBot.ChangeAIState("fsm_fanhuiVillage");
                        SaveLoadData.HeroBackShopSaveData(m_HeroAIBot.heroProfile);


                    }
                    HeroLevelUILogic();
                    // The early return skips the label refresh and the l_StartTime update, because
                    // the slot has just been cleared.
                    return;
                }
                //3秒后结算 退出游戏 时间显示没设定有问题... 修复为每次更新判断 条件（完全后台3秒后时间更新 中间一次没算到 每次更新都存对于游戏时间过久的有问题 但不会把时间算过
                if(GameSetting.GetSystemTime() - l_StartTime > 3)
                {
                    // Wall-clock catch-up: if system time moved more than 3 since the last
                    // refresh, that whole gap is also subtracted. For example, 120 remaining after
                    // a gap of 50 becomes 119 - 50 = 69. A result below zero is clamped to 0, and
                    // the finish path then runs on the next step.
                    m_FinishTime -= (int)(GameSetting.GetSystemTime() - l_StartTime);
                    if (m_FinishTime > 3600 && m_SleepHeroProfile != null && m_SleepHeroProfile.def != null)
                    {
                        m_FinishTime = GameManager.GetHeroSleepTime(m_SleepHeroProfile);
                    }
                    if (m_FinishTime < 0)
                    {
                        m_FinishTime = 0;
                    }
                }
                
                // The label and the gap reference are refreshed once per step, so with steps about
                // one unit apart the gap stays under the threshold and only the single decrement
                // applies.
                UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
                l_StartTime = GameSetting.GetSystemTime();
            }
        }
    }
    /// <summary>
    /// 完全按照NGUI文档参考写的一个Init方法
    /// </summary>
    /// <param name="l_HeroProfile"></param>
    public void Init(HeroProfile l_HeroProfile) {
        // The child paths below must exist in the prefab, or the Find(...).gameObject calls throw.
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        if (UIManager.InitUIObject(transform, ref m_HeroIcon, "HeroIcon")) {
        }
        if (UIManager.InitUIObject(transform, ref m_LikeButton, "LikeButton")) {
            UIEventListener.Get(m_LikeButton.gameObject).onClick = ClickLikeButton;
        }
        m_LiuyanLabel = transform.Find("LiuyanBack/LiuyanLabel");
        m_FinishTimeLabel = transform.Find("FinishBack/FinishTimeLabel");
        m_HeroNameLabel = transform.Find("HeroIcon/HeroNameLabel");
        back = transform.Find("Back").gameObject;
        liuyanBack = transform.Find("LiuyanBack").gameObject;
        finishBack = transform.Find("FinishBack").gameObject;
        heroIcon = transform.Find("HeroIcon").gameObject;

        heroPosPoint = transform.Find("HeroIcon/HeroPosPoint").gameObject;

        // CreateHero builds nothing for a null profile. It must come after the heroPosPoint lookup
        // because the model is parented there.
        CreateHero(l_HeroProfile);
        m_FinishTime = 0;
        l_finishTime = -1;
        m_HotelLogicState = "stop";
        m_SleepHeroProfile = l_HeroProfile;
        isPlusButton = false;

        // The HotelManager must sit exactly three transforms above the slot for this lookup to
        // find it.
        m_HotelManager = transform.parent.parent.parent.GetComponent<HotelManager>();

        //空板 用作
        if (l_HeroProfile == null)
        {
            SetItemIcon(string.Empty);
            SetLiuyanLabel(string.Empty);
            SetNameLabel(string.Empty);
            UIManager.SetTime(ref m_FinishTimeLabel, 0);
            SetNameLabel(string.Empty);
            // A blank slot still gets 100 as its remaining time, and that is the value the label
            // below ends up showing.
            m_FinishTime = 100;

        }
        else
        {
            m_FinishTime = GameManager.GetHeroSleepTime(m_SleepHeroProfile);
            SetItemIcon(m_SleepHeroProfile.def.spriteName);
            SetLiuyanLabel(m_SleepHeroProfile.def.GetRandomMessage("sleep"));
            SetNameLabel(m_SleepHeroProfile.def.heroName);
        }


        UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
        // Sets the starting point for update()'s wall-clock gap check.
        l_StartTime = GameSetting.GetSystemTime();
    }
    /// <summary>
    /// 用作捷径 赋值影响HotelManager数组
    /// </summary>
    public void Init() {
        // Empty-bed setup: clears all hero and bot data and the labels, hides the speed-up button,
        // and wires the plus button, which only this overload looks up.
        uiManager = GameSetting.uiManager;
        if (UIManager.InitUIObject(transform, ref m_HeroIcon, "HeroIcon")) {
        }
        if (UIManager.InitUIObject(transform, ref m_LikeButton, "LikeButton")) {
            UIEventListener.Get(m_LikeButton.gameObject).onClick = ClickLikeButton;
        }
        m_LiuyanLabel = transform.Find("LiuyanBack/LiuyanLabel");
        m_FinishTimeLabel = transform.Find("FinishBack/FinishTimeLabel");
        m_HeroNameLabel = transform.Find("HeroIcon/HeroNameLabel");

        heroPosPoint = transform.Find("HeroIcon/HeroPosPoint").gameObject;
        back = transform.Find("Back").gameObject;
        liuyanBack = transform.Find("LiuyanBack").gameObject;
        finishBack = transform.Find("FinishBack").gameObject;
        heroIcon = transform.Find("HeroIcon").gameObject;
        m_FinishTime = 0;
        l_finishTime = -1;
        isPlusButton = false;
        m_HotelLogicState = "stop";
        m_HeroAIBot = null;
        m_SleepHeroProfile = null;

        m_HotelManager = transform.parent.parent.parent.GetComponent<HotelManager>();
        SetItemIcon(string.Empty);
        SetLiuyanLabel(string.Empty);
        SetNameLabel(string.Empty);
        UIManager.SetUIObjectText(ref m_FinishTimeLabel, string.Empty);
        m_LikeButton.gameObject.SetActive(false);
        //空床位上的+按钮(预制体上绑定)
        plusButton = transform.Find("PlusButton").gameObject;
        // The plus click opens a gem confirmation priced from m_FinishTime, which this overload
        // leaves at 0.
        UIEventListener.Get(plusButton).onClick = ClickPlusButton;
        l_StartTime = GameSetting.GetSystemTime();
    }
    /// <summary>
    /// 用作挖矿人加入 赋值影响HotelManager数组
    /// </summary>
    public void Init(MineBotAI l_HeroAI) {
        // Binds a mining bot to the slot. The slot shows the bot's hero but stays in "stop" until
        // StartSleep is called.
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        if (UIManager.InitUIObject(transform, ref m_HeroIcon, "HeroIcon")) {
        }
        if (UIManager.InitUIObject(transform, ref m_LikeButton, "LikeButton")) {
            UIEventListener.Get(m_LikeButton.gameObject).onClick = ClickLikeButton;
        }
        m_LiuyanLabel = transform.Find("LiuyanBack/LiuyanLabel");
        m_FinishTimeLabel = transform.Find("FinishBack/FinishTimeLabel");
        m_HeroNameLabel = transform.Find("HeroIcon/HeroNameLabel");

        heroPosPoint = transform.Find("HeroIcon/HeroPosPoint").gameObject;
        back = transform.Find("Back").gameObject;
        liuyanBack = transform.Find("LiuyanBack").gameObject;
        finishBack = transform.Find("FinishBack").gameObject;
        heroIcon = transform.Find("HeroIcon").gameObject;
        CreateHero(l_HeroAI.heroProfile);
        m_FinishTime = 0;
        isPlusButton = false;

        l_finishTime = -1;
        m_HotelLogicState = "stop";
        m_HeroAIBot = l_HeroAI;
        m_SleepHeroProfile = m_HeroAIBot.heroProfile;

        m_HotelManager = transform.parent.parent.parent.GetComponent<HotelManager>();
        if (m_HeroAIBot.heroProfile == null)
        {
            SetItemIcon(string.Empty);
            SetLiuyanLabel(string.Empty);
            SetNameLabel(string.Empty);
            UIManager.SetTime(ref m_FinishTimeLabel, 0);
            // With no profile the method returns early, so m_FinishTime stays 0 and l_StartTime is
            // not refreshed.
            return;
        }

        m_FinishTime = GameManager.GetHeroSleepTime(m_SleepHeroProfile);
        SetItemIcon(m_SleepHeroProfile.def.spriteName);
        SetLiuyanLabel(m_SleepHeroProfile.def.GetRandomMessage("sleep"));
        UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
        SetNameLabel(m_SleepHeroProfile.def.heroName);
        
        l_StartTime = GameSetting.GetSystemTime();
    }
    /// <summary>
    /// 创建卡牌英雄
    /// </summary>
    /// <param name="p_HeroProfile"></param>
    void CreateHero(HeroProfile p_HeroProfile)
    {
        if (p_HeroProfile == null) {
            return;
        }
        // The prefab path is "Prefab/" plus the prefabName that HeroConfig holds for the hero's
        // def id.
        GameObject Hero = (GameObject)Resources.Load("Prefab/" + HeroConfig.GetDefinition(p_HeroProfile.def.id).prefabName);
        GameObject l_HeroObj = NGUITools.AddChild(heroPosPoint.gameObject, Hero);
        // Any earlier model's hero object is destroyed before heroAnim is repointed at the new
        // model.
        if (heroAnim != null)
        {
            NGUITools.Destroy(heroAnim.gameObject);
        }
        HeroPartsLayerLogic heroparts = null;


        heroparts = new HeroPartsLayerLogic();
        // The parts logic is built in code and kept in heroParts so that CheckHeroLayer can rerun
        // its layer check later.
        heroparts.Init(l_HeroObj.transform, 3, p_HeroProfile.def, false);
        heroparts.InitLayer();
        heroParts = heroparts;
        
        // The model must contain a child named hero with a HeroDefaultAnim component; it is put in
        // the Fallen pose and scaled by 70.
        heroAnim = l_HeroObj.transform.Find("hero").GetComponent<HeroDefaultAnim>();
        heroAnim.SendSignalAnim(HeroDefaultAnim.HeroAnimState.Fallen, false);
        l_HeroObj.transform.localScale = new Vector3(70, 70, 70);
    }
    
    /// <summary>
    /// 增加休息的英雄 逻辑信息更新
    /// </summary>
    public void AddSleepHero(MineBotAI l_HeroAI,int p_SaveLoadSleepTime = -1) {
        // Puts a bot's hero to bed on an already initialised slot, and StartSleep then begins the
        // countdown. A positive p_SaveLoadSleepTime restores saved progress; zero or the default
        // -1 uses the full sleep time.
        CreateHero(l_HeroAI.heroProfile);

        m_HeroAIBot = l_HeroAI;
        m_SleepHeroProfile = l_HeroAI.heroProfile;
        if (p_SaveLoadSleepTime > 0)
        {
            m_FinishTime = p_SaveLoadSleepTime;
            //假如计算为负数 我返回大于3600
            if (m_FinishTime > 3600 && m_SleepHeroProfile != null && m_SleepHeroProfile.def != null)
            {
                // Restored values above 3600 are replaced the same way as in update(): by the
                // hero's sleep time, or by 600 without a definition.
                m_FinishTime = GameManager.GetHeroSleepTime(m_SleepHeroProfile);
            }
            else if (m_FinishTime > 3600)
            {
                m_FinishTime = 600;
            }
        }
        else
        {
            m_FinishTime = GameManager.GetHeroSleepTime(m_SleepHeroProfile);  
        }
        

        int l_HotelSleepTime = 0;
        float l_HotelSleepTimeValue = 0;
        SkillDef l_def = null;
        //天资伯乐 英雄休息时间缩短
        l_HotelSleepTime = l_HeroAI.heroProfile.IsTargetEffectSkill(SkillTiggerEffect.HotelSleepTimeChange);
        if(l_HotelSleepTime != 0)
        {
            l_def = SkillConfig.GetDefinition(l_HotelSleepTime);
            l_HotelSleepTimeValue = l_def.CalculateSkillEffectResult();
            l_HeroAI.heroProfile.SkillTriggerVisualEffect(l_HotelSleepTime,"sleep");

            if (l_def.skillValueChangeIsPlus)
            {
                // A flat skill adds its computed value as whole units, for example 600 with a
                // value of -60 gives 540.
                m_FinishTime += (int)l_HotelSleepTimeValue;
                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    Debug.LogError("Debug信息 发动技能 " + SkillConfig.GetDefinition(l_HotelSleepTime).name + " 休息时间减少:" + l_HotelSleepTimeValue.ToString() + "秒");
                }
            }
            else
            {
                // Any other skill scales the current time: 600 with a result of -0.2 gives 600 +
                // (int)(-120) = 480.
                m_FinishTime += (int)(m_FinishTime * l_def.CalculateSkillEffectResult());
                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    Debug.LogError("Debug信息 发动技能 " + SkillConfig.GetDefinition(l_HotelSleepTime).name + " 休息时间减少:" + l_HotelSleepTimeValue.ToString() + "%");
                }
            }
            
        }

        

        SetItemIcon(m_SleepHeroProfile.def.spriteName);
        SetLiuyanLabel(m_SleepHeroProfile.def.GetRandomMessage("sleep"));
        UIManager.SetTime(ref m_FinishTimeLabel, m_FinishTime);
        SetNameLabel(m_SleepHeroProfile.def.heroName);
        // The speed-up button is shown only while a hero occupies the slot; HeroLevelUILogic and
        // the parameterless Init hide it.
        m_LikeButton.gameObject.SetActive(true);
        l_StartTime = GameSetting.GetSystemTime();
    }
    /// <summary>
    /// 卸货工作显示值等 逻辑信息更新
    /// </summary>
    public void StartSleep() {
        // Switching the state is what makes update() start counting. The bot object stays hidden
        // until the sleep ends.
        m_HotelLogicState = "sleep";
        if (m_HeroAIBot != null) {
            m_HeroAIBot.gameObject.SetActive(false);
        }
    }

    public void SetItemIcon(string spriteName) {
        spriteName = "a001";
        UIManager.SetUIObjectSpriteName(ref m_HeroIcon, spriteName);
    }
    public void SetLiuyanLabel(string text) {
        UIManager.SetUIObjectText(ref m_LiuyanLabel, text);
    }
    public void SetNameLabel(string text)
    {
        UIManager.SetUIObjectText(ref m_HeroNameLabel, text);
    }
    /// <summary>
    /// 英雄升级等级执行UI
    /// </summary>
    public void HeroLevelUILogic()
    {
       // Resets the slot to empty after a finished or bought sleep. Callers must finish using
       // m_HeroAIBot first, because it is nulled here.
       m_SleepHeroProfile = null;
       m_HeroAIBot = null;
       if (heroAnim != null)
       {
           // heroAnim sits on the hero child, so its parent is the whole model that CreateHero
           // added under heroPosPoint.
           NGUITools.Destroy(heroAnim.transform.parent);
       }
        m_LikeButton.gameObject.SetActive(false);
        heroAnim = null;
        heroParts = null;
        m_HotelLogicState = "stop";
        SetItemIcon(string.Empty);
        SetLiuyanLabel(string.Empty);
        SetNameLabel(string.Empty);
        UIManager.SetUIObjectText(ref m_FinishTimeLabel, string.Empty);
        //设计上:当前若大于休息容量 则 释放一个预制体
        if (GameSetting.uiManager.hotelManager.m_HotelHeroDict.Count > GameSetting.uiManager.hotelManager.HotelSleepCount) {
            GameSetting.uiManager.hotelManager.m_DeletePrefab = this;
        }
    }
    int needGem;
    /// <summary>
    /// 重要!点击加速按钮 通知
    /// </summary>
    /// <param name="button"></param>
    public void ClickLikeButton(GameObject button) {

        // The base price comes from GameSetting.GetNeedGem applied to the remaining time.
        needGem = GameSetting.GetNeedGem(m_FinishTime);

        //英雄等级+技能
        if(m_HeroAIBot != null && m_HeroAIBot.heroProfile != null && m_HeroAIBot.heroProfile.level > 0)
        {
            // The tenth of the level is truncated before the multiply: level 5 gives (int)0.5 = 0
            // and a factor of 1, and level 12 gives a factor of 2, each then multiplied by 1700.
            needGem = needGem * (1+(int)(m_HeroAIBot.heroProfile.level * 0.1f)) * 1700;
        }
        

        string l_Text1 = LanguageConfig.GetLanguageDefText("gemToSkilWork1");
        string l_Text2 = LanguageConfig.GetLanguageDefText("gemToSkilWork2");
        // The confirm dialog calls ClickLikeButtonEvent, with needGem still holding this price.
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Text1 + needGem.ToString() + l_Text2, ClickLikeButtonEvent, null);
    }
    

    /// <summary>
    /// 重要!点击加速按钮 通知
    /// </summary>
    /// <param name="button"></param>
    void ClickLikeButtonEvent(GameObject button) {
        // On confirmation this repeats update()'s finish path, then closes the dialog and deducts
        // needGem from PlayerData.money; otherwise it closes the dialog and shows a tip.
        if(PlayerData.money >= needGem){
            m_FinishTime = 0;
            m_HotelLogicState = "stop";
            m_HotelManager.ItemFinishSleep(this);
            if (m_HeroAIBot != null) {
                m_HeroAIBot.gameObject.SetActive(true);
                m_HeroAIBot.ChangeAIState("fsm_fanhuiVillage");
                SaveLoadData.HeroBackShopSaveData(m_HeroAIBot.heroProfile);
            }
            // This call runs only after the bot has been released, since it clears m_HeroAIBot.
            HeroLevelUILogic();
            GameSetting.uiManager.ReturnUI();
            PlayerData.AddMoney(needGem * -1);
        }
        else
        {
            GameSetting.uiManager.ReturnUI();
            string l_Text = LanguageConfig.GetLanguageDefText("moneyIsNotEnough");
            GameSetting.uiManager.TanChuTip(l_Text);
        }
    }

    /// <summary>
    /// 点击更换+按钮 通知
    /// </summary>
    /// <param name="button"></param>
    public void ClickPlusButton(GameObject button) {

        needGem = GameSetting.GetNeedGem(m_FinishTime);
        string l_Text1 = LanguageConfig.GetLanguageDefText("gemToSkilWork1");
        string l_Text2 = LanguageConfig.GetLanguageDefText("gemToSkilWork2");
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Text1 + needGem.ToString() + l_Text2, ClickPlusButtonEvent, null);
    }

    /// <summary>
    /// 点击更换+按钮 通知
    /// </summary>
    /// <param name="button"></param>
    void ClickPlusButtonEvent(GameObject button)
    {
        // With enough gems, the manager's ClickPlusButton runs before the dialog closes and the
        // gems are deducted. Otherwise the dialog closes and UIManager.GemNoEnough runs.
        if(PlayerData.gem >= needGem){
            m_HotelManager.ClickPlusButton();
            GameSetting.uiManager.ReturnUI();
            PlayerData.AddGem(needGem * -1);
        }
        else
        {
            string l_Text = LanguageConfig.GetLanguageDefText("gemNouEnough");
            GameSetting.uiManager.ReturnUI();
            uiManager.GemNoEnough();
        }
    }

    public void SetPlusButtonShoeClose(bool p_ShowState)
    {
        // Relies on the parameterless Init, the only place plusButton is assigned.
        plusButton.SetActive(p_ShowState);
    }

    public void CheckHeroLayer()
    {
        // Does nothing before CreateHero has built parts, or after HeroLevelUILogic has cleared
        // them.
        if(heroParts != null)
        {
            heroParts.CheckLayer();
        }
    }

    /// <summary>
    /// 切换模式主要是为了预防玻璃背后还点
    /// </summary>
    /// <param name="p_State"></param>
    public void SetPlusButtonMode(bool p_State)
    {
        // In plus mode the five background sprites get alpha 0, and otherwise alpha 1; the colour
        // stays white either way.
        isPlusButton = p_State;
        Color l_startColor;
        Color l_endColor;

        if (isPlusButton)
        {
            l_startColor = new Color(1, 1, 1, 0);
            l_endColor = new Color(1, 1, 1, 1);
        }
        else
        {
            l_startColor = new Color(1, 1, 1, 1);
            l_endColor = new Color(1, 1, 1, 0);
        }

        back.GetComponent<UISprite>().color = l_startColor;
        liuyanBack.GetComponent<UISprite>().color = l_startColor;
        finishBack.GetComponent<UISprite>().color = l_startColor;
        heroIcon.GetComponent<UISprite>().color = l_startColor;
        m_LikeButton.GetComponent<UISprite>().color = l_startColor;
    }
}
