/*
 * Holds a GameManager reference and has empty constructor, Init and Update steps, plus a private
 * helper that logs a dictionary's pairs from lowest to highest value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class GameLogic
{
    public GameManager gameManager;

    public GameLogic()
    {

    }

    public void Init()
    {

    }

    void DictonarySort(Dictionary<string, int> dic)
    {
        // The query runs only when the loop enumerates it, and LINQ ordering is stable, so pairs
        // with equal values keep the dictionary's own order.
        var items = from objDic in dic orderby objDic.Value ascending select objDic;

        foreach (var item in items)
        {
            Debug.Log(item.Key + "：" + item.Value + "<br />");
        }
    }




    public void Update()
    {
    }
}
