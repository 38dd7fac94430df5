/*
 * Fills a panel for one Dilao run, opened through InitNoraml for a single MineBotAI or through
 * InitDilao for a DilaoDef and its run from maoxianDict. Both call FindObject to resolve children
 * by path and wire clicks, spawn heroes into up to three slots, and pass the state to ChangeUIInfo
 * for the button text, layout and drop list mode. The lower-case update is not a Unity message, so
 * it runs only when other code calls it. It rebuilds when the bot's heroFsmState or the run's
 * maoxianState changes, and serves needUpdateDropList and needUpdateAnim requests. An ad reward
 * sets PlayerPrefs flags that later drop list rebuilds read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text;
using LitJson;
using static EnumType;

/// <summary>
/// Component on the panel root. Every path passed to transform.Find in FindObject is relative to
/// this object's transform, so the prefab hierarchy under it must keep those names.
/// </summary>
public class DilaoInfoUI : MonoBehaviour
{

    /// <summary>
    /// These child references start null and are filled by FindObject. If a named child is missing,
    /// Find returns null and the following GetComponent or gameObject access throws, so renaming a
    /// child in the prefab breaks panel opening.
    /// </summary>
    private UIScrollView dropItemScroll;
    private UIGrid dropItemGrid;
    private UIScrollView dilaoHeroScroll;
    private UIGrid dilaoHeroGrid;
    private GameObject npcMaster;
    private GameObject slimeObject;

    /// <summary>
    /// Assigned in the inspector and instantiated under dropItemGrid and dilaoHeroGrid. When either
    /// is unassigned, AddDilaoDropItem or AddYingxioUI returns without adding anything.
    /// </summary>
    public GameObject m_DropItemPrefab;
    public GameObject m_DilaoHeroPrefab;

    /// <summary>
    /// Other code sets this to ask for one drop list rebuild. update clears it and picks num,
    /// canbuy or none from the current state, and both Init methods reset it to false.
    /// </summary>
    [HideInInspector]
    public bool needUpdateDropList;
    /// <summary>
    /// Request flag like needUpdateDropList. update serves it after its state-change handling and
    /// then clears it.
    /// </summary>
    [HideInInspector]
    public bool needUpdateAnim;
    /// <summary>
    /// Bot whose single run is shown. Only InitNoraml sets it, and InitDilao sets it to null, so a
    /// non-null value selects the bot branches in update, RemoveItem and ClickMaoxianButton.
    /// </summary>
    [HideInInspector]
    public MineBotAI m_TargetBotAI;
    /// <summary>
    /// When this is debug1, debug2, debug3 or debugAll, InitDilao spawns debug heroes in those
    /// slots instead of the run's own heroes.
    /// </summary>
    public string DebugType;

    /// <summary>
    /// Hero cards in the hero scroll grid, one per AddYingxioUI call. ClearDilaoHero destroys them
    /// and empties the list.
    /// </summary>
    private List<YingXioPrefabLogic> m_DilaoHeroList;
    /// <summary>
    /// Item cards currently in the drop grid. AddDilaoDropItem searches it by item id to merge
    /// duplicates, and ClearDropList destroys its entries and empties it.
    /// </summary>
    private List<KuangPrefabLogic> m_DropItemList;

    /// <summary>
    /// Anchors under Kuang for slots pos1, pos2 and pos3. CreateHero spawns a hero root prefab as a
    /// child of the matching anchor.
    /// </summary>
    private Transform heroPos1;
    private Transform heroPos2;
    private Transform heroPos3;
    [HideInInspector]
    public UILabel maoxianButtonLabel;
    private UILabel dropItemTitleLabel;
    /// <summary>
    /// Animation component of the hero in each slot. Null means the slot is empty: CreateHero fills
    /// a slot only while it is null, and ResetHero destroys the spawned root and sets it back to
    /// null.
    /// </summary>
    [HideInInspector]
    public HeroDefaultAnim heroAnim1;
    [HideInInspector]
    public HeroDefaultAnim heroAnim2;
    [HideInInspector]
    public HeroDefaultAnim heroAnim3;
    /// <summary>
    /// Prefab most recently loaded for each slot by CreateHero or InitNoraml.
    /// </summary>
    private GameObject heroPrefab1;
    private GameObject heroPrefab2;
    private GameObject heroPrefab3;

    /// <summary>
    /// Marks above each slot. FindObject hides them and wires their clicks, and CheckQuestMarkShow
    /// shows one when an event matches that slot's hero.
    /// </summary>
    [HideInInspector]
    public GameObject questMark1;
    [HideInInspector]
    public GameObject questMark2;
    [HideInInspector]
    public GameObject questMark3;
    [HideInInspector]
    public GameObject adMark;
    /// <summary>
    /// Seconds added to the system time when an ad reward is taken. AdSuccessLogic stores that sum
    /// as the earliest time the ad mark may show again. Start raises it to 1200 when buyNoAD is 1,
    /// and FindObject lowers it to 3 in debug mode.
    /// </summary>
    int adMarkCoolDownTime = 600;
    private GameObject m_LabelBack;
    private GameObject m_HeroScrollBack;
    /// <summary>
    /// Target position for the button in the hero-scroll layout. ChangeUIShowType(false) reads its
    /// localPosition, so it must be found before that call.
    /// </summary>
    private Transform m_NewButtonPos;

    [HideInInspector]
    public DilaoAnimManager dilaoAnimManager;

    /// <summary>
    /// Definition shown in the title and messages. InitDilao takes it from the run's targetDilaoDef
    /// when maoxianDict has the run, and otherwise uses the passed definition.
    /// </summary>
    private DilaoDef dilaoDef;
    /// <summary>
    /// Run whose maoxianState drives ChangeUIInfo and the run branch of update. It is null when
    /// InitDilao finds no entry in maoxianDict, and then most run logic is skipped.
    /// </summary>
    public DilaoMaoxianInfo dilaoMaoxianInfo;
    private UISprite dropItem1;
    private UISprite dropItem2;
    private UISprite dropItem3;
    private UISprite dropItem4;

    /// <summary>
    /// Time left in seconds. InitDilao copies it from the run's needWaitTime, and update copies it
    /// from the bot's m_TanxianWaitTime while waiting.
    /// </summary>
    private float completeTime;
    private GameObject chaButton;
    private GameObject maoxianButton;
    private DilaoBackMoveLogic dilaoBack;
    private DilaoBackMoveLogic dilaoBackFront;
    private UILabel dilaoJianjie1;
    private UILabel dilaoJianjie2;
    private UILabel dilaoTitle;
    /// <summary>
    /// Last heroFsmState and maoxianState seen by update. When the current value differs, update
    /// rebuilds once and then stores the current value, so each change is handled a single time.
    /// </summary>
    private string normalLastState;
    private string dilaoLastState;
    public static string DROPLIST_TITLENAME1 = "可能获得的物品";
    public static string DROPLIST_TITLENAME2 = "可收购的战利品";
    public static string DILAOBUTTON_TEXT = "休息";
    /// <summary>
    /// Parts of the completion progress bar. FindObject resolves them relative to dilaoJianjie2 and
    /// barBack, so those must be found first.
    /// </summary>
    private UISprite barBack;
    private UISprite barIcon;
    private UILabel progressLabel;
    private UISprite gemSprite;
    /// <summary>
    /// Prefix of a per-Dilao PlayerPrefs flag: the Dilao id is appended, so id 12 gives
    /// clickProgressGem12. A value of 1 means the completion gem was already claimed, and 0 or an
    /// absent key means it was not.
    /// </summary>
    private static string SAVEKEY_CLICKPROGRESSGEM = "clickProgressGem";
    /// <summary>
    /// 24 * 60 * 60 = 86400, the number of seconds in a day.
    /// </summary>
    private static float DayValue = 24 * 60 * 60;
    /// <summary>
    /// Button position captured once by FindObject. Vector3.zero doubles as the not-yet-captured
    /// marker, so a button placed exactly at the origin is recaptured on each call.
    /// </summary>
    private Vector3 m_OriginalButtonPos = Vector3.zero;
    /// <summary>
    /// True while the label layout is shown and false in the hero-scroll layout. update reads it to
    /// switch to the hero layout only once when a run enters dilao.
    /// </summary>
    private bool m_ShowTypeIsLabel = true;
    /// <summary>
    /// Button sprite sizes: 140x55 for the label layout and 100x45 for the hero-scroll layout.
    /// ChangeUIShowType and FindObject apply them.
    /// </summary>
    private int normalButtonW = 140;
    private int normalButtonH = 55;
    private int newButtonW = 100;
    private int newButtonH = 45;
    /// <summary>
    /// Local scale given to each spawned hero root, so that prefab units match the panel's scale.
    /// </summary>
    private Vector3 heroDefaultScale = new Vector3(100f, 100f, 100f);
    /// <summary>
    /// Runs once before the first frame. A player with buyNoAD set to 1 gets a 1200-second ad
    /// cooldown instead of 600.
    /// </summary>
    private void Start()
    {
        if (PlayerPrefs.GetInt("buyNoAD") == 1)
        {
            adMarkCoolDownTime = 1200;
        }
    }
    /// <summary>
    /// Left empty by design: the per-frame work lives in update, which other code calls.
    /// </summary>
    public void Update()
    {
    }
    /// <summary>
    /// Resolves each child reference only while it is still null, then rewires click handlers and
    /// resets the button and mark states on every call. Both Init methods call it each time the
    /// panel opens. The progress bar parts are found under dilaoJianjie2 and barBack, so those two
    /// must be resolved earlier in this method, as they are.
    /// </summary>
    private void FindObject()
    {
        // In debug mode the ad cooldown drops to 3 seconds so that the ad mark can be tested
        // quickly.
        if (GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
        {
            adMarkCoolDownTime = 3;
        }

        if (npcMaster == null)
        {
            npcMaster = transform.Find("Kuang/NpcRootPrefab").gameObject;
        }


        if (slimeObject == null)
        {
            slimeObject = transform.Find("Kuang/slime").gameObject;
        }

        if (m_NewButtonPos == null)
        {
            m_NewButtonPos = transform.Find("DilaoButtonPanel/newButtonPos");
        }

        if (m_LabelBack == null)
        {
            m_LabelBack = transform.Find("LabelBack").gameObject;
        }
        if (m_HeroScrollBack == null)
        {
            m_HeroScrollBack = transform.Find("DilaoHeroScrollBack").gameObject;
        }

        if (dilaoJianjie1 == null)
        {
            dilaoJianjie1 = transform.Find("LabelBack/DilaoMessage1").GetComponent<UILabel>();
        }
        if (dilaoJianjie2 == null)
        {
            dilaoJianjie2 = transform.Find("LabelBack/DilaoMessage2").GetComponent<UILabel>();
        }
        if (dropItemScroll == null)
        {
            dropItemScroll = transform.Find("DropItemScrollView").GetComponent<UIScrollView>();
        }
        if (dropItemGrid == null)
        {
            dropItemGrid = transform.Find("DropItemScrollView/Grid").GetComponent<UIGrid>();
        }
        if (dilaoHeroScroll == null)
        {
            dilaoHeroScroll = transform.Find("DilaoHeroScrollBack/ScrollView").GetComponent<UIScrollView>();
        }
        if (dilaoHeroGrid == null)
        {
            dilaoHeroGrid = transform.Find("DilaoHeroScrollBack/ScrollView/Grid").GetComponent<UIGrid>();
        }
        if (dilaoTitle == null)
        {
            dilaoTitle = transform.Find("Title/DilaoName").GetComponent<UILabel>();
        }

        if (chaButton == null)
        {
            chaButton = transform.Find("Back/ChaButton").gameObject;
        }

        if (maoxianButton == null)
        {
            maoxianButton = transform.Find("DilaoButtonPanel/MaoxianButton").gameObject;
        }

        if (maoxianButtonLabel == null)
        {
            maoxianButtonLabel = transform.Find("DilaoButtonPanel/MaoxianButton/MaoxianLabel").transform.GetComponent<UILabel>();
        }

        if (dropItemTitleLabel == null)
        {
            dropItemTitleLabel = transform.Find("DropItemTitleBack/Label").transform.GetComponent<UILabel>();
        }

        if (dilaoBack == null)
        {
            dilaoBack = transform.Find("Kuang/DilaoBack").transform.GetComponent<DilaoBackMoveLogic>();
        }
        if (dilaoBackFront == null)
        {
            dilaoBackFront = transform.Find("Kuang/DilaoFront").transform.GetComponent<DilaoBackMoveLogic>();
        }
        if (dilaoAnimManager == null)
        {
            dilaoAnimManager = transform.Find("Kuang").GetComponent<DilaoAnimManager>();
        }

        if (barBack == null)
        {
            barBack = dilaoJianjie2.transform.Find("DilaoMessageTitle2/Bar1").GetComponent<UISprite>();
        }

        if (barIcon == null)
        {
            barIcon = dilaoJianjie2.transform.Find("DilaoMessageTitle2/Bar1/Bar2").GetComponent<UISprite>();
        }

        if (progressLabel == null)
        {
            progressLabel = barBack.transform.Find("Label/Num").GetComponent<UILabel>();
        }

        if (gemSprite == null)
        {
            gemSprite = barBack.transform.Find("Label/Back/Gem").GetComponent<UISprite>();
        }
        // onClick is assigned rather than added to, so calling FindObject again replaces the
        // handler instead of stacking a second one.
        UIEventListener.Get(gemSprite.gameObject).onClick = ClickProgressGem;
        // Keeps the button's first position as the label-layout position, which
        // ChangeUIShowType(true) restores after the hero layout has moved the button.
        if (m_OriginalButtonPos == Vector3.zero)
        {
            m_OriginalButtonPos = maoxianButton.transform.localPosition;
        }

        // Every open starts from the label-layout size. ChangeUIShowType may shrink the button
        // again later in the same Init call.
        if (maoxianButton != null)
        {
            maoxianButton.GetComponent<UISprite>().width = normalButtonW;
            maoxianButton.GetComponent<UISprite>().height = normalButtonH;
            UIEventListener.Get(maoxianButton).onClick = ClickMaoxianButton;
        }

        if (chaButton != null)
        {
            UIEventListener.Get(chaButton).onClick = ClickChaButton;
        }

        // Pending refresh requests from an earlier panel session are dropped so they do not fire
        // on the new content.
        needUpdateDropList = false;
        needUpdateAnim = false;
        // Re-enables the button after a state that greyed it out. ChangeUIInfo then greys it again
        // if the new state requires that.
        if (maoxianButton != null)
        {
            maoxianButton.GetComponent<BoxCollider>().enabled = true;
            maoxianButton.GetComponent<UISprite>().color = Color.white;
        }

        if (heroPos1 == null)
        {
            heroPos1 = transform.Find("Kuang/HeroPos1");
        }
        if (heroPos2 == null)
        {
            heroPos2 = transform.Find("Kuang/HeroPos2");
        }
        if (heroPos3 == null)
        {
            heroPos3 = transform.Find("Kuang/HeroPos3");
        }
        if (questMark1 == null)
        {
            questMark1 = transform.Find("Kuang/HeroPos1/QuestMark").gameObject;
        }
        // Every mark starts hidden. Only CheckQuestMarkShow, or ShowQuestMark, turns marks back
        // on.
        questMark1.SetActive(false);
        if (questMark2 == null)
        {
            questMark2 = transform.Find("Kuang/HeroPos2/QuestMark").gameObject;
        }
        questMark2.SetActive(false);
        if (questMark3 == null)
        {
            questMark3 = transform.Find("Kuang/HeroPos3/QuestMark").gameObject;
        }
        questMark3.SetActive(false);

        UIEventListener.Get(questMark1).onClick = ClickQuestPos1Button;
        UIEventListener.Get(questMark2).onClick = ClickQuestPos2Button;
        UIEventListener.Get(questMark3).onClick = ClickQuestPos3Button;
        if (adMark == null)
        {
            adMark = transform.Find("Kuang/ADMark").gameObject;
            adMark.transform.Find("gold");   //场景中ADMark下的标记(场景未带,按名补上)
        }
        // The ad mark starts in its empty variant. CheckShowCloseAdMark later switches it to the
        // gold variant when an ad may be watched.
        UIEventListener.Get(adMark).onClick = ClickAdMarkButton;
        ZhizaoUI.ResetAdMark(adMark, string.Empty);
    }

    /// <summary>
    /// Opens the panel for one bot's own run. It stores the bot's m_SingleMaoxianInfo and target
    /// definition, lists only that hero, spawns it in slot pos2 and shows the state through
    /// ChangeUIInfo. A null bot, or a bot without heroProfile or m_SingleMaoxianInfo, leaves the
    /// panel unchanged.
    /// </summary>
    public void InitNoraml(MineBotAI p_BotAi)
    {
        if (p_BotAi == null || p_BotAi.heroProfile == null || p_BotAi.m_SingleMaoxianInfo == null)
        {
            return;
        }
        dilaoMaoxianInfo = p_BotAi.m_SingleMaoxianInfo;
        dilaoDef = dilaoMaoxianInfo.targetDilaoDef;
        m_TargetBotAI = p_BotAi;
        if (m_DropItemList == null)
        {
            m_DropItemList = new List<KuangPrefabLogic>();
        }

        if (m_DilaoHeroList == null)
        {
            m_DilaoHeroList = new List<YingXioPrefabLogic>();
        }
        // Clears the ad half-cost flag, so that the next InitDropList does not subtract the 0.5
        // granted by an earlier ad.
        PlayerPrefs.SetInt("dilaoInfoUIDilaoIsCostChange", 0);
        // FindObject must run before the hero and drop list calls below, because those return
        // early while their grids and anchors are null.
        FindObject();
        GameSetting.uiManager.ChangeNpcCamera("effect");
        // Old hero cards and slot heroes are removed first. CreateHero does not replace an
        // occupied slot, so skipping ResetHero would keep the previous hero.
        ClearDilaoHero();
        ResetHero();
        // A bot run uses the hero-scroll layout from the start.
        ChangeUIShowType(false);
        AddYingxioUI(m_TargetBotAI.heroProfile);
        heroPrefab2 = (GameObject)Resources.Load("Prefab/" + p_BotAi.heroProfile.def.prefabName);

        string spriteName = string.Empty;
        spriteName = p_BotAi.targetDilao.backSpriteName;

        // The back and front background layers share a base name from the bot's target, with B and
        // F appended: a base name X gives XB for the back layer and XF for the front layer.
        if (dilaoBack != null)
        {
            dilaoBack.Init(dilaoBack.GetComponent<UISprite>(), dilaoBack.transform.Find("DilaoBack2").GetComponent<UISprite>(), spriteName + "B");
        }

        if (dilaoBackFront != null)
        {
            dilaoBackFront.Init(dilaoBackFront.GetComponent<UISprite>(), dilaoBackFront.transform.Find("DilaoBack2").GetComponent<UISprite>(), spriteName + "F");
        }
        // A waitBouns run with no items yet gets them computed now with bounsState success, so
        // there is something to buy.
        if (p_BotAi.m_SingleMaoxianInfo.maoxianState == "waitBouns" && p_BotAi.m_SingleMaoxianInfo.maoxianGetItemInfoList.Count == 0)
        {
            p_BotAi.m_SingleMaoxianInfo.bounsState = "success";
            p_BotAi.m_SingleMaoxianInfo.DilaoCalculateGetItem();
            needUpdateDropList = false;
        }
        else if (p_BotAi.m_SingleMaoxianInfo.maoxianState == "waitBouns")
        {
            // Items are present, but their counts may still add up to zero. In that case they are
            // recomputed the same way and an error is logged.
            int temp = 0;
            foreach (ItemInfo info in p_BotAi.m_SingleMaoxianInfo.maoxianGetItemInfoList)
            {
                temp += info.num;
            }
            if (temp == 0)
            {
                Debug.LogError("发现会有冒险成功但获取物品数量为0 的错误情况");
                p_BotAi.m_SingleMaoxianInfo.bounsState = "success";
                p_BotAi.m_SingleMaoxianInfo.DilaoCalculateGetItem();
                needUpdateDropList = false;
            }
        }

        // A bot run's single hero is placed in the middle slot.
        CreateHero("pos2", p_BotAi.heroProfile, false);
        SetHeroAnim(DefaultAnimType.Battle, "pos2");

        // Seeds normalLastState with the current state, so the next update does not treat the
        // current state as a change.
        normalLastState = m_TargetBotAI.heroFsmState;
        // Life-skill effects are shown only once the run has reached its reward stages.
        if (p_BotAi.m_SingleMaoxianInfo.maoxianState == "bouns" || p_BotAi.m_SingleMaoxianInfo.maoxianState == "waitBouns")
        {
            CheckTiggerLifeSkill(dilaoMaoxianInfo);
        }
        ChangeUIInfo(p_BotAi.m_SingleMaoxianInfo);
        // ChangeUIInfo runs first, because this check reads questMark2, which ChangeUIInfo may
        // have turned on.
        CheckShowCloseAdMark();
    }
    /// <summary>
    /// Grants the completion reward once per Dilao. The first click sets the flag to 1, adds 2
    /// gems, plays a sound, launches two drop effects from the gem icon and hides the icon. Later
    /// clicks find the flag at 1 and do nothing.
    /// </summary>
    private void ClickProgressGem(GameObject button)
    {
        if (progressTargetDilao == null)
        {
            return;
        }
        if (PlayerPrefs.GetInt(SAVEKEY_CLICKPROGRESSGEM + progressTargetDilao.id) == 0)
        {
            PlayerPrefs.SetInt(SAVEKEY_CLICKPROGRESSGEM + progressTargetDilao.id, 1);
            PlayerData.AddGem(2);
            GameSetting.gameManager.soundManager.AddSound("drop1", true, false, -1f);
            if (GameSetting.uiManager.dropItemManager != null)
            {
                GameSetting.uiManager.dropItemManager.CreateDropItem(888, gemSprite.gameObject, "village", true);
                GameSetting.uiManager.dropItemManager.CreateDropItem(888, gemSprite.gameObject, "village", true);
            }
            if (gemSprite != null)
            {
                gemSprite.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Dilao whose progress the bar shows, set by CheckDilaoProgressLogic. ClickProgressGem reads
    /// its id to build the claim key.
    /// </summary>
    private DilaoDef progressTargetDilao;
    /// <summary>
    /// Shows completeCount out of completeDilaoNeedCount. Example: 3 of 4 gives waveValue 0.75, a
    /// fill of 0.75 and the label 75%, with the gem hidden. At 4 of 4 or more the bar is full at
    /// 100%, and the gem shows unless it was already claimed.
    /// </summary>
    private void CheckDilaoProgressLogic(DilaoDef p_DilaoDef)
    {
        if (p_DilaoDef == null)
        {
            return;
        }
        progressTargetDilao = p_DilaoDef;
        // The bar is hidden when both counts are zero, meaning the Dilao has no completion goal.
        if (p_DilaoDef == null || p_DilaoDef.completeCount == 0 && p_DilaoDef.completeDilaoNeedCount == 0 && barBack != null)
        {
            barBack.gameObject.SetActive(false);
            return;
        }

        else
        {
            if (barBack != null)
            {
                barBack.gameObject.SetActive(true);
            }
        }
        // Integer counts are cast to float so that the division keeps its fraction. With integer
        // division, 3 / 4 would give 0.
        float waveValue = (float)p_DilaoDef.completeCount / (float)p_DilaoDef.completeDilaoNeedCount;
        if (p_DilaoDef.completeCount >= p_DilaoDef.completeDilaoNeedCount)
        {
            if (progressLabel != null)
            {
                progressLabel.text = "100%";
            }
            if (barIcon != null)
            {
                barIcon.fillAmount = 1f;
            }
            // The claim flag decides whether the full bar still offers the gem: 1 hides both the
            // gem and its frame.
            if (PlayerPrefs.GetInt(SAVEKEY_CLICKPROGRESSGEM + progressTargetDilao.id) == 1)
            {
                if (gemSprite != null)
                {
                    gemSprite.transform.parent.gameObject.SetActive(false);
                    gemSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                if (gemSprite != null)
                {
                    gemSprite.transform.parent.gameObject.SetActive(true);
                    gemSprite.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (barIcon != null)
            {
                barIcon.fillAmount = waveValue;
            }
            // Below full, the gem frame stays visible but the gem itself is hidden.
            if (gemSprite != null)
            {
                gemSprite.transform.parent.gameObject.SetActive(true);
                gemSprite.gameObject.SetActive(false);
            }
            if (progressLabel != null)
            {
                // The percent is truncated rather than rounded, so 2 of 3 shows 66%.
                progressLabel.text = ((int)(waveValue * 100)) + "%";
            }
        }
    }
    /// <summary>
    /// Opens the panel for a Dilao definition. The run is looked up in maoxianDict by name: when
    /// found, the run and its target definition are shown; when not found, the passed definition is
    /// shown with no run. Heroes are spawned only for states in which the party is out or
    /// returning. Then the button, the drop list, the hero cards and the texts are filled.
    /// </summary>
    public void InitDilao(DilaoDef p_DilaoDef)
    {
        // With no definition, only the child references are resolved.
        if (p_DilaoDef == null)
        {
            FindObject();
            return;
        }

        // Runs before this method's FindObject, so it uses bar references from an earlier call.
        // While those are still null, its guarded steps are skipped.
        CheckDilaoProgressLogic(p_DilaoDef);
        PlayerPrefs.SetInt("dilaoInfoUIDilaoIsCostChange", 0);
        // Clearing the bot switches update, RemoveItem and ClickMaoxianButton to their run
        // branches.
        m_TargetBotAI = null;
        if (m_DropItemList == null)
        {
            m_DropItemList = new List<KuangPrefabLogic>();
        }

        if (m_DilaoHeroList == null)
        {
            m_DilaoHeroList = new List<YingXioPrefabLogic>();
        }

        // maoxianDict is keyed by the Dilao name, so two definitions with the same name share one
        // run.
        if (GameSetting.gameManager.maoxianDict != null && GameSetting.gameManager.maoxianDict.ContainsKey(p_DilaoDef.name))
        {
            dilaoMaoxianInfo = GameSetting.gameManager.maoxianDict[p_DilaoDef.name];
            if (dilaoMaoxianInfo == null)
            {
                Debug.LogError("地牢界面初始化出错");
                return;
            }
            dilaoDef = dilaoMaoxianInfo.targetDilaoDef;
        }
        else
        {
            dilaoMaoxianInfo = null;
            dilaoDef = p_DilaoDef;
            Debug.LogError("dilaoInfoUI Init error");
        }

        FindObject();
        // Empties all three slots so the spawn loop below can fill them again.
        ResetHero();
        GameSetting.uiManager.ChangeNpcCamera("effect");
        string spriteName = string.Empty;
        if (p_DilaoDef != null)
        {
            spriteName = p_DilaoDef.backSpriteName;
        }

        if (dilaoBack != null)
        {
            dilaoBack.Init(dilaoBack.GetComponent<UISprite>(), dilaoBack.transform.Find("DilaoBack2").GetComponent<UISprite>(), spriteName + "B");
        }

        if (dilaoBackFront != null)
        {
            dilaoBackFront.Init(dilaoBackFront.GetComponent<UISprite>(), dilaoBackFront.transform.Find("DilaoBack2").GetComponent<UISprite>(), spriteName + "F");
        }

        // Starts the background position tweens for both layers.
        if (dilaoBack != null)
        {
            dilaoBack.tweenPos.enabled = true;
        }
        if (dilaoBackFront != null)
        {
            dilaoBackFront.tweenPos.enabled = true;
        }


        // Counts heroes placed so far: the first hero goes to pos1, the second to pos2 and the
        // third to pos3. A fourth or later hero matches no branch and is not spawned.
        int targetPos = 0;

        if (DebugType == "debug1")
        {
            CreateHero("pos1", null, true);
        }
        else if (DebugType == "debug2")
        {
            CreateHero("pos2", null, true);
        }
        else if (DebugType == "debug3")
        {
            CreateHero("pos3", null, true);
        }
        else if (DebugType == "debugAll")
        {
            CreateHero("pos1", null, true);
            CreateHero("pos2", null, true);
            CreateHero("pos3", null, true);
        }
        else if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.heroList != null && dilaoMaoxianInfo.heroList.Count > 0)
        {

            // These are the states in which the party is in the Dilao, waiting for its reward or
            // returning, so their heroes are drawn. In none, wait, ready and start the slots stay
            // empty.
            if (dilaoMaoxianInfo.maoxianState == "dilao" || dilaoMaoxianInfo.maoxianState == "bouns" || dilaoMaoxianInfo.maoxianState == "waitBouns"
                 || dilaoMaoxianInfo.maoxianState == "waitStandPointEmpty" || dilaoMaoxianInfo.maoxianState == "waitSleepReady" || dilaoMaoxianInfo.maoxianState == "back" || dilaoMaoxianInfo.maoxianState == "failureBack" || dilaoMaoxianInfo.maoxianState == "fanhuiWaitPoint")
            {
                if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.heroList != null && dilaoMaoxianInfo.heroList.Count > 0)
                {
                    foreach (HeroProfile hero in dilaoMaoxianInfo.heroList)
                    {
                        if (targetPos == 0)
                        {
                            CreateHero("pos1", hero, false);
                            SetHeroAnim(DefaultAnimType.Battle, "pos1");
                        }
                        else if (targetPos == 1)
                        {
                            CreateHero("pos2", hero, false);
                            SetHeroAnim(DefaultAnimType.Battle, "pos2");
                        }
                        else if (targetPos == 2)
                        {
                            CreateHero("pos3", hero, false);
                            SetHeroAnim(DefaultAnimType.Battle, "pos3");
                        }
                        targetPos++;
                    }
                    // Reward states also show any triggered life skill. This must come after the
                    // spawn loop, because the effects attach to the slot animations.
                    CheckInitHeroAnim(dilaoMaoxianInfo);
                    if (dilaoMaoxianInfo.maoxianState == "bouns" || dilaoMaoxianInfo.maoxianState == "waitBouns")
                    {
                        CheckTiggerLifeSkill(dilaoMaoxianInfo);
                    }
                }
            }
        }

        needUpdateDropList = false;
        needUpdateAnim = false;
        if (maoxianButton != null)
        {
            maoxianButton.GetComponent<BoxCollider>().enabled = true;
            maoxianButton.GetComponent<UISprite>().color = Color.white;
        }
        // ChangeUIInfo binds dilaoAnimManager to the slot animations, so it must follow the
        // spawning above.
        ChangeUIInfo(dilaoMaoxianInfo);
        ClearDilaoHero();
        AddDilaoHero();

        ShowNpc();
        // The definition's message1 goes to the second message label, and message2 goes to the
        // first.
        if (dilaoJianjie2 != null)
            dilaoJianjie2.text = dilaoDef.message1;
        if (dilaoJianjie1 != null)
            dilaoJianjie1.text = dilaoDef.message2;
        if (dilaoTitle != null)
            dilaoTitle.text = dilaoDef.showName;

        if (dilaoMaoxianInfo != null)
            completeTime = dilaoMaoxianInfo.needWaitTime;
        CheckShowCloseAdMark();
    }

    /// <summary>
    /// Sets the button text, its enabled state, the layout and the drop list mode for the run's
    /// maoxianState. Disabled means the collider is off and the sprite is tinted grey. It then
    /// rebinds dilaoAnimManager to the slot animations and records the state in dilaoLastState, so
    /// update does not handle the same state again. A null run only clears dilaoLastState.
    /// </summary>
    private void ChangeUIInfo(DilaoMaoxianInfo p_DilaoInfo)
    {
        if (p_DilaoInfo != null)
        {
            // All marks are hidden first. Only the bouns and waitBouns branches bring them back.
            ClosrAllQueetMark();
            // Before a run starts, the drop list previews the Dilao's configured drop table in
            // none mode.
            if (p_DilaoInfo.maoxianState == "none")
            {
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIStartButtonText");
                }
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIGetItemText");
                }
                InitDropList(p_DilaoInfo, "none");
                ChangeUIShowType(true);
            }
            else if (p_DilaoInfo.maoxianState == "wait")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIWaitWeapon");
                }
                InitDropList(p_DilaoInfo, "none");
                ChangeUIShowType(true);
            }
            else if (p_DilaoInfo.maoxianState == "ready" || p_DilaoInfo.maoxianState == "start")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIHeroStart");
                }
                ChangeUIShowType(true);
                InitDropList(p_DilaoInfo, "none");
            }

            else if (p_DilaoInfo.maoxianState == "dilao")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUISkipText");
                }
                ChangeUIShowType(false);
                InitDropList(p_DilaoInfo, "num");
            }

            else if (p_DilaoInfo.maoxianState == "bouns")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
                ChangeUIShowType(false);
                InitDropList(p_DilaoInfo, "canbuy");
                CheckQuestMarkShow(false);

            }
            else if (p_DilaoInfo.maoxianState == "back" || p_DilaoInfo.maoxianState == "failureBack" || p_DilaoInfo.maoxianState == "goSleep" || p_DilaoInfo.maoxianState == "fanhuiWaitPoint" || p_DilaoInfo.maoxianState == "backStart")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIIsBackText");
                }
                ChangeUIShowType(true);
                InitDropList(p_DilaoInfo, "none");

            }
            else if (p_DilaoInfo.maoxianState == "waitStandPointEmpty")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIWaitVillageEmpty");
                }
                dilaoJianjie1.text = string.Empty;
                dilaoJianjie2.text = string.Empty;
                barBack.gameObject.SetActive(false);
                ChangeUIShowType(true);
                InitDropList(p_DilaoInfo, "none");
            }
            else if (p_DilaoInfo.maoxianState == "waitSleepReady")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUIWaitHero");
                }
                ChangeUIShowType(true);
                InitDropList(p_DilaoInfo, "none");
            }
            else if (p_DilaoInfo.maoxianState == "waitBouns")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
                ChangeUIShowType(false);
                InitDropList(p_DilaoInfo, "canbuy");
                CheckQuestMarkShow(true);
            }
            else
            {
                Debug.LogError("地牢初始化状态错误：" + p_DilaoInfo.maoxianState);
            }

            // Rebinds dilaoAnimManager to the current slot animations and resets its animations to
            // match the new state.
            if (dilaoAnimManager != null)
            {
                dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                dilaoAnimManager.ResetAnim(p_DilaoInfo);
            }

            dilaoLastState = p_DilaoInfo.maoxianState;
        }
        else
        {
            dilaoLastState = string.Empty;
        }

    }

    /// <summary>
    /// For each occupied slot whose hero has not yet clicked this Dilao's event, asks EventManager
    /// for event 901 on success or 902 otherwise, by hero type. The slot's mark is shown only when
    /// the event's first required hero type equals that hero's type. A slot whose PlayerPrefs key
    /// (ClickDilaoChangeValueEvent, then the Dilao id, then the hero id) holds click keeps its mark
    /// and its stored event unchanged.
    /// </summary>
    private void CheckQuestMarkShow(bool p_IsSuccess)
    {
        EventProfile profile = null;
        if (dilaoDef != null && heroAnim1 != null && heroAnim1.heroDef != null)
        {
            if (PlayerPrefs.GetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim1.heroDef.id) != "click")
            {
                if (p_IsSuccess)
                {
                    profile = EventManager.CheckEvent2("901", heroAnim1.heroDef.heroTypeName);
                }
                else
                {
                    profile = EventManager.CheckEvent2("902", heroAnim1.heroDef.heroTypeName);
                }

                // Only the first entry of heroEventValueNeedList is compared. An empty list or a
                // missing event hides the mark and clears the stored event.
                if (profile != null && profile.def != null && profile.def.heroEventValueNeedList.Count > 0)
                {
                    if (profile.def.heroEventValueNeedList[0].heroTypeName == heroAnim1.heroDef.heroTypeName)
                    {
                        questEvent1 = profile;
                        if (questMark1 != null)
                        {
                            questMark1.SetActive(true);
                        }
                    }
                    else
                    {
                        questEvent1 = null;
                        if (questMark1 != null)
                        {
                            questMark1.SetActive(false);
                        }
                    }
                }
                else
                {
                    questEvent1 = null;
                    if (questMark1 != null)
                    {
                        questMark1.SetActive(false);
                    }
                }
            }


        }

        // Same check for slot 2, storing its result in questEvent2 and questMark2.
        if (dilaoDef != null && heroAnim2 != null && heroAnim2.heroDef != null)
        {
            if (PlayerPrefs.GetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim2.heroDef.id) != "click")
            {
                if (p_IsSuccess)
                {
                    profile = EventManager.CheckEvent2("901", heroAnim2.heroDef.heroTypeName);
                }
                else
                {
                    profile = EventManager.CheckEvent2("902", heroAnim2.heroDef.heroTypeName);
                }
                if (profile != null && profile.def != null && profile.def.heroEventValueNeedList.Count > 0)
                {
                    if (profile.def.heroEventValueNeedList[0].heroTypeName == heroAnim2.heroDef.heroTypeName)
                    {
                        questEvent2 = profile;
                        if (questMark2 != null)
                        {
                            questMark2.SetActive(true);
                        }
                    }
                    else
                    {
                        questEvent2 = null;
                        if (questMark2 != null)
                        {
                            questMark2.SetActive(false);
                        }
                    }
                }
                else
                {
                    questEvent2 = null;
                    if (questMark2 != null)
                    {
                        questMark2.SetActive(false);
                    }
                }
            }

        }

        // Same check for slot 3, storing its result in questEvent3 and questMark3.
        if (dilaoDef != null && heroAnim3 != null && heroAnim3.heroDef != null)
        {
            if (PlayerPrefs.GetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim3.heroDef.id) != "click")
            {
                if (p_IsSuccess)
                {
                    profile = EventManager.CheckEvent2("901", heroAnim3.heroDef.heroTypeName);
                }
                else
                {
                    profile = EventManager.CheckEvent2("902", heroAnim3.heroDef.heroTypeName);
                }
                if (profile != null && profile.def != null && profile.def.heroEventValueNeedList.Count > 0)
                {

                    if (profile.def.heroEventValueNeedList[0].heroTypeName == heroAnim3.heroDef.heroTypeName)
                    {
                        questEvent3 = profile;
                        if (questMark3 != null)
                        {
                            questMark3.SetActive(true);
                        }
                    }
                    else
                    {
                        questEvent3 = null;
                        if (questMark3 != null)
                        {
                            questMark3.SetActive(false);
                        }
                    }
                }

                else
                {
                    questEvent3 = null;
                    if (questMark3 != null)
                    {
                        questMark3.SetActive(false);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Event behind each slot's mark, set by CheckQuestMarkShow. The ClickQuestPos handlers open it
    /// when it is not null.
    /// </summary>
    private EventProfile questEvent1;
    private EventProfile questEvent2;
    private EventProfile questEvent3;
    /// <summary>
    /// Hides all three marks but keeps questEvent1 to questEvent3.
    /// </summary>
    private void ClosrAllQueetMark()
    {
        if (questMark1 != null)
        {
            questMark1.SetActive(false);
        }
        if (questMark2 != null)
        {
            questMark2.SetActive(false);
        }
        if (questMark3 != null)
        {
            questMark3.SetActive(false);
        }
    }
    /// <summary>
    /// Destroys the spawned root of each slot, which is the parent of the hero child, and sets the
    /// slot to null so that CreateHero can fill it again.
    /// </summary>
    private void ResetHero()
    {
        if (heroAnim1 != null)
        {
            NGUITools.Destroy(heroAnim1.transform.parent.gameObject);
            heroAnim1 = null;
        }

        if (heroAnim2 != null)
        {
            NGUITools.Destroy(heroAnim2.transform.parent.gameObject);
            heroAnim2 = null;
        }

        if (heroAnim3 != null)
        {
            NGUITools.Destroy(heroAnim3.transform.parent.gameObject);
            heroAnim3 = null;
        }
    }

    /// <summary>
    /// Rebuilds the drop grid for a single bot. The price change comes from the bot hero's
    /// PlayerBuyHeroItemCostChange skill. Items come from the run's maoxianGetItemInfoList when
    /// that list has entries, and otherwise from the bot's dropItemList. Entries with a zero count
    /// are skipped.
    /// </summary>
    private void InitDropList(MineBotAI p_Bot, string p_State)
    {
        if (p_Bot == null || p_Bot.heroProfile == null)
        {
            Debug.LogError("地牢界初始化错误");
            return;
        }
        ClearDropList();
        int skillID = 0;
        SkillDef skillDef = null;
        float skillValue = 0;
        bool skillValueIsPlus = false;
        // A skill id of 0 means the hero has no such skill, and then prices are left unchanged.
        skillID = p_Bot.heroProfile.IsTargetEffectSkill(SkillTiggerEffect.PlayerBuyHeroItemCostChange, true);
        if (skillID != 0)
        {
            skillDef = SkillConfig.GetDefinition(skillID);
            p_Bot.heroProfile.SkillTriggerVisualEffect(skillID, "cost");
            // skillValueIsPlus chooses how skillValue is applied: when set, the debug log shows a
            // flat amount; otherwise it shows a rate times 100 as a percent, so 0.2 is logged as
            // 20.
            skillValueIsPlus = skillDef.skillValueChangeIsPlus;
            skillValue = skillDef.CalculateSkillEffectResult();
            if (skillValueIsPlus)
            {
                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    Debug.LogError("Debug信息 发动技能 " + skillDef.name + " 商店价格变化:" + skillValue.ToString() + "垣");
                }
            }
            else if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("Debug信息 发动技能 " + skillDef.name + " 商店价格变化:" + (skillValue * 100f).ToString() + "%");
            }
        }
        else
        {
            skillValue = 0;
            skillValueIsPlus = false;
        }
        // The run's list wins when it has entries. Otherwise the bot's own drop list is shown.
        List<ItemInfo> p_ItemInfoList = null;
        if (p_Bot.m_SingleMaoxianInfo != null && p_Bot.m_SingleMaoxianInfo.maoxianGetItemInfoList != null && p_Bot.m_SingleMaoxianInfo.maoxianGetItemInfoList.Count > 0)
        {
            p_ItemInfoList = p_Bot.m_SingleMaoxianInfo.maoxianGetItemInfoList;
        }
        else
        {
            p_ItemInfoList = p_Bot.dropItemList;
        }

        if (p_Bot != null && p_ItemInfoList != null && p_ItemInfoList.Count > 0)
        {
            foreach (ItemInfo itemInfo in p_ItemInfoList)
            {
                if (itemInfo.num != 0)
                {
                    AddDilaoDropItem(itemInfo.objectID, p_State, itemInfo.num, skillValue, skillValueIsPlus);
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the drop grid for a party run. In none mode it lists the Dilao's configured drop
    /// table, one card per item with no price. In num and canbuy modes it lists the run's collected
    /// items with their counts, and canbuy also prices them. The price change comes from the first
    /// hero in heroList that has a PlayerBuyHeroItemCostChange skill.
    /// </summary>
    private void InitDropList(DilaoMaoxianInfo p_MaoxianInfo, string p_InitState)
    {
        if (p_MaoxianInfo == null)
        {

            Debug.LogError("地牢界初始化错误");
            return;
        }
        ClearDropList();

        int skillID = 0;
        SkillDef skillDef = null;
        float skillValue = 0;
        bool skillValueIsPlus = false;
        HeroProfile findHeroProfile = null;
        if (p_MaoxianInfo.heroList != null && p_MaoxianInfo.heroList.Count > 0)
        {
            // Stops at the first hero with the skill, so at most one hero's skill affects prices.
            foreach (HeroProfile hero in p_MaoxianInfo.heroList)
            {
                skillID = hero.IsTargetEffectSkill(SkillTiggerEffect.PlayerBuyHeroItemCostChange, true);
                if (skillID != 0)
                {
                    findHeroProfile = hero;
                    break;
                }
            }
        }
        if (skillID != 0)
        {
            skillDef = SkillConfig.GetDefinition(skillID);
            // An id with no definition ends the rebuild after ClearDropList, which leaves the grid
            // empty.
            if (skillDef == null)
            {
                return;
            }
            if (findHeroProfile != null)
            {
                findHeroProfile.SkillTriggerVisualEffect(skillID, "cost");
            }
            skillValueIsPlus = skillDef.skillValueChangeIsPlus;
            skillValue = skillDef.CalculateSkillEffectResult();
            if (skillValueIsPlus)
            {
                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    Debug.LogError("Debug信息 发动技能 " + skillDef.name + " 商店价格变化:" + skillValue.ToString() + "垣");
                }
            }
            else if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("Debug信息 发动技能 " + skillDef.name + " 商店价格变化:" + skillValue.ToString() + "%");
            }
        }
        else
        {
            skillValue = 0;
            skillValueIsPlus = false;
        }

        // The ad half-cost flag subtracts 0.5 from the price change. With no skill that gives 0 -
        // 0.5 = -0.5, and a skill rate of 0.2 gives -0.3.
        if (PlayerPrefs.GetInt("dilaoInfoUIDilaoIsCostChange") != 0)
        {
            skillValue = skillValue - 0.5f;
        }


        // Preview mode ignores the price change and lists each drop table entry once, with a count
        // of 1.
        if (p_InitState == "none")
        {
            if (p_MaoxianInfo.targetDilaoDef != null && DropListConfig.GetDefinition(p_MaoxianInfo.targetDilaoDef.dropListKey) != null)
            {
                foreach (DropItemInfo itemInfo in DropListConfig.GetDefinition(p_MaoxianInfo.targetDilaoDef.dropListKey).m_DropList)
                {
                    if (itemInfo != null)
                    {
                        AddDilaoDropItem(itemInfo.itemID, "none", 1, 0f, false);
                    }
                }
            }
        }
        else
        {
            if (p_MaoxianInfo != null && p_MaoxianInfo.maoxianGetItemInfoList != null && p_MaoxianInfo.maoxianGetItemInfoList.Count > 0)
            {
                // The ad item-double flag doubles each count once in the run's own list, so 3
                // becomes 6, and then clears the flag. Later rebuilds therefore do not double the
                // counts again.
                if (PlayerPrefs.GetInt("dilaoInfoUIDilaoItemDouble") != 0)
                {
                    foreach (ItemInfo info in p_MaoxianInfo.maoxianGetItemInfoList)
                    {
                        if (info != null)
                        {
                            info.num = info.num * 2;
                        }
                    }
                    PlayerPrefs.SetInt("dilaoInfoUIDilaoItemDouble", 0);
                }
                foreach (ItemInfo itemInfo in p_MaoxianInfo.maoxianGetItemInfoList)
                {
                    // Entries with a zero count or a non-positive id are not listed.
                    if (itemInfo.num != 0 && itemInfo.objectID > 0)
                    {
                        AddDilaoDropItem(itemInfo.objectID, p_InitState, itemInfo.num, skillValue, skillValueIsPlus);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Buys one unit of item p_ItemID. The first block works on the bot's dropItemList and charges
    /// p_Cost, or the item's full _itemCost when p_Cost is 0. The second block works on the run's
    /// list and charges only a nonzero p_Cost. Each adds one item to the player, lowers the count,
    /// drops the entry at 0 and rebuilds the grid. An emptied run list calls ClickMaoxianButton to
    /// move on.
    /// </summary>
    public void RemoveItem(int p_ItemID, int p_Cost = 0)
    {
        if (m_TargetBotAI != null && m_TargetBotAI.dropItemList != null)
        {
            foreach (ItemInfo info in m_TargetBotAI.dropItemList)
            {
                if (info.objectID == p_ItemID)
                {
                    if (p_Cost == 0)
                    {
                        PlayerData.AddMoney(ItemConfig.GetDefinition(info.objectID)._itemCost * -1);
                    }
                    else
                    {
                        PlayerData.AddMoney(p_Cost * -1);
                    }
                    PlayerData.Additem(ItemConfig.GetDefinition(info.objectID).id, 1, false, string.Empty);
                    info.num--;
                    if (info.num <= 0)
                    {
                        m_TargetBotAI.dropItemList.Remove(info);
                    }
                    // Only one unit is bought per call. The break also ends the loop right after
                    // Remove, because continuing a foreach over a changed List throws.
                    break;
                }
            }
            // Rebuilds in canbuy mode so that the card shows the lowered count or disappears.
            InitDropList(m_TargetBotAI, "canbuy");
            if (m_TargetBotAI.m_SingleMaoxianInfo != null && m_TargetBotAI.m_SingleMaoxianInfo.maoxianGetItemInfoList != null && m_TargetBotAI.m_SingleMaoxianInfo.maoxianGetItemInfoList.Count == 0)
            {
                ClickMaoxianButton(maoxianButton);
            }
        }
        if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.maoxianGetItemInfoList != null)
        {
            foreach (ItemInfo info in dilaoMaoxianInfo.maoxianGetItemInfoList)
            {
                if (info.objectID == p_ItemID)
                {
                    if (p_Cost != 0)
                    {
                        PlayerData.AddMoney(p_Cost * -1);
                    }
                    PlayerData.Additem(ItemConfig.GetDefinition(info.objectID).id, 1, false, string.Empty);
                    info.num--;
                    if (info.num <= 0)
                    {
                        dilaoMaoxianInfo.maoxianGetItemInfoList.Remove(info);
                    }
                    // Same one-unit rule and break reason as in the bot block above.
                    break;
                }
            }
            InitDropList(dilaoMaoxianInfo, "canbuy");
            if (dilaoMaoxianInfo.maoxianGetItemInfoList != null && dilaoMaoxianInfo.maoxianGetItemInfoList.Count == 0)
            {
                ClickMaoxianButton(maoxianButton);
            }
        }

    }
    /// <summary>
    /// Per-call refresh. In bot mode it compares heroFsmState with normalLastState and reconfigures
    /// the panel on a change. In run mode it compares maoxianState with dilaoLastState. Pending
    /// needUpdateDropList and needUpdateAnim requests are served after that, and
    /// dilaoAnimManager.update runs last unless the countdown branch returns early.
    /// </summary>
    public void update()
    {
        // The button is shown again on each call. The countdown block below hides it again while
        // the bot is still waiting.
        if (maoxianButton != null && maoxianButton.activeSelf == false)
        {
            maoxianButton.SetActive(true);
        }
        if (m_TargetBotAI != null && normalLastState != m_TargetBotAI.heroFsmState)
        {
            // While the bot waits to start, the skip offer is enabled.
            if (m_TargetBotAI.heroFsmState == "fsm_tanxianStartWait")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText4");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUISkipText");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = true;
                    maoxianButton.GetComponent<UISprite>().color = Color.white;
                }
            }
            else if (m_TargetBotAI.heroFsmState == "tanxianComplete" || m_TargetBotAI.heroFsmState == "waitBouns")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText3");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = true;
                    maoxianButton.GetComponent<UISprite>().color = Color.white;
                }
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete("waitEmpty");
                }
                CheckQuestMarkShow(true);
            }
            else if (m_TargetBotAI.heroFsmState == "bounsEnterVillage" || m_TargetBotAI.heroFsmState == "readyStartWaitBouns" || m_TargetBotAI.heroFsmState == "bounsWait")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText4");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText6");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                needUpdateDropList = false;

                InitDropList(m_TargetBotAI, "num");
            }
            else if (m_TargetBotAI.heroFsmState == "waitStandPointEmpty")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText4");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText5");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                needUpdateDropList = false;
                InitDropList(m_TargetBotAI, "num");
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete("waitEmpty");
                }
            }
            else if (m_TargetBotAI.heroFsmState == "tanxianFailure")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText4");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText12");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = true;
                    maoxianButton.GetComponent<UISprite>().color = Color.white;
                }
                needUpdateDropList = false;
                InitDropList(m_TargetBotAI, "num");
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete("waitEmpty");
                }
                CheckQuestMarkShow(false);
            }
            // This request is served inside the state-change block, so in bot mode it runs here
            // only on the same call as a state change. The run-mode block further down can also
            // serve it.
            if (needUpdateDropList)
            {
                needUpdateDropList = false;
                if (m_TargetBotAI.heroFsmState == "fsm_tanxianStartWait")
                {
                    InitDropList(m_TargetBotAI, "num");
                }
                else if (m_TargetBotAI.heroFsmState == "tanxianComplete" && dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete(m_TargetBotAI.m_BounsState);
                    InitDropList(m_TargetBotAI, "canbuy");
                    CheckTiggerLifeSkill(m_TargetBotAI, heroAnim2);
                }
            }
            if (needUpdateAnim)
            {
                CheckNormalInitHeroAnim(m_TargetBotAI, heroAnim2);
                needUpdateAnim = false;
            }
            normalLastState = m_TargetBotAI.heroFsmState;
        }

        // Mirrors the bot's remaining wait time. At 0 or below the label changes and update
        // returns, which skips the run-mode part and the animation update for this call.
        if (m_TargetBotAI != null && m_TargetBotAI.heroFsmState == "fsm_tanxianStartWait")
        {
            completeTime = m_TargetBotAI.m_TanxianWaitTime;
            if (completeTime <= 0)
            {
                completeTime = 0;
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
                return;
            }
            if (maoxianButton != null)
            {
                if (maoxianButton.activeSelf == true)
                {
                    maoxianButton.SetActive(false);
                }
            }
        }
        // The skip label is rewritten on each call while the run is in the Dilao.
        if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.maoxianState == "dilao")
        {
            maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUISkipText");
        }


        // On a run state change the button is enabled first. The branches below disable it again
        // for the states that need it.
        if (dilaoMaoxianInfo != null && dilaoLastState != dilaoMaoxianInfo.maoxianState)
        {
            dilaoLastState = dilaoMaoxianInfo.maoxianState;
            if (maoxianButton != null)
            {
                maoxianButton.GetComponent<BoxCollider>().enabled = true;
                maoxianButton.GetComponent<UISprite>().color = Color.white;
            }
            if (dilaoMaoxianInfo.maoxianState == "none")
            {
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText9");
                }
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                }
                ChangeUIShowType(true);
            }
            else if (dilaoMaoxianInfo.maoxianState == "wait")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText10");
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "ready" || dilaoMaoxianInfo.maoxianState == "start")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText11");
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "dilao")
            {
                // The hero layout is applied only when the label layout is current, so the button
                // is not moved again.
                if (m_ShowTypeIsLabel)
                {
                    ChangeUIShowType(false);
                }
                // When the panel was opened before the party left, no hero was spawned, so the
                // heroes are created on entering dilao.
                if (heroAnim1 == null && heroAnim2 == null && heroAnim3 == null)
                {
                    int targetPos = 0;
                    if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.heroList != null && dilaoMaoxianInfo.heroList.Count > 0)
                    {
                        foreach (HeroProfile hero in dilaoMaoxianInfo.heroList)
                        {
                            if (targetPos == 0)
                            {
                                CreateHero("pos1", hero, false);
                            }
                            else if (targetPos == 1)
                            {
                                CreateHero("pos2", hero, false);
                            }
                            else if (targetPos == 2)
                            {
                                CreateHero("pos3", hero, false);
                            }
                            targetPos++;
                        }
                    }
                }
                // The grid is cleared only when the title was not already this text. This keeps a
                // list built for this stage from being wiped again.
                if (dropItemTitleLabel != null)
                {
                    if (dropItemTitleLabel.text != LanguageConfig.GetLanguageDefText("DilaoLogicText2"))
                    {
                        ClearDropList();
                        dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                    }
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoInfoUISkipText");
                }
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.StartRunEffect(true);
                    dilaoAnimManager.BackMoveStop(true);
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "bouns")
            {
                if (GameSetting.uiManager.IsShowDilaoInfo() && GameSetting.gameManager.soundManager != null)
                {
                    GameSetting.gameManager.soundManager.AddSound("fail", true, false, -1f);
                }
                if (dropItemTitleLabel != null)
                {
                    if (dropItemTitleLabel.text != LanguageConfig.GetLanguageDefText("DilaoLogicText2"))
                    {
                        ClearDropList();
                        dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                    }
                }
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete(dilaoMaoxianInfo.bounsState);
                }
                CheckInitHeroAnim(dilaoMaoxianInfo);
                CheckTiggerLifeSkill(dilaoMaoxianInfo);
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "back")
            {
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.StartRunEffect(false);
                    dilaoAnimManager.BackMoveStop(true);
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText6");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "fanhuiWaitPoint")
            {
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.StartRunEffect(false);
                    dilaoAnimManager.BackMoveStop(true);
                }
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText7");
                }
                // Cleared explicitly here, although InitDropList clears as well. Items are listed
                // with counts, and the pending request is dropped because it is already served.
                ClearDropList();
                InitDropList(dilaoMaoxianInfo, "num");
                needUpdateDropList = false;
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText6");
                }
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "waitBouns")
            {
                if (dropItemTitleLabel != null)
                {
                    dropItemTitleLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText2");
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText1");
                }
                CheckTiggerLifeSkill(dilaoMaoxianInfo);
                CheckQuestMarkShow(true);
                ChangeUIShowType(false);
                InitDropList(dilaoMaoxianInfo, "canbuy");
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete(dilaoMaoxianInfo.bounsState);
                }
            }
            else if (dilaoMaoxianInfo.maoxianState == "waitStandPointEmpty")
            {
                if (maoxianButton != null)
                {
                    maoxianButton.GetComponent<BoxCollider>().enabled = false;
                    maoxianButton.GetComponent<UISprite>().color = Color.gray;
                }
                if (maoxianButtonLabel != null)
                {
                    maoxianButtonLabel.text = LanguageConfig.GetLanguageDefText("DilaoLogicText8");
                }
                ChangeUIShowType(true);
                InitDropList(dilaoMaoxianInfo, "none");
                if (dilaoAnimManager != null)
                {
                    dilaoAnimManager.Init(heroAnim1, heroAnim2, heroAnim3, null);
                    dilaoAnimManager.DilaoComplete("waitEmpty");
                }
            }
        }

        // Serves a pending rebuild by run state: dilao lists counts, bouns and waitBouns list
        // buyable items, and any other state shows the preview.
        if (needUpdateDropList)
        {
            needUpdateDropList = false;
            if (dilaoMaoxianInfo != null && dilaoMaoxianInfo.maoxianState == "dilao")
            {
                InitDropList(dilaoMaoxianInfo, "num");
            }
            else if (dilaoMaoxianInfo != null && (dilaoMaoxianInfo.maoxianState == "bouns" || dilaoMaoxianInfo.maoxianState == "waitBouns"))
            {
                InitDropList(dilaoMaoxianInfo, "canbuy");
            }
            else if (dilaoMaoxianInfo != null)
            {
                InitDropList(dilaoMaoxianInfo, "none");
            }
        }
        if (needUpdateAnim)
        {
            CheckInitHeroAnim(dilaoMaoxianInfo);
            needUpdateAnim = false;
        }

        if (dilaoAnimManager != null)
        {
            dilaoAnimManager.update();
        }
    }

    /// <summary>
    /// Adds one hero card per hero in the run. Nothing is added for a missing or empty hero list.
    /// </summary>
    public void AddDilaoHero()
    {
        if (dilaoMaoxianInfo == null || dilaoMaoxianInfo.heroList == null || dilaoMaoxianInfo.heroList.Count <= 0)
        {
            return;
        }
        foreach (HeroProfile hp in dilaoMaoxianInfo.heroList)
        {
            AddYingxioUI(hp);
        }
    }

    /// <summary>
    /// Destroys every hero card and empties the list, so that AddDilaoHero or AddYingxioUI can
    /// rebuild it.
    /// </summary>
    public void ClearDilaoHero()
    {
        if (m_DilaoHeroList == null)
        {
            return;
        }
        foreach (YingXioPrefabLogic logic in m_DilaoHeroList)
        {
            NGUITools.Destroy(logic.gameObject);
        }
        m_DilaoHeroList.Clear();
    }


    /// <summary>
    /// Adds one hero card under the hero grid, named by heroID, and then re-lays out the grid in
    /// its scroll view through FlushRank. FlushRank takes its transforms by ref, so they are copied
    /// into locals first.
    /// </summary>
    public void AddYingxioUI(HeroProfile hp)
    {
        if (hp == null || dilaoHeroGrid == null || m_DilaoHeroPrefab == null)
        {
            return;
        }
        GameObject yingxioObj = NGUITools.AddChild(dilaoHeroGrid.gameObject, m_DilaoHeroPrefab);
        YingXioPrefabLogic yingxioLogic = yingxioObj.GetComponent<YingXioPrefabLogic>();
        yingxioObj.name = hp.heroID.ToString();
        yingxioLogic.Init(hp, "dilao");
        if (m_DilaoHeroList == null)
        {
            m_DilaoHeroList = new List<YingXioPrefabLogic>();
        }
        m_DilaoHeroList.Add(yingxioLogic);

        if (dilaoHeroScroll != null && dilaoHeroGrid != null)
        {
            Transform scrollView = dilaoHeroScroll.transform;
            Transform heroGrid = dilaoHeroGrid.transform;
            UIManager.FlushRank(ref heroGrid, ref scrollView, string.Empty);
        }
    }

    /// <summary>
    /// Adds an item card, or merges it into an existing card. When a card for the same item id
    /// exists, that card's count rises by 1, whatever p_ItemNum is, and the new object is
    /// destroyed. Example: ids 5, 5 and 7 give two cards, with the id 5 card raised by one. The
    /// canbuy price base is half of _itemCost truncated, so 25 gives 12.
    /// </summary>
    public void AddDilaoDropItem(int p_ItemID, string p_ShowState = "none", int p_ItemNum = 1, float p_CostRate = 0, bool p_IsPus = false)
    {
        if (p_ItemID == 0 || dropItemGrid == null || m_DropItemPrefab == null)
        {
            return;
        }

        // The card is instantiated before the duplicate check, so a merge creates an object and
        // immediately destroys it.
        GameObject dropItemObj = NGUITools.AddChild(dropItemGrid.gameObject, m_DropItemPrefab);
        ItemDef itemDef;
        if (p_ItemID == 0)
        {
            itemDef = null;
        }
        else
        {
            itemDef = ItemConfig.GetDefinition(p_ItemID);
        }


        // Iterating m_DropItemList needs it to exist. Both Init methods create it before any card
        // is added.
        foreach (KuangPrefabLogic logic in m_DropItemList)
        {
            if (logic != null && logic.m_KuangDef.id == p_ItemID)
            {
                logic.AddKuangNum(1);
                NGUITools.Destroy(dropItemObj);
                return;
            }
        }

        KuangPrefabLogic dropItemLogic = dropItemObj.GetComponent<KuangPrefabLogic>();
        if (dropItemLogic == null)
        {
            return;
        }
        dropItemLogic.m_PrefabType = "dilao";
        // The name is DropItem followed by the item id and then the Dilao id: item 5 in Dilao 3
        // gives DropItem53.
        dropItemObj.name = "DropItem" + p_ItemID.ToString();
        if (dilaoDef != null)
        {
            dropItemObj.name = dropItemObj.name + dilaoDef.id;
        }

        dropItemLogic.Init(itemDef, string.Empty);
        dropItemLogic.SetPrefabState(p_ShowState);
        if (p_ShowState == "num")
        {
            dropItemLogic.SetKuangNum(p_ItemNum);
        }
        else if (p_ShowState == "canbuy")
        {
            dropItemLogic.SetKuangNum(p_ItemNum);
            // SetKuangCost receives the half price together with the price change and the
            // flat-or-rate flag from the skill and ad logic.
            dropItemLogic.SetKuangCost((int)(ItemConfig.GetDefinition(p_ItemID)._itemCost * 0.5f), p_CostRate, p_IsPus);
        }

        if (m_DropItemList != null)
        {
            m_DropItemList.Add(dropItemLogic);
        }

        if (dropItemGrid != null && dropItemScroll != null)
        {
            Transform dropGrid = dropItemGrid.transform;
            Transform scrollView = dropItemScroll.transform;
            UIManager.FlushRank(ref dropGrid, ref scrollView, string.Empty);
        }
    }

    /// <summary>
    /// Destroys every item card and empties the list. A list that was never created is left as it
    /// is.
    /// </summary>
    public void ClearDropList()
    {
        if (m_DropItemList == null)
        {
            return;
        }
        foreach (KuangPrefabLogic logic in m_DropItemList)
        {
            NGUITools.Destroy(logic.gameObject);
        }
        m_DropItemList.Clear();
    }

    /// <summary>
    /// Shows an item's sprite by id. Id 0 blanks the sprite name instead of looking up a
    /// definition.
    /// </summary>
    private void ChangeSprite(UISprite p_Sprite, int p_itemID)
    {
        if (p_Sprite == null)
        {
            return;
        }
        if (p_itemID == 0)
        {
            p_Sprite.spriteName = string.Empty;
        }
        else
        {
            p_Sprite.spriteName = ItemConfig.GetDefinition(p_itemID).spriteName;
        }
    }

    /// <summary>
    /// Closes the panel through the UI manager's return stack.
    /// </summary>
    public void ClickChaButton(GameObject button)
    {
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Asks for confirmation first. ClickAdMarkLogic runs only when the player confirms.
    /// </summary>
    public void ClickAdMarkButton(GameObject button)
    {
        string targetWord = LanguageConfig.GetLanguageDefText("adToItemCostHalf");
        if (GameSetting.uiManager.commonUIManager != null)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(targetWord, ClickAdMarkLogic, null, "adDilao");
        }
    }

    /// <summary>
    /// Closes the confirm dialog and resets the mark. It then registers AdSuccessLogic as the
    /// video-ad success callback, shows a wait dialog whose fail handler fires after 10 seconds,
    /// and requests the ad. The callback is registered before the request so it is in place when a
    /// success is reported.
    /// </summary>
    public void ClickAdMarkLogic(GameObject button)
    {
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, false);
        ZhizaoUI.ResetAdMark(adMark, string.Empty);
        AppStore.VideoAdSuccessEvent = new UIEventListener.VoidDelegate(AdSuccessLogic);
        string targetWord = LanguageConfig.GetLanguageDefText("pleaseWait");
        if (GameSetting.uiManager.commonUIManager != null)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(targetWord, MarketPrefabLogic.WaitEventFail, 10f);
        }
        GameSetting.uiManager.ShowBuildingAd(string.Empty);
    }

    /// <summary>
    /// Reward for a watched ad. The prefix plus suffix forms the same keys that InitDropList and
    /// the Init methods read: dilaoInfoUIDilaoIsCostChange and dilaoInfoUIDilaoItemDouble. The list
    /// is then rebuilt as buyable, and system time plus the cooldown is stored as the next allowed
    /// ad time, so 1000 plus 600 stores 1600.
    /// </summary>
    public void AdSuccessLogic(GameObject p_Obj)
    {
        GameMenu.ResetGameScreen();
        string adCostChangeValueStringKey = "dilaoInfoUI";
        PlayerPrefs.SetInt(adCostChangeValueStringKey + "DilaoIsCostChange", 1);
        PlayerPrefs.SetInt(adCostChangeValueStringKey + "DilaoItemDouble", 1);
        InitDropList(dilaoMaoxianInfo, "canbuy");
        PlayerPrefs.SetString(adCostChangeValueStringKey + "AdTime", (GameSetting.GetSystemTime() + adMarkCoolDownTime).ToString());
        string targetWord = LanguageConfig.GetLanguageDefText("getItemHalfCost");
        if (GameSetting.uiManager.commonUIManager != null)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(targetWord, ClickCommonLogic);
        }
    }

    /// <summary>
    /// Runs when the player closes the reward message dialog.
    /// </summary>
    private void ClickCommonLogic(GameObject p_Obj)
    {
        GameSetting.uiManager.CheckIosClickAd();
    }

    /// <summary>
    /// Opens the event behind slot 1's mark. It finds the hero's profile and bot, records the
    /// return target on uiManager (bot, Dilao building type and Dilao id) and opens the event
    /// panel. Unless TestHeroEvent is on, it writes click to the per-Dilao, per-hero key, so
    /// CheckQuestMarkShow stops offering this event.
    /// </summary>
    public void ClickQuestPos1Button(GameObject button)
    {
        if (heroAnim1 == null)
        {
            Debug.LogError("点击任务出错");
            return;
        }
        HeroProfile hero = GameSetting.gameManager.GetHeroProfileByID(heroAnim1.heroDef.id);
        if (hero == null || GameSetting.gameManager.GetBotByHeroPorille(hero) == null)
        {
            return;
        }
        GameSetting.uiManager.m_ReturnBackDilaoBot = GameSetting.gameManager.GetBotByHeroPorille(hero);
        if (questEvent1 != null)
        {
            GameSetting.uiManager.eventUIPanel.Init(questEvent1);
            GameSetting.uiManager.ClickQuestMark(questEvent1.def);
        }
        GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Dilao;
        if (dilaoDef != null)
        {
            GameSetting.uiManager.m_ReturnBackDilaoID = dilaoDef.id;
        }
        if (GameSetting.uiManager.TestHeroEvent == false)
        {
            PlayerPrefs.SetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim1.heroDef.id, "click");
        }
    }

    /// <summary>
    /// Same flow as ClickQuestPos1Button, for slot 2 and questEvent2.
    /// </summary>
    public void ClickQuestPos2Button(GameObject button)
    {
        if (heroAnim2 == null)
        {
            Debug.LogError("点击任务出错");
            return;
        }
        HeroProfile hero = GameSetting.gameManager.GetHeroProfileByID(heroAnim2.heroDef.id);
        if (hero == null || GameSetting.gameManager.GetBotByHeroPorille(hero) == null)
        {
            return;
        }
        GameSetting.uiManager.m_ReturnBackDilaoBot = GameSetting.gameManager.GetBotByHeroPorille(hero);
        if (questEvent2 != null)
        {
            GameSetting.uiManager.eventUIPanel.Init(questEvent2);
            GameSetting.uiManager.ClickQuestMark(questEvent2.def);
        }
        GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Dilao;
        if (dilaoDef != null)
        {
            GameSetting.uiManager.m_ReturnBackDilaoID = dilaoDef.id;
        }
        if (GameSetting.uiManager.TestHeroEvent == false)
        {
            PlayerPrefs.SetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim2.heroDef.id, "click");
        }
    }

    /// <summary>
    /// Same flow as ClickQuestPos1Button, for slot 3 and questEvent3.
    /// </summary>
    public void ClickQuestPos3Button(GameObject button)
    {
        if (heroAnim3 == null)
        {
            Debug.LogError("点击任务出错");
            return;
        }
        HeroProfile hero = GameSetting.gameManager.GetHeroProfileByID(heroAnim3.heroDef.id);
        if (hero == null || GameSetting.gameManager.GetBotByHeroPorille(hero) == null)
        {
            return;
        }
        GameSetting.uiManager.m_ReturnBackDilaoBot = GameSetting.gameManager.GetBotByHeroPorille(hero);
        if (questEvent3 != null)
        {
            GameSetting.uiManager.eventUIPanel.Init(questEvent3);
            GameSetting.uiManager.ClickQuestMark(questEvent3.def);
        }
        GameSetting.uiManager.m_ReturnBackUIType = BuildingType.Dilao;
        GameSetting.uiManager.m_ReturnBackDilaoID = dilaoDef.id;
        if (GameSetting.uiManager.TestHeroEvent == false)
        {
            PlayerPrefs.SetString("ClickDilaoChangeValueEvent" + dilaoDef.id + heroAnim3.heroDef.id, "click");
        }
    }
    /// <summary>
    /// Acts on the button by state. The gem cost is monsterNumber / 5 with integer division and a
    /// minimum of 1, so 12 monsters cost 2 gems and 4 monsters cost 1. A waiting bot, a dilao run,
    /// bouns, waitBouns and a startable none each take their own branch.
    /// </summary>
    public void ClickMaoxianButton(GameObject button)
    {
        // Matching is by substring: any heroFsmState that contains fsm_DilaoWait qualifies, except
        // one that contains fsm_DilaoWait_Daodi.
        if (m_TargetBotAI != null && (m_TargetBotAI.heroFsmState.IndexOf("fsm_DilaoWait") >= 0 && m_TargetBotAI.heroFsmState.IndexOf("fsm_DilaoWait_Daodi") < 0))
        {
            int gemNeed = m_TargetBotAI.m_SingleMaoxianInfo.targetDilaoDef.monsterNumber / 5;
            if (gemNeed <= 0)
            {
                gemNeed = 1;
            }
            string targetWord = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork1");
            string targetWord1 = LanguageConfig.GetLanguageDefText("skipDilaoBattle");
            if (GameSetting.uiManager.commonUIManager != null)
            {
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(targetWord + gemNeed.ToString() + targetWord1, ClickLikeButton_Hero, null, string.Empty);
            }
            return;
        }
        if (GameSetting.gameManager.soundManager != null)
        {
            GameSetting.gameManager.soundManager.AddSound("click2", true, false, -1f);
        }
        if (dilaoMaoxianInfo == null || dilaoDef == null || dilaoMaoxianInfo.targetDilaoDef == null)
        {
            return;
        }

        // A new run starts only when the state is none and no other run is current.
        if (GameSetting.gameManager.currentMaoxian == null && dilaoMaoxianInfo.maoxianState == "none")
        {
            GameSetting.gameManager.StartDilaoMatch(dilaoDef);
            return;
        }
        else if (dilaoMaoxianInfo.maoxianState == "dilao")
        {
            int gemNeed = dilaoMaoxianInfo.targetDilaoDef.monsterNumber / 5;
            if (gemNeed <= 0)
            {
                gemNeed = 1;
            }
            string targetWord = LanguageConfig.GetLanguageDefText("useGemSkipHeroWork1");
            string targetWord1 = LanguageConfig.GetLanguageDefText("skipDilaoBattle");
            if (GameSetting.uiManager.commonUIManager != null)
            {
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(targetWord + gemNeed.ToString() + targetWord1, ClickLikeButton, null, string.Empty);
            }
        }
        else if (dilaoMaoxianInfo.maoxianState == "bouns")
        {
            // ReturnUI receives MaoxianTellHeroBack as its callback and then unlocks the Dilao's
            // dilaoDataLimit key.
            GameSetting.uiManager.ReturnUI(MaoxianTellHeroBack, string.Empty, false, true);
            PlayerPrefs.SetString("dilaoDataLimit" + dilaoMaoxianInfo.targetDilaoDef.id.ToString(), "unlock");
            return;
        }
        else if (dilaoMaoxianInfo.maoxianState == "waitBouns")
        {
            // A waitBouns exit first closes the Dilao when it is random, then sends the heroes to
            // sleep through the ReturnUI callback.
            CheckNeedCloseRandomDilao(dilaoMaoxianInfo.targetDilaoDef.id);
            GameSetting.uiManager.ReturnUI(MaoxianTellHeroSleep, string.Empty, false, true);
            PlayerPrefs.SetString("dilaoDataLimit" + dilaoMaoxianInfo.targetDilaoDef.id.ToString(), "unlock");
            return;
        }
        else
        {
            Debug.LogError("未知的类型：" + dilaoMaoxianInfo.maoxianState);
            if (GameSetting.gameManager.currentMaoxian == null)
            {
                return;
            }
            GameSetting.gameManager.currentMaoxian.NoticeMaoxianMessage();
        }

        // Reached only after the dilao branch or the unknown-state branch with a current run. The
        // other branches return earlier.
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Closes a Dilao of type RandomDilao through yewaiManager. An unknown id, or another Dilao
    /// type, is left alone.
    /// </summary>
    public static void CheckNeedCloseRandomDilao(int p_DilaoID)
    {
        DilaoDef def = DilaoConfig.GetDefinition(p_DilaoID);
        if (def == null)
        {
            return;
        }
        if (def.dilaoType == DilaoType.RandomDilao && GameSetting.gameManager != null && GameSetting.gameManager.yewaiManager != null)
        {
            GameSetting.gameManager.yewaiManager.CloseRandomDilao(p_DilaoID);
        }
    }

    /// <summary>
    /// Shows the ad mark in its gold variant only while the run is in waitBouns, slot 2's quest
    /// mark is hidden, and either no ad time is stored or the stored time has passed. Every other
    /// case resets the mark to the empty variant. The stored time is the one AdSuccessLogic writes.
    /// </summary>
    private void CheckShowCloseAdMark()
    {
        long laseAdTime = 0;
        string adCostChangeValueStringKey = "dilaoInfoUI";
        string coin = "gold";
        if (dilaoMaoxianInfo == null)
        {
            ZhizaoUI.ResetAdMark(adMark, string.Empty);
            return;
        }
        if (dilaoMaoxianInfo.maoxianState != "waitBouns" || questMark2.activeSelf == true)
        {
            ZhizaoUI.ResetAdMark(adMark, string.Empty);
            return;
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(adCostChangeValueStringKey + "AdTime")))
        {
            laseAdTime = long.Parse(PlayerPrefs.GetString(adCostChangeValueStringKey + "AdTime"));

            if (GameSetting.GetSystemTime() > laseAdTime)
            {
                ZhizaoUI.ResetAdMark(adMark, coin);
                return;
            }
        }
        else
        {
            ZhizaoUI.ResetAdMark(adMark, coin);
            return;
        }
        ZhizaoUI.ResetAdMark(adMark, string.Empty);
    }
    /// <summary>
    /// Applies the random reward adjustment to the run's items and then relists them with counts. A
    /// run with no items is skipped.
    /// </summary>
    public void CalculateBounsItem()
    {
        if (dilaoMaoxianInfo == null || dilaoMaoxianInfo.maoxianGetItemInfoList == null || dilaoMaoxianInfo.maoxianGetItemInfoList.Count == 0)
        {
            return;
        }
        CalculateBounsItem(dilaoMaoxianInfo.bounsState, dilaoMaoxianInfo.maoxianGetItemInfoList);
        InitDropList(dilaoMaoxianInfo, "num");
    }

    /// <summary>
    /// Adjusts each count with the bonus rate. cutNum is (1 - rate) * 100 truncated, and the int
    /// Random.Range(1, 100) returns 1 to 99. A rate of 0.7 gives cutNum 30, so rolls 1 to 30 take
    /// one unit away, never going below 0. A rate of 1.2 gives cutNum -20, so rolls 1 to 20 add one
    /// unit. A rate of exactly 1 changes nothing.
    /// </summary>
    public static void CalculateBounsItem(string p_BounsState, List<ItemInfo> p_BounsItemList)
    {
        float bonusRate = GameSetting.GetBounsRate(p_BounsState);
        int randNum = 0;
        int cutNum = 0;
        if (p_BounsItemList == null)
        {
            return;
        }
        foreach (ItemInfo info in p_BounsItemList)
        {
            randNum = UnityEngine.Random.Range(1, 100);
            cutNum = (int)((1f - bonusRate) * 100f);
            if (bonusRate < 1f && cutNum >= randNum)
            {
                if (info.num > 0)
                {
                    info.num--;
                }
            }
            else if (bonusRate > 1f && -cutNum >= randNum)
            {
                info.num++;
            }
        }
    }

    /// <summary>
    /// Tells the run to send its heroes to sleep. ClickMaoxianButton passes this as a ReturnUI
    /// callback.
    /// </summary>
    private void MaoxianTellHeroSleep()
    {
        if (dilaoMaoxianInfo != null)
        {
            dilaoMaoxianInfo.MaoxianGoSleep();
        }
    }

    /// <summary>
    /// Ends a reward stage. It picks the result text from bounsState (perfect, success, or anything
    /// else as failure), clears tanxianAnimState on each hero's bot, shows a popup with the Dilao
    /// name and the result, and starts the return.
    /// </summary>
    private void MaoxianTellHeroBack()
    {
        if (dilaoMaoxianInfo == null)
        {
            return;
        }
        string targetWord = string.Empty;
        if (dilaoMaoxianInfo.bounsState == "perfect")
        {
            targetWord = LanguageConfig.GetLanguageDefText("tanchuMaoxianPerfect");
        }
        else if (dilaoMaoxianInfo.bounsState == "success")
        {
            targetWord = LanguageConfig.GetLanguageDefText("tanchuMaoxianSuccess");
        }
        else
        {
            targetWord = LanguageConfig.GetLanguageDefText("tanchuMaoxianFailure");
        }

        if (dilaoMaoxianInfo.heroList != null && dilaoMaoxianInfo.heroList.Count > 0)
        {
            MineBotAI botAi = null;
            foreach (HeroProfile hero in dilaoMaoxianInfo.heroList)
            {
                botAi = GameSetting.gameManager.GetBotByHeroPorille(hero);
                if (botAi != null)
                {
                    botAi.tanxianAnimState = string.Empty;
                }
                else
                {
                    Debug.LogError("逻辑出现问题");
                }
            }

        }
        string targetTanchuText1 = LanguageConfig.GetLanguageDefText("tanxianJieguo1");
        if (dilaoMaoxianInfo.targetDilaoDef != null)
        {
            GameSetting.uiManager.TanChuTip(dilaoMaoxianInfo.targetDilaoDef.showName + targetTanchuText1 + targetWord, "normal", false);
        }
        dilaoMaoxianInfo.MaoxianStartBack();
    }

    /// <summary>
    /// Frees the bot's tanxian point even when there are no items, then randomly adjusts the bot's
    /// items and lists them as buyable.
    /// </summary>
    public void NormalMaoxianBounsItem()
    {
        if (m_TargetBotAI == null || GameSetting.gameManager.yewaiManager == null)
        {
            return;
        }
        GameSetting.gameManager.yewaiManager.BackTanxianPoint(m_TargetBotAI.targetName);
        if (m_TargetBotAI.dropItemList == null || m_TargetBotAI.dropItemList.Count <= 0)
        {
            return;
        }
        CalculateBounsItem(m_TargetBotAI.m_BounsState, m_TargetBotAI.dropItemList);
        InitDropList(m_TargetBotAI, "canbuy");
    }

    /// <summary>
    /// Releases the run's stand point and the bot's reward point, saves the stand points, saves the
    /// hero's hotel state and moves the bot's state machine to SleepHotel.
    /// </summary>
    private void NormalMaoxianBounsLogic()
    {
        if (m_TargetBotAI == null || m_TargetBotAI.heroProfile == null)
        {
            return;
        }
        if (m_TargetBotAI.m_SingleMaoxianInfo.m_StandPoint != null)
        {
            m_TargetBotAI.m_SingleMaoxianInfo.m_StandPoint = null;
            m_TargetBotAI.m_WaitBounsPoint.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
        }
        else
        {
            Debug.LogError("普通冒险逻辑错误");
        }
        SaveLoadData.HeroHotelSleepSaveData(m_TargetBotAI.heroProfile);
        m_TargetBotAI.fsm.Jump(EnumType.HeroFsmState.SleepHotel);
    }


    /// <summary>
    /// Returns false when p_RandomIndex lies in [0, rate * 100) and true otherwise. A rate of 0.25
    /// gives false for the indexes 0 to 24.
    /// </summary>
    private bool CheckRandomRate(float p_RandomRate, int p_RandomIndex)
    {
        if (p_RandomIndex >= 0 && p_RandomIndex < (int)(p_RandomRate * 100f))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Counts a completed run, success or perfect, on its target Dilao and raises refresh flags for
    /// quests, Dilao titles and the Dilao UI. Failures change nothing.
    /// </summary>
    private void CheckMaoxianComplete(DilaoMaoxianInfo p_MaoxianInfo)
    {
        if (p_MaoxianInfo == null || p_MaoxianInfo.targetDilaoDef == null)
        {
            return;
        }
        if (p_MaoxianInfo.bounsState == "success" || p_MaoxianInfo.bounsState == "perfect")
        {
            p_MaoxianInfo.targetDilaoDef.completeCount++;
            QuestPointManager.needCheckQuestInfo = true;
            if (GameSetting.uiManager.fubenTitleManager != null)
            {
                GameSetting.uiManager.fubenTitleManager.ResetAllDilaoCompleteCount();
            }

            GameSetting.uiManager.needUpdateDilao = true;
        }

    }

    /// <summary>
    /// True selects the label layout: messages are shown, the hero scroll is hidden, and the button
    /// returns to its original spot at 140x55 with a sliced sprite. False selects the hero-scroll
    /// layout with a 100x45 simple sprite at newButtonPos.
    /// </summary>
    public void ChangeUIShowType(bool p_ShowState)
    {
        m_ShowTypeIsLabel = p_ShowState;
        if (m_LabelBack != null)
        {
            m_LabelBack.SetActive(p_ShowState);
        }
        if (m_HeroScrollBack != null)
        {
            m_HeroScrollBack.SetActive(!p_ShowState);
        }
        if (p_ShowState)
        {
            if (maoxianButton != null)
            {
                maoxianButton.transform.localPosition = m_OriginalButtonPos;
                maoxianButton.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
                maoxianButton.GetComponent<UISprite>().width = normalButtonW;
                maoxianButton.GetComponent<UISprite>().height = normalButtonH;
            }
        }
        else
        {
            if (maoxianButton != null)
            {
                maoxianButton.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
                maoxianButton.GetComponent<UISprite>().width = newButtonW;
                maoxianButton.GetComponent<UISprite>().height = newButtonH;
                maoxianButton.transform.localPosition = m_NewButtonPos.localPosition;
            }
        }
    }

    /// <summary>
    /// Shows the mark of every occupied slot without checking for events.
    /// </summary>
    public void ShowQuestMark()
    {
        if (heroAnim1 != null)
        {
            questMark1.SetActive(true);
        }

        if (heroAnim2 != null)
        {
            questMark2.SetActive(true);
        }

        if (heroAnim3 != null)
        {
            questMark3.SetActive(true);
        }
    }

    /// <summary>
    /// Pays the skip cost in gems and skips the run's battle. With too few gems, the panel closes
    /// and the gem shortage prompt opens instead, and nothing is charged. The cost follows the same
    /// monsterNumber / 5 rule, minimum 1, as the confirm text.
    /// </summary>
    public void ClickLikeButton(GameObject button)
    {
        if (dilaoMaoxianInfo == null)
        {
            return;
        }
        int gemNeed = dilaoMaoxianInfo.targetDilaoDef.monsterNumber / 5;
        if (gemNeed <= 0)
        {
            gemNeed = 1;
        }
        if (PlayerData.gem < gemNeed)
        {
            string targetStr = LanguageConfig.GetLanguageDefText("gemNouEnough");
            GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
            GameSetting.uiManager.GemNoEnough();
            return;
        }
        PlayerData.AddGem(-gemNeed);

        dilaoMaoxianInfo.SkipBattle();
        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Bot version of ClickLikeButton. It uses the bot's own run for both the cost and the skip.
    /// </summary>
    public void ClickLikeButton_Hero(GameObject button)
    {

        if (m_TargetBotAI != null && m_TargetBotAI.m_SingleMaoxianInfo != null && m_TargetBotAI.m_SingleMaoxianInfo.targetDilaoDef != null)
        {
            int gemNeed = m_TargetBotAI.m_SingleMaoxianInfo.targetDilaoDef.monsterNumber / 5;
            if (gemNeed <= 0)
            {
                gemNeed = 1;
            }
            if (PlayerData.gem < gemNeed)
            {
                string targetStr = LanguageConfig.GetLanguageDefText("gemNouEnough");
                GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
                GameSetting.uiManager.GemNoEnough();
                return;
            }
            PlayerData.AddGem(-gemNeed);

            m_TargetBotAI.m_SingleMaoxianInfo.SkipBattle();
            GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
        }
    }


    public void ShowNpc()
    {
    }

    public void CloseNpc()
    {
    }


    /// <summary>
    /// Spawns a hero root prefab under a slot's anchor when that slot is empty. An occupied slot, a
    /// missing prefab or a missing anchor returns with no change. Normal spawns load Prefab/ plus
    /// the hero's prefabName from Resources. Debug spawns load fixed NpcRootPrefab assets with
    /// fixed hero definitions. The spawned root must have a child named hero that carries
    /// HeroDefaultAnim and NpcRandomSayMessage.
    /// </summary>
    public void CreateHero(string p_CreatePos, HeroProfile p_HeroProfile, bool p_IsDebug = false)
    {
        GameObject currentPrefab = null;
        Transform currentPos = null;
        GameObject nomalNpcPrefabRoot = null;
        // A null profile is accepted only for a debug spawn.
        if (p_HeroProfile == null && !p_IsDebug)
        {
            return;
        }
        if (p_CreatePos == "pos1")
        {
            if (heroAnim1 == null)
            {
                if (p_IsDebug)
                {
                    heroPrefab1 = (GameObject)Resources.Load("Prefab/NpcRootPrefab0");
                }
                else
                {
                    heroPrefab1 = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
                }
                currentPrefab = heroPrefab1;
                currentPos = heroPos1;
                if (currentPrefab == null || currentPos == null)
                {
                    return;
                }
                // NGUITools.AddChild instantiates the prefab as a child of the anchor, so the hero
                // follows the slot position.
                nomalNpcPrefabRoot = NGUITools.AddChild(currentPos.gameObject, currentPrefab);
                heroAnim1 = nomalNpcPrefabRoot.transform.Find("hero").GetComponent<HeroDefaultAnim>();
                if (p_HeroProfile != null && heroAnim1 != null)
                {
                    heroAnim1.heroDef = p_HeroProfile.def;
                }
                else if (heroAnim1 != null)
                {
                    if (p_IsDebug)
                    {
                        heroAnim1.heroDef = HeroConfig.GetDefinition("hero_001");
                    }
                    else
                    {
                        heroAnim1.heroDef = null;
                    }
                }
                if (heroAnim1 != null)
                {
                    // The hero's random speech waits 10 to 20 seconds between lines, and its
                    // message position is local to the panel.
                    heroAnim1.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10f;
                    heroAnim1.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20f;
                    heroAnim1.GetComponent<NpcRandomSayMessage>().needSayMessageNaoTou = false;
                    heroAnim1.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
                    heroAnim1.CheckSwordSpriteChange(p_HeroProfile);
                }

            }
            else
            {
                return;
            }

        }
        else if (p_CreatePos == "pos2")
        {
            if (heroAnim2 == null)
            {
                if (p_IsDebug)
                {
                    heroPrefab2 = (GameObject)Resources.Load("Prefab/NpcRootPrefab6");
                }
                else
                {
                    heroPrefab2 = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
                }
                currentPrefab = heroPrefab2;
                currentPos = heroPos2;
                if (currentPrefab == null || currentPos == null)
                {
                    return;
                }
                nomalNpcPrefabRoot = NGUITools.AddChild(currentPos.gameObject, currentPrefab);
                heroAnim2 = nomalNpcPrefabRoot.transform.Find("hero").GetComponent<HeroDefaultAnim>();
                if (p_HeroProfile != null && heroAnim2 != null)
                {
                    heroAnim2.heroDef = p_HeroProfile.def;
                }
                else if (heroAnim2 != null)
                {
                    if (p_IsDebug)
                    {
                        heroAnim2.heroDef = HeroConfig.GetDefinition("hero_006");
                    }
                    else
                    {
                        heroAnim2.heroDef = null;
                    }
                }
                if (heroAnim2 != null)
                {
                    heroAnim2.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10f;
                    heroAnim2.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20f;
                    heroAnim2.GetComponent<NpcRandomSayMessage>().needSayMessageNaoTou = false;
                    heroAnim2.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
                    heroAnim2.CheckSwordSpriteChange(p_HeroProfile);
                }

            }
            else
            {
                return;
            }
        }
        else if (p_CreatePos == "pos3")
        {
            if (heroAnim3 == null)
            {
                if (p_IsDebug)
                {
                    heroPrefab3 = (GameObject)Resources.Load("Prefab/NpcRootPrefab7");
                }
                else
                {
                    heroPrefab3 = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
                }
                currentPrefab = heroPrefab3;
                currentPos = heroPos3;
                if (currentPrefab == null || currentPos == null)
                {
                    return;
                }
                nomalNpcPrefabRoot = NGUITools.AddChild(currentPos.gameObject, currentPrefab);
                heroAnim3 = nomalNpcPrefabRoot.transform.Find("hero").GetComponent<HeroDefaultAnim>();
                if (p_HeroProfile != null && heroAnim3 != null)
                {
                    heroAnim3.heroDef = p_HeroProfile.def;
                }
                else if (heroAnim3 != null)
                {
                    if (p_IsDebug)
                    {
                        heroAnim3.heroDef = HeroConfig.GetDefinition("hero_007");
                    }
                    else
                    {
                        heroAnim3.heroDef = null;
                    }
                }
                if (heroAnim3 != null)
                {
                    heroAnim3.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10f;
                    heroAnim3.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20f;
                    heroAnim3.GetComponent<NpcRandomSayMessage>().needSayMessageNaoTou = false;
                    heroAnim3.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
                    heroAnim3.CheckSwordSpriteChange(p_HeroProfile);
                }
            }
            else
            {
                return;
            }
        }

        // Debug heroes all get the speech id hero_001, whichever slot they are in. Normal heroes
        // get their own definition id.
        if (p_IsDebug && nomalNpcPrefabRoot != null)
        {
            nomalNpcPrefabRoot.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = "hero_001";
        }
        else if (p_HeroProfile != null && nomalNpcPrefabRoot != null)
        {
            nomalNpcPrefabRoot.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = p_HeroProfile.def.id;
        }

        // Speech is drawn at high depth and marked as a hero's, and the root is scaled to
        // heroDefaultScale.
        if (nomalNpcPrefabRoot != null && nomalNpcPrefabRoot.transform.Find("hero") != null)
        {
            nomalNpcPrefabRoot.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHighDepth = true;
            nomalNpcPrefabRoot.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHero = true;
            nomalNpcPrefabRoot.transform.localScale = heroDefaultScale;
        }
    }

    public void SetHeroAnim(DefaultAnimType p_Anim, string p_PosType)
    {
    }

    private void CheckNormalInitHeroAnim(MineBotAI p_BotAI, HeroDefaultAnim p_Anim)
    {
    }

    private void CheckInitHeroAnim(DilaoMaoxianInfo p_MaoxianInfo)
    {
    }
    /// <summary>
    /// Shows the bot hero's life skill once per bot. m_DilaoUIInfoIsTiggerSkill is latched as soon
    /// as a defined skill is found, even when p_Anim is null and nothing is displayed. liveAtkBuff
    /// and LifeBuff get a star effect and anim signal 4. Other skill types get the Wuyu effect and
    /// signal 5. The skill icon, the speech and a popup follow.
    /// </summary>
    private void CheckTiggerLifeSkill(MineBotAI p_Bot, HeroDefaultAnim p_Anim)
    {
        if (p_Bot == null || p_Bot.heroProfile == null || p_Bot.m_DilaoUIInfoIsTiggerSkill)
        {
            return;
        }

        bool skillValueIsPlus = false;
        m_TargetBotAI.heroProfile.CheckTiggerLifeSkill();
        if (p_Bot.heroProfile.tiggerLifeSkillID == 0)
        {
            return;
        }
        SkillDef skillDef = SkillConfig.GetDefinition(p_Bot.heroProfile.tiggerLifeSkillID);
        if (skillDef == null)
        {
            return;
        }
        p_Bot.m_DilaoUIInfoIsTiggerSkill = true;
        if (p_Anim == null)
        {
            return;
        }
        if (skillDef.skillType == SkillType.liveAtkBuff || skillDef.skillType == SkillType.LifeBuff)
        {
            if (p_Anim.transform.parent != null && p_Anim.transform.parent.parent != null)
            {
                SkillEffectManager.AddSkillEffect(p_Anim.transform.parent.parent.gameObject, EffectController.EffectControllerType.Star, "ui", 0.05f, 2.5f, 0.5f);
            }
            p_Anim.SendSignalAnim(4, true);
            // resetSignalTime is set 1 second after the signal, when the animation is due to
            // reset.
            p_Anim.resetSignalTime = Time.time + 1f;
            skillValueIsPlus = false;
        }
        else
        {
            if (p_Anim.transform.parent != null && p_Anim.transform.parent.parent != null)
            {
                SkillEffectManager.AddSkillEffect(p_Anim.transform.parent.parent.gameObject, EffectController.EffectControllerType.Wuyu, "ui", -0.15f, 2.5f, 0.5f);
            }
            p_Anim.SendSignalAnim(5, true);
            p_Anim.resetSignalTime = Time.time + 1f;
            skillValueIsPlus = true;
        }
        if (p_Anim.transform.parent != null && p_Anim.transform.parent.parent != null)
        {
            GameSetting.uiManager.TanchuSkillIcon(p_Anim.transform.parent.parent.gameObject, p_Bot.heroProfile.tiggerLifeSkillID, true, "world", 0f);
            GameSetting.uiManager.SayMessage(p_Anim.transform.parent.parent.gameObject, skillDef.skillTiggerSayMessage, true, "world");
        }
        string targeStr = LanguageConfig.GetLanguageDefText("tanchuHeroTriggerSkill");
        GameSetting.uiManager.TanChuTip(p_Bot.heroProfile.def.heroName + targeStr + skillDef.name, "skill", false);
    }

    /// <summary>
    /// Shows the run's triggered life skills once per run. The latch is set while checking the
    /// first hero, before it is known whether any skill fires. This applies only in dilao, bouns
    /// and waitBouns. heroLoop maps the n-th hero to slot n. With one hero it is forced to 1, so
    /// the single hero maps to slot 2, where InitNoraml spawns it. A hero past the third slot logs
    /// an error and stops.
    /// </summary>
    private void CheckTiggerLifeSkill(DilaoMaoxianInfo p_MaoxianInfo)
    {
        if (p_MaoxianInfo == null || p_MaoxianInfo.m_DilaoUIInfoIsTiggerSkill)
        {
            return;
        }
        int heroLoop = 0;
        if (dilaoMaoxianInfo.heroList != null && dilaoMaoxianInfo.heroList.Count > 0)
        {
            if (dilaoMaoxianInfo.maoxianState == "dilao" || dilaoMaoxianInfo.maoxianState == "bouns" || dilaoMaoxianInfo.maoxianState == "waitBouns")
            {
                foreach (HeroProfile p in dilaoMaoxianInfo.heroList)
                {

                    bool skillValueIsPlus = false;
                    int animSignalIndex = 0;
                    HeroDefaultAnim targetAnim = null;


                    p.CheckTiggerLifeSkill();
                    p_MaoxianInfo.m_DilaoUIInfoIsTiggerSkill = true;
                    if (p.tiggerLifeSkillID != 0)
                    {
                        if (dilaoMaoxianInfo.heroList.Count == 1)
                        {
                            heroLoop = 1;
                        }
                        if (heroLoop == 0)
                        {
                            targetAnim = heroAnim1;
                        }
                        else if (heroLoop == 1)
                        {
                            targetAnim = heroAnim2;
                        }
                        else if (heroLoop == 2)
                        {
                            targetAnim = heroAnim3;
                        }
                        else
                        {
                            Debug.LogError("CheckTiggerLifeSkill错误");
                            return;
                        }
                        // An empty slot still advances heroLoop, so later heroes keep their slot
                        // mapping.
                        if (targetAnim == null)
                        {
                            heroLoop++;
                        }
                        else
                        {
                            if (SkillConfig.GetDefinition(p.tiggerLifeSkillID).skillType == SkillType.liveAtkBuff || SkillConfig.GetDefinition(p.tiggerLifeSkillID).skillType == SkillType.LifeBuff)
                            {
                                animSignalIndex = 4;
                                skillValueIsPlus = false;
                                if (targetAnim.transform.parent != null && targetAnim.transform.parent.parent != null)
                                {
                                    SkillEffectManager.AddSkillEffect(targetAnim.transform.parent.parent.gameObject, EffectController.EffectControllerType.Star, "ui", 0, 2.5f, 0.5f);
                                }
                            }
                            else
                            {
                                if (targetAnim.transform.parent != null && targetAnim.transform.parent.parent != null)
                                {
                                    SkillEffectManager.AddSkillEffect(targetAnim.transform.parent.parent.gameObject, EffectController.EffectControllerType.Wuyu, "ui", -0.1f, 1.5f, 0.5f);
                                }
                                animSignalIndex = 5;
                                skillValueIsPlus = true;

                            }
                            targetAnim.SendSignalAnim(animSignalIndex, false);
                            targetAnim.resetSignalTime = Time.time + 1f;

                            if (targetAnim.transform.parent != null && targetAnim.transform.parent.parent != null)
                            {
                                GameSetting.uiManager.TanchuSkillIcon(targetAnim.transform.parent.parent.gameObject, p.tiggerLifeSkillID, true, "world", -0.07f);
                            }
                            string targeStr = LanguageConfig.GetLanguageDefText("tanchuHeroTriggerSkill");
                            GameSetting.uiManager.TanChuTip(p.def.heroName + targeStr + SkillConfig.GetDefinition(p.tiggerLifeSkillID).name, "skill", false);
                            heroLoop++;
                        }
                    }
                    else
                    {
                        heroLoop++;
                    }

                }

            }
        }
    }

    /// <summary>
    /// Turns the hero scroll view off and on again and then re-lays out the hero grid through
    /// FlushRank.
    /// </summary>
    public void WaitShowLogic()
    {
        if (dilaoHeroScroll != null && dilaoHeroGrid != null)
        {
            dilaoHeroScroll.gameObject.SetActive(false);
            dilaoHeroScroll.gameObject.SetActive(true);
            Transform scrollView = dilaoHeroScroll.transform;
            Transform panel = dilaoHeroGrid.transform;
            UIManager.FlushRank(ref panel, ref scrollView, string.Empty);
        }
    }
}
