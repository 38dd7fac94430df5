/*
 * Keeps the hotel's scrollable list of bed entries, one HotelPrefabLogic per bed, in
 * m_HotelHeroDict, and places heroes into empty beds. Init loads the prefab, finds the ScrollView
 * and Grid, and creates three beds plus the number saved under "HotelSleepCount". Beds from
 * AddEmptyTestUI and AddTestUI are keyed by a running counter that is also their object name.
 * AddHeroUI keys by hero ID but names the object "hero" plus that ID. update ticks every entry and
 * destroys m_DeletePrefab once it holds no sleeping hero, and every add or removal re-sorts the
 * grid through UIManager.FlushRank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HotelManager : MonoBehaviour {
    private UIManager uiManager;

    [HideInInspector]
    public Dictionary<string, HotelPrefabLogic> m_HotelHeroDict;
    /// <summary>
    /// 预设体对象
    /// </summary>
    private GameObject m_HeroUIPrefab;
    /// <summary>
    /// ScrollView对象--从配置文件读取
    /// </summary>
    private Transform m_ScrollView;
    /// <summary>
    /// Grid对象
    /// </summary>
    private Transform m_Grid;
    /// <summary>
    /// 临时变量
    /// </summary>
    [HideInInspector]
    public HotelPrefabLogic m_DeletePrefab;
    /// <summary>
    /// 酒店床位数
    /// </summary>
    public int HotelSleepCount;

    [HideInInspector]
    public GameObject npcMasterObject;
    private GameObject npcBoard;
    [HideInInspector]
    public List<MineBotAI> waitSleepHeroList;
    private Transform tempTran;
    /// <summary>
    /// Running counter used for names and keys; it only grows, so counter keys never repeat, even
    /// across ClearHotelList.
    /// </summary>
    private int testNum;

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U) && GameManager.CheckDebug())
        {
            AddTestUI();
        }
        if (Input.GetKeyDown(KeyCode.I) && GameManager.CheckDebug())
        {
            AddEmptyTestUI();
        }
    }

    public void update()
    {
        if (m_HotelHeroDict == null)
        {
            return;
        }

        foreach (HotelPrefabLogic l_Temp in m_HotelHeroDict.Values)
        {
            if (l_Temp != null)
            {
                l_Temp.update();
            }
        }

        // The object's name is used as the key, which matches entries from AddEmptyTestUI and
        // AddTestUI, whose name and key are the same counter string.
        if (m_DeletePrefab != null && m_DeletePrefab.m_SleepHeroProfile == null)
        {
            string l_HotelHeroKey = m_DeletePrefab.gameObject.name;

            NGUITools.Destroy(m_HotelHeroDict[l_HotelHeroKey].gameObject);
            m_HotelHeroDict.Remove(l_HotelHeroKey);

            //因为要重新排序，把子物体放回父物体原来位置
            UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
        }
    }

    public void Init()
    {
        // The prefab is loaded from Resources at this path, so it must be there.
        m_HeroUIPrefab = (GameObject)Resources.Load("Prefab/HotelPrefab");

        //从config读取ScrollView信息
        if (UIManager.InitUIObject(transform, ref m_ScrollView, "ScrollView") && UIManager.InitUIObject(m_ScrollView, ref m_Grid, "Grid"))
        {
        }

        npcMasterObject = transform.Find("heroNpc").gameObject;
        npcBoard = transform.Find("board").gameObject;
        m_HotelHeroDict = new Dictionary<string, HotelPrefabLogic>();
        waitSleepHeroList = new List<MineBotAI>();
        m_DeletePrefab = null;
        //场景里设的值: 酒店原有3张床位, 再加上用"+"买的床位(存在 PlayerPrefs "HotelSleepCount")
        HotelSleepCount = 3 + PlayerPrefs.GetInt("HotelSleepCount");
        //根据酒店床位数添加床位
        for (int i = 0; i < HotelSleepCount; i++)
        {
            AddEmptyTestUI();
        }
    }

    /// <summary>
    /// 初始化酒店床位队列
    /// </summary>
    public void ClearHotelList()
    {
        // Destroys every entry object and empties the dictionary; a null dictionary is simply
        // created.
        if (m_HotelHeroDict == null)
        {
            m_HotelHeroDict = new Dictionary<string, HotelPrefabLogic>();
        }
        else
        {
            foreach (HotelPrefabLogic l_Temp in m_HotelHeroDict.Values)
            {
                NGUITools.Destroy(l_Temp.gameObject);
            }
            m_HotelHeroDict.Clear();
        }
    }

	/// <summary>
	/// 添加空床位
	/// </summary>
	public void AddEmptyTestUI()
    {
        GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_HeroUIPrefab);
        tempTran = obj.transform;
        HotelPrefabLogic logic = obj.GetComponent<HotelPrefabLogic>();

        // Init without a hero gives an empty bed.
        logic.Init();

        testNum++;
        obj.name = testNum.ToString();

        m_HotelHeroDict.Add(testNum.ToString(), logic);

        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
    }

    /// <summary>
    /// 添加测试用英雄
    /// </summary>
    public void AddTestUI()
    {
        GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_HeroUIPrefab);
        tempTran = obj.transform;
        HotelPrefabLogic logic = obj.GetComponent<HotelPrefabLogic>();

        HeroProfile l_HeroPro = null;
        // Takes the first hero in m_HeroBotList, or null when the list is empty.
        foreach (MineBotAI l_Temp in GameSetting.gameManager.m_HeroBotList)
        {
            l_HeroPro = l_Temp.heroProfile;
            break;
        }

        logic.Init(l_HeroPro);
        logic.StartSleep();

        testNum++;
        obj.name = testNum.ToString();
        m_HotelHeroDict.Add(testNum.ToString(), logic);

        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
    }

    /// <summary>
    /// 添加英雄
    /// </summary>
    /// <param name="heroID"></param>
    public void AddHeroUI(string heroID)
    {
        // A hero ID that is already a key is ignored, so the same hero is never added twice this
        // way.
        if (m_HotelHeroDict.ContainsKey(heroID))
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_HeroUIPrefab);
        HeroProfile heroPro = new HeroProfile(heroID);
        HotelPrefabLogic logic = obj.GetComponent<HotelPrefabLogic>();

        // A profile built here starts with TiredPoint 100 before sleep begins.
        heroPro.TiredPoint = 100;
        obj.name = "hero" + heroID.ToString();

        logic.Init(heroPro);

        logic.StartSleep();
        // The key is the profile's heroID, while the object is named "hero" plus that ID.
        m_HotelHeroDict.Add(logic.m_SleepHeroProfile.heroID, logic);

        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
    }

    /// <summary>
    /// Fills the first empty bed that is not the plus-button entry and returns true on every path.
    /// p_SaveLoadSleepTime defaults to -1 and is passed unchanged to AddSleepHero.
    /// </summary>
    public bool AddNewHeroUI(MineBotAI p_HeroAI, int p_SaveLoadSleepTime = -1)
    {
        //查找酒店已有的空床位传入
        foreach (HotelPrefabLogic l_Temp in m_HotelHeroDict.Values)
        {
            if (l_Temp.m_SleepHeroProfile == null && !l_Temp.isPlusButton)
            {
                l_Temp.AddSleepHero(p_HeroAI, p_SaveLoadSleepTime);
                l_Temp.StartSleep();
                return true;
            }
        }

        // The retry ends on the new bed only if that entry is not flagged isPlusButton.
        AddEmptyTestUI();

        //一定有可用床位，再添加一次
        AddNewHeroUI(p_HeroAI, p_SaveLoadSleepTime);
        return true;
    }

    /// <summary>
    /// 添加英雄
    /// </summary>
    /// <param name="p_HeroAI"></param>
    public void AddHeroUI(MineBotAI p_HeroAI)
    {
        if (m_HotelHeroDict.ContainsKey(p_HeroAI.heroProfile.heroID))
        {
            return;
        }
        GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_HeroUIPrefab);
        HotelPrefabLogic logic = obj.GetComponent<HotelPrefabLogic>();

        obj.name = "hero" + p_HeroAI.heroProfile.heroID.ToString();
        logic.Init(p_HeroAI);

        logic.StartSleep();
        m_HotelHeroDict.Add(logic.m_SleepHeroProfile.heroID, logic);

        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
    }

    public void ItemFinishSleep(HotelPrefabLogic l_PrefabLogic)
    {
        // TiredPoint is reset to 0 only for an entry with a hero whose object name is a key in the
        // dictionary.
        if (l_PrefabLogic != null && l_PrefabLogic.m_SleepHeroProfile != null && m_HotelHeroDict.ContainsKey(l_PrefabLogic.gameObject.name))
        {
            l_PrefabLogic.m_SleepHeroProfile.TiredPoint = 0;
        }
        else if(l_PrefabLogic.m_SleepHeroProfile==null)
        {

        }
        if (waitSleepHeroList != null && waitSleepHeroList.Count > 0)
        {
            // The front hero is sent to "fsm_sleepHotel" and removed, so waiting heroes are served
            // in the order they were queued.
            waitSleepHeroList[0].ChangeAIState("fsm_sleepHotel");
            waitSleepHeroList.Remove(waitSleepHeroList[0]);
        }
    }

    public void ShowNpc()
    {
        string l_NpcHotel = "npc_001";
        // The hero NPC shows when "npc_001" is in the village and the board shows when it is not;
        // the two are never shown together.
        if (GameSetting.gameManager.NpcIsInVillage(l_NpcHotel))
        {
            npcBoard.SetActive(false);
            npcMasterObject.SetActive(true);
        }
        else
        {
            npcBoard.SetActive(true);
            npcMasterObject.SetActive(false);
        }
        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
        //重置酒店内英雄ui层
        foreach (HotelPrefabLogic l_Temp in m_HotelHeroDict.Values)
        {
            // Every entry rechecks its hero layer after the re-sort.
            l_Temp.CheckHeroLayer();
        }
    }

    public void CloseNpc()
    {
        npcBoard.SetActive(false);
        npcMasterObject.SetActive(false);
    }

    /// <summary>
    /// 添加床位按钮
    /// </summary>
    public void ClickPlusButton()
    {
        // The field and the saved count both grow by one, so Init recreates this bed in later
        // sessions.
        HotelSleepCount++;
        PlayerPrefs.SetInt("HotelSleepCount", PlayerPrefs.GetInt("HotelSleepCount") + 1);
        AddEmptyTestUI();
        ResetChildPlusButton();
    }

    /// <summary>
    /// 队列排序，将加号按钮移动到最右边
    /// </summary>
    public void ResetChildPlusButton()
    {
        // The entry enumerated last gets the plus button and every other entry hides it: with 5
        // entries, only the fifth one visited shows it.
        int l_HotelHeroCount = 0;
        if (m_HotelHeroDict != null && m_HotelHeroDict.Count > 0)
        {
            foreach (HotelPrefabLogic l_Temp in m_HotelHeroDict.Values)
            {
                l_HotelHeroCount++;
                if (l_HotelHeroCount == m_HotelHeroDict.Count)
                {
                    l_Temp.SetPlusButtonShoeClose(true);
                }
                else
                {
                    l_Temp.SetPlusButtonShoeClose(false);
                }
            }
        }

        UIManager.FlushRank(ref m_Grid, ref m_ScrollView, string.Empty);
    }
}
