/*
 * Base behaviour for item-style UI widgets that shows an icon, a name, a count, a cost and a click
 * highlight on child transforms. It also keeps the count and cost as ints, so AddNumber and
 * AddCost can change them step by step.
 */
using UnityEngine;

public class UIPrefabBaseLogic : MonoBehaviour
{
	/// <summary>
	/// Nothing in this class assigns these transforms; while one is null its setter logs an error,
	/// and ClearAll skips it.
	/// </summary>
	protected Transform m_Icon;
	protected Transform m_NumberLabel;
	protected Transform m_CostLabel;
	protected Transform m_NameLabel;
	protected Transform m_ClickEffect;
	
	protected int m_Number;
	protected int m_Cost;
	protected string m_Name;
	
	public void SetUIObjectSpriteName(string spriteName)
	{
		if(m_Icon != null)
		{
			m_Icon.GetComponent<UISprite>().spriteName = spriteName;
		}
		else
		{
			Debug.LogError("m_Icon is null");
		}
	}
	
	public void SetNameText(string text)
	{
		if(m_NameLabel != null)
		{
			m_NameLabel.GetComponent<UILabel>().text = text;
		}
		else
		{
			Debug.LogError("m_NameLabel is null");
		}
	}
	
	/// <summary>
	/// The count is stored only when the label exists, so a failed call leaves m_Number unchanged.
	/// </summary>
	public void SetNumberText(int num)
	{
		if(m_NumberLabel != null)
		{
			m_NumberLabel.GetComponent<UILabel>().text = num.ToString();
			m_Number = num;
		}
		else
		{
			Debug.LogError("m_NumberLabel is null");
		}
	}
	
	public void SetCostText(int num,string p_plusText = "")
	{
		if(m_CostLabel != null)
		{
			m_CostLabel.GetComponent<UILabel>().text = num.ToString() + p_plusText;
			m_Cost = num;
		}
		else
		{
			Debug.LogError("m_CostLabel is null");
		}
	}
	
	/// <summary>
	/// Adds to the stored count rather than parsing the label: with m_Number 3, AddNumber(2) shows
	/// 5, and the sum is kept even if the label is missing.
	/// </summary>
	public void AddNumber(int p_num = 1)
	{
		m_Number += p_num;
		SetNumberText(m_Number);
	}
	
	public void AddCost(int p_num = 1)
	{
		m_Cost += p_num;
		// Rewrites the cost with an empty suffix, so any text passed earlier to SetCostText as
		// p_plusText is dropped.
		SetCostText(m_Cost,string.Empty);
	}
	
	public void SetClickEffectEnable(bool state)
	{
		if(m_ClickEffect != null)
		{
			m_ClickEffect.gameObject.SetActive(state);
		}
	}
	
	/// <summary>
	/// Zeroes both counters and blanks every present widget without logging errors for missing
	/// ones.
	/// </summary>
	public void ClearAll()
	{
		m_Number = 0;
		m_Cost = 0;
		if(m_Icon != null)
		{
			m_Icon.GetComponent<UISprite>().spriteName = string.Empty;
		}
		if(m_NameLabel != null)
		{
			m_NameLabel.GetComponent<UILabel>().text = string.Empty;
		}
		if(m_NumberLabel != null)
		{
			m_NumberLabel.GetComponent<UILabel>().text = string.Empty;
		}
		if(m_CostLabel != null)
		{
			m_CostLabel.GetComponent<UILabel>().text = string.Empty;
		}
		if(m_ClickEffect != null)
		{
			SetClickEffectEnable(false);
		}
	}
	
	public int GetItemNumber()
	{
		return m_Number;
	}
}
