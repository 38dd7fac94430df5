/*
 * 英雄在村庄与野外地图上的行动控制（矮人机器人）。
 * A hero's walker: an FSM over EnumType.HeroFsmState moves it toward `target` frame by frame and
 * keeps `heroFsmState`, the string the dungeon panel and the hotel watch. The expedition itself
 * (DilaoMaoxianInfo) sends it out, back and to bed; this class walks, waits, reports arrival
 * through PlusHeroIsReadyCount and sets the pose. The parts live under heroRoot/hero.
 */
using System.Collections.Generic;
using UnityEngine;
using APE;

/// <summary>
/// Until Init runs, fsm is null and Update does nothing; heroProfile must be assigned before Init,
/// because the part layers are built only when it is set.
/// </summary>
public class MineBotAI : MonoBehaviour
{
    //动画状态 Animator "state"
    public static int ANIM_IDLE = 0;
    /// <summary>
    /// These values go to the Animator "state" integer through heroAnimState; SendSignalAnim writes
    /// the separate "Signal" integer.
    /// </summary>
    public static int ANIM_RUN = 2;
    public static int ANIM_BATTLE = 3;
    public static int ANIM_TIAOWU = 4;
    public static int ANIM_DAODI = 5;
    //Animator "Signal"
    public static int SIGNAL_SLEEP = 5;

    [HideInInspector]
    public HeroProfile heroProfile;
    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public int layerIndex;
    public GameObject heroRoot { get; private set; }
    public GameObject hero { get; private set; }
    public Animator heroAnimator { get; private set; }
    public float moveSpeed = 3f;

    /// <summary>
    /// States with no enter callback keep whatever heroFsmState the caller wrote before jumping.
    /// </summary>
    public FSM<EnumType.HeroFsmState> fsm;
    /// <summary>
    /// A finer label than the FSM state: DilaoFanhuiVillage and SleepHotel branch on it, and
    /// ChangeAIState and SetTargetPos write it before jumping.
    /// </summary>
    [HideInInspector]
    public string heroFsmState = string.Empty;
    /// <summary>
    /// Pushed to the Animator after fsm.Update in Update, so a pose chosen during this frame's
    /// state logic shows the same frame.
    /// </summary>
    [HideInInspector]
    public int heroAnimState;
    [HideInInspector]
    public string pathDebugType = string.Empty;

    //冒险信息
    [HideInInspector]
    public DilaoDef targetDilao;
    [HideInInspector]
    public string targetName = string.Empty;
    [HideInInspector]
    public int maoxianIndex;
    /// <summary>
    /// When set, GetMaoxianInfo returns it instead of looking up maoxianDict by the dungeon name.
    /// </summary>
    [HideInInspector]
    public DilaoMaoxianInfo m_SingleMaoxianInfo;
    /// <summary>
    /// Remaining wait and last clock reading, in GameSetting.GetSystemTime units; TanxianWaitUpdate
    /// subtracts the elapsed difference.
    /// </summary>
    [HideInInspector]
    public float m_TanxianWaitTime;
    [HideInInspector]
    public long l_StartTime;
    /// <summary>
    /// "success" or "failure", chosen from the rolled drops; DilaoBounsEnter picks the signal from
    /// it.
    /// </summary>
    [HideInInspector]
    public string m_BounsState = string.Empty;
    /// <summary>
    /// Items are merged by id; the list is cleared in WaitEnter, in BackStateLogic and before each
    /// roll.
    /// </summary>
    [HideInInspector]
    public List<ItemInfo> dropItemList;
    /// <summary>
    /// "fail" forces the fallen pose in DilaoWaitUpdate; WaitEnter clears it.
    /// </summary>
    [HideInInspector]
    public string tanxianAnimState = string.Empty;

    //回村等待领取战利品的站位
    [HideInInspector]
    public StandPointInfo m_WaitBounsPoint;
    /// <summary>
    /// Slot passed to GetStandPos, replaced by slot 1 when the team has only one hero.
    /// </summary>
    [HideInInspector]
    public int m_WaitBounsIndex;
    [HideInInspector]
    public int m_RandomAnimIndex;

    [HideInInspector]
    public bool m_DilaoUIInfoIsTiggerSkill;
    [HideInInspector]
    public bool m_IsTriggerBattleSkill;
    [HideInInspector]
    public bool m_IsTriggerLifeSkill;

    private HeroPartsLayerLogic m_HeroParts;
    /// <summary>
    /// Starts true; return paths walk to the village edge and then teleport through EnterVillage
    /// only while it is false.
    /// </summary>
    private bool m_IsInVillage = true;
    /// <summary>
    /// Set by GetMessage; while true, ClickEvent ignores taps.
    /// </summary>
    private bool m_IsBackDrag;
    /// <summary>
    /// Makes the bounsWait report happen once per arrival; it is reset when bounsWait begins.
    /// </summary>
    private bool m_IsReadyCounted;

    /// <summary>
    /// 初始化 p_Tran为自身 p_LayerIndex为图层序号
    /// </summary>
    public void Init(Transform p_Tran, int p_LayerIndex)
    {
        heroRoot = p_Tran.Find("heroRoot").gameObject;
        hero = heroRoot.transform.Find("hero").gameObject;
        heroAnimator = hero.GetComponent<Animator>();
        layerIndex = p_LayerIndex;
        if (heroProfile != null)
        {
            m_HeroParts = new HeroPartsLayerLogic();
            m_HeroParts.Init(heroRoot.transform, p_LayerIndex, heroProfile.def, true);
            m_HeroParts.InitLayer();
        }
        dropItemList = new List<ItemInfo>();
        // The FSM starts in Ready, which hides heroRoot, so the hero is invisible right after
        // Init.
        BuildFSM();
        CheckSwordSpriteChange();
    }

    void Update()
    {
        if (fsm == null)
        {
            return;
        }
        fsm.Update();
        if (heroAnimator != null)
        {
            heroAnimator.SetInteger("state", heroAnimState);
        }
    }

    #region 状态机
    void BuildFSM()
    {
        fsm = new FSM<EnumType.HeroFsmState>();
        fsm.CreateState(EnumType.HeroFsmState.Ready, ReadyEnter);
        fsm.CreateState(EnumType.HeroFsmState.Wait, WaitEnter);
        fsm.CreateState(EnumType.HeroFsmState.DilaoChufa, DilaoChufaEnter, DilaoChufaUpdate);
        fsm.CreateState(EnumType.HeroFsmState.DilaoWait, DilaoWaitEnter, DilaoWaitUpdate);
        // Reuses DilaoWaitUpdate with no enter callback, so the battle pose stays and no second
        // ready report is made.
        fsm.CreateState(EnumType.HeroFsmState.StandPointFullWait, null, DilaoWaitUpdate);
        fsm.CreateState(EnumType.HeroFsmState.DilaoFanhuiVillage, null, DilaoFanhuiVillageUpdate);
        fsm.CreateState(EnumType.HeroFsmState.FanhuiYewai, ShowHero, FanhuiYewaiUpdate);
        fsm.CreateState(EnumType.HeroFsmState.FanhuiVillage, FanhuiVillageEnter, FanhuiVillageUpdate);
        fsm.CreateState(EnumType.HeroFsmState.SleepHotel, SleepHotelEnter, SleepHotelUpdate);
        // No callbacks: the hero stays on the chair SleepHotelUpdate placed it on until another
        // call jumps elsewhere.
        fsm.CreateState(EnumType.HeroFsmState.HotelFullToWait);
        fsm.CreateState(EnumType.HeroFsmState.TanxianWait, TanxianWaitEnter, TanxianWaitUpdate);
        fsm.CreateState(EnumType.HeroFsmState.DilaoBouns, DilaoBounsEnter);
        fsm.Start(EnumType.HeroFsmState.Ready);
    }

    //在商店里待命（隐藏）
    void ReadyEnter()
    {
        heroFsmState = "ready";
        heroAnimState = ANIM_IDLE;
        m_IsInVillage = true;
        heroRoot.SetActive(false);
    }

    //回到商店
    void WaitEnter()
    {
        heroFsmState = "wait";
        heroAnimState = ANIM_IDLE;
        heroRoot.SetActive(false);
        tanxianAnimState = string.Empty;
        dropItemList.Clear();
        // Saving and the shop effect come after hiding; the shop call is skipped while uiManager
        // or shopUI is null.
        SaveLoadData.HeroBackShopSaveData(heroProfile);
        if (GameSetting.uiManager != null && GameSetting.uiManager.shopUI != null)
        {
            GameSetting.uiManager.shopUI.ReturnEffect(heroProfile);
        }
    }

    //从村庄出发前往地牢
    void DilaoChufaEnter()
    {
        ShowHero();
        m_IsInVillage = false;
        m_DilaoUIInfoIsTiggerSkill = false;
        m_IsTriggerLifeSkill = false;
        heroFsmState = "fsm_dilaoChufa";
        heroAnimState = ANIM_RUN;
        // Teleports to the wild village point and aims at the dungeon; target must already exist
        // and targetDilao must be set through SetTargetDilao before the jump.
        transform.position = GameSetting.gameManager.GetSencePos("yewaiVillagePoint", heroRoot);
        target.position = GameSetting.gameManager.GetDilaoTran(targetDilao);
        CheckSwordSpriteChange();
        SayTypeMessage("go");
    }

    void DilaoChufaUpdate()
    {
        if (MoveToTarget())
        {
            fsm.Jump(EnumType.HeroFsmState.DilaoWait);
        }
    }

    //抵达地牢 等待战斗结果
    void DilaoWaitEnter()
    {
        m_IsInVillage = false;
        heroFsmState = "fsm_DilaoWait";
        heroAnimState = ANIM_BATTLE;
        RotateBot("left");
        // Only YeWai dungeons keep the model visible; other types hide the hero object while
        // heroRoot stays active.
        if (targetDilao != null && targetDilao.dilaoType != EnumType.DilaoType.YeWai)
        {
            hero.SetActive(false);
        }
        // Reported once, on entry, not every frame.
        PlusHeroIsReadyCount();
    }

    void DilaoWaitUpdate()
    {
        DilaoMaoxianInfo l_Info = GetMaoxianInfo();
        if (l_Info == null)
        {
            return;
        }
        // The first case outranks the later ones: maoxianState "back" with tanxianAnimState "fail"
        // still shows the fallen pose.
        if (l_Info.maoxianState == "bouns" || tanxianAnimState == "fail")
        {
            heroFsmState = "fsm_DilaoWait_Daodi";
            heroAnimState = ANIM_DAODI;
        }
        else if (l_Info.maoxianState == "waitStandPointEmpty")
        {
            heroFsmState = "waitStandPointEmpty";
            // The guard stops the jump from repeating every frame, since this update also runs
            // inside StandPointFullWait.
            if (fsm.currentStateID != EnumType.HeroFsmState.StandPointFullWait)
            {
                fsm.Jump(EnumType.HeroFsmState.StandPointFullWait);
            }
        }
        else if (l_Info.maoxianState == "back")
        {
            heroFsmState = "readyStartWaitBouns";
        }
        else
        {
            heroFsmState = "fsm_DilaoWait";
        }
    }

    //带着战利品回村 到站位等待领取
    void DilaoFanhuiVillageUpdate()
    {
        // Three phases keyed by heroFsmState: walk to the village edge, walk to the wait spot,
        // then wait. SetTargetPos supplies "fsm_waitBounsBack" and the first target.
        if (heroFsmState == "fsm_waitBounsBack")
        {
            if (!MoveToTarget())
            {
                return;
            }
            EnterVillage();
            if (m_WaitBounsPoint != null)
            {
                DilaoMaoxianInfo l_Info = GetMaoxianInfo();
                // A one-hero team always takes slot 1; without a stand point the hero walks to
                // villageStandPoint.
                target.position = m_WaitBounsPoint.GetStandPos(l_Info != null && l_Info.heroList.Count == 1 ? 1 : m_WaitBounsIndex);
            }
            else
            {
                target.position = GameSetting.gameManager.GetSencePos("villageStandPoint", heroRoot);
            }
            heroFsmState = "bounsEnterVillage";
            SayTypeMessage("back");
        }
        else if (heroFsmState == "bounsEnterVillage")
        {
            if (!MoveToTarget())
            {
                return;
            }
            heroFsmState = "bounsWait";
            m_IsReadyCounted = false;
            RotateBot("left");
            //0 独坐 1 依靠 2 跳舞
            heroAnimState = m_RandomAnimIndex == 2 ? ANIM_TIAOWU : ANIM_IDLE;
            if (m_RandomAnimIndex == 1)
            {
                SendSignalAnim(3);
            }
        }
        else if (heroFsmState == "bounsWait")
        {
            // Once the label becomes "waitBouns", no branch matches, so later frames do nothing
            // until a call changes it; the ready report waits until the team reaches
            // FanhuiWaitPoint.
            DilaoMaoxianInfo l_Info = GetMaoxianInfo();
            if (l_Info == null || l_Info.maoxianState == "waitBouns")
            {
                heroFsmState = "waitBouns";
            }
            else if (!m_IsReadyCounted && l_Info.fsm.currentStateID == EnumType.DilaoMaoxianState.FanhuiWaitPoint)
            {
                //全队出发后才报到（Back状态每帧清零）
                m_IsReadyCounted = true;
                PlusHeroIsReadyCount();
            }
        }
    }

    //野外返回村庄 失败或领完战利品
    void FanhuiYewaiUpdate()
    {
        // Walks only while outside the village; a hero already inside goes straight to the report
        // and the jump in the same frame.
        if (!m_IsInVillage)
        {
            if (!MoveToTarget())
            {
                return;
            }
            EnterVillage();
        }
        // Reports only when the team is in FailureBack or FailureBackStart; this runs once because
        // both branches below leave the state.
        ReportReady(EnumType.DilaoMaoxianState.FailureBack, EnumType.DilaoMaoxianState.FailureBackStart);
        // "fsm_dilaoBack" goes to the hotel; any other label, such as "fsm_fanhuiYewai", goes to
        // the shop through FanhuiVillage.
        if (heroFsmState == "fsm_dilaoBack")
        {
            fsm.Jump(EnumType.HeroFsmState.SleepHotel);
        }
        else
        {
            ChangeAIState("fsm_fanhuiVillage");
        }
    }

    //回商店
    void FanhuiVillageEnter()
    {
        ShowHero();
        heroFsmState = "fsm_fanhuiVillage";
        heroAnimState = ANIM_RUN;
        // A hero coming from the wild is first teleported to the village exit point.
        if (!m_IsInVillage)
        {
            EnterVillage();
        }
        target.position = GameSetting.gameManager.GetSencePos("villageStandPoint", heroRoot);
    }

    void FanhuiVillageUpdate()
    {
        if (MoveToTarget())
        {
            fsm.Jump(EnumType.HeroFsmState.Wait);
        }
    }

    //去旅馆睡觉（已在床上时不动）
    void SleepHotelEnter()
    {
        // An inactive object is left untouched, and this callback does not set the
        // "fsm_sleepHotel" label.
        if (!gameObject.activeSelf)
        {
            return;
        }
        ShowHero();
        heroFsmState = "fsm_sleepHotel";
        heroAnimState = ANIM_RUN;
        if (!m_IsInVillage)
        {
            EnterVillage();
        }
        target.position = GameSetting.gameManager.GetSencePos("villageHotelPoint", heroRoot);
    }

    void SleepHotelUpdate()
    {
        // The label check makes the arrival code run once: arriving sets "wait", and later frames
        // return here.
        if (heroFsmState != "fsm_sleepHotel" || !MoveToTarget())
        {
            return;
        }
        heroFsmState = "wait";
        heroAnimState = ANIM_IDLE;
        // The stand point is freed only if this hero still holds it; the reference is dropped
        // either way.
        if (m_WaitBounsPoint != null && m_WaitBounsPoint.standHeroProfile == heroProfile)
        {
            m_WaitBounsPoint.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
        }
        m_WaitBounsPoint = null;
        ReportReady(EnumType.DilaoMaoxianState.GoSleep, EnumType.DilaoMaoxianState.WaitSleepReady);
        SaveLoadData.HeroHotelSleepSaveData(heroProfile);
        HotelManager l_Hotel = GameSetting.uiManager.hotelManager;
        // When AddNewHeroUI returns false, the hero joins waitSleepHeroList, jumps to the
        // callback-less HotelFullToWait, and is placed on a chair with position and target both
        // set, so no walking follows.
        if (!l_Hotel.AddNewHeroUI(this))
        {
            //旅馆满了 坐在椅子上等
            l_Hotel.waitSleepHeroList.Add(this);
            fsm.Jump(EnumType.HeroFsmState.HotelFullToWait);
            transform.position = target.position = GameSetting.gameManager.SitToWaitChairPoint(this);
            SendSignalAnim(SIGNAL_SLEEP);
        }
    }

    //普通探险：在探险点等待
    void TanxianWaitEnter()
    {
        ShowHero();
        m_IsInVillage = false;
        heroFsmState = "fsm_tanxianStartWait";
        heroAnimState = ANIM_BATTLE;
        l_StartTime = GameSetting.GetSystemTime();
        // A null targetDilao gives zero wait, so the next update ends at once with no drops.
        m_TanxianWaitTime = targetDilao != null ? targetDilao.completeNeedTime : 0;
    }

    void TanxianWaitUpdate()
    {
        long l_Now = GameSetting.GetSystemTime();
        // Only forward clock movement counts. Example: wait 60, start 1000, now 1025 leaves 35 and
        // a new start of 1025.
        if (l_Now > l_StartTime)
        {
            m_TanxianWaitTime -= l_Now - l_StartTime;
            l_StartTime = l_Now;
        }
        if (m_TanxianWaitTime > 0)
        {
            return;
        }
        m_TanxianWaitTime = 0;
        //探险结束 抽取掉落物品
        dropItemList.Clear();
        // Rolls newBounsItemCount times, skips ids of 0 or less and merges repeats; rolls 5, 5, 0
        // give one ItemInfo(5, 2).
        int l_Count = targetDilao != null ? targetDilao.newBounsItemCount : 0;
        for (int i = 0; i < l_Count; i++)
        {
            int l_ItemID = DropListConfig.RandomDropList(DropListConfig.GetDefinition(targetDilao.dropListKey));
            if (l_ItemID <= 0)
            {
                continue;
            }
            ItemInfo l_Find = dropItemList.Find(x => x.objectID == l_ItemID);
            if (l_Find != null)
            {
                l_Find.num++;
            }
            else
            {
                dropItemList.Add(new ItemInfo(l_ItemID, 1));
            }
        }
        // Any drop means success; a zero count or all rolls skipped means failure.
        m_BounsState = dropItemList.Count > 0 ? "success" : "failure";
        heroFsmState = dropItemList.Count > 0 ? "tanxianComplete" : "tanxianFailure";
        fsm.Jump(EnumType.HeroFsmState.DilaoBouns);
    }

    //探险结束 在探险点等待收购
    void DilaoBounsEnter()
    {
        heroAnimState = ANIM_IDLE;
        RotateBot("left");
        SendSignalAnim(m_BounsState == "failure" ? 1 : 2);
    }
    #endregion

    #region 外部调用
    /// <summary>
    /// 改变AI状态 需要立刻动作的状态会切换状态机
    /// </summary>
    public void ChangeAIState(string p_State)
    {
        // Only these two labels cause jumps; any other string just relabels the current state for
        // the states that branch on it.
        heroFsmState = p_State;
        if (p_State == "fsm_sleepHotel")
        {
            fsm.Jump(EnumType.HeroFsmState.SleepHotel);
        }
        else if (p_State == "fsm_fanhuiVillage")
        {
            fsm.Jump(EnumType.HeroFsmState.FanhuiVillage);
        }
    }

    public void SetTargetDilao(DilaoDef p_DilaoDef)
    {
        targetDilao = p_DilaoDef;
        // A null def also clears the name that BackStateLogic passes to BackTanxianPoint.
        targetName = p_DilaoDef != null ? p_DilaoDef.name : string.Empty;
    }

    /// <summary>
    /// 设置移动目标  fsm_waitBounsBack:带战利品回村  fsm_dilaoBack/fsm_fanhuiYewai:回村
    /// </summary>
    public void SetTargetPos(Vector3 p_Pos, string p_State)
    {
        // Always shows the hero. "fsm_waitBounsBack" also marks it as outside the village so
        // DilaoFanhuiVillage walks; the two return labels jump to FanhuiYewai, where the label
        // later chooses hotel or shop; other labels only move the target.
        target.position = p_Pos;
        heroFsmState = p_State;
        ShowHero();
        if (p_State == "fsm_waitBounsBack")
        {
            m_IsInVillage = false;
            fsm.Jump(EnumType.HeroFsmState.DilaoFanhuiVillage);
        }
        else if (p_State == "fsm_dilaoBack" || p_State == "fsm_fanhuiYewai")
        {
            fsm.Jump(EnumType.HeroFsmState.FanhuiYewai);
        }
    }

    /// <summary>
    /// 单人冒险信息
    /// </summary>
    public void SetMaoxianInfo(DilaoMaoxianInfo p_MaoxianInfo)
    {
        m_SingleMaoxianInfo = p_MaoxianInfo;
        // The hero is added to the team list at most once; passing null makes GetMaoxianInfo fall
        // back to the dictionary.
        if (p_MaoxianInfo != null && !p_MaoxianInfo.heroList.Contains(heroProfile))
        {
            p_MaoxianInfo.heroList.Add(heroProfile);
        }
    }

    /// <summary>
    /// 通知所属冒险 该英雄已就位
    /// </summary>
    public void PlusHeroIsReadyCount()
    {
        DilaoMaoxianInfo l_Info = GetMaoxianInfo();
        // Only team members are counted, and there is no per-hero guard here, so callers track
        // whether they have already reported.
        if (l_Info != null && l_Info.heroList.Contains(heroProfile))
        {
            l_Info.heroIsReadyCount++;
        }
    }

    /// <summary>
    /// 普通探险结束 离开冒险状态回村
    /// </summary>
    public void BackStateLogic()
    {
        // The point is freed by name first; a single expedition then runs the return itself, and
        // otherwise the hero walks back as "fsm_fanhuiYewai" and goes on to the shop.
        GameSetting.gameManager.yewaiManager.BackTanxianPoint(targetName);
        dropItemList.Clear();
        if (m_SingleMaoxianInfo != null)
        {
            m_SingleMaoxianInfo.MaoxianStartBack();
            return;
        }
        SetTargetPos(GameSetting.gameManager.GetSencePos("yewaiVillagePoint", heroRoot), "fsm_fanhuiYewai");
        heroAnimState = ANIM_RUN;
    }

    public void GetMessage(string p_Message)
    {
        if (p_Message == "BackMouseDown")
        {
            m_IsBackDrag = true;
        }
        else if (p_Message == "BackMouseUp")
        {
            m_IsBackDrag = false;
        }
    }

    /// <summary>
    /// 点击英雄：说话 冒险中或待领取时打开地牢信息
    /// </summary>
    public void ClickEvent()
    {
        // Ignored during a background drag. The first matching case picks the message: setting
        // out, bonus waiting, hotel, in village, else random.
        if (m_IsBackDrag || heroProfile == null)
        {
            return;
        }
        if (heroFsmState == "fsm_dilaoChufa")
        {
            SayTypeMessage("go");
        }
        else if (heroFsmState == "waitBouns" || heroFsmState == "bounsWait" || heroFsmState == "bounsEnterVillage")
        {
            SayTypeMessage("back");
        }
        else if (fsm.currentStateID == EnumType.HeroFsmState.SleepHotel || fsm.currentStateID == EnumType.HeroFsmState.HotelFullToWait)
        {
            SayTypeMessage("sleep");
        }
        else if (m_IsInVillage)
        {
            SayTypeMessage("ready");
        }
        else
        {
            SayTypeMessage("random");
        }
        // After the message, the dungeon info UI opens for a single expedition or while waiting
        // for the bonus.
        if (m_SingleMaoxianInfo != null || heroFsmState == "waitBouns")
        {
            GameSetting.uiManager.ShowDilaoInfoUI(this);
        }
    }

    public void SendSignalAnim(int p_Signal)
    {
        if (heroAnimator != null)
        {
            heroAnimator.SetInteger("Signal", p_Signal);
        }
    }

    public void RotateBot(string p_Dir)
    {
        // Any string other than "left" faces right, at 0 degrees.
        heroRoot.transform.localRotation = Quaternion.Euler(new Vector3(0, p_Dir == "left" ? 180 : 0, 0));
    }

    /// <summary>
    /// 武器图片跟随装备
    /// </summary>
    public void CheckSwordSpriteChange()
    {
        // With no sword node, renderer or profile nothing changes; with no weapon the sprite is
        // cleared; with a missing texture the old sprite stays. Each call creates a new Sprite
        // from an 80 by 80 rect at the texture origin.
        Transform l_Sword = hero.transform.Find("bodyup/righthand1/righthand3/sword1");
        SpriteRenderer l_Render = l_Sword != null ? l_Sword.GetComponent<SpriteRenderer>() : null;
        if (l_Render == null || heroProfile == null)
        {
            return;
        }
        if (heroProfile.wuqi == null || heroProfile.wuqi.def == null)
        {
            l_Render.sprite = null;
            return;
        }
        Texture2D l_Texture = Resources.Load("NewItem/" + heroProfile.wuqi.def.spriteName) as Texture2D;
        if (l_Texture != null)
        {
            l_Render.sprite = Sprite.Create(l_Texture, new Rect(0, 0, 80, 80), new Vector2(0.5f, 0.5f));
        }
    }
    #endregion

    #region 工具
    //向目标移动一步 到达返回true
    bool MoveToTarget()
    {
        Vector3 l_Pos = transform.position;
        Vector3 l_Target = target.position;
        // Snapping within one frame's step prevents overshoot: speed 3 at a 0.02 s frame gives
        // 0.06, so a distance of 0.05 snaps and returns true.
        if (Vector3.Distance(l_Pos, l_Target) <= moveSpeed * Time.deltaTime)
        {
            transform.position = l_Target;
            pathDebugType = "arrive";
            return true;
        }
        // Faces left only when the target has a smaller x; equal x faces right.
        RotateBot(l_Target.x < l_Pos.x ? "left" : "right");
        transform.position = Vector3.MoveTowards(l_Pos, l_Target, moveSpeed * Time.deltaTime);
        pathDebugType = "move";
        return false;
    }

    //从野外村庄点进入村庄
    void EnterVillage()
    {
        m_IsInVillage = true;
        // Teleports whatever the current position is, so callers use it only once the hero has
        // reached the village edge or is coming from outside.
        transform.position = GameSetting.gameManager.GetSencePos("villageExitPoint", heroRoot);
    }

    void ShowHero()
    {
        // All three levels are activated, because an inactive parent would keep the children
        // hidden.
        gameObject.SetActive(true);
        heroRoot.SetActive(true);
        hero.SetActive(true);
    }

    void SayTypeMessage(string p_Type)
    {
        if (heroProfile != null && heroProfile.def != null && GameSetting.uiManager != null)
        {
            GameSetting.uiManager.SayMessage(this, heroProfile.def.GetRandomMessage(p_Type), false, "3d");
        }
    }

    //所属冒险处于这些状态时才报到
    void ReportReady(params EnumType.DilaoMaoxianState[] p_States)
    {
        DilaoMaoxianInfo l_Info = GetMaoxianInfo();
        // Array.IndexOf compares the team's current state with each listed state.
        if (l_Info != null && System.Array.IndexOf(p_States, l_Info.fsm.currentStateID) >= 0)
        {
            PlusHeroIsReadyCount();
        }
    }

    //单人冒险 或 队伍冒险信息
    DilaoMaoxianInfo GetMaoxianInfo()
    {
        // The single expedition comes first, then maoxianDict keyed by the dungeon name; the
        // result is null when neither exists.
        if (m_SingleMaoxianInfo != null)
        {
            return m_SingleMaoxianInfo;
        }
        DilaoMaoxianInfo l_Info = null;
        if (targetDilao != null && GameSetting.gameManager.maoxianDict != null)
        {
            GameSetting.gameManager.maoxianDict.TryGetValue(targetDilao.name, out l_Info);
        }
        return l_Info;
    }
    #endregion
}
