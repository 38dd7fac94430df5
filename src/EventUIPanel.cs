/*
 * Plays one event as a sequence of steps, showing the speaker, the text and up to three options,
 * and applies the event's results once the step index leaves the list. Init() must run once to
 * bind the widgets before Init(EventProfile) starts an event. The next button advances one step
 * and an option jumps to the step it names; both go through ShowStep, which calls FinishEvent on
 * any out-of-range index. update then closes the panel after loading ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 剧情事件面板：逐步显示事件的剧情与选项，走完后发放奖励、记录完成并存档，关闭时由 UIManager 弹出奖励提示
/// </summary>
public class EventUIPanel : MonoBehaviour
{
    //任务信息（QuestInfoManager 显示的文本Key）的存档Key
    public static string SAVEKEY_QUESTINFO = "questInfoText";

    //关闭面板时弹出的奖励提示
    [HideInInspector]
    public List<string> m_BounsMessageList;

    EventProfile m_EventProfile;
    int m_StepIndex;
    bool m_IsFinish;
    bool m_WaitClose;

    UILabel titleLabel;
    UILabel nameLabel;
    UILabel textLabel;
    GameObject nextButton;
    UISprite[] heroSprites = new UISprite[3];
    GameObject[] optionButtons = new GameObject[3];
    UILabel[] optionLabels = new UILabel[3];

    public void Init()
    {
        m_BounsMessageList = new List<string>();
        titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        textLabel = transform.Find("TextLabel").GetComponent<UILabel>();
        nextButton = transform.Find("NextButton").gameObject;
        // The same handler serves every option button; ClickOptionButton tells the buttons apart
        // by their index in optionButtons.
        UIEventListener.Get(nextButton).onClick = ClickNextButton;
        for (int i = 0; i < 3; i++)
        {
            heroSprites[i] = transform.Find("Hero" + (i + 1)).GetComponent<UISprite>();
            optionButtons[i] = transform.Find("Option" + (i + 1)).gameObject;
            optionLabels[i] = optionButtons[i].transform.Find("Label").GetComponent<UILabel>();
            UIEventListener.Get(optionButtons[i]).onClick = ClickOptionButton;
        }
    }

    /// <summary>
    /// 打开一个事件，从第一步开始
    /// </summary>
    public void Init(EventProfile p_EventProfile)
    {
        if (p_EventProfile == null)
        {
            return;
        }
        m_EventProfile = p_EventProfile;
        m_StepIndex = 0;
        m_IsFinish = false;
        m_WaitClose = false;
        titleLabel.text = p_EventProfile.def.name;
        string[] posHeroIDs = { p_EventProfile.def.pos1HeroID, p_EventProfile.def.pos2HeroID, p_EventProfile.def.pos3HeroID };
        for (int i = 0; i < 3; i++)
        {
            HeroDef heroDef = EventManager.GetHeroDef(posHeroIDs[i]);
            // A position with no matching hero definition, including an empty position ID, has its
            // portrait hidden.
            heroSprites[i].gameObject.SetActive(heroDef != null);
            if (heroDef != null)
            {
                heroSprites[i].spriteName = heroDef.spriteName;
            }
        }
        ShowStep();
    }

    /// <summary>
    /// 事件完成后等加载结束再关闭面板
    /// </summary>
    public void update()
    {
        // Closing waits while loading runs, and only if this panel is still the one-level UI, so
        // it does not return some other panel opened in the meantime.
        if (m_WaitClose && !GameSetting.uiManager.loadingManager.CheckIsLoading() && GameSetting.uiManager.m_OneLevelUI == gameObject)
        {
            m_WaitClose = false;
            GameSetting.uiManager.ReturnUI(null, string.Empty, true);
        }
    }

    void ShowStep()
    {
        List<EventStep> steps = m_EventProfile.def.eventStepList;
        if (m_StepIndex < 0 || m_StepIndex >= steps.Count)
        {
            FinishEvent();
            return;
        }
        EventStep step = steps[m_StepIndex];
        string[] posHeroIDs = { m_EventProfile.def.pos1HeroID, m_EventProfile.def.pos2HeroID, m_EventProfile.def.pos3HeroID };
        // A heroPos outside 1 to 3, such as 0 for narration, leaves the name blank; heroPos 2
        // reads pos2HeroID.
        HeroDef speaker = step.heroPos >= 1 && step.heroPos <= 3 ? EventManager.GetHeroDef(posHeroIDs[step.heroPos - 1]) : null;
        nameLabel.text = speaker == null ? string.Empty : speaker.heroName;
        textLabel.text = step.text;
        for (int i = 0; i < 3; i++)
        {
            // Only the first three options can be shown, because there are three buttons.
            optionButtons[i].SetActive(i < step.optionTextList.Count);
            if (i < step.optionTextList.Count)
            {
                optionLabels[i].text = step.optionTextList[i];
            }
        }
        // A step with options hides the next button, so it can only be left by choosing an option.
        nextButton.SetActive(step.optionTextList.Count == 0);
    }

    public void ClickNextButton(GameObject button)
    {
        // The m_IsFinish guard stops later clicks from reaching FinishEvent again, which would
        // deduct the needed items and grant the rewards a second time.
        if (m_EventProfile == null || m_IsFinish)
        {
            return;
        }
        m_StepIndex++;
        ShowStep();
    }

    public void ClickOptionButton(GameObject button)
    {
        if (m_EventProfile == null || m_IsFinish)
        {
            return;
        }
        int index = System.Array.IndexOf(optionButtons, button);
        // The option's position picks the matching entry of the current step's optionNextStepList.
        // A target past the last step, or a negative one, finishes the event in ShowStep.
        m_StepIndex = m_EventProfile.def.eventStepList[m_StepIndex].optionNextStepList[index];
        ShowStep();
    }

    /// <summary>
    /// 事件完成：扣除必要道具，发放奖励，解锁地牢，改变英雄事件值，英雄突破，记录完成并存档
    /// </summary>
    void FinishEvent()
    {
        // The flags are set first, so the panel stops reacting to clicks and update starts waiting
        // to close.
        m_IsFinish = true;
        m_WaitClose = true;
        EventDef def = m_EventProfile.def;
        foreach (ItemInfo info in def.eventNeedItemList)
        {
            // Required items are consumed by adding their negative amount, for example -3 for a
            // need of 3.
            PlayerData.Additem(info.objectID, -info.num, true, "event");
        }
        foreach (ItemInfo info in def.eventBounsItemList)
        {
            PlayerData.Additem(info.objectID, info.num, false, "event");
            m_BounsMessageList.Add(EventManager.GetItemName(info.objectID) + " x" + info.num);
        }
        foreach (int dilaoID in def.eventUnlockDungeonIDList)
        {
            DilaoDef dilaoDef = DilaoConfig.GetDefinition(dilaoID);
            if (dilaoDef != null)
            {
                GameSetting.gameManager.yewaiManager.UnlockDilao(dilaoDef);
                m_BounsMessageList.Add(dilaoDef.showName);
            }
        }
        foreach (HeroEventValueInfo info in def.heroEventValueChangeList)
        {
            HeroProfile hero = EventManager.GetHeroProfile(info.heroTypeName);
            if (hero != null)
            {
                hero.eventValue += info.changeValue;
                SaveLoadData.HeroBaseDataSave(hero);
            }
        }
        if (!string.IsNullOrEmpty(def.afterRankUpHeroID) && EventManager.GetHeroProfile(def.beforeRankUpHeroID) != null)
        {
            //突破：生成突破后的英雄，继承经验、事件值与等级，移除突破前的英雄
            string beforeID = EventManager.GetHeroProfile(def.beforeRankUpHeroID).heroID;
            // The new hero is created before the copy so the inherited data has a target, and the
            // old hero is deleted only after its data has been copied. The unlock lists and the
            // HeroUnlock key are then switched to the new ID.
            GameSetting.gameManager.CreateHero(def.afterRankUpHeroID);
            GameSetting.gameManager.CopyHeroDataToAnotherHeroData(beforeID, def.afterRankUpHeroID);
            GameSetting.gameManager.DeleteHero(beforeID);
            PlayerData.RemoveUnlockHeroID(beforeID);
            PlayerData.AddUnlockHeroID(def.afterRankUpHeroID);
            PlayerPrefs.SetInt("HeroUnlock" + def.afterRankUpHeroID, 1);
            SaveLoadData.SaveAllHeroData();
        }
        if (!string.IsNullOrEmpty(def.eventQuestInfoText))
        {
            GameSetting.uiManager.questInfoManager.SetQuestInfo(def.eventQuestInfoText);
        }
        //重复事件（升级任务）不记完成，其他事件记完成（每日重复事件次日重置）
        if (def.eventType != EnumType.EventType.chongfu)
        {
            // A dayChongfu event is marked complete here and reopened by
            // EventProfile.CheckDayReset on a later day.
            m_EventProfile.Complete();
        }
        // Saved last, so the consumed items, the rewards and the completion are stored together.
        SaveLoadData.SavePlayerData();
    }
}
