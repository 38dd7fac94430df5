/*
 * Drives a two-mode hero shop screen: "putong" entries are rebuilt from the game manager's village
 * hero list and kept in a dictionary keyed by hero ID, while "dilao" entries live in a list that
 * survives mode switches by being parked, hidden, under a "TempPos" child. The two buttons call
 * ClearShop and then Init to tear down and rebuild the grid and scroll view, and tween the button
 * heights. Hero entries and the item panel send string commands to SendYingXioPrefabMessage, which
 * switches the item tab, equips the panel's selected item onto the selected hero ("jiaofu"), or
 * dispatches heroes ("chufa"). Dispatched hero IDs are queued and only destroyed later, when
 * RemoveWaitRemoveHero runs. Equipped items are reconciled against inventory by CheckItemIsJiaofu,
 * ResetPutongHeroWepon and GetHeroWeponMoney.
 */
using UnityEngine;
using System.Collections.Generic;
using static EnumType;

public class ShopUI : MonoBehaviour
{
    /// <summary>
    /// Instantiated under the grid by both AddYingxioUI overloads through NGUITools.AddChild; if it
    /// is unassigned, Init logs an error and returns before any grid, button or panel setup.
    /// </summary>
    public GameObject yingxioPrefab;

    //普通商店英雄信息
    private Dictionary<string, YingXioPrefabLogic> putongYingxioInfoDict;
    //迪劳商店英雄信息
    private List<YingXioPrefabLogic> dilaoHeroInfoList;

    /// <summary>
    /// Set to 3 on each Init; "chufa" in dilao mode refuses to start when the list holds fewer
    /// entries than this.
    /// </summary>
    private int m_MaxHeroCount;//最多允许的英雄数量

    //查看菁英堂的背景
    private Transform back;
    private Transform yingxioBack;//菁英堂背景

    //菁英堂ScrollView
    private Transform yingxioScroll;
    //菁英堂的Grid
    private Transform yingxioGrid;
    //菁英堂的滑动
    private UIScrollView yingxioScrollView;
    //ScrollView第一次刷新的位置
    private Vector3 Firstoffset;
    //当前点击的英雄
    private YingXioPrefabLogic currentSelectHeroLogic;

    //档案界面
    public Transform tanchuUI;

    //UIManager
    private UIManager uiManager;

    //商店类型
    [HideInInspector] public EnumType.UIType m_UIType = EnumType.UIType.ShopUI;
    /// <summary>
    /// Holds "putong" or "dilao". The button handlers compare against it so that clicking the
    /// active mode does nothing; any other value makes Init build no entries.
    /// </summary>
    private string m_ShopType;

    //记录当前选择的Hero的对应的Bot
    private MineBotAI m_HeroBot;

    //商店滑块控件
    private UISlider shopSlider;
    //商店摄像机
    private Camera shopCamera;
    //UIpanel脚本自带的透明度
    private UIPanel panel;

    //商店按钮
    private Transform putongButton;
    private Transform dilaoButton;

    /// <summary>
    /// True only when the village hero list exists and holds at least one profile; it reads the
    /// game manager live on each access.
    /// </summary>
    [HideInInspector]
    public bool ShopHasHero 
    { 
        get
        {
            if (GameSetting.gameManager.m_InVillageHeroProfileList != null && GameSetting.gameManager.m_InVillageHeroProfileList.Count > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Taken from the putong button in Init; ButtonTweenPos moves it between the back and up
    /// heights.
    /// </summary>
    private TweenPositionY ptTP;   // 普通按钮的tween
    private TweenPositionY dlTP;

    //按钮的回收高度
    private float buttonBackYPos = 305.2f;
    //按钮的弹出高度
    private float buttonUpYPos = 297.4f;

    /// <summary>
    /// These two flags record which button is raised, so each click handler only tweens a button
    /// whose state actually changes.
    /// </summary>
    private bool ptIsClick;
    private bool dlIsClick;

    /// <summary>
    /// -1 means idle. CheckDefaultInit sets 5, and Update then increments it once per frame: 6, 7
    /// and so on up to 11, which is above 10. That happens on the sixth frame, when CheckLayer runs
    /// once on each dilao entry and the counter returns to -1.
    /// </summary>
    private int checkLayerCount = -1;

    private float clickPosY = 297.4f;
    private float normalPosY = 305.2f;

    /// <summary>
    /// Filled by "chufa" and drained by RemoveWaitRemoveHero, which removes every queued ID and
    /// then clears the list.
    /// </summary>
    private List<string> waitRemoveHeroIDList;
    /// <summary>
    /// Gives the mode that RemoveWaitRemoveHero applies to every queued ID; an empty value means
    /// nothing is pending.
    /// </summary>
    private string waitRemoveHeroType = string.Empty;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the panel's alpha onto the slider every frame, so the slider fades together with
        // the panel.
        if (panel != null && shopSlider != null
            && panel.alpha != shopSlider.alpha)
        {
            shopSlider.alpha = panel.alpha;
        }

        // The delayed layer check only runs while the counter is positive; see checkLayerCount.
        if (checkLayerCount > 0)
        {
            checkLayerCount++;
            if (checkLayerCount > 10)
            {
                checkLayerCount = -1;
                foreach( YingXioPrefabLogic it in dilaoHeroInfoList)
                {
                    it.CheckLayer();
                }
            }
        }
    }

    /// <summary>
    /// 初始化商店界面
    /// </summary>
    public void Init(string p_ShopType)
    {
        // Init runs again on every mode switch, so the collections are created only on the first
        // call and reused after that.
        panel = transform.GetComponent<UIPanel>();
        if( putongYingxioInfoDict == null)
        {
            putongYingxioInfoDict = new Dictionary<string, YingXioPrefabLogic>();
        }
        if (dilaoHeroInfoList == null)
        {
            dilaoHeroInfoList = new List<YingXioPrefabLogic>();
        }

        // The delegate binds ShopSliderChange by method name. The Count check stops repeated Init
        // calls from adding the same handler again.
        shopSlider = transform.Find("YingxioBack/Slider").GetComponent<UISlider>();
        shopSlider.alpha = 1;
        EventDelegate ed = new EventDelegate(this, "ShopSliderChange");
        if (shopSlider.onChange.Count == 0)
        {
            shopSlider.onChange.Add(ed);
        }

        m_ShopType = p_ShopType;
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        m_MaxHeroCount = 3;
        currentSelectHeroLogic = null;

        if (yingxioPrefab == null)
        {
            Debug.LogError("yingxioPrefab is null!!");
            return;
        }

        //查看武器的tanchu界面
        if (UIManager.InitUIObject(this.transform, ref tanchuUI, "TanchuPanel"))
        {
        }

        //菁英堂-------------
        if (UIManager.InitUIObject(this.transform, ref back, "MainBack"))
        {
        }
        // Stays null in dilao mode, where the existing list entries are reused instead of profiles
        // being read.
        List<HeroProfile> p_HeroProfileList = null;
        if (m_ShopType == "putong")
        {
            p_HeroProfileList = GameSetting.gameManager.m_InVillageHeroProfileList;
            if (UIManager.InitUIObject(this.transform, ref yingxioBack, "YingxioBack")
            && UIManager.InitUIObject(yingxioBack, ref yingxioScroll, "ScrollView")
            && UIManager.InitUIObject(yingxioScroll, ref yingxioGrid, "Grid")
            && p_HeroProfileList != null && p_HeroProfileList.Count > 0)
            {
                // The addType argument equals m_ShopType, so AddYingxioUI keeps each new entry in
                // the grid instead of parking it.
                foreach (var heroProfile in p_HeroProfileList)
                {
                    YingXioPrefabLogic yingxio = AddYingxioUI(heroProfile, m_ShopType);
                }

                //刷新一遍grid和scrollview
                UIManager.FlushRank(ref yingxioGrid, ref yingxioScroll);

                //设置一下当前选择的英雄
                foreach(Transform hero in yingxioGrid.transform)
                {
                    // Selects the first grid child after FlushRank has re-laid out the grid; the
                    // break limits this to one child.
                    currentSelectHeroLogic = hero.GetComponent<YingXioPrefabLogic>();
                    currentSelectHeroLogic.SetClickEffect(true);
                    m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
                    break;
                }
            }
        }
        else if (m_ShopType == "dilao")
        {
            // Reuses the dilao entries that ClearShop parked under TempPos; nothing is shown
            // unless exactly three are held.
            if (UIManager.InitUIObject(this.transform, ref yingxioBack, "YingxioBack")
            && UIManager.InitUIObject(yingxioBack, ref yingxioScroll, "ScrollView")
            && UIManager.InitUIObject(yingxioScroll, ref yingxioGrid, "Grid")
            && dilaoHeroInfoList.Count == 3)
            {
                foreach (var yingxio in dilaoHeroInfoList)
                {
                    // With a duration of 0 this sets alpha to 1 immediately, undoing the 0 alpha
                    // that AddYingxioUI applies to parked entries.
                    TweenAlpha.Begin(yingxio.gameObject, 0f, 1);
                    yingxio.gameObject.SetActive(true);

                    if( yingxio.heroProfile != null)
                    {
                        yingxio.ResetUILevel(yingxio.heroProfile);
                    }
                    // Rebinds dragging to this scroll view and moves the entry into the grid.
                    // Assigning transform.parent keeps the world scale, so the local scale is
                    // reset to one afterwards.
                    yingxio.GetComponent<UIDragScrollView>().scrollView = yingxioScroll.GetComponent<UIScrollView>();
                    yingxio.transform.parent = yingxioGrid;
                    yingxio.transform.localScale = Vector3.one;
                }

                //刷新一遍grid和scrollview
                UIManager.FlushRank(ref yingxioGrid, ref yingxioScroll);
                // The first list element becomes the selected hero and its bot is looked up.
                foreach (var yingxio in dilaoHeroInfoList)
                {
                    currentSelectHeroLogic = yingxio;
                    currentSelectHeroLogic.SetClickEffect(true);
                    m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
                    break;
                }
                // Switching the grid object off and on again runs the OnDisable and OnEnable
                // callbacks of the grid and its children.
                yingxioGrid.gameObject.SetActive(false);
                yingxioGrid.gameObject.SetActive(true);
            }
        }

        yingxioScrollView = yingxioScroll.GetComponent<UIScrollView>();
        //-------YingXio end
        //Button
        if (UIManager.InitUIObject(this.transform, ref putongButton, "PutongButton"))
        {
            // Assigning onClick, rather than adding to it, replaces the previous handler, so
            // repeated Init calls do not stack handlers.
            UIEventListener.Get(putongButton.gameObject).onClick = ClickPutongButton;
            ptTP = putongButton.GetComponent<TweenPositionY>();
        }
        if (UIManager.InitUIObject(this.transform, ref dilaoButton, "DilaoButton"))
        {
            UIEventListener.Get(dilaoButton.gameObject).onClick = ClickDilaoButton;
            dlTP = dilaoButton.GetComponent<TweenPositionY>();
        }

        // The item panel is initialised before ResetScroll wires the hero clicks. The panel then
        // opens on the WuQi tab with its first item selected.
        tanchuUI.GetComponent<TanchuUILogic>().Init();
        ResetScroll();

        TanchuUILogic tanchu = tanchuUI.GetComponent<TanchuUILogic>();
        tanchu.ChangeUIShowByType(EnumType.ItemType.WuQi);
        tanchu.CheckResetXuanZhongEffect(tanchu.currentUIType);
        tanchu.SetFristShangpinSelect();

        //设置当前商店
        m_ShopType = p_ShopType;
        if( m_ShopType == "putong")
        {
            m_ShopType = "putong";
        }else if( m_ShopType == "dilao")
        {
            m_ShopType = "dilao";
        }

    }

    /// <summary>
    /// 点击普通商店按钮
    /// </summary>
    public void ClickPutongButton(GameObject button)
    {
        // Ignores a click on the active mode. ResetTanchu sets "dilao" first so that this path
        // always rebuilds.
        if( m_ShopType == "putong")
        {
            return;
        }
        m_ShopType = "putong";
        if( !ptIsClick)
        {
            ptIsClick = true;
            ButtonTweenPos(ptTP, true);
        }
        if( dlIsClick)
        {
            dlIsClick = false;
            ButtonTweenPos(dlTP, false);
        }

        // ClearShop() with its default argument destroys the putong entries and parks the dilao
        // ones; Init then rebuilds the screen for the new mode.
        ClearShop();
        Init("putong");
    }
    /// <summary>
    /// 点击迪劳商店按钮
    /// </summary>
    public void ClickDilaoButton(GameObject button)
    {
        // Mirrors ClickPutongButton: the dilao button is raised, the putong button is lowered, and
        // the screen is rebuilt.
        if (m_ShopType == "dilao")
        {
            return;
        }
        m_ShopType = "dilao";
        if (ptIsClick)
        {
            ptIsClick = false;
            ButtonTweenPos(ptTP, false);
        }
        if (!dlIsClick)
        {
            dlIsClick = true;
            ButtonTweenPos(dlTP, true);
        }

        ClearShop();
        Init("dilao");
    }

    /// <summary>
    /// 清空商店界面上的信息
    /// </summary>
    public void ClearShop(bool clearDilao = false)
    {
        // Clears the three equipment slots on each putong entry's profile before destroying the
        // entry, then empties the dictionary.
        foreach(var hero in putongYingxioInfoDict.Values)
        {
            hero.heroProfile.wuqi = null;
            hero.heroProfile.fangju = null;
            hero.heroProfile.fuzhu = null;
            NGUITools.Destroy(hero.gameObject);
        }
        putongYingxioInfoDict.Clear();

        // With true, the dilao entries are destroyed and the list is emptied. Otherwise they are
        // stripped of equipment, deselected, hidden and reparented to TempPos, ready for Init's
        // dilao branch.
        if (clearDilao)
        {
            foreach (var hero in dilaoHeroInfoList)
            {
                hero.heroProfile.wuqi = null;
                hero.heroProfile.fangju = null;
                hero.heroProfile.fuzhu = null;

                hero.SetWeponInfo("wuqi", null, true);
                hero.SetWeponInfo("fangju", null, true);
                hero.SetWeponInfo("fuzhu", null, true);
                NGUITools.Destroy(hero.gameObject);
            }
            dilaoHeroInfoList.Clear();
        }
        else
        {
            foreach (var hero in dilaoHeroInfoList)
            {
                hero.heroProfile.wuqi = null;
                hero.heroProfile.fangju = null;
                hero.heroProfile.fuzhu = null;

                hero.SetWeponInfo("wuqi", null, true);
                hero.SetWeponInfo("fangju", null, true);
                hero.SetWeponInfo("fuzhu", null, true);
                hero.transform.parent = this.transform.Find("TempPos");
                hero.SetClickEffect(false);
                hero.gameObject.SetActive(false);
            }
        }

        // The item panel is cleared in both cases.
        tanchuUI.GetComponent<TanchuUILogic>().ClearTanchuUI();
    }

    /// <summary>
    /// 清空scrollView，并创造新的
    /// </summary>
    public void ResetScroll()
    {
        // Gives every current grid child the ClickHeroButton handler, then re-lays out the grid
        // and scroll view.
        for (int i = 0; i < yingxioGrid.childCount; i++)
        {
            UIEventListener.Get(yingxioGrid.GetChild(i).gameObject).onClick = ClickHeroButton;
        }
        UIManager.FlushRank(ref yingxioGrid, ref yingxioScroll);
    }

    /// <summary>
    /// 点击了热榜选项按钮响应
    /// 切换当前选中的英雄立绘
    /// </summary>
    public void ClickHeroButton(GameObject button)
    {
        // Clearing the old highlight first leaves exactly one entry highlighted; the selected
        // hero's bot is looked up again each time.
        if (currentSelectHeroLogic != null)
        {
            currentSelectHeroLogic.SetClickEffect(false);
        }
        currentSelectHeroLogic = button.GetComponent<YingXioPrefabLogic>();
        currentSelectHeroLogic.SetClickEffect(true);
        m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
    }

    /// <summary>
    /// For each putong entry, each filled m_*Def slot gives one of that item back to PlayerData and
    /// then empties the slot. An entry holding both a wuqi and a fuzhu item makes two +1 calls.
    /// </summary>
    public void ResetPutongHeroWepon()
    {
        foreach( var hero in putongYingxioInfoDict.Values)
        {
            if( hero.m_wuqiDef != null)
            {
                PlayerData.Additem(hero.m_wuqiDef.id, 1);
                hero.m_wuqiDef = null;
            }
            if (hero.m_fangjuDef != null)
            {
                PlayerData.Additem(hero.m_fangjuDef.id, 1);
                hero.m_fangjuDef = null;
            }
            if (hero.m_fuzhuDef != null)
            {
                PlayerData.Additem(hero.m_fuzhuDef.id, 1);
                hero.m_fuzhuDef = null;
            }
        }
    }
    
    /// <summary>
    /// 检查英雄是否已经拥有装备
    /// </summary>
    /// <param name="p_ItemID"></param>
    /// <returns></returns>
    public bool CheckShopHeroHasWepon(int p_ItemID)
    {
        // Only the entries of the current mode are searched, and the method returns true on the
        // first slot whose item ID matches.
        if( m_ShopType == "putong" && putongYingxioInfoDict != null && putongYingxioInfoDict.Count > 0)
        {
            foreach(var p_HeroLogic in putongYingxioInfoDict.Values)
            {
                if( p_HeroLogic.m_wuqiDef != null && p_HeroLogic.m_wuqiDef.id == p_ItemID)
                {
                    return true;
                }
                if (p_HeroLogic.m_fangjuDef != null && p_HeroLogic.m_fangjuDef.id == p_ItemID)
                {
                    return true;
                }
                if (p_HeroLogic.m_fuzhuDef != null && p_HeroLogic.m_fuzhuDef.id == p_ItemID)
                {
                    return true;
                }
            }
        }
        if (m_ShopType == "dilao" && dilaoHeroInfoList != null && dilaoHeroInfoList.Count > 0)
        {
            foreach (var p_HeroLogic in dilaoHeroInfoList)
            {
                if (p_HeroLogic.m_wuqiDef != null && p_HeroLogic.m_wuqiDef.id == p_ItemID)
                {
                    return true;
                }
                if (p_HeroLogic.m_fangjuDef != null && p_HeroLogic.m_fangjuDef.id == p_ItemID)
                {
                    return true;
                }
                if (p_HeroLogic.m_fuzhuDef != null && p_HeroLogic.m_fuzhuDef.id == p_ItemID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 检查这个道具有多少个被装备上了
    /// </summary>
    /// <param name="p_ItemInfo"></param>
    public void CheckItemIsJiaofu(ItemInfo p_ItemInfo)
    {
        // Sets num to the owned count minus the matching slots in the current mode. Owning 3 of an
        // item while two putong heroes hold it as wuqi gives num = 1. If the current mode has no
        // entries, num is left unchanged.
        if( p_ItemInfo == null)
        {
            return;
        }
        int p_itemNum = PlayerData.GetItemNumByID(p_ItemInfo.objectID);

        if( m_ShopType == "putong" && putongYingxioInfoDict != null && putongYingxioInfoDict.Count > 0)
        {
            foreach (var hero in putongYingxioInfoDict.Values)
            {
                if (hero.m_wuqiDef != null && hero.m_wuqiDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
                if (hero.m_fangjuDef != null && hero.m_fangjuDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
                if (hero.m_fuzhuDef != null && hero.m_fuzhuDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
            }
            p_ItemInfo.num = p_itemNum;
        }else if( m_ShopType == "dilao" && dilaoHeroInfoList != null && dilaoHeroInfoList.Count > 0)
        {
            foreach (var hero in dilaoHeroInfoList)
            {
                if (hero.m_wuqiDef != null && hero.m_wuqiDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
                if (hero.m_fangjuDef != null && hero.m_fangjuDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
                if (hero.m_fuzhuDef != null && hero.m_fuzhuDef.id == p_ItemInfo.objectID)
                {
                    p_itemNum--;
                }
            }
            p_ItemInfo.num = p_itemNum;
        }
    }

    public void SendYingXioPrefabMessage(string message)
    {
        // The tab commands switch the panel only when it is not already on that type, and then
        // reselect the first item.
        TanchuUILogic tanchu = tanchuUI.GetComponent<TanchuUILogic>();

        if( message == "wuqi")
        {
            if (tanchu.currentUIType != EnumType.ItemType.WuQi)
            {
                tanchu.ChangeUIShowByType(EnumType.ItemType.WuQi);
                tanchu.CheckResetXuanZhongEffect(tanchu.currentUIType);
                tanchu.SetFristShangpinSelect();
            }
        } else if (message == "fangju")
        {
            if (tanchu.currentUIType != EnumType.ItemType.FangJu)
            {
                tanchu.ChangeUIShowByType(EnumType.ItemType.FangJu);
                tanchu.CheckResetXuanZhongEffect(tanchu.currentUIType);
                tanchu.SetFristShangpinSelect();
            }
        }else if( message == "fuzhu")
        {
            if (tanchu.currentUIType != EnumType.ItemType.FuZhu)
            {
                tanchu.ChangeUIShowByType(EnumType.ItemType.FuZhu);
                tanchu.CheckResetXuanZhongEffect(tanchu.currentUIType);
                tanchu.SetFristShangpinSelect();
            }
        }else if( message == "jiaofu")
        {
            // "jiaofu" equips at most one item per call. It checks wuqi, then fangju, then fuzhu,
            // and takes the first slot that has a panel selection with a nonzero ID while the
            // hero's slot is empty. If that slot's JiaofuShangpin returns false, no later slot is
            // tried.
            if( currentSelectHeroLogic == null)
            {
                return;
            }

            GameSetting.gameManager.soundManager.AddSound("shop", true);

            if (tanchu.currentSelectWuqi != null && tanchu.currentSelectWuqi.itemDef.id != 0
                && currentSelectHeroLogic.heroProfile.wuqi == null)
            {
                if (tanchu.currentSelectWuqi.JiaofuShangpin())
                {
                    // Writes a new ItemProfile onto the hero's profile and updates the entry's
                    // slot display.
                    currentSelectHeroLogic.heroProfile.wuqi = new ItemProfile(tanchu.currentSelectWuqi.itemDef.id);
                    currentSelectHeroLogic.SetWeponInfo("wuqi", ItemConfig.GetDefinition(tanchu.currentSelectWuqi.itemDef.id), false);
                }
            }
            else if (tanchu.currentSelectFangju != null && tanchu.currentSelectFangju.itemDef.id != 0
                && currentSelectHeroLogic.heroProfile.fangju == null)
            {
                if (tanchu.currentSelectFangju.JiaofuShangpin())
                {
                    currentSelectHeroLogic.heroProfile.fangju = new ItemProfile(tanchu.currentSelectFangju.itemDef.id);
                    currentSelectHeroLogic.SetWeponInfo("fangju", ItemConfig.GetDefinition(tanchu.currentSelectFangju.itemDef.id), false);
                }
            }
            else if (tanchu.currentSelectFuzhu != null && tanchu.currentSelectFuzhu.itemDef.id != 0
                && currentSelectHeroLogic.heroProfile.fuzhu == null)
            {
                if (tanchu.currentSelectFuzhu.JiaofuShangpin())
                {
                    currentSelectHeroLogic.heroProfile.fuzhu = new ItemProfile(tanchu.currentSelectFuzhu.itemDef.id);
                    currentSelectHeroLogic.SetWeponInfo("fuzhu", ItemConfig.GetDefinition(tanchu.currentSelectFuzhu.itemDef.id), false);
                }
            }

        }else if (message == "chufa")
        {
            // "chufa" needs a selected hero in either mode.
            if( currentSelectHeroLogic == null)
            {
                return;
            }
            if (m_ShopType == "putong")
            {
                m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
                if (m_HeroBot != null)
                {
                    // A null target returns before any refund, list move or removal queueing. A
                    // null bot only skips starting the adventure, and the rest still runs.
                    DilaoDef dilao = DilaoConfig.GetYewaiTargetDilao();
                    if (dilao == null)
                    {
                        return;
                    }
                    DilaoMaoxianInfo maoxianInfo = new DilaoMaoxianInfo(dilao);
                    m_HeroBot.SetTargetDilao(dilao);
                    m_HeroBot.SetMaoxianInfo(maoxianInfo);
                    m_HeroBot.m_SingleMaoxianInfo.StartMaoxian();
                    m_HeroBot.CheckSwordSpriteChange();
                }

                // Refunds the equipment, moves the hero to the tanxian list and queues the entry
                // for removal. The entry object itself stays in place until RemoveWaitRemoveHero
                // runs.
                GetHeroWeponMoney(currentSelectHeroLogic);

                GameSetting.gameManager.VillageHeroProfileToTanxianList(currentSelectHeroLogic.heroProfile.heroID);

                if( waitRemoveHeroIDList == null)
                {
                    waitRemoveHeroIDList = new List<string>();
                }
                this.waitRemoveHeroType = "putong";
                waitRemoveHeroIDList.Add(currentSelectHeroLogic.heroProfile.heroID);
                currentSelectHeroLogic = null;

                //切换回主界面
                uiManager.ReturnUI(null, "shop");
            }
            else if (m_ShopType == "dilao")
            {
                // With the limit at 3, the tip reads word1 + "3" + word2.
                if (dilaoHeroInfoList.Count < m_MaxHeroCount)
                {
                    string word1 = LanguageConfig.GetLanguageDefText("dilaoHeroIsLess1");
                    string word2 = LanguageConfig.GetLanguageDefText("dilaoHeroIsLess2");
                    uiManager.TanChuTip(word1 + m_MaxHeroCount + word2, "normal");
                    return;
                }

                // Every hero's equipment is refunded before any hero is moved, queued or has its
                // bot's m_SingleMaoxianInfo cleared.
                foreach(var hero in dilaoHeroInfoList)
                {
                    GetHeroWeponMoney(hero);
                }

                this.waitRemoveHeroType = "dilao";

                foreach (var hero in dilaoHeroInfoList)
                {

                    m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(hero.heroProfile);
                    m_HeroBot.m_SingleMaoxianInfo = null;

                    if (waitRemoveHeroIDList == null)
                    {
                        waitRemoveHeroIDList = new List<string>();
                    }
                    waitRemoveHeroIDList.Add( hero.heroProfile.heroID);

                    GameSetting.gameManager.VillageHeroProfileToTanxianList(hero.heroProfile.heroID);
                }

                // The shared adventure on the game manager is started and then released, and the
                // waiting-message UI is cleared of village state.
                GameSetting.gameManager.currentMaoxian.StartMaoxian();
                GameSetting.gameManager.currentMaoxian = null;

                GameSetting.uiManager.waitMaoxianMessageUI.VillageClear();

                //切换回主界面
                uiManager.ReturnUI(null, "shop");
            } 
        }
    }

    /// <summary>
    /// 移除在商店已经派遣的英雄
    /// </summary>
    public void RemoveWaitRemoveHero()
    {
        // Does nothing when no IDs are queued or no mode is recorded; otherwise it removes each ID
        // under the recorded mode and resets both fields.
        if( waitRemoveHeroIDList == null)
        {
            waitRemoveHeroIDList = new List<string>();
        }
        if ( waitRemoveHeroIDList.Count == 0 || string.IsNullOrEmpty( waitRemoveHeroType)) 
        {
            return;
        }
        foreach(var heroID in waitRemoveHeroIDList)
        {
            RemoveYingxioInfo(waitRemoveHeroType, heroID);
        }
        waitRemoveHeroType = string.Empty;
        waitRemoveHeroIDList.Clear();
    }

    /// <summary>
    /// 移除在商店的英雄信息
    /// </summary>
    /// <param name="p_Type"></param>
    /// <param name="p_RemoveHeroID"></param>
    public void RemoveYingxioInfo(string p_Type, string p_RemoveHeroID)
    {
        // In putong mode an unknown ID returns at once, leaving the selection untouched; a removed
        // ID that was selected clears the selection.
        if(p_Type == "putong")
        {
            if (putongYingxioInfoDict.ContainsKey(p_RemoveHeroID))
            {
                NGUITools.Destroy( putongYingxioInfoDict[p_RemoveHeroID].gameObject);
                putongYingxioInfoDict.Remove(p_RemoveHeroID);
            }else
            {
                return;
            }
            if( currentSelectHeroLogic != null && p_RemoveHeroID == currentSelectHeroLogic.heroProfile.heroID)
            {
                currentSelectHeroLogic = null;
            }
        }
        else if( p_Type == "dilao")
        {
            // The break right after Remove stops the foreach from continuing over a list it has
            // just changed, which would throw.
            foreach (var yingxio in dilaoHeroInfoList)
            {
                if (p_RemoveHeroID == yingxio.heroProfile.heroID)
                {
                    NGUITools.Destroy(yingxio.gameObject);
                    dilaoHeroInfoList.Remove(yingxio);
                    break;
                }
            }
            if (currentSelectHeroLogic != null && p_RemoveHeroID == currentSelectHeroLogic.heroProfile.heroID)
            {
                currentSelectHeroLogic = null;
            }
        }
    }

    /// <summary>
    /// 在商店召回英雄，回退装备的金钱计算
    /// </summary>
    public void GetHeroWeponMoney(YingXioPrefabLogic p_SelectHero)
    {
        // Worked example: a wuqi costing 100 plus a fuzhu costing 50 gives 150 with a count of 2,
        // and one of each item leaves the inventory. If the skill effect is active and the rate is
        // nonzero, plus mode with a rate of 10 adds 20 for 170. The other mode with a rate of 0.2
        // adds 30 for 180. The int cast truncates the bonus.
        int p_AddMoney = 0;
        float p_Num = 0;
        //英雄身上有武器的话
        if (p_SelectHero.heroProfile.wuqi != null)
        {
            PlayerData.Additem(p_SelectHero.heroProfile.wuqi.def.id, -1);
            p_AddMoney += p_SelectHero.heroProfile.wuqi.def._itemCost;
            p_Num += 1f;
        }
        if (p_SelectHero.heroProfile.fangju != null)
        {
            PlayerData.Additem(p_SelectHero.heroProfile.fangju.def.id, -1);
            p_AddMoney += p_SelectHero.heroProfile.fangju.def._itemCost;
            p_Num += 1f;
        }
        if (p_SelectHero.heroProfile.fuzhu != null)
        {
            PlayerData.Additem(p_SelectHero.heroProfile.fuzhu.def.id, -1);
            p_AddMoney += p_SelectHero.heroProfile.fuzhu.def._itemCost;
            p_Num += 1f;
        }
        if (p_SelectHero.heroProfile.IsTargetEffectSkill(SkillTiggerEffect.BuyPlayerItemCostChange, false) != 0)
        {
            if (p_SelectHero.lifeSkill_ShopCostRate != 0)
            {
                if (p_SelectHero.lifeSkill_IsPlus)
                {
                    p_AddMoney += (int)(p_SelectHero.lifeSkill_ShopCostRate * p_Num);
                }
                else
                {
                    p_AddMoney += (int)((p_AddMoney * p_SelectHero.lifeSkill_ShopCostRate));
                }
            }
        }
        PlayerData.AddMoney(p_AddMoney);
    }


    /// <summary>
    /// Deselects the current hero, then adds the hero as a putong entry. AddYingxioUI then selects
    /// the first grid child and returns null for a duplicate ID. The hero leaves the team and
    /// returns to the village list, and clicks are rewired.
    /// </summary>
    public void ReturnEffect(HeroProfile p_HeroProfile)
    {
        if (p_HeroProfile == null)
        {
            return;
        }
        if( currentSelectHeroLogic !=null)
        {
            currentSelectHeroLogic.SetClickEffect(false);
        }

        AddYingxioUI(p_HeroProfile, "putong");
        p_HeroProfile.isInTanXianTeam = false;
        GameSetting.gameManager.TanxianHeroProfileToVillageList(p_HeroProfile.heroID);
            ResetScroll();
    }

    /// <summary>
    /// 英雄装备为空
    /// </summary>
    /// <param name="l_HeroInfo"></param>
    public void HeroWeponIsEmptpy(YingXioPrefabLogic l_HeroInfo)
    {
            // Each matching dilao entry is renamed and dropped from the list, but its object is
            // not destroyed.
            for (int i = 0; i < dilaoHeroInfoList.Count; i++)
            {
                if (dilaoHeroInfoList[i].heroProfile.heroID == l_HeroInfo.heroProfile.heroID)
                {
                    dilaoHeroInfoList[i].gameObject.name = "hero" + dilaoHeroInfoList[i].heroProfile.heroID;
                    dilaoHeroInfoList.RemoveAt(i);
                }
            }
    }

    /// <summary>
    /// 新增英雄
    /// </summary>
    public void AddYingxioUI(string heroID)
    {
        // Builds a fresh HeroProfile from the ID and registers the entry as putong. It sets no
        // equipment, shopType or selection.
        GameObject yingxio = NGUITools.AddChild(yingxioGrid.gameObject, yingxioPrefab);
        HeroProfile heroProfile = new HeroProfile(heroID);
        YingXioPrefabLogic yingxioLogic = yingxio.GetComponent<YingXioPrefabLogic>();
        yingxio.name = "hero" + heroID;
        yingxioLogic.Init(heroProfile, "shop");

        putongYingxioInfoDict.Add(yingxioLogic.heroProfile.heroID, yingxioLogic);
    }

    /// <summary>
    /// 新增英雄
    /// </summary>
    public YingXioPrefabLogic AddYingxioUI(HeroProfile heroProfile, string addType = "putong")
    {
        // The object is created before the duplicate check, so a duplicate putong ID costs an
        // instantiation that is destroyed at once.
        GameObject yingxio = NGUITools.AddChild(yingxioGrid.gameObject, yingxioPrefab);
        // An entry for the inactive mode is parked under TempPos at alpha 0 until Init for that
        // mode shows it.
        if( m_ShopType != addType)
        {
            yingxio.transform.parent = this.transform.Find("TempPos");
            TweenAlpha.Begin(yingxio, 0, 0);
        }
        YingXioPrefabLogic yingxioLogic = yingxio.GetComponent<YingXioPrefabLogic>();
        yingxio.name = addType + heroProfile.heroID;

        //给英雄设置武器装备信息
        yingxioLogic.Init(heroProfile, "shop");
        yingxioLogic.shopType = addType;
        if (heroProfile.wuqi != null)
        {
            yingxioLogic.SetWeponInfo("wuqi", ItemConfig.GetDefinition(heroProfile.wuqi.def.id), false);
        }
        if (heroProfile.fangju != null)
        {
            yingxioLogic.SetWeponInfo("fangju", ItemConfig.GetDefinition(heroProfile.fangju.def.id), false);
        }
        if (heroProfile.fuzhu != null)
        {
            yingxioLogic.SetWeponInfo("fuzhu", ItemConfig.GetDefinition(heroProfile.fuzhu.def.id), false);
        }

        if( addType == "putong")
        {
            if (putongYingxioInfoDict.ContainsKey( heroProfile.heroID))
            {
                NGUITools.Destroy(yingxio);
                return null;
            }
            putongYingxioInfoDict.Add(yingxioLogic.heroProfile.heroID, yingxioLogic);

            //设置当前选择为第一个
            foreach (Transform hero in yingxioGrid.transform)
            {
                // Each putong add reselects the first grid child.
                currentSelectHeroLogic = hero.GetComponent<YingXioPrefabLogic>();
                currentSelectHeroLogic.SetClickEffect(true);
                m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
                break;
            }
        }
        else if( addType == "dilao")
        {
            // Dilao entries are appended without any check on their ID.
            dilaoHeroInfoList.Add(yingxioLogic);
        }
        
        return yingxioLogic;
    }

    /// <summary>
    /// Re-applies the highlight on the selected entry.
    /// </summary>
    public void LateShowUILogic()
    {
        
        if( currentSelectHeroLogic != null)
        {
            currentSelectHeroLogic.SetClickEffect(true);
        }
    }

    /// <summary>
    /// Each tab command switches only when the tab differs, so after these three calls the panel is
    /// on WuQi.
    /// </summary>
    public void ShowUILogic()
    {
        SendYingXioPrefabMessage("fuzhu");
        SendYingXioPrefabMessage("fangju");
        SendYingXioPrefabMessage("wuqi");
        UIManager.FlushRank(ref yingxioGrid, ref yingxioScroll);

        YingXioPrefabLogic resultInfo = null;
        // Selects the entry with the greatest local y, which is the topmost in the grid, and
        // clears every other highlight. If there are no putong entries, the method returns before
        // the panel or buttons change.
        foreach (var hero in putongYingxioInfoDict.Values)
        {
            if( resultInfo == null)
            {
                resultInfo = hero;
            }else
            {
                if( hero.transform.localPosition.y > resultInfo.transform.localPosition.y)
                {
                    resultInfo = hero;
                }
            }

            hero.SetClickEffect(false);
        }

        if( resultInfo == null)
        {
            return;
        }
        //设置响应逻辑
        resultInfo.SetClickEffect(true);
        currentSelectHeroLogic = resultInfo;
        m_HeroBot = GameSetting.gameManager.GetBotByHeroPorille(currentSelectHeroLogic.heroProfile);
        TanchuUILogic tanchu = tanchuUI.GetComponent<TanchuUILogic>();
        tanchu.ChangeUIShowByType(EnumType.ItemType.WuQi);
        tanchu.CheckResetXuanZhongEffect(tanchu.currentUIType);
        tanchu.SetFristShangpinSelect();
        // Forces the putong button up and the dilao button down, whatever state the flags held
        // before.
        ptIsClick = true;
        dlIsClick = false;
        ButtonTweenPos(ptTP, true);
        ButtonTweenPos(dlTP, false);
    }

    /// <summary>
    /// 按钮弹出，并记录按钮弹出状态
    /// </summary>
    private void ButtonTweenPos(TweenPositionY p_TP, bool p_IsUP)
    {
        // Going up tweens from 305.2 to 297.4 and going back reverses this. ResetToBeginning
        // restarts the tween from the start value each time.
        float to = 0;
        float from = 0;

        if (p_IsUP)
        {
            to = buttonUpYPos;
            from = buttonBackYPos;
        }else
        {
            to = buttonBackYPos;
            from = buttonUpYPos;
        }
        p_TP.from = from;
        p_TP.to = to;
        p_TP.ResetToBeginning();
        p_TP.Play();
    }

    /// <summary>
    /// 从老将处点击战报后，需要调整为我方视角，即重置商店界面
    /// </summary>
    public void ResetTanchu()
    {
        // Setting "dilao" first defeats ClickPutongButton's same-mode guard, which forces a full
        // putong rebuild.
        TanchuUILogic tanchu = tanchuUI.GetComponent<TanchuUILogic>();
        tanchu.ChangeUIShowByType(EnumType.ItemType.WuQi);
        m_ShopType = "dilao";
        ClickPutongButton(gameObject);
    }

    /// <summary>
    /// Bound by name in Init through EventDelegate, so renaming this method breaks the slider
    /// binding.
    /// </summary>
    public void ShopSliderChange()
    {

    }

    /// <summary>
    /// 检查默认的初始化
    /// 现在默认初始化是普通，如果有将领，则为将领界面
    /// </summary>
    public void CheckDefaultInit()
    {
        // Opens dilao when it holds any entries and putong otherwise. It then schedules the
        // delayed layer check and restores the selection highlight.
        if( dilaoHeroInfoList.Count > 0)
        {
            ClickDilaoButton(gameObject);
        }else
        {
            ClickPutongButton(gameObject);
        }
        checkLayerCount = 5;
        LateShowUILogic();
    }
}
