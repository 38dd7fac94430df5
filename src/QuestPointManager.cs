/*
 * Builds and refreshes a scrolling list of quest-hint rows, one row per event that still needs
 * something from the player. ShowUILogic clears the grid, then runs every profile in
 * EventManager's two dictionaries through CheckEventNeedQuestPoint. Each profile that passes is
 * formatted into colour-tagged text and added as a QuestPointPrefabLogic row through AddChild.
 * After the rows are rebuilt, their texts are compared with the previous refresh to decide the
 * static needTwink flag. That flag is mirrored in PlayerPrefs so it survives restarts, and
 * questInfoManager.CheckTwink is told to react to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestPointManager : MonoBehaviour {
    /// <summary>
    /// Set when the hint list's contents change between refreshes; Init reloads it from the
    /// PlayerPrefs key "needTwink" and ShowUILogic writes both places.
    /// </summary>
    public static bool needTwink = false;
    public static bool needCheckQuestInfo = false;
    public GameObject childPrefab;
    [HideInInspector]
    public List<QuestPointPrefabLogic> questPointLogicList;
    /// <summary>
    /// Label texts from the previous refresh, in grid order; ShowUILogic compares the new rows
    /// against them index by index.
    /// </summary>
    List<string> oldQuestIDList;

    GameObject exitButton;

    UIScrollView scrollView;
    UIGrid uiGrid;
    Transform scrollTran;
    Transform gridTran;
    

    public void Init()
    {
        exitButton = transform.Find("ExitButton").gameObject;
        scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        uiGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        scrollTran = scrollView.transform;
        gridTran = uiGrid.transform;
        // GetInt returns 0 for a missing key, so the flag starts false on a fresh install.
        if (PlayerPrefs.GetInt("needTwink") > 0)
        {
            needTwink = true;
        }
        else {
            needTwink = false;
        }
        
        // Must exist before ShowUILogic(true) below, which reads its Count.
        oldQuestIDList = new List<string>();
        UIEventListener.Get(exitButton).onClick = ClickExitButton;
        ShowUILogic(true);
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.N)) {
           
        }
    }

    public void ClickExitButton(GameObject button)
    {
        GameSetting.gameManager.soundManager.AddSound("menu_close");
        GameSetting.uiManager.ReturnUI();
    }

    /// <summary>
    /// Creates one hint row under the grid, binds its label through Init, and keeps it in
    /// questPointLogicList so ClearQuestPoint can destroy it on the next refresh.
    /// </summary>
    public void AddChild(string p_Text) {
        if (questPointLogicList == null) {
            questPointLogicList = new List<QuestPointPrefabLogic>();
        }
        GameObject addObject = NGUITools.AddChild(uiGrid.gameObject ,childPrefab);
        QuestPointPrefabLogic questPointLogic = addObject.GetComponent<QuestPointPrefabLogic>();
        questPointLogic.Init();
        questPointLogic.SetLabel(p_Text);
        questPointLogicList.Add(questPointLogic);
    }

    public void ShowUILogic(bool p_IsInit = false) {
        // Rows are rebuilt from scratch each time; the passing checks below add their own rows,
        // which is why the if bodies are empty.
        ClearQuestPoint();

        foreach (int EventID in EventManager.eventProfileDict.Keys)
        {
            if (CheckEventNeedQuestPoint(EventManager.eventProfileDict[EventID]))
            {
            }
        }

        foreach (int EventID in EventManager.eventProfileDict2.Keys)
        {
            if (CheckEventNeedQuestPoint(EventManager.eventProfileDict2[EventID]))
            {
            }
        }

        // Re-lays out the grid and scroll view after all rows are added, so this must stay after
        // both loops.
        UIManager.FlushRank(ref gridTran, ref scrollTran);

        // Example: old ["A","B"] and new ["A","C"] differ at index 1, so newAdd turns false; old
        // [] and new ["A"] hit neither branch, so newAdd stays true and the first fill raises no
        // flag.
        if (!needTwink) {
            bool newAdd = true;
            if (oldQuestIDList.Count == questPointLogicList.Count)
            {
                for (int a = 0; a < oldQuestIDList.Count; a++)
                {
                    if (!oldQuestIDList[a].Equals(questPointLogicList[a].text.text))
                    {
                        Debug.LogError("1:" + questPointLogicList[a].text.text + " 2:" + oldQuestIDList[a]);
                        newAdd = false;
                        break;
                    }
                }
            }
            else if (oldQuestIDList.Count != 0 && oldQuestIDList.Count != questPointLogicList.Count) {
                newAdd = false;
            }
           
            
            if (!newAdd)
            {
                QuestPointManager.needTwink = true;
                PlayerPrefs.SetInt("needTwink",1);
            }
            else {
                
            }
            // Snapshot the current texts for the next comparison; this runs only while the flag is
            // down.
            oldQuestIDList.Clear();

            foreach (QuestPointPrefabLogic item in questPointLogicList) {
                oldQuestIDList.Add(item.text.text);
            }
        }

        // Calls other than the one from Init lower the flag and the stored value straight after
        // the comparison, so CheckTwink below then sees it false.
        if (!p_IsInit)
        {
            QuestPointManager.needTwink = false;
            PlayerPrefs.SetInt("needTwink", 0);
        }
        GameSetting.uiManager.questInfoManager.CheckTwink();
    }

    public void ClearQuestPoint() {
        if (questPointLogicList == null || questPointLogicList.Count == 0) {
            return;
        }
        foreach (QuestPointPrefabLogic item in questPointLogicList)
        {
            NGUITools.Destroy(item.gameObject);
        }
        questPointLogicList.Clear();
    }

    /// <summary>
    /// Returns true, after adding a row as a side effect, only for an unfinished, non-yindao event
    /// other than 60001 that passes all EventManager checks and has at least one of the three
    /// messages below.
    /// </summary>
    public bool CheckEventNeedQuestPoint(EventProfile ep) {
        if (ep == null || ep.def == null || ep.isComplete || !CheckNeedPointChongfuEvent(ep) || ep.def.eventType == EnumType.EventType.yindao)
        {
            return false;
        }
        if (ep.def.eventID == 60001)
        {
            return false;
        }
        if (!EventManager.CheckEventComplete(ep.def)) {
            return false;
        }
        if (!EventManager.CheckCanNotNeedCompeteEvent(ep.def))
        {
            return false;
        }
        if (!EventManager.CheckDoubleUnlockHero(ep.def)) {
            return false;
        }

        if (!EventManager.CheckNeedHero(ep.def)) {
            return false;
        }

        if (!EventManager.CheckNeedHeroLevel(ep.def))
        {
            return false;
        }

        // With no item, dungeon or hero-talk message there is nothing to show, so no row is made.
        if (EventManager.CheckNeedItem(ep.def) == null && EventManager.GetNeedCompleteDilao(ep.def) == null && EventManager.GetHeroEventValueMessage(ep.def) == null) {
            return false;
        }

        string text = string.Empty;
        bool hasFuHao = false;

        QuestPointMessage qpm = null;

        qpm = EventManager.CheckNeedItem(ep.def);
        // Text uses NGUI colour tags: [RRGGBBAA] opens a colour and [-] closes it. The event name
        // comes first, followed by one section per message present.
        text += "[634343FF]";
        text = text + ep.def.name + ":[-]";

        if (qpm != null)
        {
            hasFuHao = true;
            text += "[634343FF]需要[-]" + "[F5CB78FF]" + qpm.text1 + "[-]" + "[634343FF]" + qpm.text2 + "[-]";
        }

        qpm = EventManager.GetNeedCompleteDilao(ep.def);
        if (qpm != null) {
            // hasFuHao records that a section was already written, so each later section starts on
            // a new line.
            if (hasFuHao) {
                hasFuHao = false;
                text += "\n";
            }
            hasFuHao = true;
            text += "[634343FF]探索[-]" + "[F5CB78FF]" + qpm.text1 + "[-]" + "[634343FF]" + qpm.text2 + "[-]";
        }

        qpm = EventManager.GetHeroEventValueMessage(ep.def);
        if (qpm != null) {
            if (hasFuHao)
            {
                hasFuHao = false;
                text += "\n";
            }
            hasFuHao = true;
            string plusSpace = string.Empty;
            // Shorter hero names get wider padding before text2: length 1 adds five spaces, length
            // 2 adds three, and three or more adds none.
            if (qpm.text1.Length <= 1)
            {
                plusSpace = "     ";
            }
            else if(qpm.text1.Length <= 2) {
                plusSpace = "   ";
            }
            else
            {
                plusSpace = string.Empty;
            }
            text += "[634343FF]和[-]" + "[F5CB78FF]" + qpm.text1 + "[-]" + "[634343FF]聊一聊他的事情" + plusSpace + qpm.text2 + "[-]";
        }

        AddChild(text);
        return true;
    }

    /// <summary>
    /// 检查升级任务是否有升级目标
    /// 防止出现没有需求英雄的升级任务显示UI
    /// </summary>
    public bool CheckNeedPointChongfuEvent(EventProfile ep) {
        if (ep == null || ep.def == null) {
            return false;
        }
        // Profiles of any other type always pass this check.
        if (ep.def.eventType == EnumType.EventType.chongfu || ep.def.eventType == EnumType.EventType.dayChongfu)
        {
            if (!string.IsNullOrEmpty(ep.def.afterRankUpHeroID) && ep.def.afterRankUpHeroID.Length > 0)
            {
                return true;
            }
            return false;
        }
        else {
            return true;
        }
    }
}
