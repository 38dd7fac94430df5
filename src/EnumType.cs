/// <summary>
/// Groups the game's shared enumerations as nested types of one class, so other code names them as
/// EnumType.GameState, EnumType.ItemID and so on. The class holds no state or logic. Enums without
/// explicit numbers count from zero in declaration order, so inserting or reordering members shifts
/// every later value and anything stored or cast as an int. ItemID and DilaoID pin their numbers
/// explicitly.
/// </summary>
public class EnumType
{
    /// <summary>
    /// Does nothing; the nested enums are used without creating an instance.
    /// </summary>
    public EnumType()
    {

    }

    public enum DilaoMaoxianState
    {
        /// <summary>
        /// As the zero member, None is what an unassigned field of this type holds, since
        /// default(DilaoMaoxianState) is 0.
        /// </summary>
        None,
        Ready,
        Start,
        Dilao,
        FailureBouns,
        FailureBack,
        FailureBackStart,
        WaitStandPointEmpty,
        Back,
        FanhuiWaitPoint,
        WaitBouns,
        GoSleep,
        WaitSleepReady,
    }

    public enum CustomerCreditState
    {
        Lend_Yet,   //已放款
        Money_Escape,   //钱走了其他方向
        Money_NoDebt,   //钱到账,没有还款压力
        Mortgage_Live,   //已放款，抵押物还在
        Mortgage_Dead,   //已放款，抵押物已被拍卖
    }

    /// <summary>
    /// Shares four member names with CustomerCreditState but lacks Lend_Yet, so the numbers differ
    /// by one: Money_Escape is 1 there and 0 here. Converting by name keeps the meaning, but
    /// casting by int turns CustomerCreditState.Money_NoDebt (2) into RecoverType.Mortgage_Live.
    /// </summary>
    public enum RecoverType
    {
        Money_Escape,   //钱转到其他人手中，需要通过赌博和要债拿回
        Money_NoDebt,   //已到账，需要要债才能拿
        Mortgage_Live,  //已放款，抵押物还在，需要溜达拿回
        Mortgage_Dead,   //已放款，抵押物已被拍卖，赎回概率降低
    }

    public enum UILayerType
    {
        TitleUI,
        OneLevelUI,
        TwoLevelUI
    }


    public enum UIType
    {
        GameStartMenuUI,
        GameMenuUI,
        SenceUI,
        ZhiZaoUI,
        ShopUI,
        TipsUI,
        Loading,
    }


    public enum HeroType
    {
        Hero,
        Npc
    }

    public enum Sex      //性别
    {
        /// <summary>
        /// None is 0, so it is the value of any Sex field left unset.
        /// </summary>
        None,
        Male,
        Female,
    }

    /// <summary>
    /// Members come in blocks of eight per part: Face 0–7, Hair 8–15, Body 16–23, Nose 24–31, Eye
    /// 32–39 and Mouth 40–47. Each block runs w1–w3, m1–m3, mRandom, wRandom, so Eye_m2 is 32 + 4 =
    /// 36. Adding a member inside one block shifts every later block.
    /// </summary>
    public enum PartsType
    {
        Face_w1,
        Face_w2,
        Face_w3,
        Face_m1,
        Face_m2,
        Face_m3,
        Face_mRandom,
        Face_wRandom,
        Hair_w1,
        Hair_w2,
        Hair_w3,
        Hair_m1,
        Hair_m2,
        Hair_m3,
        Hair_mRandom,
        Hair_wRandom,
        Body_w1,
        Body_w2,
        Body_w3,
        Body_m1,
        Body_m2,
        Body_m3,
        Body_mRandom,
        Body_wRandom,
        Nose_w1,
        Nose_w2,
        Nose_w3,
        Nose_m1,
        Nose_m2,
        Nose_m3,
        Nose_mRandom,
        Nose_wRandom,
        Eye_w1,
        Eye_w2,
        Eye_w3,
        Eye_m1,
        Eye_m2,
        Eye_m3,
        Eye_mRandom,
        Eye_wRandom,
        Mouth_w1,
        Mouth_w2,
        Mouth_w3,
        Mouth_m1,
        Mouth_m2,
        Mouth_m3,
        Mouth_mRandom,
        Mouth_wRandom
    }

    public enum QuestMarkPosType
    {
        Yewai_VillageQuestRoot,
        Village_KuangQuestRoot,
        Village_KuangMasterQuestRoot,
        Village_ForestQuestRoot,
        Village_ForestMasterQuestRoot,
        Village_ShopQuestRoot,
        Village_TiejiangQuestRoot,
        Village_TiejiangMasterQuestRoot,
        Village_LianjinQuestRoot,
        Village_LianjinMasterQuestRoot,
        Village_HotelQuestRoot,
        Village_HotelMasterQuestRoot,
        Room_TiejiangMaster,
        Room_LianjinMaster,
        Room_KuangMaster,
        Room_ForestMaster,
        Room_HotelMaster,
        All_QuestRoot
    }
    public enum GameFlowState
    {
        StartBusiness,  //开始营业
        CustmoerComing, //有顾客抵达
        OpenIOU,   //打开借据
        Agree,    //同意放款
        Refuse,    //拒绝放款
        ChargeInterest,   //收取利息
        Close,    //打烊
    }

    /// <summary>
    /// StartMenu is 0, so it is the value of a GameState field that was never assigned.
    /// </summary>
    public enum GameState
    {
        StartMenu,  //开始界面
        StartGame,    //开始游戏 初始化数据
        GameMenu,     //游戏菜单界面 
        StartShop,    //开始营业
        WaitCustomer,  //等待顾客
        CustomerComing,  //顾客抵达
        CustomerInfo,    //顾客信息细节
        MortgageInfo,    //抵押物信息细节
        InterestSelect,  //利率选择
        DrivingCustomer,   //顾客离开
        CustomerLevel,     //顾客评分
        LoanSummary,     //关闭当次放贷
        RecoverInfo,    //抵押物还款界面
        RecoverGame,   //抵押物拿回来
    }

    public enum HeroFsmState
    {
        Ready,
        Chufa,
        TanxianWait,
        TanxianRun,
        FanhuiYewai,
        FanhuiVillage,
        SleepHotel,
        DilaoChufa,  //出发
        DilaoWait,
        DilaoBouns,
        DilaoFanhuiVillage,
        HotelFullToWait,//旅馆满了 回去等所有人开始出发  
        StandPointFullWait,//去驴 人满了  回去等所有人开始出发
        Wait,//回村等待
    }

    public enum ItemType
    {
        WuQi,
        FangJu,
        FuZhu,
        CaiLiao,
        Moju,
        Juqing,
        Letter,
        Accessory,
        Cangku,
    }

    public enum HeroID
    {
        hero_001,
        hero_002,
        hero_003,
    }

    public enum SelectBarType
    {
        SelectBar1,
        SelectBar2,
        SelectBar3,
    }

    public enum EventType
    {
        tiaozhuan,  //跳转
        zhongyao,  //种药
        zhixian,   //制线
        chongfu,
        dayChongfu,
        yindao,    //引导
    }

    /// <summary>
    /// Values are explicit and not contiguous, so casting any int still yields an ItemID. For
    /// example, (ItemID)104 is ShuYe, while (ItemID)110 names no member and only Enum.IsDefined
    /// tells the two apart.
    /// </summary>
    public enum ItemID
    {
        garbage = 9999,
        duanJian = 10001,
        muChui = 10002,
        tieGuo = 20001,
        huShenFu = 30001,
        Wood = 101,
        Iron = 102,
        Jem = 103,
        ShuYe = 104,
        Glass = 105,
        Ball = 106,
        Stick = 107,
        Plastic = 108,
        Feather = 109
    }

    public enum RareLevel
    {
        Common,
        Normal,
        Rare,
        SuperRare,
        Legend,
    }

    public enum CustomerCreditID
    {
        CustomerCredit1,
        CustomerCredit2,
        CustomerCredit3,
    }

    public enum WorkInfoID
    {
        None,
        Work1,
        Work2,
        Work3,
        Work4,
    }

    /// <summary>
    /// C# accepts the Chinese identifiers, and ToString returns that text. The numbers are
    /// explicit, so they stay fixed if members are reordered.
    /// </summary>
    public enum DilaoID
    {
        野外区域1 = 1001,
        野外区域2 = 1002,
        迷雾泥沼 = 2000,
        平原闸口 = 2004,
        森林阶段1 = 8001,
        森林阶段2 = 8002,
        矿洞阶段1 = 9001,
        矿洞阶段2 = 9002,
    }

    public enum CityType
    {
        Building1,
        Building2,
        Building3,
        Building4,
        Building5,
    }
    public enum DilaoType
    {
        Yewai,
        Dilao,
        Guanqia,
        RandomDilao,
        ZiYuan,
        RenWu,
        YeWai = Yewai,
        YEWAI = Yewai,
        Normal = Yewai,
    }

    public enum CreditType
    {
        Credit,
        Mortgage,
    }

    /// <summary>
    /// Covers the same three currencies as MarketTitleType but in another order: here Money is 0
    /// and Gem is 1, while there Gem is 0 and Gold is 1. An int cast from MarketType.Money
    /// therefore gives MarketTitleType.Gem.
    /// </summary>
    public enum MarketType
    {
        Money,
        Gem,
        TimeGem,
    }
    /// <summary>
    /// The suffixes in these names are not their values. Market99 is declared first, so it equals 0
    /// and is the default, and Market21 is 4.
    /// </summary>
    public enum MarketID
    {
        Market99,
        Market0,
        Market1,
        Market2,
        Market21,
        Market3,
        Market31,
        Market4,
        Market41,
        Market5,
        Market51,
        Market6,
        Market61,
        Market7,
        Market8,
        Market9,
        MarketA,
        MoneySet0,
        MoneySet1,
        MoneySet11,
        MoneySet2,
        MoneySet22,
        MoneySet3,
        MoneySet33,
        WeaponSet1,
        WeaponSet2,
        WeaponSet3,
        MaoXianSet1,
        MaoXianSet2,
        MaoXianSet3,
        MaoXianSet4,
        CaiLiao1,
        CaiLiao2,
        CaiLiao3,
        CaiLiao4,
        CaiLiao5,
        CaiLiao6,
        CaiLiao7,
        CaiLiao8,
        CaiLiao9,
        CaiLiao10,
        CaiLiao11,
        CaiLiao12,
        CaiLiao13,
        CaiLiao14,
        CaiLiao15,
        CaiLiao16,
        CaiLiao17,
        CaiLiao18,
        CaiLiao19,
        CaiLiao20,
        CaiLiao21,
        CaiLiao22,
        CaiLiao23,
        CaiLiao24,
        CaiLiao25,
        CaiLiao26,
        CaiLiao27,
        CaiLiaoSet1,
        CaiLiaoSet2,
        Hero1,
        Hero2,
        Hero3,
        Hero4,
        Hero5,
        ExpItem1,
        ExpItem2,
        ExpItem3,
        ChangeName1,
        ChangeName2
    }
    public enum MarketTitleType
    {
        Gem,
        Gold,
        TimeGem
    }
}
