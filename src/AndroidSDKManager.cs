/*
 * Routes Android store actions to a per-platform branch chosen from
 * GameSetting.gameManager.platformType: SDK setup, login, role upload, purchases, and reward
 * delivery back in Unity. The Hero, Baidu and HuaWei paths post a Java static call onto the
 * Android UI thread through GameSetting.uiManager.androidAdListener.jo. That object must be set
 * before paying, because those pay methods toast and stop when it is null. The UC path goes
 * through SDKUnityCore with JSON built by UCMiniJSON, and its init is guarded by isInit. The Hero
 * and Baidu paths map each marketID to a fixed pay ID, and DebugMode swaps in a minimal price on
 * every pay path.
 */
using System;
using UnityEngine;

public class AndroidSDKManager
{
    /// <summary>
    /// Set by HuaweiPay on every call, even when that call then stops for a missing Java object, so
    /// it holds the last MarketDef handed to that path.
    /// </summary>
    public static MarketDef currentHuaWeiMarktet = null;
    public static string huaweiOrderID;
    /// <summary>
    /// Guards UCInitSDK; it turns true before SDKUnityCore.init runs, so every later call returns
    /// early whatever init did.
    /// </summary>
    private static bool isInit = false;
    #region 推广渠道地址
    /// <summary>
    /// UC  http://www.9game.cn/sdk
    /// </summary>
    private static string mPayCode = "YOUR_UC_PAY_CODE";
    #endregion

    

    #region 初始化SDK
    /// <summary>
    /// Only the UC platform does any setup here; the Hero branch is empty and other platforms fall
    /// through with nothing done.
    /// </summary>
    public static void InitSDK()
    {
	    if(GameSetting.gameManager.platformType == PlatformType.Hero)
	    {
	    }
	    else if(GameSetting.gameManager.platformType == PlatformType.UC)
	    {
	        UCInitSDK();
	    }
    }
    #endregion

	#region 登陆
    public static void StaticLogin()
    {
        if(GameSetting.gameManager.platformType == PlatformType.Hero)
	    {
	        // runOnUiThread is called on the Java object held by androidAdListener, so the static
	        // call runs on the Android UI thread; the lambda executes after StaticLogin has
	        // already returned.
	        GameSetting.uiManager.androidAdListener.jo.Call( "runOnUiThread",new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroPay")){jc.CallStatic("HeroLogin");}
            }));
	    }
	    else if(GameSetting.gameManager.platformType == PlatformType.UC)
	    {
	    }
    }
	#endregion

	#region 上传角色名字等
    public static void UploadRoleData()
    {
	    // An empty player name skips the upload on every platform.
	    if(PlayerData.playerName.Length <= 0)
	    {
		    return;
	    }
	
	    if(GameSetting.gameManager.platformType == PlatformType.Hero)
	    {
	        GameSetting.uiManager.androidAdListener.jo.Call( "runOnUiThread",new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroPay"))
                {
                    // The lambda reads PlayerData when it runs on the UI thread, so it sends the
                    // values current at that moment, not those at the time UploadRoleData was
                    // called.
                    jc.CallStatic("HeroUploadRole",SystemInfo.deviceUniqueIdentifier,PlayerData.playerName,PlayerData.cunName);
                }
            }));
	    }
    }
    #endregion

    #region 支付
    /// <summary>
    ///服务器debug状态发来消息，可以认为一切充值都要求小充值，只充1分钱的，手机上会显示本来的金额（2块多）
    ///但通过手机服务器，发给联动服务器的实际金额是1分钱，这样最方便我们测试。测完之后再做修改。
    ///我们修改游戏逻辑的时候，请统一目前的状态
    ///  localhost.gameManager.DebugMode 代表服务器的debug状态
    ///  localhost.gameManager.DebugMode 代表客户端的debug状态
    /// </summary>
    public static void Pay(MarketDef p_MarketDef)
    {
    	// Platforms other than these four do nothing here, and the caller gets no toast or
    	// callback about it.
    	if(GameSetting.gameManager.platformType == PlatformType.Hero)
	    {
	    	HeroPay(p_MarketDef);
	    }
	    else if(GameSetting.gameManager.platformType == PlatformType.UC)
	    {
	        UCPay(p_MarketDef);
	    }
	    else if(GameSetting.gameManager.platformType == PlatformType.Baidu)
	    {
	        BaiduPay(p_MarketDef);
	    }
	    else if(GameSetting.gameManager.platformType == PlatformType.HuaWei)
	    {
	        HuaweiPay(p_MarketDef);
	    }
    }
    #endregion


    #region HeroPay
    private static void HeroPay(MarketDef p_MarketDef) 
    {
        AndroidJavaObject jo =null;
        // Stops with a toast before any price or pay ID work if the Java object is not ready yet.
        if(GameSetting.uiManager.androidAdListener.jo == null)
        {
        	UIManager.toastText("模块初始化未完成");
        	return;
        }
        jo = GameSetting.uiManager.androidAdListener.jo; 

	    // buyCost is multiplied by 100 and sent as an integer string, e.g. buyCost 6 gives "600";
	    // DebugMode replaces it with 1.
	    int l_BuyCost = p_MarketDef.buyCost*100;
	
		if(GameSetting.gameManager.DebugMode == true)
	    {
	        l_BuyCost = 1;  
	    }
	    
	    // Each listed marketID maps to a fixed pay ID string; the initial value only stands until
	    // the chain below assigns one.
	    string payID = "101";
	    if(p_MarketDef.marketID == EnumType.MarketID.Market0)
	    {
	        payID = "101";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market1)
	    {
	        payID = "102";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market2)
	    {
	        payID = "103";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market3)
	    {
	        payID = "104";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market4)
	    {
	        payID = "105";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market5)
	    {
	        payID = "106";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market6)
	    {
	        payID = "107";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market21)
	    {
	        payID = "1031";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market31)
	    {
	        payID = "1041";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market41)
	    {
	        payID = "1051";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market51)
	    {
	        payID = "1061";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market61)
	    {
	        payID = "1071";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market7)
	    {
	        payID = "108";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market8)
	    {
	        payID = "109";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.Market9)
	    {
	        payID = "110";
	    }
	    else if(p_MarketDef.marketID == EnumType.MarketID.MarketA)
	    {
	        payID = "2001";
	    }
	    else 
	    {
	        // Any marketID not in the chain clears AppStore.currentPaymentID and sends nothing to
	        // Java.
	        AppStore.currentPaymentID = string.Empty;
	        return;
	    }

        jo.Call( "runOnUiThread",new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroPay")) {
                    string status = jc.CallStatic<string>("HeroRealPay",
                                              payID,
                                              p_MarketDef.iconTitle,
                                              l_BuyCost.ToString(),
                                              PlayerData.playerName);
                }
            }));
    }
    #endregion

     #region UC 
    private static void UCInitSDK()
    {
	    if(isInit)
	    {
		    return;
	    }
	
	    isInit = true;
		string appID = "YOUR_UC_APP_ID"; 
	    string appKey = "YOUR_UC_APP_KEY";
		System.Collections.Generic.Dictionary<string,string> data = new System.Collections.Generic.Dictionary<string,string>();
		data.Add(SDKUnityProtocolKeys.APP_ID,appID);
		data.Add(SDKUnityProtocolKeys.APP_KEY,appKey);
		// The SDK receives the app ID and key as one JSON object string keyed by
		// SDKUnityProtocolKeys names.
		string input = UCMiniJSON.Json.Serialize(data);

        //初始化SDK,只有执行了sdk初始化，sdk才能正常工作.
        SDKUnityCore.init (input);
    }

    private static void BaiduPay(MarketDef p_MarketDef)
    {
        AndroidJavaObject jo =null;
        if(GameSetting.uiManager.androidAdListener.jo == null)
        {
        	UIManager.toastText("模块初始化未完成");
            return;
        }
        jo = GameSetting.uiManager.androidAdListener.jo; 

        // Unlike HeroPay, the price goes as buyCost's plain ToString, e.g. 6 gives "6", or "0.01"
        // in DebugMode.
        string l_BuyCost = p_MarketDef.buyCost.ToString();
        
        if(GameSetting.gameManager.DebugMode == true)
        {
            l_BuyCost = "0.01";  
        }
        // Baidu IDs differ from Hero IDs for the same marketID, and the initial value is replaced
        // in every branch that goes on to pay.
        string payID = "39401";
        if(p_MarketDef.marketID == EnumType.MarketID.Market0)
        {
            payID = "39401";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market1)
        {
            payID = "39402";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market2)
        {
            payID = "39404";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market3)
        {
            payID = "39406";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market4)
        {
            payID = "39408";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market5)
        {
            payID = "39410";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market6)
        {
            payID = "39412";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market21)
        {
            payID = "39403";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market31)
        {
            payID = "39405";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market41)
        {
            payID = "39407";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market51)
        {
            payID = "39409";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market61)
        {
            payID = "39411";
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market7)
        {
            // Market7 and Market8 end here without sending a payment and without clearing
            // AppStore.currentPaymentID, unlike the final else.
            return;
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market8)
        {
            return;
        }
        else if(p_MarketDef.marketID == EnumType.MarketID.Market9)
        {
            payID = "39414";
        }
        else 
        {
            AppStore.currentPaymentID = string.Empty;
            return;
        }
        // payID and the price string are fixed before posting, while p_MarketDef fields and
        // zfCommonState are read only when the UI thread runs the lambda.
        jo.Call( "runOnUiThread",new AndroidJavaRunnable(() =>
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.Smeltery.HeroVillage.BaiduSDK"))
            {
                jc.CallStatic("BaiduPay",payID,
                                        p_MarketDef.titleText,
                                        l_BuyCost,
                                        CommonUIManager.zfCommonState);
            }
        }));
    }

    private static void HuaweiPay(MarketDef p_MarketDef)
    {
        AndroidJavaObject jo =null;
        currentHuaWeiMarktet = p_MarketDef;
        if(GameSetting.uiManager.androidAdListener.jo == null)
        {
            UIManager.toastText("模块初始化未完成");
            return;
        }
        jo = GameSetting.uiManager.androidAdListener.jo;

        
        // Prices get a two-decimal form here, e.g. buyCost 6 becomes "6.00"; DebugMode sends
        // "0.01" instead and skips the suffix step.
        string l_BuyCost = p_MarketDef.buyCost.ToString();
        
        if(GameSetting.gameManager.DebugMode == true)
        {
            l_BuyCost = "0.01";
        }else
        {
            l_BuyCost += ".00";
        }
        jo.Call("runOnUiThread",new AndroidJavaRunnable(()=>
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.Smeltery.HeroVillage.HWSDK"))
            {
                // No pay ID is sent on this path; Java identifies the product only by titleText
                // and shuoming.
                jc.CallStatic("HuaWeiPay",p_MarketDef.titleText,
                                        p_MarketDef.shuoming,
                                        l_BuyCost);
            }
        }));
        // The wait dialog opens right after the runnable is posted, without waiting for the Java
        // call; MarketPrefabLogic.WaitEventFail and 10 are passed to ShowCommonConfirmUI3 as they
        // stand.
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("pleaseWait"),MarketPrefabLogic.WaitEventFail,10);
    }
        

    private static void UCPay(MarketDef p_MarketDef)
    {
        //要购买的游戏道具，此Demo以1块钱开发者币为例.游戏应该根据用户所购买的东西动态计算其价格.
        // PAY_CODE（paycode） 是整个UC SDK自2013年1月1日开始启用的一个唯一的识别支付方式的支付代码，请与运营人员确认后再行填写。
        string appName = "unity demo";
        //10位数的时间戳
        string timestamp = GetTimeStamp();
        // 非空，并且长度为10位。 商户订单号，此参数非常重要，将会在notify_url返回给游戏的服务器端。
        //您需要记录或标记它，与购买者以及您内部的订单做对应.一般推荐直接搜集相关业务参数，再拼装成xml格式后再加密,
        //比如按照以下格式拼接明文：p_Uname, p_Money, p_RoleLevel, p_RoleName, p_ServerName等.
        //然后您可以将内部订单号与其关联.再存储到服务器数据库中.接收服务器异步通知时，再解密处理即可.
        string notifyURLString = "";
        string amount = "1";
        // The "1" default is always overwritten by buyCost here; DebugMode then replaces it with
        // "0.01".
        amount = p_MarketDef.buyCost.ToString();
        if(GameSetting.gameManager.DebugMode == true)
        {
            amount = "0.01";
        }
        System.Collections.Generic.Dictionary<string,string> data = new System.Collections.Generic.Dictionary<string,string>();
		// The seconds timestamp doubles as the order ID, so two payments started within the same
		// second carry the same CP_ORDER_ID.
		data.Add(SDKUnityProtocolKeys.CP_ORDER_ID,timestamp);
		data.Add(SDKUnityProtocolKeys.APP_NAME,appName);
		data.Add(SDKUnityProtocolKeys.PRODUCT_NAME,p_MarketDef.titleText);
		data.Add(SDKUnityProtocolKeys.AMOUNT,amount);
		data.Add(SDKUnityProtocolKeys.NOTIFY_URL,notifyURLString);
        data.Add(SDKUnityProtocolKeys.PAY_CODE,mPayCode);
		string input = UCMiniJSON.Json.Serialize(data);

        //执行充值,接收充值结果的事件在core.h中.
        SDKUnityCore.pay(input);
    }
    /// <summary>
    /// Looks up the MarketDef whose titleText equals p_Name, taking the first match in
    /// MarketConfig.defs iteration order; an unknown name returns silently with no reward.
    /// </summary>
    public static void UCPaySuccessLogic(string p_Name)
    {
        MarketDef l_MarketDef = null;
        foreach(MarketDef tmpMarketDef in MarketConfig.defs.Values)
        {
            if(tmpMarketDef.titleText == p_Name)
            {
                l_MarketDef = tmpMarketDef;
                break;
            }
        }
        if(l_MarketDef == null)
        {
            return;
        }
        // appLogic is checked only after GetAppstore has run; if it is still null, no success
        // handler is called.
        AppStore.GetAppstore();
        if(AppStore.appLogic == null)
        {
            return;
        }
        // Matching compares the enum value's name text, so renaming a MarketID value stops its
        // branch from matching; marketIDs not listed, such as MarketA, grant nothing.
        if(l_MarketDef.marketID.ToString() == "Market0")
        {
            AppStore.appLogic.SuccessBuyGem0();
        }else if(l_MarketDef.marketID.ToString() == "Market1")
        {
            AppStore.appLogic.SuccessBuyGem1();
        }else if(l_MarketDef.marketID.ToString() == "Market2")
        {
            AppStore.appLogic.SuccessBuyGem2();
        }else if(l_MarketDef.marketID.ToString() == "Market21")
        {
            AppStore.appLogic.SuccessBuyGem21();
        }else if(l_MarketDef.marketID.ToString() == "Market3")
        {
            AppStore.appLogic.SuccessBuyGem3();
        }else if(l_MarketDef.marketID.ToString() == "Market31")
        {
            AppStore.appLogic.SuccessBuyGem31();
        }else if(l_MarketDef.marketID.ToString() == "Market4")
        {
            AppStore.appLogic.SuccessBuyGem4();
        }else if(l_MarketDef.marketID.ToString() == "Market41")
        {
            AppStore.appLogic.SuccessBuyGem41();
        }else if(l_MarketDef.marketID.ToString() == "Market5")
        {
            AppStore.appLogic.SuccessBuyGem5();
        }else if(l_MarketDef.marketID.ToString() == "Market51")
        {
            AppStore.appLogic.SuccessBuyGem51();
        }else if(l_MarketDef.marketID.ToString() == "Market6")
        {
            AppStore.appLogic.SuccessBuyGem6();
        }else if(l_MarketDef.marketID.ToString() == "Market61")
        {
            AppStore.appLogic.SuccessBuyGem61();
        }else if(l_MarketDef.marketID.ToString() == "Market7")
        {
            AppStore.appLogic.SuccessBuyGem7();
        }else if(l_MarketDef.marketID.ToString() == "Market8")
        {
            AppStore.appLogic.SuccessBuyGem8();
        }else if(l_MarketDef.marketID.ToString() == "Market9")
        {
            AppStore.appLogic.SuccessBuyGem9();
        }else
        {
        }
    }
    /// <summary>
    /// Returns whole seconds since the Unix epoch in UTC as a decimal string; Convert.ToInt64
    /// rounds to the nearest integer with ties to even, e.g. 100.5 gives "100" and 100.6 gives
    /// "101".
    /// </summary>
    public static string GetTimeStamp()
    {  
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);  
        return Convert.ToInt64 (ts.TotalSeconds).ToString();  
    }  
    #endregion
}
