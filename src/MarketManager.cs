/*
 * Rebuilds the shop list each time UIShowLogic runs. It destroys the previous cells and reads the
 * unlock level from PlayerPrefs. It then adds one marketPrefab cell under the grid for each
 * MarketConfig def that passes the level and one-time-purchase filters, and relays the grid with
 * UIManager.FlushRank. RemoveByMarketID lets a purchase drop a single cell without a rebuild. Init
 * must run first to find the grid and create the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城：把 MarketConfig 的商品排成 MarketPrefabLogic 格子（已买过的一次性商品、未解锁的商品不显示）
/// </summary>
public class MarketManager : MonoBehaviour
{
    //商城解锁等级的存档Key
    public static string SAVEKEY_MarketUnlockLevel = "MarketUnlockLevel";

    //商品格子预设
    public GameObject marketPrefab;
    /// <summary>
    /// Mirrors the cells now in the grid; the removal paths keep it in step with the destroyed
    /// objects.
    /// </summary>
    [HideInInspector]
    public List<MarketPrefabLogic> marketPrefabList;

    GameObject exitButton;
    UIGrid uiGrid;
    Transform gridTran;
    Transform scrollTran;

    public void Init()
    {
        exitButton = transform.Find("ExitButton").gameObject;
        UIScrollView scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        uiGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        scrollTran = scrollView.transform;
        gridTran = uiGrid.transform;
        marketPrefabList = new List<MarketPrefabLogic>();
        UIEventListener.Get(exitButton).onClick = ClickExitButton;
    }

    public void UIShowLogic()
    {
        foreach (MarketPrefabLogic logic in marketPrefabList)
        {
            NGUITools.Destroy(logic.gameObject);
        }
        marketPrefabList.Clear();
        // A missing key reads as 0, so only defs with unlockLevel 0 or below appear until a level
        // is stored.
        int unlockLevel = PlayerPrefs.GetInt(SAVEKEY_MarketUnlockLevel);
        foreach (MarketDef def in MarketConfig.defs.Values)
        {
            // A one-time product is hidden once the key from GetOneBuyKey holds 1, the value a gem
            // purchase writes.
            if (def.unlockLevel > unlockLevel || (def.oneBuy && PlayerPrefs.GetInt(MarketPrefabLogic.GetOneBuyKey(def)) == 1))
            {
                continue;
            }
            GameObject addObject = NGUITools.AddChild(uiGrid.gameObject, marketPrefab);
            // Naming the cell after the market id makes it identifiable in the hierarchy.
            addObject.name = def.marketID.ToString();
            MarketPrefabLogic logic = addObject.GetComponent<MarketPrefabLogic>();
            logic.Init(def);
            marketPrefabList.Add(logic);
        }
        // Called after all cells are added so the grid and scroll view relay once.
        UIManager.FlushRank(ref gridTran, ref scrollTran);
    }

    /// <summary>
    /// 一次性商品购买成功后从商城移除
    /// </summary>
    public void RemoveByMarketID(EnumType.MarketID p_MarketID)
    {
        // Removes only the first matching cell; an id with no cell is ignored.
        MarketPrefabLogic target = marketPrefabList.Find(x => x.marketDef.marketID == p_MarketID);
        if (target == null)
        {
            return;
        }
        marketPrefabList.Remove(target);
        NGUITools.Destroy(target.gameObject);
        UIManager.FlushRank(ref gridTran, ref scrollTran);
    }

    public void ClickExitButton(GameObject button)
    {
        GameSetting.gameManager.soundManager.AddSound("menu_close");
        GameSetting.uiManager.ReturnUI();
    }
}
