/*
 * Drives the game's startup and holds the shared runtime state for heroes and dungeon expeditions.
 * Awake finds scene objects and creates the lists. Update then walks a timed chain of startup
 * steps (UI menu, data and config load, hero creation, game logic), and after that ticks
 * PlayerData, GameLogic, UI, scene, sound and every running expedition each frame. Heroes are
 * rebuilt from PlayerPrefs keys according to their saved state and sorted into village,
 * exploration and working profile lists. Expeditions live in maoxianDict and, while running, in
 * dilaoMaoxianUpdateList. Crafting with a gem top-up, dungeon team matching and many lookups act
 * on that shared state, and static helpers fetch network time and load the CSV config tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.json;
using cn.bmob.tools;
using static EnumType;

/// <summary>
/// GameSetting.gameManager points to this component once Awake has run, and much of the static code
/// here reaches the instance through it; it expects a UIManager child and a BmobUnity component on
/// the same GameObject.
/// </summary>
public class GameManager : MonoBehaviour
{
    public UIAtlas TitleAtlas;
    public UIAtlas ItemAtlas;
    public UIAtlas BackAtlas;

    /// <summary>
    /// Stays null until Update reaches step1.5, which fetches it from the UIManager child and also
    /// stores it in GameSetting.uiManager; code that runs before that step must not use it.
    /// </summary>
    [HideInInspector]
    public UIManager uiManager;

    [HideInInspector]
    public Camera mainCamera;
    [HideInInspector]
    public Camera yewaiCamera;
    [HideInInspector]
    public GameObject yewaiRoot;
    [HideInInspector]
    public Camera yewaiCloudCamera;

    [HideInInspector]
    public SenceManager senceManager;
    [HideInInspector]
    public ColorChangeManager colorChangeManager;

    [HideInInspector]
    public YewaiSceneManager yewaiManager;
    [HideInInspector]
    public GameLogic gameLogic;
    [HideInInspector]
    public RayTest RayTest;

    [HideInInspector]
    public SoundManager soundManager;

    /// <summary>
    /// Generic hero container prefab loaded in Awake; CreateHero clones it when a hero has no
    /// prefab of its own with the world suffix.
    /// </summary>
    GameObject m_HeroParentPrefab;
    private GameObject heroRoot;
    [HideInInspector]
    public List<BuildingProfile> m_BuildingProfileList;
    /// <summary>
    /// Profiles of heroes idle in the village, the pool StartDilaoMatch draws teams from;
    /// CreateHero fills it for heroes with no active saved state, and the move methods below shift
    /// entries between it and m_TanxianHeroProfileList.
    /// </summary>
    [HideInInspector]
    public List<HeroProfile> m_InVillageHeroProfileList;
    /// <summary>
    /// Profiles of heroes that CreateHero finds exploring, in a dungeon, waiting for rewards,
    /// waiting for the hotel or still resting.
    /// </summary>
    [HideInInspector]
    public List<HeroProfile> m_TanxianHeroProfileList;
    [HideInInspector]
    public List<HeroProfile> m_WorkingHeroProfileList;
    /// <summary>
    /// Every spawned hero bot in creation order; a bot's layerIndex is its 1-based position here at
    /// creation time, and most by-ID lookups in this class scan this list.
    /// </summary>
    [HideInInspector]
    public List<MineBotAI> m_HeroBotList;
    [HideInInspector]
    public List<GameObject> battleEffectList;//战斗特效

    /// <summary>
    /// Entries are added once each when InitHeroBot restores them, and are taken out through
    /// RemoveUpdateMaoxianInfo.
    /// </summary>
    [HideInInspector]
    public List<DilaoMaoxianInfo> dilaoMaoxianUpdateList;//地牢冒险队列
    /// <summary>
    /// Built once in Init for every non-YeWai dungeon before any hero is created, because
    /// CreateHero and InitHeroBot index into it by dungeon name.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, DilaoMaoxianInfo> maoxianDict;//地牢信息表
    /// <summary>
    /// Set by StartDilaoConfimLogic to the entry of the dungeon whose team was just confirmed.
    /// </summary>
    [HideInInspector]
    public DilaoMaoxianInfo currentMaoxian;//当前正在冒险的地牢信息
    [HideInInspector]
    public bool hasWaitMaoxian;//是否有可以冒险的队伍，防止重复点击
    [HideInInspector]
    public NpcAnimManager npcAnimManager;

    /// <summary>
    /// Startup step label that Update advances through step1, step1.5, step2, step3 and over; once
    /// it reads over, the step chain never runs again.
    /// </summary>
    [HideInInspector]
    public string isInitState = "step1";

    /// <summary>
    /// Seconds each startup step waits in Update; set to -1 after the last step so no step
    /// condition can hold again.
    /// </summary>
    private float needWait = 0.5f;

    public PlatformType platformType;
    public AdType adType;

    /// <summary>
    /// Raised by RemoveUpdateMaoxianInfo after it removes an expedition, telling Update to leave
    /// its expedition loop for this frame.
    /// </summary>
    [HideInInspector]
    private bool returnUpdate = false;

    public int ChangeGameTime = -1;
    public DilaoDef newUnlockYewaiDilao;

    /// <summary>
    /// Seconds accumulated in Update since the last startup step; the steps reset it to 0, or to -1
    /// after step1 for a longer pause.
    /// </summary>
    private float activeWaitTime = 0f;
    /// <summary>
    /// When set and running in the editor, Init wipes all PlayerPrefs before any save is read.
    /// </summary>
    public bool StartClearData = false;
    public bool DebugMode = false;
    /// <summary>
    /// BmobUnity component cached by InitBmob from this same GameObject.
    /// </summary>
    public static BmobUnity bMobUnity;
    [HideInInspector]
    public static DateTime webTime;
    /// <summary>
    /// Server time minus device time, in the unit GameSetting.GetDataTimeSecond returns; written by
    /// the web-time parsers together with the webPlusTime pref.
    /// </summary>
    [HideInInspector]
    public static long webPlusTime;
    public static LanguageType useLanguageType;

    public int GameVersion = 0;

    public int[] DebugDilaoCompleteID;
    public int[] DebugDilaoCompleteCount;
    public int[] DebugEventCompleteList;

    /// <summary>
    /// Last visibility requested through SetBattleEffectActive; starts true.
    /// </summary>
    [HideInInspector]
    public bool l_BattleEffectActive = true;

    /// <summary>
    /// Team-join messages queued by StartDilaoConfimLogic and shown, then cleared, by
    /// MaoxianReturnMessageEffect; created on first use.
    /// </summary>
    private List<string> maoxianMessageList;

    /// <summary>
    /// Sets up the scene references that Update's startup steps rely on. Bmob is registered first,
    /// the language is read before GameSetting.Init, and GameSetting.gameManager is set so static
    /// code can reach this instance. Then the hero lists, the expedition dictionary and the update
    /// list are created, and scene objects are found by fixed names; a renamed object makes Find
    /// return null and the following GetComponent throw. All three cameras start disabled, and
    /// Update switches mainCamera back on in its first frame.
    /// </summary>
    private void Awake()
    {
        try
        {
            // The UIManager child must start inactive because Update activates it itself in
            // step1.5 after InitGameMenu; finding it active only produces an error log, and the
            // try keeps a failing lookup from stopping Awake.
            if (transform.Find("UIManager") != null && transform.Find("UIManager").gameObject.activeSelf == true)
            {
                Debug.LogError("UIMANAGER需要隐藏！！！");
            }
        }
        catch
        {
            Debug.LogError("检查出错");
        }
        
        InitBmob();

        CheckVersionNeedClearData();
        //检查语言  
		CheckLanguage();
        
        //载入数据
        GameSetting.Init();
        GameSetting.gameManager = this;

        m_BuildingProfileList = new List<BuildingProfile>();

        m_InVillageHeroProfileList = new List<HeroProfile>();
        m_TanxianHeroProfileList = new List<HeroProfile>();
        m_WorkingHeroProfileList = new List<HeroProfile>();
        m_HeroBotList = new List<MineBotAI>();

        m_HeroParentPrefab = Resources.Load("Prefab/HeroParent") as GameObject;

        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        RayTest = mainCamera.transform.GetComponent<RayTest>();

        soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();

        mainCamera.enabled = false;

        yewaiRoot = GameObject.Find("YewaiRoot");
        yewaiCamera = GameObject.Find("YewaiCamera").GetComponent<Camera>();

        heroRoot = GameObject.Find("HeroRoot");

        senceManager = GameObject.Find("SenceManager").GetComponent<SenceManager>();
        colorChangeManager = senceManager.GetComponent<ColorChangeManager>();
        // Called with an empty string here, and again with noCloud in FirstInitUImanager once the
        // NPCs exist.
        colorChangeManager.CheckChangeColor(string.Empty);

        yewaiManager = yewaiRoot.transform.Find("YewaiManager").GetComponent<YewaiSceneManager>();

        maoxianDict = new Dictionary<string, DilaoMaoxianInfo>();

        dilaoMaoxianUpdateList = new List<DilaoMaoxianInfo>();

        // The cloud camera is handed out by YewaiSceneManager, so yewaiManager has to be resolved
        // first.
        yewaiCloudCamera = yewaiManager.GetCloudCamera();
        yewaiCloudCamera.enabled = false;
        yewaiCamera.enabled = false;

        // These two unlock flags are rewritten to 1 on every launch, whatever value was saved.
        PlayerPrefs.SetInt("HeroUnlocknpc_001", 1);
        PlayerPrefs.SetInt("HeroUnlocknpc_002", 1);
    }

    /// <summary>
    /// GetHeroSleepTime scales this base by the hero's tired points, tiredRate percent, the hotel
    /// rate, the saved reduction and a level factor.
    /// </summary>
    public static int HEROSLEEP_TIME = 200;  //一个疲劳值都多少时间进行恢复
    /// <summary>
    /// Outcome of the last web-time request: empty before any attempt, then failure or success;
    /// IosGetWebTIme polls it for success.
    /// </summary>
    [HideInInspector]
    public static string m_WebTimeState = string.Empty;

    /// <summary>
    /// Routes Bmob debug output to Unity's print at the most verbose TRACE level and caches the
    /// BmobUnity component, which must sit on this same GameObject.
    /// </summary>
    public void InitBmob()
    {
        BmobDebug.Register(print);
        BmobDebug.level = BmobDebug.Level.TRACE;
        bMobUnity = gameObject.GetComponent<cn.bmob.api.BmobUnity>();
    }

    /// <summary>
    /// Reads server time from a JSON-like text and records it as webTime plus the
    /// server-minus-device offset. The value starts right after the timesec key. For the text
    /// {"timesec":123}, IndexOf returns 2, and skipping the seven key letters plus the closing
    /// quote and colon gives index 11, where 123 begins. Only plain digits are accepted, and they
    /// are added as seconds to the epoch DateTime built below. Any exception is caught and only
    /// logged.
    /// </summary>
    public static void GetIosWebTime(string p_Text)
    {
        try
        {

            //解析的字符串    
            string str = p_Text;
            //定义要查询的单词    
            string word = "timesec";
            //查询str中的"word"    
            int i = str.IndexOf(word);
            // A missing key marks the attempt as failure and leaves webTime and webPlusTime as
            // they were.
            if (i < 0)
            {
                Debug.Log("Get Web Time Failure");
                m_WebTimeState = "failure";
            }
            else
            {
                //i+len(word)是指word结尾的下标值再+2是冒号后的下标值    
                i = i + word.Length + 2;
                // Every character after the value start is kept except closing braces, so the
                // value must run to the end of the text; a trailing comma or another key leaves
                // IsNumber false, and nothing is stored.
                string l_TimeStr = string.Empty;

                //输出返回i    
                for (int m = i; m < str.Length; m++) //一般的查询次数n=文本内容.length    
                {
                    //相当于String的charAt()    
                    if (str.ToCharArray()[m] != '}')
                    {
                        l_TimeStr += str.ToCharArray()[m];
                    }
                }

                if (IsNumber(l_TimeStr))
                {
                    DateTime targetTime = new DateTime(1970, 1, 1);
                    targetTime = targetTime.AddSeconds(Convert.ToDouble(l_TimeStr));
                    webTime = targetTime;
                    m_WebTimeState = "success";

                    // The offset is the difference of the two GetDataTimeSecond results, so a
                    // server 30 units ahead of the device stores 30; it is also persisted as a
                    // string under the webPlusTime pref.
                    webPlusTime = GameSetting.GetDataTimeSecond(targetTime.Ticks) - GameSetting.GetDataTimeSecond(DateTime.Now.Ticks);
                    // The debug overlay line is added only when a UIManager exists with
                    // ShowDebugMessage on, because this can run before startup step1.5 has set
                    // GameSetting.uiManager.
                    if (GameSetting.uiManager != null && GameSetting.uiManager.ShowDebugMessage)
                    {
                        GameSetting.uiManager.AddOnguiList("iosWebTime", "day:" + targetTime.Day + " min:" + targetTime.Minute + " second:" + targetTime.Second);
                    }
                    PlayerPrefs.SetString("webPlusTime", webPlusTime.ToString());
                }
            }
        }
        catch
        {
            Debug.LogError("获取时间出错");
        }
    }

    /// <summary>
    /// Calls AppStore.DidGetWebTime and then polls m_WebTimeState every half second. l_Time grows
    /// by 0.5 on each pass. Passes at 0.5 through 5.0 each wait 0.5 seconds, and the pass that
    /// reaches 5.5 sets it to 11 to end the loop. The wait therefore lasts about 5 seconds at most,
    /// and ends sooner once the state reads success. Results are read from webTime and
    /// m_WebTimeState, not returned.
    /// </summary>
    IEnumerator IosGetWebTIme()
    {
        float l_Time = 0;

        AppStore.DidGetWebTime();
        while (l_Time < 10 && m_WebTimeState != "success")
        {
            Debug.Log("while " + Time.time);
            l_Time += 0.5f;
            if (l_Time > 5.0f)
            {
                l_Time = 11;
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    /// <summary>
    /// Started from Update by the A key when DebugMode is on. The response body, minus its first
    /// two characters, is logged and handed to GetIosWebTime; an empty body or one under 10
    /// characters counts as failure.
    /// </summary>
    static IEnumerator GetWebTimeTest()
    {
        WWW www = new WWW("https://www.immomo.com/login?action=captcha");
        yield return www;

        if (string.IsNullOrEmpty(www.text) || www.text.Length < 10)
        {
            Debug.Log("Get Web Time Failure");
            m_WebTimeState = "failure";
        }
        else
        {
            string timeStr = www.text.Substring(2);

            Debug.LogError(timeStr);

            GetIosWebTime(timeStr);
        }
    }

    static IEnumerator GetWebTime2()
    {
        WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
        yield return www;
        if (string.IsNullOrEmpty(www.text) || www.text.Length < 10)
        {
            Debug.Log("Get Web Time Failure");
            m_WebTimeState = "failure";
        }
        else
        {
            string timeStr = www.text.Substring(2);
            DateTime time = DateTime.MinValue;
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            time = startTime.AddMilliseconds(System.Convert.ToDouble(timeStr));
            webTime = time;
            m_WebTimeState = "success";
            webPlusTime = GameSetting.GetDataTimeSecond(time.Ticks) - GameSetting.GetDataTimeSecond(DateTime.Now.Ticks);
            PlayerPrefs.SetString("webPlusTime", webPlusTime.ToString());
        }
    }

    /// <summary>
    /// Coroutine that applies the same timesec parsing as GetIosWebTime to the response body minus
    /// its first two characters. It stores webTime, the offset and the pref in the same way, but
    /// writes no debug overlay and has no exception handler around the parse.
    /// </summary>
    public static IEnumerator GetWebTime()
    {
        WWW www = new WWW("https://www.immomo.com/login?action=captcha");
        yield return www;
        if (string.IsNullOrEmpty(www.text) || www.text.Length < 10)
        {
            Debug.Log("Get Web Time Failure");
            m_WebTimeState = "failure";
        }
        else
        {
            //解析的字符串    
            string str = www.text.Substring(2);

            //定义要查询的单词    
            string word = "timesec";
            //查询str中的"word"    
            int i = str.IndexOf(word);

            // Missing key: the state becomes failure and the previous webTime stays.
            if (i < 0)
            {
                Debug.Log("Get Web Time Failure");
                m_WebTimeState = "failure";
            }
            else
            {
                //i+len(word)是指word结尾的下标值再+2是冒号后的下标值    
                i = i + word.Length + 2;
                string l_TimeStr = string.Empty;

                //输出返回i    
                for (int m = i; m < str.Length; m++) //一般的查询次数n=文本内容.length    
                {
                    //相当于String的charAt()    
                    if (str.ToCharArray()[m] != '}')
                    {
                        l_TimeStr += str.ToCharArray()[m];
                    }
                }

                if (IsNumber(l_TimeStr))
                {
                    DateTime targetTime = new DateTime(1970, 1, 1);

                    targetTime = targetTime.AddSeconds(Convert.ToDouble(l_TimeStr));
                    webTime = targetTime;
                    m_WebTimeState = "success";

                    webPlusTime = GameSetting.GetDataTimeSecond(targetTime.Ticks) - GameSetting.GetDataTimeSecond(DateTime.Now.Ticks);
                    PlayerPrefs.SetString("webPlusTime", webPlusTime.ToString());
                }
            }
        }
    }

    /// <summary>
    /// True only if every character is an ASCII digit 0 to 9, so signs, decimal points and spaces
    /// fail; an empty string passes because the loop never runs, and a null argument throws on
    /// str.Length.
    /// </summary>
    public static bool IsNumber(string str)
    {
        char[] c = new char[str.Length];
        c = str.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            if (!(c[i] >= '0' && c[i] <= '9'))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Maps the languageState pref to useLanguageType. A missing or empty value writes chinese and
    /// selects Chinese, chinese and english map directly, and any other value only logs, leaving
    /// useLanguageType as it was. Runs in Awake and again at the end of LoadAllCsvConfig.
    /// </summary>
    public static void CheckLanguage()
    {
        string l_TargetLanguage = PlayerPrefs.GetString("languageState");
		if (string.IsNullOrEmpty (l_TargetLanguage)) {
            PlayerPrefs.SetString("languageState", "chinese");
			useLanguageType = LanguageType.Chinese;
		} else {
			
			if(l_TargetLanguage == "chinese"){
				useLanguageType = LanguageType.Chinese;
			}else if(l_TargetLanguage == "english"){
				useLanguageType = LanguageType.English;
			}else{
				Debug.LogError("语言识别出错：" + l_TargetLanguage);
			}
		}
    }

    private void CheckVersionNeedClearData()
    {
        
    }

	// Use this for initialization
	void Start () {
	}

    void OnGUI()
    {

    }

    /// <summary>
    /// Loads a resource by its bare name, then under Config/, and parses its text as CSV into a
    /// TableData stored in ConfigDataConllection.configs under the bare name, replacing any earlier
    /// table. If neither path exists, it logs and shows the error 1004 dialog, which needs
    /// GameSetting.uiManager; startup step1.5 sets that before Init calls LoadAllConfig.
    /// </summary>
    static void InitTabelData(string name)
    {
        UnityEngine.Object data = Resources.Load(name);
        if (data == null)
        {
            data = Resources.Load("Config/" + name);
            if (data == null)
            {
                Debug.LogError("can not find table data " + name);
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("发生错误!错误代码1004.请记住此代码并报告相关人员!", null);
                return;
            }
        }

        TableData table = CSVProvider.CSVStringToTableData(data.ToString(), false);

        ConfigDataConllection.configs[name] = table;
    }

    /// <summary>
    /// While startup is unfinished, advances at most one step per frame once activeWaitTime exceeds
    /// needWait, then ticks the game systems and running expeditions every frame. With needWait at
    /// 0.5, step1 fires after about 0.5 seconds and sets activeWaitTime to -1, so step1.5 fires
    /// about 1.5 seconds later, near 2.0 seconds; step2 follows near 2.5 and step3 near 3.0.
    /// PlayerData updates only once UIManager's own initState is over, and gameLogic and uiManager
    /// are skipped while still null.
    /// </summary>
    void Update()
    {
        if (isInitState != "over")
        {
            // step1: fetch the UIManager child, publish it through GameSetting and build its game
            // menu while the UI is still inactive.
            if (needWait > 0 && activeWaitTime > needWait && isInitState == "step1")
            {
                activeWaitTime = -1;
                isInitState = "step1.5";
                uiManager = transform.FindChild("UIManager").GetComponent<UIManager>();
                GameSetting.uiManager = uiManager;
                uiManager.InitGameMenu();
            }
            else if (needWait > 0 && activeWaitTime > needWait && isInitState == "step1.5")
            {
                // step1.5: show the UI in its init menu state and load config and save data
                // through Init.
                uiManager.gameMenu.menuState = "init";
                uiManager.gameObject.SetActive(true);
                activeWaitTime = 0;
                isInitState = "step2";
                Init();//第一步载入数据
            }
            else if (needWait > 0 && activeWaitTime > needWait && isInitState == "step2")
            {
                // step2: create every hero bot and restore saved states through
                // FirstInitUImanager.
                isInitState = "step3";
                needWait = 0.5f;
                activeWaitTime = 0;
                FirstInitUImanager();
            }
            else if (needWait > 0 && activeWaitTime > needWait && isInitState == "step3")
            {
                // step3: finish UI setup and create GameLogic; needWait becomes -1, which closes
                // the chain.
                isInitState = "over";
                needWait = -1;
                LastInitUImanager();
            }



            activeWaitTime += Time.deltaTime;

            // Awake left the main camera off; it is switched on here during the first startup
            // frame.
            if (!mainCamera.enabled)
            {
                mainCamera.enabled = true;
            }
        }

        if (uiManager != null && uiManager.initState == "over") {
			PlayerData.update ();
		}

		if (gameLogic != null)
		{
			gameLogic.Update();
		}

		if (uiManager != null)
		{
			uiManager.update();
		}

		senceManager.update();
		soundManager.update();

        GameSetting.UpdateChangeRandom();
       
		//桌上的英雄们
		if (dilaoMaoxianUpdateList != null && dilaoMaoxianUpdateList.Count > 0)
		{
            // RemoveUpdateMaoxianInfo removes entries from this list and raises returnUpdate. When
            // the flag is seen after an update call, the loop and the rest of this frame,
            // including the debug key check, stop at once, because continuing a foreach over a
            // modified List throws.
            foreach (DilaoMaoxianInfo info in dilaoMaoxianUpdateList)
			{
				info.update();
				if (returnUpdate)
				{
					returnUpdate = false;
					return;
				}
			}
		}

        // The A key starts a web-time test request only when CheckDebug reports DebugMode on.
        if (Input.GetKeyDown(KeyCode.A) && CheckDebug())
        {
            StartCoroutine(GetWebTimeTest());
        }
    }
    
    /// <summary>
    /// Loads config and save data and builds the dungeon and building state that hero creation
    /// depends on. Config is loaded before EventManager, PlayerData and SaveLoadData.LoadAllData
    /// run, and CheckVersionChangeCode adjusts the loaded prefs before any new-game items are
    /// granted. Update calls it once, in step1.5.
    /// </summary>
    private void Init()
    {
        // Editor-only wipe, done before any save is read, so the session starts as a new game.
        if (StartClearData && Application.isEditor)
		{
			PlayerPrefs.DeleteAll();
		}

        soundManager.Init();
		LoadAllConfig();

		EventManager.Init();
		PlayerData.Init();
		SaveLoadData.LoadAllData();

        CheckVersionChangeCode();

        // Any GamePregress value other than save counts as a new game and gets the starting
        // formulas, items, unlocked heroes and 1000 money; nothing in this block writes the save
        // marker.
        if (PlayerPrefs.GetString("GamePregress") != "save")
        {
            foreach (string itemID in GameSetting.UnlockItemFormularList)
            {
                PlayerData.AddItemFormulaKey(itemID.ToString());
            }

            foreach (ItemInfo addItem in GameSetting.InitAddItemList)
            {
                PlayerData.Additem(addItem.objectID, addItem.num);
            }


            foreach (string heroID in GameSetting.UnlickHeroList)
            {
                PlayerData.AddUnlockHeroID(heroID);
            }

            PlayerData.AddMoney(1000);
            //建造菜单与交易所商人：脚本中没有别处打开它们，新存档即开放
            PlayerPrefs.SetInt(GameButton.SAVEKEY_BUILD, 1);
            PlayerPrefs.SetString("DealNpc", "true");
        }

        DilaoMaoxianInfo info;
        // Creates one DilaoMaoxianInfo per non-YeWai dungeon, keyed by name, and Dictionary.Add
        // throws if two such dungeons share a name; heroes in YeWai dungeons load their own
        // expedition data in CreateHero instead.
        foreach (DilaoDef def in DilaoConfig.defs.Values)
        {
            if (def.dilaoType == DilaoType.YeWai) { }

            else
            {
                if (def == null)
                {
                    return;
                }

                info = new DilaoMaoxianInfo(def);

                maoxianDict.Add(def.name, info);
            }

        }

        BuildingProfile temprofile = null;
        // Each building gets a profile. show buildings are always show, build and update buildings
        // take their saved buildingDataState or noBuild when nothing is saved, and any other type
        // keeps whatever state the BuildingProfile constructor gives it.
        foreach (BuildingDef def in BuildingConfig.defs.Values)
        {

            temprofile = new BuildingProfile(def.id);

            if(temprofile.def.type == "show"){
                temprofile.buildingState = "show";
            }else if(temprofile.def.type == "build" || temprofile.def.type == "update"){
                if (string.IsNullOrEmpty(PlayerPrefs.GetString("buildingDataState" + def.id)))
                {
                    temprofile.buildingState = "noBuild";
                }
                else
                {
                    temprofile.buildingState = PlayerPrefs.GetString("buildingDataState" + def.id);
                }
            }
            m_BuildingProfileList.Add(temprofile);
        }

        // The village scene and field managers are initialised last, after the building profiles
        // and dungeon entries exist.
        senceManager.Init();
        yewaiManager.Init();
    }

    /// <summary>
    /// One-time migration guarded by the VersionChange916 pref. On first run with a non-zero bonus
    /// count, it clears the count and all three bonus item flags, takes back 3 gems if the first
    /// bonus item flag was set, empties ResetCodeKey and stores 2. On first run with no bonus
    /// count, it only stores 1. Any non-zero value skips both branches on later launches.
    /// </summary>
    private void CheckVersionChangeCode()
    {
        //第一次进入916
        if (PlayerPrefs.GetInt("VersionChange916") == 0 && PlayerPrefs.GetInt(SystemManager.BounsCountKey) != 0)
        {
            PlayerPrefs.SetInt(SystemManager.BounsCountKey, 0);

            if (PlayerPrefs.GetInt(SystemManager.BounsItemKey + "1") != 0)
            {
                PlayerData.AddGem(-3);
            }

            PlayerPrefs.SetInt(SystemManager.BounsItemKey + "1", 0);
            PlayerPrefs.SetInt(SystemManager.BounsItemKey + "2", 0);
            PlayerPrefs.SetInt(SystemManager.BounsItemKey + "3", 0);

            PlayerPrefs.SetString("ResetCodeKey", string.Empty);
            PlayerPrefs.SetInt("VersionChange916", 2);
        }
        else if (PlayerPrefs.GetInt("VersionChange916") == 0)
        {
            PlayerPrefs.SetInt("VersionChange916", 1);
        }
    }

	/// <summary>
	/// Startup step2: first UI init, then every hero bot is created and its saved state restored,
	/// then work bonus data is loaded, then NPC colours are set up. The heroes come after Init
	/// because CreateHero puts team members back into the maoxianDict entries built there.
	/// </summary>
	private void FirstInitUImanager()
	{
		uiManager.FirstInit ();

		//装载已招募英雄
		InitHeroBot();//检查是否有npc,并生成Npc

		SaveLoadData.LoadWorkBounsData();

        colorChangeManager.InitNpc();
        colorChangeManager.CheckChangeColor("noCloud");
	}

	/// <summary>
	/// Startup step3: full UI init, then a GameLogic bound to this manager, which Update ticks from
	/// then on; hasWaitMaoxian starts false.
	/// </summary>
	private void LastInitUImanager()
	{
		uiManager.Init();

		gameLogic = new GameLogic();
		gameLogic.gameManager = this;
		gameLogic.Init();

		hasWaitMaoxian = false;
	}

	/// <summary>
	/// Creates all hero bots, then resumes saved expeditions. The heroDataLoadState pref picks the
	/// source. init, or any positive heroDataCount, reads heroData0 up to count minus one and
	/// restores each bot's level, experience and gear through LoadHeroData. Empty or none creates
	/// one bot per unlocked hero ID. Any other value shows error 1003 and falls back to the
	/// unlocked IDs. The load state becomes wait as soon as the saved list is about to be read.
	/// </summary>
	public void InitHeroBot()
	{
		MineBotAI botai = null;

        int l_MaoxianHeroCount = 0;

		//检查需要载入的英雄数量
		if (PlayerPrefs.GetString("heroDataLoadState") == "init" || PlayerPrefs.GetInt("heroDataCount") > 0) {

			PlayerPrefs.SetString ("heroDataLoadState", "wait");
            
			//英雄数据存在加载
			int l_HeroDataCont = PlayerPrefs.GetInt ("heroDataCount");
			
			string l_HeroDataValue = string.Empty;
			// A zero count returns before the expedition loop below, so no expedition is resumed
			// on this path.
			if (l_HeroDataCont <= 0) {
				return;
			}else{
				for(int i = 0 ; i <= l_HeroDataCont - 1 ; i++){
					l_HeroDataValue = PlayerPrefs.GetString("heroData" + i.ToString ());

					botai = CreateHero(l_HeroDataValue);

                    if (botai != null)
                    {
                        LoadHeroData(botai.heroProfile, i);
                    }
				}
			}
		} else if (string.IsNullOrEmpty(PlayerPrefs.GetString("heroDataLoadState")) || PlayerPrefs.GetString("heroDataLoadState") == "none") {
			if (PlayerData.unlockHeroIDList.Count > 0) {		
				foreach (string heroTypeID in PlayerData.unlockHeroIDList) {
					CreateHero(heroTypeID.ToString());
				}
			}
		} else {
            Debug.LogError("数据错误:" + PlayerPrefs.GetString("heroDataLoadState"));
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("发生错误!错误代码1003.请记住此代码并报告相关人员!", null);
            if (PlayerData.unlockHeroIDList.Count > 0)
            {
                foreach (string heroTypeID in PlayerData.unlockHeroIDList)
                {
                    CreateHero(heroTypeID.ToString());
                }
            }
		}

		// A team expedition resumes only with exactly three heroes, a YeWai one with any number
		// above zero; CreateHero has already put heroes back into these teams, so a partial team
		// is reported as error 1002.
		foreach(DilaoMaoxianInfo maoxianInfo in maoxianDict.Values){
            if (maoxianInfo.heroList.Count == 3 || (maoxianInfo.targetDilaoDef.dilaoType == DilaoType.YeWai && maoxianInfo.heroList.Count > 0))
            {
                string l_HeroID = maoxianInfo.heroList[0].def.id;
                // Elapsed time is counted from the first hero's saved start. With completeNeedTime
                // 600, a saved start of 1000 and a current system time of 1250, l_ThroughTime is
                // 250 and l_NeedWaitTime 350; once 600 have passed, the wait clamps to 0.
                // long.Parse throws if the start pref is empty.
                long l_DilaoTime = long.Parse(PlayerPrefs.GetString("heroDataDilaoTime" + l_HeroID));
                long l_ThroughTime = GameSetting.GetSystemTime() - l_DilaoTime;
                long l_NeedWaitTime = (long)maoxianInfo.targetDilaoDef.completeNeedTime - l_ThroughTime;

                if (l_NeedWaitTime < 0)
                {
                    l_NeedWaitTime = 0;
                }

                maoxianInfo.SaveLoadInitData();
                maoxianInfo.needWaitTime = l_NeedWaitTime;
                // The start is reset to now, so needWaitTime counts down from this load and not
                // from the original start.
                maoxianInfo.l_StartTime = GameSetting.GetSystemTime();
                // A saved state string is required; without it the expedition is forced into the
                // Dilao state and error 1001 is shown.
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("dilaoMaoxianInfoState" + maoxianInfo.targetDilaoDef.name)))
                {
                    maoxianInfo.maoxianState = PlayerPrefs.GetString("dilaoMaoxianInfoState" + maoxianInfo.targetDilaoDef.name);
                    int l_TempStepIndex = PlayerPrefs.GetInt("dilaoMaoxianInfoBattleStepIndex" + maoxianInfo.targetDilaoDef.name);

                    maoxianInfo.bounsState = PlayerPrefs.GetString("dilaoMaoxianInfoBounsState" + maoxianInfo.targetDilaoDef.name);
                    // Enum.Parse throws if the saved enum name is empty or not a DilaoMaoxianState
                    // member.
                    EnumType.DilaoMaoxianState tempstate = (EnumType.DilaoMaoxianState)System.Enum.Parse(typeof(EnumType.DilaoMaoxianState), PlayerPrefs.GetString("dilaoMaoxianInfoEnum" + maoxianInfo.targetDilaoDef.name));


                    // The monster random seed is restored only for the Dilao state.
                    if (tempstate == EnumType.DilaoMaoxianState.Dilao)
                    {
                        maoxianInfo.monsterListRandomSeed = PlayerPrefs.GetInt("dilaoMaoxianInfoRandomSeed" + maoxianInfo.targetDilaoDef.name);
                    }

                    maoxianInfo.fsm.Jump(tempstate);

                    // The Contains check keeps the expedition from being ticked twice per frame.
                    if (!GameSetting.gameManager.dilaoMaoxianUpdateList.Contains(maoxianInfo))
                    {
                        GameSetting.gameManager.dilaoMaoxianUpdateList.Add(maoxianInfo);
                    }

                    LoadDilaoMaoxianGetItem(maoxianInfo);

                    string l_TempStandPointName = PlayerPrefs.GetString("dilaoMaoxianInfoStandPointName" + maoxianInfo.targetDilaoDef.name);
                    // The stand point is matched by transform name; if several points share that
                    // name, the last match wins.
                    if (!string.IsNullOrEmpty(l_TempStandPointName))
                    {
                        foreach (StandPointInfo point in senceManager.m_StandPointInfoList)
                        {
                            if (point.pointTran.name == l_TempStandPointName)
                            {
                                maoxianInfo.m_StandPoint = point;
                            }
                        }
                    }
                    // An expedition saved at Start with no battle steps, whether the list is null
                    // or empty, gets a fresh set of steps before elapsed time is replayed.
                    if (tempstate == EnumType.DilaoMaoxianState.Start && maoxianInfo.dilaoBattleStepList == null
                        || tempstate == EnumType.DilaoMaoxianState.Start && maoxianInfo.dilaoBattleStepList != null && maoxianInfo.dilaoBattleStepList.Count == 0)
                    {
                        maoxianInfo.ResetBattleInfo();
                        maoxianInfo.BuildAllBattleStep();

                        foreach (HeroProfile profile in maoxianInfo.heroList)
                        {
                            MineBotAI l_Bot = GameSetting.gameManager.GetBotByHeroPorille(profile);
                        }
                    }

                    

                    Debug.LogError("l_ThroughTIme:" + l_ThroughTime);
                    // Start replays the elapsed time over the built steps; Dilao first jumps to
                    // the saved step index and then replays the elapsed time from there.
                    if (tempstate == EnumType.DilaoMaoxianState.Start)
                    {
                        tempstate = EnumType.DilaoMaoxianState.Dilao;
                        maoxianInfo.ThroughBattleStep(l_ThroughTime);
                    }
                    else if (tempstate == EnumType.DilaoMaoxianState.Dilao)
                    {
                        maoxianInfo.JumpBattleStep(l_TempStepIndex);
                        maoxianInfo.ThroughBattleStep(l_ThroughTime);
                    }
                }
                else
                {
                    Debug.LogError("地牢冒险数据读取错误");
                    GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("发生错误!错误代码1001.请记住此代码并报告相关人员!", null);
                    maoxianInfo.maoxianState = "dilao";
                    maoxianInfo.fsm.Jump(EnumType.DilaoMaoxianState.Dilao);
                }
			}else if (maoxianInfo.heroList.Count > 0) {
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("发生错误!错误代码1002.请记住此代码并报告相关人员!", null);
                Debug.LogError("地牢冒险数据读取错误");
            }
		}
    }

    /// <summary>
    /// Keeps a removed hero's progress for LoadDeleteHeroData. The delete marker and hero ID are
    /// keyed by heroTypeName, while experience, event value and level are keyed by the hero's
    /// def.id. An ID with no live bot only logs.
    /// </summary>
    public void SaveDeleteHeroData(string p_DeleteHeroID)
    {
        HeroProfile l_HeroProfile = GetHeroProfileByID(p_DeleteHeroID);
        if (l_HeroProfile == null)
        {
            Debug.LogError("删除冒险者出错:" + p_DeleteHeroID);
            return;
        }
        PlayerPrefs.SetString("DeleteHeroState" + l_HeroProfile.def.heroTypeName, "delete");
        PlayerPrefs.SetString("DeleteHeroId" + l_HeroProfile.def.heroTypeName , l_HeroProfile.def.id);

        PlayerPrefs.SetInt("DeleteHeroExp" + l_HeroProfile.def.id, l_HeroProfile.Exp);
        PlayerPrefs.SetInt("DeleteHeroEventValue" + l_HeroProfile.def.id, l_HeroProfile.eventValue);
        PlayerPrefs.SetInt("DeleteHeroLevel" + l_HeroProfile.def.id, l_HeroProfile.level);
    }

    /// <summary>
    /// Reverses SaveDeleteHeroData for a live bot: it marks the type as revival and copies the
    /// experience, event value and level stored under p_DeleteHeroID onto the profile. Does nothing
    /// if no bot has that ID, and missing prefs read as 0.
    /// </summary>
    public void LoadDeleteHeroData(string p_DeleteHeroID)
    {
        HeroProfile l_HeroProfile = GetHeroProfileByID(p_DeleteHeroID);
        if (l_HeroProfile == null)
        {
            return;
        }
        PlayerPrefs.SetString("DeleteHeroState" + l_HeroProfile.def.heroTypeName, "revival");

        l_HeroProfile.CopyExp(PlayerPrefs.GetInt("DeleteHeroExp" + p_DeleteHeroID));
        l_HeroProfile.eventValue = PlayerPrefs.GetInt("DeleteHeroEventValue" + p_DeleteHeroID);
        l_HeroProfile.level = PlayerPrefs.GetInt("DeleteHeroLevel" + p_DeleteHeroID);
    }

    /// <summary>
    /// Copies experience through CopyExp, plus event value and level, from one live hero to
    /// another; if either ID has no bot, nothing changes.
    /// </summary>
    public void CopyHeroDataToAnotherHeroData(string p_FormHeroID, string p_ToHeroID)
    {
        HeroProfile l_FromHeroProfile = GetHeroProfileByID(p_FormHeroID);
        HeroProfile l_ToHeroProfile = GetHeroProfileByID(p_ToHeroID);

        if (l_FromHeroProfile == null || l_ToHeroProfile == null)
        {
            return;
        }

        l_ToHeroProfile.CopyExp(l_FromHeroProfile.Exp);
        l_ToHeroProfile.eventValue = l_FromHeroProfile.eventValue;
        l_ToHeroProfile.level = l_FromHeroProfile.level;
    }

    /// <summary>
    /// Spawns one hero bot and restores it from the heroDataState pref. An unknown hero ID returns
    /// null before anything is instantiated. Otherwise the bot is registered in m_HeroBotList,
    /// parked at the shop stand point and given its base data. It is then placed, put into an FSM
    /// state and sorted into a profile list according to the saved state: exploring, waiting for
    /// rewards, waiting for the hotel, sleeping, inside a dungeon, or working at one of four
    /// places; any other value sends it to the village. The non-YeWai dungeon states need
    /// maoxianDict already filled by Init.
    /// </summary>
    public MineBotAI CreateHero(string p_HeroID)
    {
        HeroProfile l_HeroProfile = new HeroProfile(p_HeroID);
        if (l_HeroProfile.def == null)
            return null;

        GameObject l_TempGameObject = null;

        // A hero-specific prefab with the world suffix is preferred; either prefab must have Bot
        // and Target children, or Find(...).gameObject throws.
        UnityEngine.Object l_WorldPrefab = Resources.Load("Prefab/" + l_HeroProfile.def.prefabName + "world");
        if (l_WorldPrefab != null)
        {
            l_TempGameObject = Instantiate(l_WorldPrefab) as GameObject;
        }
        GameObject l_HeroParent = null;
        if (l_TempGameObject == null)
        {
            l_HeroParent = Instantiate(m_HeroParentPrefab) as GameObject;//生成一个专门放冒险者的GameObject
        }
        else
        {
            l_HeroParent = l_TempGameObject;
        }

        GameObject l_TargetGameObject = l_HeroParent.transform.Find("Bot").gameObject;
        GameObject l_TargetTarget = l_HeroParent.transform.Find("Target").gameObject;
        // Objects are renamed after the hero ID: an ID of abc gives abcheroParent, abchero and
        // abctarget.
        l_HeroParent.name = p_HeroID.ToString() + "heroParent";
        l_TargetGameObject.name = p_HeroID.ToString() + "hero";
        l_TargetTarget.name = p_HeroID.ToString() + "target";
        l_HeroParent.transform.parent = heroRoot.transform;
        MineBotAI l_TargetBot = (MineBotAI)l_TargetGameObject.GetComponent("MineBotAI");
        m_HeroBotList.Add(l_TargetBot);
        l_TargetBot.heroProfile = l_HeroProfile;
        l_TargetBot.target = l_TargetTarget.transform;
        // layerIndex is the list count after adding, so the first bot gets 1 and the second 2.
        l_TargetBot.layerIndex = m_HeroBotList.Count;
        l_TargetBot.Init(l_TargetBot.transform, m_HeroBotList.Count);

        //先将角色扔到商店去
        Vector3 l_Pos = senceManager.GetStandPointPos("shop");
        l_TargetGameObject.transform.position = l_Pos;
        l_TargetTarget.transform.position = l_Pos;

        string p_TargetHeroID = l_TargetBot.heroProfile.def.id;

        SaveLoadData.HeroBaseDataLoad(l_TargetBot.heroProfile);

        // normalMaoxian: the hero is exploring the field area and is shown in its battle pose.
        if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "normalMaoxian")
        {
            m_TanxianHeroProfileList.Add(l_HeroProfile);
            l_TargetBot.SetTargetDilao(DilaoConfig.GetYewaiTargetDilao());
            l_TargetBot.gameObject.SetActive(true);
            l_TargetBot.heroRoot.SetActive(true);
            Vector3 l_BotTanxianPos = Vector3.zero;
            // Positions are saved as ints in hundredths, so 1234 becomes 12.34; all three being 0
            // means nothing was saved, and a random spot from GetDilaoTran is used.
            if (PlayerPrefs.GetInt("heroDataNormalPosX" + p_TargetHeroID) == 0 && PlayerPrefs.GetInt("heroDataNormalPosY" + p_TargetHeroID) == 0 && PlayerPrefs.GetInt("heroDataNormalPosZ" + p_TargetHeroID) == 0)
            {
                l_BotTanxianPos = GetDilaoTran(l_TargetBot.targetDilao);
                l_TargetBot.transform.position = l_BotTanxianPos;
                l_TargetBot.target.transform.position = l_BotTanxianPos;
            }
            else
            {
                l_BotTanxianPos.x = PlayerPrefs.GetInt("heroDataNormalPosX" + p_TargetHeroID) * 0.01f;
                l_BotTanxianPos.y = PlayerPrefs.GetInt("heroDataNormalPosY" + p_TargetHeroID) * 0.01f;
                l_BotTanxianPos.z = PlayerPrefs.GetInt("heroDataNormalPosZ" + p_TargetHeroID) * 0.01f;
                l_TargetBot.transform.position = l_BotTanxianPos;
                l_TargetBot.target.transform.position = l_BotTanxianPos;
            }
            l_TargetBot.fsm.Jump(EnumType.HeroFsmState.TanxianWait);
            l_TargetBot.heroFsmState = "fsm_tanxianStartWait";
            l_TargetBot.heroAnimState = MineBotAI.ANIM_BATTLE;
            l_TargetBot.CheckSwordSpriteChange();
            // Remaining exploring time is the dungeon's completeNeedTime minus the time since
            // heroDataNormalTime, clamped at 0 and counted from now through l_StartTime.
            long l_Time = long.Parse(PlayerPrefs.GetString("heroDataNormalTime" + p_TargetHeroID));
            long l_TimeNeed = (long)l_TargetBot.targetDilao.completeNeedTime - (GameSetting.GetSystemTime() - l_Time);
            if (l_TimeNeed < 0)
            {
                l_TimeNeed = 0;
            }
            l_TargetBot.m_TanxianWaitTime = l_TimeNeed;
            l_TargetBot.l_StartTime = GameSetting.GetSystemTime();
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "waitBouns")
        {
            // waitBouns: the hero is back from a dungeon and waiting for rewards; an unknown
            // dungeon ID returns the bot already listed but neither placed nor activated.
            m_TanxianHeroProfileList.Add(l_HeroProfile);

            DilaoDef l_TargetDilao = DilaoConfig.GetDefinition(PlayerPrefs.GetInt("heroDataDilaoID" + p_TargetHeroID));

            if (l_TargetDilao == null)
            {
                return l_TargetBot;
            }

            if (l_TargetDilao.dilaoType == DilaoType.YeWai)
            {
                SaveLoadData.DilaoMaoxianInfoLoadData(l_TargetBot);
                l_TargetBot.gameObject.SetActive(true);
                l_TargetBot.heroRoot.SetActive(true);
                l_TargetBot.hero.SetActive(true);
                l_TargetBot.CheckSwordSpriteChange();
            }
            else
            {
                // Team dungeon: the hero rejoins the shared entry so InitHeroBot can later count a
                // full team of three.
                DilaoMaoxianInfo l_TargetInfo = null;
                l_TargetInfo = maoxianDict[l_TargetDilao.name];
                if (l_TargetInfo.targetDilaoDef.dilaoType != DilaoType.YeWai)
                {
                    l_TargetInfo.heroList.Add(l_TargetBot.heroProfile);
                }
                else
                {
                    SaveLoadData.NormalMaoxianInfoLoadData(l_TargetBot);
                }

            }

            Vector3 l_HeroPos = Vector3.zero;
            // The reward-wait position is saved as float strings; float.Parse throws if any of the
            // three is missing.
            l_HeroPos.x = float.Parse(PlayerPrefs.GetString("heroDataTargetPosX" + p_TargetHeroID));
            l_HeroPos.y = float.Parse(PlayerPrefs.GetString("heroDataTargetPosY" + p_TargetHeroID));
            l_HeroPos.z = float.Parse(PlayerPrefs.GetString("heroDataTargetPosZ" + p_TargetHeroID));
            l_TargetBot.target.position = l_HeroPos;
            l_TargetBot.transform.position = l_HeroPos;

            l_TargetBot.targetDilao = l_TargetDilao;
            l_TargetBot.gameObject.SetActive(true);
            l_TargetBot.heroRoot.SetActive(true);
            l_TargetBot.heroAnimState = MineBotAI.ANIM_IDLE;
            l_TargetBot.fsm.Jump(EnumType.HeroFsmState.DilaoFanhuiVillage);
            // Saved animation code: 0 gives ANIM_IDLE, 1 gives state 0 plus signal 3, and 2 gives
            // ANIM_TIAOWU; any other value keeps the ANIM_IDLE set above.
            int l_TempHeroDataState = PlayerPrefs.GetInt("heroDataDilaoAnimState" + p_TargetHeroID);
            if (l_TempHeroDataState == 0)
            {
                l_TargetBot.heroAnimState = MineBotAI.ANIM_IDLE;
            }
            else if (l_TempHeroDataState == 1)
            {
                l_TargetBot.heroAnimState = 0;
                l_TargetBot.SendSignalAnim(3);
            }
            else if (l_TempHeroDataState == 2)
            {
                l_TargetBot.heroAnimState = MineBotAI.ANIM_TIAOWU;
            }
            l_TargetBot.heroAnimator.SetInteger("state", l_TargetBot.heroAnimState);
            l_TargetBot.RotateBot("left");

            l_TargetBot.maoxianIndex = PlayerPrefs.GetInt("heroDataDilaoIndex" + p_TargetHeroID);
            l_TargetBot.heroFsmState = "waitBouns";

            // The reward stand point is keyed by heroID; when it is found, this hero claims it,
            // and it is shared with the hero's single expedition if one is loaded.
            string l_TargetStandPointName = PlayerPrefs.GetString("dilaoMaoxianInfoStandPointName" + l_TargetBot.heroProfile.heroID);
            if (!string.IsNullOrEmpty(l_TargetStandPointName))
            {
                foreach (StandPointInfo point in GameSetting.gameManager.senceManager.m_StandPointInfoList)
                {
                    if (point.pointTran.name == l_TargetStandPointName)
                    {
                        l_TargetBot.m_WaitBounsPoint = point;
                        point.standHeroProfile = l_TargetBot.heroProfile;
                        if (l_TargetBot.m_SingleMaoxianInfo != null)
                        {
                            l_TargetBot.m_SingleMaoxianInfo.m_StandPoint = point;
                        }
                    }
                }
            }

            l_TargetBot.PlusHeroIsReadyCount();
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "waitHotel")
        {
            // waitHotel only lists the profile; nothing is placed or activated here.
            m_TanxianHeroProfileList.Add(l_HeroProfile);
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "sleep")
        {
            // sleep: gear is stripped, and the remaining rest is GetHeroSleepTime minus the time
            // since heroDataSleepTime, so a rest of 600 saved 250 ago leaves 350. A positive
            // remainder takes a hotel room if the hotel UI accepts the hero, otherwise a waiting
            // chair; zero or less sends the hero back to the shop and the village list.
            l_TargetBot.heroProfile.wuqi = null;
            l_TargetBot.heroProfile.fangju = null;
            l_TargetBot.heroProfile.fuzhu = null;

            l_TargetBot.heroAnimState = MineBotAI.ANIM_IDLE;

            long l_SleepTime = GetHeroSleepTime(l_TargetBot.heroProfile) - (GameSetting.GetSystemTime() - long.Parse(PlayerPrefs.GetString("heroDataSleepTime" + p_TargetHeroID)));
            if (l_SleepTime > 0)
            {
                l_TargetBot.transform.position = GameSetting.gameManager.GetSencePos("yewaiVillagePoint", l_TargetBot.heroRoot);

                if (GameSetting.uiManager.hotelManager.AddNewHeroUI(l_TargetBot, (int)l_SleepTime))
                {
                    Vector3 l_HotelChuangPos = GameSetting.gameManager.GetSencePos("villageHotelPoint", l_TargetBot.heroRoot);
                    l_TargetBot.transform.position = l_HotelChuangPos;
                    l_TargetBot.target.position = l_HotelChuangPos;

                    l_TargetBot.heroFsmState = "wait";
                    l_TargetBot.fsm.Jump(EnumType.HeroFsmState.SleepHotel);
                }
                else
                {
                    l_TargetBot.gameObject.SetActive(true);
                    l_TargetBot.heroRoot.SetActive(true);

                    l_TargetBot.fsm.Jump(EnumType.HeroFsmState.HotelFullToWait);
                    l_TargetBot.heroFsmState = "wait";

                    l_TargetBot.SendSignalAnim(MineBotAI.SIGNAL_SLEEP);

                    Vector3 l_WaitChairPoint = GameSetting.gameManager.SitToWaitChairPoint(l_TargetBot);
                    l_TargetBot.transform.position = l_WaitChairPoint;
                    l_TargetBot.target.position = l_WaitChairPoint;
                }

                m_TanxianHeroProfileList.Add(l_HeroProfile);
            }
            else
            {
                SaveLoadData.HeroBackShopSaveData(l_TargetBot.heroProfile);
                if (!GameSetting.gameManager.FindHeroInVillageList(l_HeroProfile.heroID))
                {
                    m_InVillageHeroProfileList.Add(l_HeroProfile);
                }
                
            }
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "dilaoMaoxian")
        {
            // dilaoMaoxian: the hero is inside a dungeon and is placed 5 above its spot. A team
            // member's hero object is hidden, while a YeWai hero loads its own expedition data.
            m_TanxianHeroProfileList.Add(l_HeroProfile);
            DilaoDef l_TargetDilao = DilaoConfig.GetDefinition(PlayerPrefs.GetInt("heroDataDilaoID" + p_TargetHeroID));
            DilaoMaoxianInfo l_TargetInfo = null;
            Vector3 l_HeroPos = GetDilaoTran(l_TargetDilao);

            l_HeroPos.y += 5;//防止英雄落下太快

            if (l_TargetDilao.dilaoType == DilaoType.YeWai)
            {
                SaveLoadData.DilaoMaoxianInfoLoadData(l_TargetBot);
                l_TargetBot.heroRoot.SetActive(true);
            }
            else
            {
                l_TargetInfo = maoxianDict[l_TargetDilao.name];
                l_TargetInfo.heroList.Add(l_TargetBot.heroProfile);
                l_TargetBot.gameObject.SetActive(true);

                l_TargetBot.hero.SetActive(false);
            }

            l_TargetBot.target.position = l_HeroPos;
            l_TargetBot.transform.position = l_HeroPos;
            l_TargetBot.targetDilao = l_TargetDilao;
            l_TargetBot.heroAnimState = MineBotAI.ANIM_BATTLE;
            l_TargetBot.maoxianIndex = PlayerPrefs.GetInt("heroDataDilaoIndex" + p_TargetHeroID);
            l_TargetBot.fsm.Jump(EnumType.HeroFsmState.DilaoWait);

        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "kuang")
        {
            // kuang, forest, tiejiang and lianjin are work states; each hands the profile to
            // SaveLoadData.LoadHeroWorkData with that place name.
            SaveLoadData.LoadHeroWorkData(l_HeroProfile, "kuang", true);
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "forest")
        {
            SaveLoadData.LoadHeroWorkData(l_HeroProfile, "forest", true);
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "tiejiang")
        {
            SaveLoadData.LoadHeroWorkData(l_HeroProfile, "tiejiang", true);
        }
        else if (PlayerPrefs.GetString("heroDataState" + p_TargetHeroID) == "lianjin")
        {
            SaveLoadData.LoadHeroWorkData(l_HeroProfile, "lianjin", true);
        }
		else {
            // Any other state, including none saved, resets the hero to the shop and adds it to
            // the village list unless it is already there.
            SaveLoadData.HeroBackShopSaveData(l_TargetBot.heroProfile);
            if (!GameSetting.gameManager.FindHeroInVillageList(l_HeroProfile.heroID))
            {
                m_InVillageHeroProfileList.Add(l_HeroProfile);
            }
		}

		return l_TargetBot;
	}

	/// <summary>
	/// Rebuilds an expedition's drop list from prefs keyed by dungeon name and index. Each saved ID
	/// is added once per unit of its count, so an entry with ID 5 and count 3 calls AddDropItem(5)
	/// three times. A missing count reads 0 and adds nothing.
	/// </summary>
	public void LoadDilaoMaoxianGetItem(DilaoMaoxianInfo p_TargetInfo)
	{
		int l_MaoxianInfoItemCount = PlayerPrefs.GetInt("dilaoMaoxianInfoItemCount" + p_TargetInfo.targetDilaoDef.name);
		int l_MaoxianItemID = 0;
		int l_MaoxianItemNum = 0;
		for(int i = 0 ; i < l_MaoxianInfoItemCount ; i ++){

			l_MaoxianItemID = PlayerPrefs.GetInt("dilaoMaoxianInfoItemID" + p_TargetInfo.targetDilaoDef.name + i.ToString());
			l_MaoxianItemNum = PlayerPrefs.GetInt("dilaoMaoxianInfoItemNum" + p_TargetInfo.targetDilaoDef.name + i.ToString());

			for(int j = 0 ; j < l_MaoxianItemNum ; j ++){
				p_TargetInfo.AddDropItem(l_MaoxianItemID);
			}
		}
	}

    /// <summary>
    /// Restores level, experience, event value, tired points, trigger skill IDs and gear from prefs
    /// keyed by heroID; a gear ID of 0 leaves that slot as it already was.
    /// </summary>
    private void LoadHeroData(HeroProfile p_HeroProfile , int p_Index)
    {
        p_HeroProfile.level = PlayerPrefs.GetInt("heroDataLevel" + p_HeroProfile.heroID);
        p_HeroProfile.CopyExp(PlayerPrefs.GetInt("heroDataExp" + p_HeroProfile.heroID));
        p_HeroProfile.eventValue = PlayerPrefs.GetInt("heroDataEventValue" + p_HeroProfile.heroID);
        p_HeroProfile.TiredPoint = PlayerPrefs.GetInt("heroDataTiredPoint" + p_HeroProfile.heroID);

        p_HeroProfile.tiggerLifeSkillID = PlayerPrefs.GetInt("heroDataTiggerLifeSkillID" + p_HeroProfile.heroID);
        p_HeroProfile.tiggerBattleSkillID = PlayerPrefs.GetInt("heroDataTiggerBattleSkillID" + p_HeroProfile.heroID);

        if (PlayerPrefs.GetInt("heroDataWuqi" + p_HeroProfile.heroID) != 0)
        {
            p_HeroProfile.wuqi = new ItemProfile(PlayerPrefs.GetInt("heroDataWuqi" + p_HeroProfile.heroID));
        }
        if (PlayerPrefs.GetInt("heroDataFangju" + p_HeroProfile.heroID) != 0)
        {
            p_HeroProfile.fangju = new ItemProfile(PlayerPrefs.GetInt("heroDataFangju" + p_HeroProfile.heroID));
        }
        if (PlayerPrefs.GetInt("heroDataFuzhu" + p_HeroProfile.heroID) != 0)
        {
            p_HeroProfile.fuzhu = new ItemProfile(PlayerPrefs.GetInt("heroDataFuzhu" + p_HeroProfile.heroID));
        }
    }

	/// <summary>
	/// Destroys the bot's parent object, which also holds its target, and drops the first bot with
	/// that ID from m_HeroBotList. Returning right after Remove keeps the foreach from touching the
	/// changed list. The profile lists are not changed here.
	/// </summary>
	public void DeleteHero(string p_HeroID)
	{
		foreach (MineBotAI l_MineBotAI in m_HeroBotList)
		{
			if (l_MineBotAI.heroProfile.heroID == p_HeroID)
			{
				NGUITools.Destroy(l_MineBotAI.transform.parent.gameObject);
				m_HeroBotList.Remove(l_MineBotAI);
				return;
			}
		}
	}

	/// <summary>
	/// Passes the message to every bot's GetMessage; with no bots, nothing happens.
	/// </summary>
	public void SendMessageToHero(string p_Message)
	{
		if (m_HeroBotList != null && m_HeroBotList.Count > 0)
		{
			foreach (MineBotAI l_MineBotAI in m_HeroBotList)
			{
				l_MineBotAI.GetMessage(p_Message);
			}
		}
	}
    /// <summary>
    /// isLoad makes LoadAllConfig run once per app session, and isLoadAllCsvConfig keeps the raw
    /// CSV tables from being read twice.
    /// </summary>
    static bool isLoad = false;
    static public bool isLoadAllCsvConfig = false;
    /// <summary>
    /// Loads the raw CSV tables if they are not loaded yet, then has each config class parse its
    /// data, passing the languageState pref to the text-bearing ones; CheckLanguage has already
    /// written that pref in Awake.
    /// </summary>
    static public void LoadAllConfig()
    {
        if (isLoad)
        {
            return;
        }
        isLoad = true;
        if (!isLoadAllCsvConfig)
        {
            LoadAllCsvConfig();
        }

        GameSetting.LoadCsv ();
		SkillConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
		ItemConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
		EventConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
		HeroConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
        DilaoConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
        DropListConfig.LoadCsv();
		BuildingConfig.LoadCsv(PlayerPrefs.GetString("languageState"));
		MonsterConfig.LoadCsv ();
        BossConfig.LoadCsv();
		LanguageConfig.LoadCsv();
		MarketConfig.LoadCsv (PlayerPrefs.GetString ("languageState"));

		WorkInfoConfig.Load ();
		DayBounsConfig.Load ();
    }

    /// <summary>
    /// Marks itself done, has CSVLoad scan the Resources/Config folder under the data path,
    /// registers twelve named tables through InitTabelData and then re-reads the language pref.
    /// </summary>
    static public void LoadAllCsvConfig()
    {
        isLoadAllCsvConfig = true;
        string l_Path = Application.dataPath + "/Assets/";
        l_Path = Application.dataPath + "/Resources/Config";
            CSVLoad.GetAllConfig(l_Path);
           
        InitTabelData("SkillConfig");
        InitTabelData("HeroConfig");
        InitTabelData("EventConfig");
        InitTabelData("ItemConfig");
		InitTabelData("DungeonConfig");
        InitTabelData("CommonConfig");
        InitTabelData("DropListConfig");
		InitTabelData("BuildingConfig");
		InitTabelData("MonsterConfig");
        InitTabelData("BossConfig");
		InitTabelData("LanguageConfig");
		InitTabelData("MarketConfig");
		CheckLanguage();
    }

	/// <summary>
	/// Linear search of m_HeroBotList by heroID; returns null when no bot matches.
	/// </summary>
	public MineBotAI GetBotByHeroPorille(HeroProfile hp)
	{
		if (m_HeroBotList.Count > 0) {
			foreach (MineBotAI l_Bot in m_HeroBotList) {
				if (l_Bot.heroProfile.heroID == hp.heroID) {
					return l_Bot;
				}
			}	
		}
		return null;
	}

    /// <summary>
    /// Crafting request kept while the gem top-up dialog is open and read back by
    /// CreateLackItemUseGemLogic.
    /// </summary>
    ItemDef m_TempItemDef;
    bool m_IsTiejiang;
    /// <summary>
    /// Tries to craft def's formula for the smithy (isTieJiang true) or the alchemy panel. If any
    /// ingredient is short, nothing is crafted. A short Moju, Juqing or Letter item shows a
    /// shortage tip. Otherwise the missing items are priced in gems, the request is stored and a
    /// confirm dialog offers CreateLackItemUseGemLogic. Both of these paths return false. With
    /// enough of everything, each ingredient is deducted and ClickTianjiaButtonEffect is called,
    /// and if it returns true the deducted items are handed back.
    /// </summary>
    public bool ClickTianJiaButton(ItemDef def, bool isTieJiang)
	{
		ItemFormulaDef l_ItemFormulaDef = null;
		if(def == null){
			return false;
		}else{
			l_ItemFormulaDef = ItemFormulaConfig.GetDefinition(def.createListKey);
		}

		// This first pass only detects a shortage; nothing has been deducted yet.
		foreach(ItemInfo info in l_ItemFormulaDef.createList){
			if(PlayerData.GetItemNumByID(info.objectID) < info.num){


                foreach (ItemInfo tempInfo in l_ItemFormulaDef.createList)
                {
                    ItemDef tempDef = ItemConfig.GetDefinition(tempInfo.objectID);
                    if (tempDef != null)
                    {
                        if (tempDef.itemType == EnumType.ItemType.Moju || tempDef.itemType == EnumType.ItemType.Juqing || tempDef.itemType == EnumType.ItemType.Letter)
                        {
                            if (PlayerData.GetItemNumByID(tempInfo.objectID) < tempInfo.num)
                            {
                                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("tanchuCaiLiaoBuzu"), "normal");
                                return false;
                            }
                        }
                    }
                }
                //自动扣除材料
                List<ItemInfo> needBuyItemList = GetLackItem(l_ItemFormulaDef.createList);
                int l_TotalCost = GetLackItemTotalCost(needBuyItemList);
                int l_Gem = GameSetting.GetGemToMoneyNeedGem(l_TotalCost);
                
                m_TempItemDef = def;
                m_IsTiejiang = isTieJiang;
                string l_Content1 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods1");
                string l_Content2 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods2");
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Content1 + l_Gem + l_Content2, CreateLackItemUseGemLogic);
				return false;//缺少材料
			}
		}

		// Deducted ingredients are recorded here so they can be given back later.
		List<ItemInfo> list = new List<ItemInfo>();

        //任务道具不足
        foreach (ItemInfo info in l_ItemFormulaDef.createList)
        {
            if (ItemConfig.GetDefinition(info.objectID).itemType == EnumType.ItemType.Moju || ItemConfig.GetDefinition(info.objectID).itemType == EnumType.ItemType.Juqing || ItemConfig.GetDefinition(info.objectID).itemType == EnumType.ItemType.Letter)
            {
                if (PlayerData.GetItemNumByID(info.objectID) < info.num)
                {
                    uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("tanchuCaiLiaoBuzu"), "normal");
                    return false;
                }
            }
        }

		// If an ingredient proves short here, the items already deducted are returned first, and
		// then the same shortage handling as the first pass runs.
		foreach(ItemInfo info in l_ItemFormulaDef.createList){
			if(PlayerData.GetItemNumByID(info.objectID) >= info.num){
				list.Add(new ItemInfo(info.objectID,info.num));
				PlayerData.Additem(info.objectID,info.num* -1);
			}else{
				foreach(ItemInfo info2 in list){
                    PlayerData.Additem(info2.objectID, info2.num);
				}

                //任务道具不足
                foreach (ItemInfo checkInfo in l_ItemFormulaDef.createList)
                {
                    ItemDef tempDef = ItemConfig.GetDefinition(checkInfo.objectID);
                    if (tempDef != null)
                    {
                        if (tempDef.itemType == EnumType.ItemType.Moju || tempDef.itemType == EnumType.ItemType.Juqing || tempDef.itemType == EnumType.ItemType.Letter)
                        {
                            if (PlayerData.GetItemNumByID(checkInfo.objectID) < checkInfo.num)
                            {
                                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("tanchuCaiLiaoBuzu"), "normal");
                                return false;
                            }
                        }
                    }
                }


                //自动扣除材料
				List<ItemInfo> needBuyItemList2 = GetLackItem(l_ItemFormulaDef.createList);
				int l_TotalCost2 = GetLackItemTotalCost(needBuyItemList2);
				int l_Gem2 = GameSetting.GetGemToMoneyNeedGem(l_TotalCost2);

                m_TempItemDef = def;
                m_IsTiejiang = isTieJiang;
                string l_Content1 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods1");
                string l_Content2 = LanguageConfig.GetLanguageDefText("gemToMarkItemGoods2");
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_Content1 + l_Gem2 + l_Content2, CreateLackItemUseGemLogic);
				return false;//缺少材料
			}
		}

        // A true result returns every deducted ingredient and refreshes the material label of the
        // matching panel; the method returns true either way.
        if (uiManager.ClickTianjiaButtonEffect(def, isTieJiang))
        {
            foreach (ItemInfo info in list)
            {
                PlayerData.Additem(info.objectID, info.num);
            }
            if (isTieJiang)
            {
                GameSetting.uiManager.zhizaoUI.ResetCailiaoLabel(null);
            }
            else
            {
                GameSetting.uiManager.lianjinZhizaoUI.ResetCailiaoLabel(null);
            }
        }

        list.Clear();

        return true;
	}

    /// <summary>
    /// Confirm callback of the top-up dialog. It recomputes the shortage from current stock, so the
    /// price can differ from the one shown if stock changed meanwhile. Without enough gems, it
    /// shows the gem warning and closes the dialog. Otherwise it pays the gems, adds exactly the
    /// missing amounts, deducts the whole formula and runs ClickTianjiaButtonEffect, giving the
    /// formula back if that returns true. Example: a formula of 5 A with 3 held adds 2, then
    /// removes 5, leaving 0.
    /// </summary>
    public void CreateLackItemUseGemLogic(GameObject button)
    {
        ItemFormulaDef l_ItemFormulaDef = ItemFormulaConfig.GetDefinition(m_TempItemDef.createListKey);
        List<ItemInfo> l_BuyItemList = GetLackItem(l_ItemFormulaDef.createList);
        int l_TotalCost = GetLackItemTotalCost(l_BuyItemList);
        int l_Gem = GameSetting.GetGemToMoneyNeedGem(l_TotalCost);

        //宝石不足
        if (PlayerData.gem < l_Gem)
        {
            uiManager.GemNoEnough();
            GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
            return;
        }

        PlayerData.AddGem(-l_Gem);

        foreach (ItemInfo needInfo in l_BuyItemList)
        {
            PlayerData.Additem(needInfo.objectID, needInfo.num * 1);
        }

        foreach (ItemInfo info in l_ItemFormulaDef.createList)
        {
            PlayerData.Additem(info.objectID, info.num * -1);
        }

        if (uiManager.ClickTianjiaButtonEffect(m_TempItemDef, m_IsTiejiang))
        {
            foreach (ItemInfo info in l_ItemFormulaDef.createList)
            {
                PlayerData.Additem(info.objectID, info.num * 1);
            }
        }

        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
    }

    /// <summary>
    /// Returns the shortfall per ingredient. Repeated IDs are first merged into fresh ItemInfo
    /// copies, leaving the formula untouched. Then ID 111 is compared with PlayerData.money, ID 222
    /// with PlayerData.gem and every other ID with item stock. Example: a formula of A×2, B×1, A×3
    /// with 4 A and 1 B held merges to A×5, B×1 and returns A×1. An empty result means nothing is
    /// missing.
    /// </summary>
    static public List<ItemInfo> GetLackItem(ItemInfo[] p_CreateFormula)
    {
        List<ItemInfo> l_NeedItemList = new List<ItemInfo>();
        List<ItemInfo> l_LackItemList = new List<ItemInfo>();
        int l_LackNum = 0;
        bool isHaveItem = false;
        foreach (ItemInfo info in p_CreateFormula)
        {
            isHaveItem = false;

            foreach (ItemInfo l_HaveInfo in l_NeedItemList)
            {
                if (l_HaveInfo.objectID == info.objectID)
                {
                    isHaveItem = true;
                    l_HaveInfo.num += info.num;
                }
            }

            if (!isHaveItem)
            {
                l_NeedItemList.Add(new ItemInfo(info.objectID, info.num));
            }
        }

        foreach (ItemInfo needInfo in l_NeedItemList)
        {
            if (needInfo.objectID == 111)
            {
                l_LackNum = needInfo.num - PlayerData.money;
            }
            else if (needInfo.objectID == 222)
            {
                l_LackNum = needInfo.num - PlayerData.gem;
            }
            else
            {
                l_LackNum = needInfo.num - PlayerData.GetItemNumByID(needInfo.objectID);
            }

            if (l_LackNum > 0)
            {
                l_LackItemList.Add(new ItemInfo(needInfo.objectID, l_LackNum));
            }
        }

        return l_LackItemList;
    }

    /// <summary>
    /// Prices a shortage list in money: ID 111 at face value, ID 222 times GameSetting.gemEqMoney,
    /// and other items by their _itemCost. Example: 50 money plus 3 items costing 20 each gives
    /// 110, which GameSetting.GetGemToMoneyNeedGem then turns into gems. An item with no definition
    /// throws.
    /// </summary>
    static public int GetLackItemTotalCost(List<ItemInfo> p_CreateFormula)
    {
        int l_Cost = 0;
        foreach (ItemInfo info in p_CreateFormula)
        {
            if (info.objectID == 111)
            {
                l_Cost += info.num;
            }
            else if (info.objectID == 222)
            {
                l_Cost += info.num * GameSetting.gemEqMoney;
            }
            else
            {
                l_Cost += ItemConfig.GetDefinition(info.objectID)._itemCost * info.num;
            }
        }

        return l_Cost;
    }

    /// <summary>
    /// Removes the first profile with that heroID; returning at once keeps the foreach from
    /// continuing over the changed list, and the Tanxian and Work variants below follow the same
    /// rule.
    /// </summary>
    public void RemoveHeroInVillageList(string p_HeroID)
    {
        foreach (HeroProfile profile in m_InVillageHeroProfileList)
        {
            if (profile.heroID == p_HeroID)
            {
                m_InVillageHeroProfileList.Remove(profile);
                return;
            }
        }
    }

    public void RemoveHeroInTanxianList(string p_HeroID)
    {
        foreach (HeroProfile profile in m_TanxianHeroProfileList)
        {
            if (profile.heroID == p_HeroID)
            {
                m_TanxianHeroProfileList.Remove(profile);
                return;
            }
        }
    }

    public void RemoveHeroInWorkList(string p_HeroID)
    {
        foreach (HeroProfile profile in m_WorkingHeroProfileList)
        {
            if (profile.heroID == p_HeroID)
            {
                m_WorkingHeroProfileList.Remove(profile);
                return;
            }
        }
    }

    /// <summary>
    /// Moves the first matching village profile to the exploration list; an unknown ID changes
    /// nothing.
    /// </summary>
    public void VillageHeroProfileToTanxianList(string p_HeroID)
	{
		foreach (HeroProfile profile in m_InVillageHeroProfileList)
		{
			if (profile.heroID == p_HeroID)
			{
				m_InVillageHeroProfileList.Remove(profile);
				m_TanxianHeroProfileList.Add(profile);
				return;
			}
		}
	}
    /// <summary>
    /// Moves the first matching exploration profile back, skipping the village add when
    /// FindHeroInVillageList already finds it there.
    /// </summary>
    public void TanxianHeroProfileToVillageList(string p_HeroID)
    {
        foreach (HeroProfile profile in m_TanxianHeroProfileList)
        {
            if (profile.heroID == p_HeroID)
            {
                m_TanxianHeroProfileList.Remove(profile);
                if (!GameSetting.gameManager.FindHeroInVillageList(profile.heroID))
                {
                    m_InVillageHeroProfileList.Add(profile);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Highest level among live bots as text, or 0 with no bots; GetHeroMaxLevelInt below does the
    /// same as an int.
    /// </summary>
    public string GetHeroMaxLevel()
    {
        if (m_HeroBotList == null || m_HeroBotList.Count == 0)
        {
            return "0";
        }

        int l_CurrentMaxlevel = 0;
        foreach (MineBotAI bot in m_HeroBotList)
        {
            if (bot != null && bot.heroProfile != null && bot.heroProfile.level > l_CurrentMaxlevel)
            {
                l_CurrentMaxlevel = bot.heroProfile.level;
            }
        }

        return l_CurrentMaxlevel.ToString();
    }

    public int GetHeroMaxLevelInt()
    {
        if (m_HeroBotList == null || m_HeroBotList.Count == 0)
        {
            return 0;
        }

        int l_CurrentMaxlevel = 0;
        foreach (MineBotAI bot in m_HeroBotList)
        {
            if (bot != null && bot.heroProfile != null && bot.heroProfile.level > l_CurrentMaxlevel)
            {
                l_CurrentMaxlevel = bot.heroProfile.level;
            }
        }

        return l_CurrentMaxlevel;
    }

	/// <summary>
	/// Profile of the first bot whose heroID matches, or null.
	/// </summary>
	public HeroProfile GetHeroProfileByID(string p_HeroID)
	{
		foreach (MineBotAI l_Bot in m_HeroBotList)
		{
			if (l_Bot.heroProfile.heroID == p_HeroID)
			{
				return l_Bot.heroProfile;
			}
		}
		return null;
	}

    /// <summary>
    /// Number of matches made so far: the first match trims the team by level, later ones trim at
    /// random.
    /// </summary>
    [HideInInspector]
    public int StartDilaoMatchCount = 0;
    DilaoDef StartDilaoMatchDef;
    List<HeroProfile> StartDilaoHeroProfileList;
    /// <summary>
    /// Picks a three-hero team for a dungeon from the village list and asks for confirmation. It
    /// returns error for a null dungeon. It returns renshu when fewer than three heroes are in the
    /// village, or when the trim loop passes 1000 rounds. It returns finish once the dialog is up.
    /// The chosen list and dungeon are kept for StartDilaoConfimLogic.
    /// </summary>
    public string StartDilaoMatch(DilaoDef p_dilaoDef)
    {
        StartDilaoMatchDef = p_dilaoDef;
        if (p_dilaoDef == null || m_InVillageHeroProfileList == null)
        {
            return "error";
        }
        int l_TempRandomNum = 0;
        if (m_InVillageHeroProfileList.Count < 3)
        {
            uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("tanchuHeroIsNotEnough"), "normal");
            return "renshu";
        }

        StartDilaoHeroProfileList = null;
        List<HeroProfile> l_TempProfileList = new List<HeroProfile>();
        foreach (HeroProfile profile in m_InVillageHeroProfileList)
        {
            l_TempProfileList.Add(profile);
        }
        int l_Count = 0;
        HeroProfile l_MaybeCantRemoveProfile = null;
        int l_CurrentMaxDistance = 0;
        int l_TempDistance = 0;
        int l_CheckOutNeedCount = 0;
        while (true)
        {
            l_CheckOutNeedCount++;
            if (l_CheckOutNeedCount > 1000)
            {
                return "renshu";
            }
            // Trimming stops at three, so a list of exactly three is used as it is.
            if (l_TempProfileList.Count <= 3)
            {
                break;
            }

            if (StartDilaoMatchCount == 0)
            {
                //第一次优先考虑达到地牢等级
                foreach (HeroProfile tempHeroProfile in l_TempProfileList)
                {
                    // Removes the hero whose level is farthest from monsterLevel, keeping the
                    // first one found on ties. Example: monsterLevel 10 and levels 8, 15, 10, 3
                    // give distances 2, 5, 0, 7, so the level 3 hero goes and three remain.
                    l_TempDistance = p_dilaoDef.monsterLevel - tempHeroProfile.level;
                    if (l_TempDistance < 0)
                    {
                        l_TempDistance = l_TempDistance * -1;
                    }

                    if (l_TempDistance > l_CurrentMaxDistance)
                    {
                        l_CurrentMaxDistance = l_TempDistance;
                        l_MaybeCantRemoveProfile = tempHeroProfile;
                    }else if (l_MaybeCantRemoveProfile == null && l_TempDistance >= l_CurrentMaxDistance)
                    {
                        l_CurrentMaxDistance = l_TempDistance;
                        l_MaybeCantRemoveProfile = tempHeroProfile;
                    }
                }

                if (l_MaybeCantRemoveProfile != null)
                {
                    l_CurrentMaxDistance = 0;
                    l_TempDistance = 0;
                    l_TempProfileList.Remove(l_MaybeCantRemoveProfile);
                    l_MaybeCantRemoveProfile = null;
                }
              

            }
            else
            {
                // Later matches drop the hero at a random index, found by counting through the
                // list; l_Count goes back to 0 after each removal.
                l_TempRandomNum = UnityEngine.Random.Range(0, l_TempProfileList.Count);
                foreach (HeroProfile profile in l_TempProfileList)
                {
                    if (l_Count == l_TempRandomNum)
                    {
                        l_TempProfileList.Remove(profile);
                        l_Count = 0;
                        break;
                    }
                    l_Count++;
                }
            }
        }

        if (l_TempProfileList == null)
        {
            return "error";
        }
        StartDilaoMatchCount++;
        StartDilaoHeroProfileList = l_TempProfileList;

        string l_MessageIDString = LanguageConfig.GetLanguageDefText("DilaoChufaText1");

        string l_ConfirmMessageString = string.Empty;
        // Hero names are joined with 、 between them and nothing after the last one; null entries
        // are skipped.
        for (int i = 0; i < l_TempProfileList.Count; i++)
        {
            if (l_TempProfileList[i] == null)
            {
                continue;
            }
            if (i != l_TempProfileList.Count - 1)
            {
                l_ConfirmMessageString = l_ConfirmMessageString + l_TempProfileList[i].def.heroName + "、";
            }
            else
            {
                l_ConfirmMessageString = l_ConfirmMessageString + l_TempProfileList[i].def.heroName;
            }
        }
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(l_ConfirmMessageString + "\n" + l_MessageIDString, StartDilaoConfimLogic);
        return "finish";
    }

    /// <summary>
    /// Commits the team chosen by StartDilaoMatch. Each hero moves from the plain shop list to the
    /// dungeon list and from the village to the exploration list, then joins the dungeon entry with
    /// isInTanXianTeam set and gets the dungeon as its bot's target. The entry is then set to wait
    /// and today's day number is saved for the dungeon. The second ReturnUI passes
    /// MaoxianReturnMessageEffect as its callback, which shows the queued join messages.
    /// </summary>
    void StartDilaoConfimLogic(GameObject button)
    {
        if (StartDilaoMatchDef == null || StartDilaoHeroProfileList == null)
        {
            return;
        }
        if (maoxianDict.ContainsKey(StartDilaoMatchDef.name))
        {
            currentMaoxian = maoxianDict[StartDilaoMatchDef.name];
        }
        else
        {
            Debug.LogError("can not find dilao!!!");
        }


        foreach (HeroProfile profile in StartDilaoHeroProfileList)
        {
            GameSetting.uiManager.shopUI.AddYingxioUI(profile, "dilao");
            GameSetting.uiManager.shopUI.RemoveYingxioInfo("putong", profile.heroID);
            VillageHeroProfileToTanxianList(profile.heroID);

            currentMaoxian.heroList.Add(profile);
            profile.isInTanXianTeam = true;

            GetBotByHeroPorille(profile).targetDilao = currentMaoxian.targetDilaoDef;

            if (maoxianMessageList == null)
            {
                maoxianMessageList = new List<string>();
            }
            string l_IDString = LanguageConfig.GetLanguageDefText("tanchuAddInTeam");
            maoxianMessageList.Add(profile.def.heroName + l_IDString);
        }
        GameSetting.uiManager.shopUI.ResetScroll();
        currentMaoxian.maoxianState = "wait";
        hasWaitMaoxian = true;
        PlayerPrefs.SetInt(DilaoClickLogic.RandomDilaoStartDay_SaveKey + StartDilaoMatchDef.id, (int)GameSetting.GetDay());

        GameSetting.uiManager.ReturnUI(null, string.Empty ,false, false);
        GameSetting.uiManager.ReturnUI(GameSetting.gameManager.MaoxianReturnMessageEffect, string.Empty, false, true);
    }

    /// <summary>
    /// Shows each queued join message as a tip, then clears the queue; the list must already exist,
    /// which StartDilaoConfimLogic ensures.
    /// </summary>
    public void MaoxianReturnMessageEffect()
    {  
        foreach (string message in maoxianMessageList)
        {
            uiManager.TanChuTip(message, "normal");
        }
        maoxianMessageList.Clear();
    }

    /// <summary>
    /// Claims the first free of the three waiting chairs for the bot and returns its position; with
    /// all three taken, it returns chair 1's position without claiming it.
    /// </summary>
    public Vector3 SitToWaitChairPoint(MineBotAI p_Bot)
    {
        if (GameSetting.gameManager.senceManager.m_ChairPoint1.standHeroProfile == null)
        {
            GameSetting.gameManager.senceManager.m_ChairPoint1.standHeroProfile = p_Bot.heroProfile;
            return GameSetting.gameManager.senceManager.m_ChairPoint1.pointTran.position;
        }
        else if (GameSetting.gameManager.senceManager.m_ChairPoint2.standHeroProfile == null)
        {
            GameSetting.gameManager.senceManager.m_ChairPoint2.standHeroProfile = p_Bot.heroProfile;
            return GameSetting.gameManager.senceManager.m_ChairPoint2.pointTran.position;
        }
        else if (GameSetting.gameManager.senceManager.m_ChairPoint3.standHeroProfile == null)
        {
            GameSetting.gameManager.senceManager.m_ChairPoint3.standHeroProfile = p_Bot.heroProfile;
            return GameSetting.gameManager.senceManager.m_ChairPoint3.pointTran.position;
        }

        return GameSetting.gameManager.senceManager.m_ChairPoint1.pointTran.position;
    }

    /// <summary>
    /// True when the text contains any BanStringList2 entry as a substring, or equals a
    /// BanStringList entry exactly. With ab in the second list, xaby is banned; with abc in the
    /// first, only abc itself is. A missing or empty BanStringList logs and returns false before
    /// the second list is checked.
    /// </summary>
    public bool GetStringInBanList(string p_Value)
    {
        if (GameSetting.BanStringList == null || GameSetting.BanStringList.Count == 0)
        {
			Debug.LogError("屏蔽字库出错");
			return false;
		}

        if (GameSetting.BanStringList2 != null && GameSetting.BanStringList2.Count > 0)
        {
            foreach (string l_Str in GameSetting.BanStringList2)
            {
                if (p_Value.IndexOf(l_Str) >= 0)
                {
                    return true;
                }
            }
        }

        if (GameSetting.BanStringList.Contains(p_Value))
		{
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Resolves a named scene point to a world position, using a fixed vector when that point is
	/// not set and returning zero if a manager is missing. When heroRoot is given, its local
	/// position is subtracted from the result. An unknown name logs and yields zero, minus that
	/// offset if given.
	/// </summary>
	public Vector3 GetSencePos(string p_PosName , GameObject heroRoot = null)
	{
        Vector3 l_ReturnPos = Vector3.zero;
        if (GameSetting.gameManager == null || GameSetting.gameManager.yewaiManager == null || GameSetting.gameManager.senceManager == null)
        {
            return Vector3.zero;
        }
        switch (p_PosName)
        {
            case "yewaiVillagePoint":
                if (GameSetting.gameManager.yewaiManager.m_VillagePoint == null)
                {
                    return new Vector3(25.1f, 0.1f, -0.5f);
                }

                l_ReturnPos = GameSetting.gameManager.yewaiManager.m_VillagePoint.transform.position;
                break;
            case "yewaiTanxianPoint1":
                if (GameSetting.gameManager.yewaiManager.m_TanxianPoint == null)
                {
                    return new Vector3(25.1f, 0.1f, -0.5f);
                }
                l_ReturnPos = GameSetting.gameManager.yewaiManager.m_TanxianPoint.transform.position;
                break;

            case "villageStandPoint":
                if (GameSetting.gameManager.senceManager.m_VillageStandPoint == null)
                {
                    return new Vector3(-1.3f, 6.7f, -0.7f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_VillageStandPoint.pointTran.position);
                break;
            case "villageExitPoint":
                if (GameSetting.gameManager.senceManager.m_VillageExitPoint == null)
                {
                    return new Vector3(3.4f, -7f, -2.1f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_VillageExitPoint.pointTran.position);
                break;
            case "villageHotelPoint":
                if (GameSetting.gameManager.senceManager.m_HotelPoint == null)
                {
                    return new Vector3(-0.3f, -6.7f, -0.6f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_HotelPoint.pointTran.position);
                break;
            case "villageCharPoint1":
                if (GameSetting.gameManager.senceManager.m_ChairPoint1 == null)
                {
                    return new Vector3(-1.7f, -6.7f, -2.3f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_ChairPoint1.pointTran.position);
                break;
            case "villageCharPoint2":
                if (GameSetting.gameManager.senceManager.m_ChairPoint2 == null)
                {
                    return new Vector3(1.4f, -6.7f, -2f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_ChairPoint2.pointTran.position);
                break;
            case "villageCharPoint3":
                if (GameSetting.gameManager.senceManager.m_ChairPoint3 == null)
                {
                    return new Vector3(-0.1f, -6.7f, -3.3f);
                }
                l_ReturnPos = (GameSetting.gameManager.senceManager.m_ChairPoint3.pointTran.position);
                break;
            default:
                Debug.LogError("GetSencePos error : " + p_PosName);
                break;
        }

		if (heroRoot != null) {
            l_ReturnPos -= heroRoot.transform.localPosition;
		}

        return l_ReturnPos;
    }

	/// <summary>
	/// Only the one field area name checked here maps to yewaiTanxianPoint1; any other name logs
	/// and returns zero.
	/// </summary>
	public Vector3 GetMaoxianPos(string p_TargetDilaoName)
	{
		if (p_TargetDilaoName == "野外区域1") {
			return GetSencePos ("yewaiTanxianPoint1");
		} else {
			Debug.LogError ("GetMaoxianPos error : " + p_TargetDilaoName);
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Finds a hero definition by config key or by heroTypeName. Empty input and the delete and
	/// revival markers that SaveDeleteHeroData and LoadDeleteHeroData write return null without
	/// logging; no match logs and returns null.
	/// </summary>
	static public HeroDef GetHeroDefByTypeOrID(string p_HeroTypeAndID)
	{
        if (string.IsNullOrEmpty(p_HeroTypeAndID) || p_HeroTypeAndID == "delete" || p_HeroTypeAndID == "revival")
        {
            return null;
        }
        if (HeroConfig.defs.ContainsKey(p_HeroTypeAndID))
        {
            return HeroConfig.GetDefinition(p_HeroTypeAndID);
        }
		foreach (HeroDef l_HeroDef in HeroConfig.defs.Values)
		{
			if (l_HeroDef.heroTypeName == p_HeroTypeAndID)
			{
				return l_HeroDef;
			}
		}
        Debug.LogError("英雄类型找不到:" + p_HeroTypeAndID);
		return null;
	}

	/// <summary>
	/// Returns the def.id of the first live bot whose type name or ID equals the argument, or an
	/// empty string.
	/// </summary>
	public string GetHeroIdByHeroType(string p_HeroType)
	{
		foreach (MineBotAI l_TempBot in m_HeroBotList) {
            if (l_TempBot.heroProfile.def.heroTypeName == p_HeroType || l_TempBot.heroProfile.def.id == p_HeroType)
			{
				return l_TempBot.heroProfile.def.id;
			}
		}
		return string.Empty;
	}

    //判断是否是村庄里的npc
    public bool NpcIsInVillage(string p_NpcID)
    {
        // An ID with no spawned bot counts as being in the village; a spawned hero counts only if
        // its def.id is in the village list and it is not on a dungeon team.
        bool l_IsNpcInWorld = false;
        foreach (MineBotAI bot in m_HeroBotList)
        {
            if (bot.heroProfile.heroID == p_NpcID)
            {
                l_IsNpcInWorld = true;
                break;
            }
        }

        if (!l_IsNpcInWorld)
        {
            return true;
        }

        foreach (HeroProfile p in m_InVillageHeroProfileList)
        {
            if (p.def.id == p_NpcID && !p.isInTanXianTeam)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// IDs containing npc, Npc or NPC always count as present. Otherwise a village hero counts
    /// unless it is on a dungeon team while p_NeedInVillage is true. With p_NeedInVillage false,
    /// the exploration list is searched as well. Working heroes are never searched.
    /// </summary>
    public bool HasHero(string p_HeroID ,bool p_NeedInVillage = true)
	{
        if (p_HeroID.IndexOf("npc") > -1 || p_HeroID.IndexOf("Npc") > -1 || p_HeroID.IndexOf("NPC") > -1)
        {
            return true;
        }
		foreach (HeroProfile l_Profile in m_InVillageHeroProfileList)
		{
			if (l_Profile.def.id == p_HeroID)
			{
                if (!l_Profile.isInTanXianTeam || !p_NeedInVillage)
                {
                    return true;
                }
                
			}
		}

        if (!p_NeedInVillage)
        {
            foreach (HeroProfile l_Profile in m_TanxianHeroProfileList)
            {
                if (l_Profile.def.id == p_HeroID)
                {
                    return true;
                }
            }
        }

        return false;
	}

	/// <summary>
	/// World spot for a dungeon: a random exploration point for YeWai, otherwise the position of
	/// the scene object with the dungeon's name. A missing object logs and falls back to a random
	/// point of definition 1001; a null definition logs and returns zero.
	/// </summary>
	public Vector3 GetDilaoTran(DilaoDef p_DilaoDef)
	{
		if (p_DilaoDef == null) {
			Debug.LogError("获取位置错误!");
			return Vector3.zero;
		}

		//野外
		if (p_DilaoDef.dilaoType == DilaoType.YeWai) {
			return GameSetting.gameManager.yewaiManager.RandomGetTanxianPos(p_DilaoDef);
		}

        if (GameObject.Find(p_DilaoDef.name) == null)
        {
            Debug.LogError("地牢获取出错。进行补救措施：" + p_DilaoDef.name);
            return GameSetting.gameManager.yewaiManager.RandomGetTanxianPos(DilaoConfig.GetDefinition(1001));
        }

		return GameObject.Find(p_DilaoDef.name).transform.position;
	}

    /// <summary>
    /// Stops ticking an expedition that has at most one hero; entries with more heroes are ignored.
    /// When found in dilaoMaoxianUpdateList, that hero's bot loses its m_SingleMaoxianInfo, the
    /// entry is removed and returnUpdate is raised, so Update's loop stops before enumerating the
    /// changed list.
    /// </summary>
    public void RemoveUpdateMaoxianInfo(DilaoMaoxianInfo p_MaoxianInfo)
    {
        if (p_MaoxianInfo == null || p_MaoxianInfo.heroList.Count > 1)
        {
            return;
        }

        foreach (DilaoMaoxianInfo info in dilaoMaoxianUpdateList)
        {
            if (info == p_MaoxianInfo)
            {
                MineBotAI tempBot = GameSetting.gameManager.GetBotByHeroPorille(p_MaoxianInfo.heroList[0]);
                if (tempBot != null)
                {
                    tempBot.m_SingleMaoxianInfo = null;
                }
                
                dilaoMaoxianUpdateList.Remove(p_MaoxianInfo);
                GameSetting.gameManager.returnUpdate = true;
                return;
            }
        }
    }

    /// <summary>
    /// Hotel rest in seconds: TiredPoint × tiredRate% × HEROSLEEP_TIME × hotel rate × (1 − saved
    /// reduction) × GetSleepRate(level), halved with VIP. Example: 50 points, tiredRate 100, rate
    /// 1, no reduction and level 3 give 50 × 200 × 1.5 = 15000, or 7500 with VIP. The int casts
    /// truncate toward zero.
    /// </summary>
    public static int GetHeroSleepTime(HeroProfile p_TargetHero)
    {
        float l_TempRate = float.Parse(GameSetting.GetInvertalTimeRate("hotel" , false));
        int l_BasicTime = (int)(p_TargetHero.TiredPoint * p_TargetHero.def.tiredRate * 0.01f * HEROSLEEP_TIME * l_TempRate * (1 - PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_HotelSleepLessRate)) * GetSleepRate(p_TargetHero.level));
        if (PlayerPrefs.GetInt("buyVIP") != 0)
        {
            l_BasicTime = (int)(l_BasicTime * 0.5f);
        }
        return l_BasicTime;//秒
    }

    /// <summary>
    /// Level factor: the level times 0.2 at level 1 or below, times 0.5 for levels 2 to 5, and
    /// times 1.0 above that; so level 3 gives 1.5 and level 8 gives 8.
    /// </summary>
    public static float GetSleepRate(int p_HeroLevel)
    {
        float l_TempRate = 0.5f;
        if (p_HeroLevel <= 1)
        {
            l_TempRate = 0.2f;
        }
        else if (p_HeroLevel < 6)
        {
            l_TempRate = 0.5f;
        }
        else if (p_HeroLevel < 11)
        {
            l_TempRate = 1.0f;
        }
        else
        {
            l_TempRate = 1.0f;
        }

        return p_HeroLevel * l_TempRate;
    }

    /// <summary>
    /// Shows or hides the trade button, its lock flag and the trade NPC together; when the game
    /// menu has showBanHaoMessage set, only the lock flag is cleared and nothing else changes.
    /// </summary>
    public void SetDealSystemActive(bool p_Active)
    {
        if (GameSetting.uiManager.gameMenu != null && GameSetting.uiManager.gameMenu.showBanHaoMessage)
        {
            GameSetting.uiManager.buildingButton.dealLock = false;
            return;
        }
		GameSetting.uiManager.buildingButton.dealLock = p_Active;
		GameSetting.uiManager.buildingButton.dealButton.gameObject.SetActive(p_Active);
		senceManager.m_VillageManager.dealNpcObject.SetActive (p_Active);
    }

    /// <summary>
    /// Non-zero seed with a magnitude from 9999 to 65499, because Range's int upper bound is
    /// exclusive, and a random sign; Range(0, 2) yields 0 or 1, so each sign is equally likely.
    /// </summary>
    public static int GetRandomSeed()
    {
        int l_TempSeed = UnityEngine.Random.Range(9999, 65500);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            l_TempSeed = l_TempSeed * -1;
        }
        return l_TempSeed;
    }

    /// <summary>
    /// True only when GameSetting holds a GameManager with DebugMode on.
    /// </summary>
    static public bool CheckDebug()
    {
        if (GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes all language-bound labels, sprites and dungeon titles; the quest panel is redrawn
    /// only when a quest is saved under EventUIPanel.SAVEKEY_QUESTINFO.
    /// </summary>
    static public void ChangeLanguage()
    {
        LanguageChangeLabel.ChangeLanguage();
		LanguageChangeSprite.ChangeLanguage ();
		GameSetting.gameManager.yewaiManager.ResetDilaoTitleName ();

		//刷新任务信息
		if (!string.IsNullOrEmpty (PlayerPrefs.GetString (EventUIPanel.SAVEKEY_QUESTINFO))) {
			GameSetting.uiManager.questInfoManager.SetQuestInfo(PlayerPrefs.GetString (EventUIPanel.SAVEKEY_QUESTINFO));
		}
    }

    /// <summary>
    /// Registers an effect once, creating the list on first use; null and duplicate objects are
    /// ignored.
    /// </summary>
    public void AddBattleEffect(GameObject p_BattleEffectObject)
    {
        if (battleEffectList == null)
        {
            battleEffectList = new List<GameObject>();
        }

        if (p_BattleEffectObject == null || battleEffectList.Contains(p_BattleEffectObject))
        {
            return;
        }

        battleEffectList.Add(p_BattleEffectObject);
    }

    /// <summary>
    /// Unregisters an effect; the list must already exist, which AddBattleEffect ensures.
    /// </summary>
    public void RemoveBattleEffect(GameObject p_BattleEffectObject)
    {
        if (p_BattleEffectObject == null || !battleEffectList.Contains(p_BattleEffectObject))
        {
            return;
        }

        battleEffectList.Remove(p_BattleEffectObject);
    }

    /// <summary>
    /// Records the wanted effect visibility only when effects are registered and the value differs;
    /// the effect objects themselves are not touched here.
    /// </summary>
    public void SetBattleEffectActive(bool p_Active)
    {
        if (battleEffectList == null || battleEffectList.Count == 0 || l_BattleEffectActive == p_Active)
        {
            return;
        }

        l_BattleEffectActive = p_Active;
    }

    /// <summary>
    /// True if a village profile has this heroID; returns false whenever no bots exist, even if the
    /// village list has entries.
    /// </summary>
    public bool FindHeroInVillageList(string p_HeroID)
    {
        if (m_HeroBotList == null)
        {
            return false;
        }

        if (m_HeroBotList.Count == 0)
        {
            return false;
        }

        foreach (var villageHero in m_InVillageHeroProfileList)
        {
            if (villageHero != null && villageHero.heroID == p_HeroID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ads are allowed unless no GameManager is registered or platformType is the single
    /// PlatformType value excluded below.
    /// </summary>
    static public bool GetCanPlayAd()
    {
        if (GameSetting.gameManager == null)
        {
            return false;
        }

        if (GameSetting.gameManager.platformType == PlatformType.HuaWei)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 检查并重置饰品
    /// </summary>
    public void CheckAndResetAccessory()
    {
        // Any fashion item whose saved state is 2 but that no live bot has saved as its accessory
        // is set back to state 1; other states are left alone, and nothing happens without a
        // fashion list.
        if (ItemConfig.shizhuangList == null)
        {
            return;
        }

        foreach (ItemDef def in ItemConfig.shizhuangList)
        {
            if (def == null)
            {
                continue;
            }
            bool find = false;
            if (PlayerPrefs.GetInt(def.id + ItemConfig.AccessoryState_SaveKey) == 2 && GameSetting.gameManager.m_HeroBotList != null)
            {
                foreach (MineBotAI bot in GameSetting.gameManager.m_HeroBotList)
                {
                    if (bot != null && bot.heroProfile != null && PlayerPrefs.GetInt(bot.heroProfile.heroID + HeroPartsLayerLogic.HeroAccessory_SaveKey) == def.id)
                    {
                        find = true;
                        break;
                    }
                }

                if (!find)
                {
                    Debug.LogError("穿戴的人没找到！");
                    PlayerPrefs.SetInt(def.id + ItemConfig.AccessoryState_SaveKey, 1);
                }
            }
        }
    }
}
