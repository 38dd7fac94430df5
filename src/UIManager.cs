/*
 * Runs the game's screen-level UI from one MonoBehaviour. It finds each panel component under its
 * own transform, records how each panel opens and closes, and then drives a staged start-up and
 * every panel's per-frame work through the lowercase update(); some outside caller has to invoke
 * it, because Unity's Update here is empty. Open panels sit in three slots (title, one-level,
 * two-level): SendUIState fills a slot and hides the panel it replaces, while ReturnUI and
 * OneLevelUIReturnEffect empty it and restore the scene behind it. Building clicks and menu
 * buttons start a loading effect whose callback switches cameras, shows a panel and may arm
 * waitEvent, so that panel logic runs one or two update() calls later. FirstInit must run before
 * Init, and Init before update() can move past start-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Together;
using static EnumType;

public partial class UIManager : MonoBehaviour
{
    //索引 UI相机列表
    public Camera m_UICamera;

    /// <summary>
    /// Cameras left empty in the inspector are looked up by scene object name in Init.
    /// ChangeNpcCamera then switches between them, enabling one NPC camera at a time while the
    /// effect camera stays on.
    /// </summary>
    public Camera m_MainCamera;
    public Camera m_UINpcCamera;
    public Camera m_ShopNpcCamera;
    public Camera m_HotelNpcCamera;

    public Camera m_EffectCamera;

    //索引 ui显示类型 ----激活选项----
    public UIShowType shopShowType;
    /// <summary>
    /// Each show type is keyed in uiShowTypeDict by the name of the panel it is registered for.
    /// SetObjectShowState reads that entry to choose an instant toggle, a scale tween, or moving
    /// the panel off screen.
    /// </summary>
    public UIShowType zhizaoShowType;
    public UIShowType lianjinShowType;
    public UIShowType yaojiangShowType;
    public UIShowType lianjinyaojiangShowType;
    public UIShowType hotelShowType;
    public UIShowType kuangShowType;
    public UIShowType forestShowType;
    public UIShowType cangkuShowType;
    public UIShowType dilaoInfoShowType;
    public UIShowType bounsShowType;
    public UIShowType waitDilaoMessageShowType;
    public UIShowType eventUIPanelShowType;
    public UIShowType commonUIShowType;
    public UIShowType workUIShowType;
    public UIShowType libraryUIPanelShowType;
    public UIShowType createSystemPanelShowType;
    public UIShowType homePnaelShowType;
    public UIShowType dealShowType;
    public UIShowType marketShowType;
    public UIShowType bianshenShowType;
    public UIShowType systemShowType;

    //索引 GM命令 ----激活选项----
    public bool SkipEvent;                      //跳过初次动画
    /// <summary>
    /// Besides showing debug text, ShowDebugMessage lets TanChuTip calls made with isDebug set
    /// through, and it is passed to ShowAd as the test-view flag by the video helper.
    /// </summary>
    public bool ShowDebugMessage;          //显示所有布告
    public bool UseSpeedUp;
    public bool NeedCacheResources;        //需要缓存资源, 激活为会缓存
    public bool ShowHeroEventValue;        //显示HeroEvnetValue名字
    public bool GameButtonUnlock;          //上方菜单是否解锁
    public bool UnlockDilao;               //是否解锁所有迪牢
    public bool TestPayMoney;              //测试支付设定
    public bool TestHeroEvent;             //随机刺客是否解锁
    public DebugTiggerSkillType m_DebugTiggerSkillType; //技能测试

    /// <summary>
    /// Taken from the UIRoot's GameObject in Init. The scene manager used by ReturnUI and
    /// OneLevelUIReturnEffect is read through this reference.
    /// </summary>
    private GameManager gameManager;
    private UIRoot root;
    [HideInInspector]
    public GameMenu gameMenu;
    [HideInInspector]
    public LoadingManager loadingManager;
    [HideInInspector]
    public GameTitle gameTitle;
    [HideInInspector]
    public Dictionary<string, BounsInfo> waitBounsDict;     //等待奖励队列
    private StartName startName;
    [HideInInspector]
    public ZhizaoUI zhizaoUI;
    [HideInInspector]
    public ZhizaoUI lianjinZhizaoUI;
    [HideInInspector]
    public ShopUI shopUI;
    private TipsManager tipsManager;
    [HideInInspector]
    public ForestLogic kuangLogic;
    [HideInInspector]
    public ForestLogic forestLogic;
    [HideInInspector]
    public YaojiangLogic yaojiangLogic;
    [HideInInspector]
    public YaojiangLogic lianJinYaojiangLogic;
    [HideInInspector]
    public GameButton gameButton;
    [HideInInspector]
    public HotelManager hotelManager;
    [HideInInspector]
    public CangkuLogic cangkuLogic;
    [HideInInspector]
    public HeroBounsInfoManager heroBounsInfo;
    [HideInInspector]
    public HeroMessageManager heroMessageManager;
    [HideInInspector]
    public DropItemManager dropItemManager;
    [HideInInspector]
    public BuildingButton buildingButton;
    [HideInInspector]
    public DilaoInfoUI dilaoInfoUI;
    private DilaoButtonLogic dilaoButtonLogic;
    [HideInInspector]
    public WaitMaoxianMessageUI waitMaoxianMessageUI;
    [HideInInspector]
    public CommonUIManager commonUIManager;
    [HideInInspector]
    public WorkUIManager workUIManger;
    [HideInInspector]
    public ItemInfoUI itemInfoUI;
    [HideInInspector]
    public DayBounsManager dayBounsPanel;
    [HideInInspector]
    public QuestUIPanel questMarkManager;
    [HideInInspector]
    public EventUIPanel eventUIPanel;
    [HideInInspector]
    public FubenTitleManager fubenTitleManager;
    [HideInInspector]
    public MessageButtonManager messageButtonManager;
    [HideInInspector]
    public LibraryUIManager libraryManager;
    [HideInInspector]
    public QuestInfoManager questInfoManager;
    [HideInInspector]
    public ButtonTipsManager buttonTipsManager;
    [HideInInspector]
    public CreateSystemManager createSystemManager;
    [HideInInspector]
    public HomeManager homeManager;
    [HideInInspector]
    public DealManager dealManager;
    [HideInInspector]
    public MarketManager marketManager;
    [HideInInspector]
    public BianShenManager bianshenManager;
    [HideInInspector]
    public SystemManager systemManager;
    [HideInInspector]
    public SavePanelManager savePanelManager;
    [HideInInspector]
    public QuestPointManager questPointManager;

    /// <summary>
    /// The three layer slots each hold the panel currently shown on that layer, or null. Many entry
    /// points refuse to open anything while m_OneLevelUI is set, so any path that hides a one-level
    /// panel must also clear the slot, or clicks stay blocked.
    /// </summary>
    private GameObject m_TitleUI = null;            //0级UI
    [HideInInspector]
    public GameObject m_OneLevelUI = null;          //1级UI
    [HideInInspector]
    public GameObject m_TwoLevelUI = null;            //2级UI

    /// <summary>
    /// When set to a building type other than None, OneLevelUIReturnEffect reopens that building's
    /// panel once the current one-level panel has closed. m_ReturnBackDilaoID and
    /// m_ReturnBackDilaoBot serve the Dilao case of CheckChangeToSence.
    /// </summary>
    [HideInInspector]
    public BuildingType m_ReturnBackUIType;            //返回游戏场景事件
    [HideInInspector]
    public int m_ReturnBackDilaoID;
    [HideInInspector]
    public MineBotAI m_ReturnBackDilaoBot;

    private string AdViewSDK = "YOUR_ADVIEW_SDK_KEY"; //AdView SDK
    /// <summary>
    /// Start-up stage, moved by update() from "step1" through "step6" to "over". Only Init sets
    /// "step1", so update() does nothing but count time until Init has run.
    /// </summary>
    [HideInInspector]
    public string initState = string.Empty;
    /// <summary>
    /// Either "village" or "yewai" in the code shown. It is set as soon as a map switch starts,
    /// before the loading callback changes the scene, so the map button toggles according to this
    /// value.
    /// </summary>
    [HideInInspector]
    public string m_CurrentCamera;
    [HideInInspector]
    public bool m_IsScaling;
    [HideInInspector]
    public GameObject m_CurrentScaleObject;
    /// <summary>
    /// Number of update() increments after which waitEvent fires. Every assignment shown sets it to
    /// 2.
    /// </summary>
    int waitEventStateCount = 2;
    /// <summary>
    /// Set by ReturnUI and used once by OneLevelUIReturnEffect, which clears it after running the
    /// matching close action (only "shop" does anything).
    /// </summary>
    string m_ReturnEventType = string.Empty;

    public delegate void TextEvent(string text);
    [HideInInspector]
    public TextEvent SengGUILabel;
    //索引 ui显示类型
    private Dictionary<string, UIShowType> uiShowTypeDict;
    /// <summary>
    /// isLoading and m_IsScaling both block navigation. Click handlers, ReturnUI and
    /// CheckWaitBounsList return early while either one is true.
    /// </summary>
    [HideInInspector]
    public bool isLoading = false;
    [HideInInspector]
    public bool needUpdateDilao = false;
    [HideInInspector]
    public List<GameObject> checkLayerObjectList;

    /// <summary>
    /// Deferred action. A setter arms it by adding a handler and setting waitEventState to 0 (runs
    /// on the second update() after) or to 2 (runs on the next update()). update() then invokes it
    /// once and resets the state to -1; -1 means disarmed.
    /// </summary>
    private Action waitEvent;
    private int waitEventState = -1;
    [HideInInspector]
    public bool npcCameraChangeLock;
    [HideInInspector]
    public AndroidMessageListener androidAdListener;
    private bool isInit;
    [HideInInspector]
    public float initWaitTime;
    public bool switchTime = true;
    /// <summary>
    /// Counts idle update() calls while timeToCheckDayBouns is set. It is not reset when the idle
    /// conditions lapse, so the five counted calls need not be consecutive.
    /// </summary>
    int checkCount;
    [HideInInspector]
    public bool timeToCheckDayBouns;
    /// <summary>
    /// Set when start-up finishes, so that the next LateUpdate hides the start panels once and then
    /// clears it.
    /// </summary>
    private bool isFirst;

    /// <summary>
    /// Debug lines drawn by OnGUI, keyed so that a caller can overwrite or remove its own line.
    /// </summary>
    Dictionary<string, string> onGUIDict;
    //调试
    private MineBotAI dilaoInfoBot;        //ui显示时MineBotAI
    /// <summary>
    /// Dungeon definition handed from QuestChangeToDilaoInfo, ClickDilaoButton or
    /// CheckChangeToSence to the info-panel callback, which runs after the loading effect.
    /// </summary>
    private DilaoDef tempDilaoDef;          //临时变量,设置当前管理者的数据
    private GameObject testObj;
    /// <summary>
    /// 保存迪牢100流程中移动的UI
    /// </summary>
    Dictionary<string, Vector3> saveMoveObjDict;
    /// <summary>
    /// Offset added to a FakeEffect panel's local position to move it out of view without
    /// deactivating it.
    /// </summary>
    readonly Vector3 AddPos = new Vector3(2000, 5000, 0);

    /// <summary>
    /// Hands this instance to SystemManager.InitDebugValue in Awake, which Unity runs before Start
    /// reads UnlockDilao.
    /// </summary>
    private void Awake()
    {
        SystemManager.InitDebugValue(this);
    }

    /// <summary>
    /// With the UnlockDilao flag set, every dungeon definition loaded in DilaoConfig is marked
    /// unlocked before play begins.
    /// </summary>
    void Start()
    {
        if (UnlockDilao)
        {
            foreach (DilaoDef p_Def in DilaoConfig.defs.Values)
            {
                p_Def.isUnlock = true;
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Steps one through six each need initWaitTime above 0.5 seconds and a higher
    /// gameMenu.loadValue, and each returns after its batch of Init calls. That spreads panel
    /// start-up over at least six calls spaced half a second apart. For example, step3 needs
    /// loadValue 10 or more and half a second since step2 ran.
    /// </summary>
    public void update()
    {
        // isWaitTime starts false on every call, so it is true only when initWaitTime has passed
        // 0.5.
        bool isWaitTime = false;
        if (isWaitTime == false && initWaitTime > 0.5f)
        {
            isWaitTime = true;
        }

        // step1 also needs loadValue strictly above 1, while the later steps use >= on their
        // thresholds.
        if (initState == "step1" && gameMenu.loadValue > 1 && isWaitTime)
        {
            initWaitTime = 0;
            SkillEffectManager.Init();
            buttonTipsManager.Init();
            gameTitle.Init();
            startName.Init();
            initState = "step2";
            return;
        }
        if (initState == "step2" && gameMenu.loadValue >= 5 && isWaitTime)
        {
            initWaitTime = 0;
            yaojiangLogic.Init();
            lianJinYaojiangLogic.Init();
            shopUI.Init("putong");
            tipsManager.Init();
            gameButton.Init();
            initState = "step3";
            return;
        }
        if (initState == "step3" && gameMenu.loadValue >= 10 && isWaitTime)
        {
            initWaitTime = 0;
            homeManager.Init();
            buildingButton.Init();
            cangkuLogic.Init();
            dealManager.Init();
            marketManager.Init();
            bianshenManager.Init();
            systemManager.Init();
            // The system button in the title bar is hooked up here by its path under this
            // transform; clicking it opens the settings panel through ChangeToSystemSenceEffect.
            savePanelManager.Init();
            //场景中标题栏设置按钮的点击(场景未带,按名补上)
            UIEventListener.Get(transform.Find("GameTitle/SystemButton").gameObject).onClick = p_Go => ChangeToSystemSenceEffect();
            questPointManager.Init();
            initState = "step4";
            return;
        }
        if (initState == "step4" && gameMenu.loadValue >= 15 && isWaitTime)
        {
            initWaitTime = 0;
            heroBounsInfo.Init(string.Empty, string.Empty, null, "none");     //初始化，会自动关闭
            ScaleEffectManager.Init();
            heroMessageManager.Init();
            dropItemManager.Init();
            waitMaoxianMessageUI.Init();
            initState = "step5";
            return;
        }
        if (initState == "step5" && gameMenu.loadValue >= 20 && isWaitTime)
        {
            initWaitTime = 0;
            itemInfoUI.Init();
            dayBounsPanel.Init();
            questMarkManager.Init();
            eventUIPanel.Init();
            fubenTitleManager.Init();
            messageButtonManager.Init();
            initState = "step6";
            return;
        }
        if (initState == "step6" && gameMenu.loadValue >= 25 && isWaitTime)
        {
            initWaitTime = 0;
            libraryManager.Init();
            questInfoManager.Init();
            createSystemManager.Init();
            isFirst = true;
            m_CurrentCamera = "village";
            m_ReturnBackUIType = BuildingType.None;
            m_ReturnBackDilaoID = 0;
            waitEventState = -1;
            initState = "over";
            // The last stage resets the navigation state (village camera name, no pending return
            // building, disarmed waitEvent) and sets isFirst so LateUpdate hides the panels that
            // start-up left visible.
            GameSetting.canStartRandomSeed = true;  //启动完成,数值的随机偏移开始定时变换
            return;
        }
        // Until the state reaches "over", the call only adds frame time toward the next stage's
        // half-second wait and skips all per-frame logic below.
        if (initState == "over")
        { }
        else
        {
            initWaitTime += Time.deltaTime;
            return;
        }
        // Even after start-up, per-frame work waits for Init to have set isInit.
        if (isInit == false)
        {
            return;
        }

        // Escape or F opens the exit flow only when neither a one-level nor a two-level panel is
        // open and the loading manager reports "ready".
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.F))
        {
            if (m_OneLevelUI == null && m_TwoLevelUI == null && loadingManager.state == "ready")
            {
                ShowExitUI();
            }
        }

        //测试
        if (Input.GetKeyDown(KeyCode.T) && GameManager.CheckDebug())
        {
            // The key shortcuts below run only when GameManager.CheckDebug() allows. They show a
            // test dialog, grant currency and items, raise or lower every hero's level, or change
            // saved item and building keys.
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2("请等待游戏中心初始化成功后重新购买商品", null);
        }

        if (Input.GetKeyDown(KeyCode.E) && GameManager.CheckDebug())
        {
            // Logs one event profile's name and completion flag, adds one level to every hero, and
            // grants gems, money and a fixed set of items.
            Debug.LogError(EventManager.eventProfileDict[100552].def.name);
            Debug.LogError(EventManager.eventProfileDict[100552].isComplete);
            foreach (MineBotAI hero in GameSetting.gameManager.m_HeroBotList)
            {
                hero.heroProfile.level += 1;
            }

            PlayerData.AddGem(1000);
            PlayerData.AddMoney(500);
            PlayerData.Additem(10007, 1);
            PlayerData.Additem(10010, 5);
            PlayerData.Additem(10011, 5);
            PlayerData.Additem(10012, 5);
            PlayerData.Additem(10104, 5);
            PlayerData.Additem(10114, 5);
            PlayerData.Additem(10118, 5);
            PlayerData.Additem(10109, 5);
            PlayerData.Additem(10120, 5);
            PlayerData.Additem(11000, 5);

            PlayerData.Additem(11005, 1);
        }
        // Turns battle effects off and adds one of every item defined in ItemConfig.
        if (Input.GetKeyDown(KeyCode.Z) && GameManager.CheckDebug())
        {
            GameSetting.gameManager.SetBattleEffectActive(false);
            foreach (ItemDef def in ItemConfig.defs.Values)
            {
                PlayerData.Additem(def.id, 1);
            }
        }

        // Writes a building-state key and sets a saved per-item value to 0 for every item the
        // player owns.
        if (Input.GetKeyDown(KeyCode.O) && GameManager.CheckDebug())
        {
            PlayerPrefs.SetString("buildingDataStateaccessoryLock", "build");
            if (PlayerData.itemDict != null)
            {
                foreach (ItemInfo itemInfo in PlayerData.itemDict.Values)
                {
                    PlayerPrefs.SetInt("ItemList" + itemInfo.objectID, 0);
                }
            }
        }

        // Lowers each hero above level 1 by one level and zeroes that hero's experience.
        if (Input.GetKeyDown(KeyCode.R) && GameManager.CheckDebug())
        {
            foreach (MineBotAI hero in GameSetting.gameManager.m_HeroBotList)
            {
                if (hero.heroProfile.level > 1)
                {
                    hero.heroProfile.level -= 1;
                    hero.heroProfile.Exp = 0;
                }
            }

            if (ItemConfig.GetDefinition(11000) != null)
            {
            }
        }
        //添加待领取队列的逻辑判断
        if (Time.frameCount % 10 == 0)
        {
            // Checks the reward queue on every tenth frame only, and CheckWaitBounsList opens at
            // most one reward each time.
            CheckWaitBounsList();
        }

        if (Input.GetKeyDown(KeyCode.L) && GameManager.CheckDebug())
        {
            AppStore.appLogic.SuccessBuyGem0();
        }
        if (Input.GetKeyDown(KeyCode.M) && GameManager.CheckDebug())
        {
            Debug.LogError("AppStore.PhoneBounsID " + AppStore.PhoneBounsID);

        }

        // Per-frame hooks of panels that track timers or animations. They run every update() once
        // start-up is over, whether or not their panel is visible.
        yaojiangLogic.YaojiangUpdate();
        lianJinYaojiangLogic.YaojiangUpdate();
        hotelManager.update();
        zhizaoUI.update();
        lianjinZhizaoUI.update();
        kuangLogic.update();
        forestLogic.update();
        heroMessageManager.update();
        dropItemManager.update();
        dilaoInfoUI.update();
        eventUIPanel.update();
        loadingManager.update();
        questMarkManager.update();
        homeManager.update();
        NpcRandomSayMessage.update();
        commonUIManager.update();
        buildingButton.update();
        bianshenManager.update();
        if (androidAdListener != null)
        {
            androidAdListener.update();
        }

        // Advances the deferred-action counter only while armed. With state 0 and count 2, the
        // action runs on the second call after arming; with state 2, it runs on the first call,
        // because 3 >= 2.
        if (waitEventState >= 0)
        {
            waitEventState++;
        }
        // The handler is cleared and the counter reset right after invoking, so handlers added
        // with += run once and are not repeated.
        if (waitEventState >= waitEventStateCount)
        {
            waitEvent.Invoke();
            waitEvent = null;
            waitEventState = -1;
            waitEventStateCount = 2;
        }

        //存档时间初始化
        if (dayBounsPanel.initState == "init" && GameSetting.gameManager != null &&
            GameManager.m_WebTimeState == "success")
        {
            // Sets up the daily-reward time module once web time has been fetched successfully,
            // and only while the panel still reports "init".
            dayBounsPanel.InitTimeMoudle();
        }
        // The daily-reward check waits for five counted update() calls with loading ready and no
        // one-level panel open, then runs once and clears its trigger.
        if (timeToCheckDayBouns && loadingManager.state == "ready" && m_OneLevelUI == null)
        {
            checkCount++;
            if (checkCount == 5)
            {
                checkCount = 0;
                timeToCheckDayBouns = false;
                GameSetting.uiManager.dayBounsPanel.CheckNeedShow();
            }
        }
    }

    /// <summary>
    /// 清空OnGUI调试
    /// </summary>
    /// <param name="p_Key"></param>
    public void RemoveOnguiDict(string p_Key)
    {
        // Removing a key that is missing, or doing so before any line was added, does nothing.
        if (onGUIDict != null && onGUIDict.ContainsKey(p_Key))
        {
            onGUIDict.Remove(p_Key);
        }
    }

    /// <summary>
    /// 注册OnGUI调试
    /// </summary>
    /// <param name="p_Key"></param>
    /// <param name="p_String"></param>
    public void AddOnguiList(string p_Key, string p_String)
    {
        // The dictionary is created on first use. A repeated key replaces the text shown for it
        // instead of adding a second line.
        if (onGUIDict == null)
        {
            onGUIDict = new Dictionary<string, string>();
        }
        if (onGUIDict.ContainsKey(p_Key))
        {
            onGUIDict[p_Key] = p_String;
        }
        else
        {
            onGUIDict.Add(p_Key, p_String);
        }
    }

    /// <summary>
    /// Draws each registered debug line with GUILayout and invokes SengGUILabel if any handler is
    /// subscribed.
    /// </summary>
    void OnGUI()
    {
        //显示提示
        if (onGUIDict != null)
        {
            GUI.skin.label.normal.textColor = new Color(102 / 255f, 217 / 255f, 239 / 255f);
            foreach (string p_Key in onGUIDict.Keys)
            {
                GUILayout.Label("key:" + p_Key + ": " + onGUIDict[p_Key]);
            }
        }

        //显示触屏提示
        if (SengGUILabel != null)
        {
            SengGUILabel("TestLabel");
        }

        // Only the bot found for the last profile in the adventuring list is shown, since each
        // pass overwrites p_MineBotAI. Its target position is read without a null check on the
        // target.
        if (ShowDebugMessage == true)
        {
            if (DilaoConfig.GetDefinition(1001) != null)
            {
                MineBotAI p_MineBotAI = null;

                foreach (HeroProfile heroProfile in GameSetting.gameManager.m_TanxianHeroProfileList)
                {
                    p_MineBotAI = GameSetting.gameManager.GetBotByHeroPorille(heroProfile);
                }

                if (p_MineBotAI != null)
                {
                    Transform p_Target = p_MineBotAI.target;
                    GUILayout.Label("botPos : " + p_MineBotAI.transform.position + "  targetPos:" + p_Target.position);
                    GUILayout.Label("botPathState : " + p_MineBotAI.pathDebugType);
                }
            }
        }
    }

    #region 初始化代码
    /// <summary>
    /// 在开始场景打开UI前初始化必要UI
    /// </summary>
    public void Init()
    {
        // Marks the manager initialised and resolves UIRoot and GameManager first; later steps and
        // update() rely on both.
        isInit = true;
        root = FindObjectOfType<UIRoot>();
        gameManager = root.GetComponent<GameManager>();

        //初始化等待奖励队列
        waitBounsDict = new Dictionary<string, BounsInfo>();

        // Outside the editor, and when an "AppStore" object exists, the Android message listener
        // is initialised. A static method on the activity class is queued on the UI thread, and
        // the device identifier is sent, with any exception from that send swallowed.
        if (!Application.isEditor && GameObject.Find("AppStore") != null)
        {
            androidAdListener = GameObject.Find("AppStore").GetComponent<AndroidMessageListener>();
            androidAdListener.Init();

            GameSetting.uiManager.androidAdListener.jo.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
            {
                using (AndroidJavaClass p_AndroidJavaClass = new AndroidJavaClass("com.Smeltery.HeroVillage.MainActivity"))
                {
                    p_AndroidJavaClass.CallStatic("GetPhoneID");
                }
            }));
            // An exception from SendPhoneID is caught and dropped so that the rest of Init still
            // runs.
            try
            {
                AppStore.SendPhoneID(SystemInfo.deviceUniqueIdentifier);
            }
            catch { }
        }

        #region 初始化必要UI GameObject
        // Each camera is looked up only if it was not already assigned in the inspector. The UI
        // NPC and effect cameras start enabled; the shop and hotel cameras start disabled.
        if (m_UICamera == null)
        {
            m_UICamera = root.transform.FindChild("Camera").GetComponent<Camera>();
            if (m_UICamera == null)
            {
                Debug.LogError("can not find m_UICamera");
            }
        }
        // When no "Main Camera" object exists, the main camera is taken from another named scene
        // object instead.
        if (m_MainCamera == null)
        {
            if (GameObject.Find("Main Camera") == null)
            {
                m_MainCamera = GameObject.Find("AdViewManager").GetComponent<Camera>();
            }
            else
            {
                m_MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            }
            if (m_MainCamera == null)
            {
                Debug.LogError("can not find m_MainCamera");
            }
        }
        
        
        if (m_UINpcCamera == null)
        {
            m_UINpcCamera = GameObject.Find("UINpcCamera").GetComponent<Camera>();
            if (m_UINpcCamera == null)
            {
                Debug.LogError("can not find UINpcCamera");
            }
            else
            {
                m_UINpcCamera.enabled = true;
            }
        }
        if (m_ShopNpcCamera == null)
        {
            m_ShopNpcCamera = GameObject.Find("ShopCamera").GetComponent<Camera>();
            if (m_ShopNpcCamera == null)
            {
                Debug.LogError("can not find ShopCamera");
            }
            else
            {
                m_ShopNpcCamera.enabled = false;
            }
        }
        if (m_HotelNpcCamera == null)
        {
            m_HotelNpcCamera = GameObject.Find("HotelCamera").GetComponent<Camera>();
            if (m_HotelNpcCamera == null)
            {
                Debug.LogError("can not find HotelCamera");
            }
            else
            {
                m_HotelNpcCamera.enabled = false;
            }
        }
        if (m_EffectCamera == null)
        {
            m_EffectCamera = GameObject.Find("EffectCamera").GetComponent<Camera>();
            if (m_EffectCamera == null)
            {
                Debug.LogError("can not find m_EffectCamera");
            }
            else
            {
                m_EffectCamera.enabled = true;
            }
        }

        // gameMenu is found by a global name search here, while InitGameMenu finds it under this
        // transform and reparents it.
        if (gameMenu == null)
        {
            gameMenu = GameObject.Find("GameMenu").GetComponent<GameMenu>();  //素材中有GameMenu 临时使用 无法打包后调用
            if (gameMenu == null)
            {
                Debug.LogError("can not find GameMenu");
            }
        }
        // Each panel component is found by child name under this transform. A missing component
        // only logs an error, and the later UIShowTypeRegister and Init calls would then fail on
        // the null reference.
        loadingManager = transform.FindChild("Loading").GetComponent<LoadingManager>();
        if (loadingManager == null)
        {
            Debug.LogError("can not find LoadingManager");
        }
        gameTitle = transform.FindChild("GameTitle").GetComponent<GameTitle>();
        if (gameTitle == null)
        {
            Debug.LogError("can not find gameTitle");
        }
        startName = transform.FindChild("StartName").GetComponent<StartName>();
        if (startName == null)
        {
            Debug.LogError("can not find startName");
        }
        homeManager = transform.FindChild("HomePanel").GetComponent<HomeManager>();
        if (homeManager == null)
        {
            Debug.LogError("can not find homeManager");
        }
        shopUI = transform.FindChild("ShopUI").GetComponent<ShopUI>();
        if (shopUI == null)
        {
            Debug.LogError("can not find shopUI");
        }
        tipsManager = transform.FindChild("TipsPanel").GetComponent<TipsManager>();
        if (tipsManager == null)
        {
            Debug.LogError("can not find tipsManager");
        }
        yaojiangLogic = transform.FindChild("YaojiangPanel").GetComponent<YaojiangLogic>();
        if (yaojiangLogic == null)
        {
            Debug.LogError("can not find YaojiangPanel");
        }
        lianJinYaojiangLogic = transform.FindChild("LianJinYaoJiangPanel").GetComponent<YaojiangLogic>();
        if (lianJinYaojiangLogic == null)
        {
            Debug.LogError("can not find LianJinYaoJiangPanel");
        }
        gameButton = transform.FindChild("GameButton").GetComponent<GameButton>();
        if (gameButton == null)
        {
            Debug.LogError("can not find GameButton");
        }
        cangkuLogic = transform.FindChild("CangkuPanel").GetComponent<CangkuLogic>();
        if (cangkuLogic == null)
        {
            Debug.LogError("can not find cangkuLogic");
        }
        dealManager = transform.FindChild("DealPanel").GetComponent<DealManager>();
        if (dealManager == null)
        {
            Debug.LogError("can not find DealManager");
        }
        marketManager = transform.FindChild("MarketPanel").GetComponent<MarketManager>();
        if (marketManager == null)
        {
            Debug.LogError("can not find marketManager");
        }
        bianshenManager = transform.FindChild("BianShenPanel").GetComponent<BianShenManager>();
        if (bianshenManager == null)
        {
            Debug.LogError("can not find bianshenManager");
        }
        systemManager = transform.FindChild("SystemPanel").GetComponent<SystemManager>();
        if (systemManager == null)
        {
            Debug.LogError("can not find systemManager");
        }
        savePanelManager = transform.FindChild("SavePanel").GetComponent<SavePanelManager>();
        if (savePanelManager == null)
        {
            Debug.LogError("can not find savePanelManager");
        }
        questPointManager = transform.FindChild("QuestPointPanel").GetComponent<QuestPointManager>();
        if (questPointManager == null)
        {
            Debug.LogError("can not find questPoingManager");
        }
        heroBounsInfo = transform.FindChild("HeroBounsInfo").GetComponent<HeroBounsInfoManager>();
        if (heroBounsInfo == null)
        {
            Debug.LogError("can not find heroBounsInfo");
        }
        heroMessageManager = transform.FindChild("HeroMessagePanel").GetComponent<HeroMessageManager>();
        if (heroMessageManager == null)
        {
            Debug.LogError("can not find heroMessageManager");
        }
        dropItemManager = transform.FindChild("DropItemPanel").GetComponent<DropItemManager>();
        if (dropItemManager == null)
        {
            Debug.LogError("can not find DropItemPanel");
        }
        buildingButton = transform.FindChild("BuildingButton").GetComponent<BuildingButton>();
        if (buildingButton == null)
        {
            Debug.LogError("can not find buildingButton");
        }
        waitMaoxianMessageUI = transform.FindChild("HasWaitMaoxianUI").GetComponent<WaitMaoxianMessageUI>();
        if (waitMaoxianMessageUI == null)
        {
            Debug.LogError("can not find waitMaoxianMessageUI");
        }
        itemInfoUI = transform.FindChild("ItemInfoPanel").GetComponent<ItemInfoUI>();
        if (itemInfoUI == null)
        {
            Debug.LogError("can not find itemInfoUI");
        }
        dayBounsPanel = transform.FindChild("DayBounsPanel").GetComponent<DayBounsManager>();
        if (dayBounsPanel == null)
        {
            Debug.LogError("can not find dayBounsPanel");
        }
        questMarkManager = transform.FindChild("QuestMarkRoot").GetComponent<QuestUIPanel>();
        if (questMarkManager == null)
        {
            Debug.LogError("can not find questMarkManager");
        }
        eventUIPanel = transform.FindChild("EventPanel").GetComponent<EventUIPanel>();
        if (eventUIPanel == null)
        {
            Debug.LogError("can not find eventUIPanel");
        }
        fubenTitleManager = transform.FindChild("FubenTitleRoot").GetComponent<FubenTitleManager>();
        if (fubenTitleManager == null)
        {
            Debug.LogError("can not find fubenTitleManager");
        }
        messageButtonManager = transform.FindChild("MessageButtonPanel").GetComponent<MessageButtonManager>();
        if (messageButtonManager == null)
        {
            Debug.LogError("can not find messageButtonManager");
        }
        libraryManager = transform.FindChild("LibraryPanel").GetComponent<LibraryUIManager>();
        if (libraryManager == null)
        {
            Debug.LogError("can not find LibraryUIManager");
        }
        questInfoManager = transform.FindChild("QuestInfoPanel").GetComponent<QuestInfoManager>();
        if (questInfoManager == null)
        {
            Debug.LogError("can not find questInfoManager");
        }
        createSystemManager = transform.FindChild("CreateSystemPanel").GetComponent<CreateSystemManager>();
        if (createSystemManager == null)
        {
            Debug.LogError("can not find createSystemManager");
        }
        // ButtonTipsManager is created with new instead of being found, so it has no scene object.
        buttonTipsManager = new ButtonTipsManager();

        #endregion
        #region 初始化必要UI UIShowTypeRegister
        //各个ui的开关方式
        UIShowTypeRegister(shopUI.transform, shopShowType);
        // Registers the show type per panel. Init reads zhizaoUI, lianjinZhizaoUI, hotelManager,
        // kuangLogic and forestLogic, which only FirstInit assigns in this class, so FirstInit
        // must have run first.
        UIShowTypeRegister(zhizaoUI.transform, zhizaoShowType);
        UIShowTypeRegister(lianjinZhizaoUI.transform, lianjinShowType);
        UIShowTypeRegister(yaojiangLogic.transform, yaojiangShowType);
        UIShowTypeRegister(lianJinYaojiangLogic.transform, lianjinyaojiangShowType);
        UIShowTypeRegister(hotelManager.transform, hotelShowType);
        UIShowTypeRegister(kuangLogic.transform, kuangShowType);
        UIShowTypeRegister(forestLogic.transform, forestShowType);
        UIShowTypeRegister(heroBounsInfo.transform, bounsShowType);
        UIShowTypeRegister(waitMaoxianMessageUI.transform, waitDilaoMessageShowType);
        UIShowTypeRegister(eventUIPanel.transform, eventUIPanelShowType);
        UIShowTypeRegister(libraryManager.transform, libraryUIPanelShowType);
        UIShowTypeRegister(createSystemManager.transform, createSystemPanelShowType);
        UIShowTypeRegister(homeManager.transform, homePnaelShowType);
        UIShowTypeRegister(dealManager.transform, dealShowType);
        UIShowTypeRegister(marketManager.transform, marketShowType);
        UIShowTypeRegister(cangkuLogic.transform, cangkuShowType);
        UIShowTypeRegister(bianshenManager.transform, bianshenShowType);
        UIShowTypeRegister(systemManager.transform, systemShowType);
        // The save and quest-point panels reuse the system panel's show type.
        UIShowTypeRegister(savePanelManager.transform, systemShowType);
        UIShowTypeRegister(questPointManager.transform, systemShowType);
        #endregion

        #region 赋值所有注册的NpcRandomSayMessage对象
        // Starts a fresh list of NPC random-talk objects on every Init.
        NpcRandomSayMessage.m_NpcRandomSayMessageList = new List<NpcRandomSayMessage>();
        #endregion

        // Setting "step1" last hands the remaining start-up over to update().
        gameMenu.LaterInit();
        loadingManager.Init();
        initState = "step1";
    }

    /// <summary>
    /// 在菜单初始化之后初始化菜单物体(避免菜单ebug报错)
    /// </summary>
    public void InitGameMenu()
    {
        // Unlike Init, this finds GameMenu under this transform. It moves the menu up one level in
        // the hierarchy and to the new parent's origin before initialising it.
        gameMenu = transform.FindChild("GameMenu").GetComponent<GameMenu>();  //素材中有GameMenu 临时使用 无法打包后调用
        if (gameMenu == null)
        {
            Debug.LogError("can not find GameMenu");
        }
        gameMenu.transform.parent = gameMenu.transform.parent.parent;
        gameMenu.transform.localPosition = Vector3.zero;
        gameMenu.Init();
    }

    /// <summary>
    /// Runs once after start-up ends. Each panel is hidden through its registered show type, so
    /// FakeEffect panels are moved off screen rather than deactivated.
    /// </summary>
    void LateUpdate()
    {
        if (isFirst)
        {
            isFirst = false;
            SetObjectShowState(shopUI.transform, false);
            SetObjectShowState(cangkuLogic.transform, false);
            SetObjectShowState(dealManager.transform, false);
            SetObjectShowState(marketManager.transform, false);
            SetObjectShowState(bianshenManager.transform, false);
            SetObjectShowState(systemManager.transform, false);
            SetObjectShowState(savePanelManager.transform, false);
            SetObjectShowState(questPointManager.transform, false);
            SetObjectShowState(gameTitle.transform, false);
            SetObjectShowState(gameButton.transform, false);
            SetObjectShowState(heroBounsInfo.transform, false);
            SetObjectShowState(dilaoInfoUI.transform, false);
            SetObjectShowState(eventUIPanel.transform, false);
            SetObjectShowState(hotelManager.transform, false);
            SetObjectShowState(libraryManager.transform, false);
            SetObjectShowState(createSystemManager.transform, false);
            SetObjectShowState(homeManager.transform, false);
            SetObjectShowState(startName.transform, false);//场景中起名界面默认隐藏(场景未带,在此设)
        }

    }

    /// <summary>
    /// Converts the screen size to UIRoot units by scaling with activeHeight over the screen
    /// height. For a 2048x1536 screen and activeHeight 768, the ratio is 0.5, giving width 1024 and
    /// height 768.
    /// </summary>
    public int senceWidth
    {
        get
        {
            // The ratio is computed in float and rounded up by CeilToInt, so a fractional size
            // grows to the next whole unit.
            float p_BackRatio = (float)root.activeHeight / Screen.height;
            return Mathf.CeilToInt(Screen.width * p_BackRatio);
        }
    }

    public int senceHeight
    {
        get
        {
            float p_BackRatio = (float)root.activeHeight / Screen.height;
            return Mathf.CeilToInt(Screen.height * p_BackRatio);
        }
    }

    /// <summary>
    /// Stretches a sprite to the full UIRoot width, height or both. A null sprite only logs an
    /// error.
    /// </summary>
    public void SetObjectSize(UISprite uiSprite, bool setWidth = true, bool setHeigth = true)
    {
        if (uiSprite == null)
        {
            Debug.LogError("Set Object Size Error");
            return;
        }
        if (setWidth == true)
        {
            uiSprite.width = senceWidth;
        }
        if (setHeigth == true)
        {
            uiSprite.height = senceHeight;
        }
    }

    #endregion
    /// <summary>
    /// 生成提示框
    /// </summary>
    public void TanChuTip(string p_TipText, string p_Type = "normal", bool isDebug = false)
    {
        // Tips are dropped before Init, for debug tips while ShowDebugMessage is off, without a
        // game menu, and while the menu state is neither "uiBackFinish" nor "end". Tips of type
        // "skill" bypass only the menu-state check.
        if (isInit == false ||
            (isDebug == true && ShowDebugMessage == false) ||
                gameMenu == null || (gameMenu.menuState != "uiBackFinish" && gameMenu.menuState != "end" &&
                p_Type != "skill"))//有提示时候避开教程加上 || p_Type != "skill"
        {
            return;
        }

        GameSetting.gameManager.soundManager.AddSound("message");

        tipsManager.CreateTip(p_TipText, p_Type);
    }

    /// <summary>
    /// 显示消息盒子
    /// </summary>
    public void ShowHideMessageButton(string p_ShowType, bool p_ShowState, bool p_HightDepth = false, string p_ShowMessage = "")
    {
        // The message button is left alone when the requested type equals the current camera name,
        // for example "village" while already in the village.
        if (this.m_CurrentCamera != p_ShowType)
        {
            messageButtonManager.ShowHideMessageButton(p_ShowState, p_HightDepth, p_ShowMessage);
        }
    }

    public void SayMessage(MineBotAI heroBot, string text, bool isHighDepth = false, string p_TransformType = "3d")
    {
        // Hero speech bubbles appear only while the menu state is "uiBackEffect" or "end", and
        // empty text is ignored. The GameObject overload below has neither check.
        if (GameSetting.uiManager == null ||
            GameSetting.uiManager.gameMenu == null ||
            (GameSetting.uiManager.gameMenu.menuState != "uiBackEffect" &&
            GameSetting.uiManager.gameMenu.menuState != "end"))
        {
            return;
        }
        if (heroMessageManager != null && !string.IsNullOrEmpty(text)) heroMessageManager.CreateHeroMessage(heroBot, text, isHighDepth, p_TransformType);
    }

    /// <summary>
    /// This overload skips the menu-state and empty-text checks of the MineBotAI version.
    /// </summary>
    public void SayMessage(GameObject heroBot, string text, bool isHighDepth = false, string p_TransformType = "3d")
    {
        if (heroMessageManager != null) heroMessageManager.CreateHeroMessage(heroBot, text, isHighDepth, p_TransformType);
    }

    /// <summary>
    /// Skill icons are dropped until Init has run.
    /// </summary>
    public void TanchuSkillIcon(GameObject heroBot, int p_SkillID, bool isHighDepth = false, string p_TransformType = "local", float p_PlusY = 0)
    {
        if (isInit == false)
        {
            return;
        }

        if (heroMessageManager != null) heroMessageManager.CreateHeroSkillIcon(heroBot, p_SkillID, isHighDepth, p_TransformType, p_PlusY);
    }

    /// <summary>
    /// 点击空场景物品
    /// </summary>
    public void ClickSenceObject(string l_ObjName)
    {
        // Ignores building clicks while loading, scaling or during a loading effect. Each building
        // then refuses if a one-level panel is open, and otherwise starts a loading effect whose
        // callback opens that building's panel.
        if (isLoading || m_IsScaling || loadingManager.CheckIsLoading())
        {
            return;
        }

        // The hotel and shop branches also call their NPC or UI setup right after starting the
        // loading effect, rather than inside the callback.
        if (l_ObjName == GameSetting.SENCE_HOTEL)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToHotelSenceEffect);//ShowNpc 特效在中间避免提前显示
            hotelManager.ShowNpc();
        }
        else if (l_ObjName == GameSetting.SENCE_SHOP)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToShopSenceEffect);
            shopUI.ShowUILogic();
        }
        else if (l_ObjName == GameSetting.SENCE_SMITHY)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToZhizaoSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_LIANJIN)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToLianjinZhizaoSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_MINE)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToMineSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_FOREST)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToForestSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_FURNACE)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToChoujiangSenceEffect);

        }
        else if (l_ObjName == GameSetting.SENCE_POT)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToLianjinChoujiangSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_HOME)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }

            loadingManager.StartLoadingEffect(ChangeToHomeSenceEffect);
        }
        else if (l_ObjName == GameSetting.SENCE_DEAL)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }

            loadingManager.StartLoadingEffect(ChangeToDealEffect);
        }
    }

    /// <summary>
    /// 在场景切换时 玩家点击十次后会看广告
    /// </summary>
    public void ShowBuildingAd(string p_AdType = "")
    {
        // A saved "buyNoAD" value of 1 suppresses the video ad.
        if (PlayerPrefs.GetInt("buyNoAD") == 1)
        {
            return;
        }

        ShowVideoAd();
    }
    public void adViewBannerDidGotNotify(string str)
    {
        Debug.Log("banner xinxi<" + str + ">end");
        // The notification string is searched for "click"; any match forwards a banner click to
        // the Android listener.
        if (str.IndexOf("click") > -1)
        {
            androidAdListener.onBannerAdClick();
        }
    }
    public void adViewInstlDidGotNotify(string str)
    {
        if (androidAdListener == null)
        {
            Debug.Log("androidAdListener == null");
            return;
        }
    }

    /// <summary>
    /// Video playback is handed to AdManager here. The Play* helpers below check their own SDK's
    /// readiness and return false when no ad can be shown.
    /// </summary>
    public void ShowVideoAd()
    {
        AdManager.ShowVideoAd();
    }

    bool PlayYomobVideo()
    {
        Debug.LogError("PlayYomobVideo");
        // The same scene ID is used for the readiness check and for ShowAd, which also gets the
        // debug-message flag as its test-view argument.
        if (TGSDK.CouldShowAd("YOUR_YOMOB_VIDEO_SCENE_ID"))
        {
            Debug.LogError("PlayYomobVideo show");
            return ShowAd("YOUR_YOMOB_VIDEO_SCENE_ID", ShowDebugMessage);
        }
        else
        {
            Debug.LogError("PlayYomobVideo no ready");
            return false;
        }
    }

    bool PlayOneWayVideo()
    {
        Debug.LogError("PlayOneWayVideo enter");
        // Background music volume is set to 0 before the ad is shown.
        if (OneWaySDK.IsReady())
        {
            Debug.LogError("PlayOneWayVideo show");

            GameSetting.gameManager.soundManager.ChangeBgmVolume(0);
            OneWaySDK.show();
            return true;
        }
        else
        {
            Debug.LogError("PlayOneWayVideo no ready");
            return false;
        }
    }

    bool PlayAppLovin()
    {
        // Shows a rewarded interstitial only when the SDK reports one is ready, muting background
        // music first.
        if (AppLovin.IsIncentInterstitialReady())
        {
            Debug.LogError("PlayAppLovin success");
            GameSetting.gameManager.soundManager.ChangeBgmVolume(0);
            AppLovin.ShowRewardedInterstitial();
            return true;
        }
        else
        {
            Debug.LogError("PlayAppLovin failure");
            return false;
        }
    }

    public void ShowInterstitialAD()
    {
        // Interstitials are skipped while the market panel is open, in the editor, and when the
        // game menu's showBanHaoMessage flag is set.
        if ((m_OneLevelUI != null && m_OneLevelUI.name == "MarketPanel") || Application.isEditor || (gameMenu != null && gameMenu.showBanHaoMessage))
        {
            return;
        }

        if (androidAdListener != null)
            androidAdListener.ShowInstalAD();
    }
    public bool ShowAd(string p_SenceID, bool p_PlayTestView)
    {
        // In debug mode the SDK's test view is shown and true is returned without checking ad
        // availability.
        if (GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
        {
            GameSetting.gameManager.soundManager.ChangeBgmVolume(0);
            TGSDK.ShowTestView(p_SenceID);
            return true;
        }
        // When a CP image path exists, the CP view is shown and its close is reported straight
        // away, before the regular ad is shown. Either way, music is muted and true is returned.
        if (TGSDK.CouldShowAd(p_SenceID))
        {
            string cpImagePath = TGSDK.GetCPImagePath(p_SenceID);
            if (cpImagePath != null)
            {
                Debug.Log("cpImagePath : " + cpImagePath);

                TGSDK.ShowCPView(p_SenceID);
                TGSDK.ReportCPClose(p_SenceID);
            }

            GameSetting.gameManager.soundManager.ChangeBgmVolume(0);
            TGSDK.ShowAd(p_SenceID);
            return true;
        }
        else
        {
            Debug.Log("Scene " + p_SenceID + " could not to show");

            // For any scene except the default one, an unavailable ad is reported through
            // AppStore.VideoAdNotReady when an AppStore component is in the scene. The result is
            // false in every unavailable case.
            if (p_SenceID != "YOUR_YOMOB_DEFAULT_SCENE_ID")
            {
                AppStore androidManager = null;
                if (GameObject.Find("AppStore") != null)
                {
                    androidManager = GameObject.Find("AppStore").GetComponent<AppStore>();
                }
                if (androidManager != null)
                {
                    AppStore.VideoAdNotReady();
                }
                else
                {
                    Debug.LogError("广告逻辑出错");
                    return false;
                }
            }
            return false;
        }
    }


    #region 显示npc
    public void CheckShowCloseVillageNpc()
    {
        // Returns silently when the game manager, scene manager or village manager is missing.
        if (GameSetting.gameManager == null || 
            GameSetting.gameManager.senceManager == null || 
            GameSetting.gameManager.senceManager.m_VillageManager == null)
        {
            return;
        }

        GameSetting.gameManager.senceManager.m_VillageManager.CheckShowCloseNpc();
    }
    #endregion
    public void ShowCloseAdBanner(bool p_State)
    {
        // Banners are never toggled in the editor or while the game menu's showBanHaoMessage flag
        // is set.
        if (Application.isEditor || gameMenu.showBanHaoMessage)
        {
            return;
        }

        AdManager.ShowBannerAd(p_State);
    }

    /// <summary>
    /// 点击任务标记
    /// </summary>
    /// <param name="p_EventDef"></param>
    public void ClickQuestMark(EventDef p_EventDef)
    {
        if (isLoading || m_IsScaling || loadingManager.CheckIsLoading())
        {
            return;
        }

        // The event ID is stored as the sound manager's event random seed before the loading
        // effect starts, and the event name is passed on to the loading effect.
        GameSetting.gameManager.soundManager.eventSoundEffectRandomSeed = p_EventDef.eventID;
        loadingManager.StartLoadingEffect2(ChangeToEventUISenceEffect, p_EventDef.name);
    }
    /// <summary>
    /// Loading callback for the shop: switches to the shop NPC camera, puts the shop in the
    /// one-level slot, and arms WaitShopShowLogic to run on the second update() afterwards.
    /// </summary>
    private void ChangeToShopSenceEffect()//切换到商店方法
    {
        ShowCloseAdBanner(false);
        ChangeNpcCamera("shop");
        SendUIState(shopUI.gameObject, EnumType.UILayerType.OneLevelUI, true);
        // waitEvent uses +=, so a handler still pending from another setter would run together
        // with this one.
        waitEvent += WaitShopShowLogic;
        waitEventState = 0;
        waitEventStateCount = 2;
    }
    //等待加载完成后启动加载逻辑
    private void WaitShopShowLogic()
    {
        shopUI.ResetTanchu();
        shopUI.CheckDefaultInit();
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Shop);
    }

    private void WaitYaojiangShowLogic()
    {
        yaojiangLogic.UIShowLogic();
    }

    private void WaitLianxinYaojiangShowLogic()
    {
        lianJinYaojiangLogic.UIShowLogic();
    }

    private void WaitLibraryShowLogic()
    {
        libraryManager.ShowUILogic();
    }

    private void WaitZhizaoShowLogic()
    {
        zhizaoUI.UIShowLogic();
    }

    private void WaitLianjinZhizaoShowLogic()
    {
        lianjinZhizaoUI.UIShowLogic();
    }

    /// <summary>
    /// The alchemy and smithy callbacks reset the recipe UI first and open with a scale effect.
    /// Event and quest checks run immediately, and the panel's own show logic is deferred through
    /// waitEvent.
    /// </summary>
    private void ChangeToLianjinZhizaoSenceEffect()//切换到炼金方法
    {
        lianjinZhizaoUI.ResetPeifangUI();
        ChangeNpcCamera("other");

        ShowCloseAdBanner(false);
        SendUIState(lianjinZhizaoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, true);
        lianjinZhizaoUI.ShowNpc();
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Lianjin);
        waitEvent += WaitLianjinZhizaoShowLogic;
        waitEventState = 0;
        waitEventStateCount = 2;
    }

    private void ChangeToZhizaoSenceEffect()//切换到制造方法
    {
        zhizaoUI.ResetPeifangUI();
        ChangeNpcCamera("other");

        ShowCloseAdBanner(false);
        SendUIState(zhizaoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, true);
        zhizaoUI.ShowNpc();
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Tiejiang);
        waitEvent += WaitZhizaoShowLogic;
        waitEventState = 0;
        waitEventStateCount = 2;
    }

    /// <summary>
    /// Draw callbacks show the ad banner and open without a scale effect. The scroll list is reset
    /// only when the draw state is "stop", so a running draw keeps its items.
    /// </summary>
    private void ChangeToChoujiangSenceEffect()//切换到抽奖方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(yaojiangLogic.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        // This condition guards against resetting the scroll list while a draw is still in
        // progress.
        if (yaojiangLogic.m_YaojiangState == "stop")
        {
            yaojiangLogic.ResetScrollItemList();
        }
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
        waitEvent += WaitYaojiangShowLogic;
        waitEventState = 0;
        waitEventStateCount = 2;
    }

    /// <summary>
    /// Arms waitEvent without setting waitEventStateCount; the count is still 2 from its last
    /// reset, so the timing matches the other callbacks.
    /// </summary>
    private void ChangeToLianjinChoujiangSenceEffect()//切换到抽奖方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(lianJinYaojiangLogic.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        if (lianJinYaojiangLogic.m_YaojiangState == "stop")
        {
            lianJinYaojiangLogic.ResetScrollItemList();
        }
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
        waitEvent += WaitLianxinYaojiangShowLogic;
        waitEventState = 0;
    }

    /// <summary>
    /// Switches to "other" and then straight to "hotel", so the hotel NPC camera is the one left
    /// enabled. Hotel NPCs, event checks and quest marks follow through WaitHotelShowLogic.
    /// </summary>
    private void ChangeToHotelSenceEffect()//切换到酒店方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        ChangeNpcCamera("hotel");
        SendUIState(hotelManager.gameObject, EnumType.UILayerType.OneLevelUI, true);
        waitEvent += WaitHotelShowLogic;
        waitEventState = 0;
    }

    /// <summary>
    /// Logs the text and, outside the editor, shows it as a short Android toast. The toast is built
    /// on the current activity's UI thread.
    /// </summary>
    public static void toastText(string str)
    {
        Debug.LogError("****** " + str);
        if (Application.isEditor)
        {
            return;
        }

        // The current activity and its application context are taken from the Unity player class
        // and passed to the toast's makeText.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
  
         AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");  
 
         AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast"); 

         AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");  
    
         jo.Call("runOnUiThread", new AndroidJavaRunnable(() => {
         AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", str);
         Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
                                                             }));

    }


    /// <summary>
    /// Deferred part of the hotel opening, run by update() through waitEvent.
    /// </summary>
    private void WaitHotelShowLogic()
    {
        hotelManager.ShowNpc();
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Hotel);
    }

    /// <summary>
    /// The mine and forest callbacks activate their own scene objects, hide the building buttons
    /// and reset the drop items for that area, with no deferred step.
    /// </summary>
    private void ChangeToMineSenceEffect()//切换到矿洞方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(kuangLogic.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        kuangLogic.ShowUILogic();
        GameSetting.gameManager.senceManager.SetSenceObjectActive("mine", true);
        buildingButton.SetButtonActive(false);
        dropItemManager.ResetDropItemActive("kuang");
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Kuang);
    }

    private void ChangeToForestSenceEffect()//切换到森林方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(forestLogic.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        forestLogic.ShowUILogic();
        GameSetting.gameManager.senceManager.SetSenceObjectActive("forest", true);
        buildingButton.SetButtonActive(false);
        dropItemManager.ResetDropItemActive("forest");
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Forest);
    }

    /// <summary>
    /// The warehouse opens over the "empty" scene objects and resets its contents before event and
    /// quest checks run.
    /// </summary>
    private void ChangeToCangkuEffect() //切换到仓库方法
    {
        ChangeNpcCamera("other");
        SendUIState(cangkuLogic.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        cangkuLogic.ResetCangku(true);
        GameSetting.gameManager.senceManager.SetSenceObjectActive("empty", true);
        buildingButton.SetButtonActive(false);
        dropItemManager.ResetDropItemActive("cangku");
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
    }

    /// <summary>
    /// Clears the deal panel's sell and check-button flags and refreshes its stock before the scene
    /// switch.
    /// </summary>
    private void ChangeToDealEffect()//切换到交易所方法
    {
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(dealManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        dealManager.IsSellItem = false;
        dealManager.ResetCangku();
        dealManager.l_IsClickCheckButton = false;
        dealManager.CheckClickMarkShowHide();
        GameSetting.gameManager.senceManager.SetSenceObjectActive("empty", true);
        buildingButton.SetButtonActive(false);
        dropItemManager.ResetDropItemActive("deal");
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
    }

    /// <summary>
    /// Closes any open one-level panel at once. Passing debugModel true bypasses the loading,
    /// scaling and reward guards, and withEffect false means no scale tween, before the market
    /// opens.
    /// </summary>
    public void ChangeToMarketEffect()
    {
        if (m_OneLevelUI != null)
        {
            GameSetting.uiManager.ReturnUI(null, string.Empty, true, false);
        }
        ChangeNpcCamera("other");
        SendUIState(marketManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        GameSetting.gameManager.senceManager.SetSenceObjectActive("empty", true);
        buildingButton.SetButtonActive(false);
        dropItemManager.ResetDropItemActive("market");
        marketManager.UIShowLogic();
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
    }

    /// <summary>
    /// Opens the build panel without changing NPC cameras and without event checks, unlike most
    /// other building callbacks.
    /// </summary>
    private void ChangeToCreateSystemEffect()
    {
        ShowCloseAdBanner(true);
        SendUIState(createSystemManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        createSystemManager.UIShowLogic();
        GameSetting.gameManager.senceManager.SetSenceObjectActive("empty", true);
        buildingButton.SetButtonActive(false);
        questMarkManager.ChangeShowType(QuestUIType.Close);
    }

    /// <summary>
    /// Closes an open one-level panel first. ReturnUI still applies its reward-panel and
    /// event-panel guards here, because debugModel is false.
    /// </summary>
    private void ChangeToEventUISenceEffect()
    {
        if (m_OneLevelUI != null)
        {
            ReturnUI(null, string.Empty, false, false);
        }
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(eventUIPanel.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        questMarkManager.ChangeShowType(QuestUIType.Close);

    }

    /// <summary>
    ///切换到设置场景
    /// </summary>
    public void ChangeToSystemSenceEffect()
    {
        // Settings, save and quest-point panels close the current one-level panel, refresh their
        // own data, play the menu-open sound and take the one-level slot.
        if (m_OneLevelUI != null)
        {
            ReturnUI(null, string.Empty, false, false);
        }

        systemManager.ResetBounsCode();
        systemManager.CheckBounsCount();
        GameSetting.gameManager.soundManager.AddSound("menu_open");
        SendUIState(systemManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
    }

    public void ChangeToSaveSenceEffect()
    {
        if (m_OneLevelUI != null)
        {
            ReturnUI(null, string.Empty, false, false);
        }

        savePanelManager.ShowUILogic();
        GameSetting.gameManager.soundManager.AddSound("menu_open");
        SendUIState(savePanelManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
    }
    public void ChangeToQuestPointEffect()
    {
        if (m_OneLevelUI != null)
        {
            ReturnUI(null, string.Empty, false, false);
        }

        questPointManager.ShowUILogic(false);
        GameSetting.gameManager.soundManager.AddSound("menu_open");
        SendUIState(questPointManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
    }
    /// <summary>
    /// The transformation panel uses the two-level slot, so it stacks over an open one-level panel
    /// instead of replacing it.
    /// </summary>
    public void ChangeToBianshenSenceEffect()
    {
        SendUIState(bianshenManager.gameObject, EnumType.UILayerType.TwoLevelUI, true, false);
    }
    #region 返回村庄野外
    /// <summary>
    /// 切换到村庄
    /// </summary>
    private void ChangeToVillage()
    {
        // Loading callback for going back to the village: restores the village cameras, music and
        // buttons. An open one-level panel is closed through OneLevelUIReturnEffect when a
        // previous scene is recorded, otherwise it is hidden and its slot cleared.
        gameButton.ChangeMapLabel("village");
        GameSetting.gameManager.mainCamera.enabled = true;
        GameSetting.gameManager.yewaiCamera.enabled = false;
        GameSetting.gameManager.yewaiCloudCamera.enabled = false;
        GameSetting.gameManager.soundManager.ChangeBGM("village");
        if (GameSetting.gameManager != null)
        {
            GameSetting.gameManager.SetBattleEffectActive(false);
        }
        ShowCloseAdBanner(false);
        ChangeNpcCamera("village");
        // A two-level panel is hidden directly, because OneLevelUIReturnEffect does not touch that
        // slot.
        if (m_OneLevelUI != null)
        {
            string p_BeforeSenceName = gameManager.senceManager.GetBeforeSenceName();
            if (string.IsNullOrEmpty(p_BeforeSenceName) == false)
            {
                OneLevelUIReturnEffect();
            }
            else
            {
                SetObjectInvisible(m_OneLevelUI);
                m_OneLevelUI = null;
            }
        }
        if (m_TwoLevelUI != null)
        {
            SetObjectInvisible(m_TwoLevelUI);
            m_TwoLevelUI = null;
        }
        // The village effect of the waiting-adventure UI starts only while an adventure is in
        // progress, while YewaiClear below runs in every case.
        if (GameSetting.gameManager.currentMaoxian != null)
            waitMaoxianMessageUI.StartVillageEffect();
        // Village quest marks are shown only when switching to All returns false.
        if (questMarkManager.ChangeShowType(QuestUIType.All) == false)
        {
            questMarkManager.ChangeShowType(QuestUIType.Village);
        }
        waitMaoxianMessageUI.YewaiClear();
        dropItemManager.ResetDropItemActive("village");
        buildingButton.SetButtonActive(true);
        GameSetting.gameManager.senceManager.SetSenceObjectActive("village", true);
        EventManager.CheckEvent();
        messageButtonManager.ShowHideMessageButton(false, false);//隐藏提示框
    }

    /// <summary>
    /// Opens the home panel and arms WaitHomeShowLogic to run on the second update() afterwards.
    /// </summary>
    private void ChangeToHomeSenceEffect()
    {
        ShowCloseAdBanner(true);
        SendUIState(homeManager.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        waitEvent += WaitHomeShowLogic;
        waitEventState = 0;
        waitEventStateCount = 2;
    }

    //等待加载完成后启动加载逻辑
    private void WaitHomeShowLogic()
    {
        homeManager.ShowUILogic();
    }

    /// <summary>
    /// Mirror of ChangeToVillage for the wild map: battle effects on, wild cameras enabled and the
    /// main camera disabled, wild music and quest marks.
    /// </summary>
    public void ChangeToYewai()
    {
        if (GameSetting.gameManager != null)
        {
            GameSetting.gameManager.SetBattleEffectActive(true);
        }
        ShowCloseAdBanner(false);
        gameButton.ChangeMapLabel("yewai");
        GameSetting.gameManager.soundManager.ChangeBGM("yewai");
        if (m_OneLevelUI != null)
        {
            string p_BeforeSenceName = gameManager.senceManager.GetBeforeSenceName();
            if (string.IsNullOrEmpty(p_BeforeSenceName) == false)
            {
                OneLevelUIReturnEffect();
            }
            else
            {
                SetObjectInvisible(m_OneLevelUI);
                m_OneLevelUI = null;
            }
        }
        if (m_TwoLevelUI != null)
        {
            SetObjectInvisible(m_TwoLevelUI);
            m_TwoLevelUI = null;
        }

        questMarkManager.ChangeShowType(QuestUIType.Yewai);

        GameSetting.gameManager.mainCamera.enabled = false;
        GameSetting.gameManager.yewaiCamera.enabled = true;
        GameSetting.gameManager.yewaiCloudCamera.enabled = true;
        if (GameSetting.gameManager.currentMaoxian != null)
            waitMaoxianMessageUI.VillageClear();
        waitMaoxianMessageUI.StartYewaiEffect();
        dropItemManager.ResetDropItemActive("yewai");
        buildingButton.SetButtonActive(false);
        GameSetting.gameManager.senceManager.SetSenceObjectActive("yewai", true);
        EventManager.CheckEvent();
        // A pending dungeon refresh, flagged through needUpdateDilao, is applied once on entering
        // the wild map and then cleared.
        if (needUpdateDilao == true)
        {
            needUpdateDilao = false;
            CheckDilaoNeedShow();
        }
        GameSetting.gameManager.colorChangeManager.CheckChangeColor(string.Empty);

        messageButtonManager.ShowHideMessageButton(false, false);//隐藏提示框
    }

    /// <summary>
    /// 通关后重新检查野外地图上要显示的地牢：通关数达到解锁条件的地牢解锁并显示
    /// </summary>
    public void CheckDilaoNeedShow()
    {
        // Goes through every unlock rule of every dungeon. A rule fires when it is not yet
        // unlocked, the source dungeon's completeCount has reached unlockCompleteCount, and the
        // target definition exists. For example, with a threshold of 3, a count of 2 is skipped
        // and a count of 3 unlocks it once.
        foreach (DilaoDef p_Def in DilaoConfig.defs.Values)
        {
            foreach (DilaoUnlockInfo p_Info in p_Def.dilaoUnlockInfoList)
            {
                DilaoDef p_UnlockDef = DilaoConfig.GetDefinition(p_Info.unlockDilaoID);
                // Setting isUnlock on the rule keeps later passes from unlocking the same target
                // again.
                if (p_Info.isUnlock || p_Def.completeCount < p_Info.unlockCompleteCount || p_UnlockDef == null)
                {
                    continue;
                }
                p_Info.isUnlock = true;
                GameSetting.gameManager.yewaiManager.UnlockDilao(p_UnlockDef);
            }
        }
    }

    /// <summary>
    /// Resets accessories before opening the library and arms its show logic on waitEvent.
    /// </summary>
    private void ChangeToLibraryEffect()
    {
        GameSetting.gameManager.CheckAndResetAccessory();
        ChangeNpcCamera("other");
        ShowCloseAdBanner(true);
        SendUIState(libraryManager.gameObject, EnumType.UILayerType.OneLevelUI, true);
        EventManager.CheckEvent();
        questMarkManager.ChangeShowType(QuestUIType.Close);
        waitEvent += WaitLibraryShowLogic;
        waitEventState = 0;
    }
    #endregion

    /// <summary>
    /// Only drops the slot reference; the panel object is not hidden. Unknown layer types are
    /// ignored.
    /// </summary>
    public void ClearUILevel(EnumType.UILayerType p_UIDepthType)
    {
        switch (p_UIDepthType)
        {
            case EnumType.UILayerType.TitleUI:
                m_TitleUI = null;
                break;
            case EnumType.UILayerType.OneLevelUI:
                m_OneLevelUI = null;
                break;
            case EnumType.UILayerType.TwoLevelUI:
                m_TwoLevelUI = null;
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// 根据ui物品，判断显示动画
    /// </summary>
    /// <param name="p_UIobject"></param>
    /// <param name="p_UIDepthType"></param>
    /// <param name="p_ShowState"></param>
    /// <param name="useScaleEffect"></param>
    public void SendUIState(GameObject p_UIobject, EnumType.UILayerType p_UIDepthType, bool p_ShowState, bool useScaleEffect = false)
    {
        // Any request made during a scale tween is dropped entirely, including hide requests.
        if (m_IsScaling == true)
        {
            return;
        }

        // Fetches the slot's current occupant; an unknown layer type returns without doing
        // anything.
        GameObject p_BeforeUI = null;
        switch (p_UIDepthType)
        {
            case EnumType.UILayerType.TitleUI:
                p_BeforeUI = m_TitleUI;
                break;
            case EnumType.UILayerType.OneLevelUI:
                p_BeforeUI = m_OneLevelUI;
                break;
            case EnumType.UILayerType.TwoLevelUI:
                p_BeforeUI = m_TwoLevelUI;
                break;
            default:
                return;
        }
        // Showing a new panel hides the previous occupant instantly with SetObjectInvisible, which
        // ignores its registered show type. If the same object is passed again, it is hidden and
        // then reshown.
        if (p_BeforeUI != null && p_ShowState == true)
        {
            SetObjectInvisible(p_BeforeUI);
        }

        // With useScaleEffect the tween is started directly; without it the panel's registered
        // show type decides how it appears or disappears.
        if (useScaleEffect == true)
        {
            if (p_ShowState == true)
            {
                ScaleEffectManager.StartScaleEffect("MaxScaleIsFinish", p_UIobject, true);
            }
            else
            {
                ScaleEffectManager.StartScaleEffect("MinScaleIsFinish", p_UIobject, false);
            }
        }
        else
        {
            SetObjectShowState(p_UIobject.transform, p_ShowState);
        }
        // A hide request empties the slot even when the hidden object is not the one stored there.
        switch (p_UIDepthType)
        {
            case EnumType.UILayerType.TitleUI:
                if (p_ShowState == true)
                {
                    m_TitleUI = p_UIobject;
                }
                else
                {
                    m_TitleUI = null;
                }
                break;
            case EnumType.UILayerType.OneLevelUI:
                if (p_ShowState == true)
                {
                    m_OneLevelUI = p_UIobject;
                }
                else
                {
                    m_OneLevelUI = null;
                }
                break;
            case EnumType.UILayerType.TwoLevelUI:
                if (p_ShowState == true)
                {
                    m_TwoLevelUI = p_UIobject;
                }
                else
                {
                    m_TwoLevelUI = null;
                }
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// 网页点击逻辑判断，判断退场动画，返回相应场景
    /// </summary>
    public void ReturnUI(Action p_ReturnEvent = null, string returnEventType = "", bool debugModel = false, bool withEffect = true)
    {
        // Unless debugModel is true, returns while loading, while scaling, or while the reward
        // panel is open (CheckBouns also shows a tip in that case).
        if ((isLoading == true && debugModel == false) || 
            (m_IsScaling == true && debugModel == false) || 
            (debugModel == false && CheckBouns() == true))
        {
            return;
        }
        // Random seeds are changed and, unless a two-level panel is open, the game screen may be
        // reset before anything closes.
        GameSetting.ChangeAllRandomSeed(false);
        // The screen reset is skipped when a two-level panel is open or when
        // AppStore.specialParam1 equals 5.
        if (m_TwoLevelUI == null && m_OneLevelUI != null && AppStore.specialParam1 != 5)
        {
            GameMenu.ResetGameScreen();
        }
        if (m_OneLevelUI != null && m_OneLevelUI.name == "YaojiangPanel" && yaojiangLogic != null)   //重置精确抽奖方案
        {
            yaojiangLogic.ResetPeifang2();
        }
        // The event panel cannot be closed this way unless debugModel is true.
        if (m_OneLevelUI != null && m_OneLevelUI.name == "EventPanel" && debugModel == false)
        {
            return;
        }
        // With nothing open on the wild map, going back means loading into the village;
        // m_CurrentCamera is updated before the loading callback runs.
        if (m_OneLevelUI == null && m_TwoLevelUI == null && gameManager.senceManager.m_CurrentSenceName == "yewai")
        {
            loadingManager.StartLoadingEffect(ChangeToVillage);
            m_CurrentCamera = "village";
            return;
        }
        if (gameManager.senceManager.m_CurrentSenceName == "yewai")
        {
            gameButton.ChangeMapLabel("yewai");
        }
        else
        {
            gameButton.ChangeMapLabel("village");
        }
        // A two-level panel closes first and the one-level panel stays open, so one call closes
        // one layer.
        if (m_TwoLevelUI != null)
        {
            if (withEffect == true)
            {
                ScaleEffectManager.StartScaleEffect("MinScaleIsFinish", m_TwoLevelUI, false);
            }
            else
            {
                SetObjectInvisible(m_TwoLevelUI);
            }
            m_TwoLevelUI = null;
        }
        else if (m_OneLevelUI != null)
        {
            // A one-level panel closes through a loading effect only when a previous scene is
            // recorded, the panel is in CheckNeedLoadEffect's list and withEffect is true.
            // Otherwise it is tweened or hidden in place and its slot cleared immediately.
            string p_BeforeSenceName = gameManager.senceManager.GetBeforeSenceName();
            // CheckNeedLoadEffect has side effects for the deal and event panels, and thanks to &&
            // it only runs when a previous scene name exists.
            if (string.IsNullOrEmpty(p_BeforeSenceName) == false && CheckNeedLoadEffect(m_OneLevelUI) == true && withEffect == true) //放置切换两次后相同ui关闭
            {
                loadingManager.StartLoadingEffect(OneLevelUIReturnEffect);
                loadingManager.AddPlusEvent(p_ReturnEvent);
            }
            else
            {
                if (withEffect == true)
                {
                    ScaleEffectManager.StartScaleEffect("MinScaleIsFinish", m_OneLevelUI, false);
                }
                else
                {
                    SetObjectShowState(m_OneLevelUI.transform, false);
                }
                m_OneLevelUI = null;
            }
        }
        // The return type is stored after the loading effect starts; OneLevelUIReturnEffect reads
        // and clears it when its callback runs.
        m_ReturnEventType = returnEventType;
    }

    /// <summary>
    /// 根据关闭UI的类型，判断返回后事件，比如商店关闭时判断有无需要移除的英雄
    /// </summary>
    /// <param name="p_ReturnEventType"></param>
    void CheckReturnUIEvent(string p_ReturnEventType)
    {
        //shop关闭时判断是否移除小人
        if (p_ReturnEventType == "shop")
        {
            // Closing the shop removes heroes queued for removal.
            shopUI.RemoveWaitRemoveHero();
        }
    }

    /// <summary>
    /// Returns true for the panels that close through a loading transition. Before deciding,
    /// closing the deal panel turns its system off and resets its wait time, and closing the event
    /// panel switches the music back to the village track.
    /// </summary>
    bool CheckNeedLoadEffect(GameObject p_go)
    {
        if (p_go.name == "DealPanel" && dealManager != null)
        {
            GameSetting.gameManager.SetDealSystemActive(false);
            GameSetting.uiManager.dealManager.ResetWaitTime();
        }
        if (p_go.name == "EventPanel")
        {
            GameSetting.gameManager.soundManager.ChangeBGM("village");
        }
        if (p_go.name == "CangkuPanel"
            || p_go.name == "KuangPanel"
            || p_go.name == "ForestPanel"
            || p_go.name == "ShopUI"
            || p_go.name == "ZhizaoUI"
            || p_go.name == "LianJinZhizaoUI"
            || p_go.name == "YaojiangPanel"
            || p_go.name == "LianJinYaoJiangPanel"
            || p_go.name == "HotelPanel"
            || p_go.name == "DilaoInfoPanel"
            || p_go.name == "EventPanel"
            || p_go.name == "LibraryPanel"
            || p_go.name == "CreateSystemPanel"
            || p_go.name == "HomePanel"
            || p_go.name == "DealPanel"
            || p_go.name == "MarketPanel")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loading callback that finishes closing a one-level panel: runs the stored return action,
    /// hides the panel, reactivates the previous scene and closes building NPCs.
    /// </summary>
    void OneLevelUIReturnEffect()
    {
        // The stored return type is consumed here so that it fires at most once.
        if (string.IsNullOrEmpty(m_ReturnEventType) == false)
        {
            CheckReturnUIEvent(m_ReturnEventType);
            m_ReturnEventType = string.Empty;
        }
        if (m_OneLevelUI != null)
        {
            SetObjectShowState(m_OneLevelUI.transform, false);
        }
        //判断切换场景
        string p_BeforeSenceName = gameManager.senceManager.GetBeforeSenceName();
        // The previous scene name is read before the panel's slot is cleared and is used below to
        // choose camera, banner and quest-mark settings.
        gameManager.senceManager.SetSenceObjectActive(p_BeforeSenceName, true);
        CloseVillageNpc();
        if (gameButton != null)
        {
            gameButton.CheckButtonUnlock();
        }

        //事件面板关闭时，添加奖励提示,提示文本全部放在list中
        if (m_OneLevelUI.name == "EventPanel" && eventUIPanel.m_BounsMessageList != null && eventUIPanel.m_BounsMessageList.Count > 0)
        {
            // Reward messages collected while the event panel was open are shown as tips once it
            // closes, then the list is emptied.
            foreach (string tipText in eventUIPanel.m_BounsMessageList)
            {
                TanChuTip(tipText);
            }
            eventUIPanel.m_BounsMessageList.Clear();
        }
        if (m_OneLevelUI.name == "EventPanel")//事件关闭时
        {
            SetObjectShowState(gameTitle.transform, true);
        }

        // Back in the village, quest marks are first closed and then set to All, falling back to
        // Village when All returns false.
        if (p_BeforeSenceName == SenceManager.VILLAGE_NAME)
        {
            ChangeNpcCamera("village");
            CheckShowCloseVillageNpc();
            ShowCloseAdBanner(false);
            dropItemManager.ResetDropItemActive("village");
            EventManager.CheckEvent();
            GameSetting.uiManager.buildingButton.SetButtonActive(true);
            questMarkManager.ChangeShowType(QuestUIType.Close);
            if (questMarkManager.ChangeShowType(QuestUIType.All) == false)
            {
                questMarkManager.ChangeShowType(QuestUIType.Village);
            }
        }
        else if (p_BeforeSenceName == "yewai")
        {
            ChangeNpcCamera("other");
            ShowCloseAdBanner(false);
            GameSetting.uiManager.buildingButton.SetButtonActive(false);
            EventManager.CheckEvent();
            questMarkManager.ChangeShowType(QuestUIType.Yewai);
        }
        // The slot is cleared before any queued building reopens, because CheckChangeToSence and
        // the callbacks it calls require an empty one-level slot.
        m_OneLevelUI = null;
        // A building queued through m_ReturnBackUIType opens straight after this panel closes, and
        // the request is cleared so it runs only once.
        if (m_ReturnBackUIType != BuildingType.None)
        {
            CheckChangeToSence(m_ReturnBackUIType);
            m_ReturnBackUIType = BuildingType.None;
        }

        if (npcCameraChangeLock == true)
        {
            npcCameraChangeLock = false;
        }

        heroMessageManager.ChangeUICloseChild();
    }

    /// <summary>
    /// Maps a building type to the callback that opens its panel. None does nothing.
    /// </summary>
    private void CheckChangeToSence(BuildingType p_ChangeToSenceType)
    {
        switch (p_ChangeToSenceType)
        {
            case BuildingType.None:
                break;
            case BuildingType.Shop:
                ChangeToShopSenceEffect();
                break;
            case BuildingType.Hotel:
                ChangeToHotelSenceEffect();
                break;
            case BuildingType.Tiejiang:
                ChangeToZhizaoSenceEffect();
                break;
            case BuildingType.Lianjin:
                ChangeToLianjinZhizaoSenceEffect();
                break;
            case BuildingType.Furnace:
                ChangeToChoujiangSenceEffect();
                break;
            case BuildingType.Pot:
                ChangeToLianjinChoujiangSenceEffect();
                break;
            case BuildingType.Mine:
                ChangeToMineSenceEffect();
                break;
            case BuildingType.Forest:
                ChangeToForestSenceEffect();
                break;
            case BuildingType.Market:
                ChangeToMarketEffect();
                break;
            case BuildingType.Create:
                ChangeToCreateSystemEffect();
                break;
            case BuildingType.Library:
                ChangeToLibraryEffect();
                break;
            case BuildingType.Dilao:
                // Looks up the definition by ID, then scans for a definition with the same name.
                // The info panel opens for the first match, and the loop gives up if a one-level
                // panel is already open.
                string p_Name = DilaoConfig.GetDefinition(m_ReturnBackDilaoID).name;
                foreach (DilaoDef p_DilaoDef in DilaoConfig.defs.Values)
                {
                    if (m_OneLevelUI != null)
                    {
                        return;
                    }
                    if (p_DilaoDef.name == p_Name)
                    {
                        tempDilaoDef = DilaoConfig.GetDefinition(p_DilaoDef.id);
                        SendUIState(dilaoInfoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
                        dilaoInfoUI.ClearDropList();
                        // A Normal dungeon with a stored bot opens in the bot's view; otherwise
                        // the definition view is used. The stored bot is cleared afterwards in
                        // both cases.
                        if (tempDilaoDef.dilaoType == DilaoType.Normal && m_ReturnBackDilaoBot != null)
                        {
                            dilaoInfoUI.InitNoraml(m_ReturnBackDilaoBot);
                        }
                        else
                        {
                            dilaoInfoUI.InitDilao(tempDilaoDef);
                        }

                        m_ReturnBackDilaoBot = null;
                        waitEvent += dilaoInfoUI.WaitShowLogic;
                        // Setting the state to 2 makes WaitShowLogic run on the very next
                        // update().
                        waitEventState = 2;
                        return;
                    }
                }
                //在返回时没有在场景中找到迪牢,清空迪牢ID
                m_ReturnBackDilaoID = 0;
                // No name match leaves the stored dungeon ID at 0.
                break;
        }
    }

    /// <summary>
    /// Hides the NPCs of every building that shows them, so none stay visible after a panel closes.
    /// </summary>
    private void CloseVillageNpc()
    {
        zhizaoUI.CloseNpc();
        lianjinZhizaoUI.CloseNpc();
        kuangLogic.CloseNpc();
        hotelManager.CloseNpc();
        dilaoInfoUI.CloseNpc();
        forestLogic.CloseNpc();
    }

    /// <summary>
    /// Returns true at once when checkTransform is already set, without searching. Otherwise it
    /// searches the parent's children by name, storing the result through ref; false means a null
    /// parent or a missing child, each logged.
    /// </summary>
    public static bool InitUIObject(Transform parentTransform, ref Transform checkTransform, string name)
    {
        if (parentTransform == null)
        {
            Debug.LogError("parent transform is null!!");
            return false;
        }

        if (checkTransform != null)
        {
            return true;
        }

        checkTransform = parentTransform.FindChild(name);
        if (checkTransform == null)
        {
            Debug.LogError("can not find " + name);
        }
        else
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes prefix, number and suffix into the UILabel on the transform, for example "x", 5, ""
    /// giving "x5". A null transform is only logged.
    /// </summary>
    public static void SetUIObjectText(ref Transform targetTransform, int num, string topString = "", string endString = "")
    {
        if (targetTransform != null)
        {
            targetTransform.GetComponent<UILabel>().text = topString + num.ToString() + endString;
        }
        else
        {
            Debug.LogError("targetTransform is null");
        }
    }

    public static void SetUIObjectText(ref Transform targetTransform, string text)
    {
        if (targetTransform != null)
        {
            targetTransform.GetComponent<UILabel>().text = text;
        }
        else
        {
            Debug.LogError("targetTransform is null");
        }
    }



    /// <summary>
    /// Formats seconds as a clock string. 45 gives "00:45", 7 gives "00:07", 125 gives "02:05", and
    /// 3725 gives "1:02:05"; the hour is not zero-padded.
    /// </summary>
    public static void SetTime(ref Transform targetTransform, int p_FinishTime)
    {
        string hour = string.Empty;
        string resultTime = string.Empty;
        // Under a minute, the seconds are padded to two digits after a fixed "00:".
        if (p_FinishTime < 60)//<1min
        {
            string prefix = "00:";
            if (p_FinishTime < 10)
            {
                prefix += "0";
            }
            hour = p_FinishTime.ToString();
            resultTime = prefix + hour.ToString();
        }
        else
        {
            string min = string.Empty;
            string sec = string.Empty;
            // The whole minutes are found by subtracting the seconds remainder and dividing by 60,
            // so 3725 gives 62 minutes and 5 seconds.
            int remainSec = p_FinishTime % 60;
            int remainMin = (p_FinishTime - remainSec) / 60;
            int remainHour = 0;
            if (remainSec < 10)
            {
                sec = sec + "0" + remainSec.ToString();
            }
            else
            {
                sec += remainSec.ToString();
            }

            // Splits off whole hours once minutes reach 60: 62 minutes become 1 hour and 2
            // minutes.
            if (remainMin >= 60)
            {
                remainHour = (int)(remainMin / 60);
                remainMin = remainMin - remainHour * 60;
            }
            if (remainMin < 10)
            {
                min = min + "0" + remainMin.ToString();
            }
            else
            {
                min += remainMin.ToString();
            }
            // The hour part is shown only when at least one hour remains.
            if (remainHour > 0)
            {
                resultTime = remainHour + ":" + min + ":" + sec;
            }
            else
            {
                resultTime = min + ":" + sec;
            }
        }
        SetUIObjectText(ref targetTransform, resultTime);
    }

    /// <summary>
    /// Builds a localized duration in the label. Under 60 seconds it uses a fixed text. From 3600
    /// upward it shows hours and minutes without seconds, so 3725 gives 1 hour 2 minutes. In
    /// between it shows minutes and seconds, so 125 gives 2 minutes 5 seconds.
    /// </summary>
    public static void SetTime2(ref UILabel p_Label, int p_FinishTime)
    {
        string hour = string.Empty;
        string resultTime = string.Empty;
        p_Label.text = string.Empty;
        // The label is cleared first because the branches below append to it.
        if (p_FinishTime < 60)//<1min
        {
            p_Label.text = LanguageConfig.GetLanguageDefText("UImanagerLogicText1");
        }
        else if (p_FinishTime >= 3600)
        {
            // Exactly 3600 gives 1 hour and 0 minutes, and the zero-minute part is left out.
            int hours = (int)(p_FinishTime / 3600);
            int resttime = p_FinishTime - 3600 * hours;
            int mins = resttime / 60;
            if (hours > 0)
            {
                p_Label.text += hours + LanguageConfig.GetLanguageDefText("commonHour");
            }
            if (mins > 0)
            {
                p_Label.text += mins + LanguageConfig.GetLanguageDefText("commonMin"); ;
            }
        }
        else
        {
            string min = string.Empty;
            string sec = string.Empty;
            // A zero part is skipped, so 120 shows only "2" plus the minute text.
            int remainSec = p_FinishTime % 60;
            int remainMin = (p_FinishTime - remainSec) / 60;
            if (remainMin > 0)
            {
                p_Label.text += remainMin + LanguageConfig.GetLanguageDefText("commonMin"); ;
            }
            if (remainSec > 0)
            {
                p_Label.text += remainSec + LanguageConfig.GetLanguageDefText("commonSec"); ;
            }
        }
    }
    /// <summary>
    /// Sets the sprite name on the transform's UISprite. A null transform is only logged.
    /// </summary>
    public static void SetUIObjectSpriteName(ref Transform targetTransform, string spriteName)
    {
        if (targetTransform != null)
        {
            targetTransform.GetComponent<UISprite>().spriteName = spriteName;
        }
        else
        {
            Debug.LogError("targetTransform is null");
        }
    }

    /// <summary>
    /// Repositions the grid right away and flags it for another reposition, then marks it dirty.
    /// Unless "no1" is passed, the scroll view is also scrolled back to its start.
    /// </summary>
    public static void FlushRank(ref Transform p_TransformGridTran, ref Transform p_TransformScorllView,
        string p_SpecialLogic = "")
    {
        UIGrid p_UIGrid = p_TransformGridTran.GetComponent<UIGrid>();
        UIScrollView p_UIScrollView = p_TransformScorllView.GetComponent<UIScrollView>();
        p_TransformGridTran.GetComponent<UIGrid>().Reposition();
        p_TransformGridTran.GetComponent<UIGrid>().repositionNow = true;
        NGUITools.SetDirty(p_UIGrid);
        if (p_SpecialLogic != "no1")
        {
            p_TransformScorllView.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    #region 点击按钮接口
    /// <summary>
    /// 点击配方加号工具
    /// </summary>
    /// <param name="def"></param>
    public void ClickTianjiaButton(ItemDef def, bool isTieJIang)
    {
        // Forwards a recipe plus-button click to the game manager.
        gameManager.ClickTianJiaButton(def, isTieJIang);
    }

    /// <summary>
    /// 点击配方工具
    /// </summary>
    /// <param name="isTieJiang"></param>
    public void ClickPeifangObject(PeifangPrefabLogic l_PeifangLogic, bool isTieJiang)
    {
        // isTieJiang picks the smithy UI; otherwise the alchemy UI gets its material and
        // description labels refreshed for the clicked recipe.
        if (isTieJiang == true)
        {
            zhizaoUI.ResetCailiaoLabel(l_PeifangLogic);
            zhizaoUI.ResetShuomingLabel(l_PeifangLogic);
        }
        else
        {
            lianjinZhizaoUI.ResetCailiaoLabel(l_PeifangLogic);
            lianjinZhizaoUI.ResetShuomingLabel(l_PeifangLogic);
        }
    }

    /// <summary>
    /// Adds a crafting timer to the chosen UI, refreshes materials and the ad mark, and saves that
    /// UI's crafting data whatever the result. When the add fails, a local notification message is
    /// created, and the add result is returned.
    /// </summary>
    public bool ClickTianjiaButtonEffect(ItemDef def, bool isTieJiang)
    {
        bool returnValue = false;
        if (isTieJiang == true)
        {
            returnValue = zhizaoUI.AddJishiUI(def, -1, true);
            zhizaoUI.ResetCailiaoLabel(null);
            GameSetting.uiManager.zhizaoUI.CheckShowCloseAdMark();
        }
        else
        {
            returnValue = lianjinZhizaoUI.AddJishiUI(def, -1, true);
            lianjinZhizaoUI.ResetCailiaoLabel(null);
            GameSetting.uiManager.lianjinZhizaoUI.CheckShowCloseAdMark();
        }

        SaveLoadData.SaveZhizaoData(isTieJiang);

        if (returnValue == false)
        {
            MineLocalNotification.NotificatioCreateMessage();
        }

        return returnValue;
    }
    #endregion
    #region 接受Prefab传值
    /// <summary>
    /// 接收商店物品信息
    /// </summary>
    public void YingXioPrefabMessage(string message)
    {
        shopUI.SendYingXioPrefabMessage(message);
    }

    /// <summary>
    /// 接收到英雄周边物品为空消息
    /// </summary>
    public void NoticeHeroWeponIsEmptpy(YingXioPrefabLogic l_HeroLogic)
    {
        shopUI.HeroWeponIsEmptpy(l_HeroLogic);
    }
    #endregion
    #region 开关界面
    /// <summary>
    /// The title screen's start button fades to the naming screen through a loading effect.
    /// </summary>
    public void ClickStartButton()
    {
        loadingManager.StartLoadingEffect(StartButtonEffectEvent);
    }
    /// <summary>
    /// Loading callback that hides the game menu and shows the naming panel.
    /// </summary>
    void StartButtonEffectEvent()
    {
        SetObjectInvisible(gameMenu.gameObject);
        SetObjectVisible(startName.gameObject);
    }



    /// <summary>
    /// Enters the village straight away, without a loading effect.
    /// </summary>
    public void ClickEnterVillage()
    {
        EnterVillageEffect();
    }

    /// <summary>
    /// Shows the title and game buttons, activates the village scene and camera, and puts the title
    /// in the title slot.
    /// </summary>
    void EnterVillageEffect()
    {
        gameTitle.Init();
        SetObjectVisible(gameButton.gameObject);
        gameManager.senceManager.SetSenceObjectActive("village", true);
        GameSetting.gameManager.mainCamera.enabled = true;
        GameSetting.uiManager.buildingButton.SetButtonActive(true);
        GameSetting.uiManager.SendUIState(gameTitle.gameObject, EnumType.UILayerType.TitleUI, true, false);
    }

    /// <summary>
    /// Deactivates the object and sets its alpha to 0 with a zero-length tween, so a later
    /// SetActive(true) alone would still leave it transparent.
    /// </summary>
    public static void SetObjectInvisible(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogWarning("SetObjectInvisible 's obj is null!!");
            return;
        }
        obj.SetActive(false);
        TweenAlpha.Begin(obj, 0.0f, 0.0f);
    }

    /// <summary>
    /// Activates the object and restores full alpha and the scale effect's maximum scale instantly.
    /// A panel last shrunk by the scale effect comes back full size.
    /// </summary>
    public static void SetObjectVisible(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogWarning("SetObjectInvisible 's obj is null!!");
            return;
        }
        obj.SetActive(true);
        TweenAlpha.Begin(obj, 0.0f, 1.0f);
        TweenScale.Begin(obj, 0.0f, ScaleEffectManager.MaxScale);
    }

    /// <summary>
    /// Shows or hides a panel according to its registered show type; unregistered panels use
    /// NoEffect.
    /// </summary>
    void SetObjectShowState(Transform p_Tran, bool state)
    {
        if (p_Tran == null)
        {
            Debug.LogWarning("SetObjectInvisible 's obj is null!!");
            return;
        }

        // Effect starts a scale tween, and FakeEffect moves the panel off screen or back instead
        // of deactivating it.
        UIShowType p_UIShowType = GetUIShowType(p_Tran);
        switch (p_UIShowType)
        {
            case UIShowType.NoEffect:
                if (state == true)
                {
                    SetObjectVisible(p_Tran.gameObject);
                }
                else
                {
                    SetObjectInvisible(p_Tran.gameObject);
                }
                break;
            case UIShowType.Effect:
                ScaleEffectManager.StartScaleEffect("MaxScaleIsFinish", p_Tran.gameObject, state);
                break;
            case UIShowType.FakeEffect:
                FakeShowCloseUI(p_Tran, state);
                break;
        }
    }

    /// <summary>
    /// These overloads only fade alpha over effectTime. The object stays active, and its scale is
    /// changed only when showing.
    /// </summary>
    public static void SetObjectInvisible(GameObject obj, float effectTime)
    {
        if (obj == null)
        {
            Debug.LogWarning("SetObjectInvisible 's obj is null!!");
            return;
        }
        TweenAlpha.Begin(obj, effectTime, 0.0f);
    }

    /// <summary>
    /// Scale is set to the maximum instantly before the alpha fade starts.
    /// </summary>
    public static void SetObjectVisible(GameObject obj, float effectTime)
    {
        if (obj == null)
        {
            Debug.LogWarning("SetObjectInvisible 's obj is null!!");
            return;
        }
        TweenScale.Begin(obj, 0f, ScaleEffectManager.MaxScale);
        TweenAlpha.Begin(obj, effectTime, 1.0f);
    }
    #endregion

    #region 点击触发按钮

    /// <summary>
    /// 点击游戏按钮
    /// </summary>
    /// <param name="l_EventType"></param>
    public void SendGameButtonEvent(string l_EventType)
    {
        // Menu buttons are ignored while loading, scaling or with any one-level panel open.
        if (isLoading == true || m_IsScaling == true || m_OneLevelUI != null)
        {
            return;
        }

        // The warehouse, map and build buttons also refuse while the reward panel is open.
        if (l_EventType == "ItemButton")
        {
            if (CheckBouns() == true)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToCangkuEffect);
        }
        else if (l_EventType == "LibraryButton")
        {
            loadingManager.StartLoadingEffect(ChangeToLibraryEffect);
        }
        else if (l_EventType == "HomeButton")
        {
            loadingManager.StartLoadingEffect(ChangeToHomeSenceEffect);
        }
        else if (l_EventType == "MapButton")
        {
            // The map button toggles between village and wild map based on m_CurrentCamera, which
            // changes at once while the scene switch waits for the loading callback.
            if (m_CurrentCamera == "village")
            {
                if (CheckBouns() == true)
                {
                    return;
                }
                loadingManager.StartLoadingEffect(ChangeToYewai);
                m_CurrentCamera = "yewai";

            }
            else if (m_CurrentCamera == "yewai")
            {
                loadingManager.StartLoadingEffect(ChangeToVillage);
                m_CurrentCamera = "village";
            }
        }
        else if (l_EventType == "ShopButton")
        {
            loadingManager.StartLoadingEffect(ChangeToMarketEffect);
        }
        else if (l_EventType == "SystemButton")
        {
            // The system button shows a tip and deletes every PlayerPrefs key.
            TanChuTip("清空进度");
            PlayerPrefs.DeleteAll();
        }
        else if (l_EventType == "BuildButton")
        {
            if (CheckBouns() == true)
            {
                return;
            }
            loadingManager.StartLoadingEffect(ChangeToCreateSystemEffect);
        }
    }

    /// <summary>
    /// dilao 子类调用
    /// </summary>
    public void ChangeToDilaoUIInfoSenceEffect()
    {
        // Opens the dungeon info panel for tempDilaoDef, which the caller sets before the loading
        // effect. Battle effects are turned off and the game manager's match count reset first.
        if (GameSetting.gameManager != null)
        {
            GameSetting.gameManager.SetBattleEffectActive(false);
            GameSetting.gameManager.StartDilaoMatchCount = 0;
        }
        ShowCloseAdBanner(true);
        SendUIState(dilaoInfoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        dilaoInfoUI.ClearDropList();
        dilaoInfoUI.InitDilao(tempDilaoDef);
    }

    /// <summary>
    /// 任务栏挑战迪牢
    /// </summary>
    /// <param name="p_TargetDilao"></param>
    public void QuestChangeToDilaoInfo(DilaoDef p_TargetDilao)
    {
        // tempDilaoDef has to be set before the loading effect so that its callback reads the
        // right dungeon. The scene and camera names switch to the wild map immediately.
        ShowCloseAdBanner(true);
        tempDilaoDef = p_TargetDilao;
        loadingManager.StartLoadingEffect(ChangeToDilaoUIInfoSenceEffect);
        GameSetting.gameManager.soundManager.ChangeBGM("yewai");
        m_CurrentCamera = "yewai";
        gameManager.senceManager.m_CurrentSenceName = "yewai";
    }

    /// <summary>
    /// 小人任务结束时调用，显示迪牢挑战UI
    /// </summary>
    /// <param name="p_Bot"></param>
    public void ShowDilaoInfoUI(MineBotAI p_Bot)
    {
        // Nothing happens while a one-level panel is open.
        if (m_OneLevelUI != null)
        {
            return;
        }

        // A bot heading to a Normal dungeon opens that dungeon's bot view. Otherwise a bot in the
        // "waitBouns" state opens its target dungeon's view; any other bot is ignored.
        if (p_Bot != null && p_Bot.heroProfile != null
            && p_Bot.targetDilao != null && p_Bot.targetDilao.dilaoType == DilaoType.Normal)
        {
            dilaoInfoBot = p_Bot;
            loadingManager.StartLoadingEffect(ChangeToNormalDilaoUIInfoSenceEffect);
        }
        else if (p_Bot != null && p_Bot.heroProfile != null
                && p_Bot.heroFsmState == "waitBouns")
        {
            dilaoInfoBot = p_Bot;
            loadingManager.StartLoadingEffect(ChangeToWaitBounsDilaoUIInfoSenceEffect);
        }
    }

    /// <summary>
    /// 点击小人触发
    /// </summary>
    public void ChangeToNormalDilaoUIInfoSenceEffect()
    {
        // Both bot callbacks read dilaoInfoBot, which ShowDilaoInfoUI sets before starting the
        // loading effect, and schedule WaitShowLogic for the next update().
        SendUIState(dilaoInfoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        dilaoInfoUI.ClearDropList();
        dilaoInfoUI.InitNoraml(dilaoInfoBot);
        waitEvent += dilaoInfoUI.WaitShowLogic;
        waitEventState = 2;
    }

    /// <summary>
    /// 完成任务但没有点击待领取物品
    /// </summary>
    public void ChangeToWaitBounsDilaoUIInfoSenceEffect()
    {
        // The target dungeon's definition view is used instead of the bot view.
        SendUIState(dilaoInfoUI.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
        dilaoInfoUI.ClearDropList();
        dilaoInfoUI.InitDilao(dilaoInfoBot.targetDilao);
        waitEvent += dilaoInfoUI.WaitShowLogic;
        waitEventState = 2;
    }

    /// <summary>
    /// 获得迪牢图标时可以点击进入迪牢挑战界面
    /// </summary>
    /// <param name="p_DilaoName"></param>
    public void ClickDilaoButton(string p_DilaoName)
    {
        // Finds the first dungeon definition with this name. The quest-mark manager gets first
        // chance to handle the click, and only when it returns false does the info panel open.
        foreach (DilaoDef p_DilaoDef in DilaoConfig.defs.Values)
        {
            if (m_OneLevelUI != null)
            {
                return;
            }
            if (p_DilaoDef.name == p_DilaoName)
            {
                tempDilaoDef = DilaoConfig.GetDefinition(p_DilaoDef.id);
                // The definition is stored before asking the quest-mark manager, so tempDilaoDef
                // holds it in either case.
                if (GameSetting.uiManager.questMarkManager.ClickDilaoFindQuestMark(tempDilaoDef.id) == true)
                {
                }
                else
                {
                    loadingManager.StartLoadingEffect(ChangeToDilaoUIInfoSenceEffect);
                }
                return;
            }
        }
    }
    #endregion

    #region 坐标获取
    /// <summary>
    /// 获取当前场景的摄影机 
    /// </summary>
    /// <returns></returns>
    public Camera GetActiveCamera()
    {
        // Checks cameras in a fixed order (village, wild map, mine, forest) and returns the first
        // enabled one, or null when none is enabled.
        if (GameSetting.gameManager.senceManager.m_VillageCamera.enabled == true)
        {
            return GameSetting.gameManager.senceManager.m_VillageCamera;
        }
        else if (GameSetting.gameManager.yewaiCamera.enabled == true)
        {
            return GameSetting.gameManager.yewaiCamera;
        }
        else if (GameSetting.gameManager.senceManager.m_MineCamera.enabled == true)
        {
            return GameSetting.gameManager.senceManager.m_MineCamera;
        }
        else if (GameSetting.gameManager.senceManager.m_ForestCamera.enabled == true)
        {
            return GameSetting.gameManager.senceManager.m_ForestCamera;
        }

        return null;
    }

    /// <summary>
    /// Projects a world object through the active scene camera to screen space, then into the UI
    /// camera's world space. Zero is returned when either camera is missing.
    /// </summary>
    public Vector3 WorldToNgui(GameObject worldObject)
    {
        Camera worldCamera = GetActiveCamera();
        Camera nguiCamera = m_UICamera;
        if (worldCamera == null || nguiCamera == null)
        {
            return Vector3.zero;
        }
        Vector3 tempVec;
        tempVec = worldCamera.WorldToScreenPoint(worldObject.transform.position);
        // A fixed depth of 1 in front of the UI camera is used for the screen-to-world step.
        tempVec.z = 1;
        tempVec = nguiCamera.ScreenToWorldPoint(tempVec);
        return tempVec;
    }

    /// <summary>
    /// The reverse projection always goes through m_MainCamera, whichever scene camera is active.
    /// The object is also kept in testObj for TestPosVaule.
    /// </summary>
    public Vector3 NguiToWorld(GameObject nguiObject)
    {
        Camera worldCamera = m_MainCamera;
        Camera nguiCamera = m_UICamera;
        if (worldCamera == null || nguiCamera == null)
        {
            return Vector3.zero;
        }
        Vector3 tempVec;
        tempVec = nguiCamera.WorldToScreenPoint(nguiObject.transform.position);
        tempVec.z = 1;
        tempVec = worldCamera.ScreenToWorldPoint(tempVec);
        testObj = nguiObject;
        return tempVec;
    }

    /// <summary>
    /// Uses GUILayout, so it only draws when called during OnGUI. It prints the last NguiToWorld
    /// object's screen point and the resulting world point with y forced to 0.
    /// </summary>
    public void TestPosVaule(string ss)
    {
        Camera worldCamera = m_MainCamera;
        Camera nguiCamera = m_UICamera;
        if (worldCamera == null || nguiCamera == null || testObj == null)
        {
            return;
        }
        Vector3 tempVec;
        tempVec = nguiCamera.WorldToScreenPoint(testObj.transform.position);
        tempVec.z = 1;
        GUILayout.Label("Pos1:" + tempVec);
        tempVec = worldCamera.ScreenToWorldPoint(tempVec);
        tempVec.y = 0;
        GUILayout.Label("Pos2:" + tempVec);
    }
    #endregion

    #region 奖励队列
    /// <summary>
    /// 把小人的奖励添加进奖励队列
    /// </summary>
    public void AddWaitBounsList(string p_HeroID, BounsInfo l_DropInfo)
    {
        // Rewards are keyed by hero ID, so a second reward for a hero still queued is logged and
        // dropped.
        if (waitBounsDict.ContainsKey(p_HeroID) == false)
        {
            waitBounsDict.Add(p_HeroID, l_DropInfo);
        }
        else
        {
            Debug.LogError("waitBounsDict is Error!!");
        }
    }

    /// <summary>
    /// 检查奖励队列是否为空,当空闲时显示待领取物品
    /// </summary>
    public void CheckWaitBounsList()
    {
        // Rewards open only while the village main camera is on, no panel occupies either slot,
        // and nothing is loading or scaling.
        if (GameSetting.gameManager.mainCamera.enabled == false ||
            this.m_OneLevelUI != null ||
            this.m_TwoLevelUI != null ||
            m_IsScaling == true || isLoading == true)
        {
            //界面不空闲
            return;
        }
        // Opens the reward panel for the first non-empty hero ID in dictionary order, setting its
        // drop key and count, then removes that entry.
        foreach (string p_HeroID in waitBounsDict.Keys)
        {
            if (string.IsNullOrEmpty(p_HeroID) == false)
            {

                SendUIState(heroBounsInfo.gameObject, EnumType.UILayerType.OneLevelUI, true, false);
                heroBounsInfo.Init(p_HeroID, waitBounsDict[p_HeroID].dropKey, null, "none");
                heroBounsInfo.GetItemByNum(waitBounsDict[p_HeroID].dropCount);
                waitBounsDict.Remove(p_HeroID);
                // Breaking out right after Remove is needed, because continuing to enumerate a
                // Dictionary after modifying it throws.
                break;
            }
        }
    }

    public bool CheckBouns()
    {
        // True, with a tip, while the reward panel occupies the one-level slot. Callers use it to
        // block navigation until the reward is collected.
        if (m_OneLevelUI != null && m_OneLevelUI.name == heroBounsInfo.name)
        {
            TanChuTip("请先收货战利品再跳转");
            return true;
        }
        return false;
    }
    #endregion

    #region 放大效果
    /// <summary>
    /// The strings passed to ScaleEffectManager.StartScaleEffect match these method names. Both
    /// clear m_IsScaling so that SendUIState and the click handlers accept input again.
    /// </summary>
    public void MaxScaleIsFinish()
    {
        m_IsScaling = false;
        m_CurrentScaleObject = null;
    }

    /// <summary>
    /// After a shrink finishes, the scaled object is deactivated and made transparent.
    /// </summary>
    public void MinScaleIsFinish()
    {
        m_IsScaling = false;
        SetObjectInvisible(m_CurrentScaleObject);
        m_CurrentScaleObject = null;
    }

    public void FakeShowCloseUI(Transform p_Tran, bool isOpen)
    {
        // Original positions are remembered by transform name, so two panels with the same name
        // share one entry.
        if (saveMoveObjDict == null)
        {
            saveMoveObjDict = new Dictionary<string, Vector3>();
        }
        if (p_Tran == null) return;

        // The position is stored only the first time, but the offset is added on every hide. From
        // (0,0,0), one hide gives (2000,5000,0) and a second gives (4000,10000,0); showing
        // restores (0,0,0).
        if (isOpen == false)
        {
            if (!saveMoveObjDict.ContainsKey(p_Tran.name))
            {
                saveMoveObjDict.Add(p_Tran.name, p_Tran.localPosition);
            }
            p_Tran.localPosition += AddPos;
        }
        else
        {
            // Showing activates the panel with full alpha and scale, and moves it back only if a
            // position was stored.
            SetObjectVisible(p_Tran.gameObject);
            if (saveMoveObjDict.ContainsKey(p_Tran.name))
            {
                p_Tran.localPosition = saveMoveObjDict[p_Tran.name];
            }
        }
    }

    /// <summary>
    /// 更新村庄名字
    /// </summary>
    public void UpdateVillageName()
    {
        // Refreshes the village title in the wild-map logic and the title bar label from
        // PlayerData.cunName, skipping any part that is missing.
        if (GameSetting.gameManager.yewaiManager != null && GameSetting.gameManager.yewaiManager.m_VillageLogic != null)
        {
            GameSetting.gameManager.yewaiManager.m_VillageLogic.UpdateTitleName();
        }
        if (gameTitle != null && gameTitle.villageLabel != null && gameTitle.villageLabel.GetComponent<UILabel>() != null)
        {
            gameTitle.villageLabel.GetComponent<UILabel>().text = PlayerData.cunName;
        }
    }

    /// <summary>
    /// 更新用户名
    /// </summary>
    public void UpdatePlayerName()
    {
    }

    #endregion

    #region UI显示方式

    /// <summary>
    /// 注册UI显示方式,在编辑器中指定
    /// </summary>
    void UIShowTypeRegister(Transform p_RegisterUI, UIShowType p_RegisterType)
    {
        // The first registration for a name wins, so calling FirstInit or Init a second time does
        // not change a panel's show type.
        if (uiShowTypeDict == null)
        {
            uiShowTypeDict = new Dictionary<string, UIShowType>();
        }
        if (!uiShowTypeDict.ContainsKey(p_RegisterUI.name))
        {
            uiShowTypeDict.Add(p_RegisterUI.name, p_RegisterType);
        }
    }

    /// <summary>
    /// 根据物体获取注册的UI显示方式
    /// </summary>
    UIShowType GetUIShowType(Transform p_UITran)
    {
        // Unregistered panels, or lookups made before any registration, fall back to NoEffect.
        if (uiShowTypeDict == null)
        {
            return UIShowType.NoEffect;
        }
        if (uiShowTypeDict.ContainsKey(p_UITran.name))
        {
            return uiShowTypeDict[p_UITran.name];
        }
        return UIShowType.NoEffect;
    }
    #endregion

    /// <summary>
    /// 切换到指定摄影机
    /// </summary>
    /// <param name="p_ChangeType"></param>
    public void ChangeNpcCamera(string p_ChangeType)
    {
        // Each mode sets which cameras render. "shop" and "hotel" enable only their NPC camera,
        // "other" and "effect" enable the UI NPC camera, and "village" enables the main camera.
        // The effect camera is enabled in every valid mode.
        if (p_ChangeType == "shop")
        {
            m_MainCamera.enabled = false;
            m_ShopNpcCamera.enabled = true;
            m_UINpcCamera.enabled = false;
            m_EffectCamera.enabled = true;
            m_HotelNpcCamera.enabled = false;
        }
        else if (p_ChangeType == "hotel")
        {
            m_MainCamera.enabled = false;
            m_ShopNpcCamera.enabled = false;
            m_UINpcCamera.enabled = false;
            m_EffectCamera.enabled = true;
            m_HotelNpcCamera.enabled = true;
        }
        else if (p_ChangeType == "all")
        {
            // "all" leaves the main camera as it was.
            m_ShopNpcCamera.enabled = false;
            m_UINpcCamera.enabled = true;
            m_HotelNpcCamera.enabled = false;
            m_EffectCamera.enabled = true;
        }
        else if (p_ChangeType == "effect")
        {
            m_MainCamera.enabled = false;
            m_ShopNpcCamera.enabled = false;
            m_UINpcCamera.enabled = true;
            m_HotelNpcCamera.enabled = false;
            m_EffectCamera.enabled = true;
        }
        else if (p_ChangeType == "village")
        {
            m_MainCamera.enabled = true;
            m_ShopNpcCamera.enabled = false;
            m_UINpcCamera.enabled = false;
            m_EffectCamera.enabled = true;
            m_HotelNpcCamera.enabled = false;
        }
        else if (p_ChangeType == "other")
        {
            m_MainCamera.enabled = false;
            m_ShopNpcCamera.enabled = false;
            m_UINpcCamera.enabled = true;
            m_EffectCamera.enabled = true;
            m_HotelNpcCamera.enabled = false;
        }
        else
        {
            // Any other mode name is logged and no camera changes.
            Debug.LogError("ChangeNpcCamera Error:" + p_ChangeType);
            return;
        }
    }
    /// <summary>
    /// Finds and initialises the mine, forest, hotel, crafting, common and work UIs. It has to run
    /// before Init, which registers show types on several of these references.
    /// </summary>
    public void FirstInit()
    {
        kuangLogic = transform.FindChild("KuangPanel").GetComponent<ForestLogic>();
        if (kuangLogic == null)
        {
            Debug.LogError("can not find KuangPanel");
        }
        forestLogic = transform.FindChild("ForestPanel").GetComponent<ForestLogic>();
        if (forestLogic == null)
        {
            Debug.LogError("can not find forestLogic");
        }
        hotelManager = transform.FindChild("HotelPanel").GetComponent<HotelManager>();
        if (hotelManager == null)
        {
            Debug.LogError("can not find hotelManager");
        }
        zhizaoUI = transform.FindChild("ZhizaoUI").GetComponent<ZhizaoUI>();
        if (zhizaoUI == null)
        {
            Debug.LogError("can not find zhizaoUI");
        }
        lianjinZhizaoUI = transform.FindChild("LianJinZhizaoUI").GetComponent<ZhizaoUI>();
        if (lianjinZhizaoUI == null)
        {
            Debug.LogError("can not find LianJinZhizaoUI");
        }
        commonUIManager = transform.FindChild("CommonUIRoot").GetComponent<CommonUIManager>();
        if (commonUIManager == null)
        {
            Debug.LogError("can not find CommonUIRoot");
        }
        workUIManger = transform.FindChild("WorkUIRoot").GetComponent<WorkUIManager>();
        if (workUIManger == null)
        {
            Debug.LogError("can not find workUIManger");
        }

        dilaoInfoUI = transform.FindChild("DilaoInfoPanel").GetComponent<DilaoInfoUI>();
        if (dilaoInfoUI == null)
        {
            Debug.LogError("can not find dilaoUI");
        }

        // Both crafting UIs are deactivated right after initialising, so they start hidden.
        kuangLogic.Init();
        forestLogic.Init();
        hotelManager.Init();
        zhizaoUI.Init();
        zhizaoUI.gameObject.SetActive(false);
        lianjinZhizaoUI.Init();
        lianjinZhizaoUI.gameObject.SetActive(false);
        commonUIManager.Init();
        workUIManger.Init();

        dilaoInfoUI.InitDilao(null);
        //各个ui的开关方式
        UIShowTypeRegister(dilaoInfoUI.transform, dilaoInfoShowType);
        // The common confirm dialog is registered by its own transform rather than the common UI
        // root.
        UIShowTypeRegister(commonUIManager.commonConfirmUI.transform, commonUIShowType);
        UIShowTypeRegister(workUIManger.transform, workUIShowType);
    }

    /// <summary>
    /// 迪牢信息面板是否打开
    /// </summary>
    /// <returns></returns>
    public bool IsShowDilaoInfo()
    {
        // True only while the dungeon info panel occupies the one-level slot.
        if (m_OneLevelUI != null && m_OneLevelUI.name == "DilaoInfoPanel")
        {
            return true;
        }

        return false;
    }


    //重置当前UI资源消耗
    public void ResetAllUICost()
    {
        // Before Init nothing is reset. Afterwards the mine and forest costs and the deal stock
        // are refreshed.
        if (isInit == false)
        {
            return;
        }
        forestLogic.ResetKuangCost();
        kuangLogic.ResetKuangCost();
        dealManager.ResetCangku();
    }

    public void GemNoEnough()
    {
        // Shows a confirm dialog whose accept handler sends the player to the market.
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(LanguageConfig.GetLanguageDefText("gemNoEnoughJumpMarket"), ClickGemEnoughLogic, null);
    }

    public void ClickGemEnoughLogic(GameObject button)
    {
        // Closes the current layer with the default effect and then loads the market.
        ReturnUI(null, string.Empty, false);
        loadingManager.StartLoadingEffect(ChangeToMarketEffect);
    }

    /// <summary>
    /// 退出游戏显示
    /// </summary>
    public void ShowExitUI()
    {
        // Two platform types hand the exit to their own SDK; the second needs the Android
        // listener's Java object and shows a toast when it is still null. Other platforms show a
        // confirm dialog that quits or dismisses the exit tip.
        if (GameSetting.gameManager.platformType == PlatformType.UC)
        {
            SDKUnityCore.exitSDK();
        }
        else if (GameSetting.gameManager.platformType == PlatformType.Baidu)
        {
            // The SDK exit call is queued on the Android UI thread through the listener's Java
            // object.
            AndroidJavaObject jo = null;
            if (GameSetting.uiManager.androidAdListener.jo == null)
            {
                toastText("模块初始化未完成");
                return;
            }
            else
            {
                jo = GameSetting.uiManager.androidAdListener.jo;
            }

            jo.Call("runOnUiThread", new AndroidJavaRunnable(delegate()
            {
                using (AndroidJavaClass p_AndroidJavaClass = new AndroidJavaClass("com.Smeltery.HeroVillage.BaiduSDK"))
                {
                    p_AndroidJavaClass.CallStatic("ExitBaidu");
                }
            }));
        }
        else
        {
            // Accepting quits the application; cancelling hides the game menu's exit tip.
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(LanguageConfig.GetLanguageDefText("exitUIText"), ClickExitLogic, ReturnExitLogic);
            gameMenu.ShowCloseExitGameTip2(true);
        }
    }

    void ClickExitLogic(GameObject p_Obj)
    {
        Application.Quit();
    }

    void ReturnExitLogic(GameObject p_Obj)
    {
        gameMenu.ShowCloseExitGameTip(false);
    }

    /// <summary>
    /// 是否可以ios点击广告
    /// </summary>
    /// <returns></returns>
    public bool GetCanShowIosClickAd()
    {
        // Evaluated as A || (B && C): it fails without successful web time, or when specialParam1
        // is not 3 and the saved market unlock level is at least 1.
        if (GameManager.m_WebTimeState != "success" || 
            AppStore.specialParam1 != 3 && PlayerPrefs.GetInt(MarketManager.SAVEKEY_MarketUnlockLevel) >= 1)
        {
            return false;
        }

        // Allowed only when a saved click time exists and the current system time is past it; with
        // no saved time the result is false.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("IOSClickAdTime")) == false)
        {
            long time = long.Parse(PlayerPrefs.GetString("IOSClickAdTime"));
            if (GameSetting.GetSystemTime() > time)
            {
                return true;
            }
        }
        return false;
    }

    public void CheckIosClickAd()
    {
        // Fires at most once per listener permission. It saves the current time as the new
        // threshold and calls the listener's click-ad handler after half a second.
        if (androidAdListener != null && androidAdListener.m_CanShowIosClickAd == true && GetCanShowIosClickAd() == true)
        {
            androidAdListener.m_CanShowIosClickAd = false;
            PlayerPrefs.SetString("IOSClickAdTime", GameSetting.GetSystemTime().ToString());
            TimerEventManager.AddEventTimer(0.5f, androidAdListener.onIosClickAd);
        }
    }
}
