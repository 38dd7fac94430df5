/*
 * Drives one quest marker icon in the scene UI. A marker is bound to one event through the questID
 * setter, which looks the event up in EventManager's two dictionaries. Init then caches the
 * sprites, registers the click handler and, for dungeon markers, finds the scene object the icon
 * should follow each frame. CheckShowType is called whenever the view changes. It decides whether
 * the icon is visible by setting its alpha, and it asks buttonTipsManager for a matching button
 * tip. ClickQuestMark either jumps to a building scene for status markers or opens the bound
 * event's panel.
 */
using UnityEngine;

public class QuestUILogic : MonoBehaviour
{
    /// <summary>
    /// 显示UI类型
    /// </summary>
    public QuestUIType questType;
    /// <summary>
    /// Parsed with int.Parse for dungeon markers, clicks and dungeon tips, so those uses need a
    /// numeric string; "666" and "999" have special handling in CheckShowType.
    /// </summary>
    public string questMarkShowID;
    public BuildingType returnBackUIType;

    /// <summary>
    /// Vertical offset, in NGUI space, added to the followed target's screen position.
    /// </summary>
    public float markPlusY = 0f;

    public QuestFilterType filterType;

    public bool ShowQuestMark;
    /// <summary>
    /// Set through QuestUIPanel.SetOneClickMark; it lets a dungeon marker show in the Yewai view
    /// even without a bound event, and a click clears it.
    /// </summary>
    public bool oneClickShow;

    [HideInInspector]
    public UISprite questIcon;

    [HideInInspector]
    public UISprite mark2Icon;

    /// <summary>
    /// Bound event profile; while it is non-null the questID setter ignores new values, until Clear
    /// resets it.
    /// </summary>
    EventProfile evetProfle;

    DilaoDef questTargetDilaoDef;

    /// <summary>
    /// Scene object a dungeon marker follows; it stays null for other marker types, so update does
    /// nothing for them.
    /// </summary>
    Transform questTargetTran;

    int _questID = 0;
    [HideInInspector]
    public int questID
    {
        get
        {

            return _questID;
        }
        set
        {
            // Binding happens only once: a second event assigned to an already bound marker is
            // dropped without any message.
            if (evetProfle != null) {
                return;
            }
            _questID = value;
            // eventProfileDict is checked first, so if an ID exists in both dictionaries, its
            // profile from the first one wins.
            if (EventManager.eventProfileDict.ContainsKey(_questID))
            {
                evetProfle = EventManager.eventProfileDict[_questID];
                Init(evetProfle);
            }
            else if (EventManager.eventProfileDict2.ContainsKey(_questID))
            {
                evetProfle = EventManager.eventProfileDict2[_questID];
                Init(evetProfle);
            }
            else {
                Debug.LogError("剧情分配出错:" + _questID);
            }
        }
    }

    public void Clear()
    {
        // Hides the icon while the old binding is still in place, then unbinds so the setter
        // accepts a new event.
        this.CheckShowType(QuestUIType.Close);
        this._questID = 0;
        this.evetProfle = null;
    }

    Vector3 newPos;
    /// <summary>
    /// Lower-case name, so Unity does not call it; QuestUIPanel.update drives it for the markers in
    /// its event list.
    /// </summary>
    public void update()
    {
        if (questTargetTran != null) {
            newPos = GameSetting.uiManager.WorldToNgui(questTargetTran.gameObject);
            newPos.y += markPlusY;
            this.transform.position = newPos;
        }
    }

    /// <summary>
    /// With a null profile, for example from QuestUIPanel, only the sprite, click and target setup
    /// runs. A dungeon marker whose scene object is missing returns before any profile is bound.
    /// </summary>
    public void Init(EventProfile p_EventProfile)
    {
        questIcon = transform.GetComponent<UISprite>();
        mark2Icon = transform.Find("MarkType").GetComponent<UISprite>();
        UIEventListener.Get(this.gameObject).onClick = ClickQuestMark;
        oneClickShow = false;
        if (questType == QuestUIType.Dilao)
        {
            questTargetDilaoDef = DilaoConfig.GetDefinition(int.Parse(questMarkShowID));
            if (questTargetDilaoDef == null || GameObject.Find(questTargetDilaoDef.name) == null)
            {
                Debug.LogError("找不到地牢图标:" + questMarkShowID);
                return;
            }
            questTargetTran = GameObject.Find(questTargetDilaoDef.name).transform;
        }
        else
        {
            questTargetDilaoDef = null;
        }

        if (p_EventProfile == null) {
            return;
        }

        // Writes the backing field directly, so the setter's lookup and its bind-once guard are
        // bypassed.
        this._questID = p_EventProfile.def.eventID;

        // zhixian events get the "Orange" badge and zhongyao events get "red"; other types keep
        // the current sprite.
        if (p_EventProfile.def.eventType == EnumType.EventType.zhixian)
        {
            mark2Icon.spriteName = "Orange";
        }
        else if(p_EventProfile.def.eventType == EnumType.EventType.zhongyao){
            mark2Icon.spriteName = "red";
        }
    }

    /// <summary>
    /// Returns true when the marker counts as shown for view p_ShowType. Bound plain markers are
    /// handled first; status markers and one-click dungeon markers follow. Unless the menu is in
    /// "uiBackEffect", a marker that ends up not shown gets alpha 0.
    /// </summary>
    public bool CheckShowType(QuestUIType p_ShowType)
    {
        bool needShow = false;

        // A bound dungeon marker shows in the Yewai view if its dungeon def exists or
        // ShowQuestMark is set; otherwise it returns false without changing alpha.
        if (p_ShowType == QuestUIType.Yewai && questType == QuestUIType.Dilao && filterType == QuestFilterType.Close && this.questID > 0)
        {
            DilaoDef backDilao = DilaoConfig.GetDefinition(int.Parse(questMarkShowID));
            if (backDilao != null || ShowQuestMark)
            {
                this.questIcon.alpha = 1f;

                // Marker "666" hides the quest info panel instead of raising a button tip.
                if (questMarkShowID == "666")
                {
                    GameSetting.uiManager.questInfoManager.gameObject.SetActive(false);
                    GameSetting.uiManager.questInfoManager.showSwitch = false;
                    return true;
                }
                SendInfoToButtonTip();
                return true;
            }
            return false;
        }

        else if (p_ShowType == this.questType && filterType == QuestFilterType.Close && this.questID > 0)
        {
            // A bound marker matching the view counts as shown and sends its tip even when its
            // alpha is not raised here.
            if (questMarkShowID == "999" || questMarkShowID == "666" || ShowQuestMark)
            {
                this.questIcon.alpha = 1f;
            }
            if (questMarkShowID == "666")
            {
                GameSetting.uiManager.questInfoManager.gameObject.SetActive(false);
                GameSetting.uiManager.questInfoManager.showSwitch = false;
                return true;
            }
            SendInfoToButtonTip();
            return true;
        
        }
        // During "uiBackEffect", anything not already handled returns false and leaves the alpha
        // as it was.
        if (GameSetting.uiManager.gameMenu.menuState == "uiBackEffect")
        {
            return false;
        }
        string BuildName = string.Empty;
        // Status markers show only if their building flag is set and no bound event marker for the
        // same view and building is already visible.
        if (p_ShowType == this.questType && filterType == QuestFilterType.ShopHasHero && GameSetting.uiManager.shopUI.ShopHasHero && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            // BuildName picks the tip key; several filters share a key, and HomeIsCreate leaves it
            // empty, so SendInfoToButtonTip falls back to the building-based key.
            BuildName = "questLogicShopIsKongXian";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.ZhizaoIsComplete && GameSetting.uiManager.zhizaoUI.ZhizaoIsComplete && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType,returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicZhizaoIsComplete";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.LianjinIsComplete && GameSetting.uiManager.lianjinZhizaoUI.ZhizaoIsComplete && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicZhizaoIsComplete";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.YaojiangIsComplete && GameSetting.uiManager.yaojiangLogic.YaojiangIsComplete && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicZhizaoIsComplete";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.LianjinYaojiangIsComplete && GameSetting.uiManager.lianJinYaojiangLogic.YaojiangIsComplete && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicZhizaoIsComplete";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.KuangIsFull && GameSetting.uiManager.kuangLogic.IsFull && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicKuangIsFull";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.ForestIsFull && GameSetting.uiManager.forestLogic.IsFull && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
            BuildName = "questLogicKuangIsFull";
        }
        else if (p_ShowType == this.questType && filterType == QuestFilterType.HomeIsCreate && GameSetting.uiManager.homeManager.homeIsCreate && !GameSetting.uiManager.questMarkManager.CheckQuestIsShow(questType, returnBackUIType))
        {
            needShow = true;
        }
        else if (p_ShowType == QuestUIType.Yewai && questType == QuestUIType.Dilao && oneClickShow)
        {
            needShow = true;
        }
        if (needShow) {
            if (questMarkShowID == "999" || questMarkShowID == "666" || ShowQuestMark || oneClickShow)
            {
                this.questIcon.alpha = 1f;
            }

            if (questMarkShowID == "666")
            {
                GameSetting.uiManager.questInfoManager.gameObject.SetActive(false);
                GameSetting.uiManager.questInfoManager.showSwitch = false;
                return true;
            }
            SendInfoToButtonTip(BuildName);
            return true;
        }
        else {
            this.questIcon.alpha = 0f;
        }
        return false;
    }

    public void ClickQuestMark(GameObject button)
    {
        // Clicks are ignored while a load is in progress.
        if (GameSetting.uiManager.loadingManager.CheckIsLoading()) {
            return;
        }

        // Status markers only open their building scene and never reach the event panel.
        if (filterType == QuestFilterType.ForestIsFull)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_FOREST);
            return;
        }
        else if (filterType == QuestFilterType.KuangIsFull)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_MINE);
            return;
        }
        else if (filterType == QuestFilterType.LianjinYaojiangIsComplete)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_POT);
            return;
        }
        else if (filterType == QuestFilterType.YaojiangIsComplete)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_FURNACE);
            return;
        }
        else if (filterType == QuestFilterType.ZhizaoIsComplete)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_SMITHY);
            return;
        }
        else if (filterType == QuestFilterType.LianjinIsComplete)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_LIANJIN);
            return;
        }
        else if (filterType == QuestFilterType.ShopHasHero)
        {
            GameSetting.uiManager.ClickSenceObject(GameSetting.SENCE_SHOP);
            return;
        }
        // Plain markers with no bound event ignore the click.
        if (evetProfle == null) {
            return;
        }

        oneClickShow = false;
        GameSetting.uiManager.eventUIPanel.Init(evetProfle);
        GameSetting.uiManager.ClickQuestMark(evetProfle.def);
        // Records the building and dungeon ID to return to after the event UI closes; the ID comes
        // from parsing questMarkShowID.
        GameSetting.uiManager.m_ReturnBackUIType = returnBackUIType;
        GameSetting.uiManager.m_ReturnBackDilaoID = int.Parse(questMarkShowID);
    }

    /// <summary>
    /// An empty p_Name picks the tip key from returnBackUIType: the ten listed building types use
    /// "questLogicEvent", and any other type uses the default key.
    /// </summary>
    void SendInfoToButtonTip(string p_Name = "")
    {
        string showString = string.Empty;
        if (string.IsNullOrEmpty(p_Name))
        {
            switch (this.returnBackUIType)
            {
                case BuildingType.Dilao:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Shop:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Forest:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Furnace:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Mine:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Tiejiang:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Lianjin:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Pot:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Hotel:
                    showString = "questLogicEvent";
                    break;
                case BuildingType.Home:
                    showString = "questLogicEvent";
                    break;
                default:
                    showString = "默认";
                    break;
            }
        }
        else {
            showString = p_Name;
        }
        // Dungeon markers pass their numeric ID with the tip; all other markers pass 0.
        GameSetting.uiManager.buttonTipsManager.EnableButton(this, showString, returnBackUIType == BuildingType.Dilao ? int.Parse(questMarkShowID) : 0);

    }
}
