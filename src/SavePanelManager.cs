/*
 * Runs a cloud-save panel in two modes: "register" uploads local data with a new password, while
 * "login" checks a save's password and then either uploads over it or downloads it, replaces local
 * data and quits. Each request path checks the server switch and the PlayerPrefs cooldown,
 * registers this device in the save's device list, sets currentSaveState, opens a waiting dialog
 * with WaitEventFail as its time-out callback, then asks SystemManager to send or fetch.
 * SaveReturnSuccess branches on currentSaveState, so the state must be set before each request.
 * Results appear 0.5 s later through WaitOpenMessage, and repeated wrong passwords start the same
 * cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SavePanelManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key that keeps the password last entered for an upload; SaveReturnFailure blanks
	/// it.
	/// </summary>
	public static  string INPUTPASSWORDKEY = "heroInputPasswordKey";
	/// <summary>
	/// Marker searched for inside a server record's otherData; the entry right after it holds the
	/// stored password.
	/// </summary>
	public static  string SERVERASSWORDKEY = "heroServerPasswordKey";
    public static  string INPUTSAVEID = "heroInputSaveID";
    /// <summary>
    /// Limit on distinct device IDs recorded for one save; ResetLoadDataPhoneIDList refuses a new
    /// device once other devices already fill it.
    /// </summary>
    public static  int MaxLoadDataPhoneCount = 5;
	/// <summary>
	/// Wrong-password attempts allowed before AddPassWordErrorCount starts a cooldown.
	/// </summary>
	public static  int CanErrorPassWordCount = 5;
	public static string CanErrorPassWordCountKey = "CanErrorPassWordCountKey";
	/// <summary>
	/// Seconds handed to ShowCommonConfirmUI3 together with WaitEventFail.
	/// </summary>
	public static int ShowCommon3WaitTime = 15;
	/// <summary>
	/// Cooldown length in seconds, added to GameSetting.GetSystemTime(); the messages shown for it
	/// append the "commonSec" unit text.
	/// </summary>
	public static int saveSystemCoolDown = 3600;
	/// <summary>
	/// Holds, as a numeric string, the system time until which cloud save and load are refused.
	/// </summary>
	public static string saveSystemCoolDownKey = "saveSystemCoolDownKey";
	/// <summary>
	/// Holds the system time at which CheckResetPasswordErrorCoolDown clears the wrong-password
	/// count.
	/// </summary>
	public static string errorCountResetCoolDownKey = "errorCountResetCoolDownKey";
    [HideInInspector]
	public GameObject exitButton;

    UIInput textInput1;
    UIInput textInput2;
    [HideInInspector]
    public UILabel textWrite1;
    [HideInInspector]
    public UILabel textWriteTitle1;
    [HideInInspector]
    public UILabel textWrite2;
    [HideInInspector]
    public UILabel textWriteTitle2;
    [HideInInspector]
    public UILabel mainText;
    
    [HideInInspector]
    public GameObject saveButton1;
    [HideInInspector]
    public GameObject saveButton2;

    [HideInInspector]
    public UILabel saveButtonLabel1;
    [HideInInspector]
    public UILabel saveButtonLabel2;
	/// <summary>
	/// Either "register" or "login"; only ChangeStyle sets it, and both click handlers branch on
	/// it.
	/// </summary>
	private string savePanelState;
	/// <summary>
	/// Tells SaveReturnSuccess which reply it expects: "waitSaveReturn", "waitUpdateReturn",
	/// "waitLoadReturn" or "waitLoadUpdateReturn", plus "overTime" after a time-out and result
	/// values such as "saveSuccess" or "failure".
	/// </summary>
	private string currentSaveState;

	/// <summary>
	/// Static, and cleared and rebuilt from PlayerPrefs on each ResetLoadDataPhoneIDList call.
	/// </summary>
	public static List<string> loadDataPhoneIDList;

    /// <summary>
    /// Resolves the panel's children by fixed path and wires the three buttons; it has to run
    /// before ShowUILogic or ChangeStyle, which write to these fields, and a renamed child makes
    /// Find return null and the call throw.
    /// </summary>
    public void Init()
    {
        exitButton = transform.Find("ExitButton").gameObject;
        saveButton1 =  transform.Find("BounsMainBack/buttonLabel/button").gameObject;
        saveButton2 =  transform.Find("BounsMainBack/buttonLabel2/button").gameObject;
        saveButtonLabel1 = transform.Find("BounsMainBack/buttonLabel").GetComponent<UILabel>();
        saveButtonLabel2 = transform.Find("BounsMainBack/buttonLabel2").GetComponent<UILabel>();

        UIEventListener.Get(saveButton1).onClick = ClickSaveButton1;
        UIEventListener.Get(saveButton2).onClick = ClickSaveButton2;
		UIEventListener.Get(exitButton).onClick = ClickExitButton;

        textWrite1 = transform.Find("BounsMainBack/TextWrite/TextLabel").GetComponent<UILabel>();
        textWriteTitle1 = transform.Find("BounsMainBack/TextWrite/TextTitle").GetComponent<UILabel>();
        textWrite2 = transform.Find("BounsMainBack/TextWrite2/TextLabel").GetComponent<UILabel>();
        // The input components sit on the same objects as the text labels, so ChangeStyle can set
        // both the shown text and the input value.
        textInput1 = textWrite1.GetComponent<UIInput>();
        textInput2 = textWrite2.GetComponent<UIInput>();
        textWriteTitle2 = transform.Find("BounsMainBack/TextWrite2/TextTitle").GetComponent<UILabel>();
        mainText = transform.Find("TextBack/MainText").GetComponent<UILabel>();
    }
    /// <summary>
    /// Primary button: in register mode validates and uploads a new save; in login mode fetches the
    /// save to verify the password before uploading over it.
    /// </summary>
    public void ClickSaveButton1(GameObject button)
    {
		// A stored "close" value turns off every cloud action before any other check.
		if (PlayerPrefs.GetString("serverSaveDataState") == "close")
		{
			GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIText17"), "normal", false);
			return;
		}
		// Clears the wrong-password count first if its reset time has passed.
		CheckResetPasswordErrorCoolDown();
		if (savePanelState == "register")
        {
            

            // Both fields need 5 to 15 characters: "abcd" fails here, a 16-character entry fails
            // at the next check.
            if (textWrite1.text.Length < 5 || textWrite2.text.Length < 5)
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIMessage1"), "normal", false);
                return;
            }
            
            if(textWrite1.text.Length > 15 || textWrite2.text.Length > 15)
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIMessage4"), "normal", false);
                return;
            }

            // Only the first field is scanned; since the two must match below, a forbidden
            // character in the second alone still ends in a rejection.
            if(textWrite1.text.IndexOf(" ") >= 0 ||
               textWrite1.text.IndexOf("!") >= 0 ||
               textWrite1.text.IndexOf("@") >= 0 ||
               textWrite1.text.IndexOf("&") >= 0 ||
               textWrite1.text.IndexOf("*") >= 0 ||
               textWrite1.text.IndexOf("(") >= 0 ||
               textWrite1.text.IndexOf(")") >= 0 ||
               textWrite1.text.IndexOf("#") >= 0 ||
               textWrite1.text.IndexOf("$") >= 0 ||
               textWrite1.text.IndexOf("%") >= 0 ||
               textWrite1.text.IndexOf("^") >= 0
                )
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIMessage5"), "normal", false);
                return;
            }

            if (!string.Equals(textWrite1.text, textWrite2.text))
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIMessage2"), "normal", false);
                return;
            }
            if (textWrite1.text.Length >= 5 && textWrite1.text.Length <= 15 && string.Equals(textWrite1.text, textWrite2.text))
            {
				// The cooldown is checked before SaveAllData, then the password is stored and the
				// device registered; currentSaveState is set before sending so the reply reaches
				// the "waitSaveReturn" branch, which keeps the returned object ID as HeroDataID.
				if (!CheckSaveSystemCoolDown())
				{
					return;
				}
				SaveLoadData.SaveAllData();
				PlayerPrefs.SetString(INPUTPASSWORDKEY, textWrite2.text);
				ResetLoadDataPhoneIDList();
				currentSaveState = "waitSaveReturn";
				GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("saveUIMessage3"), WaitEventFail, ShowCommon3WaitTime);
				SystemManager.SendDataToBmob(string.Empty,false);
            }

        }
		else if (savePanelState == "login")
		{
            // The device list is updated before the cooldown check, so a device refused for
            // exceeding MaxLoadDataPhoneCount is stopped here by the cooldown that call just
            // wrote.
            ResetLoadDataPhoneIDList();
			if (!CheckSaveSystemCoolDown())
			{
				return;
			}
			// This fetch is routed to the "waitLoadUpdateReturn" branch, which verifies the
			// password and then uploads local data over the same ID.
			currentSaveState = "waitLoadUpdateReturn";
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("saveUIMessage3"), WaitEventFail, ShowCommon3WaitTime);
            SystemManager.LoadServerData(textWrite1.text);
        }
    }
    /// <summary>
    /// Secondary button: in register mode only switches the panel to login; in login mode asks for
    /// confirmation before downloading.
    /// </summary>
    public void ClickSaveButton2(GameObject button)
    {
		if (PlayerPrefs.GetString("serverSaveDataState") == "close")
		{
			GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveUIText17"), "normal", false);
			return;
		}
		if (savePanelState == "register")
        {  
			ChangeStyle("login");
		}
		else if(savePanelState == "login")
        {
            ResetLoadDataPhoneIDList();
            CheckResetPasswordErrorCoolDown();
            if (!CheckSaveSystemCoolDown())
            {
                return;
            }
            // The prompt warns that the game closes after a successful load and must be restarted
            // by hand, and that adventurers out exploring are forced back to the shop; confirming
            // calls LoadDataLogic.
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("成功读取云存档后会自动关闭游戏，需要玩家再次手动重启游戏来适应新的数据。另外读取存档会导致在外探险的冒险者强制回到商店，确定要读取存档？", LoadDataLogic, null, string.Empty);
        }
        return;

    }
	private void UpdateDataLogic(GameObject p_Obj)
	{
		currentSaveState = "waitLoadUpdateReturn";
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("saveUIMessage3"), WaitEventFail, ShowCommon3WaitTime);
        SystemManager.LoadServerData(textWrite1.text);
	}
	/// <summary>
	/// Confirm callback for a download; the "waitLoadReturn" state makes a matching reply wipe
	/// local prefs and quit through WaitLoadCloseGame.
	/// </summary>
	private void LoadDataLogic(GameObject p_Obj)
	{
		currentSaveState = "waitLoadReturn";
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI3(LanguageConfig.GetLanguageDefText("saveUIMessage3"), WaitEventFail, ShowCommon3WaitTime);
        SystemManager.LoadServerData(textWrite1.text);
	}
	/// <summary>
	/// Picks register mode when no HeroDataID has been stored yet, login mode otherwise.
	/// </summary>
	public void ShowUILogic()
	{
		if(PlayerPrefs.GetString("HeroDataID").Length == 0)
		{
			ChangeStyle("register");
		}
		else
		{
			ChangeStyle("login");
		}
	}
	/// <summary>
	/// Rewrites the button, title and field texts for the chosen mode. Login pre-fills the ID field
	/// from HeroDataID and puts placeholder text in the password field; any other value logs an
	/// error and leaves savePanelState unchanged.
	/// </summary>
	public void ChangeStyle(string p_ChangeType)
	{
        CheckResetPasswordErrorCoolDown();
        if (p_ChangeType == "register") 
		{
			savePanelState = p_ChangeType;
            saveButtonLabel1.text = LanguageConfig.GetLanguageDefText("saveUIText15");
            saveButtonLabel2.text = LanguageConfig.GetLanguageDefText("saveUIText16");
            mainText.text = LanguageConfig.GetLanguageDefText("saveUIText8");
            textWrite1.text = LanguageConfig.GetLanguageDefText("saveUIText3");
	        textWriteTitle1.text = LanguageConfig.GetLanguageDefText("saveUIText4");
	        textWrite2.text = LanguageConfig.GetLanguageDefText("saveUIText5");
	        textWriteTitle2.text = LanguageConfig.GetLanguageDefText("saveUIText6");
			
		}
		else if (p_ChangeType == "login" )
		{

			savePanelState = p_ChangeType;
            saveButtonLabel1.text = LanguageConfig.GetLanguageDefText("saveUIText1");
            saveButtonLabel2.text = LanguageConfig.GetLanguageDefText("saveUIText2");
            mainText.text = LanguageConfig.GetLanguageDefText("saveUIText8");
            textWrite1.text = PlayerPrefs.GetString("HeroDataID");
            textInput1.value = PlayerPrefs.GetString("HeroDataID");
            textInput1.defaultText = PlayerPrefs.GetString("HeroDataID");
            textWriteTitle1.text = LanguageConfig.GetLanguageDefText("saveUIText7");
            textWrite2.text = LanguageConfig.GetLanguageDefText("saveUIText4");
            textInput2.defaultText = textWrite2.text;
            textInput2.value = textWrite2.text;
            textWriteTitle2.text = LanguageConfig.GetLanguageDefText("saveUIText6");
			// Re-enables the second button's collider and resets its sprite whenever login mode is
			// shown.
			if(saveButton2 != null && saveButton2.GetComponent<BoxCollider>() != null)
			{
				saveButton2.GetComponent<BoxCollider>().enabled = true;
			}
			if(saveButton2 != null && saveButton2.GetComponent<UISprite>() != null)
			{
				saveButton2.GetComponent<UISprite>().spriteName = "btn4-2s";
			}
		}
		else
		{
			Debug.LogError("无法识别的类型:"+p_ChangeType);
			return;
		}
	}

    /// <summary>
    /// Plays the close sound, then calls ReturnUI to leave the panel.
    /// </summary>
    public void ClickExitButton(GameObject button)
    {
		GameSetting.gameManager.soundManager.AddSound("menu_close", true, false, -1);
        GameSetting.uiManager.ReturnUI(null,string.Empty);
    }


	/// <summary>
	/// Handles a successful server reply according to currentSaveState. The upload branches
	/// re-check the cooldown and, if it has passed, start a new one: at system time 1000 the key
	/// becomes "4600"; if it has not, they only close the waiting dialog.
	/// </summary>
	public void SaveReturnSuccess(HeroBmobeData p_Data ,string p_ObjectID = "")
    {
		if(currentSaveState == "waitSaveReturn")
		{
			if(CheckSaveSystemCoolDown())
			{
				PlayerPrefs.SetString(saveSystemCoolDownKey, (GameSetting.GetSystemTime() + saveSystemCoolDown).ToString());
			}
			else
			{
				GameSetting.uiManager.commonUIManager.FinishCommon3(true);
				return;
			}
			currentSaveState = "saveSuccess";
			GameSetting.uiManager.commonUIManager.FinishCommon3(true);
			waitOpenMessageKey = "saveUIText11";
			// The returned object ID becomes HeroDataID, so ShowUILogic opens in login mode next
			// time.
			PlayerPrefs.SetString("HeroDataID", p_ObjectID);
			// The message waits 0.5 s so it opens after FinishCommon3 has closed the waiting
			// dialog.
			TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
            GameSetting.uiManager.ReturnUI(null, string.Empty);
        }
		else if(currentSaveState == "waitUpdateReturn")
		{
            if (CheckSaveSystemCoolDown())
            {
                PlayerPrefs.SetString(saveSystemCoolDownKey, (GameSetting.GetSystemTime() + saveSystemCoolDown).ToString());
            }
            else
            {
                GameSetting.uiManager.commonUIManager.FinishCommon3(true);
                return;
            }
            currentSaveState = "saveSuccess";
            GameSetting.uiManager.commonUIManager.FinishCommon3(true);
            waitOpenMessageKey = "saveUIText11";
            PlayerPrefs.SetString("HeroDataID", textWrite1.text);
            TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
            

        }
		else if(currentSaveState == "waitLoadReturn")
		{
			// The typed password must equal the one in the record. GetBmobPhoneID first copies the
			// record's device-ID entries into PlayerPrefs so ResetLoadDataPhoneIDList counts the
			// devices known to the server.
			if(string.Equals(textWrite2.text,GetBmobPassWord(p_Data)))
			{
				GetBmobPhoneID(p_Data);
				ResetLoadDataPhoneIDList();
				if(!CheckSaveSystemCoolDown())
				{
					GameSetting.uiManager.commonUIManager.FinishCommon3(true);
					return;
				}
				currentSaveState = "loadSuccess";
				GameSetting.uiManager.commonUIManager.FinishCommon3(true);
				waitOpenMessageKey = "saveUIText14";
				// The record is kept for WaitLoadCloseGame, timed at 0.8 s so it runs after the
				// 0.5 s result message has opened.
				waitLoadCloseGameData = p_Data;
				TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
				TimerEventManager.AddEventTimer(0.8f, WaitLoadCloseGame);
			}
			else
			{
				// A mismatch shows saveUIText13 and adds one to the persistent wrong-password
				// count.
				currentSaveState = "failure";
				GameSetting.uiManager.commonUIManager.FinishCommon3(true);
				waitOpenMessageKey = "saveUIText13";
				TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
				AddPassWordErrorCount();
			}
		}                
		else if (currentSaveState == "waitLoadUpdateReturn")
        {
            // Same password and device checks as the download branch; on success local data is
            // saved and sent to the typed ID, and the state moves to "waitUpdateReturn" so this
            // method handles the upload's reply while the waiting dialog stays open.
            if (string.Equals(textWrite2.text,GetBmobPassWord(p_Data)))
            {
                GetBmobPhoneID(p_Data);
                ResetLoadDataPhoneIDList();
                if (!CheckSaveSystemCoolDown())
                {
                        GameSetting.uiManager.commonUIManager.FinishCommon3(true);
                        return;
                }
                Debug.LogError("登录密码验证通过");
                SaveLoadData.SaveAllData();
                PlayerPrefs.SetString(INPUTPASSWORDKEY, textWrite2.text);
                ResetLoadDataPhoneIDList();
                currentSaveState = "waitUpdateReturn";
                SystemManager.SendDataToBmob(textWrite1.text,true);
                

            }
            else
            {
                currentSaveState = "failure";
                GameSetting.uiManager.commonUIManager.FinishCommon3(true);
                waitOpenMessageKey = "saveUIText13";
                TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
                AddPassWordErrorCount();
            }
        }
		else if(currentSaveState == "overTime")
		{
			Debug.LogError("超时");
            return;
		}
        else
        {
            // Any other state is marked as a failure without a message.
            currentSaveState = "failure";
        }
    }
    /// <summary>
    /// Error text from the last failure; WaitOpenMessage appends it and then clears it.
    /// </summary>
    private string failureMessage = string.Empty;
    private HeroBmobeData waitLoadCloseGameData;
    /// <summary>
    /// Unlike SaveReturnSuccess this does not look at currentSaveState; it blanks the stored
    /// password, closes the waiting dialog and shows saveUIText12 with the error text 0.5 s later.
    /// </summary>
    public void SaveReturnFailure(string p_Message)
    {
        failureMessage = p_Message;
        PlayerPrefs.SetString(INPUTPASSWORDKEY, string.Empty);
        GameSetting.uiManager.commonUIManager.FinishCommon3(true);
		waitOpenMessageKey = "saveUIText12";
		TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
    }
    /// <summary>
    /// Time-out callback: "overTime" makes SaveReturnSuccess drop any later reply.
    /// </summary>
    public void WaitEventFail(GameObject button)
    {
        currentSaveState = "overTime";
        GameSetting.uiManager.commonUIManager.FinishCommon3(true);
		waitOpenMessageKey = "saveUIText9";
		TimerEventManager.AddEventTimer(0.5f, WaitOpenMessage);
    }
	string waitOpenMessageKey = string.Empty;
	/// <summary>
	/// Builds the pending result message from waitOpenMessageKey. For saveUIText12, an error
	/// containing "404" gets saveErrorText1 appended and one containing "host" gets
	/// MarketLogicText2, with "404" tested first; otherwise the raw error text is appended, which
	/// is empty unless SaveReturnFailure set it.
	/// </summary>
	public void WaitOpenMessage()
	{
		string p_Message = LanguageConfig.GetLanguageDefText(waitOpenMessageKey);
        if (waitOpenMessageKey == "saveUIText12" && failureMessage.Contains("404"))
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(p_Message + LanguageConfig.GetLanguageDefText("saveErrorText1"), null);
        }
        else if (waitOpenMessageKey == "saveUIText12" && failureMessage.Contains("host"))
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(p_Message + LanguageConfig.GetLanguageDefText("MarketLogicText2"), null);
        }
        else
        {
            GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(p_Message + failureMessage, null);
        }
		failureMessage = string.Empty;

	}
	/// <summary>
	/// Captures the typed ID and a fresh cooldown end before PlayerPrefs.DeleteAll erases
	/// everything, passes the downloaded record to SystemManager.GetHeroVillageData, then writes
	/// the two values back and quits. At system time 1000 the cooldown key is "4600" after the
	/// wipe.
	/// </summary>
	public void WaitLoadCloseGame()
	{
		string saveID = textWrite1.text;
		string coolDownTime = (GameSetting.GetSystemTime() + saveSystemCoolDown).ToString();
		PlayerPrefs.DeleteAll();
		SystemManager.GetHeroVillageData(waitLoadCloseGameData);
		PlayerPrefs.SetString("HeroDataID", saveID);
		PlayerPrefs.SetString(saveSystemCoolDownKey, coolDownTime);
		Application.Quit();
	}
	/// <summary>
	/// Reads keys LOADDATAPHONEIDKEY+0, +1 and onward up to the first empty one, collecting every
	/// ID other than this device's. A new device is written at the index after the last one read
	/// unless the others already reach MaxLoadDataPhoneCount, in which case a tip is shown and the
	/// cooldown starts. Example: three other IDs at 0 to 2 give 3+1 ≤ 5, so this device is stored
	/// at index 3; five others give 6 &gt; 5 and it is refused.
	/// </summary>
	public static void ResetLoadDataPhoneIDList()
	{
        if(loadDataPhoneIDList == null)
        {
            loadDataPhoneIDList = new List<string>();
        }
		
		loadDataPhoneIDList.Clear();
		string currentDeviceID = SystemInfo.deviceUniqueIdentifier;
		int count = 0;
		bool sameMachine = false;
		while(PlayerPrefs.GetString(SystemManager.LOADDATAPHONEIDKEY+count).Length > 0)
		{
			if(string.Equals(PlayerPrefs.GetString(SystemManager.LOADDATAPHONEIDKEY+count),currentDeviceID))
			{
				sameMachine = true;
			}
			else if(!string.Equals(PlayerPrefs.GetString(SystemManager.LOADDATAPHONEIDKEY+count),currentDeviceID))
			{
				loadDataPhoneIDList.Add(PlayerPrefs.GetString(SystemManager.LOADDATAPHONEIDKEY+count));
			}
			count ++;
		}
		
		if(!sameMachine)
		{
			if(loadDataPhoneIDList.Count+1 > MaxLoadDataPhoneCount)
			{
				GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveErrorText3")+MaxLoadDataPhoneCount, "normal", false);
				PlayerPrefs.SetString(saveSystemCoolDownKey, (GameSetting.GetSystemTime() + saveSystemCoolDown).ToString());
				return;
			}
			else
			{
				PlayerPrefs.SetString(SystemManager.LOADDATAPHONEIDKEY+count,currentDeviceID);
				loadDataPhoneIDList.Add(currentDeviceID);
			}
		}
		else
		{
			loadDataPhoneIDList.Add(currentDeviceID);
		}

		
		if (loadDataPhoneIDList.Count > MaxLoadDataPhoneCount && !sameMachine)
        {
			GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveErrorText3")+MaxLoadDataPhoneCount, "normal", false);
			PlayerPrefs.SetString(saveSystemCoolDownKey, (GameSetting.GetSystemTime() + saveSystemCoolDown).ToString());
			return;
        }
		// Each collected ID is written to the error log.
		foreach(string p_data in loadDataPhoneIDList)
		{
			Debug.LogError(p_data);
		}
	}
	/// <summary>
	/// Shows the device-limit text in a confirm dialog.
	/// </summary>
	public void WaitShowFullPhoneID()
	{
		GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("saveErrorText3"), null);
	}

	/// <summary>
	/// Scans otherData for the first entry whose '!'-parsed part equals SERVERASSWORDKEY and
	/// returns the '@'-parsed part of the entry after it; null data, an empty list or no marker
	/// give an empty string.
	/// </summary>
	private string GetBmobPassWord(HeroBmobeData p_BmobData)
    {
        if (p_BmobData == null || p_BmobData.otherData == null || p_BmobData.otherData.Count == 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < p_BmobData.otherData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true).Length > 0 && string.Equals(HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true), SERVERASSWORDKEY))
            {
                return HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '@', true);
            }
        }
        return string.Empty;
    }
	/// <summary>
	/// Copies into PlayerPrefs every pair whose '!'-parsed key contains LOADDATAPHONEIDKEY, using
	/// the following entry's '@'-parsed part as the value; the returned string is empty in every
	/// case, so callers rely only on this side effect.
	/// </summary>
	private string GetBmobPhoneID(HeroBmobeData p_BmobData)
    {
        if (p_BmobData == null || p_BmobData.otherData == null || p_BmobData.otherData.Count == 0)
        {
            return string.Empty;
        }
        for (int i = 0; i < p_BmobData.otherData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true).Length > 0 && HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true).Contains(SystemManager.LOADDATAPHONEIDKEY))
            {
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true), HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '@', true));
            }
        }
        return string.Empty;
    }
	/// <summary>
	/// Returns true when no cooldown is stored or its time has passed, and in DebugMode. A
	/// remaining wait above saveSystemCoolDown, such as after the system time goes backwards, is
	/// cut to half: stored 10000 at time 5000 leaves 5000 &gt; 3600, so the key becomes 6800 and
	/// the tip says 1800 seconds. Otherwise the tip shows the seconds left. Each false result also
	/// calls ReturnUI. A stored value that is not a number makes long.Parse throw, even in
	/// DebugMode.
	/// </summary>
	public bool CheckSaveSystemCoolDown()
	{
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(saveSystemCoolDownKey)))
		{
			long nextTimer = long.Parse(PlayerPrefs.GetString(saveSystemCoolDownKey));
			long currentTimer = GameSetting.GetSystemTime();
			if(GameSetting.gameManager.DebugMode)
			{
				return true;
			}
			if(nextTimer - currentTimer > SavePanelManager.saveSystemCoolDown)
			{
				PlayerPrefs.SetString(SavePanelManager.saveSystemCoolDownKey, (GameSetting.GetSystemTime() + SavePanelManager.saveSystemCoolDown / 2).ToString());
				GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveIsCoolDown1")+(saveSystemCoolDown*0.5f).ToString()+LanguageConfig.GetLanguageDefText("commonSec")+LanguageConfig.GetLanguageDefText("saveIsCoolDown2"), "normal", false);
                GameSetting.uiManager.ReturnUI(null, string.Empty);
				return false;
			}
			if(currentTimer < nextTimer)
			{
				GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveIsCoolDown1")+(nextTimer - currentTimer).ToString()+LanguageConfig.GetLanguageDefText("commonSec")+LanguageConfig.GetLanguageDefText("saveIsCoolDown2"), "normal", false);
                GameSetting.uiManager.ReturnUI(null, string.Empty);
				return false;
			}
			if(currentTimer >= nextTimer)
			{
				return true;
			}
		}

		return true;
	}
	/// <summary>
	/// PlayerPrefs.GetInt gives 0 when unset, so the fifth wrong password reaches
	/// CanErrorPassWordCount; that and each later failure, until the count is reset, set both
	/// cooldown keys to one saveSystemCoolDown from now and return true.
	/// </summary>
	public static bool AddPassWordErrorCount()
	{
		int count = PlayerPrefs.GetInt(CanErrorPassWordCountKey);
		count ++;
		PlayerPrefs.SetInt(CanErrorPassWordCountKey, count);
		if(count >= CanErrorPassWordCount)
		{
			PlayerPrefs.SetString(saveSystemCoolDownKey, (GameSetting.GetSystemTime() + SavePanelManager.saveSystemCoolDown).ToString());
			PlayerPrefs.SetString(errorCountResetCoolDownKey, (GameSetting.GetSystemTime() + SavePanelManager.saveSystemCoolDown).ToString());
			GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("saveErrorText2"), "normal", false);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Clears the wrong-password count once its reset time has passed. A reset time more than
	/// saveSystemCoolDown away is pulled in to half that from now, as in CheckSaveSystemCoolDown,
	/// but nothing here blocks the player or shows a tip. Example: reset time 4600 checked at time
	/// 4600 or later sets the count to 0 and empties the key.
	/// </summary>
	public void CheckResetPasswordErrorCoolDown()
	{
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString(errorCountResetCoolDownKey)))
		{
			if(PlayerPrefs.GetString(errorCountResetCoolDownKey).Length > 0)
			{

				long nextTimer = long.Parse(PlayerPrefs.GetString(errorCountResetCoolDownKey));
				long currentTimer = GameSetting.GetSystemTime();
				if(nextTimer - currentTimer > SavePanelManager.saveSystemCoolDown)
				{
					PlayerPrefs.SetString(SavePanelManager.errorCountResetCoolDownKey, (GameSetting.GetSystemTime() + SavePanelManager.saveSystemCoolDown / 2).ToString());
					return;
				}
				if(currentTimer < nextTimer)
				{
				return;
				}
				if(currentTimer >= nextTimer)
				{
					//清空密码错误记录
					Debug.LogError("重置密码错误冷却");
					PlayerPrefs.SetInt(SavePanelManager.CanErrorPassWordCountKey, 0);
					PlayerPrefs.SetString(errorCountResetCoolDownKey, string.Empty);
				}
			}
		}
	}
}
