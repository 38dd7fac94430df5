/*
 * Holds one event's definition and its completion state, mirrored into PlayerPrefs under keys
 * built from the eventID. Complete records the current day, and CheckDayReset reopens daily repeat
 * events once the day changes.
 */
using UnityEngine;

/// <summary>
/// 事件运行时状态。完成状态存为 &lt;eventID&gt;isComplete = "true"，完成日存为 &lt;eventID&gt;CompleteDay
/// </summary>
public class EventProfile
{
    public EventDef def;
    public int eventID;
    public bool isComplete;
    public int completeDay;

    public EventProfile(EventDef p_Def)
    {
        def = p_Def;
        eventID = p_Def.eventID;
        // A missing key reads as an empty string and 0, so an event that was never saved starts
        // incomplete.
        isComplete = PlayerPrefs.GetString(eventID + "isComplete") == "true";
        completeDay = PlayerPrefs.GetInt(eventID + "CompleteDay");
    }

    /// <summary>
    /// 每日重复事件到了新的一天重新可用
    /// </summary>
    public void CheckDayReset()
    {
        if (isComplete && def.eventType == EnumType.EventType.dayChongfu && completeDay != (int)GameSetting.GetDay())
        {
            isComplete = false;
            PlayerPrefs.SetString(eventID + "isComplete", "false");
        }
    }

    public void Complete()
    {
        isComplete = true;
        completeDay = (int)GameSetting.GetDay();
        PlayerPrefs.SetString(eventID + "isComplete", "true");
        PlayerPrefs.SetInt(eventID + "CompleteDay", completeDay);
    }
}
