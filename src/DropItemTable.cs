/*
 * Data types for drop tables: a keyed list of item IDs with rarity, and a float range per rarity
 * level.
 */
using UnityEngine;

public class DropListDef
{
	public DropItemInfo[] m_DropList;

	public string m_DropListName;

	public string m_DropKey;

	/// <summary>
	/// Accepts only a non-empty key and list; otherwise logs an error, returns false and leaves the
	/// fields unchanged. m_DropListName is not set here.
	/// </summary>
	public bool Init(string p_Key, DropItemInfo[] p_DropList)
	{
		if (p_DropList != null && p_DropList.Length > 0 && !string.IsNullOrEmpty(p_Key))
		{
			this.m_DropKey = p_Key;
			this.m_DropList = p_DropList;
			return true;
		}
		Debug.LogError("DropListDef Init error");
		return false;
	}
}

public class DropItemInfo
{
	public int itemID;

	public EnumType.RareLevel itemRareLevel;

	public DropItemInfo(int p_ItemID, EnumType.RareLevel p_ItemRare)
	{
		this.itemID = p_ItemID;
		this.itemRareLevel = p_ItemRare;
	}
}

public class RareLevelRange
{
	public float rangeMin;

	public float rangeMax;

	public RareLevelRange(float p_min, float p_max)
	{
		this.rangeMin = p_min;
		this.rangeMax = p_max;
	}
}
