/*
 * Keeps an item id with its definition; def is null for unknown ids.
 */
using UnityEngine;

public class ItemProfile  {


	public int objectID;

	public ItemDef def;


	public ItemProfile(int id)
	{
		objectID = id;
		def = ItemConfig.GetDefinition(objectID);
	}

}
