/*
 * Shows an info popup for an item or building after it has been held down for m_WaitTiem seconds.
 * OnPress starts the timer on press and, on release, closes a popup this listener opened; Update
 * watches the timer and builds the popup text. A short tap that moved less than 50 pixels and
 * ended before the popup appeared calls BuyKuang when a KuangPrefabLogic with a definition is
 * present. Items are set up through Init(ItemDef); building listeners call Init() from Start when
 * specialType is "building".
 */
using UnityEngine;

public class ItemInfoListener : MonoBehaviour
{
    private float m_WaitTiem = 0.2f;

    public bool needWeponInfo = false;
    public string specialType;

    [HideInInspector]
    public ItemDef m_ItemDef = null;

    /// <summary>
    /// 0 means no press is pending; otherwise it is the Time.time after which the popup should
    /// appear.
    /// </summary>
    private float m_PressTime = 0;

    private bool isShow = false;

    private KuangPrefabLogic kuangLogic;

    /// <summary>
    /// Set once the popup path runs, so the release that follows a long press does not also count
    /// as a tap.
    /// </summary>
    private bool isOverWaitTime = false;

    BuildingDef buildingDef;

    Vector3 clickDownPos;
    Vector3 clickUpPos;

    void Start()
    {
        if(specialType == "building")
        {
            Init();
        }
        
    }

    public void Init(ItemDef p_Itemdef)
    {
        m_ItemDef = p_Itemdef;

        UIEventListener.Get(this.gameObject).onPress = OnPress;

        m_PressTime = 0;
        isShow = false;

        // Null when the object has no KuangPrefabLogic, which turns off the tap handling in
        // OnPress.
        kuangLogic = gameObject.transform.GetComponent<KuangPrefabLogic>();
        
    }

    public void Init()
    {
        // Requires a CreateSystemPrefabLogic with a building profile on this object.
        buildingDef = gameObject.transform.GetComponent<CreateSystemPrefabLogic>().m_BuildingProfile.def;
        UIEventListener.Get(this.gameObject).onPress = OnPress;

        m_PressTime = 0;
        isShow = false;
    }

    public void Update()
    {
        if (m_PressTime > 0)
        {
            if (Time.time > m_PressTime )
            {
                // If itemInfoUI reports isShow or letterIsShow, the pending press is dropped
                // instead.
                if (!GameSetting.uiManager.itemInfoUI.isShow && !GameSetting.uiManager.itemInfoUI.letterIsShow)
                {
                    isShow = true;

                    isOverWaitTime = true;

                    if(specialType == "building")
                    {
                        BuildingProfile profile = gameObject.transform.GetComponent<CreateSystemPrefabLogic>().m_BuildingProfile;
                        if (buildingDef == null && gameObject.transform.GetComponent<CreateSystemPrefabLogic>() != null)
                        {
                            buildingDef = gameObject.transform.GetComponent<CreateSystemPrefabLogic>().m_BuildingProfile.def;
                        }

                        if (buildingDef == null)
                        {
                            Debug.LogError("建筑信息初始化出错");
                            m_PressTime = 0f;
                            return;
                        }

                        string binfo = buildingDef.buildingShuoMing;

                       
                        // Drop item names are appended only when dropItemKey is set and the
                        // profile's dilaoComplete is true; when it is false the description is
                        // replaced by the localised requirement text built from the DilaoDef name
                        // and the needed count.
                        if (!string.IsNullOrEmpty(buildingDef.dropItemKey) && profile.dilaoComplete)
                        {
                            // The [FFBB11FF] and [-] tags are NGUI colour markup around the
                            // appended list.
                            binfo += "\n[FFBB11FF]产出素材:";
                            DropListDef dropdef = DropListConfig.GetDefinition(buildingDef.dropItemKey);
                            foreach(DropItemInfo info in dropdef.m_DropList)
                            {
                                binfo += "\n" + ItemConfig.GetDefinition(info.itemID).itemName;
                            }
                            binfo += "[-]";
                        }
                        else if (profile != null && !profile.dilaoComplete)
                        {
                            DilaoDef dilaodef = DilaoConfig.GetDefinition(profile.def.needCompleteDilaoCountInfo.objectID);
                            if (dilaodef == null)
                            {
                                Debug.LogError("建筑说明出错:" + profile.def.needCompleteDilaoCountInfo.objectID);
                                m_PressTime = 0f;
                                return;
                            }
                            binfo = LanguageConfig.GetLanguageDefText("CreateSystemPrefabNeedCompleteDilaoLabel1");
                            binfo += dilaodef.showName;
                            binfo += profile.def.needCompleteDilaoCountInfo.num;
                            binfo += LanguageConfig.GetLanguageDefText("CreateSystemPrefabNeedCompleteDilaoLabel2");

                        }
                        // Stores 1 under this GameObject's name in PlayerPrefs, so objects sharing
                        // a name share the flag, and hides the QuestionMarkCtrl's questUILogic
                        // object.
                        PlayerPrefs.SetInt(this.transform.name, 1);
                        if (this.transform.GetComponent<QuestionMarkCtrl>() != null)
                        {
                            this.transform.GetComponent<QuestionMarkCtrl>().questUILogic.gameObject.SetActive(false);
                        }

                        GameSetting.uiManager.itemInfoUI.Init(buildingDef.name, binfo, this.transform.position, specialType);
                    }
                    else if(m_ItemDef != null )
                    {
                        // Letters use the separate letter view and show only the description.
                        if (m_ItemDef.itemType == EnumType.ItemType.Letter)
                        {
                            GameSetting.uiManager.itemInfoUI.InitLetter(m_ItemDef.shuoming);
                        }
                        else
                        {

                            string showStr = m_ItemDef.shuoming;

                            //找寻有没有关联的武器
                            System.Collections.Generic.List<string> itemFomulas = ItemFormulaConfig.GetItemLinkWepon(m_ItemDef.id);

                            // The linked-item list is shown only when needWeponInfo is set;
                            // GetItemLinkWepon returns null when no formula uses this item.
                            if (needWeponInfo && itemFomulas != null)
                            {
                                showStr += "\n[FFBB11FF]关联物品:";
                                foreach (string item in itemFomulas)
                                {
                                    showStr += "\n" + item;
                                }
                                showStr += "[-]";
                            }
                            PlayerPrefs.SetInt(this.transform.name, 1);
                            if (this.transform.GetComponent<QuestionMarkCtrl>() != null)
                            {
                                this.transform.GetComponent<QuestionMarkCtrl>().questUILogic.gameObject.SetActive(false);
                            }

                            GameSetting.uiManager.itemInfoUI.Init(m_ItemDef.itemName, showStr, this.transform.position,string.Empty);

                        }

                    }

                }
                else
                {
                    m_PressTime = 0f;
                }
            }
        }
    }

    public void OnPress(GameObject button, bool isDown)
    {
        if (isDown)
        {
            clickDownPos = Input.mousePosition;
            isOverWaitTime = false;
            isShow = false;

            // The popup is due m_WaitTiem (0.2 s) after the press; e.g. a press at Time.time 10.0
            // shows it on the first Update after 10.2.
            m_PressTime = Time.time + m_WaitTiem;

        }
        else
        {
            if (isShow)
            {
                GameSetting.uiManager.itemInfoUI.CloseItemInfo(true);
            }

            if(kuangLogic != null && kuangLogic.m_KuangDef != null && !isOverWaitTime)
            {
                clickUpPos = Input.mousePosition;
                // Distance in screen pixels between press and release positions; 50 or more counts
                // as a drag and buys nothing.
                if(Vector3.Distance(clickDownPos , clickUpPos) < 50 )
                {
                    kuangLogic.BuyKuang();
                }
            }

            // Resetting all three values makes the next press start clean.
            m_PressTime = 0f;
            isShow = false;
            isOverWaitTime = false;
        }
    }
}
