/*
 * Spawns NGUI title widgets above map targets and tracks the Dilao ones so they can be updated
 * together later. Init must run first to create m_FubenTitleList. The Dilao overload of
 * CreateFubenTitle adds to that list, and ResetAllDilaoCompleteCount and CloseDilaoButton walk it.
 * Each title is a child of this object, placed at its target's world position plus plusMovePos.
 * The Dilao overload fills the label, id and completion text from a DilaoDef, while the other
 * overload shows PlayerData.cunName and hides the tip sprite and its label.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 副本标题管理器
/// </summary>
public class FubenTitleManager : MonoBehaviour {

	//副本标题预制件
	public GameObject fubenTitlePrefab;

	/// <summary>
	/// 标题偏移值
	/// </summary>
	public Vector3 plusMovePos ;

	/// <summary>
	/// 地牢标题列表
	/// </summary>
	[HideInInspector]
	public List<ButtonTipLogic> m_FubenTitleList ;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(){
		// A missing prefab is only logged; Init still goes on to create the list.
		if( fubenTitlePrefab == null ){
			Debug.LogError("副本标题预制件为空！");
		}

		m_FubenTitleList = new List<ButtonTipLogic> ();
	}

	//重置所有副本完成个数
	public void ResetAllDilaoCompleteCount(){
		// A null list means Init has not run yet, so nothing is reset.
		if (m_FubenTitleList != null && m_FubenTitleList.Count > 0) {
			foreach(ButtonTipLogic _ButtonTipLogic in m_FubenTitleList){
				_ButtonTipLogic.ResetDilaoComplete();
			}
		}
	}

	/// <summary>
	/// 创建副本标题
	/// </summary>
	/// <returns>The fuben title.</returns>
	/// <param name="p_TargetPosObj">P target position object.</param>
	public GameObject CreateFubenTitle( GameObject p_TargetPosObj , DilaoDef p_DilaoDef ){
		GameObject titleObj			= NGUITools.AddChild(this.gameObject,fubenTitlePrefab) ;
		titleObj.transform.position = p_TargetPosObj.transform.position + plusMovePos;

		titleObj.transform.FindChild("Label").GetComponent<UILabel>().text  		= p_DilaoDef.showName;
		titleObj.name 																=p_DilaoDef.name + " Title";

		ButtonTipLogic _ButtonTipLogic = titleObj.GetComponent<ButtonTipLogic> ();
		_ButtonTipLogic.ButtonBuildingType 	= BuildingType.Dilao;
		_ButtonTipLogic.DilaoID = p_DilaoDef.id;
		_ButtonTipLogic.Init ();
		// Only Dilao titles enter the list, so the castle title made by the other overload is
		// never reset or closed by id.
		m_FubenTitleList.Add (_ButtonTipLogic);

		string completeText1 = LanguageConfig.GetLanguageDefText ("FubenSetCompleteLabelText1");
		string completeText2 = LanguageConfig.GetLanguageDefText ("FubenSetCompleteLabelText2");
		// The count is read from the DilaoDef at creation time; with a count of 3 the label reads
		// text1 + " 3 " + text2.
		_ButtonTipLogic.SetCompleteLabelText (completeText1 + " " + p_DilaoDef.completeCount.ToString () + " " + completeText2);
		return titleObj;
	}
	/// <summary>
	/// 创建主城堡标题
	/// </summary>
	/// <returns>The fuben title.</returns>
	/// <param name="p_TargetPosObj">P target position object.</param>
	public GameObject CreateFubenTitle( GameObject p_TargetPosObj ){
		GameObject titleObj			= NGUITools.AddChild(this.gameObject,fubenTitlePrefab) ;
		titleObj.transform.position = p_TargetPosObj.transform.position + plusMovePos;
		
		titleObj.transform.FindChild("Label").GetComponent<UILabel>().text  		= PlayerData.cunName;
		titleObj.name 																= PlayerData.cunName + " Title";
		
		ButtonTipLogic _ButtonTipLogic = titleObj.GetComponent<ButtonTipLogic> ();
		_ButtonTipLogic.Init ();

		UISprite tip = titleObj.transform.FindChild("tip").GetComponent<UISprite>();
		UILabel tiplabel = titleObj.transform.FindChild("tip/Label").GetComponent<UILabel>();

		if(tip != null)　tip.enabled = false;
		if(tiplabel != null) tiplabel.enabled = false;

		return titleObj;
	}

	/// <summary>
	/// 关闭地牢按键
	/// </summary>
	/// <param name="p_CloseId">P close identifier.</param>
	public void CloseDilaoButton( int p_CloseId ){
		foreach(ButtonTipLogic _ButtonTipLogic in m_FubenTitleList){
			// Every entry with a matching id is hidden, not removed, so duplicates all close and
			// the list keeps its size.
			if(  _ButtonTipLogic != null && _ButtonTipLogic.DilaoID == p_CloseId ){
				_ButtonTipLogic.gameObject.SetActive(false);
			}
		}
	}
}
