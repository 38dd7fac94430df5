/*
 * Drives one reward tile: Init caches its child widgets, Reset fills them from a reward entry and
 * a display state, and Click pays the reward out. Reset must run before Click, because the random
 * item chosen in Reset is kept in l_ItemDef and paid in Click. Gold, gems and items are each
 * granted to PlayerData, shown as a burst of drop items, and then saved.
 */
using UnityEngine;

public class DayBounsPrefabLogic : MonoBehaviour {
    [HideInInspector]
    public DayBounsDef dayBounsDef = null;
    private UISprite effect;
    private UISprite icon;
    private UILabel dayLabel;
    private UILabel itemLabel;

    /// <summary>
    /// Set only when Reset takes the random-item branch; the item branch of Click reads it.
    /// </summary>
    private ItemDef l_ItemDef = null;
    /// <summary>
    /// Set when Reset falls back to gold for an entry whose picked item is unknown.
    /// </summary>
    private bool l_PayGold = false;
    /// <summary>
    /// Looks up the child objects effect, Icon, dayLabel and itemLabel by name; the other methods
    /// use these fields, so it has to be called first.
    /// </summary>
    public void Init()
    {
        effect = transform.Find("effect").GetComponent<UISprite>();
        icon = transform.Find("Icon").GetComponent<UISprite>();
        dayLabel = transform.Find("dayLabel").GetComponent<UILabel>();
        itemLabel = transform.Find("itemLabel").GetComponent<UILabel>();
    }

    public void Reset(DayBounsDef p_BounsDef,string p_ShowType,int p_DayIndex)
    {
        dayBounsDef = p_BounsDef;
        string l_Name = string.Empty;
        l_PayGold = false;
        if (dayBounsDef.bounsItemIDs.Length == 1 && dayBounsDef.bounsItemIDs[0] == 666)
        {
            icon.spriteName = "Gold";
            // Scales from the current size, so a 100-wide icon becomes 70; this expects one Reset
            // per tile.
            icon.width = (int)(icon.width *0.7f);
            icon.height = (int)(icon.height * 0.7f);
            l_Name = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText3");
        }
        else if (dayBounsDef.bounsItemIDs.Length == 1 && dayBounsDef.bounsItemIDs[0] == 777)
        {
            icon.spriteName = "gemstone";
            icon.width = (int)(icon.width * 0.7f);
            icon.height = (int)(icon.height * 0.7f);
            l_Name = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText7");
        }
        else
        {
            // Seeding from the saved value makes the pick repeatable: the same seed and list
            // always give the same index, so the shown item is the one paid.
            Random.seed = PlayerPrefs.GetInt(DayBounsManager.DayBounsRandomSeed);
            int l_Index = Random.Range(0, dayBounsDef.bounsItemIDs.Length);
            // Random.Range with ints excludes the upper bound, so the index is in range unless the
            // list is empty. The check also sends unknown item ids to the gold fallback.
            if (l_Index >= 0 && l_Index < dayBounsDef.bounsItemIDs.Length && ItemConfig.GetDefinition(dayBounsDef.bounsItemIDs[l_Index]) != null)
            {
                l_ItemDef = ItemConfig.GetDefinition(dayBounsDef.bounsItemIDs[l_Index]);
                icon.spriteName = l_ItemDef.spriteName;
                l_Name = l_ItemDef.itemName;
            }
            else
            {
                GameSetting.uiManager.AddOnguiList("dayBounsError", "每日奖励出错！出错代码:" + dayBounsDef.bounsNum);
                icon.spriteName = "Gold";
                l_PayGold = true;
                icon.width = (int)(icon.width * 0.7f);
                icon.height = (int)(icon.height * 0.7f);
                l_Name = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText3");
            }
        }
        // The index is zero-based, so index 0 is labelled as day 1.
        dayLabel.text = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText8") + (p_DayIndex+1)+ LanguageConfig.GetLanguageDefText("EventUIPanelLogicText9");
        itemLabel.text = l_Name + "*" + dayBounsDef.bounsNum;

        // show gives a full-colour icon with the effect, get a half-grey icon, and will a black
        // one; any other value only logs an error.
        if (p_ShowType == "show")
        {
            icon.color = Color.white;
            effect.gameObject.SetActive(true);
        }
        else if (p_ShowType == "get")
        {
            icon.color = new Color(0.5f,0.5f,0.5f);
            effect.gameObject.SetActive(false);
        }
        else if (p_ShowType == "will")
        {
            icon.color = Color.black;
            effect.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("无法识别的类型 ："+p_ShowType);
        }
    }

    public void Click()
    {
        // The current day is stored before anything is paid.
        PlayerPrefs.SetInt(DayBounsManager.DayBounsTimeSaveKey,(int)GameSetting.GetDay());

        if (l_PayGold || (dayBounsDef.bounsItemIDs.Length == 1 && dayBounsDef.bounsItemIDs[0] == 666))
        {
            // One gold drop per 500 gold, truncated, but at least one: 500 gives 1, 1900 gives 3,
            // 2200 gives 4.
            int l_Count = (int)(dayBounsDef.bounsNum/500f);
            if (l_Count <= 0)
            {
                l_Count = 1;
            }

            PlayerData.AddMoney(dayBounsDef.bounsNum);
            for(int i = 0;i<l_Count;i++)
            {
                GameSetting.uiManager.dropItemManager.CreateDropItem(999, this.gameObject, "dayBouns", true);
            }
        }
        else if (dayBounsDef.bounsItemIDs.Length == 1 && dayBounsDef.bounsItemIDs[0] == 777)
        {
            PlayerData.AddGem(dayBounsDef.bounsNum);
            // Gems and items spawn one drop per unit, so a reward of 6 gems spawns 6.
            for (int i = 0; i < dayBounsDef.bounsNum; i++)
            {
                GameSetting.uiManager.dropItemManager.CreateDropItem(888, this.gameObject, "dayBouns", true);
            }
        }
        else
        {
            PlayerData.Additem(l_ItemDef.id,dayBounsDef.bounsNum, false,string.Empty);
            for (int i = 0; i < dayBounsDef.bounsNum; i++)
            {
                GameSetting.uiManager.dropItemManager.CreateDropItem(l_ItemDef.id, this.gameObject, "dayBouns", true);
            }
        }
        
        // Saves player data once the reward has been added.
        SaveLoadData.SavePlayerData();
    }

}
