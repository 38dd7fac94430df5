/*
 * Holds crafting formulas of three ingredient ids each, keyed by a string whose leading number, up
 * to an underscore, is the item produced. ItemFormulaConfig.AddFormula builds each ItemFormulaDef
 * through Init and stores it in the shared defs dictionary, which must have been created first.
 * CheckEnough tests three ids against one formula, and GetItemLinkWepon searches all formulas for
 * an ingredient.
 */
using System.Collections.Generic;

public class ItemFormulaDef {

    public string itemKeyID;
    public int targetItemId;
    public ItemInfo[] createList;

    public ItemFormulaDef()
    {
        itemKeyID = string.Empty;
        // Until Init succeeds the three slots are null, so CheckEnough on such an object throws
        // when it reads objectID.
        createList = new ItemInfo[ITEMFORMULACOUNT];
    }

    public static int ITEMFORMULACOUNT = 3;
    /// <summary>
    /// Kept apart from -1, which CheckEnough uses for a slot not yet taken.
    /// </summary>
    public static int ITEMNOTENOUGH = -2;

    public bool Init(string p_Key, ItemInfo[] p_CreateArray)
    {
        if(p_CreateArray != null && p_CreateArray.Length == ITEMFORMULACOUNT && !string.IsNullOrEmpty(p_Key))
        {
            // The caller's array is stored as is, not copied.
            createList = p_CreateArray;
            itemKeyID = p_Key;
            targetItemId = ItemFormulaConfig.FormulaKeyTransformItemID(itemKeyID);
            return true;
        }

        UnityEngine.Debug.LogError("ItemFormulaDef Init error");
        return false;

    }


    /// <summary>
    /// Matches the three ids to three different slots in any order, taking the lowest free matching
    /// slot each time, and compares ids only. Example: slots 7, 7, 9 checked with 7, 9, 7 take
    /// slots 0, 2 and 1 and pass; 7, 7, 7 fill slots 0 and 1, the third finds none, so false.
    /// </summary>
    public bool CheckEnough(int p_ItemID1, int p_ItemID2, int p_ItemID3)
    {
        int item1Index = -1;
        int item2Index = -1;
        int item3Index = -1;

        item1Index = SelfCheckEnough(p_ItemID1, item1Index, item2Index);

        if(item1Index == ITEMNOTENOUGH)
        {
            return false;
        }

        item2Index = SelfCheckEnough(p_ItemID2, item1Index, item2Index);
        if (item2Index == ITEMNOTENOUGH)
        {
            return false;
        }
        item3Index = SelfCheckEnough(p_ItemID3, item1Index, item2Index);
        if (item3Index == ITEMNOTENOUGH)
        {
            return false;
        }

        return true;
    }


    private int SelfCheckEnough(int p_ItemID, int avoidIndex1, int avoidIndex2)
    {
        for(int i = 0; i < createList.Length; i ++)
        {
            if(i == avoidIndex1 || i == avoidIndex2)
            {
                continue;
            }

            if(createList[i].objectID == p_ItemID)
            {
                return i;
            }

        }

        return ITEMNOTENOUGH;
    
    }




}





public class ItemFormulaConfig
{
    public static Dictionary<string, ItemFormulaDef> defs;

    /// <summary>
    /// A duplicate key or an array that Init rejects is dropped; the first formula for a key is
    /// kept.
    /// </summary>
    public static void AddFormula(string p_Key, ItemInfo[] p_CreateArray)
    {
        ItemFormulaDef p_Def = new ItemFormulaDef();
        if(p_Def.Init(p_Key,p_CreateArray))
        {
            if(!defs.ContainsKey(p_Key))
            {
                defs.Add(p_Def.itemKeyID, p_Def);
            }

        }

    }

    /// <summary>
    /// Adds the target item's name once for each formula that uses p_ItemID in any slot, and
    /// returns null rather than an empty list when none does.
    /// </summary>
    public static List<string> GetItemLinkWepon(int p_ItemID)
    {
        List<string> result = new List<string>();

        foreach (ItemFormulaDef def in defs.Values)
        {
            foreach(ItemInfo info in def.createList)
            {
                if(info.objectID == p_ItemID)
                {
                    result.Add(ItemConfig.GetDefinition(def.targetItemId).itemName);
                    break;
                }
            }
        }

        if(result.Count == 0)
        {
            return null;
        }

        return result;

    }


    /// <summary>
    /// Example: "12_3" gives 12 and "12" gives 12; a key starting with '_' or with non-digits
    /// before the underscore throws in int.Parse.
    /// </summary>
    public static int FormulaKeyTransformItemID(string p_ItemKeyID)
    {
        string tempString = string.Empty;
        
        if(p_ItemKeyID == "garbage")
        {
            return 9999;
        }

        for(int i = 0 ; i < p_ItemKeyID.Length;i ++)
        {
            if(p_ItemKeyID[i] != '_')
            {
                tempString += p_ItemKeyID[i];
            }
            else
            {
                break;
            }
        }

        return int.Parse(tempString);

    }




	public static void Load()
	{
        // Replaces any existing dictionary, dropping formulas registered earlier.
        defs = new Dictionary<string, ItemFormulaDef>();

	}




	/// <summary>
	/// Gets the definition.
	/// </summary>
	/// <returns>The definition.</returns>
	/// <param name="id">Identifier.</param>
	public static ItemFormulaDef GetDefinition(string id)
	{

		if(!defs.ContainsKey(id))
		{
			
			UnityEngine.Debug.LogError("can not find id :"+id);
			return null;
		}
		
		return defs[id];
	}
}
