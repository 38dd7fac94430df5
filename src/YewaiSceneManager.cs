/*
 * Builds and serves the state of the wild (Yewai) map. Init runs once. It finds the map points
 * under YewaiGround and initialises DragBackLogic. It binds each DilaoClickLogic child of
 * YewaiMainBack to the DilaoDef whose name, with spaces removed, equals the child's name, and
 * appends RenWu defs. It also disables the parent camera and registers explore points from two
 * inspector arrays into m_TanxianPointDict, keyed by object name. Update ticks each bound logic
 * once the UI manager's initState is "over". The RandomGetTanxianPos overloads pick a random point
 * in an area and count entries per point, and BackTanxianPoint takes one entry back.
 */
using UnityEngine;
using System.Collections.Generic;

public class YewaiSceneManager : MonoBehaviour {

	[HideInInspector]
	public Transform m_TanxianPoint;							//探险目的地 在这个位置进行随机生成
	[HideInInspector]
	public Transform m_VillagePoint;							//返回村庄目的地 在这个位置进行随机生成
	[HideInInspector]
	public Camera m_YewaiCamera;
	
	[HideInInspector]
	public Camera m_YewaiCloudCamera;
	[HideInInspector]
	public Transform m_YewaiBack;
	
	[HideInInspector]
	public List<DilaoDef> m_DilaoLogicList;
	[HideInInspector]
	public List<DilaoClickLogic> m_DilaoClickLogicList;					//所有的地牢逻辑列表
	[HideInInspector]
	public DilaoClickLogic m_VillageLogic;								//村庄逻辑
	
	public Transform topCloud;
	public Transform downCloud;
	public Transform leftCloud;
	public Transform rightCloud;

	public DragBackLogic m_DragBackLogic;								//外团地图,用鼠标拖动的逻辑实现
	
	public string areaName_1;
	public GameObject[] normalTanxianPosList_1;
	[HideInInspector]
	public string m_NormalTanxianTargetName
	{
		get
		{
			return areaName_1;
		}
	}
	public string areaName_2;
	public GameObject[] normalTanxianPosList_2;
	
	public Vector3 normalTanxianPointPlusPos;

	[HideInInspector]
	public Dictionary<string,TanxianPoint> m_TanxianPointDict;
	
	/// <summary>
	/// The lists stay null until Init, which is why Update and GetDilaoClickLogic check for null.
	/// </summary>
	private bool isInit;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(m_DilaoClickLogicList != null && GameSetting.uiManager != null && GameSetting.uiManager.initState == "over")
		{
			foreach(DilaoClickLogic d in m_DilaoClickLogicList)
			{
				d.update();
			}
		}
	}
	
	public void Init()
	{
		if(isInit)
		{
			return;
		}
		isInit = true;
		m_DilaoLogicList = new List<DilaoDef>();
		m_DilaoClickLogicList = new List<DilaoClickLogic>();
		m_TanxianPointDict = new  Dictionary<string, TanxianPoint>();
		
		GameObject tempObj = GameObject.Find("YewaiGround");
		m_TanxianPoint = tempObj.transform.Find("TanXianPoint");
		m_VillagePoint = tempObj.transform.Find("VillagePoint");
		if(m_TanxianPoint == null)
		{
			// Without a TanXianPoint child, explore trips use the village point.
			m_TanxianPoint = m_VillagePoint;
		}
		
		m_YewaiBack = transform.Find("YewaiMainBack");
		
		m_DragBackLogic = m_YewaiBack.GetComponent<DragBackLogic>();
		m_DragBackLogic.Init();
		
		DilaoClickLogic tempLogic = null;
		
		//场景未随附: 按名取出地图上的村庄与各地牢图标(场景里以地牢名命名)
		m_YewaiBack.Find("玩家城镇");
		foreach(DilaoDef def in DilaoConfig.defs.Values)
		{
			if(def.dilaoType != EnumType.DilaoType.Yewai) m_YewaiBack.Find(def.name.Replace(" ",string.Empty));
		}
		//攻击类型的地牢和家族的地牢 集中显示渲染出来
		foreach(Transform t in m_YewaiBack)
		{
			//固定显示的地牢
			if(t.name == "玩家城镇")
			{
				tempLogic = t.GetComponent<DilaoClickLogic>();
				if(tempLogic != null && tempLogic.m_DilaoDef != null)
				{
					m_DilaoClickLogicList.Add(tempLogic);
				}
				else
				{
					Debug.LogWarning(t.name + "没有地牢定义");
				}
				// The village logic is initialised without a def and added once even when it has
				// no def. The Contains check prevents a second add when the def is present.
				if(tempLogic != null)
				{
					tempLogic.Init();
					m_VillageLogic = tempLogic;
					if(!m_DilaoClickLogicList.Contains(tempLogic))
					{
						m_DilaoClickLogicList.Add(tempLogic);
					}
				}
				
			}
			else
			{
				foreach(DilaoDef def in DilaoConfig.defs.Values)
				{
					tempLogic = t.GetComponent<DilaoClickLogic>();
					// Each matching def calls Init and adds the logic, so a logic is listed once
					// per def whose stripped name equals the child name.
					if(def.name.Replace(" ",string.Empty) == t.name && tempLogic != null)
					{
						tempLogic.Init(def);
						m_DilaoLogicList.Add(tempLogic.m_DilaoDef);
						m_DilaoClickLogicList.Add(tempLogic);
					}
				}
			
			}
		}
		
		//把任务的地牢加入到地牢定义中
		foreach(DilaoDef def in DilaoConfig.defs.Values)
		{
			// Task dungeons are listed as defs only, with no click logic attached.
			if(def.dilaoType == EnumType.DilaoType.RenWu)
			{
				m_DilaoLogicList.Add(def);
			}
		}
		
		if(m_YewaiCloudCamera == null)
		{
			m_YewaiCloudCamera = transform.Find("CloudCamera").GetComponent<Camera>();
		}
		// The parent camera starts disabled; GetCloudCamera also uses it as its last lookup root.
		m_YewaiCamera = transform.parent.GetComponent<Camera>();
		m_YewaiCamera.enabled = false;
		// A name already in the dictionary is skipped, so a name present in both arrays keeps area
		// 1.
		InitTanxianPoint(normalTanxianPosList_1,areaName_1);
		InitTanxianPoint(normalTanxianPosList_2,areaName_2);
		//按通关次数打开地图上的地牢(次数为0的开局即开)
		GameSetting.uiManager.CheckDilaoNeedShow();
	}
	//重新计算点击地牢的名字
	public void ResetDilaoTitleName()
	{
		foreach(DilaoClickLogic d in m_DilaoClickLogicList)
		{
			d.ResetName();
		}
	}
	
	//强制关闭所有的活动状态下的随机地牢
	public void CloseRandomDilao(int p_ColseDilaoID)
	{
		DilaoClickLogic tempLogic;
		foreach (Transform t in m_YewaiBack) 
		{
			tempLogic = t.GetComponent<DilaoClickLogic>();
			// Stops at the first match after closing it and its title button; an error is logged
			// only when nothing matches.
			if(tempLogic != null && tempLogic.m_DilaoDef != null && tempLogic.m_DilaoDef.id == p_ColseDilaoID)
			{
				tempLogic.CloseRandomDilao();
				GameSetting.uiManager.fubenTitleManager.CloseDilaoButton(p_ColseDilaoID);
				return;
			}
		}
		Debug.LogError("找不到指定地牢:"+p_ColseDilaoID);
	}
	
	//解锁指定地牢
	public void UnlockDilao(DilaoDef p_DilaoDef)
	{
		// Sets the flag on the def, then re-initialises every child whose name matches the
		// stripped def name.
		p_DilaoDef.isUnlock = true;
		foreach(Transform t in m_YewaiBack)
		{
			if(p_DilaoDef.name.Replace(" ",string.Empty) == t.name)
			{
				t.GetComponent<DilaoClickLogic>().Init(p_DilaoDef);
			}
		}
	}
	
	public Camera GetCloudCamera()
	{
		// Lookup order is the cached camera, then any scene object named CloudCamera, then the
		// child of the wild camera.
		if(m_YewaiCloudCamera == null)
		{
			GameObject tempCloudObj = GameObject.Find("CloudCamera");
			if(tempCloudObj != null)
			{
				m_YewaiCloudCamera = tempCloudObj.transform.GetComponent<Camera>();
			}
			if(m_YewaiCloudCamera == null)
			{
				m_YewaiCloudCamera = m_YewaiCamera.transform.Find("CloudCamera").GetComponent<Camera>();
			}
		}
		return m_YewaiCloudCamera;
	}
	
	private void InitTanxianPoint(GameObject[] p_Objs,string p_AreaName)
	{
		foreach(GameObject g in p_Objs)
		{
			if(!m_TanxianPointDict.ContainsKey(g.name))
			{
				m_TanxianPointDict.Add(g.name,new TanxianPoint(g,p_AreaName));
			}
		}
	}
	public Vector3 RandomGetTanxianPos(string p_AreaName)
	{
		//获取区域地牢位置列表
		int tempTanxianCount = GetAreaPosCount(p_AreaName);
		int tempTargetPos = Random.Range(0,tempTanxianCount);
		int tempIndex = 0;
		
		if(tempTanxianCount < 0)
		{
			return Vector3.zero;
		}
		
		foreach(TanxianPoint g in m_TanxianPointDict.Values)
		{
			if(p_AreaName == g.areaName)
			{
				if(tempIndex == tempTargetPos)
				{
					Vector3 tempPos = g.tanxianPointObject.transform.position;
					g.enterCount ++;
					// The x offset grows by 4 per entry: the first entry gets +4 and the third
					// gets +12.
					tempPos.x = tempPos.x+g.enterCount*4;
					return tempPos;
				}
				else
				{
					tempIndex ++;
				}
			}
		}
		
		Debug.LogError("没有找到目标位置");
		
		return Vector3.zero;
	}
	
	public Vector3 RandomGetTanxianPos(DilaoDef p_Dilaodef)
	{
		//获取区域地牢位置列表
		int tempTanxianCount = 0;
		int tempTargetPos = 0;
		int tempIndex = 0;
		// This overload counts the points whose area name equals the dungeon's name.
		foreach(TanxianPoint g in m_TanxianPointDict.Values)
		{
			if(g.areaName == p_Dilaodef.name)
			{
				tempTanxianCount++;
			}
		}
		
		if(tempTanxianCount < 0)
		{
			Debug.LogError("寻找地牢错误 "+p_Dilaodef.name);
			return Vector3.zero;
		}
		
		tempTargetPos = Random.Range(0,tempTanxianCount);
		foreach(TanxianPoint g in m_TanxianPointDict.Values)
		{
			
			if(p_Dilaodef.name == g.areaName)
			{
				if(tempIndex == tempTargetPos)
				{
					Vector3 tempPos = g.tanxianPointObject.transform.position;
					g.enterCount ++;
					// The count cycles 1, 2, 3, 0, giving x offsets of -3, 0, +3 and -6.
					// GetTanxianPointHeroCount reads this cycled value.
					if(g.enterCount > 3)
					{
						g.enterCount = 0;
					}
					tempPos.x = tempPos.x+(g.enterCount-2)*3;
					return tempPos;
				}
				else
				{
					tempIndex ++;
				}
			}
		}
		
		Debug.LogError("没有找到目标位置");
		
		return Vector3.zero;
	}
	
	private int GetAreaPosCount(string p_AreaName)
	{
		if(p_AreaName == areaName_1)
		{
			return normalTanxianPosList_1.Length;
		}
		// Only areaName_1 has a known size, the length of its array.
		return -1;
	}
	
	public int GetTanxianPointHeroCount(string p_PointName)
	{
		// Unknown point names give 0 here and are ignored by BackTanxianPoint.
		if(m_TanxianPointDict.ContainsKey(p_PointName))
		{
			return m_TanxianPointDict[p_PointName].enterCount;
		}	
		return 0;
	}
	
	public void BackTanxianPoint(string p_PointName)
	{
		if(m_TanxianPointDict.ContainsKey(p_PointName))
		{
			m_TanxianPointDict[p_PointName].enterCount --;
		}
	}
	
	/// <summary>
	/// 获取指定地牢逻辑
	/// </summary>
	/// <param name="p_DilaoID">地牢ID</param>
	public DilaoClickLogic GetDilaoClickLogic(int p_DilaoID)
	{
		if(m_DilaoClickLogicList == null)
		{
			Debug.LogError("获取地牢出错:"+p_DilaoID);
			return null;
		}
		foreach(DilaoClickLogic d in m_DilaoClickLogicList)
		{
			// Logics without a def, such as a village initialised without one, never match.
			if(d.m_DilaoDef != null && d.m_DilaoDef.id == p_DilaoID)
			{
				return d;
			}
		}
		return null;
	}
}


/// <summary>
/// One explore point: its scene object, its area name and a running entry count that drives the
/// position offsets.
/// </summary>
public class TanxianPoint 
{
	public GameObject tanxianPointObject;
	public int enterCount;
	public string areaName;
	
	public TanxianPoint()
	{
		enterCount = 0;
		tanxianPointObject = null;
		areaName = string.Empty;
	}
	
	public TanxianPoint(GameObject p_Obj,string p_AreaName)
	{
		tanxianPointObject = p_Obj;
		areaName = p_AreaName;
		enterCount = 0;
	}	
}
