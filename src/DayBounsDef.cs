/*
 * Data for one daily bonus entry, holding bounsNum and bounsItemIDs.
 */
using UnityEngine;

public class DayBounsDef
{
    public int bounsNum;
    public int[] bounsItemIDs;

}
