/*
 * Drives the quest info bar. Init finds the label and blink child, restores the saved quest key
 * from PlayerPrefs and wires the click. After that, Update polls a static flag set on
 * QuestPointManager and asks the quest point manager to rerun its UI logic.
 */
using UnityEngine;

/// <summary>
/// 任务信息栏：显示当前任务提示文本，有新的任务提示时闪烁，点击打开任务提示列表（QuestPointPanel）
/// </summary>
public class QuestInfoManager : MonoBehaviour
{
    //任务信息栏是否允许显示（新手标记显示时关闭）
    [HideInInspector]
    public bool showSwitch = true;

    UILabel infoLabel;
    GameObject twinkObject;
    bool isInit = false;

    public void Init()
    {
        FindObjects();
        showSwitch = true;
        UIEventListener.Get(gameObject).onClick = ClickQuestInfo;
        SetQuestInfo(PlayerPrefs.GetString(EventUIPanel.SAVEKEY_QUESTINFO));
        CheckTwink();
        isInit = true;
    }

    void FindObjects()
    {
        // Lazy lookup, also called by SetQuestInfo and CheckTwink, so those work even when called
        // before Init.
        if (infoLabel == null)
        {
            infoLabel = transform.Find("Label").GetComponent<UILabel>();
            twinkObject = transform.Find("Twink").gameObject;
        }
    }

    void Update()
    {
        //地牢完成后重新检查任务提示，有变化时闪烁
        if (isInit && QuestPointManager.needCheckQuestInfo)
        {
            // The flag is cleared first so each request triggers exactly one refresh.
            QuestPointManager.needCheckQuestInfo = false;
            GameSetting.uiManager.questPointManager.ShowUILogic(true);
        }
    }

    /// <summary>
    /// 设置任务信息（语言表Key，没有对应文本时直接显示）并记录
    /// </summary>
    public void SetQuestInfo(string p_InfoKey)
    {
        FindObjects();
        PlayerPrefs.SetString(EventUIPanel.SAVEKEY_QUESTINFO, p_InfoKey);
        string text = LanguageConfig.GetLanguageDefText(p_InfoKey);
        infoLabel.text = string.IsNullOrEmpty(text) ? p_InfoKey : text;
    }

    /// <summary>
    /// 有新的任务提示时闪烁
    /// </summary>
    public void CheckTwink()
    {
        FindObjects();
        // The blink shows only while both the static needTwink flag and this bar's showSwitch are
        // true.
        twinkObject.SetActive(QuestPointManager.needTwink && showSwitch);
    }

    public void ClickQuestInfo(GameObject button)
    {
        // Clicks are ignored while loading is in progress.
        if (GameSetting.uiManager.loadingManager.CheckIsLoading())
        {
            return;
        }
        GameSetting.uiManager.ChangeToQuestPointEffect();
    }
}
