/*
 * Shows one shop product and handles its purchase. Init binds the def and fills the icon, title
 * and price. Money products record the product id and a timestamp order id, may show a wait dialog
 * whose timeout handler is WaitEventFail, and start the channel payment. Gem products check the
 * balance, deduct gems, grant items, mark and remove one-time products, save, and confirm.
 * GetOneBuyKey is shared with MarketManager's filter.
 */
using UnityEngine;

/// <summary>
/// 商城的一个商品格子：图标、名称、价格，点击购买。
/// 现实货币商品走渠道支付（AndroidSDKManager.Pay），到账由 AppStore 的回调发放；钻石商品直接扣钻石发放道具
/// </summary>
public class MarketPrefabLogic : MonoBehaviour
{
    //当前HDC订单号的存档Key
    public static string HDCOrderID = "HDCOrderID";

    [HideInInspector]
    public MarketDef marketDef;

    public void Init(MarketDef p_MarketDef)
    {
        marketDef = p_MarketDef;
        transform.Find("Icon").GetComponent<UISprite>().spriteName = p_MarketDef.spriteName;
        transform.Find("Title").GetComponent<UILabel>().text = p_MarketDef.titleText;
        // Only Money products get the currency prefix; the number comes from buyCost, after the
        // seed offset.
        transform.Find("Price").GetComponent<UILabel>().text = (p_MarketDef.marketType == EnumType.MarketType.Money ? "￥" : string.Empty) + p_MarketDef.buyCost;
        UIEventListener.Get(gameObject).onClick = ClickBuyButton;
    }

    public void ClickBuyButton(GameObject button)
    {
        GameSetting.gameManager.soundManager.AddSound("menu_open");
        if (marketDef.marketType == EnumType.MarketType.Money)
        {
            //订单记录，支付结果由渠道回调给 AppStore
            AppStore.currentPaymentID = marketDef.marketID.ToString();
            AppStore.thisPayIsBuy = false;
            // The order id is a fresh timestamp for each attempt, overwriting the previous one.
            PlayerPrefs.SetString(HDCOrderID, AndroidSDKManager.GetTimeStamp());
            // The wait dialog is skipped on one platform type; the payment call follows either
            // way.
            if (GameSetting.gameManager.platformType != PlatformType.HuaWei)
            {
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("pleaseWait"), WaitEventFail, 10f);
            }
            AndroidSDKManager.Pay(marketDef);
            return;
        }
        // The check and the deduction read the same buyCost, so the balance cannot go below zero
        // here.
        if (PlayerData.gem < marketDef.buyCost)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("gemNouEnough"), null);
            return;
        }
        PlayerData.AddGem(-marketDef.buyCost);
        foreach (ItemInfo info in marketDef.giveItemInfo)
        {
            // Grants each entry in list order; repeated ids are added once for each entry.
            PlayerData.Additem(info.objectID, info.num);
        }
        if (marketDef.oneBuy)
        {
            // The flag is stored before the cell is removed, so a later rebuild hides the product
            // too.
            PlayerPrefs.SetInt(GetOneBuyKey(marketDef), 1);
            GameSetting.uiManager.marketManager.RemoveByMarketID(marketDef.marketID);
        }
        // Saved only on the gem path; Money purchases return earlier.
        SaveLoadData.SavePlayerData();
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(marketDef.titleText + LanguageConfig.GetLanguageDefText("MarketLogicText3"), null);
    }

    /// <summary>
    /// 一次性商品的已购买Key（与 AppStore 的 SuccessBuyGemX 相同）
    /// </summary>
    public static string GetOneBuyKey(MarketDef p_MarketDef)
    {
        // Every "Market" in the id name is removed, so an id named Market5 gives SuccessBuyGem5.
        return "SuccessBuyGem" + p_MarketDef.marketID.ToString().Replace("Market", string.Empty);
    }

    /// <summary>
    /// 商品包含的钻石数
    /// </summary>
    public static int GetMarketGem(MarketDef p_MarketDef)
    {
        // Adds num for each entry with the matching object id, so two entries of 100 give 200; 0
        // when none match.
        int gem = 0;
        foreach (ItemInfo info in p_MarketDef.giveItemInfo)
        {
            if (info.objectID == 222)
            {
                gem += info.num;
            }
        }
        return gem;
    }

    /// <summary>
    /// 等待支付/广告超时：与 AppStore 的订单确认失败相同（关闭等待框，提示订单确认失败，可重试）
    /// </summary>
    public static void WaitEventFail(GameObject button)
    {
        AppStore.WaitEventFail(button);
    }
}
