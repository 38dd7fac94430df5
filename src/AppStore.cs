/*
 * Connects the game to native store, ad and platform code and turns completed payments into
 * in-game rewards. Native functions are imported from the app binary itself, and the one-string
 * instance methods, which nothing in this class calls, store order numbers, market types and
 * device details in static fields and PlayerPrefs. A paid order reaches a SuccessBuyGem method
 * either directly from a platform handler or through VerifyOrderIsSuccess, which reads the stored
 * market type and skips orders already in the PlayerPrefs success list. Each grant updates player
 * data, closes the waiting dialog if one is open, shows a FinishLogic confirmation and reports the
 * purchase through SendHDCPayInfo.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AppStore : MonoBehaviour
{
	[HideInInspector]
	public GameObject buyfail;
	[HideInInspector]
	public GameObject buysuccess;
	[HideInInspector]
	public GameObject NetFail;
	[HideInInspector]
	public GameObject ReOver;
	
	/// <summary>
	/// Holds whatever string SendLoginID last received. It starts empty until that method runs.
	/// </summary>
	public	static string loginID = string.Empty;
	
	/// <summary>
	/// Read by PaymentLogic, which recognises only "Market0" through "Market6". Null or empty makes
	/// PaymentLogic return without reporting anything.
	/// </summary>
	public static string currentPaymentID;
	
	
	/// <summary>
	/// In-memory copy of the last order number. It is mirrored in PlayerPrefs under
	/// currentOrderNumberKey, so VerifyOrderIsSuccess can recover it when this static is empty, for
	/// example after a restart.
	/// </summary>
	public static string currentOrderNumber = string.Empty;
	public static string currentOrderNumberKey = "currentOrderNumberKeyKey";
	
	/// <summary>
	/// Pending-order list kept in PlayerPrefs. The count lives under beforeBuyWaitCountKey, and
	/// entry N is stored under N followed by beforeBuyWaitOrderKey, numbered from 1.
	/// </summary>
	public static string beforeBuyWaitCountKey = "beforeBuyWaitCount";
	public static string beforeBuyWaitOrderKey = "beforeBuyWaitOrder";
	
	/// <summary>
	/// Redeemed-order list, using the same 1-based key scheme as the pending list. OrderSuccess
	/// appends to it and CheckOderIsBeforeSuccess scans it to block a second reward for the same
	/// order.
	/// </summary>
	public static string beforeBuySuccessCountKey = "beforeSuccessBuyCount";
	public static string beforeBuySuccessOrderKey = "beforeBuySuccessOrder";
	
	public static int specialParam1 = 0;
	public static int specialParam2 = 0;
	public static int specialParam3 = 0;
	public static int specialParam4 = 0;
	public static int specialParam5 = 0;

    /// <summary>
    /// Three ad-playback flags that CheckAdPlayState clears together.
    /// </summary>
    public static bool yomobIsPlay = false;
    public static bool onewayIsPlay = false;
    public static bool applovinIsPlay = false;
    /// <summary>
    /// Set true by SendCurrentMarketType and by every SuccessBuyGem method. CancelBuyGem shows its
    /// cancel message only while this is false.
    /// </summary>
    public static bool thisPayIsBuy = false;

    /// <summary>
    /// Static so the runnable queued in SendHDCPayInfo can read it. That runnable reads the field
    /// when it runs, not when it is queued, so a later SendHDCPayInfo call that replaces the value
    /// first changes what gets reported.
    /// </summary>
    private static MarketDef sendHdcPayMarketDef = null;
    /// <summary>
    /// Resets the three flags only once all of them are true. If any one is still false, all three
    /// keep their values.
    /// </summary>
    public static void CheckAdPlayState()
    {
        if (yomobIsPlay && onewayIsPlay && applovinIsPlay)
        {
            yomobIsPlay = false;
            onewayIsPlay = false;
            applovinIsPlay = false;
        }        
    }
    /// <summary>
    /// The "__Internal" library name binds these declarations to functions linked statically into
    /// the app binary rather than loaded from a separate library.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "CanPurchase")]
    public static extern bool CanPurchase();


    /// <summary>
    /// Besides the product id, each buy call passes an object name, a function name and a value
    /// name to the native side.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "BuySomething")]
    public static extern void BuySomething(string PID, string ObjName, string FunName, string ValName);
    [DllImport("__Internal", EntryPoint = "BuySomethingNew")]
    public static extern void BuySomethingNew(string PID, string ObjName, string FunName, string ValName);
    



    /// <summary>
    /// All four amounts cross the native boundary as strings, not numbers.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "DidSendBuyInfo")]
    public static extern void DidSendBuyInfo(string orderAmount,string currency,string charge,string donate);

    //恢复购买
    [DllImport("__Internal", EntryPoint = "RestoreBuy")]
    public static extern void RestoreBuy();

    //结束游戏	
    [DllImport("__Internal", EntryPoint = "DidFinish")]
    public static extern void DidFinish();

    [DllImport("__Internal", EntryPoint = "DidGetLanguage")]
    public static extern void DidGetLanguage();

    [DllImport("__Internal", EntryPoint = "DidGetWebTime")]
    public static extern void DidGetWebTime();

    [DllImport("__Internal", EntryPoint = "DidLogout")]
    public static extern void DidLogout();

    [DllImport("__Internal", EntryPoint = "DidGetTestInt")]
    public static extern int DidGetTestInt(string p_SpecialState);

    [DllImport("__Internal", EntryPoint = "DidGetTestString")]
    public static extern string DidGetTestString(string p_SpecialState);

    [DllImport("__Internal", EntryPoint = "DidLoginHDC")]
    public static extern void DidLoginHDC(string p_LoginState, string p_RegisterTime, string p_PlayerID, string p_PlayerName, string p_PlayerLevel);
	
	
	/// <summary>
	/// Market type of the purchase in progress, persisted under CurrentMarketTypeKey.
	/// VerifyOrderIsSuccess uses it to choose which SuccessBuyGem method to run and clears the
	/// static afterwards.
	/// </summary>
	public static string CurrentMarketType  = string.Empty;
	public static string CurrentMarketTypeKey = "CurrentMarketTypeKey";
    
    /// <summary>
    /// Normalised by SendPhoneID: a final '0' becomes '1' and the whole string is lower-cased.
    /// </summary>
    public static string PhoneBounsID = string.Empty;
    /// <summary>
    /// Empty until SendPhoneNumber runs, then either "phone" or "error". Both values are longer
    /// than two characters, so the first result is never replaced.
    /// </summary>
    public static string IsPhoneState = string.Empty;

    /// <summary>
    /// One-shot reward callback for a video ad. AdSuccessLogic invokes it and then sets it to null,
    /// so each assignment pays out at most once.
    /// </summary>
    public static UIEventListener.VoidDelegate VideoAdSuccessEvent;

    /// <summary>
    /// Cached instance used by the static path, filled in by GetAppstore.
    /// </summary>
    public static AppStore appLogic;
    /// <summary>
    /// Polls every frame for a pending ad reward. In the editor, or after the no-ad purchase sets
    /// buyNoAD to 1, the reward is granted at once without showing an ad.
    /// </summary>
    public void Update()
    {
        if (VideoAdSuccessEvent != null)
        { 
            if (Application.isEditor || PlayerPrefs.GetInt("buyNoAD") == 1)
            {
                // VideoAdSuccess leads to AdSuccessLogic, which clears the event, so this branch
                // stops firing once the reward has been handed out.
                VideoAdSuccess();
                if (Application.isEditor)
                {
                    GameSetting.uiManager.TanChuTip("PC测试环境。不用实际看广告", "normal");
                }
            }
        }
    }
	/// <summary>
	/// Has an effect only when the UI manager exists and debug messages are on. It then adds the
	/// web time state and the received language to the on-screen debug list.
	/// </summary>
	public void SendLanguage(string p_Language)
    {
		if(GameSetting.uiManager != null && GameSetting.uiManager.ShowDebugMessage)
        {
            GameSetting.uiManager.AddOnguiList("webTimeState", GameManager.m_WebTimeState);
            GameSetting.uiManager.AddOnguiList("languageIos", p_Language);
			GameSetting.uiManager.TanChuTip("目标语言为{"+p_Language+"}", "normal");
		}
	}
	
	/// <summary>
	/// Passes the received string, despite the parameter name, straight to
	/// GameManager.GetIosWebTime.
	/// </summary>
	public void SendWebTime(string p_Language)
    {
        GameManager.GetIosWebTime(p_Language);
	}
    
    public void SendLoginID(string p_LoginID)
    {
        loginID = p_LoginID;
    }

    /// <summary>
    /// Success and failure share PaymentLogic. A failure reports only the payment start, while a
    /// success reports both start and completion.
    /// </summary>
    public void PaymentSuccess(string p_OrderID)
    {
        PaymentLogic(p_OrderID, true);
    }

    public void PaymentFailure(string p_OrderID)
    {
        PaymentLogic(p_OrderID, false);
    }
    /// <summary>
    /// Looks up the price of the current product and sends it to ReYunTrack as a CNY payment. For
    /// example, currentPaymentID "Market3" reads buyCost from definition 5, and that value is
    /// reported for p_OrderID.
    /// </summary>
    private void PaymentLogic(string p_OrderID, bool l_NeedSendSuccess)
    {
        float l_BuyRMB = 0;

        // Without a current payment id there is no price to report, so nothing is sent.
        if (string.IsNullOrEmpty(currentPaymentID))
        {
            return;
        }
        // Fixed mapping from payment id to MarketConfig definition: Market0 to Market6 use
        // definitions 1, 2, 3, 5, 7, 9 and 11.
        if (currentPaymentID == "Market0")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(1);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market1")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(2);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market2")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(3);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market3")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(5);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market4")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(7);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market5")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(9);
            l_BuyRMB = l_Market.buyCost;
        }
        else if (currentPaymentID == "Market6")
        {
            MarketDef l_Market = MarketConfig.GetDefinition(11);
            l_BuyRMB = l_Market.buyCost;
        }
        else
        {
            // Unrecognised payment ids return here, so neither tracking call is made.
            return;
        }

        // The start event is always sent before the success event, and both use the same order id
        // and amount.
        ReYunTrack.Instance.Track_SetPaymentStart(p_OrderID,"苹果官方","CNY",l_BuyRMB);
        if (l_NeedSendSuccess)
        {
            ReYunTrack.Instance.Track_SetPayment(p_OrderID, "苹果官方", "CNY", l_BuyRMB);
        }
    }
	/// <summary>
	/// Removes the payment waiting mask, found by its instantiated clone name. GameObject.Find only
	/// returns active objects, so an inactive mask is left in place.
	/// </summary>
	private void GoOn()
    {
		GameObject l_MaskObj = null;
		l_MaskObj = GameObject.Find("paymoneywaittingmask(Clone)");
		if(l_MaskObj != null)
        {
			GameObject.Destroy(l_MaskObj);
		}
	}
	private void GoOnSuccess()
    {
	}
	private void GoOnFail()
    {
		GameSetting.uiManager.TanChuTip("GoOnFail", "normal");
	}
	/// <summary>
	/// Each of the GoSK* handlers shows the localized text stored under its own key and closes the
	/// common3 dialog. This handler and the other Unknown, ClientInvalid, Cancelled, Invalid and
	/// NotAllowed handlers pass true as the first argument, while ProductNotAvailable and GoElse
	/// pass false.
	/// </summary>
	private void GoSKErrorUnknown()
    {

		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorUnknown");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");

        GameSetting.uiManager.commonUIManager.FinishCommon3(true,null);
    }
	private void GoSKErrorClientInvalid()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorClientInvalid");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");

		
		GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
	}
	private void GoSKErrorPaymentCancelled()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorPaymentCancelled");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");
		
		GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
	}
	private void GoSKErrorPaymentInvalid()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorPaymentInvalid");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");
		
		GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
	}
	private void GoSKErrorPaymentNotAllowed()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorPaymentNotAllowed");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");
		
		GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
	}
	private void GoSKErrorStoreProductNotAvailable()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoSKErrorStoreProductNotAvailable");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");
		
		GameSetting.uiManager.commonUIManager.FinishCommon3(false, null);
	}
	private void GoElse()
    {
		string l_StateString = LanguageConfig.GetLanguageDefText("GoElseError");
		GameSetting.uiManager.TanChuTip(l_StateString, "normal");
		
		GameSetting.uiManager.commonUIManager.FinishCommon3(false, null);
	}
	private void GoOnRestore()
    {
		GameSetting.uiManager.TanChuTip("GoOnRestore", "normal");
	}

	private void CheckNet()
    {
	}

	/// <summary>
	/// Shows the received message and adds 7 gems.
	/// </summary>
	private void TestSuccess(string msg)
    {
        GameSetting.uiManager.TanChuTip("msg:" + msg, "normal");
		PlayerData.AddGem(7);
	}
	
	/// <summary>
	/// Records a new order number in three places: the static, the current-order PlayerPrefs key
	/// and the pending list. Example: with a pending count of 2 and str "X", the count becomes 3
	/// and key "3beforeBuyWaitOrder" is set to "X".
	/// </summary>
	private void SendOrderNumber(string str)
    {
        currentOrderNumber = str;
        PlayerPrefs.SetString(currentOrderNumberKey, str);
        int l_Temp = PlayerPrefs.GetInt(beforeBuyWaitCountKey);
        PlayerPrefs.SetInt(beforeBuyWaitCountKey, l_Temp + 1);
        PlayerPrefs.SetString((l_Temp + 1).ToString() + beforeBuyWaitOrderKey, str);      
    }

    /// <summary>
    /// Asks the Android side to verify currentOrderNumber, running on its UI thread. It assumes the
    /// listener's jo object already exists, because unlike the cancel paths it does not check it
    /// for null.
    /// </summary>
    public static void StartVerifyOrder()
    {
        AndroidJavaObject jo = GameSetting.uiManager.androidAdListener.jo;
        jo.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            jo.Call<string>("StartVerifyOrder", currentOrderNumber);
        }));
    }
	
	/// <summary>
	/// Marks the current payment as a purchase and persists the market type, so verification can
	/// still find it if the static is lost.
	/// </summary>
	private void SendCurrentMarketType(string p_Str)
    {
        thisPayIsBuy = true;
		CurrentMarketType = p_Str;
        PlayerPrefs.SetString(CurrentMarketTypeKey, CurrentMarketType);
	}
    /// <summary>
    /// Example: "ABC0" becomes "ABC1" and then "abc1"; "Xyz9" only becomes "xyz9". An empty string
    /// throws on the index and a null throws on Length; in both cases the empty catch leaves
    /// PhoneBounsID holding exactly what was passed in.
    /// </summary>
    public static void SendPhoneID(string p_Str)
    {
        try
        {
            PhoneBounsID = p_Str;

            if (PhoneBounsID[PhoneBounsID.Length - 1] == '0')
            {
                PhoneBounsID = PhoneBounsID.Remove((PhoneBounsID.Length- 1));
                // Removing the last character and then inserting at the new length amounts to
                // replacing the final '0' with '1'.
                PhoneBounsID = PhoneBounsID.Insert(PhoneBounsID.Length, "1");
            }
            PhoneBounsID = PhoneBounsID.ToLower();
        }
        catch
        {           
        }
    }

    /// <summary>
    /// Classifies the device string only once. Null, empty or one-character input sets "error";
    /// otherwise the state is "phone" unless the string contains "intel" or "amd".
    /// </summary>
    private void SendPhoneNumber(string p_Str)
    {
        // Any earlier result, "phone" or "error", is longer than two characters, so every later
        // call returns here.
        if(!string.IsNullOrEmpty(IsPhoneState) && IsPhoneState.Length > 2)
        {
            return;
        }

        if (string.IsNullOrEmpty(p_Str) || p_Str.Length < 2)
        {
            IsPhoneState = "error";
            return;
        }
        IsPhoneState = "phone";
        // IndexOf with a string argument uses a culture-sensitive, case-sensitive match, so
        // "Intel" or "AMD" in capitals do not trigger "error".
        if (p_Str.IndexOf("intel") >= 0 || p_Str.IndexOf("amd") >= 0 || p_Str.IndexOf("amd") >= 0)
        {
            IsPhoneState = "error";            
        }
    }
	
	/// <summary>
	/// Grants the reward for the current order after native verification. It restores the market
	/// type and order number from PlayerPrefs when the statics are empty, refuses orders that are
	/// empty or already redeemed, then runs the matching SuccessBuyGem method followed by
	/// OrderSuccess.
	/// </summary>
	private void VerifyOrderIsSuccess()
    {
        if (string.IsNullOrEmpty(CurrentMarketType) || CurrentMarketType.Length == 0)
        {
            CurrentMarketType = PlayerPrefs.GetString(CurrentMarketTypeKey);
        }

        if (string.IsNullOrEmpty(currentOrderNumber) || currentOrderNumber.Length == 0)
        {
            currentOrderNumber = PlayerPrefs.GetString(currentOrderNumberKey);
        }

        // Returns before any grant, which also leaves CurrentMarketType uncleared for empty or
        // duplicate orders.
        if (CheckOderIsBeforeSuccess(currentOrderNumber))
        {
            return;
        }
        // For a recognised type, the reward is granted first and the order is recorded second. If
        // a grant method throws, the order is not added to the success list.
        if (CurrentMarketType == "SuccessBuyGem0")
        {
            SuccessBuyGem0();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem1")
        {
            SuccessBuyGem1();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem2")
        {
            SuccessBuyGem2();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem21")
        {
            SuccessBuyGem21();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem3")
        {
            SuccessBuyGem3();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem31")
        {
            SuccessBuyGem31();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem4")
        {
            SuccessBuyGem4();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem41")
        {
            SuccessBuyGem41();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem5")
        {
            SuccessBuyGem5();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem51")
        {
            SuccessBuyGem51();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem6")
        {
            SuccessBuyGem6();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem61")
        {
            SuccessBuyGem61();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem7")
        {
            SuccessBuyGem7();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem8")
        {
            SuccessBuyGem8();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGem9")
        {
            SuccessBuyGem9();
            OrderSuccess();
        }
        else if (CurrentMarketType == "SuccessBuyGemA")
        {
            SuccessBuyGemA();
            OrderSuccess();
        }
        else
        {
            // An unknown type shows a toast and grants nothing. OrderSuccess does not run, so both
            // PlayerPrefs keys keep their values.
            UIManager.toastText("无法识别的订单:"+ CurrentMarketType);
        }
        // Only the static is cleared here; clearing the persisted type is left to OrderSuccess.
        CurrentMarketType = string.Empty;
    }

    /// <summary>
    /// Returns true when the order is empty, which blocks any reward, or when it matches an entry
    /// in the success list. Example: with a success count of 2, it compares against keys
    /// "1beforeBuySuccessOrder" and "2beforeBuySuccessOrder".
    /// </summary>
    private bool CheckOderIsBeforeSuccess(string p_Order)
    {
        if (string.IsNullOrEmpty(p_Order) || p_Order.Length == 0)
        {
            return true;
        }

        int l_SuccessCount = PlayerPrefs.GetInt(beforeBuySuccessCountKey);

        for(int i =0;i< l_SuccessCount;++i)
        {
            if (PlayerPrefs.GetString((i + 1).ToString() + beforeBuySuccessOrderKey) == p_Order)
            {
                UIManager.toastText("发现已经兑换过的订单:" + p_Order);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the persisted current order, not the static copy, to the success list. It then empties
    /// both persisted keys, so a restart does not verify the same order again.
    /// </summary>
    private void OrderSuccess()
    {
        int l_Count = PlayerPrefs.GetInt(beforeBuySuccessCountKey);
        PlayerPrefs.SetInt(beforeBuySuccessCountKey, l_Count + 1);
        PlayerPrefs.SetString((l_Count + 1).ToString() + beforeBuySuccessOrderKey, PlayerPrefs.GetString(currentOrderNumberKey));
        PlayerPrefs.SetString(CurrentMarketTypeKey, string.Empty);
        PlayerPrefs.SetString(currentOrderNumberKey, string.Empty);
    }

    /// <summary>
    /// Shows the retry prompt. If the common3 waiting dialog is open, it is closed first and the
    /// prompt is chained as its completion callback.
    /// </summary>
    private void OrderFailure()
    {
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, OrderFailureLogic);
        }
        else
        {
            OrderFailureLogic(null);
        }
    }
    /// <summary>
    /// Takes a button parameter so it can be passed as a dialog callback. OrderFailureLogic2 shows
    /// the same prompt without parameters so it can serve as a timer callback.
    /// </summary>
    private static void OrderFailureLogic(GameObject button)
    {
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(LanguageConfig.GetLanguageDefText("OrderFailureText"), NewStartVerifyOrder, ClickExitLogic, "VerifyOrder");
    }

    private static void OrderFailureLogic2()
    {
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(LanguageConfig.GetLanguageDefText("OrderFailureText"), NewStartVerifyOrder, ClickExitLogic, "VerifyOrder");   
    }

    /// <summary>
    /// Starts verification again and shows the waiting dialog, with WaitEventFail as its callback
    /// and 10 passed along.
    /// </summary>
    public static void NewStartVerifyOrder(GameObject p_Obj)
    {
        StartVerifyOrder();
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("OrderFailureButtonText"), WaitEventFail, 10);
    }

    private static void ClickExitLogic(GameObject p_Obj)
        {
            GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
        }

    /// <summary>
    /// Closes the waiting dialog and reopens the retry prompt 0.5 later. Together with
    /// NewStartVerifyOrder this repeats retry and wait until the player chooses exit.
    /// </summary>
    public static void WaitEventFail(GameObject button)
    {
        GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
        TimerEventManager.AddEventTimer(0.50f, OrderFailureLogic2);
    }

    /// <summary>
    /// Adds 10000 money and shows a fixed tip; it sets no flags and records no order.
    /// </summary>
    private void SuccessBuyGemX()
    {
        GameSetting.uiManager.TanChuTip("SuccessBuyGemX", "normal");
        PlayerData.AddMoney(10000);
    }
	
	/// <summary>
	/// Acts only when no purchase has been marked in this session. It then shows a cancel message
	/// and reports the stored order id to the Android side with a status of 1; SendHDCPayInfo sends
	/// 0 for a completed payment.
	/// </summary>
	private void CancelBuyGem()
    {
        if (!thisPayIsBuy)
        {

            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2("支付已取消", null);
            try
            {
                AndroidJavaObject jo = null;
                // The return exits before anything is queued, so without the Android object only
                // the toast appears.
                if (GameSetting.uiManager.androidAdListener.jo == null)
                {
                    UIManager.toastText("模块初始化未完成");
                    return;
                }
                jo = GameSetting.uiManager.androidAdListener.jo;
                jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass outerJc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroHDC"))
                    {
                        outerJc.CallStatic("HDCOrderComplete", PlayerPrefs.GetString(MarketPrefabLogic.HDCOrderID), 1);
                    }
                }));
            }
            catch (System.Exception)
            {
                Debug.LogError("传递购买参数出错");
            }// Android平台关联报错
        }

    }

    /// <summary>
    /// Reports a completed purchase to the Android side as two UI-thread calls: order completion
    /// with status 0, then gold obtained with price, gem amount, player name and highest hero
    /// level. The second call is queued only if a market definition is found.
    /// </summary>
    private static void SendHDCPayInfo(EnumType.MarketID p_BuyID)
    {
        try
        {
            AndroidJavaObject jo = null;
            // The MarketID enum's numeric value is used directly as the MarketConfig definition
            // id.
            sendHdcPayMarketDef = MarketConfig.GetDefinition((int)p_BuyID);
            if (GameSetting.uiManager.androidAdListener.jo == null)
            {
                UIManager.toastText("模块初始化未完成");
                return;
            }
            jo = GameSetting.uiManager.androidAdListener.jo;
            jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass outerJc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroHDC"))
                {
                    outerJc.CallStatic("HDCOrderComplete", PlayerPrefs.GetString(MarketPrefabLogic.HDCOrderID), 0);

                }
            }));
            // When the definition lookup returns null, only the order-completion call is queued.
            if (sendHdcPayMarketDef != null)
            {
                jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    using (AndroidJavaClass outerJc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroHDC"))
                    {
                        outerJc.CallStatic("HDCGoldObtain", sendHdcPayMarketDef.buyCost, MarketPrefabLogic.GetMarketGem(sendHdcPayMarketDef), PlayerData.playerName, GameSetting.gameManager.GetHeroMaxLevelInt());
                    }
                }));
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("传递购买参数出错");
        }// Android平台关联报错
    }

    /// <summary>
    /// Shows the pattern every grant method follows. It adds the reward, sets a one-time flag,
    /// removes the offer from the market, saves, and shows the FinishLogic confirmation. When the
    /// common3 dialog is open, the confirmation runs only after that dialog closes. The method then
    /// counts the payment and reports it. This pack gives 30 gems and 10000 money.
    /// </summary>
    public void SuccessBuyGem0()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(30);
        PlayerData.AddMoney(10000);
        PlayerPrefs.SetInt("SuccessBuyGem0", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market0);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic0);
        }
        else
        {
            FinishLogic0(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market0);
        SendHDCPayInfo(EnumType.MarketID.Market0);
    }

    /// <summary>
    /// Builds the confirmation text from the definition's title followed by the localized
    /// MarketLogicText3 suffix. Each FinishLogic uses its own fixed definition id; this one uses id
    /// 1.
    /// </summary>
    public static void FinishLogic0(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(1);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }
    /// <summary>
    /// A repeatable pack: it adds 30 gems and, unlike the one-time packs, sets no flag and does not
    /// remove the offer.
    /// </summary>
    public void SuccessBuyGem1()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(30);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic1);
        }
        else
        {
            FinishLogic1(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market1);
        SendHDCPayInfo(EnumType.MarketID.Market1);
    }
    
    static public void FinishLogic1(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(2);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Repeatable pack of 75 gems.
    /// </summary>
    public void SuccessBuyGem2()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(75);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic2);
        }
        else
        {
            FinishLogic2(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market2);
        SendHDCPayInfo(EnumType.MarketID.Market2);
    }

    static public void FinishLogic2(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(3);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time pack with 75 gems. It also sets the library save key, unlock state 1 for accessory
    /// 80016 and the "build" state for the accessory building, all in PlayerPrefs, before saving.
    /// </summary>
    public void SuccessBuyGem21()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem21", 1);
        PlayerData.AddGem(75);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market21);
        PlayerPrefs.SetInt(GameButton.SAVEKEY_LIBRARY, 1);
        PlayerPrefs.SetInt("80016" + ItemConfig.AccessoryState_SaveKey, 1);
        PlayerPrefs.SetString("buildingDataStateaccessoryLock", "build");

        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic21);
        }
        else
        {
            FinishLogic21(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market21);
        SendHDCPayInfo(EnumType.MarketID.Market21);
    }

    static public void FinishLogic21(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(4);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Repeatable pack of 190 gems; its confirmation uses definition 6.
    /// </summary>
    public void SuccessBuyGem3()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(190);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic3);
        }
        else
        {
            FinishLogic3(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market3);
        SendHDCPayInfo(EnumType.MarketID.Market3);
    }

    static public void FinishLogic3(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(6);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }
    
    /// <summary>
    /// One-time pack of 190 gems plus item 80019. The save runs before the offer is removed from
    /// the market.
    /// </summary>
    public void SuccessBuyGem31()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem31", 1);
        PlayerData.AddGem(190);
        PlayerData.Additem(80019, 1);
        SaveLoadData.SavePlayerData(); 
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market31);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic31);
        }
        else
        {
            FinishLogic31(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market31);
        SendHDCPayInfo(EnumType.MarketID.Market31);
    }

    static public void FinishLogic31(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(5);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Repeatable pack of 330 gems.
    /// </summary>
    public void SuccessBuyGem4()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(330);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic4);
        }
        else
        {
            FinishLogic4(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market4);
        SendHDCPayInfo(EnumType.MarketID.Market4);
    }

    static public void FinishLogic4(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(7);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time pack of 330 gems plus item 80020.
    /// </summary>
    public void SuccessBuyGem41()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem41", 1);
        PlayerData.AddGem(330);
        PlayerData.Additem(80020,1);
        SaveLoadData.SavePlayerData(); 
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market41);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic41);
        }
        else
        {
            FinishLogic41(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market41);
        SendHDCPayInfo(EnumType.MarketID.Market41);
    }

    static public void FinishLogic41(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(8);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Repeatable pack of 440 gems.
    /// </summary>
    public void SuccessBuyGem5()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(440);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic5);
        }
        else
        {
            FinishLogic5(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market5);
        SendHDCPayInfo(EnumType.MarketID.Market5);
    }

    static public void FinishLogic5(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(9);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time pack of 440 gems plus items 80019 and 80020.
    /// </summary>
    public void SuccessBuyGem51()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem51", 1);
        PlayerData.AddGem(440);
        PlayerData.Additem(80019, 1);
        PlayerData.Additem(80020, 1);
        SaveLoadData.SavePlayerData(); 
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market51);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic51);
        }
        else
        {
            FinishLogic51(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market51);
        SendHDCPayInfo(EnumType.MarketID.Market51);
    }

    static public void FinishLogic51(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(10);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Repeatable pack of 860 gems.
    /// </summary>
    public void SuccessBuyGem6()
    {
        thisPayIsBuy = true;
        PlayerData.AddGem(860);
        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic6);
        }
        else
        {
            FinishLogic6(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market6);
        SendHDCPayInfo(EnumType.MarketID.Market6);
    }

    static public void FinishLogic6(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(11);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time pack of 860 gems plus item 80021.
    /// </summary>
    public void SuccessBuyGem61()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem61", 1);
        PlayerData.AddGem(860);
        PlayerData.Additem(80021, 1);
        SaveLoadData.SavePlayerData(); 
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market61);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic61);
        }
        else
        {
            FinishLogic61(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market61);
        SendHDCPayInfo(EnumType.MarketID.Market61);
    }

    static public void FinishLogic61(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(12);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time bundle of six items, ids 10002 to 10007, one of each, and no gems.
    /// </summary>
    public void SuccessBuyGem7()
    {
        thisPayIsBuy = true;
        PlayerData.Additem(10002, 1);

        PlayerData.Additem(10003, 1);
        PlayerData.Additem(10004, 1);
        PlayerData.Additem(10005, 1);
        PlayerData.Additem(10006, 1);
        PlayerData.Additem(10007, 1);
        SaveLoadData.SavePlayerData(); 
        PlayerPrefs.SetInt("SuccessBuyGem7", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market7);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic7);
        }
        else
        {
            FinishLogic7(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market7);
        SendHDCPayInfo(EnumType.MarketID.Market7);
    }
    
    static public void FinishLogic7(GameObject button)
    {
        // The flag is set here as well as in SuccessBuyGem7, so it is written whichever way the
        // confirmation is reached.
        PlayerPrefs.SetInt("SuccessBuyGem7", 1);
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(13);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time pack that adds the key of every formula currently in ItemFormulaConfig.defs,
    /// without checking which ones the player already has.
    /// </summary>
    public void SuccessBuyGem8()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem8", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market8);
        foreach(ItemFormulaDef p_ItemData in ItemFormulaConfig.defs.Values)
        {
            PlayerData.AddItemFormulaKey(p_ItemData.itemKeyID);
        }

        SaveLoadData.SavePlayerData(); 
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic8);
        }
        else
        {
            FinishLogic8(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market8);
        SendHDCPayInfo(EnumType.MarketID.Market8);
    }

    static public void FinishLogic8(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(14);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time no-ad purchase. Setting buyNoAD to 1 makes Update grant pending ad rewards
    /// immediately. It changes only PlayerPrefs flags and calls no SaveLoadData save.
    /// </summary>
    public void SuccessBuyGem9()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem9", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market9);
		PlayerPrefs.SetInt("buyNoAD",1);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic9);
        }
        else
        {
            FinishLogic9(null);
        }
        HeroServerData.AddPayDataCount(EnumType.MarketID.Market9);
        SendHDCPayInfo(EnumType.MarketID.Market9);
    }
    static public void FinishLogic9(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(15);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// One-time purchase that sets buyVIP to 1 and uses definition 0 for its confirmation. Unlike
    /// the numbered packs, it does not call HeroServerData.AddPayDataCount.
    /// </summary>
    public void SuccessBuyGem99()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGem99", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.Market99);
        PlayerPrefs.SetInt("buyVIP", 1);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogic99);
        }
        else
        {
            FinishLogic99(null);
        }
        SendHDCPayInfo(EnumType.MarketID.Market99);
    }
    static public void FinishLogic99(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(0);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }


    /// <summary>
    /// One-time pack of 120 gems plus item 80020. It neither saves through SaveLoadData nor counts
    /// the payment; it only reports it through SendHDCPayInfo.
    /// </summary>
    public void SuccessBuyGemA()
    {
        thisPayIsBuy = true;
        PlayerPrefs.SetInt("SuccessBuyGemA", 1);
        GameSetting.uiManager.marketManager.RemoveByMarketID(EnumType.MarketID.MarketA);
        PlayerData.AddGem(120);
        PlayerData.Additem(80020, 1);
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, FinishLogicA);
        }
        else
        {
            FinishLogicA(null);
        }
        SendHDCPayInfo(EnumType.MarketID.MarketA);
    }
    static public void FinishLogicA(GameObject button)
    {
        string l_BonusString = LanguageConfig.GetLanguageDefText("MarketLogicText3");
        MarketDef l_Market = MarketConfig.GetDefinition(16);
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(l_Market.titleText + l_BonusString, null);
    }

    /// <summary>
    /// Shows the ad-not-ready message. If the common3 waiting dialog is open, it is closed first;
    /// the message is shown in both branches.
    /// </summary>
    public static void VideoAdNotReady() {
		if (GameSetting.uiManager.commonUIManager.commonState == "common3"){
			GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("AppstoreLogic1"), null);
		}
		else{
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("AppstoreLogic1"), null);
		}
    }

    private void ShowVideoAdNotReadyMessage(GameObject button)
    {
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("AppstoreLogic1"), null);
    }

    /// <summary>
    /// Does nothing while no reward callback is pending. Otherwise it runs AdSuccessLogic, either
    /// directly or as the completion of closing common3.
    /// </summary>
    public void VideoAdSuccess()
    {
        if (VideoAdSuccessEvent == null)
        {
            string l_State = LanguageConfig.GetLanguageDefText("adIsEmpty");
            return;
        }
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, AdSuccessLogic);
        }
        else
        {
            AdSuccessLogic(null);
        }
    }


    /// <summary>
    /// Invokes the pending callback and then clears it. It requires VideoAdSuccessEvent to be
    /// non-null at the moment it runs.
    /// </summary>
    public static void AdSuccessLogic(GameObject p_Obj)
    {
        VideoAdSuccessEvent(p_Obj);
        VideoAdSuccessEvent = null;
    }


    void ApplicationDidEnterBackground()
    {
        GameSetting.uiManager.TanChuTip("程序进入后台", "normal");
    }

    void ApplicationWillEnterForeground()
    {
        GameSetting.uiManager.TanChuTip("程序进入前台", "normal");
    }

    void ApplicationDidBecomeActive()
    {
        GameSetting.uiManager.TanChuTip("程序重新激活", "normal");
    }

    /// <summary>
    /// Of the events received, only an event string containing HIDDENREWARDED causes any action.
    /// That action triggers the listener's interstitial handler, resets background music and
    /// schedules ResetGameScreen with a delay of 10.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        Debug.LogError("onAppLovinEventReceived: " + ev);
        if (ev.Contains("LOADEDREWARDED"))
        {

        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {//播放广告成功
            Debug.LogError("HIDDENREWARDED");
            if (GameSetting.uiManager != null && GameSetting.uiManager.androidAdListener != null)
            {
                GameSetting.uiManager.androidAdListener.onClickInstlAd();
                AndroidMessageListener.ResetBGM();
                TimerEventManager.AddEventTimer(10, GameMenu.ResetGameScreen);
                Debug.LogError("bouns applovin");
            }


            // Another rewarded interstitial is requested even when the UI manager or Android
            // listener is missing.
            AppLovin.LoadRewardedInterstitial();
        }
    }

    public void AndroidPaySuccess(string p_PaySuccessID)
    {
    }

    /// <summary>
    /// Preloads the next video ad, then finds the AppStore instance so the static path can reach
    /// the instance method VideoAdSuccess.
    /// </summary>
    public void UCVideodCompeter()
    {
        AdManager.PreloadVideoAd();
        GetAppstore();
        if (appLogic != null)
        {
            appLogic.VideoAdSuccess();
        }
        else
        {
            Debug.LogError("广告逻辑出错");
        }
    }

    /// <summary>
    /// Caches the AppStore component of the first active object named "AppStore". appLogic stays
    /// null if there is none, and once set it is never looked up again.
    /// </summary>
    public static void GetAppstore()
    {
        if (appLogic == null && GameObject.Find("AppStore") != null)
        {
            appLogic = GameObject.Find("AppStore").GetComponent<AppStore>(); ;
        }
    }
	
	void SendToast(string str)
    {
        UIManager.toastText(str);
    }

    /// <summary>
    /// Maps numeric product codes to grant methods; the codes do not follow the method numbering.
    /// Example: "39405" runs SuccessBuyGem31 and "39406" runs SuccessBuyGem3. Any other code only
    /// shows a toast. Unlike VerifyOrderIsSuccess, this path does no duplicate-order check.
    /// </summary>
    public void BAIDUPaySuccessLogic(string p_Name)
    {
        if (p_Name == "39401")
        {
            SuccessBuyGem0();
        }
        else if (p_Name == "39402")
        {
            SuccessBuyGem1();
        }
        else if (p_Name == "39403")
        {
            SuccessBuyGem21();
        }
        else if (p_Name == "39404")
        {
            SuccessBuyGem2();
        }
        else if (p_Name == "39405")
        {
            SuccessBuyGem31();
        }  
        else if (p_Name == "39406")
        {
            SuccessBuyGem3();
        }
        else if (p_Name == "39407")
        {
            SuccessBuyGem41();
        }
        else if (p_Name == "39408")
        {
            SuccessBuyGem4();
        }
        else if (p_Name == "39409")
        {
            SuccessBuyGem51();
        }
        else if (p_Name == "39410")
        {
            SuccessBuyGem5();
        }
        else if (p_Name == "39411")
        {
            SuccessBuyGem61();
        }
        else if (p_Name == "39412")
        {
            SuccessBuyGem6();
        }
        else if (p_Name == "39414")
        {
            SuccessBuyGem9();
        }
        else
        {
            UIManager.toastText("无法识别的商品类型：" + p_Name);
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }
	
	
	

	 /// <summary>
	 /// Stores the order id that BuySuccessOrderID later compares against.
	 /// </summary>
	 public void SendHuaWeiOrderId(string p_ID)
    {
        AndroidSDKManager.huaweiOrderID = p_ID;
    }

    /// <summary>
    /// Runs the grant method for the given MarketID, then closes common3 if it is still open.
    /// Unknown ids show a toast, close common3 and return without granting anything.
    /// </summary>
    public void HUAWEIPaySuccessLogic(EnumType.MarketID p_Name)
    {
        if (p_Name == EnumType.MarketID.Market0)
        {
            SuccessBuyGem0();
        }
        else if (p_Name == EnumType.MarketID.Market1)
        {
            SuccessBuyGem1();
        }
        else if (p_Name == EnumType.MarketID.Market2)
        {
            SuccessBuyGem2();
        }
        else if (p_Name == EnumType.MarketID.Market3)
        {
            SuccessBuyGem3();
        }
        else if (p_Name == EnumType.MarketID.Market4)
        {
            SuccessBuyGem4();
        }
        else if (p_Name == EnumType.MarketID.Market5)
        {
            SuccessBuyGem5();
        }
        else if (p_Name == EnumType.MarketID.Market6)
        {
            SuccessBuyGem6();
        }
        else if (p_Name == EnumType.MarketID.Market21)
        {
            SuccessBuyGem21();
        }        
        else if (p_Name == EnumType.MarketID.Market31)
        {
            SuccessBuyGem31();
        }
        else if (p_Name == EnumType.MarketID.Market41)
        {
            SuccessBuyGem41();
        }
        else if (p_Name == EnumType.MarketID.Market51)
        {
            SuccessBuyGem51();
        }
        else if (p_Name == EnumType.MarketID.Market61)
        {
            SuccessBuyGem61();
        }
        else if (p_Name == EnumType.MarketID.Market7)
        {
            SuccessBuyGem7();
        }
        else if (p_Name == EnumType.MarketID.Market8)
        {
            SuccessBuyGem8();
        }
        else if (p_Name == EnumType.MarketID.Market9)
        {
            SuccessBuyGem9();
        }
        else if (p_Name == EnumType.MarketID.Market99)
        {
            SuccessBuyGem99();
        }
        else if (p_Name == EnumType.MarketID.MarketA)
        {
            SuccessBuyGemA();
        }
        else
        {
            UIManager.toastText("无法识别的商品:"+ p_Name);
            if (GameSetting.uiManager.commonUIManager.commonState == "common3")
            {
                GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
            }
            return;
        }

        // A grant method may already have closed common3 and opened its confirmation, so this
        // second close only acts if the state is still common3.
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
        }
    }

    /// <summary>
    /// Grants a reward only when the id matches the stored order id and a pending market is set.
    /// The pending market is cleared afterwards, so a repeated callback with the same id grants
    /// nothing.
    /// </summary>
    public void BuySuccessOrderID(string p_ID)
    {

        if ( !string.IsNullOrEmpty(AndroidSDKManager.huaweiOrderID) && AndroidSDKManager.huaweiOrderID.Equals(p_ID) && AndroidSDKManager.currentHuaWeiMarktet != null)
        {

            HUAWEIPaySuccessLogic(AndroidSDKManager.currentHuaWeiMarktet.marketID);
            AndroidSDKManager.currentHuaWeiMarktet = null;
        }
    }

    /// <summary>
    /// Closes the waiting dialog, with null checks at each step. It asks the player to buy again
    /// only when the market panel is the top-level UI and no second-level UI is open.
    /// </summary>
    private void HuaWeiLoginFinish()
    {
        if (GameSetting.uiManager != null && GameSetting.uiManager.commonUIManager != null && GameSetting.uiManager.commonUIManager.commonState == "common3") {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
        }

        if (GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "MarketPanel" && GameSetting.uiManager.m_TwoLevelUI == null)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2("请等待登录成功后重新购买商品", null);
        }
    }

    /// <summary>
    /// Same dialog and prompt handling as HuaWeiLoginFinish, with a different message.
    /// </summary>
    private void HuaWeiInitFinish()
    {
        if (GameSetting.uiManager != null && GameSetting.uiManager.commonUIManager != null && GameSetting.uiManager.commonUIManager.commonState == "common3") {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
        }

        if (GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "MarketPanel" && GameSetting.uiManager.m_TwoLevelUI == null)
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2("请等待游戏中心初始化成功后重新购买商品", null);
        }
    }

    /// <summary>
    /// Unlike CancelBuyGem, this ignores thisPayIsBuy and closes common3 first. It always shows the
    /// cancel message before reporting status 1 for the stored order id.
    /// </summary>
    private void HuaWeiCancelBuyGem()
    {
        if (GameSetting.uiManager.commonUIManager.commonState == "common3")
        {
            GameSetting.uiManager.commonUIManager.FinishCommon3(true, null);
        }

        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2("支付已取消", null);
        try
        {
            AndroidJavaObject jo = null;
            if(GameSetting.uiManager.androidAdListener.jo == null)
            {
                UIManager.toastText("模块初始化未完成");
                return;
            }
            jo = GameSetting.uiManager.androidAdListener.jo;
            jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                using (AndroidJavaClass outerJc = new AndroidJavaClass("com.Smeltery.HeroVillage.HeroHDC"))
                {
                    outerJc.CallStatic("HDCOrderComplete", PlayerPrefs.GetString(MarketPrefabLogic.HDCOrderID), 1);

                }
            }));
        }
        catch (System.Exception)
        {
            Debug.LogError("传递购买参数出错");
        }// Android平台关联报错
    }
}
