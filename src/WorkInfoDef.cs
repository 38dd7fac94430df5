/*
 * Holds the fixed table of four work jobs, each with its duration, time-label type, experience and
 * money reward. Load fills the static dictionary under keys 1 to 4 and must run before
 * GetDefinition, which reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkInfoDef
{
    public EnumType.WorkInfoID workID;

    public WorkUITimeType timeLabelType;

    public int giveExp;
    public int giveMoney;
	/// <summary>
	/// In seconds, matching the labels: 1800 pairs with thirtyMin and 4 * 3600 with fourHour.
	/// </summary>
	public int workTime;// work time
}

public class WorkInfoConfig
{
    public static Dictionary<int, WorkInfoDef> defs;

    public static void Load()
    {
        defs = new Dictionary<int, WorkInfoDef>();
        defs.Add(1, new WorkInfoDef() { workID = EnumType.WorkInfoID.Work1, timeLabelType = WorkUITimeType.thirtyMin, workTime = 1800,giveExp =100,giveMoney = 700});

		// With debug mode on, job 1 lasts 3 seconds. If Load runs before the game manager exists,
		// the normal 1800 stays.
		if(GameSetting.gameManager != null && GameSetting.gameManager.DebugMode)
		{
			defs[1].workTime = 3;
		}

        defs.Add(2, new WorkInfoDef() { workID = EnumType.WorkInfoID.Work2, timeLabelType = WorkUITimeType.oneHour, workTime = 3600,giveExp = 180,giveMoney = 1500 });
        defs.Add(3, new WorkInfoDef() { workID = EnumType.WorkInfoID.Work3, timeLabelType = WorkUITimeType.fourHour, workTime = 4 * 3600,giveExp = 400,giveMoney = 2500 });
        defs.Add(4, new WorkInfoDef() { workID = EnumType.WorkInfoID.Work4, timeLabelType = WorkUITimeType.eightHour, workTime = 8 * 3600,giveExp = 700,giveMoney = 5000 });
    }

    /// <summary>
    /// An unknown id logs an error and returns null.
    /// </summary>
    public static WorkInfoDef GetDefinition(int id)
    {
        if (!defs.ContainsKey(id))
        { Debug.LogError("can not find id :" + id.ToString()); return null; }

        return defs[id];
    }
}
