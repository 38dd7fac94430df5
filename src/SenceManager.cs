/*
 * Switches which scene is shown by toggling the mine, forest and village roots and their cameras,
 * plus the gameManager's yewai cameras. It also assigns heroes to four stand spots: the shop spot
 * and three chairs. Init must run first, because it finds the roots and cameras and builds the
 * StandPointInfo objects that every spot method dereferences. SetSenceObjectActive records the
 * shown root and its name, which GetBeforeSenceName maps to a return scene. Spots are claimed
 * through StandToPoint, and released through LevelPoint or CheckHeroIsLeave, which save the spot
 * data each time one is freed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SenceManager : MonoBehaviour
{
    [HideInInspector]
    public ForestRootLogic m_ForestRoot;
    [HideInInspector]
    public Camera m_ForestCamera;
    [HideInInspector]
    public KuangRootLogic m_KuangRoot;
    [HideInInspector]
    public Camera m_MineCamera;
    /// <summary>
    /// These values are compared as strings against the literals in SetSenceObjectActive and
    /// GetBeforeSenceName, so changing one here breaks those matches; "yewai" and "empty" have no
    /// field.
    /// </summary>
    public static string VILLAGE_NAME = "village";
    public static string MINE_NAME = "mine";
    public static string FOREST_NAME = "forest";
    public static string SHOP_NAME = "shop";
    public static string CHAIR1_NAME = "chair1";
    public static string CHAIR2_NAME = "chair2";
    public static string CHAIR3_NAME = "chair3";
    [HideInInspector]
    public VillageManager m_VillageManager;
    /// <summary>
    /// Each spot's pointTran is its transform under VillageGround, and standHeroProfile is the hero
    /// holding it, or null when the spot is free.
    /// </summary>
    [HideInInspector]
    public StandPointInfo m_VillageExitPoint;
    [HideInInspector]
    public StandPointInfo m_VillageStandPoint;
    [HideInInspector]
    public StandPointInfo m_HotelPoint;
    [HideInInspector]
    public StandPointInfo m_ChairPoint1;
    [HideInInspector]
    public StandPointInfo m_ChairPoint2;
    [HideInInspector]
    public StandPointInfo m_ChairPoint3;
    /// <summary>
    /// Holds only the three chairs, not the shop, exit or hotel points; it feeds the debug listing
    /// in Update.
    /// </summary>
    [HideInInspector]
    public List<StandPointInfo> m_StandPointInfoList;
    [HideInInspector]
    public Camera m_VillageCamera;
    /// <summary>
    /// The root currently shown; it stays null for yewai and empty, which have no root, and after a
    /// deactivation.
    /// </summary>
    [HideInInspector]
    public Transform m_CurrentUsingSence;
    [HideInInspector]
    public string m_CurrentSenceName;
    public AnimationCurve slimeCurve;
    private void Awake()
    {
        // Registers this instance globally so other code can reach it through
        // GameSetting.senceManager.
        GameSetting.senceManager = this;
    }

    void Update()
    {
        // Debug aid: pressing A lists every occupied chair with its hero's name as an error log.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (GameManager.CheckDebug())
            {
                foreach (var item in m_StandPointInfoList)
                {
                    if (item.standHeroProfile != null)
                    {
                        Debug.LogError(item.pointTran.name + " 的里有英雄：" + item.standHeroProfile.def.heroName);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Forwards the per-frame tick to the village manager and does nothing until Init has assigned
    /// it.
    /// </summary>
    public void update()
    {
        if (m_VillageManager == null) return;
        m_VillageManager.update();
    }
    public void Init()
    {
        m_VillageManager = transform.Find("VillageMainBack").GetComponent<VillageManager>();
        m_VillageManager.Init();
        m_KuangRoot = transform.Find("KuangRoot").transform.GetComponent<KuangRootLogic>();
        m_KuangRoot.Init();
        // Mine and forest start hidden with their cameras off, so the village is what shows after
        // Init.
        m_KuangRoot.gameObject.SetActive(false);
        m_MineCamera = GameObject.Find("MineCamera").GetComponent<Camera>();
        m_MineCamera.enabled = false;

        m_ForestRoot = transform.Find("ForestRoot").transform.GetComponent<ForestRootLogic>();
        m_ForestRoot.Init();
        m_ForestRoot.gameObject.SetActive(false);
        m_ForestCamera = GameObject.Find("ForestCamera").GetComponent<Camera>();
        m_ForestCamera.enabled = false;

        // Falls back to the AdViewManager object's camera when no object named Main Camera exists.
        if (GameObject.Find("Main Camera") == null)
        {
            m_VillageCamera = GameObject.Find("AdViewManager").GetComponent<Camera>();
        }
        else
        {
            m_VillageCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }
        GameObject jihuoObject = transform.Find("VillageGround").gameObject;
        m_VillageStandPoint = new StandPointInfo();
        m_VillageExitPoint = new StandPointInfo();
        m_HotelPoint = new StandPointInfo();
        m_ChairPoint1 = new StandPointInfo();
        m_ChairPoint2 = new StandPointInfo();
        m_ChairPoint3 = new StandPointInfo();
        m_VillageExitPoint.pointTran = jihuoObject.transform.Find("exit");
        m_VillageStandPoint.pointTran = jihuoObject.transform.Find("standPoint");
        m_HotelPoint.pointTran = jihuoObject.transform.Find("HotelPoint");
        m_ChairPoint1.pointTran = jihuoObject.transform.Find("chair1");
        m_ChairPoint2.pointTran = jihuoObject.transform.Find("chair2");
        m_ChairPoint3.pointTran = jihuoObject.transform.Find("chair3");
        m_StandPointInfoList = new List<StandPointInfo>();
        m_StandPointInfoList.Add(m_ChairPoint1);
        m_StandPointInfoList.Add(m_ChairPoint2);
        m_StandPointInfoList.Add(m_ChairPoint3);
        // No root is recorded as current yet, so the first SetSenceObjectActive call hides
        // nothing.
        m_CurrentUsingSence = null;
        m_CurrentSenceName = string.Empty;
    }
    public void SetSenceObjectActive(string p_ObjectType, bool p_AcriveState)
    {
        // Returns before Init has run. m_ForestCamera and m_VillageCamera are checked only inside
        // each case.
        if (m_VillageManager == null || m_KuangRoot == null || m_KuangRoot == null || m_ForestRoot == null || m_MineCamera == null) return;
        Transform objectParent = null;
        string senceName = string.Empty;
        // Each case turns on exactly one camera set and turns off the others. An unknown name
        // matches no case, leaving objectParent null and the name empty.
        switch (p_ObjectType)
        {
            case "mine":
                if (m_KuangRoot == null || m_MineCamera == null || m_ForestCamera == null || m_VillageCamera == null)
                {
                    return;
                }
                objectParent = m_KuangRoot.transform;
                m_MineCamera.enabled = true;
                m_ForestCamera.enabled = false;
                m_VillageCamera.enabled = false;
                GameSetting.gameManager.yewaiCamera.enabled = false;
                GameSetting.gameManager.yewaiCloudCamera.enabled = false;
                senceName = "mine";
                break;
            case "village":
                if (m_VillageManager == null || m_MineCamera == null || m_ForestCamera == null || m_VillageCamera == null)
                {
                    return;
                }
                objectParent = m_VillageManager.transform;
                senceName = "village";
                m_MineCamera.enabled = false;
                m_ForestCamera.enabled = false;
                m_VillageCamera.enabled = true;
                GameSetting.gameManager.yewaiCamera.enabled = false;
                GameSetting.gameManager.yewaiCloudCamera.enabled = false;
                break;
            case "forest":
                if (m_ForestRoot == null || m_MineCamera == null || m_ForestCamera == null || m_VillageCamera == null)
                {
                    return;
                }
                objectParent = m_ForestRoot.transform;
                senceName = "forest";
                m_MineCamera.enabled = false;
                m_ForestCamera.enabled = true;
                m_VillageCamera.enabled = false;
                GameSetting.gameManager.yewaiCamera.enabled = false;
                GameSetting.gameManager.yewaiCloudCamera.enabled = false;
                break;
            case "yewai":
                if (m_MineCamera == null || m_ForestCamera == null || m_VillageCamera == null)
                {
                    return;
                }
                senceName = "yewai";
                m_MineCamera.enabled = false;
                m_ForestCamera.enabled = false;
                m_VillageCamera.enabled = false;
                GameSetting.gameManager.yewaiCamera.enabled = true;
                GameSetting.gameManager.yewaiCloudCamera.enabled = true;
                break;
            // Turns no camera on or off and picks no root. It only hides the current root below.
            case "empty":
                objectParent = null;
                senceName = "empty";
                break;
        }
        // Hides the previous root only when it differs from the new one. For example, going from
        // mine to village hides KuangRoot, while calling mine again leaves it for the SetActive
        // below.
        if (m_CurrentUsingSence != null && m_CurrentUsingSence != objectParent)
        {
            m_CurrentUsingSence.gameObject.SetActive(false);
            m_CurrentUsingSence = null;
        }
        if (objectParent != null)
        {
            objectParent.gameObject.SetActive(p_AcriveState);
        }

        // Activation records the new root and name; "empty" is never recorded. Any deactivation
        // clears both, even when p_ObjectType names a different scene from the current one.
        if (p_AcriveState)
        {
            if (p_ObjectType != "empty")
            {
                m_CurrentUsingSence = objectParent;
                m_CurrentSenceName = senceName;
            }
        }
        else
        {
            m_CurrentUsingSence = null;
            m_CurrentSenceName = string.Empty;
        }
    }
    /// <summary>
    /// Maps the recorded scene to the one to return to: mine, forest and empty give village, while
    /// yewai and village map to themselves. Any other value, including the cleared empty string,
    /// gives an empty string.
    /// </summary>
    public string GetBeforeSenceName()
    {
        if (m_CurrentSenceName == MINE_NAME || m_CurrentSenceName == FOREST_NAME || m_CurrentSenceName == "empty")
        {
            return VILLAGE_NAME;
        }
        if (m_CurrentSenceName == "yewai")
        {
            return "yewai";
        }
        if (m_CurrentSenceName == "village")
        {
            return "village";
        }
        return string.Empty;
    }
    /// <summary>
    /// Claims the named spot only if it is free and returns whether it did. "shop" maps to
    /// m_VillageStandPoint, not m_HotelPoint. An unknown name or a taken spot returns false.
    /// Nothing is saved here, and the same hero is not checked against other spots.
    /// </summary>
    public bool StandToPoint(string p_PointName, HeroProfile p_HeroProfile)
    {
        if (p_PointName == SHOP_NAME)
        {
            if (m_VillageStandPoint.standHeroProfile == null)
            {
                m_VillageStandPoint.standHeroProfile = p_HeroProfile;
                return true;
            }
        }
        else if (p_PointName == CHAIR1_NAME)//添加站位
        {
            if (m_ChairPoint1.standHeroProfile == null)
            {
                m_ChairPoint1.standHeroProfile = p_HeroProfile;
                return true;
            }
        }
        else if (p_PointName == CHAIR2_NAME)//添加站位
        {
            if (m_ChairPoint2.standHeroProfile == null)
            {
                m_ChairPoint2.standHeroProfile = p_HeroProfile;
                return true;
            }
        }
        else if (p_PointName == CHAIR3_NAME)//添加站位
        {
            if (m_ChairPoint3.standHeroProfile == null)
            {
                m_ChairPoint3.standHeroProfile = p_HeroProfile;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Matches by def.heroName and frees only the first spot found, checked in the order shop,
    /// chair1, chair2, chair3, then saves. If no spot holds that name, nothing changes and nothing
    /// is saved.
    /// </summary>
    public void LevelPoint(HeroProfile p_LevelHeroProfile)
    {
        if (m_VillageStandPoint.standHeroProfile != null && m_VillageStandPoint.standHeroProfile.def.heroName == p_LevelHeroProfile.def.heroName)
        {
            m_VillageStandPoint.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
            return;
        }
        else if (m_ChairPoint1.standHeroProfile != null && m_ChairPoint1.standHeroProfile.def.heroName == p_LevelHeroProfile.def.heroName)
        {
            m_ChairPoint1.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
            return;
        }
        else if (m_ChairPoint2.standHeroProfile != null && m_ChairPoint2.standHeroProfile.def.heroName == p_LevelHeroProfile.def.heroName)
        {
            m_ChairPoint2.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
            return;
        }
        else if (m_ChairPoint3.standHeroProfile != null && m_ChairPoint3.standHeroProfile.def.heroName == p_LevelHeroProfile.def.heroName)
        {
            m_ChairPoint3.standHeroProfile = null;
            SaveLoadData.SaveStandPointData();
            return;
        }
    }
    /// <summary>
    /// Returns the shop spot's position for every p_PointName.
    /// </summary>
    public Vector3 GetStandPointPos(string p_PointName)
    {
        return m_VillageStandPoint.pointTran.position;
    }

    /// <summary>
    /// Names the first free spot in the fixed order shop, chair1, chair2, chair3, or an empty
    /// string when all four are taken.
    /// </summary>
    public string GetCanStandPoint()
    {
        if (m_VillageStandPoint.standHeroProfile == null)
        {
            return SHOP_NAME;
        }
        else if (m_ChairPoint1.standHeroProfile == null)
        {
            return CHAIR1_NAME;
        }
        else if (m_ChairPoint2.standHeroProfile == null)
        {
            return CHAIR2_NAME;
        }
        else if (m_ChairPoint3.standHeroProfile == null)
        {
            return CHAIR3_NAME;
        }
        return string.Empty;
    }
    /// <summary>
    /// Looks only at the chairs, never the shop, and returns null when all three are taken.
    /// </summary>
    public StandPointInfo GetEmptyStandPoing()
    {
        int r1 = 0;
        StandPointInfo p_PointInfo = null;
        // Releases chairs whose heroes have moved on before picking one, so they count as free.
        CheckHeroIsLeave(m_ChairPoint1);
        CheckHeroIsLeave(m_ChairPoint2);
        CheckHeroIsLeave(m_ChairPoint3);
        // Three random draws; each draw that lands on a free chair overwrites the pick, so the
        // last lucky draw wins. Example: chairs 1 and 3 are free and the draws are 2, 1, 0. Draw 2
        // picks chair3, draw 1 hits a taken chair, and draw 0 replaces the pick with chair1.
        for (int i = 0; i < 3; i++)
        {
            r1 = UnityEngine.Random.Range(0, 3);
            if (r1 == 0 && m_ChairPoint1.standHeroProfile == null)
            {
                p_PointInfo = m_ChairPoint1;
            }
            else if (r1 == 1 && m_ChairPoint2.standHeroProfile == null)
            {
                p_PointInfo = m_ChairPoint2;
            }
            else if (r1 == 2 && m_ChairPoint3.standHeroProfile == null)
            {
                p_PointInfo = m_ChairPoint3;
            }
        }
        // Used when every random draw hit a taken chair. Because later hits overwrite earlier
        // ones, this scan returns the highest-numbered free chair: with chairs 1 and 3 free it
        // gives chair3.
        if (p_PointInfo == null)
        {
            for (int i = 0; i < 3; i++)
            {
                r1 = i;
                if (r1 == 0 && m_ChairPoint1.standHeroProfile == null)
                {
                    p_PointInfo = m_ChairPoint1;
                }
                else if (r1 == 1 && m_ChairPoint2.standHeroProfile == null)
                {
                    p_PointInfo = m_ChairPoint2;
                }
                else if (r1 == 2 && m_ChairPoint3.standHeroProfile == null)
                {
                    p_PointInfo = m_ChairPoint3;
                }
            }
        }
        return p_PointInfo;
    }
    /// <summary>
    /// Frees a chair when its hero's bot has gone back to waiting or to the hotel, or when its
    /// dungeon run is outside WaitBouns, Back and FanhuiWaitPoint; either way the spot data is
    /// saved. If no bot is found for the profile, the chair stays taken.
    /// </summary>
    void CheckHeroIsLeave(StandPointInfo p_StandPoint)
    {
        if (p_StandPoint.standHeroProfile == null) return;
        MineBotAI tmpHeroAI = GameSetting.gameManager.GetBotByHeroPorille(p_StandPoint.standHeroProfile);
        if (tmpHeroAI != null)
        {
            if (tmpHeroAI.fsm.currentStateID == EnumType.HeroFsmState.Wait ||
                tmpHeroAI.fsm.currentStateID == EnumType.HeroFsmState.StandPointFullWait || tmpHeroAI.fsm.currentStateID == EnumType.HeroFsmState.SleepHotel)
            {
                p_StandPoint.standHeroProfile = null;
                SaveLoadData.SaveStandPointData();
                return;
            }
        }

        // Runs only when the first check did not free the chair. It logs the hero's name, its
        // state and its dungeon state before clearing the chair.
        if (tmpHeroAI != null && tmpHeroAI.m_SingleMaoxianInfo != null)
        {
            if (tmpHeroAI.m_SingleMaoxianInfo.fsm.currentStateID != EnumType.DilaoMaoxianState.WaitBouns &&
                tmpHeroAI.m_SingleMaoxianInfo.fsm.currentStateID != EnumType.DilaoMaoxianState.Back &&
                tmpHeroAI.m_SingleMaoxianInfo.fsm.currentStateID != EnumType.DilaoMaoxianState.FanhuiWaitPoint)
            {
                Debug.LogError("英雄离开等待点错误：" + tmpHeroAI.heroProfile.def.heroName + " 状态：" + tmpHeroAI.fsm.currentStateID.ToString() + " 地牢状态:" + tmpHeroAI.m_SingleMaoxianInfo.fsm.currentStateID.ToString());
                p_StandPoint.standHeroProfile = null;
                SaveLoadData.SaveStandPointData();
                return;
            }
        }
    }
}
