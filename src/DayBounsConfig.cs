/*
 * Holds the fixed thirty-day login reward table in a static dictionary that Load fills in code,
 * and GetDefinition hands entries out by key. Each entry pairs an amount, bounsNum, with an id
 * list, bounsItemIDs. The reward tile reads a lone 666 as gold and a lone 777 as gems. For any
 * other list it picks one item and pays bounsNum of it. Load must run before any lookup, because
 * defs stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayBounsConfig
{
    /// <summary>
    /// Null until Load runs; afterwards the keys run contiguously from 0 to 29, one per entry in
    /// the order added.
    /// </summary>
    public static Dictionary<int, DayBounsDef> defs = null;
    public DayBounsConfig()
    {
    }

    /// <summary>
    /// Builds a new dictionary on every call instead of adding to the old one, so calling it twice
    /// cannot hit a duplicate-key exception from Add.
    /// </summary>
    public static void Load()
	{   
		// Each Add is followed by an increment, so inserting or moving an entry shifts the key of
		// every entry after it.
		int l_defIndex = 0;
		defs = new Dictionary<int, DayBounsDef>();
		// Gold amounts grow by 100 per gold entry, from 500 here to 2200 in the last one.
		defs.Add (l_defIndex, new DayBounsDef {
            bounsNum = 500,
            bounsItemIDs =new int[]{666},
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 600,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        // Three candidate items with an amount of 3: the tile shows and pays 3 of one id chosen
        // from this list.
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11014, 10111, 10108 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 700,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        // A lone 777 makes bounsNum a gem count; gem entries rise by one each time they appear,
        // from 1 here to 6 at key 29.
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1,
            bounsItemIDs = new int[] { 777 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 800,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 900,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11023, 11016, 11031 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1000,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 2,
            bounsItemIDs = new int[] { 777 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1100,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1200,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        // Only two candidates here, so the random pick chooses between these two ids.
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11003, 11025 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1300,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 777 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1400,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1500,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11020, 11044, 11045 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1600,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 4,
            bounsItemIDs = new int[] { 777 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1700,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1800,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11040, 11046, 11047 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 1900,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 5,
            bounsItemIDs = new int[] { 777 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 2000,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 2100,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 3,
            bounsItemIDs = new int[] { 11041, 11042, 11026 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 2200,
            bounsItemIDs = new int[] { 666 },
        });
        l_defIndex++;
        defs.Add(l_defIndex, new DayBounsDef {
            bounsNum = 6,
            bounsItemIDs = new int[] { 777 },
        });
        // Leaves l_defIndex at 30, the number of entries.
        l_defIndex++;
    }
    

    /// <summary>
    /// Returns the entry for key id. An unknown key logs an error and returns null, so callers must
    /// check the result before reading its fields. Calling it before Load throws, since defs is
    /// still null.
    /// </summary>
    public static DayBounsDef GetDefinition(int id)
	{
        if (!defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id);
			return null;
		}
		return defs [id];
	}
}
