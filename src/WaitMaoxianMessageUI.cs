/*
 * Shows adventure feedback in two areas: a village effect root and a field area. In the field
 * area, completion marks are placed over named scene objects, and a fading title lists the
 * adventuring heroes. Init must run first, because it loads the mark prefab, resolves the child
 * roots and labels, and hides both areas. Names gathered with AddMaoxianHeroName are shown by
 * YewaiStartEffect and wiped by YewaiClear.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaitMaoxianMessageUI : MonoBehaviour
{
	private GameObject dilaoMarkPrefab;
	
	private Transform villageRoot;
	
	private Transform yewaiRoot;
	private Transform yewaiMessageRoot;
	private UILabel m_TitleLabel;
	private UILabel m_MessageLabel;
	private List<string> m_HeroNameList;
	private TweenAlpha m_TipAlpha;
	/// <summary>
	/// Marks keyed by the DilaoDef name, which is also the GameObject name.
	/// </summary>
	private Dictionary<string,GameObject> yewaiMarkDict;//野外任务调用对象

	public void Init()
	{
		dilaoMarkPrefab = Resources.Load("Prefab/DilaoMark") as GameObject;
		
		villageRoot = transform.Find("VillageMaoxian");
		
		yewaiMarkDict = new Dictionary<string,GameObject>();
		yewaiRoot = transform.Find("YewaiRoot");
		yewaiMessageRoot = transform.Find("YewaiMessageMaoxian");
		m_TitleLabel = transform.Find("YewaiMessageMaoxian/TitleLabel").GetComponent<UILabel>();
		m_MessageLabel = transform.Find("YewaiMessageMaoxian/MessageLabel").GetComponent<UILabel>();
		m_HeroNameList = new List<string>();
		m_TipAlpha = yewaiMessageRoot.GetComponent<TweenAlpha>();
		
		yewaiMessageRoot.gameObject.SetActive(false);
		
		villageRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Appends names to the existing title: with heroes A and B it adds "A、B：". The title is not
	/// cleared here, so YewaiClear has to run between uses or the names repeat.
	/// </summary>
	public void YewaiStartEffect()
	{
		int k = 0;
		yewaiMessageRoot.gameObject.SetActive(true);
		foreach(string heroName in m_HeroNameList)
		{
			k ++;
			if(k == m_HeroNameList.Count)
			{
				m_TitleLabel.text += heroName + "：";
			}
			else
			{
				m_TitleLabel.text += heroName + "、";
			}
		}
		
		// Rewinds the alpha tween so it plays from the start each time.
		m_TipAlpha.ResetToBeginning();
		m_TipAlpha.Play();
	}
	
	/// <summary>
	/// A name that already has a mark is ignored. Otherwise the new mark sits over the scene object
	/// found by that name, converted to UI space by WorldToNgui.
	/// </summary>
	public void AddDilaoCompleteMark(DilaoDef p_DilaoDef)
	{
		if(yewaiMarkDict.ContainsKey(p_DilaoDef.name))
		{
			return;
		}
		
		GameObject markObj;
		markObj = NGUITools.AddChild(yewaiRoot.gameObject,dilaoMarkPrefab);
		Vector3 markPosition = GameSetting.uiManager.WorldToNgui(GameObject.Find(p_DilaoDef.name));
		markObj.transform.position = markPosition;
		
		markObj.name = p_DilaoDef.name;
		
		yewaiMarkDict.Add(markObj.name,markObj);
	}
	
	/// <summary>
	/// Unknown names are ignored; known ones are destroyed and dropped from the dictionary.
	/// </summary>
	public void RemoveDilaoComoleteMark(string p_MarkName)
	{
		if(yewaiMarkDict.ContainsKey(p_MarkName))
		{
			NGUITools.Destroy(yewaiMarkDict[p_MarkName].gameObject);
			yewaiMarkDict.Remove(p_MarkName);
		}
	}
	
	public void AddMaoxianHeroName(string p_name)
	{
		m_HeroNameList.Add(p_name);
	}
	
	/// <summary>
	/// Hides the field roots and empties the hero list and title, but leaves existing marks in
	/// place.
	/// </summary>
	public void YewaiClear()
	{
		yewaiRoot.gameObject.SetActive(false);
		yewaiMessageRoot.gameObject.SetActive(false);
		
		
		m_HeroNameList.Clear();
		m_TitleLabel.text = string.Empty;
	}
	
	public void StartYewaiEffect()
	{
		yewaiRoot.gameObject.SetActive(true);
	}
	
	
	public void StartVillageEffect()
	{
		villageRoot.gameObject.SetActive(true);
	}
	
	public void VillageClear()
	{
		villageRoot.gameObject.SetActive(false);
	}
}
