/*
 * Drives one entry of the hero library panel. Init caches the child labels and the spawn anchor by
 * path, and it must run before any other method, since they all use those cached fields. One of
 * two InitLabelUI overloads then fills the text: from a hero profile (stat values and level) or
 * from a definition plus a "lock"/"unlock" type (captions only, and the name is hidden unless
 * unlocked). The matching CreateHero overload spawns the hero prefab under the anchor. ClearUI
 * empties the labels, forgets the stored profile and definition, and destroys the spawned hero so
 * the entry can be refilled.
 */
using UnityEngine;


public class LibraryPrefabLogic : MonoBehaviour
{

    /// <summary>
    /// Anchor under which both CreateHero overloads parent the spawned hero.
    /// </summary>
    private Transform createHeroPos;

    //英雄動畫
    private HeroDefaultAnim heroAnim;

    //屬性值
    private UILabel yanzhiLabel;
    private UILabel haoyunLabel;
    private UILabel biliLabel;
    private UILabel jizhiLabel;
    private UILabel zouweiLabel;
    private UILabel piqiLabel;

    //訊息
    private UILabel messageLabel;

    //姓名
    private UILabel nameLabel;

    //等级
    private UILabel levelLabel;

    //英雄物件
    private GameObject heroObject;

    /// <summary>
    /// Child object shown or hidden by Click and always hidden by ClearUI.
    /// </summary>
    private GameObject clickBack;

    /// <summary>
    /// Init and ClearUI null both this and heroDef, and each InitLabelUI overload sets only its own
    /// field, so after ClearUI at most one of the two is non-null.
    /// </summary>
    [HideInInspector]
    public HeroProfile heroProfile;

    [HideInInspector]
    public HeroDef heroDef;

    /// <summary>
    /// 初始启动
    /// </summary>
    void Start()
    {
        
    }
    


    /// <summary>
    /// 初始啟動
    /// </summary>
    public void Init()
    {
        // Paths are relative to this object; if a child is missing, Find returns null and the
        // GetComponent call that follows throws.
        createHeroPos = transform.Find("HeroBack/pos");
        yanzhiLabel = transform.Find("ShuxingBack/yanzhi").GetComponent<UILabel>();
        haoyunLabel = transform.Find("ShuxingBack/haoyun").GetComponent<UILabel>();
        biliLabel = transform.Find("ShuxingBack/bili").GetComponent<UILabel>();
        jizhiLabel = transform.Find("ShuxingBack/jizhi").GetComponent<UILabel>();
        zouweiLabel = transform.Find("ShuxingBack/zouwei").GetComponent<UILabel>();
        piqiLabel = transform.Find("ShuxingBack/piqi").GetComponent<UILabel>();

        messageLabel = transform.Find("shuomingBack/message").GetComponent<UILabel>();

        nameLabel = transform.Find("HeroBack/nameLabel").GetComponent<UILabel>();

        levelLabel = transform.Find("HeroBack/levelLabel").GetComponent<UILabel>();

        // clickBack is cached but not hidden here; only ClearUI and Click change its active state.
        clickBack = transform.Find("ClickBack").gameObject;
        heroProfile = null;
        heroDef = null;
    }

    /// <summary>
    /// 清除UI
    /// </summary>
    public void ClearUI()
    {
        //*設定文字
        yanzhiLabel.text = string.Empty;
        haoyunLabel.text = string.Empty;
        biliLabel.text = string.Empty;
        jizhiLabel.text = string.Empty;
        zouweiLabel.text = string.Empty;
        piqiLabel.text = string.Empty;
        messageLabel.text = string.Empty;
        nameLabel.text = string.Empty;
        levelLabel.text = string.Empty;
        clickBack.SetActive(false);
        heroProfile = null;
        heroDef = null;
        // Destroys only the hero from the most recent CreateHero call; if CreateHero never ran,
        // nothing is destroyed.
        if (heroObject != null)
        {
            NGUITools.Destroy(heroObject);
        }
    }

    /// <summary>
    /// 初始屬性值
    /// </summary>
    /// <param name="p_HeroProfile"></param>
    public void InitLabelUI(HeroProfile p_HeroProfile)
    {
        // A null profile returns early and leaves every label and heroProfile unchanged.
        if (p_HeroProfile == null)
        {
            return;
         }
        heroProfile = p_HeroProfile;

        // The int cast drops any fractional part, so a stat of 12.7 shows as "<caption> : 12".
        yanzhiLabel.text = LanguageConfig.GetLanguageDefText("yanzhi") + " : " + ((int)p_HeroProfile.yanzhi).ToString();
        haoyunLabel.text = LanguageConfig.GetLanguageDefText("haoyun") + " : " + ((int)p_HeroProfile.haoyun).ToString();
        biliLabel.text = LanguageConfig.GetLanguageDefText("bili")   + " : " + ((int)p_HeroProfile.bili).ToString();
        jizhiLabel.text = LanguageConfig.GetLanguageDefText("jizhi") + " : " + ((int)p_HeroProfile.jizhi).ToString();
        zouweiLabel.text = LanguageConfig.GetLanguageDefText("zouwei") + " : " + ((int)p_HeroProfile.zouwei).ToString();
        piqiLabel.text = LanguageConfig.GetLanguageDefText("piqi") + " : " + ((int)p_HeroProfile.piqi).ToString();

        // A global UI switch chooses between the hero's event value and the definition's library
        // text.
        if (GameSetting.uiManager.ShowHeroEventValue)
        {
            messageLabel.text = "英雄培养值: " + p_HeroProfile.eventValue;
        }
        else
        {
            messageLabel.text = p_HeroProfile.def.libraryMessage;
        }
        nameLabel.text = p_HeroProfile.def.heroName;

        // Puts the localized caption and the level on two lines, e.g. "<caption>\n5".
        levelLabel.text = LanguageConfig.GetLanguageDefText("libraryLevel") + "\n" + p_HeroProfile.level.ToString();
    }

    /// <summary>
    /// 初始屬性值
    /// </summary>
    public void InitLabelUI(HeroDef p_HeroDef,string p_Type)
    {
        // A null definition returns early with nothing changed.
        if (p_HeroDef == null)
        {
            return;
        }
        heroDef = p_HeroDef;
        // A definition alone carries no stat values, so each label gets its caption followed by "
        // : " with nothing after it.
        yanzhiLabel.text = LanguageConfig.GetLanguageDefText("yanzhi") + " : " ;
        haoyunLabel.text = LanguageConfig.GetLanguageDefText("haoyun") + " : " ;
        biliLabel.text = LanguageConfig.GetLanguageDefText("bili") + " : " ;
        jizhiLabel.text = LanguageConfig.GetLanguageDefText("jizhi") + " : " ;
        zouweiLabel.text = LanguageConfig.GetLanguageDefText("zouwei") + " : " ;
        piqiLabel.text = LanguageConfig.GetLanguageDefText("piqi") + " : " ;
        // Every type other than "unlock", including "lock", hides the message and shows the name
        // as "???".
        if (p_Type == "unlock")
        {
            messageLabel.text = p_HeroDef.libraryMessage;
            nameLabel.text = p_HeroDef.heroName;
        }
        else
        {
            messageLabel.text = string.Empty;
            nameLabel.text = "???";
        }
       

        levelLabel.text = LanguageConfig.GetLanguageDefText("libraryLevel") + "\n";
    }

    /// <summary>
    /// 依照聖處佳創建英雄
    /// </summary>
    /// <param name="p_HeroProfile"></param>
    public void CreateHero(HeroProfile p_HeroProfile,bool p_IsDebug = false)
    {
        //*取得Prefab
        GameObject prefab = null;
        Transform parent = null;
        GameObject producedGO = null;

        // Debug mode swaps in a fixed prefab and hero id, but the lines below still read
        // p_HeroProfile and its def, so the profile must be non-null even in debug mode.
        if (p_IsDebug == true)
        {
            prefab = (GameObject)Resources.Load("Prefab/" + "NpcRootPrefab0");
        }
        else
        {
            prefab = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
        }

        parent = createHeroPos;

        // Instantiates the loaded prefab as a child of the anchor; the prefab path must resolve
        // under Resources for this to produce a hero.
        producedGO = NGUITools.AddChild(parent.gameObject, prefab);

        // Replaces the reference without destroying any earlier hero, so ClearUI must run between
        // two CreateHero calls or the earlier hero is left behind.
        heroObject = producedGO;

        // The prefab must contain a child named "hero" with HeroDefaultAnim.
        heroAnim = producedGO.transform.Find("hero").GetComponent<HeroDefaultAnim>();

        // The random-message component is disabled and given a wait range of 10 to 20 with local
        // message placement.
        if (heroAnim.GetComponent<NpcRandomSayMessage>() != null)
        {
            heroAnim.GetComponent<NpcRandomSayMessage>().enabled = false;
            heroAnim.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10;
            heroAnim.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20;
            heroAnim.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
        }

        //*更新劍系列外觀資訊
        heroAnim.CheckSwordSpriteChange(p_HeroProfile);
        heroAnim.InitLayer(p_HeroProfile.def);

        if (p_IsDebug == true)
        {
            producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = "hero_001";
        }
        else
        {
            producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = p_HeroProfile.def.id;
        }
        // Both flags are set on the same component that heroID was written to above.
        producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHighDepth = true;
        producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHero = true;

        // The spawned hero is scaled up 70 times on every axis.
        producedGO.transform.localScale = new Vector3(70, 70, 70);
    }

    /// <summary>
    /// 依照聖處佳創建英雄
    /// </summary>
    /// <param name="p_HeroDef"></param>
    public void CreateHero(HeroDef p_HeroDef,string p_Type)
    {
        GameObject prefab = null;
        Transform parent = null;
        GameObject producedGO = null;
        // Unlike the profile overload, there is no debug prefab here and no sword appearance
        // update; only the layer setup from the definition runs.
        prefab = (GameObject)Resources.Load("Prefab/" + p_HeroDef.prefabName);
        parent = createHeroPos;
        producedGO = NGUITools.AddChild(parent.gameObject, prefab);
        heroObject = producedGO;
        heroAnim = producedGO.transform.Find("hero").GetComponent<HeroDefaultAnim>();

        if (heroAnim.GetComponent<NpcRandomSayMessage>() != null)
        {
            heroAnim.GetComponent<NpcRandomSayMessage>().enabled = false;
            heroAnim.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10;
            heroAnim.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20;
            heroAnim.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
        }

        heroAnim.InitLayer(p_HeroDef);
        producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = p_HeroDef.id;
        producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHighDepth = true;
        producedGO.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHero = true;
        producedGO.transform.localScale = new Vector3(70,70,70);

        // "lock" tints the hero black.
        if(p_Type == "lock")
        {
            BianShenManager.ChangeColor(producedGO.transform, Color.black, 0);
        }
        else if (p_Type == "unlock")
        {
            // For "unlock", hero ids containing "npc" keep their own colors, and all other ids get
            // a mid-grey tint of (0.5, 0.5, 0.5).
            if(p_HeroDef.id.Contains("npc") == false)
            {
                BianShenManager.ChangeColor(producedGO.transform, new Color(0.5f, 0.5f, 0.5f), 0);
            }
        }
        else
        {
            // Any other type logs the type string as an error, and the already spawned hero stays
            // untinted.
            Debug.LogError(p_Type);
        }
    }

    /// <summary>
    /// 點擊背板
    /// </summary>
    public void Click(bool p_IsClick)
    {
        // True shows the backing object and false hides it.
        clickBack.SetActive(p_IsClick);
    }

   

 
   
}
