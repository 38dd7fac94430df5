/*
 * Drives a two-card hero catalogue. ReestLibraryList builds a flat list of entries: owned heroes
 * first, then unlocked, then locked, each group ordered by id. Paging shows entries 2*index and
 * 2*index+1 on library1 and library2. Selecting a card through ClickLogic1 or ClickLogic2 sets
 * currentSelectLogic, which every later step reads: the single model under heroPos is rebuilt, the
 * skill slots are refilled, the affinity arrow is placed and, for owned heroes, the accessory slot
 * is refreshed. Accessory equipping is kept in PlayerPrefs: a hero key holds the worn item id (0
 * for none) and each item key holds a state, where 1 lists the item as available and 2 marks it as
 * worn. Init must run once before ShowUILogic, which rebuilds the list and redraws the current
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps one selected card, one displayed hero model and one set of accessory cells at a time; each
/// rebuild destroys the previous objects before creating new ones.
/// </summary>
public class LibraryUIManager : MonoBehaviour {

    /// <summary>
    /// Affinity meter set by CheckHeroValueBarMovePos; hidden for the ids on its exclusion list,
    /// for entries without a profile and when no owned hero of the matching type exists.
    /// </summary>
    UISprite heroValueBar;
    UISprite heroValueArrow;
    /// <summary>
    /// Local x range the arrow moves over: a normalised 0 maps to -25 and 1 maps to 27, while a raw
    /// value of exactly 0 puts the arrow at 0 instead.
    /// </summary>
    float valueBarLeftPos = -25;
    float valueRightPos = 27;

    //饰品面板
    List<ItemDef> canUseAccessoryList;
    /// <summary>
    /// Cells currently in accessoryGrid, in display order: an optional worn item first, then
    /// available items, then padding cells with no definition; emptied and destroyed by
    /// ClearAccessoryPrefabList.
    /// </summary>
    List<LibraryAccessoryPrefabLogic> accessoryLogicList;
    UIScrollView accessoryScrollView;
    UIGrid accessoryGrid;
    GameObject accessoryPrefab;

    UIPanel accessoryPanel;

    GameObject accessoryButton;
    GameObject accessoryButton2;
    UILabel stateLabel1;
    UILabel stateLabel2;
    UILabel nameLabel;

    /// <summary>
    /// Cell picked in the accessory panel, null after ClickAccessoryPrefabEvent(null); a cell whose
    /// accessoryDef is null stands for no accessory, and confirming it saves 0 on the hero.
    /// </summary>
    LibraryAccessoryPrefabLogic currentSelectAccessory;

    /// <summary>
    /// Catalogue entries in display order, rebuilt by ReestLibraryList and read in pairs per page.
    /// </summary>
    List<LibraryInfo> libraryInfoList;

    [HideInInspector]
    public LibraryPrefabLogic library1;
    [HideInInspector]
    public LibraryPrefabLogic library2;
    /// <summary>
    /// Card whose hero the detail area shows; the accessory handlers and ResetHeroWeponIcon take
    /// the hero from here, and Init and every PageInit reset it to library1.
    /// </summary>
    LibraryPrefabLogic currentSelectLogic;

    Transform rightArrow;
    Transform leftArrow;

    /// <summary>
    /// Four skill slots: 1 and 2 take buff skills, 3 and 4 take every other type, as chosen in
    /// SkillIconDeploy.
    /// </summary>
    UISprite skillIcon1;
    UISprite skillType1;
    UISprite skillIcon2;
    UISprite skillType2;
    UISprite skillIcon3;
    UISprite skillType3;
    UISprite skillIcon4;
    UISprite skillType4;

    SkillInfoListener skillListener1;
    SkillInfoListener skillListener2;
    SkillInfoListener skillListener3;
    SkillInfoListener skillListener4;

    Transform heroPos;
    /// <summary>
    /// The only model shown at heroPos; every CreateHero overwrites this reference, so callers
    /// destroy the old model first or it stays in the scene.
    /// </summary>
    GameObject heroObject;

    /// <summary>
    /// Accessory slot button; its icon shows the accessory saved on the selected hero.
    /// </summary>
    GameObject weponBack;
    UISprite weponIcon;

    UISprite expBar;
    UILabel expLabel;

    UILabel pageLabel;
    /// <summary>
    /// Zero-based page number; page n shows entries 2n and 2n+1 of libraryInfoList.
    /// </summary>
    int index;

    /// <summary>
    /// Buff and non-buff skills placed so far in the current redraw; they pick the slot for the
    /// next skill and are reset to 0 by both ResetSkillUI overloads.
    /// </summary>
    int buffSkillCount;
    int m_debuffSkillCount;

    // Use this for initialization
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Debug hot keys, active only while GameManager.CheckDebug() is true: V writes state 0 to
        // every accessory, which drops them all from the available list, and B writes 1 to every
        // one.
        if (Input.GetKeyDown(KeyCode.V) && GameManager.CheckDebug())
        {
            //全显示
            DebugResetAccessory(0);
        }

        if (Input.GetKeyDown(KeyCode.B) && GameManager.CheckDebug())
        {
            //全角色界面可用饰品显示
            DebugResetAccessory(1);
        }

    }

    /// <summary>
    /// Looks up child widgets by fixed paths, so a renamed child in the prefab makes the matching
    /// Find return null and the next call on it throw.
    /// </summary>
    public void Init() {
        // Created first because SetPage below reads its Count; with the list still empty the page
        // label reads "1/0".
        libraryInfoList = new List<LibraryInfo>();
        pageLabel = transform.Find("pageLabel").GetComponent<UILabel>();
        library1 = transform.Find("LibraryPrefab1").GetComponent<LibraryPrefabLogic>();
        library2 = transform.Find("LibraryPrefab2").GetComponent<LibraryPrefabLogic>();
        rightArrow = transform.Find("RightArrow");
        leftArrow = transform.Find("LeftArrow");

        heroPos = transform.Find("HeroPos");

        library1.Init();
        library2.Init();
        library1.ClearUI();
        library2.ClearUI();

        // Starts with the first card selected so currentSelectLogic is set before any click
        // handler runs.
        library1.Click(true);
        library2.Click(false);
        currentSelectLogic = library1;

        UIEventListener.Get(rightArrow.gameObject).onClick = ClickRightArrow;
        UIEventListener.Get(leftArrow.gameObject).onClick = ClickLeftArrow;
        UIEventListener.Get(library1.gameObject).onClick = ClickLogic1;
        UIEventListener.Get(library2.gameObject).onClick = ClickLogic2;

        heroObject = null;
        skillListener1 = transform.Find("SkillBack1").GetComponent<SkillInfoListener>();
        skillListener2 = transform.Find("SkillBack2").GetComponent<SkillInfoListener>();
        skillListener3 = transform.Find("SkillBack3").GetComponent<SkillInfoListener>();
        skillListener4 = transform.Find("SkillBack4").GetComponent<SkillInfoListener>();

        skillIcon1 = transform.Find("SkillBack1/Icon").GetComponent<UISprite>();
        skillType1 = transform.Find("SkillBack1/type").GetComponent<UISprite>();
        skillIcon2 = transform.Find("SkillBack2/Icon").GetComponent<UISprite>();
        skillType2 = transform.Find("SkillBack2/type").GetComponent<UISprite>();
        skillIcon3 = transform.Find("SkillBack3/Icon").GetComponent<UISprite>();
        skillType3 = transform.Find("SkillBack3/type").GetComponent<UISprite>();
        skillIcon4 = transform.Find("SkillBack4/Icon").GetComponent<UISprite>();
        skillType4 = transform.Find("SkillBack4/type").GetComponent<UISprite>();

        skillIcon1.spriteName = "";
        skillIcon2.spriteName = "";
        skillIcon3.spriteName = "";
        skillIcon4.spriteName = "";

        heroValueBar = transform.Find("Kuang (1)/HeroValueBack").GetComponent<UISprite>();
        heroValueArrow = transform.Find("Kuang (1)/HeroValueBack/HeroValueIcon/Arrow").GetComponent<UISprite>();

        expBar = transform.Find("ExpBar").GetComponent<UISprite>();
        expLabel = transform.Find("ExpBar/Label").GetComponent<UILabel>();

        weponBack = transform.Find("WeponBack").gameObject;
        weponIcon = weponBack.transform.Find("Icon").GetComponent<UISprite>();
        UIEventListener.Get(weponBack.gameObject).onClick = ClickWeponBack;
        // Hides the slot until an owned hero is selected; it must come after weponBack is
        // assigned, since the method returns early while weponBack is null.
        ShowCloseAccessoryBack(false);

        index = 0;
        SetPage(index + 1);

        stateLabel1 = transform.Find("AccessoryPanel/stateLabel1").GetComponent<UILabel>();
        stateLabel2 = transform.Find("AccessoryPanel/stateLabel2").GetComponent<UILabel>();
        nameLabel = transform.Find("AccessoryPanel/nameLabel").GetComponent<UILabel>();
        accessoryButton = transform.Find("AccessoryPanel/Button").gameObject;
        UIEventListener.Get(accessoryButton.gameObject).onClick = ClickAccessoryButton;
        accessoryButton2 = transform.Find("AccessoryPanel/Button2").gameObject;
        UIEventListener.Get(accessoryButton2.gameObject).onClick = ClickAccessoryButton2;

        // Template cloned for every accessory cell by ResetAccessoryPrefabList.
        accessoryPrefab = (GameObject)Resources.Load("Prefab/LibraryAccessoryPrefab");
        accessoryPanel = transform.Find("AccessoryPanel").GetComponent<UIPanel>();
        accessoryScrollView = transform.Find("AccessoryPanel/Scroll View").GetComponent<UIScrollView>();
        accessoryGrid = accessoryScrollView.transform.Find("Grid").GetComponent<UIGrid>();

        // Kept when Init runs again, so cells made earlier can still be destroyed by
        // ClearAccessoryPrefabList.
        if (accessoryLogicList == null) {
            accessoryLogicList = new List<LibraryAccessoryPrefabLogic>();
        }
        
        // canUseAccessoryList must be filled before the cells are built from it; the default
        // argument means no worn item is placed first.
        ResetCanUseAccessoryList();
        ResetAccessoryPrefabList();


        // Zero-duration tweens leave the accessory panel transparent and collapsed until
        // SendUIState opens it.
        TweenAlpha.Begin(accessoryPanel.gameObject, 0,0);
        TweenScaleY.Begin(accessoryPanel.gameObject,0,0);
    }

    /// <summary>
    /// Opens the accessory panel for the selected card; entries without a profile, which are
    /// unlocked or locked heroes, do nothing.
    /// </summary>
    public void ClickWeponBack(GameObject button) {
        if (currentSelectLogic.heroProfile == null) {
            return;
        }
        GameSetting.gameManager.soundManager.AddSound("menu_open");
        BianShenManager.CheckLayer(accessoryPanel.gameObject, 14);

        // Worn item id saved on this hero; 0 when nothing is worn.
        int accessoryID = PlayerPrefs.GetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey);
        ResetCanUseAccessoryList();
        // The list of available items is rebuilt before the cells, and the worn item's cell,
        // placed first when its state is 2, comes back here, or null.
        LibraryAccessoryPrefabLogic teachPrefab =  ResetAccessoryPrefabList(accessoryID);
        // Preselects the worn item's cell; with null the selection is cleared and the stat labels
        // show names without values.
        ClickAccessoryPrefabEvent(teachPrefab);


        GameSetting.uiManager.SendUIState(accessoryPanel.gameObject, EnumType.UILayerType.TwoLevelUI, true, true);
    }

    /// <summary>
    /// Confirm: releases the old item, saves the selected cell's item, or 0 for an empty cell, on
    /// the hero, then marks the saved item as worn. Trace: the hero wears 12 and the player picks
    /// 30, so item 12 gets state 1, the hero key becomes 30 and item 30 gets state 2; picking the
    /// item already worn sets it to 1 and then back to 2.
    /// </summary>
    public void ClickAccessoryButton(GameObject button) {
        GameSetting.gameManager.soundManager.AddSound("menu_close");

        int oldItemID = PlayerPrefs.GetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey);
        // Releasing to state 1 lets the old item appear among the available cells the next time
        // the panel opens.
        if (oldItemID != 0)
        {
            PlayerPrefs.SetInt(oldItemID.ToString() + ItemConfig.AccessoryState_SaveKey, 1);
        }

        //饰品被选择
        if (currentSelectLogic != null && currentSelectAccessory != null && currentSelectAccessory.accessoryDef != null)
        {
            PlayerPrefs.SetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey, currentSelectAccessory.accessoryDef.id);
            HeroPartsLayerLogic.ResetHeroAccessory(currentSelectLogic.heroProfile.def.id);
        }
        else if (currentSelectLogic != null && currentSelectAccessory != null && currentSelectAccessory.accessoryDef == null)
        {
            PlayerPrefs.SetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey, 0);
            HeroPartsLayerLogic.ResetHeroAccessory(currentSelectLogic.heroProfile.def.id);
        }

        //统一饰品和饰品状态
        int itemID = PlayerPrefs.GetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey);
        if (itemID != 0)
        {
            PlayerPrefs.SetInt(itemID.ToString() + ItemConfig.AccessoryState_SaveKey, 2);
        }

        // Redraws the slot icon before the panel closes so it matches the saved id.
        ResetHeroWeponIcon(currentSelectLogic.heroProfile.def.id);

        GameSetting.uiManager.SendUIState(accessoryPanel.gameObject, EnumType.UILayerType.TwoLevelUI, false,true);
    }

    /// <summary>
    /// Remove: releases the worn item to state 1, saves 0 on the hero and closes the panel,
    /// whichever cell is selected.
    /// </summary>
    public void ClickAccessoryButton2(GameObject button) {
        GameSetting.gameManager.soundManager.AddSound("menu_close");

        int oldItemID = PlayerPrefs.GetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey);
        if (oldItemID != 0) {
            PlayerPrefs.SetInt(oldItemID.ToString() + ItemConfig.AccessoryState_SaveKey, 1);
        }
        
        PlayerPrefs.SetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey, 0);
        HeroPartsLayerLogic.ResetHeroAccessory(currentSelectLogic.heroProfile.def.id);
        ResetHeroWeponIcon(currentSelectLogic.heroProfile.def.id);
        GameSetting.uiManager.SendUIState(accessoryPanel.gameObject, EnumType.UILayerType.TwoLevelUI, false, true);
    }

    /// <summary>
    /// Shows the sprite of the item saved on the selected card's hero, or an empty sprite when that
    /// id is 0; does nothing when the selected card has no profile.
    /// </summary>
    public void ResetHeroWeponIcon(string p_HeroID)
    {
        if (currentSelectLogic == null || currentSelectLogic.heroProfile == null)
        {
            return;
        }

        int itemID = PlayerPrefs.GetInt(currentSelectLogic.heroProfile.def.id + HeroPartsLayerLogic.HeroAccessory_SaveKey);

        if (itemID == 0)
        {
            weponIcon.spriteName = string.Empty;
        }
        else
        {
            // Every nonzero saved id needs a definition in ItemConfig here.
            weponIcon.spriteName = ItemConfig.GetDefinition(itemID).spriteName;
        }
    }
    
    //每页初始化
    public void PageInit(int p_Index) {
        // Needs at least p_Index*2+1 entries, because the left card is always filled; owned
        // entries pass their profile, the rest pass the definition together with "lock" or
        // "unlock".
        LibraryInfo l = libraryInfoList[p_Index * 2];
        if (l.type == "has") {
            library1.InitLabelUI(l.heroProfile);
            library1.CreateHero(l.heroProfile);
        }
        else {
            library1.InitLabelUI(l.heroDef,l.type);
            library1.CreateHero(l.heroDef,l.type);
        }
        // Runs after library1 is filled so the selection reads the new entry; passing null as the
        // button skips the click sound.
        ClickLogic1(null);
        // With an odd count the last page has no right entry: 5 entries put entry 4 on the left of
        // page 2 and leave the right card cleared.
        if ((p_Index * 2) + 1 >= libraryInfoList.Count) {
            library2.ClearUI();
        }
        else {
            LibraryInfo l1 = libraryInfoList[(p_Index * 2) + 1];
            if (l1.type == "has") {
                library2.InitLabelUI(l1.heroProfile);
                library2.CreateHero(l1.heroProfile);
            }
            else {
                library2.InitLabelUI(l1.heroDef, l1.type);
                library2.CreateHero(l1.heroDef, l1.type);
            }
        }
    }

    /// <summary>
    /// Refreshes only the label text of owned entries on the current page; models, selection and
    /// detail area stay as they are.
    /// </summary>
    public void ResetCurrentPage() {
        if (library1 == null || library2 == null)
        {
            return;
        }

        if (index * 2 < libraryInfoList.Count && libraryInfoList[index * 2] != null && libraryInfoList[(index * 2)].heroProfile != null)
        {
                library1.InitLabelUI(libraryInfoList[index * 2].heroProfile);
            
        }
        if (index * 2 + 1 < libraryInfoList.Count && libraryInfoList[(index * 2) + 1] != null &&  libraryInfoList[(index * 2)+1].heroProfile != null)
        {
            library2.InitLabelUI(libraryInfoList[(index * 2) + 1].heroProfile);
        }
    }

    /// <summary>
    /// Wraps from the first page to the last. Count 6: index=3 and aa=3.1, 3.0 &lt; 3.1, so index
    /// becomes 2. Count 5: index=2 and aa=2.1, 2.5 is not below it, so index stays 2, the page
    /// holding entry 4.
    /// </summary>
    public void ClickLeftArrow(GameObject button) {

        if (index <= 0) {
            index = (int)(libraryInfoList.Count * 0.5f);
            float aa = (int)(libraryInfoList.Count * 0.5f) + 0.1f;
            if ((libraryInfoList.Count * 0.5f) < aa) {
                index -= 1;
            }
        }
        else {
            index -= 1;
        }

        GameSetting.gameManager.soundManager.AddSound("paper");

        // Both cards are cleared before PageInit refills them, so a missing right entry leaves
        // library2 empty instead of showing the previous hero.
        library1.ClearUI();
        library2.ClearUI();
        SetPage(index + 1);
        PageInit(index);
    }

    public void ClickRightArrow(GameObject button) {
        // Wraps to page 0 once the next page would start past the end: count 5 at index 2 gives 6
        // >= 5, so index becomes 0; at index 1, 4 < 5, so index becomes 2.
        if ((index + 1) * 2 >= libraryInfoList.Count ) {
            index = 0;
        } else {
            index += 1;
        }

        GameSetting.gameManager.soundManager.AddSound("paper");
        library1.ClearUI();
        library2.ClearUI();
        SetPage(index + 1);
        PageInit(index);
    }

    /// <summary>
    /// Selects the left card and redraws the detail area from its entry: an owned hero with a
    /// profile, a hero known only by definition, or an empty card.
    /// </summary>
    public void ClickLogic1(GameObject button) {
        library1.Click(true);
        library2.Click(false);
        currentSelectLogic = library1;

        if (button != null) {
            GameSetting.gameManager.soundManager.AddSound("click2");
        }

        // Owned hero: meter, experience, skills and model come from the profile, then the
        // accessory slot.
        if (currentSelectLogic.heroProfile != null) {
            CheckHeroValueBarMovePos(currentSelectLogic.heroProfile.def.id);
            ResetSkillUI(currentSelectLogic.heroProfile);
            // For this id the accessory slot is neither shown nor refreshed after the skills are
            // drawn.
            if (currentSelectLogic.heroProfile.def.id == "hero_0051") {
                return;
            }

            ShowCloseAccessoryBack(true);
            ResetHeroWeponIcon(currentSelectLogic.heroProfile.def.id);

        } else if(currentSelectLogic.heroDef != null) {
            CheckHeroValueBarMovePos("npc");
            ResetHeroWeponIcon(string.Empty);
            // Reads the type of the left entry on the current page, the same entry this card
            // shows.
            if (libraryInfoList != null && index >= 0 && index * 2 < libraryInfoList.Count) {
                ResetSkillUI(currentSelectLogic.heroDef, libraryInfoList[index * 2].type);
            }
            else {
                ResetSkillUI(currentSelectLogic.heroDef);
            }
        } else {
            // Empty card: ClearSkill empties the detail area for the left position.
            CheckHeroValueBarMovePos("npc");
            ClearSkill(index * 2);
            ResetHeroWeponIcon(string.Empty);
        }
    }

    /// <summary>
    /// Same as ClickLogic1 for the right card, reading entry index*2+1.
    /// </summary>
    public void ClickLogic2(GameObject button) {
        library1.Click(false);
        library2.Click(true);
        currentSelectLogic = library2;
        GameSetting.gameManager.soundManager.AddSound("click2");
        if (currentSelectLogic.heroProfile != null) {
            CheckHeroValueBarMovePos(currentSelectLogic.heroProfile.def.id);
            ResetSkillUI(currentSelectLogic.heroProfile);
            // For this id the accessory slot is neither shown nor refreshed after the skills are
            // drawn.
            if (currentSelectLogic.heroProfile.def.id == "hero_0051") {
                return;
            }

            ShowCloseAccessoryBack(true);
            ResetHeroWeponIcon(currentSelectLogic.heroProfile.def.id);

        } else if (currentSelectLogic.heroDef != null) {
            CheckHeroValueBarMovePos("npc");
            ResetHeroWeponIcon(string.Empty);
            // Reads the type of the right entry on the current page, the same entry this card
            // shows.
            if (libraryInfoList != null && index >= 0 && index * 2 + 1 < libraryInfoList.Count) {
                ResetSkillUI(currentSelectLogic.heroDef, libraryInfoList[index * 2 + 1].type);
            }
            else {
                ResetSkillUI(currentSelectLogic.heroDef);
            }

            
        }
        else {
            CheckHeroValueBarMovePos("npc");
            ClearSkill(index * 2 + 1);
            ResetHeroWeponIcon(string.Empty); 
        }
    }

    /// <summary>
    /// Empties the skill slots, hides the exp bar and accessory slot and destroys the current
    /// model; for a "has" or "unlock" entry at p_Index it then creates a model from that entry's
    /// heroDef. The default -1 creates no model.
    /// </summary>
    public void ClearSkill(int p_Index = -1) {
        expBar.gameObject.SetActive(false);
        ShowCloseAccessoryBack(false);
        skillIcon1.spriteName = "";
        skillIcon2.spriteName = "";
        skillIcon3.spriteName = "";
        skillIcon4.spriteName = "";

        skillType1.spriteName = "";
        skillType2.spriteName = "";
        skillType3.spriteName = "";
        skillType4.spriteName = "";

        // A slot's parent may carry a QuestionMarkCtrl, whose mark is reset whenever the slot
        // changes.
        if (skillIcon1.transform.parent.GetComponent<QuestionMarkCtrl>() != null)
        {
            skillIcon1.transform.parent.GetComponent<QuestionMarkCtrl>().questUILogic.ResetMark();
        }

        if (skillIcon2.transform.parent.GetComponent<QuestionMarkCtrl>() != null)
        {
            skillIcon2.transform.parent.GetComponent<QuestionMarkCtrl>().questUILogic.ResetMark();
        }

        if (skillIcon3.transform.parent.GetComponent<QuestionMarkCtrl>() != null)
        {
            skillIcon3.transform.parent.GetComponent<QuestionMarkCtrl>().questUILogic.ResetMark();
        }

        if (skillIcon4.transform.parent.GetComponent<QuestionMarkCtrl>() != null)
        {
            skillIcon4.transform.parent.GetComponent<QuestionMarkCtrl>().questUILogic.ResetMark();
        }

        // The model is destroyed before CreateHero replaces heroObject, so no earlier model stays
        // under heroPos.
        NGUITools.Destroy(heroObject);
        if (p_Index >= 0 && p_Index < libraryInfoList.Count) {
            if (libraryInfoList[p_Index].type == "has" || libraryInfoList[p_Index].type == "unlock") {
                CreateHero(libraryInfoList[p_Index].heroDef,false, libraryInfoList[p_Index].type);
            }
        }
        
    }

    /// <summary>
    /// Redraws the details of an owned hero: empties slots and counters, destroys the old model,
    /// then fills experience, model and skills. A null profile leaves the area empty with the exp
    /// bar and accessory slot hidden.
    /// </summary>
    public void ResetSkillUI(HeroProfile p_Heroprofile) {

        skillIcon1.spriteName = "";
        skillType1.spriteName = "";
        skillIcon2.spriteName = "";
        skillType2.spriteName = "";
        skillIcon3.spriteName = "";
        skillType3.spriteName = "";
        skillIcon4.spriteName = "";
        skillType4.spriteName = "";

        skillListener1.m_SkillDef = null;
        skillListener2.m_SkillDef = null;
        skillListener3.m_SkillDef = null;
        skillListener4.m_SkillDef = null;

        buffSkillCount = 0;
        m_debuffSkillCount = 0;

        NGUITools.Destroy(heroObject);

        if (p_Heroprofile == null) {
            expBar.gameObject.SetActive(false);
            ShowCloseAccessoryBack(false);
            return;
        }

        // Fill ratio capped at 1: Exp 150 with 100 needed gives 1.5, drawn as a full bar, while
        // the label below still reads 150/100.
        float expRatio = (float)p_Heroprofile.Exp / (float)p_Heroprofile.GetNextLevelNeedExp();
        if (expRatio > 1) {
            expRatio = 1;
        }

        expBar.gameObject.SetActive(true);
        ShowCloseAccessoryBack(true);
        expBar.fillAmount = expRatio;
        expLabel.text = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText15") + ":" + p_Heroprofile.Exp.ToString() + "/" + p_Heroprofile.GetNextLevelNeedExp().ToString();

        // Must come after the Destroy above so heroObject points at the new model.
        CreateHero(p_Heroprofile);

        // Skills go through SkillIconDeploy in list order, so the hero's first buff skill lands in
        // slot 1.
        for (int i = 0; i < p_Heroprofile.def.heroSkillIdList.Count; i++) {
            SkillIconDeploy(p_Heroprofile.def.heroSkillIdList[i]);
        }
    }

    /// <summary>
    /// Variant for heroes without a profile: no exp bar and no accessory slot, and p_LockType
    /// "lock" draws the model black.
    /// </summary>
    public void ResetSkillUI(HeroDef p_HeroDef, string p_LockType = "") {

        skillIcon1.spriteName = "";
        skillType1.spriteName = "";
        skillIcon2.spriteName = "";
        skillType2.spriteName = "";
        skillIcon3.spriteName = "";
        skillType3.spriteName = "";
        skillIcon4.spriteName = "";
        skillType4.spriteName = "";

        skillListener1.m_SkillDef = null;
        skillListener2.m_SkillDef = null;
        skillListener3.m_SkillDef = null;
        skillListener4.m_SkillDef = null;

        buffSkillCount = 0;
        m_debuffSkillCount = 0;

        NGUITools.Destroy(heroObject);
        expBar.gameObject.SetActive(false);
        weponBack.SetActive(false);
        CreateHero(p_HeroDef,false, p_LockType);

        for (int i = 0; i < p_HeroDef.heroSkillIdList.Count; i++) {
            SkillIconDeploy(p_HeroDef.heroSkillIdList[i]);
        }
    }

    /// <summary>
    /// Places one skill. Buff types (PhysicalBuffer, LifeBuff) go to slot 1 while no buff is placed
    /// and to slot 2 after that; every other type goes to slot 3, then 4. A third skill of one kind
    /// writes slot 2 or 4 again, so the last one shows. Id 0 is skipped without counting.
    /// </summary>
    void SkillIconDeploy(int p_SkillID) {
        if (p_SkillID == 0) {
            return;
        }
        UISprite icon1 = null;
        UISprite icon2 = null;
        UISprite type1 = null;
        UISprite type2 = null;

        SkillInfoListener sil1 = null;
        SkillInfoListener sil2 = null;

        // Both candidate slots are picked from the counters before the skill type is known; only
        // the pair matching the type is written.
        if (buffSkillCount == 0) {
            icon1 = skillIcon1;
            type1 = skillType1;
            sil1 = skillListener1;
        }
        else {
            icon1 = skillIcon2;
            type1 = skillType2;
            sil1 = skillListener2;
        }

        if (m_debuffSkillCount == 0) {
            icon2 = skillIcon3;
            type2 = skillType3;
            sil2 = skillListener3;
        }
        else {
            icon2 = skillIcon4;
            type2 = skillType4;
            sil2 = skillListener4;
        }

        // Every nonzero skill id needs a definition in SkillConfig here.
        SkillDef p_SkillDef = SkillConfig.GetDefinition(p_SkillID);

        UISprite s = null;
        if (p_SkillDef.skillType == SkillType.PhysicalBuffer ||
            p_SkillDef.skillType == SkillType.LifeBuff) {
            buffSkillCount += 1;
            icon1.spriteName = p_SkillDef.skillIconName;
            type1.spriteName = "buff";
            sil1.Init(p_SkillDef);
            s = icon1;
        }
        else {
            m_debuffSkillCount += 1;
            icon2.spriteName = p_SkillDef.skillIconName;
            type2.spriteName = "debuff";
            sil2.Init(p_SkillDef);
            s = icon2;
        }

        // Resets the question mark on whichever slot was just written.
        if (s.transform.parent.GetComponent<QuestionMarkCtrl>() != null)
        {
            s.transform.parent.GetComponent<QuestionMarkCtrl>().questUILogic.ResetMark();
        }
    }

    ///设置预设
    public void CreateHero(HeroDef p_HeroDef, bool p_IsDebug = false, string p_CreateType = "") {

        // Loads the prefab named by prefabName, or the debug prefab, parents it under heroPos and
        // records it as heroObject. The child "hero" must carry HeroDefaultAnim and
        // NpcRandomSayMessage; the latter is disabled so the model stays quiet on this screen.
        GameObject prefab = null;
        Transform posTran = null;
        GameObject teachPrefab = null;

        if (p_IsDebug) {
            prefab = (GameObject)Resources.Load("Prefab/NpcRootPrefab0");
        }
        else {
            prefab = (GameObject)Resources.Load("Prefab/" + p_HeroDef.prefabName);
        }

        posTran = heroPos;
        teachPrefab = NGUITools.AddChild(posTran.gameObject, prefab);
        heroObject = teachPrefab;

        HeroDefaultAnim hero = teachPrefab.transform.Find("hero").GetComponent<HeroDefaultAnim>();
        if (hero.GetComponent<NpcRandomSayMessage>() != null) {
            hero.GetComponent<NpcRandomSayMessage>().enabled = false;
            hero.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10;
            hero.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20;
            hero.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
        }
        if (p_IsDebug) {
            // The debug model reports "hero_001" as its hero id instead of the definition's id.
            teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = "hero_001";
        }
        else {
            teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = p_HeroDef.id;
        }

        // Turned 180 degrees about Y and scaled by 100 on every axis under the UI parent.
        teachPrefab.transform.Rotate(new Vector3(0f, 180f, 0f));
        teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHighDepth = true;
        teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHero = true;
        teachPrefab.transform.localScale = new Vector3(100, 100, 100);

        // Only "lock" entries are darkened; "unlock" and empty types keep their normal colours.
        if (p_CreateType == "lock") {
            BianShenManager.ChangeColor(teachPrefab.transform,Color.black, 0.0f);
        }
    }

    /// <summary>
    /// Profile variant: same setup as the definition variant plus sword sprite and layers from the
    /// profile; it never darkens the model.
    /// </summary>
    public void CreateHero(HeroProfile p_HeroProfile, bool p_IsDebug = false) {

        GameObject prefab = null;
        Transform posTran = null;
        GameObject teachPrefab = null;

        if (p_IsDebug) {
            prefab = (GameObject)Resources.Load("Prefab/NpcRootPrefab0");
        }
        else {
            prefab = (GameObject)Resources.Load("Prefab/" + p_HeroProfile.def.prefabName);
        }

        posTran = heroPos;
        teachPrefab = NGUITools.AddChild(posTran.gameObject, prefab);
        heroObject = teachPrefab;

        HeroDefaultAnim hero = teachPrefab.transform.Find("hero").GetComponent<HeroDefaultAnim>();
        if (hero.GetComponent<NpcRandomSayMessage>() != null) {
            hero.GetComponent<NpcRandomSayMessage>().enabled = false;
            hero.GetComponent<NpcRandomSayMessage>().minShakeWaitTime = 10;
            hero.GetComponent<NpcRandomSayMessage>().maxShakeWaitTime = 20;
            hero.GetComponent<NpcRandomSayMessage>().messageTransformType = "local";
        }
        // Sword sprite and layers follow the owned hero's profile and definition.
        hero.CheckSwordSpriteChange(p_HeroProfile);
        hero.InitLayer(p_HeroProfile.def);
        if (p_IsDebug) {
            teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = "hero_001";
        }
        else {
            teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().heroID = p_HeroProfile.def.id;
        }

        teachPrefab.transform.Rotate(new Vector3(0f, 180f,0f));
        teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHighDepth = true;
        teachPrefab.transform.Find("hero").GetComponent<NpcRandomSayMessage>().isHero = true;
        teachPrefab.transform.localScale = new Vector3(100, 100, 100);
    }

    /// <summary>
    /// Writes "current/total", where total is the entry count halved and rounded up: 5 entries give
    /// 2.5 &gt; 2.01, so total 3; 6 entries give 3.0, total 3.
    /// </summary>
    void SetPage(int index) {
        float cishu = (libraryInfoList.Count / 2f);
        int ffdd = (int)(libraryInfoList.Count / 2);
        if (cishu > ffdd + 0.01f) {
            pageLabel.text = index.ToString() + "/" + (ffdd + 1).ToString();
        }
        else {
            pageLabel.text = index.ToString() + "/" + ffdd.ToString();
        }
    }

    /// <summary>
    /// The accessory slot shows only while the saved string "buildingDataStateaccessoryLock" equals
    /// "build"; otherwise it stays hidden whatever p_Active asks.
    /// </summary>
    void ShowCloseAccessoryBack(bool p_Active)
    {
        if (weponBack == null) { return; }

        if (PlayerPrefs.GetString("buildingDataStateaccessoryLock") != "build")
        {
            weponBack.SetActive(false);
            return;
        }

        weponBack.SetActive(p_Active);
    }

    /// <summary>
    /// Called when the screen opens: rebuilds the list, redraws the page at the kept index and
    /// rebuilds the accessory cells. Init must have run first.
    /// </summary>
    public void ShowUILogic() {
        library1.ClearUI();
        library2.ClearUI();

        // Must run before PageInit, which indexes into the rebuilt list.
        ReestLibraryList();


        PageInit(index);
        SetPage(index + 1);

        if (PlayerPrefs.GetString("buildingDataStateaccessoryLock") != "build")
        {
            ShowCloseAccessoryBack(false);
        }

        ResetCanUseAccessoryList();
        ResetAccessoryPrefabList();
    }

    ///重新生成这个英雄可用的饰品列表
    void ResetCanUseAccessoryList()
    {
        // Lists only items in state 1; items in state 0 and worn items in state 2 are left out.
        if (canUseAccessoryList == null)
        {
            canUseAccessoryList = new List<ItemDef>();
        }
        canUseAccessoryList.Clear();
        foreach (ItemDef itemDef in ItemConfig.shizhuangList)
        {
            if (PlayerPrefs.GetInt(itemDef.id + ItemConfig.AccessoryState_SaveKey) == 1)
            {
                canUseAccessoryList.Add(itemDef);
            }
        }
    }

    /// <summary>
    /// Overwrites every item state with p_SetInt, including worn items in state 2, while the hero
    /// keys that name them stay unchanged.
    /// </summary>
    public void DebugResetAccessory(int p_SetInt)
    {
        //只有调试时才会调用, 使所有饰品可展示
        foreach (ItemDef itemDef in ItemConfig.shizhuangList)
        {
            PlayerPrefs.SetInt(itemDef.id + ItemConfig.AccessoryState_SaveKey, p_SetInt);
        }
    }

    ///清除饰品面板上的饰品预设集合
    void ClearAccessoryPrefabList()
    {
        // A missing list is only created, since there are no cells to destroy yet.
        if (accessoryLogicList == null)
        {
            accessoryLogicList = new List<LibraryAccessoryPrefabLogic>();
            return;
        }
        foreach (LibraryAccessoryPrefabLogic logic in accessoryLogicList)
        {
            NGUITools.Destroy(logic.gameObject);
        }

        accessoryLogicList.Clear();
    }

    ///生成饰品预设集合, 并清除之前的集合
    LibraryAccessoryPrefabLogic ResetAccessoryPrefabList(int p_HeroAccessoryItemID = 0)
    {
        // Builds the cells: the worn item first when its state is 2, which is the cell returned,
        // then every available item, then empty cells up to 20. Three available items plus one
        // worn give four item cells and 16 empty ones. Past 20 no padding is added. Returns null
        // when no worn item is shown.
        int cellMaxCount = 20;
        ClearAccessoryPrefabList();
        LibraryAccessoryPrefabLogic teachPrefab = null;
        LibraryAccessoryPrefabLogic returnTeachPrefab = null;

        if (p_HeroAccessoryItemID != 0 && PlayerPrefs.GetInt(p_HeroAccessoryItemID.ToString() + ItemConfig.AccessoryState_SaveKey) == 2)
        {
            //不允许被卸载的Accessory
            teachPrefab = ((GameObject)NGUITools.AddChild(accessoryGrid.gameObject, accessoryPrefab)).GetComponent<LibraryAccessoryPrefabLogic>();
            teachPrefab.Init(ItemConfig.GetDefinition(p_HeroAccessoryItemID));
            accessoryLogicList.Add(teachPrefab);
            teachPrefab.transform.localScale = Vector3.one;
            returnTeachPrefab = teachPrefab;
        }

        foreach (ItemDef itemDef in canUseAccessoryList)
        {
            teachPrefab = ((GameObject)NGUITools.AddChild(accessoryGrid.gameObject, accessoryPrefab)).GetComponent<LibraryAccessoryPrefabLogic>();
            teachPrefab.Init(itemDef);
            accessoryLogicList.Add(teachPrefab);
            teachPrefab.transform.localScale = Vector3.one;
        }

        if (accessoryLogicList.Count < cellMaxCount)
        {
            for (int i = 0, max = cellMaxCount - accessoryLogicList.Count; i < max; i++)
            {
                teachPrefab = ((GameObject)NGUITools.AddChild(accessoryGrid.gameObject, accessoryPrefab)).GetComponent<LibraryAccessoryPrefabLogic>();
                teachPrefab.Init(null);
                accessoryLogicList.Add(teachPrefab);
                teachPrefab.transform.localScale = Vector3.one;
            }
        }

        Transform grid = accessoryGrid.transform;
        Transform scroll = accessoryScrollView.transform;
        // FlushRank lays out the grid after all cells are added.
        UIManager.FlushRank(ref grid, ref scroll, string.Empty);

        return returnTeachPrefab;
    }

    /// <summary>
    /// Highlights the clicked cell and fills the name and six stat lines from its item; an empty
    /// cell or null shows the stat names with no values and an empty name.
    /// </summary>
    public void ClickAccessoryPrefabEvent(LibraryAccessoryPrefabLogic p_ClickPrefab)
    {
        if (p_ClickPrefab != null)
        {
            currentSelectAccessory = p_ClickPrefab;
            // Exactly one cell, the clicked one, is marked selected; all others are unmarked.
            foreach (LibraryAccessoryPrefabLogic logic in accessoryLogicList)
            {
                if (logic != p_ClickPrefab)
                {
                    logic.ChangeSelectColor(false);
                }
                else
                {
                    logic.ChangeSelectColor(true);
                }
            }
        }
        else
        { //饰品被取消
            currentSelectAccessory = null;
        }

        string s1 = string.Empty;
        if (currentSelectAccessory != null && currentSelectAccessory.accessoryDef != null)
        {
            //饰品被选择
            nameLabel.text = currentSelectAccessory.accessoryDef.itemName;

            s1 += LanguageConfig.GetLanguageDefText("yanzhi") + ":" + currentSelectAccessory.accessoryDef.itemYanzhi + "\n";
            s1 += LanguageConfig.GetLanguageDefText("bili") + ":" + currentSelectAccessory.accessoryDef.itemBili + "\n";
            s1 += LanguageConfig.GetLanguageDefText("zouwei") + ":" + currentSelectAccessory.accessoryDef.itemZouwei + "\n";
            stateLabel1.text = s1;

            s1 = string.Empty;
            s1 += LanguageConfig.GetLanguageDefText("haoyun") + ":" + currentSelectAccessory.accessoryDef.itemLuck + "\n";
            s1 += LanguageConfig.GetLanguageDefText("jizhi") + ":" + currentSelectAccessory.accessoryDef.itemJizhi + "\n";
            s1 += LanguageConfig.GetLanguageDefText("piqi") + ":" + currentSelectAccessory.accessoryDef.itemPiqi + "\n";
            stateLabel2.text = s1;
        }
        else
        {
            nameLabel.text = string.Empty;
            s1 += LanguageConfig.GetLanguageDefText("yanzhi") + ":\n";
            s1 += LanguageConfig.GetLanguageDefText("bili") + ":\n";
            s1 += LanguageConfig.GetLanguageDefText("zouwei") + ":\n";
            stateLabel1.text = s1;

            s1 = string.Empty;
            s1 += LanguageConfig.GetLanguageDefText("haoyun") + ":\n";
            s1 += LanguageConfig.GetLanguageDefText("jizhi") + ":\n";
            s1 += LanguageConfig.GetLanguageDefText("piqi") + ":\n";
            stateLabel2.text = s1;
        }
      
    }

    //刷新图鉴信息列表
    public void ReestLibraryList() {

        // Sorts every hero in HeroConfig into owned ("has"), not owned with a nonzero HeroUnlock
        // flag ("unlock"), and the rest ("lock"). Only owned entries get heroProfile; the others
        // only get heroDef.
        Dictionary<string, LibraryInfo> needShowLibraryDic = new Dictionary<string, LibraryInfo>();
         Dictionary<string, LibraryInfo> needShowLockLibraryDic = new Dictionary<string, LibraryInfo>();
        Dictionary<string, LibraryInfo> needShowLockstateLibraryDic = new Dictionary<string, LibraryInfo>();
        LibraryInfo libraryInfo = null;
        foreach (var item in HeroConfig.defs.Values) {
            libraryInfo = new LibraryInfo();
            HeroProfile heroProfile = GameSetting.gameManager.GetHeroProfileByID(item.id);
            if (heroProfile != null) {
                libraryInfo.type = "has";
                libraryInfo.heroProfile = heroProfile;
                needShowLibraryDic.Add(item.id, libraryInfo);
            }
            else {
                if (PlayerPrefs.GetInt("HeroUnlock" + item.id) == 0) {
                    libraryInfo.type = "lock";
                    libraryInfo.heroDef = HeroConfig.GetDefinition(item.id);
                    needShowLockLibraryDic.Add(item.id, libraryInfo);
                }
                else {
                    libraryInfo.type = "unlock";
                    libraryInfo.heroDef = HeroConfig.GetDefinition(item.id);
                    needShowLockstateLibraryDic.Add(item.id, libraryInfo);
                }
            }

        }

        // Each group is rebuilt in id order before the groups are joined.
        needShowLibraryDic = SortEventByDepth(needShowLibraryDic);
        needShowLockstateLibraryDic = SortEventByDepth(needShowLockstateLibraryDic);
        needShowLockLibraryDic = SortEventByDepth(needShowLockLibraryDic);

        // Final order is owned, then unlocked, then locked, so owned heroes always fill the first
        // pages.
        libraryInfoList.Clear();
        foreach (var item in needShowLibraryDic.Values) {
            libraryInfoList.Add(item);
        }

        foreach (var item in needShowLockstateLibraryDic.Values) {
            libraryInfoList.Add(item);
        }

        foreach (var item in needShowLockLibraryDic.Values) {
            libraryInfoList.Add(item);
        }
    }

    ///按键从低到高排序
    public static Dictionary<string, LibraryInfo> SortEventByDepth(Dictionary<string, LibraryInfo> dict) {
        // Returns a new dictionary filled in key order by the default string comparer, so its
        // Values come out sorted ("hero_001" before "hero_0011"); null or empty input comes back
        // as is.
        if (dict != null && dict.Count > 0) {
            var dictPairs = dict.OrderBy(objDic => objDic.Key);
            Dictionary<string, LibraryInfo> result = new Dictionary<string, LibraryInfo>();
            foreach (var item in dictPairs) {
                result.Add(item.Key, item.Value);
            }
            return result;
        }

        return dict;
    }

    /// <summary>
    /// Sums the ASCII byte of each character: "ab" gives 97+98=195 and an empty string gives 0.
    /// ASCIIEncoding turns characters above 127 into '?', worth 63.
    /// </summary>
    public static int Asc(string character) {
        string tempString = string.Empty;
        int resultNum = 0;
        for (int i = 0; i < character.Length; i++) {
            tempString = character[i].ToString();
            resultNum += new System.Text.ASCIIEncoding().GetBytes(tempString)[0];
        }
        return resultNum;
    }


    /// <summary>
    /// Positions the affinity arrow. Ids listed here and any id containing "npc" hide the meter.
    /// Every other id maps to a range and a hero type, and the owned hero of that type supplies
    /// eventValue.
    /// </summary>
    void CheckHeroValueBarMovePos(string p_HeroId) {

        if (p_HeroId == "hero_0014" ||
             p_HeroId == "hero_0015" ||
              p_HeroId == "hero_0024" ||
               p_HeroId == "hero_0025" ||
                p_HeroId == "hero_0034" ||
                 p_HeroId == "hero_0035" ||
                  p_HeroId == "hero_0052" ||
                   p_HeroId == "hero_0053" ||
                    p_HeroId == "hero_0044" ||
                     p_HeroId == "hero_0045" ||
                      p_HeroId == "hero_0062" ||
                       p_HeroId == "hero_0063" ||
                        p_HeroId == "hero_0074" ||
                         p_HeroId == "hero_0073" ||
                          p_HeroId == "hero_0083" ||
                           p_HeroId == "hero_0084" ||
                            p_HeroId == "hero_0093" ||
                             p_HeroId == "hero_0094" ||
                              p_HeroId == "hero_0103" ||
                               p_HeroId == "hero_0104"  ||
                               p_HeroId.Contains("npc")

            ) {
            heroValueBar.gameObject.SetActive(false);
            return;
        }


        // An id matching no branch keeps the range 0..0 and an empty type.
        int leftNum = 0;
        int rightNum = 0;
        int midNum = 0;

        string heroType = string.Empty;

        if (p_HeroId == "hero_001") {
            leftNum = -75;
            rightNum = 20;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0011") {
            leftNum = 20;
            rightNum = 75;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0012") {
            leftNum = 75;
            rightNum = 200;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0013") {
            leftNum = -200;
            rightNum = -75;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_005") {
            leftNum = -1;
            rightNum = 1;
            midNum = 0;
            heroType = string.Empty;
        }
        else if (p_HeroId == "hero_008") {
            leftNum = -75;
            rightNum = 75;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0081") {
            leftNum = 75;
            rightNum = 221;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0082") {
            leftNum = -221;
            rightNum = -75;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_0051") {
            leftNum = -242;
            rightNum = 242;
            heroType = "luote";
        }
        else if (p_HeroId == "hero_007") {
            leftNum = -75;
            rightNum = 75;
            heroType = "lili";
        }
        else if (p_HeroId == "hero_0071") {
            leftNum = 75;
            rightNum = 150;
            heroType = "lili";
        }
        else if (p_HeroId == "hero_0072") {
            leftNum = -150;
            rightNum = -75;
            heroType = "lili";
        }
        else if (p_HeroId == "hero_003") {
            leftNum = -75;
            rightNum = 20;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0031") {
            leftNum = 20;
            rightNum = 75;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0032") {
            leftNum = 75;
            rightNum = 200;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0033") {
            leftNum = -200;
            rightNum = -75;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_004") {
            leftNum = -100;
            rightNum = 30;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0041") {
            leftNum = 30;
            rightNum = 100;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0042") {
            leftNum = 100;
            rightNum = 200;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_0043") {
            leftNum = -221;
            rightNum = -100;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_006") {
            leftNum = -1;
            rightNum = 1;
            midNum = 0;
            heroType = string.Empty;
        }
        else if (p_HeroId == "hero_0061") {
            leftNum = -242;
            rightNum = 242;
            heroType = "qiaosida";
        }
        else if (p_HeroId == "hero_002") {
            leftNum = -75;
            rightNum = 20;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0021") {
            leftNum = 20;
            rightNum = 75;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0022") {
            leftNum = 75;
            rightNum = 200;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0023") {
            leftNum = -200;
            rightNum = -75;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_009") {
            leftNum = -100;
            rightNum = 100;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0091") {
            leftNum = 100;
            rightNum = 242;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0092") {
            leftNum = -242;
            rightNum = -100;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_0010") {
            leftNum = -121;
            rightNum = 121;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_00101") {
            leftNum = -121;
            rightNum = 242;
            heroType = "kaiselin";
        }
        else if (p_HeroId == "hero_00102") {
            leftNum = -242;
            rightNum = -121;
            heroType = "kaiselin";
        }


        int targetValue = 0;

        // The value comes from the owned hero of heroType, not from the shown id; when no such
        // hero is owned the meter is hidden.
        HeroProfile p = GameSetting.gameManager.GetHeroProfileByID(GameSetting.gameManager.GetHeroIdByHeroType(heroType));

        if (p == null) {
            heroValueBar.gameObject.SetActive(false);
            return;
        }

        targetValue = p.eventValue;
        heroValueBar.gameObject.SetActive(true);

        // InverseLerp clamps to 0..1. hero_001 has range -75..20; an eventValue of -28 gives
        // t=47/95≈0.495 and x=-25+52*0.495≈0.73. hero_0011 with 100 clamps to 1 and gives x=27.
        float tt = Mathf.InverseLerp(leftNum, rightNum, targetValue);

        float x = Mathf.Lerp(valueBarLeftPos, valueRightPos, tt);

        Vector3 pos = heroValueArrow.transform.localPosition;
        pos.x = x;
        // A value of exactly 0 centres the arrow at 0 whatever the range.
        if (targetValue == 0) {
            pos.x = 0;
        }

        heroValueArrow.transform.localPosition = pos;

        // Arrow sprite follows the hero type; any other type keeps the previous sprite.
        if (heroType == "luote") {
            heroValueArrow.spriteName = "Hero1";
        }
        else if (heroType == "kaiselin") {
            heroValueArrow.spriteName = "Hero2";
        }
        else if (heroType == "qiaosida") {
            heroValueArrow.spriteName = "Hero3";
        }
        else if (heroType == "lili") {
            heroValueArrow.spriteName = "Hero4";
        }
    }
}
