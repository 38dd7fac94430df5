/*
 * One job bar in the work panel. Init reads its WorkInfoDef by workID, writes the time and money
 * labels, and routes clicks to the panel manager. The panel tints the selected bar through
 * IsClickEffect, and Reset fills the experience text when the panel opens.
 */
using UnityEngine;

public class WorkUIPrefabLogic : MonoBehaviour
{

    /// <summary>
    /// Its integer value is the WorkInfoConfig key; WorkUIManager overwrites it in Init.
    /// </summary>
    public EnumType.WorkInfoID workID;  //在编辑器设置的固定量
    public WorkInfoDef workDef;

    UISprite backSprite;
    UILabel timeLabel;
    UILabel expLabel;
    UILabel moneyLabel;

    public void Init()
    {
        // A null result from an unknown key would fail at the switch below.
        workDef = WorkInfoConfig.GetDefinition((int)workID);
        timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        expLabel = transform.Find("ExpLabel").GetComponent<UILabel>();
        moneyLabel = transform.Find("moneyLabel").GetComponent<UILabel>();
        backSprite = transform.GetComponent<UISprite>();


        UIEventListener.Get(this.gameObject).onClick = ClickWorkUI;

        // The number is hard-coded per time type and joined to a localized unit, for example
        // oneHour gives "1" plus the hour text.
        switch (workDef.timeLabelType)
        {
            case WorkUITimeType.thirtyMin:
                timeLabel.text = "30"+LanguageConfig.GetLanguageDefText("minText");
                break;
            case WorkUITimeType.oneHour:
                timeLabel.text = "1"+LanguageConfig.GetLanguageDefText("hourText");
                break;
            case WorkUITimeType.fourHour:
                timeLabel.text = "4"+LanguageConfig.GetLanguageDefText("hourText");
                break;
            case WorkUITimeType.eightHour:
                timeLabel.text = "8"+LanguageConfig.GetLanguageDefText("hourText");
                break;
        }

        moneyLabel.text = workDef.giveMoney.ToString() + "垣";
    }

    /// <summary>
    /// Yellow when selected, white otherwise.
    /// </summary>
    public void IsClickEffect(bool l_Active)
    {
        if (l_Active)
        {
            backSprite.color = new Color(1, 1, 0);
        }
        else
        {
            backSprite.color = new Color(1, 1, 1);
        }
    }

    public void ClickWorkUI(GameObject button)
    {
        // Goes through the UI manager's instance instead of a direct parent reference.
        GameSetting.uiManager.workUIManger.ClickChildEvent(this);
    }

    /// <summary>
    /// The hero profile is not read; the experience text depends only on the job's time type.
    /// </summary>
    public void Reset(HeroProfile p_WorkHeroProfile)
    {
        switch (workDef.timeLabelType)
        {
            case WorkUITimeType.thirtyMin:
                expLabel.text = LanguageConfig.GetLanguageDefText("ExpText1");
                break;
            case WorkUITimeType.oneHour:
                expLabel.text = LanguageConfig.GetLanguageDefText("ExpText2");
                break;
            case WorkUITimeType.fourHour:
                expLabel.text = LanguageConfig.GetLanguageDefText("ExpText3");
                break;
            case WorkUITimeType.eightHour:
                expLabel.text = LanguageConfig.GetLanguageDefText("ExpText4");
                break;
        }
    }
}
