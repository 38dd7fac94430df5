/*
 * Holds one working hero's profile, scene object, parts logic, position name, finish time, timer
 * label and definition.
 */
using UnityEngine;

public class WorkHeroInfo {
	/// <summary>
	/// 工作英雄信息
	/// </summary>
	public  HeroProfile 		workHeroProfile;
	public GameObject 			workHeroObject;
	public HeroPartsLayerLogic 	heroPartsLogic;

	public string				workHeroPosName;

	public long 				workFinishTime;
	public UILabel				workTimeLabel;

	public WorkInfoDef			workDef;
}
