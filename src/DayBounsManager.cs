/*
 * Runs the daily bonus panel. Init caches widgets, loads the row prefab and hides the panel with
 * initState "init". InitTimeMoudle compares the stored day with GameSetting.GetDay(). If today is
 * already recorded, it marks the bonus claimed. Otherwise it resets the stored day and seed when
 * the days are not consecutive or 30 have passed, then builds one row per DayBounsConfig def,
 * classed by index against the days since the seed. CheckNeedShow opens the panel only after web
 * time succeeded, InitTimeMoudle ran, and nothing was claimed. Clicking the background claims the
 * current row once and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayBounsManager : MonoBehaviour
{
    public static string DayBounsTimeSaveKey = "dayBounsTime";  //playerpref保存的天数key值,每次过0点就会存储
    public static string DayBounsRandomSeed = "dayBounsSeed";  //playerpref保存的随机种子,如果超过30项就update

    GameObject dayBounsPrefab = null;

    UISprite back;

    Transform scrollView;
    Transform grid;

    List<DayBounsPrefabLogic> dayBounsList;

    DayBounsPrefabLogic currentDayBouns;

    /// <summary>
    /// Becomes true once today's bonus is claimed or found already recorded. This blocks both
    /// CheckNeedShow and a second claim.
    /// </summary>
    bool isClick = false;

    [HideInInspector]
    public string initState;

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    //检查逻辑是否到时间了,需要显示
    public void CheckNeedShow()
    {
        if (GameManager.m_WebTimeState != "success" || isClick)
        {
            return;
        }

        //如果圣典没开启,或者没解锁,不进行显示
        if (((PlayerPrefs.GetInt(GameButton.SAVEKEY_LIBRARY) == 0 && !GameSetting.uiManager.GameButtonUnlock) ||
            this.initState != "initTime"))
        {
            return;
        }

        GameSetting.gameManager.soundManager.AddSound("menu_open");
        GameSetting.uiManager.SendUIState(GameSetting.uiManager.dayBounsPanel.gameObject, EnumType.UILayerType.OneLevelUI, true, true);
    }

    //初始化
    public void Init()
    {
        // CheckNeedShow stays inactive until InitTimeMoudle changes this to "initTime".
        this.initState = "init";
        isClick = false; 

        // The prefab is loaded once and reused by later Init calls.
        if (dayBounsPrefab == null)
        {
            dayBounsPrefab = Resources.Load("Prefab/DayBounsPrefab") as GameObject;
        }

        currentDayBouns = null;

        dayBounsList = new List<DayBounsPrefabLogic>();

        back = this.transform.Find("back").GetComponent<UISprite>();

        scrollView = this.transform.Find("ScrollView");
        grid = this.transform.Find("ScrollView/Grid");

        UIEventListener.Get(back.gameObject).onClick = ClickDayBounsButton;
        
        GameSetting.uiManager.SendUIState(this.gameObject, EnumType.UILayerType.OneLevelUI , false , false);
    }

    //初始化时间
    public void InitTimeMoudle()
    {
        //如果圣典没开启,或者没解锁,不进行显示
        if (((PlayerPrefs.GetInt(GameButton.SAVEKEY_LIBRARY) == 0 && !GameSetting.uiManager.GameButtonUnlock) ||
            GameSetting.uiManager.gameMenu.showBanHaoMessage))
        {
      
            return;
        }


        //每天的天数减去初始化随机数用的天数,如果大于30,就重新生成随机数
        int rand = (int)GameSetting.GetDay() - PlayerPrefs.GetInt(DayBounsRandomSeed);

        //如果今天已经记录过,直接返回,不往下执行
        if (PlayerPrefs.GetInt(DayBounsTimeSaveKey) == GameSetting.GetDay())
        {
            // A day already recorded leaves the panel hidden and builds no rows.
            GameSetting.uiManager.SendUIState(this.gameObject, EnumType.UILayerType.OneLevelUI, false, false);
            isClick = true;
            this.initState = "initTime";
            return;
        }

        //如果储存的天数为0,或者不等于当前天数-1,或者rand不小于30的时候,重置时间和随机数
        if (PlayerPrefs.GetInt(DayBounsTimeSaveKey) == 0
            || PlayerPrefs.GetInt(DayBounsTimeSaveKey) != (GameSetting.GetDay() - 1)
            || rand >= 30)
        {
            // For example, a stored day of 103 with today 105 is not yesterday, so both keys
            // become 105 and rand becomes 0. A stored day of 104 with seed 100 is left alone, and
            // rand is 5.
            PlayerPrefs.SetInt(DayBounsTimeSaveKey , (int)GameSetting.GetDay());
            PlayerPrefs.SetInt(DayBounsRandomSeed, (int)GameSetting.GetDay());
        }

        this.initState = "initTime";
        // rand is recomputed because the block above may have moved the seed.
        rand = (int)GameSetting.GetDay() - PlayerPrefs.GetInt(DayBounsRandomSeed);

        //预设项
        int k = 0;
        foreach (DayBounsDef def in DayBounsConfig.defs.Values)
        {
            GameObject prefab = NGUITools.AddChild(grid.gameObject, dayBounsPrefab);
            DayBounsPrefabLogic l = prefab.GetComponent<DayBounsPrefabLogic>();
            
            l.Init();

            // The row whose index equals rand is claimable ("show"), lower rows are "get" and
            // higher rows are "will". With rand 5, rows 0 to 4 are "get", row 5 is "show" and the
            // rest are "will". If rand reaches the number of defs, currentDayBouns stays null.
            if (rand == k)
            {
                currentDayBouns = l;
                //当前这一项是可领取项
                l.Reset(def, "show", k);
            }

            else if (rand > k)
            {
                l.Reset(def, "get", k);
            }

            else
            {
                l.Reset(def, "will", k);
            }

            // Rows are named by their index in the enumeration order of
            // DayBounsConfig.defs.Values.
            prefab.name = k.ToString();

            dayBounsList.Add(l);
            k++;
        }


        //刷新ScrollView的显示
        UIManager.FlushRank(ref grid, ref scrollView);
    }

    //逻辑运算
    public void ClickDayBounsButton(GameObject button)
    {
        //如果对象存在
        if (currentDayBouns != null && !isClick)
        {
            // The flag is set before Click so the current row can be claimed at most once. The
            // close sound and ReturnUI run whether or not a claim happened.
            isClick = true;
            currentDayBouns.Click();
            GameSetting.gameManager.soundManager.AddSound("drop1");
        }

        GameSetting.gameManager.soundManager.AddSound("menu_open");
        GameSetting.uiManager.ReturnUI();
    }
}
