/*
 * Drives a settings panel and also holds the game's cloud-save serializer. Init looks up child
 * objects by fixed names, wires UI click and slider callbacks, restores the saved language and the
 * colors of five debug toggles, and hides a set of debug buttons until the old review button is
 * clicked five times in debug mode. A referral exchange derives a numeric code from the last four
 * characters of AppStore.PhoneBounsID, accepts another device's code or a return code, and unlocks
 * up to three one-time reward slots tracked in PlayerPrefs. The static save half copies
 * PlayerPrefs values and live game state into string lists of a HeroBmobeData, marking each key
 * and value with paired delimiter characters, and sends it through GameManager.bMobUnity; the load
 * half walks the same lists and writes the pairs back into PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Attached to the settings panel root; every lookup below is relative to this transform, so
/// renaming or moving a child object breaks the matching Find call. The instance methods need Init
/// to have run, while the static save and load methods use no instance fields and can be called
/// without a panel.
/// </summary>
public class SystemManager : MonoBehaviour
{
    /// <summary>
    /// These public references are hidden in the Inspector and assigned by Init from child paths,
    /// so anything serialized into them is overwritten; pinglunButtonOld, pinglunButtonNew,
    /// helpButton and helpButtonLabel are not assigned by Init when their optional children are
    /// missing.
    /// </summary>
    [HideInInspector]
    public GameObject ExitButton;
    [HideInInspector]
    public GameObject EnglishButton;
    [HideInInspector]
    public GameObject ChineseButton;
    [HideInInspector]
    public GameObject JapanButton;
    [HideInInspector]
    public GameObject KoreanButton;
    [HideInInspector]
    public GameObject pinglunButtonOld;
    [HideInInspector]
    public GameObject pinglunButtonNew;
    [HideInInspector]
    public GameObject fenxiangButton;
    [HideInInspector]
    public GameObject helpButton;
    [HideInInspector]
    public UILabel helpButtonLabel;
    [HideInInspector]
    public UISprite chineseIcon;
    [HideInInspector]
    public UISprite englishIcon;
    [HideInInspector]
    public UISprite japanIcon;
    [HideInInspector]
    public UISprite koreanIcon;

    /// <summary>
    /// Parent object that ClickPingLunButtonOld hides when the debug buttons are revealed.
    /// </summary>
    GameObject otherBack;
    /// <summary>
    /// The fourteen debug buttons below are found by Init, hidden at the end of Init and only shown
    /// by ClickPingLunButtonOld; for the five toggles among them gray marks the option as on and
    /// white as off.
    /// </summary>
    GameObject skipEventButton;
    GameObject showDebugButton;
    GameObject needCacheButton;
    GameObject clearDataButton;
    GameObject unlockButtonButton;
    GameObject unlockDilaoButton;
    GameObject Plus1001Button;
    GameObject Plus2000Button;
    GameObject normalAddItemButton;
    GameObject allAddItemButton;
    GameObject heroLevelPlusButton;
    GameObject heroLevelLessButton;
    GameObject changeTime10;
    GameObject changeTime24;

    /// <summary>
    /// Referral panel widgets; all stay unassigned unless BounsMainBack/BounsCodeLabel exists,
    /// which is why ClickYesButton, CheckBounsCount, ResetBounsCode and GetReturnCode each test one
    /// of them for null first.
    /// </summary>
    UILabel bounsCode;
    UILabel returnCode;
    UILabel codeTypeWriter;
    GameObject bounsInfoButton;
    GameObject yesButton;
    /// <summary>
    /// Each BounsBack/BounsIcon pair is one reward slot; CheckBounsCount grays slots by the
    /// redeemed count, and once a slot's reward is claimed its icon's BoxCollider and sprite are
    /// disabled.
    /// </summary>
    UISprite bounsBack1;
    UISprite bounsIcon1;
    UISprite bounsBack2;
    UISprite bounsIcon2;
    UISprite bounsBack3;
    UISprite bounsIcon3;

    /// <summary>
    /// Static switch for the load path: when true, each key and value parsed from a cloud save is
    /// logged before being written; it starts false and nothing in this class changes it.
    /// </summary>
    static bool saveDataDebug = false;

    /// <summary>
    /// Must be called once before the panel is used, since every handler relies on the references
    /// it assigns. Required children are fetched with Find(...).gameObject or GetComponent without
    /// a check, so a missing one throws here; only button2, button4, buttonHelp, its Label and the
    /// referral panel are treated as optional.
    /// </summary>
    public void Init()
    {
        // Resets the hidden-menu counter so that after each Init the debug buttons need five new
        // clicks on the old review button.
        DebugModeCount = 0;


        // ExitButton closes the panel through ClickExitButton.
        ExitButton = transform.Find("ExitButton").gameObject;
        UIEventListener.Get(ExitButton).onClick = ClickExitButton;
        //场景中云存档按钮的点击(场景未带,按名补上)
        UIEventListener.Get(transform.Find("button1").gameObject).onClick = p_Go => GameSetting.uiManager.ChangeToSaveSenceEffect();
        //场景中音乐、音效滑条的变化回调(场景未带,按名补上)
        EventDelegate.Add(transform.Find("MusicSlider").GetComponent<UISlider>().onChange, SetMusicValue);
        // Both sliders report through onChange; the handlers read the slider from
        // UIProgressBar.current rather than from a stored reference, so they depend on being
        // invoked from a slider's change event.
        EventDelegate.Add(transform.Find("SoundSlider").GetComponent<UISlider>().onChange, SetSoundValue);

        // Each language button calls SelectLanguageIcon with a fixed state string; the four
        // strings are the same ones stored under the languageState key.
        EnglishButton = transform.Find("LanguageEnglish").gameObject;
        ChineseButton = transform.Find("LanguageChinese").gameObject;

        UIEventListener.Get(EnglishButton).onClick = ClickEnglishButton;
        UIEventListener.Get(ChineseButton).onClick = ClickChineseButton;

        JapanButton = transform.Find("LanguageJapan").gameObject;
        KoreanButton = transform.Find("LanguageKorean").gameObject;

        UIEventListener.Get(JapanButton).onClick = ClickJapanButton;
        UIEventListener.Get(KoreanButton).onClick = ClickKoreanButton;

        // One SelectIcon child per language button marks the current choice; SelectLanguageIcon
        // keeps exactly one of the four active.
        this.chineseIcon = transform.Find("LanguageChinese/SelectIcon").gameObject.GetComponent<UISprite>();
        this.englishIcon = transform.Find("LanguageEnglish/SelectIcon").gameObject.GetComponent<UISprite>();
        this.japanIcon = transform.Find("LanguageJapan/SelectIcon").gameObject.GetComponent<UISprite>();
        this.koreanIcon = transform.Find("LanguageKorean/SelectIcon").gameObject.GetComponent<UISprite>();

        // The old review button is optional; when present it also serves as the hidden trigger for
        // the debug buttons.
        if (transform.Find("button2") != null)
        {
            pinglunButtonOld = transform.Find("button2").gameObject;
            UIEventListener.Get(pinglunButtonOld).onClick = ClickPingLunButtonOld;
        }

        // The new review button is optional here, but the platform branch at the end of Init
        // expects it to have been found.
        if (transform.Find("button4") != null)
        {
            pinglunButtonNew = transform.Find("button4").gameObject;
            UIEventListener.Get(pinglunButtonNew).onClick = ClickPingLunButtonNew;
        }

        // button3 is required; its click goes to ClickFenXiangButton.
        fenxiangButton = transform.Find("button3").gameObject;
        UIEventListener.Get(fenxiangButton).onClick = ClickFenXiangButton;

        // The help button and its Label are optional; helpButtonLabel is only used by the platform
        // layout change at the end of Init.
        if (transform.Find("buttonHelp") != null)
        {
            helpButton = transform.Find("buttonHelp").gameObject;
            if (helpButton.transform.Find("Label") != null)
            {
                helpButtonLabel = helpButton.transform.Find("Label").GetComponent<UILabel>();
            }
            UIEventListener.Get(helpButton).onClick = ClickHelpButton;
        }

        // Restores the language: an empty value is replaced by chinese, a known value is reapplied
        // through SelectLanguageIcon, which also updates GameManager and the icons, and anything
        // else is reset to chinese and logged.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("languageState")))
        {
            // On first run only the stored string is set; SelectLanguageIcon is not called, so no
            // SelectIcon is switched on and GameManager.useLanguageType is left as it was.
            PlayerPrefs.SetString("languageState", "chinese");
        }
        else if (PlayerPrefs.GetString("languageState") == "english")
        {
            SelectLanguageIcon("english");
        }
        else if (PlayerPrefs.GetString("languageState") == "chinese")
        {
            SelectLanguageIcon("chinese");
        }
        else if (PlayerPrefs.GetString("languageState") == "japan")
        {
            SelectLanguageIcon("japan");
        }
        else if (PlayerPrefs.GetString("languageState") == "korean")
        {
            SelectLanguageIcon("korean");
        }
        else
        {
            // An unrecognised stored value is overwritten with chinese, again without calling
            // SelectLanguageIcon.
            PlayerPrefs.SetString("languageState", "chinese");
            Debug.LogError("语言识别出错：" + PlayerPrefs.GetString("languageState"));
        }


        // otherBack is hidden together with the old review and share buttons when the debug menu
        // opens.
        otherBack = transform.Find("OtherBack").gameObject;


        // Every debug button is required; Find returning null for any of them throws before any
        // debug handler is wired.
        skipEventButton = transform.Find("skipEvent").gameObject;
        showDebugButton = transform.Find("showDebug").gameObject;
        needCacheButton = transform.Find("needCache").gameObject;
        clearDataButton = transform.Find("clearData").gameObject;
        unlockButtonButton = transform.Find("unlockButton").gameObject;
        unlockDilaoButton = transform.Find("unlockDilao").gameObject;
        Plus1001Button = transform.Find("1001plus").gameObject;
        Plus2000Button = transform.Find("2000plus").gameObject;
        normalAddItemButton = transform.Find("normalAddItem").gameObject;
        allAddItemButton = transform.Find("allAddItem").gameObject;
        heroLevelPlusButton = transform.Find("heroLevelPlus").gameObject;
        heroLevelLessButton = transform.Find("heroLevelLess").gameObject;
        changeTime10 = transform.Find("changeTime10").gameObject;
        changeTime24 = transform.Find("changeTime24").gameObject;

        // Color rule shared by the five debug toggles and their click handlers: a stored "true"
        // shows gray (on), any other non-empty stored value shows white (off), and with no stored
        // value the color mirrors the current UIManager flag. Example: Debug_SkipEvent unset and
        // uiManager.SkipEvent true gives gray.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")) && PlayerPrefs.GetString("Debug_SkipEvent") == "true")
        {
            skipEventButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")))
        {
            skipEventButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (GameSetting.uiManager.SkipEvent)
        {
            skipEventButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            skipEventButton.GetComponent<UISprite>().color = Color.white;
        }

        // Same rule for Debug_ShowDebug against uiManager.ShowDebugMessage.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")) && PlayerPrefs.GetString("Debug_ShowDebug") == "true")
        {
            showDebugButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")))
        {
            showDebugButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (GameSetting.uiManager.ShowDebugMessage)
        {
            showDebugButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            showDebugButton.GetComponent<UISprite>().color = Color.white;
        }

        // Same rule for Debug_NeedCache against uiManager.NeedCacheResources.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")) && PlayerPrefs.GetString("Debug_NeedCache") == "true")
        {
            needCacheButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")))
        {
            needCacheButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (GameSetting.uiManager.NeedCacheResources)
        {
            needCacheButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            needCacheButton.GetComponent<UISprite>().color = Color.white;
        }

        // Same rule for Debug_UnlockButton against uiManager.GameButtonUnlock.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")) && PlayerPrefs.GetString("Debug_UnlockButton") == "true")
        {
            unlockButtonButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")))
        {
            unlockButtonButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (GameSetting.uiManager.GameButtonUnlock)
        {
            unlockButtonButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            unlockButtonButton.GetComponent<UISprite>().color = Color.white;
        }

        // Same rule for Debug_UnlockDilao against uiManager.UnlockDilao.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")) && PlayerPrefs.GetString("Debug_UnlockDilao") == "true")
        {
            unlockDilaoButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")))
        {
            unlockDilaoButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (GameSetting.uiManager.UnlockDilao)
        {
            unlockDilaoButton.GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            unlockDilaoButton.GetComponent<UISprite>().color = Color.white;
        }

        // The toggle handlers only write PlayerPrefs and recolor; the UIManager flags themselves
        // are set from PlayerPrefs by InitDebugValue.
        UIEventListener.Get(skipEventButton).onClick = ClickSkipEventButton;
        UIEventListener.Get(showDebugButton).onClick = ClickShowDebugButton;
        UIEventListener.Get(needCacheButton).onClick = ClickNeedCacheButton;
        UIEventListener.Get(clearDataButton).onClick = ClickClearDataButton;
        UIEventListener.Get(unlockButtonButton).onClick = ClickUnlockButtonButton;
        UIEventListener.Get(unlockDilaoButton).onClick = ClickUnlockDilaoButton;

        // The remaining debug buttons mostly act at once on live game data, such as dungeon
        // definitions, items and hero levels, rather than on stored settings.
        UIEventListener.Get(Plus1001Button).onClick = ClickPlus1001Button;
        UIEventListener.Get(Plus2000Button).onClick = ClickPlus2000Button;

        UIEventListener.Get(normalAddItemButton).onClick = ClickNormalAddItemButton;
        UIEventListener.Get(allAddItemButton).onClick = ClickAllAddItemButton;

        UIEventListener.Get(heroLevelPlusButton).onClick = ClickHeroLevelPlusButton;
        UIEventListener.Get(heroLevelLessButton).onClick = ClickHeroLevelLessButton;

        UIEventListener.Get(changeTime10).onClick = ClickChangeTime10;
        UIEventListener.Get(changeTime24).onClick = ClickChangeTime24;



        // All debug buttons start hidden on every Init, whatever was revealed before; only
        // ClickPingLunButtonOld turns them back on.
        skipEventButton.SetActive(false);
        showDebugButton.SetActive(false);
        needCacheButton.SetActive(false);
        clearDataButton.SetActive(false);
        unlockButtonButton.SetActive(false);
        unlockDilaoButton.SetActive(false);
        Plus1001Button.SetActive(false);
        Plus2000Button.SetActive(false);
        normalAddItemButton.SetActive(false);
        allAddItemButton.SetActive(false);
        heroLevelPlusButton.SetActive(false);
        heroLevelLessButton.SetActive(false);
        changeTime10.SetActive(false);
        changeTime24.SetActive(false);

        // The whole referral panel is optional, but once BounsCodeLabel is found the other listed
        // children are assumed to exist and are fetched without checks.
        if (transform.Find("BounsMainBack/BounsCodeLabel") != null)
        {
            bounsCode = transform.Find("BounsMainBack/BounsCodeLabel").GetComponent<UILabel>();
            returnCode = transform.Find("BounsMainBack/ReturnCodeLabel").GetComponent<UILabel>();
            codeTypeWriter = transform.Find("BounsMainBack/TextWrite/TextLabel").GetComponent<UILabel>();
            bounsInfoButton = transform.Find("BounsMainBack/InfoLabel/button").gameObject;
            yesButton = transform.Find("BounsMainBack/YesButton").gameObject;
            bounsBack1 = transform.Find("BounsMainBack/BounsBack1").GetComponent<UISprite>();
            bounsIcon1 = transform.Find("BounsMainBack/BounsBack1/BounsIcon1").GetComponent<UISprite>();
            bounsBack2 = transform.Find("BounsMainBack/BounsBack2").GetComponent<UISprite>();
            bounsIcon2 = transform.Find("BounsMainBack/BounsBack2/BounsIcon2").GetComponent<UISprite>();
            bounsBack3 = transform.Find("BounsMainBack/BounsBack3").GetComponent<UISprite>();
            bounsIcon3 = transform.Find("BounsMainBack/BounsBack3/BounsIcon3").GetComponent<UISprite>();
            // Each reward icon claims its slot through its own handler; CheckBounsCount and those
            // handlers disable the icon's BoxCollider to stop further clicks.
            UIEventListener.Get(bounsIcon1.gameObject).onClick = ClickBounsItem1Button;
            UIEventListener.Get(bounsIcon2.gameObject).onClick = ClickBounsItem2Button;
            UIEventListener.Get(bounsIcon3.gameObject).onClick = ClickBounsItem3Button;

            // YesButton submits the text typed into codeTypeWriter; the info button only shows a
            // localized message.
            UIEventListener.Get(yesButton).onClick = ClickYesButton;
            UIEventListener.Get(bounsInfoButton).onClick = ClickBounsInfoButton;
        }

        // On this platform type the new review button is hidden and the help button is moved to x
        // = 0 and widened; this branch expects button4 and buttonHelp to have been found above.
        if (GameSetting.gameManager.platformType == PlatformType.Baidu)
        {
            pinglunButtonNew.SetActive(false);


            // Only the x coordinate changes; y and z keep their scene values.
            Vector3 helpButtonPos = helpButton.transform.localPosition;
            helpButtonPos.x = 0;
            helpButton.transform.localPosition = helpButtonPos;
            // The sprite is switched to Sliced so a width of 200 keeps the sprite's borders
            // instead of stretching the whole image, and the label is widened to 150 to fit.
            if (helpButton.GetComponent<UISprite>() != null)
            {
                helpButton.GetComponent<UISprite>().width = 200;
                helpButton.GetComponent<UISprite>().type = UIBasicSprite.Type.Sliced;
            }
            if (helpButtonLabel != null)
            {
                helpButtonLabel.width = 150;
            }
        }
    }

    private string languageState = string.Empty;
    /// <summary>
    /// Applies one of four language states: exactly one SelectIcon is shown, the string is saved
    /// under languageState, GameManager.useLanguageType is set and GameManager.ChangeLanguage is
    /// called. The strings must match those tested in Init; for example "japan" maps to
    /// LanguageType.Japanese.
    /// </summary>
    public void SelectLanguageIcon(string p_LanguageState)
    {
        if (p_LanguageState == "english")
        {
            chineseIcon.gameObject.SetActive(false);
            englishIcon.gameObject.SetActive(true);
            japanIcon.gameObject.SetActive(false);
            koreanIcon.gameObject.SetActive(false);
            // The value is saved on every call, including the calls Init makes while restoring,
            // which simply rewrite the same value.
            PlayerPrefs.SetString("languageState", "english");
            GameManager.useLanguageType = LanguageType.English;
            GameManager.ChangeLanguage();
        }
        else if (p_LanguageState == "chinese")
        {
            chineseIcon.gameObject.SetActive(true);
            englishIcon.gameObject.SetActive(false);
            japanIcon.gameObject.SetActive(false);
            koreanIcon.gameObject.SetActive(false);
            PlayerPrefs.SetString("languageState", "chinese");
            GameManager.useLanguageType = LanguageType.Chinese;
            GameManager.ChangeLanguage();
        }
        else if (p_LanguageState == "japan")
        {
            chineseIcon.gameObject.SetActive(false);
            englishIcon.gameObject.SetActive(false);
            japanIcon.gameObject.SetActive(true);
            koreanIcon.gameObject.SetActive(false);
            PlayerPrefs.SetString("languageState", "japan");
            GameManager.useLanguageType = LanguageType.Japanese;
            GameManager.ChangeLanguage();
        }
        else if (p_LanguageState == "korean")
        {
            chineseIcon.gameObject.SetActive(false);
            englishIcon.gameObject.SetActive(false);
            japanIcon.gameObject.SetActive(false);
            koreanIcon.gameObject.SetActive(true);
            PlayerPrefs.SetString("languageState", "korean");
            GameManager.useLanguageType = LanguageType.Korean;
            GameManager.ChangeLanguage();
        }
        else
        {
            // An unknown string changes nothing; only the error is logged.
            Debug.LogError("语言识别出错：" + p_LanguageState);
        }
    }

    /// <summary>
    /// Cooldown span added to GameSetting.GetSystemTime() by ClickHelpLogic; it is in whatever
    /// units GetSystemTime returns, and being public static it can be changed from other code.
    /// </summary>
    public static int helpTime = 16000;
    /// <summary>
    /// Set on the first slider callback so the stored volume is loaded into the slider only once
    /// per panel instance.
    /// </summary>
    bool initMusic = false;
    /// <summary>
    /// Called from MusicSlider's onChange. The first call seeds the stored volume (50 on a fresh
    /// install, tracked by firstInitMusicVolume) and moves the slider to it; every call then passes
    /// the slider position, scaled to 0–100, to soundManager.ChangeBgmVolume.
    /// </summary>
    public void SetMusicValue()
    {
        if (!initMusic)
        {
            initMusic = true;

            // firstInitMusicVolume reads 0 until the first seeding, so after PlayerPrefs.DeleteAll
            // the default of 50 is written again.
            if (PlayerPrefs.GetInt("firstInitMusicVolume") == 0)
            {
                PlayerPrefs.SetInt("firstInitMusicVolume", 1);
                PlayerPrefs.SetFloat("musicVolume", 50);
            }
            // PlayerPrefs keeps the volume on a 0–100 scale while the slider runs from 0 to 1: a
            // stored 50 puts the slider at 0.5.
            UIProgressBar.current.value = PlayerPrefs.GetFloat("musicVolume") * .01f;
        }
        if (UIProgressBar.current != null)
        {
            // Example: a slider at 0.37 sends 37 to ChangeBgmVolume; the true argument is passed
            // on unchanged to the sound manager.
            GameSetting.gameManager.soundManager.ChangeBgmVolume(UIProgressBar.current.value * 100, true);
            string value = Mathf.RoundToInt(UIProgressBar.current.value * 100).ToString() + "%";

        }
    }

    bool initSound = false;
    /// <summary>
    /// Sound-effect counterpart of SetMusicValue, called from SoundSlider's onChange, with its own
    /// flag, its own firstInitSoundVolume and soundVolume keys and a ChangeSoundVolume call.
    /// </summary>
    public void SetSoundValue()
    {
        if (!initSound)
        {
            initSound = true;

            if (PlayerPrefs.GetInt("firstInitSoundVolume") == 0)
            {
                PlayerPrefs.SetInt("firstInitSoundVolume", 1);
                PlayerPrefs.SetFloat("soundVolume", 50);
            }
            // Same scaling as for music: a stored 80 gives a slider value of 0.8.
            UIProgressBar.current.value = PlayerPrefs.GetFloat("soundVolume") * .01f;
        }
        if (UIProgressBar.current != null)
        {
            GameSetting.gameManager.soundManager.ChangeSoundVolume(UIProgressBar.current.value * 100, true);
            string value = Mathf.RoundToInt(UIProgressBar.current.value * 100).ToString() + "%";

        }
    }

    /// <summary>
    /// The four language buttons differ only in the state string they pass to SelectLanguageIcon.
    /// </summary>
    public void ClickEnglishButton(GameObject button)
    {
        SelectLanguageIcon("english");
    }

    public void ClickChineseButton(GameObject button)
    {
        SelectLanguageIcon("chinese");
    }

    public void ClickJapanButton(GameObject button)
    {
        SelectLanguageIcon("japan");
    }

    public void ClickKoreanButton(GameObject button)
    {
        SelectLanguageIcon("korean");
    }

    /// <summary>
    /// Plays the close sound and returns to the previous UI through uiManager.ReturnUI.
    /// </summary>
    public void ClickExitButton(GameObject button)
    {
        GameSetting.gameManager.soundManager.AddSound("menu_close");
        GameSetting.uiManager.ReturnUI();
    }

    /// <summary>
    /// Opens an external review page in the browser; one platform type gets its own page and all
    /// others share a second one.
    /// </summary>
    public void ClickPingLunButtonNew(GameObject button)
    {
        if(GameSetting.gameManager.platformType == PlatformType.UC)
        {
            Application.OpenURL("http://a.9game.cn/mowangcunzhanghezahuodian/");
        }
        else
        {
            Application.OpenURL("https://www.taptap.com/app/58794/review?order=update#review-list");
        }
    }

    /// <summary>
    /// Counts clicks on the old review button while the game is in debug mode; Init resets it to 0.
    /// </summary>
    int DebugModeCount = 0;
    /// <summary>
    /// Hidden entry to the debug buttons: clicks only count while gameManager.DebugMode is true,
    /// and from the fifth click on, the normal buttons are hidden and all fourteen debug buttons
    /// shown. Example: four clicks change nothing visible, the fifth opens the menu, and later
    /// clicks repeat the same SetActive calls.
    /// </summary>
    public void ClickPingLunButtonOld(GameObject button)
    {
        if (GameSetting.gameManager.DebugMode)
        {
            DebugModeCount++;
            if (DebugModeCount >= 5)
            {
                // The normal content is hidden first; only a later Init hides the debug buttons
                // again.
                otherBack.SetActive(false);
                pinglunButtonOld.SetActive(false);
                fenxiangButton.SetActive(false);

                skipEventButton.SetActive(true);
                showDebugButton.SetActive(true);
                needCacheButton.SetActive(true);
                clearDataButton.SetActive(true);
                unlockButtonButton.SetActive(true);
                unlockDilaoButton.SetActive(true);
                Plus1001Button.SetActive(true);
                Plus2000Button.SetActive(true);
                normalAddItemButton.SetActive(true);
                allAddItemButton.SetActive(true);
                heroLevelPlusButton.SetActive(true);
                heroLevelLessButton.SetActive(true);
                changeTime10.SetActive(true);
                changeTime24.SetActive(true);
            }
        }
    }

    public void ClickFenXiangButton(GameObject button)
    {

    }

    /// <summary>
    /// Asks for confirmation with the localized helpButtonLogic text and passes ClickHelpLogic as
    /// the confirm dialog's callback.
    /// </summary>
    public void ClickHelpButton(GameObject button)
    {
        string tipString = LanguageConfig.GetLanguageDefText("helpButtonLogic");
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(tipString, ClickHelpLogic);
    }

    /// <summary>
    /// Help action with a cooldown: if the stored deadline has not passed it shows a cooldown tip
    /// and closes the UI; otherwise it stores a new deadline, clears the state of every hero that
    /// is not sleeping and quits the application.
    /// </summary>
    public void ClickHelpLogic(GameObject button)
    {
        // HelpButtonTime holds the earliest time the action may run again, as a decimal string in
        // GetSystemTime units; an empty value means no cooldown is running. long.Parse throws on
        // any other text.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("HelpButtonTime")))
        {
            // This local helpTime shadows the static field, so the field is reached as
            // SystemManager.helpTime throughout this method.
            long helpTime = long.Parse(PlayerPrefs.GetString("HelpButtonTime"));
            long systemTime = GameSetting.GetSystemTime();

            // A deadline further ahead than one full cooldown is pulled in to now plus helpTime.
            // Example with helpTime 16000: now 100000 and stored 130000 give a gap of 30000, so
            // the deadline becomes 116000 and the action is still blocked.
            if ((helpTime - systemTime) > SystemManager.helpTime)
            {
                helpTime = systemTime + SystemManager.helpTime;
            }

            // Example: stored 90000 with now 100000 falls through and runs the action; stored
            // 116000 with now 100000 is still cooling down.
            if (systemTime < helpTime)
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("helpIsCoolDown"), "normal");
                GameSetting.uiManager.ReturnUI();
                return;
            }
        }

        // The new deadline is written before the hero check, so the cooldown starts even when
        // there are no heroes and the method returns early.
        PlayerPrefs.SetString("HelpButtonTime",
            (GameSetting.GetSystemTime() + SystemManager.helpTime).ToString());

        // heroDataCount and heroData0, heroData1, ... are the keys InputAllHeroData uploads and
        // GetServerHeroData restores; each heroDataN holds a hero ID.
        int heroCount = PlayerPrefs.GetInt("heroDataCount");
        string heroID = string.Empty;
        // With no heroes nothing is cleared and the application is not quit.
        if (heroCount <= 0)
        {
            return;
        }
        for (int i = 0; i < heroCount; i++)
        {
            heroID = PlayerPrefs.GetString("heroData" + i.ToString());
            // Sleeping heroes keep their state; every other hero's heroDataState is emptied, the
            // same empty value SaveServerOtherData uploads for non-sleeping heroes.
            if (PlayerPrefs.GetString("heroDataState" + heroID) != "sleep")
            {
                PlayerPrefs.SetString("heroDataState" + heroID, "");
            }
        }

        // Application.Quit is ignored in the Unity editor, where ReturnUI still closes the panel.
        Application.Quit();
        GameSetting.uiManager.ReturnUI();
    }

    /// <summary>
    /// Flips Debug_SkipEvent by the same three-way rule as Init: an explicit "true" becomes
    /// "false", any other stored value becomes "true", and with nothing stored the inverse of
    /// uiManager.SkipEvent is written. After the first click a value is always stored, so later
    /// clicks simply alternate.
    /// </summary>
    public void ClickSkipEventButton(GameObject button)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")) && PlayerPrefs.GetString("Debug_SkipEvent") == "true")
        {
            PlayerPrefs.SetString("Debug_SkipEvent", "false");
            skipEventButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")))
        {
            PlayerPrefs.SetString("Debug_SkipEvent", "true");
            skipEventButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (GameSetting.uiManager.SkipEvent)
        {
            PlayerPrefs.SetString("Debug_SkipEvent", "false");
            skipEventButton.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PlayerPrefs.SetString("Debug_SkipEvent", "true");
            skipEventButton.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Same toggle for Debug_ShowDebug, falling back to uiManager.ShowDebugMessage when nothing is
    /// stored.
    /// </summary>
    public void ClickShowDebugButton(GameObject button)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")) && PlayerPrefs.GetString("Debug_ShowDebug") == "true")
        {
            PlayerPrefs.SetString("Debug_ShowDebug", "false");
            showDebugButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")))
        {
            PlayerPrefs.SetString("Debug_ShowDebug", "true");
            showDebugButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (GameSetting.uiManager.ShowDebugMessage)
        {
            PlayerPrefs.SetString("Debug_ShowDebug", "false");
            showDebugButton.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PlayerPrefs.SetString("Debug_ShowDebug", "true");
            showDebugButton.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Same toggle for Debug_NeedCache, falling back to uiManager.NeedCacheResources when nothing
    /// is stored.
    /// </summary>
    public void ClickNeedCacheButton(GameObject button)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")) && PlayerPrefs.GetString("Debug_NeedCache") == "true")
        {
            PlayerPrefs.SetString("Debug_NeedCache", "false");
            needCacheButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")))
        {
            PlayerPrefs.SetString("Debug_NeedCache", "true");
            needCacheButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (GameSetting.uiManager.NeedCacheResources)
        {
            PlayerPrefs.SetString("Debug_NeedCache", "false");
            needCacheButton.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PlayerPrefs.SetString("Debug_NeedCache", "true");
            needCacheButton.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, not only the debug ones: language, volumes, referral progress
    /// and every locally stored save value go with it, and nothing is reloaded here.
    /// </summary>
    public void ClickClearDataButton(GameObject button)
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Same toggle for Debug_UnlockButton, falling back to uiManager.GameButtonUnlock when nothing
    /// is stored.
    /// </summary>
    public void ClickUnlockButtonButton(GameObject button)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")) && PlayerPrefs.GetString("Debug_UnlockButton") == "true")
        {
            PlayerPrefs.SetString("Debug_UnlockButton", "false");
            unlockButtonButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")))
        {
            PlayerPrefs.SetString("Debug_UnlockButton", "true");
            unlockButtonButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (GameSetting.uiManager.GameButtonUnlock)
        {
            PlayerPrefs.SetString("Debug_UnlockButton", "false");
            unlockButtonButton.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PlayerPrefs.SetString("Debug_UnlockButton", "true");
            unlockButtonButton.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Same toggle for Debug_UnlockDilao, falling back to uiManager.UnlockDilao when nothing is
    /// stored.
    /// </summary>
    public void ClickUnlockDilaoButton(GameObject button)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")) && PlayerPrefs.GetString("Debug_UnlockDilao") == "true")
        {
            PlayerPrefs.SetString("Debug_UnlockDilao", "false");
            unlockDilaoButton.GetComponent<UISprite>().color = Color.white;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")))
        {
            PlayerPrefs.SetString("Debug_UnlockDilao", "true");
            unlockDilaoButton.GetComponent<UISprite>().color = Color.gray;
        }
        else if (GameSetting.uiManager.UnlockDilao)
        {
            PlayerPrefs.SetString("Debug_UnlockDilao", "false");
            unlockDilaoButton.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            PlayerPrefs.SetString("Debug_UnlockDilao", "true");
            unlockDilaoButton.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// Raises completeCount on the in-memory definition for id 1001; nothing is written to
    /// PlayerPrefs here, but SaveDilaoCompleteData uploads the raised count straight from the
    /// definition.
    /// </summary>
    public void ClickPlus1001Button(GameObject button)
    {
        DilaoDef def = DilaoConfig.GetDefinition(1001);
        def.completeCount++;
    }

    /// <summary>
    /// Same as ClickPlus1001Button for id 2000.
    /// </summary>
    public void ClickPlus2000Button(GameObject button)
    {
        DilaoDef def = DilaoConfig.GetDefinition(2000);
        def.completeCount++;
    }

    /// <summary>
    /// Grants a fixed bundle of gems, money and items, and also steps androidAdListener.adTestMode.
    /// </summary>
    public void ClickNormalAddItemButton(GameObject button)
    {
        PlayerData.AddGem(5);
        PlayerData.AddMoney(50000);
        PlayerData.Additem(10007, 1, false);
        PlayerData.Additem(10010, 5, false);
        PlayerData.Additem(10011, 5, false);
        PlayerData.Additem(10012, 5, false);
        PlayerData.Additem(10104, 5, false);
        PlayerData.Additem(10114, 5, false);
        PlayerData.Additem(10118, 5, false);
        PlayerData.Additem(10109, 5, false);
        PlayerData.Additem(10120, 5, false);

        PlayerData.Additem(11000, 5, false);
        PlayerData.Additem(11005, 1, false);

        // adTestMode cycles from 1 to 10 and is shown as a tip after each click: 9 becomes 10, 10
        // wraps to 1, and a value below 1 just counts upward.
        if (GameSetting.uiManager.androidAdListener.adTestMode < 10)
        {
            GameSetting.uiManager.androidAdListener.adTestMode++;
            GameSetting.uiManager.TanChuTip(GameSetting.uiManager.androidAdListener.adTestMode.ToString(), "normal");
        }
        else
        {
            GameSetting.uiManager.androidAdListener.adTestMode = 1;
            GameSetting.uiManager.TanChuTip(GameSetting.uiManager.androidAdListener.adTestMode.ToString(), "normal");
        }
    }

    /// <summary>
    /// Adds one of every item defined in ItemConfig.defs.
    /// </summary>
    public void ClickAllAddItemButton(GameObject button)
    {
        foreach (ItemDef def in ItemConfig.defs.Values)
        {
            PlayerData.Additem(def.id, 1, false);
        }
    }

    /// <summary>
    /// Raises every hero's level by one with no upper bound; experience is left as it is.
    /// </summary>
    public void ClickHeroLevelPlusButton(GameObject button)
    {
        foreach (MineBotAI mineBotAI in GameSetting.gameManager.m_HeroBotList)
        {
            mineBotAI.heroProfile.level++;
        }
    }

    /// <summary>
    /// Lowers every hero above level 1 by one level and zeroes its experience; heroes at level 1 or
    /// below are untouched.
    /// </summary>
    public void ClickHeroLevelLessButton(GameObject button)
    {
        foreach (MineBotAI mineBotAI in GameSetting.gameManager.m_HeroBotList)
        {
            if (mineBotAI.heroProfile.level > 1)
            {
                mineBotAI.heroProfile.level--;
                mineBotAI.heroProfile.Exp = 0;
            }
        }
    }

    /// <summary>
    /// Sets ChangeGameTime to 10 and clears the stored override, so InitDebugValue leaves
    /// ChangeGameTime alone on the next start.
    /// </summary>
    public void ClickChangeTime10(GameObject button)
    {
        PlayerPrefs.SetString("Debug_ChangeTime", "");
        GameSetting.gameManager.ChangeGameTime = 10;
    }

    /// <summary>
    /// Sets ChangeGameTime to 24 and stores "24", which InitDebugValue restores on the next start.
    /// </summary>
    public void ClickChangeTime24(GameObject button)
    {
        PlayerPrefs.SetString("Debug_ChangeTime", "24");
        GameSetting.gameManager.ChangeGameTime = 24;
    }

    /// <summary>
    /// Copies the stored debug settings into a UIManager: for each of the five toggles a stored
    /// "true" sets the flag, another non-empty value clears it, and an empty key leaves the flag's
    /// current value. When Debug_ChangeTime is stored it also writes GameSetting.gameManager, which
    /// must exist by then.
    /// </summary>
    public static void InitDebugValue(UIManager p_Uimanager)
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")) && PlayerPrefs.GetString("Debug_SkipEvent") == "true")
        {
            p_Uimanager.SkipEvent = true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_SkipEvent")))
        {
            p_Uimanager.SkipEvent = false;
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")) && PlayerPrefs.GetString("Debug_ShowDebug") == "true")
        {
            p_Uimanager.ShowDebugMessage = true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ShowDebug")))
        {
            p_Uimanager.ShowDebugMessage = false;
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")) && PlayerPrefs.GetString("Debug_NeedCache") == "true")
        {
            p_Uimanager.NeedCacheResources = true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_NeedCache")))
        {
            p_Uimanager.NeedCacheResources = false;
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")) && PlayerPrefs.GetString("Debug_UnlockButton") == "true")
        {
            p_Uimanager.GameButtonUnlock = true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockButton")))
        {
            p_Uimanager.GameButtonUnlock = false;
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")) && PlayerPrefs.GetString("Debug_UnlockDilao") == "true")
        {
            p_Uimanager.UnlockDilao = true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_UnlockDilao")))
        {
            p_Uimanager.UnlockDilao = false;
        }

        // The only values this class writes under Debug_ChangeTime are "" and "24"; int.Parse
        // would throw on anything else.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Debug_ChangeTime")))
        {
            GameSetting.gameManager.ChangeGameTime = int.Parse(PlayerPrefs.GetString("Debug_ChangeTime"));
        }
    }

    /// <summary>
    /// Submits a typed code. It needs the referral panel, an AppStore.IsPhoneState of "phone" and a
    /// PhoneBounsID of at least two characters; otherwise it shows a tip or clears the input and
    /// stops.
    /// </summary>
    public void ClickYesButton(GameObject button)
    {
        if (codeTypeWriter == null)
        {
            return;
        }
        // In debug mode the tip also shows the reported IsPhoneState value.
        if (AppStore.IsPhoneState != "phone")
        {
            if (GameSetting.gameManager.DebugMode)
            {
                GameSetting.uiManager.TanChuTip("不支持的机型: " + AppStore.IsPhoneState, "normal");
            }
            else
            {
                GameSetting.uiManager.TanChuTip("不支持的机型", "normal");//不支持的机型
            }
            return;
        }
        // A missing ID clears the input box instead of showing a message.
        if (string.IsNullOrEmpty(AppStore.PhoneBounsID) || AppStore.PhoneBounsID.Length <= 1)
        {
            codeTypeWriter.text = string.Empty;
            return;
        }
        // The raw text goes to GetReturnCode, which parses it and decides whether it is another
        // device's code or a return code.
        GetReturnCode(codeTypeWriter.text);
    }

    /// <summary>
    /// Shows the localized systemTitleText7 explanation through ShowCommonConfirmUI2.
    /// </summary>
    public void ClickBounsInfoButton(GameObject button)
    {
        string tempTxt = LanguageConfig.GetLanguageDefText("systemTitleText7");
        GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(tempTxt);
    }

    /// <summary>
    /// PlayerPrefs keys for the referral state: BounsCountKey counts accepted return codes,
    /// BounsItemKey plus "1", "2" or "3" marks a claimed slot, and ResetCodeKey holds the return
    /// code this device generated after accepting another device's code.
    /// </summary>
    public static string BounsCountKey = "BounsCountKey";
    public static string BounsItemKey = "BounsItemKey";
    public static string ResetCodeKey = "ResetCodeKey";
    /// <summary>
    /// Cache of this device's own code, filled by ResetBounsCode and kept for the rest of the run;
    /// an empty result from GetBounsCode is recomputed on the next call.
    /// </summary>
    public static string BounsCode = string.Empty;

    /// <summary>
    /// Refreshes the three reward slots from BounsCountKey: slots up to the count are white, the
    /// rest gray with their colliders off. A lit slot is clickable unless its BounsItemKey flag is
    /// set, in which case its collider and icon sprite are disabled. Does nothing without the panel
    /// or on a non-phone device.
    /// </summary>
    public void CheckBounsCount()
    {
        if (bounsBack1 == null || AppStore.IsPhoneState != "phone")
        {
            return;
        }
        // A count of 2 lights slots 1 and 2 and leaves slot 3 gray; any count of 3 or more lights
        // all three. A negative count matches no branch and leaves the slots as they were.
        int value = PlayerPrefs.GetInt(BounsCountKey);
        try
        {
            if (value == 0)
            {
                bounsBack1.color = Color.gray;
                bounsIcon1.color = Color.gray;
                bounsBack2.color = Color.gray;
                bounsIcon2.color = Color.gray;
                bounsBack3.color = Color.gray;
                bounsIcon3.color = Color.gray;
                // With no accepted codes every slot is gray and unclickable, whatever its
                // BounsItemKey flag says.
                bounsIcon1.GetComponent<BoxCollider>().enabled = false;
                bounsIcon2.GetComponent<BoxCollider>().enabled = false;
                bounsIcon3.GetComponent<BoxCollider>().enabled = false;
            }
            else if (value == 1)
            {
                bounsBack1.color = Color.white;
                bounsIcon1.color = Color.white;
                bounsBack2.color = Color.gray;
                bounsIcon2.color = Color.gray;
                bounsBack3.color = Color.gray;
                bounsIcon3.color = Color.gray;
                // A claimed slot hides its icon sprite as well, so only the white background
                // remains.
                if (PlayerPrefs.GetInt(BounsItemKey + "1") > 0)
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon1.enabled = false;
                }
                else
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = true;
                }
                bounsIcon2.GetComponent<BoxCollider>().enabled = false;
                bounsIcon3.GetComponent<BoxCollider>().enabled = false;
            }
            else if (value == 2)
            {
                bounsBack1.color = Color.white;
                bounsIcon1.color = Color.white;
                bounsBack2.color = Color.white;
                bounsIcon2.color = Color.white;
                bounsBack3.color = Color.gray;
                bounsIcon3.color = Color.gray;
                if (PlayerPrefs.GetInt(BounsItemKey + "1") > 0)
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon1.enabled = false;
                }
                else
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = true;
                }
                if (PlayerPrefs.GetInt(BounsItemKey + "2") > 0)
                {
                    bounsIcon2.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon2.enabled = false;
                }
                else
                {
                    bounsIcon2.GetComponent<BoxCollider>().enabled = true;
                }
                bounsIcon3.GetComponent<BoxCollider>().enabled = false;
            }
            else if (value >= 3)
            {
                bounsBack1.color = Color.white;
                bounsIcon1.color = Color.white;
                bounsBack2.color = Color.white;
                bounsIcon2.color = Color.white;
                bounsBack3.color = Color.white;
                bounsIcon3.color = Color.white;
                if (PlayerPrefs.GetInt(BounsItemKey + "1") > 0)
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon1.enabled = false;
                }
                else
                {
                    bounsIcon1.GetComponent<BoxCollider>().enabled = true;
                }
                if (PlayerPrefs.GetInt(BounsItemKey + "2") > 0)
                {
                    bounsIcon2.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon2.enabled = false;
                }
                else
                {
                    bounsIcon2.GetComponent<BoxCollider>().enabled = true;
                }
                if (PlayerPrefs.GetInt(BounsItemKey + "3") > 0)
                {
                    bounsIcon3.GetComponent<BoxCollider>().enabled = false;
                    bounsIcon3.enabled = false;
                }
                else
                {
                    bounsIcon3.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }
        catch
        {
            // Any exception, such as a missing BoxCollider on an icon, is only logged, and the
            // slots keep whatever state was set before it.
            Debug.LogError("CheckBounsCount:出错");
        }
    }

    /// <summary>
    /// Shows this device's own code and, if one was made earlier, the return code stored under
    /// ResetCodeKey, each after a localized prefix. Needs the panel, a phone device and a
    /// PhoneBounsID of two or more characters.
    /// </summary>
    public void ResetBounsCode()
    {
        if (bounsCode == null || returnCode == null || AppStore.IsPhoneState != "phone")
        {
            return;
        }
        if (string.IsNullOrEmpty(AppStore.PhoneBounsID) || AppStore.PhoneBounsID.Length <= 1)
        {
            return;
        }

        // The code depends only on PhoneBounsID, so it is computed once and cached in the static
        // BounsCode.
        if (string.IsNullOrEmpty(BounsCode) || BounsCode.Length <= 1)
        {
            BounsCode = GetBounsCode(AppStore.PhoneBounsID);
        }
        bounsCode.text = LanguageConfig.GetLanguageDefText("systemTitleText4") + BounsCode;
        // Without a stored return code the label keeps its scene text.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResetCodeKey)))
        {
            returnCode.text = LanguageConfig.GetLanguageDefText("systemTitleText5") + PlayerPrefs.GetString(ResetCodeKey);
        }
    }

    /// <summary>
    /// True when the reversed last four characters of AppStore.PhoneBounsID, compared
    /// case-insensitively, appear anywhere in the given text. Example: an ID ending in "1234" gives
    /// "4321", so "a4321" matches and "43f21" does not. A null argument or an ID shorter than four
    /// characters throws inside the try and yields false.
    /// </summary>
    public static bool CheckIsSameToSelfPhoneID(string p_BounsCode)
    {
        try
        {
            p_BounsCode = p_BounsCode.ToLower();

            string temp = string.Empty;
            // Characters are taken from the end backwards, so position 0 of temp is the ID's last
            // character.
            temp = temp.Insert(0, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 1].ToString());
            temp = temp.Insert(1, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 2].ToString());
            temp = temp.Insert(2, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 3].ToString());
            temp = temp.Insert(3, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 4].ToString());
            temp = temp.ToLower();
            if (p_BounsCode.IndexOf(temp) >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Builds this device's shareable code: the last four ID characters in reverse order with "f",
    /// "a" and "d" woven in, read as hexadecimal and returned in decimal. Example: an ID ending
    /// "1234" gives "4321", then "4321d", "432a1d", "43f2a1d", which is 0x43F2A1D = 71248413. A
    /// character that is not a hex digit, or an ID shorter than four characters, makes this fail
    /// and return an empty string.
    /// </summary>
    public static string GetBounsCode(string p_PhoneID)
    {
        string ss = string.Empty;
        ulong value = 0;
        try
        {
            ss = ss.Insert(0, p_PhoneID[p_PhoneID.Length - 1].ToString());
            ss = ss.Insert(1, p_PhoneID[p_PhoneID.Length - 2].ToString());
            ss = ss.Insert(2, p_PhoneID[p_PhoneID.Length - 3].ToString());
            ss = ss.Insert(3, p_PhoneID[p_PhoneID.Length - 4].ToString());
            // The three inserted letters land at positions length-5, length-3 and length-1 of the
            // finished string, exactly where GetReturnCode looks for "FAD".
            ss = ss.Insert(ss.Length, "d");
            ss = ss.Insert(ss.Length - 2, "a");
            ss = ss.Insert(ss.Length - 4, "f");
            // Seven hex digits always fit in a ulong; a reversed sequence starting with 0 loses
            // that digit once the number is printed back in hex, leaving three ID characters
            // instead of four.
            value = System.Convert.ToUInt64(ss, 16);
        }
        catch
        {
            Debug.LogError("转换出错222");
            return string.Empty;
        }
        return value.ToString();
    }

    /// <summary>
    /// Handles submitted text. The number is printed in uppercase hex; if the digits at length-5,
    /// length-3 and length-1 spell "FAD" the text is treated as another device's code, otherwise
    /// the number is passed to CheckReturnCode as a possible return code. Any parse or index error
    /// shows the invalid-request tip.
    /// </summary>
    private void GetReturnCode(string p_Code)
    {
        if (returnCode == null)
        {
            return;
        }

        try
        {
            // Text that is not a decimal integer within ulong range throws here and ends in the
            // catch below.
            ulong value = ulong.Parse(p_Code);
            // Example: "71248413" formats as "43F2A1D".
            string finalString = string.Format("{0:X}", value);

            string checkValue = string.Empty;
            int length = finalString.Length;
            // For "43F2A1D" (length 7) indexes 2, 4 and 6 give "F", "A" and "D". Text shorter than
            // five hex digits throws here.
            checkValue = checkValue.Insert(0, finalString[length - 5].ToString());
            checkValue = checkValue.Insert(1, finalString[length - 3].ToString());
            checkValue = checkValue.Insert(2, finalString[length - 1].ToString());

            if (checkValue == "FAD" || checkValue == "fad")
            {
                // A device accepts another device's code only once: with a return code already
                // stored, any further code is refused.
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResetCodeKey)))
                {
                    GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");
                    return;
                }
                // Each removal recomputes the position from the shortened length: "43F2A1D"
                // becomes "432A1D", then "4321D", then "4321", the other device's reversed ID
                // characters in uppercase.
                finalString = finalString.Remove(finalString.Length - 5, 1);
                finalString = finalString.Remove(finalString.Length - 3, 1);
                finalString = finalString.Remove(finalString.Length - 1, 1);

                // A device cannot accept its own code; the comparison is case-insensitive.
                if (CheckIsSameToSelfPhoneID(finalString))
                {
                    GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");
                    return;
                }

                // Starts the return code from this device's reversed last four ID characters.
                string ss = string.Empty;
                ss = ss.Insert(0, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 1].ToString());
                ss = ss.Insert(1, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 2].ToString());
                ss = ss.Insert(2, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 3].ToString());
                ss = ss.Insert(3, AppStore.PhoneBounsID[AppStore.PhoneBounsID.Length - 4].ToString());
                int indexT = 0;
                // Interleaves the other device's characters after each of this device's
                // characters, filling from the right. Example: own "8765" and other "4321" become
                // "87651", "876251", "8736251" and finally "84736251".
                for (int i = finalString.Length - 1; i >= 0; i--)
                {
                    ss = ss.Insert(ss.Length - indexT * 2, finalString[i].ToString());
                    indexT++;
                }

                // The interleaved text is read as hex and stored in decimal, e.g. 0x84736251 =
                // 2222154321; a non-hex character in this device's ID throws and shows the invalid
                // tip.
                value = System.Convert.ToUInt64(ss, 16);
                PlayerPrefs.SetString(ResetCodeKey, value.ToString());
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(ResetCodeKey)))
                {
                    returnCode.text = LanguageConfig.GetLanguageDefText("systemTitleText5") + PlayerPrefs.GetString(ResetCodeKey);
                }
                // The accepting device is rewarded at once with 10000 money; the first device can
                // then redeem the new return code through CheckReturnCode, since it carries that
                // device's characters at the odd positions.
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("systemTitleText10") + "10000垣");
                PlayerData.AddMoney(10000);
            }
            else
            {
                // Not a referral code, so the same number is tried as a return code.
                CheckReturnCode(value.ToString());
                return;
            }
        }
        catch
        {
            // Parse failures, too-short numbers and bad ID characters all end here with one
            // invalid-request tip.
            GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");//无效请求
        }
    }

    /// <summary>
    /// Redeems a return code made by another device. Hex positions length-7, -5, -3 and -1 must
    /// hold this device's reversed ID characters; positions length-8, -6, -4 and -2 hold the other
    /// device's, which serve as a PlayerPrefs key so each device is counted once. Success
    /// increments BounsCountKey and lights the next slot.
    /// </summary>
    public void CheckReturnCode(string p_ReturnCode)
    {
        try
        {
            ulong value = ulong.Parse(p_ReturnCode);
            string finalString = string.Format("{0:X}", value);

            string checkValue = string.Empty;
            string checkValueID = string.Empty;
            int length = finalString.Length;
            // For "84736251" this gives "4321", which matches on the device whose ID ends in
            // "1234".
            checkValue = checkValue.Insert(0, finalString[length - 7].ToString());
            checkValue = checkValue.Insert(1, finalString[length - 5].ToString());
            checkValue = checkValue.Insert(2, finalString[length - 3].ToString());
            checkValue = checkValue.Insert(3, finalString[length - 1].ToString());

            // The same text gives "8765", the redeeming device's reversed characters; fewer than
            // eight hex digits, as when that device's reversed ID starts with 0, throws and shows
            // the invalid tip.
            checkValueID = checkValueID.Insert(0, finalString[length - 8].ToString());
            checkValueID = checkValueID.Insert(1, finalString[length - 6].ToString());
            checkValueID = checkValueID.Insert(2, finalString[length - 4].ToString());
            checkValueID = checkValueID.Insert(3, finalString[length - 2].ToString());

            checkValue = checkValue.ToLower();
            checkValueID = checkValueID.ToLower();

            // Rejects return codes whose odd positions belong to a different device.
            if (CheckIsSameToSelfPhoneID(checkValue))
            {
            }
            else
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");
                return;
            }

            // A positive value under the other device's key means its code was already counted.
            if (PlayerPrefs.GetInt(checkValueID) > 0)
            {
                GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");
                // Even for an already counted device, a VersionChange916 value of 2 allows one
                // more acceptance and moves the value to 3, so this path runs at most once per
                // save; the invalid tip above is still shown first.
                if (PlayerPrefs.GetInt("VersionChange916") == 2)
                {
                    PlayerPrefs.SetInt("VersionChange916", 3);

                    PlayerPrefs.SetInt(checkValueID, 1);
                    BounsCodeIsSuccess();
                    GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("systemTitleText9"));//有效兑换码,点击收取礼物
                }
                else
                {
                    return;
                }
            }
            else
            {
                // First code from this device: mark it, count it and show the gift message.
                PlayerPrefs.SetInt(checkValueID, 1);
                BounsCodeIsSuccess();
                GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI2(LanguageConfig.GetLanguageDefText("systemTitleText9"));//有效兑换码,点击收取礼物
            }
        }
        catch
        {
            Debug.LogError("catch");
            GameSetting.uiManager.TanChuTip(LanguageConfig.GetLanguageDefText("systemTitleText8"), "normal");//无效请求
        }
    }

    /// <summary>
    /// Increments the number of accepted return codes and redraws the slots; there is no upper
    /// limit, and CheckBounsCount treats every count from 3 up alike.
    /// </summary>
    private void BounsCodeIsSuccess()
    {
        int value = PlayerPrefs.GetInt(BounsCountKey);
        value++;

        PlayerPrefs.SetInt(BounsCountKey, value);
        CheckBounsCount();
    }

    /// <summary>
    /// Claims slot 1 once: the flag is written first, so a repeated click returns at the top; it
    /// creates three drop items of id 888 at the icon, adds 3 gems and disables the icon.
    /// </summary>
    public void ClickBounsItem1Button(GameObject button)
    {
        if (PlayerPrefs.GetInt(BounsItemKey + "1") > 0)
        {
            return;
        }
        PlayerPrefs.SetInt(BounsItemKey + "1", 1);
        GameSetting.uiManager.dropItemManager.CreateDropItem(888, bounsIcon1.gameObject);
        GameSetting.uiManager.dropItemManager.CreateDropItem(888, bounsIcon1.gameObject);
        GameSetting.uiManager.dropItemManager.CreateDropItem(888, bounsIcon1.gameObject);
        PlayerData.AddGem(3);
        bounsIcon1.GetComponent<BoxCollider>().enabled = false;
        bounsIcon1.enabled = false;
    }

    /// <summary>
    /// Claims slot 2 once, creating drop item 80017 and setting its accessory state key to 1, the
    /// same key SaveServerBuildingData builds when its counter is 16.
    /// </summary>
    public void ClickBounsItem2Button(GameObject button)
    {
        if (PlayerPrefs.GetInt(BounsItemKey + "2") > 0)
        {
            return;
        }
        PlayerPrefs.SetInt(BounsItemKey + "2", 1);
        GameSetting.uiManager.dropItemManager.CreateDropItem(80017, bounsIcon2.gameObject);
        PlayerPrefs.SetInt("80017" + ItemConfig.AccessoryState_SaveKey, 1);
        bounsIcon2.GetComponent<BoxCollider>().enabled = false;
        bounsIcon2.enabled = false;
    }

    /// <summary>
    /// Claims slot 3 once, creating drop item 80020 and adding one of that item to the player's
    /// items.
    /// </summary>
    public void ClickBounsItem3Button(GameObject button)
    {
        if (PlayerPrefs.GetInt(BounsItemKey + "3") > 0)
        {
            return;
        }
        PlayerPrefs.SetInt(BounsItemKey + "3", 1);
        GameSetting.uiManager.dropItemManager.CreateDropItem(80020, bounsIcon3.gameObject);
        bounsIcon3.GetComponent<BoxCollider>().enabled = false;
        PlayerData.Additem(80020, 1, false);
        bounsIcon3.enabled = false;
    }


    ///////////////////////////////////////////////////////////以下存档/////////////////////////////////////////////////
    static string TABLENAME = "HeroData";
    /// <summary>
    /// Prefix for indexed keys (LoadDataPhoneIDKey0, LoadDataPhoneIDKey1, ...) that
    /// SaveServerOtherData uploads, one per entry in SavePanelManager.loadDataPhoneIDList.
    /// </summary>
    public static string LOADDATAPHONEIDKEY = "LoadDataPhoneIDKey";//读取存档的手机设备ID

    /// <summary>
    /// Builds a HeroBmobeData from PlayerPrefs and live game state and sends it to the HeroData
    /// table, updating row p_ObjectID by default or creating a new row when p_IsUpdate is false.
    /// The outcome reaches savePanelManager through SaveReturnSuccess or SaveReturnFailure when the
    /// request completes.
    /// </summary>
    public static void SendDataToBmob(string p_ObjectID, bool p_IsUpdate = true)
    {
        HeroBmobeData bmobData = new HeroBmobeData();
        SaveServerPlayerData(bmobData);//----玩家数据

        // tjljCjData is created here because both InputTjLjData calls append to it rather than
        // creating it.
        bmobData.tjljCjData = new List<string>();
        InputTjLjData(bmobData, true);
        InputTjLjData(bmobData, false);//----------铁匠-炼金

        // The first call fills zhizaoData and the second lianjinData; each creates its own list.
        InputZhizaoData(bmobData, true);
        InputZhizaoData(bmobData, false);//----------制造-炼金

        InputAllHeroData(bmobData);//---------小矮人

        // Forest first, then mine; each call replaces only its own list and returns early, without
        // creating it, when its logic object is null.
        SaveKuangForestData(bmobData, true);
        SaveKuangForestData(bmobData, false);//-----矿井-森林

        SaveDilaoCompleteData(bmobData);//---------地牢

        SaveSeverStandPointData(bmobData);//---------矮人站位

        SaveServerHomeData(bmobData);//-----------家园

        SaveServerBuildingData(bmobData);//--------建筑

        // SaveServerOtherData also empties the locally entered password value after copying it
        // into the upload, so that happens even if the request later fails.
        SaveServerOtherData(bmobData);//-------------------------------------------------其他

        // The callbacks run when the service replies; the bmobData captured here is the same
        // object passed to SaveReturnSuccess.
        if (p_IsUpdate)
        {
            GameManager.bMobUnity.Update(TABLENAME, p_ObjectID, bmobData,
          (resp, exception) =>
          {
              // On failure the exception message goes to SaveReturnFailure and SaveReturnSuccess
              // is not called.
              if (exception != null)
              {
                  Debug.LogError("保存失败, 失败原因为： " + exception.Message);
                  GameSetting.uiManager.savePanelManager.SaveReturnFailure(exception.Message);
                  return;
              }

              Debug.LogError("更新成功, @" + resp.updatedAt);
              GameSetting.uiManager.savePanelManager.SaveReturnSuccess(bmobData);
          });
        }
        else
        {
            // A create reply carries the new objectId, which is passed on to SaveReturnSuccess
            // together with the uploaded data.
            GameManager.bMobUnity.Create(TABLENAME, bmobData,
           (resp, exception) =>
           {
               if (exception != null)
               {
                   Debug.LogError("保存失败, 失败原因为： " + exception.Message);
                   GameSetting.uiManager.savePanelManager.SaveReturnFailure(exception.Message);
                   return;
               }

               Debug.LogError("保存成功, @" + resp.objectId);
               GameSetting.uiManager.savePanelManager.SaveReturnSuccess(bmobData, resp.objectId);
           });
        }
    }

    static cn.bmob.http.BmobCallback<HeroBmobeData> eb;

    /// <summary>
    /// Writes a downloaded save into PlayerPrefs section by section, in the same order
    /// SendDataToBmob built it. It only updates stored values; nothing here rebuilds scene objects
    /// from them. A null argument logs and returns.
    /// </summary>
    public static void GetHeroVillageData(HeroBmobeData p_HeroData)
    {
        if (p_HeroData == null)
        {
            Debug.LogError("存档为空");
            return;
        }
        // Each reader indexes its list directly, so an exception in one step stops the rest while
        // earlier sections stay written.
        GetServerPlayerData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerTjLjCJData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerZhizaoLJData(p_HeroData, true);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerZhizaoLJData(p_HeroData, false);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerHeroData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerKuangForestData(p_HeroData, true);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerKuangForestData(p_HeroData, false);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerDilaoComplete(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerStandPointData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerHomeData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerBuildingData(p_HeroData);
        if (saveDataDebug) Debug.LogError("////////////////////");
        GetServerOtherData(p_HeroData);
        Debug.LogError("读档成功");
    }

    /// <summary>
    /// 读取云端存档的数据并更新到场景中
    /// </summary>
    /// <param name="p_DataID"></param>
    public static void LoadServerData(string p_DataID)
    {
        // Fetches one HeroData row by id and hands it to savePanelManager.SaveReturnSuccess; this
        // method does not apply it to PlayerPrefs itself.
        GameManager.bMobUnity.Get<HeroBmobeData>(TABLENAME, p_DataID,
          (resp, exception) =>
          {
              if (exception != null)
              {
                  Debug.LogError("查询失败, 失败原因为： " + exception.Message);
                  GameSetting.uiManager.savePanelManager.SaveReturnFailure(exception.Message);
                  return;

              }
              HeroBmobeData p_BmobData = resp;
              GameSetting.uiManager.savePanelManager.SaveReturnSuccess(p_BmobData);
          });
    }

    /// <summary>
    /// 玩家数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveServerPlayerData(HeroBmobeData p_BmobData)
    {
        // Writes the player section as a flat list of alternating key and value entries: a key
        // ending in "!" is followed by a string value ending in "@", and a key ending in "#" by an
        // integer value ending in "$". GetServerPlayerData depends on each key being followed
        // directly by its value.
        p_BmobData.newPlayerData = new List<string>();
        p_BmobData.newPlayerData.Add("CunName!");
        p_BmobData.newPlayerData.Add(PlayerPrefs.GetString("CunName") + "@");
        p_BmobData.newPlayerData.Add("PlayerName!");
        p_BmobData.newPlayerData.Add(PlayerPrefs.GetString("PlayerName") + "@");
        p_BmobData.newPlayerData.Add("Money#");
        p_BmobData.newPlayerData.Add(PlayerPrefs.GetInt("Money") + "$");
        p_BmobData.newPlayerData.Add("Gem#");
        p_BmobData.newPlayerData.Add(PlayerPrefs.GetInt("Gem") + "$");

        // Formula unlocks are uploaded from PlayerPrefs by index, with the count taken from the
        // in-memory list; a stored index beyond that count is not uploaded.
        for (int i = 0; i < PlayerData.unlockItemFormulaList.Count; i++)
        {
            p_BmobData.newPlayerData.Add("UnlockItemFormulaList" + i.ToString() + "!");
            p_BmobData.newPlayerData.Add(PlayerPrefs.GetString("UnlockItemFormulaList" + i.ToString()) + "@");
        }

        // Hero unlocks use the same index scheme, skipped entirely when the list is null or empty.
        if (PlayerData.unlockHeroIDList != null && PlayerData.unlockHeroIDList.Count > 0)
        {
            for (int i = 0; i < PlayerData.unlockHeroIDList.Count; i++)
            {
                p_BmobData.newPlayerData.Add("UnlockHeroIDList" + i.ToString() + "!");
                p_BmobData.newPlayerData.Add(PlayerPrefs.GetString("UnlockHeroIDList" + i.ToString()) + "@");
            }
        }

        // Item counts are read from PlayerPrefs under ItemList plus the item's objectID, one pair
        // per entry in PlayerData.itemDict.
        if (PlayerData.itemDict != null)
        {
            int itemCount = 0;
            foreach (ItemInfo info in PlayerData.itemDict.Values)
            {
                itemCount = PlayerData.GetItemNumByID(info.objectID);
                p_BmobData.newPlayerData.Add("ItemList" + info.objectID + "#");
                p_BmobData.newPlayerData.Add(PlayerPrefs.GetInt("ItemList" + info.objectID) + "$");
            }
        }

        // Only completed events are written, as the string "true" and an integer completion day;
        // incomplete events are absent, so loading leaves their existing keys untouched.
        foreach (EventProfile profile in EventManager.eventProfileDict.Values)
        {
            if (profile.isComplete)
            {
                p_BmobData.newPlayerData.Add(profile.eventID.ToString() + "isComplete!");
                p_BmobData.newPlayerData.Add("true@");
                p_BmobData.newPlayerData.Add(profile.eventID.ToString() + "CompleteDay#");
                p_BmobData.newPlayerData.Add(profile.completeDay.ToString() + "$");
            }
        }

        // The second event dictionary uses the same key names, so an event id present in both ends
        // up with the second one's values after loading.
        foreach (EventProfile profile2 in EventManager.eventProfileDict2.Values)
        {
            if (profile2.isComplete)
            {
                p_BmobData.newPlayerData.Add(profile2.eventID.ToString() + "isComplete!");
                p_BmobData.newPlayerData.Add("true@");
                p_BmobData.newPlayerData.Add(profile2.eventID.ToString() + "CompleteDay#");
                p_BmobData.newPlayerData.Add(profile2.completeDay.ToString() + "$");
            }
        }
    }

    /// <summary>
    /// 玩家数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerPlayerData(HeroBmobeData p_BmobData)
    {
        // Walks the flat list and, for each entry that yields a key for "!", "#" or "%", reads the
        // next entry as its value and stores it as a string, int or float. Value entries are
        // visited too and rely on not producing a key for any of the three markers.
        for (int i = 0; i < p_BmobData.newPlayerData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '!', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("stringK: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '!', true));
                if (saveDataDebug) Debug.LogError("stringV: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '@', true));
                // Strings go straight into PlayerPrefs; ints and floats go through
                // ServerSaveIntData and ServerSaveFloatData, which turn empty text into 0.
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '!', true), HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '@', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '#', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("intK: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '#', true));
                if (saveDataDebug) Debug.LogError("intV: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '$', true));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '#', true), HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '$', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '%', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("floatK: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '%', true));
                if (saveDataDebug) Debug.LogError("floatV: " + HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '^', true));
                ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i], '%', true), HeroBmobeData.PlayerDataParser(p_BmobData.newPlayerData[i + 1], '^', true));
            }
        }
    }
    
    /// <summary>
    /// 制作数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void InputTjLjData(HeroBmobeData p_BmobData, bool p_IsTiejiang)
    {
        // Appends one workshop's six pairs to tjljCjData under the save-key prefix chosen by
        // p_IsTiejiang. The list must already exist, and only PlayerPrefs values are uploaded, so
        // whatever was last saved locally is what gets sent.
        YaojiangLogic yaojiangLogic;
        //持久化保存铁匠/炼金数据
        int jishi = 0;
        int wancheng = 0;
        int timeK = 0;

        string Tjljkey = string.Empty;
        if (p_IsTiejiang)
        {
            yaojiangLogic = GameSetting.uiManager.yaojiangLogic;
            Tjljkey = SaveLoadData.YAOJIANGTIEJIANG;
        }
        else
        {
            yaojiangLogic = GameSetting.uiManager.lianJinYaojiangLogic;
            Tjljkey = SaveLoadData.YAOJIANGLIANJIN;
        }

        // State and SystemTime are uploaded as strings, the three Peifang values and FinishTime as
        // integers.
        p_BmobData.tjljCjData.Add(Tjljkey + "State!");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetString(Tjljkey + "State") + "@");

        p_BmobData.tjljCjData.Add(Tjljkey + "Peifang1#");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetInt(Tjljkey + "Peifang1") + "$");

        p_BmobData.tjljCjData.Add(Tjljkey + "Peifang2#");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetInt(Tjljkey + "Peifang2") + "$");

        p_BmobData.tjljCjData.Add(Tjljkey + "Peifang3#");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetInt(Tjljkey + "Peifang3") + "$");

        p_BmobData.tjljCjData.Add(Tjljkey + "FinishTime#");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetInt(Tjljkey + "FinishTime") + "$");

        p_BmobData.tjljCjData.Add(Tjljkey + "SystemTime!");
        p_BmobData.tjljCjData.Add(PlayerPrefs.GetString(Tjljkey + "SystemTime") + "@");
    }

    /// <summary>
    /// 制作数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerTjLjCJData(HeroBmobeData p_BmobData)
    {
        // Same flat-list reader as GetServerPlayerData, applied to both workshops' entries at once
        // since their keys differ by prefix.
        for (int i = 0; i < p_BmobData.tjljCjData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '!', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("stringK: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '!', true));
                if (saveDataDebug) Debug.LogError("stringV: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '@', true));
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '!', true), HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '@', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '#', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("intK: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '#', true));
                if (saveDataDebug) Debug.LogError("intV: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '$', true));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '#', true), HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '$', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '%', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("floatK: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '%', true));
                if (saveDataDebug) Debug.LogError("floatV: " + HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '^', true));
                ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i], '%', true), HeroBmobeData.PlayerDataParser(p_BmobData.tjljCjData[i + 1], '^', true));
            }
        }
    }
    
    /// <summary>
    /// 制作数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void InputZhizaoData(HeroBmobeData p_BmobData, bool p_IsTiejiang)
    {
        // Packs one production queue into a list: entry 0 holds the state, count and save time
        // joined in one string, and each later entry holds one slot's item id and finish time.
        // p_IsTiejiang picks zhizaoUI with the ZHIZAO prefix into zhizaoData, or lianjinZhizaoUI
        // with LIANJINZHIZAO into lianjinData.
        ZhizaoUI zhizaoUI;
        int indexi = 0;
        string Zhizaokey = string.Empty;
        if (p_IsTiejiang)
        {
            zhizaoUI = GameSetting.uiManager.zhizaoUI;
            Zhizaokey = SaveLoadData.ZHIZAO;
        }
        else
        {
            zhizaoUI = GameSetting.uiManager.lianjinZhizaoUI;
            Zhizaokey = SaveLoadData.LIANJINZHIZAO;
        }

        if (p_IsTiejiang)
        {
            p_BmobData.zhizaoData = new List<string>();
            p_BmobData.zhizaoData.Add(string.Empty);
            p_BmobData.zhizaoData[0] += Zhizaokey + "State!";
            p_BmobData.zhizaoData[0] += PlayerPrefs.GetString(Zhizaokey + "State") + "@";

            // Slots in the "plus" state are skipped and not counted, so saved slot indexes stay
            // contiguous. Example: five slots with two in the "plus" state give entries id0 to id2
            // and a count of 3.
            indexi = zhizaoUI.jishiList.Count;
            int countT = 0, plusCountT = 0;
            foreach (JishiPrefabLogic jishiPrefabLogic in zhizaoUI.jishiList)
            {
                if (jishiPrefabLogic != null && jishiPrefabLogic.m_JishiState == "plus")
                {
                    plusCountT++;
                    continue;
                }

                // An empty slot is written with item id 0 together with its finish time.
                if (jishiPrefabLogic.itemProfile == null)
                {
                    // Per-slot format: id key before "#", id before "$", time key before "%" and
                    // time before "^"; GetServerZhizaoLJData reads these four marks from the same
                    // entry.
                    p_BmobData.zhizaoData.Add(Zhizaokey + "id" + countT.ToString() + "#0" +
                        "$" + Zhizaokey + "time" + countT.ToString() + "%" + jishiPrefabLogic.m_FinishTime + "^");
                }
                else
                {
                    p_BmobData.zhizaoData.Add(Zhizaokey + "id" + countT.ToString() + "#" + jishiPrefabLogic.itemProfile.def.id
                        + "$" + Zhizaokey + "time" + countT.ToString() + "%" + jishiPrefabLogic.m_FinishTime + "^");
                }

                countT++;
            }

            // The count and save time are added to entry 0 only after the loop, once the count is
            // known; the save time is the current GetSystemTime, not a stored value.
            p_BmobData.zhizaoData[0] += Zhizaokey + "count&";
            p_BmobData.zhizaoData[0] += (indexi - plusCountT).ToString() + "*";

            p_BmobData.zhizaoData[0] += Zhizaokey + "SystemTime(";
            p_BmobData.zhizaoData[0] += GameSetting.GetSystemTime() + ")";
        }
        else
        {
            p_BmobData.lianjinData = new List<string>();
            p_BmobData.lianjinData.Add(string.Empty);
            p_BmobData.lianjinData[0] += Zhizaokey + "State!";
            p_BmobData.lianjinData[0] += PlayerPrefs.GetString(Zhizaokey + "State") + "@";

            // Same packing for the second queue.
            indexi = zhizaoUI.jishiList.Count;
            int countT = 0, plusCountT = 0;
            foreach (JishiPrefabLogic jishiPrefabLogic in zhizaoUI.jishiList)
            {
                if (jishiPrefabLogic != null && jishiPrefabLogic.m_JishiState == "plus")
                {
                    plusCountT++;
                    continue;
                }

                if (jishiPrefabLogic.itemProfile == null)
                {
                    p_BmobData.lianjinData.Add(Zhizaokey + "id" + countT.ToString() + "#0" +
                        "$" + Zhizaokey + "time" + countT.ToString() + "%" + jishiPrefabLogic.m_FinishTime + "^");
                }
                else
                {
                    p_BmobData.lianjinData.Add(Zhizaokey + "id" + countT.ToString() + "#" + jishiPrefabLogic.itemProfile.def.id
                        + "$" + Zhizaokey + "time" + countT.ToString() + "%" + jishiPrefabLogic.m_FinishTime + "^");
                }

                countT++;
            }

            p_BmobData.lianjinData[0] += Zhizaokey + "count&";
            p_BmobData.lianjinData[0] += (indexi - plusCountT).ToString() + "*";

            p_BmobData.lianjinData[0] += Zhizaokey + "SystemTime(";
            p_BmobData.lianjinData[0] += GameSetting.GetSystemTime().ToString() + ")";
        }
    }

    /// <summary>
    /// 制作数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerZhizaoLJData(HeroBmobeData p_BmobData, bool p_IsTiejiang)
    {
        // Reads back one production queue from its packed list: entry 0 gives the state string,
        // the slot count and the save time, and each later entry one slot's id and finish time,
        // both stored as integers.
        if (p_IsTiejiang)
        {
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '@', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '!', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '@', false));

            // The count is stored as an integer and the save time as a string.
            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '&', false), HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '*', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '&', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '*', false));

            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '(', false), HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], ')', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], '(', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[0], ')', false));

            // Entry 0 is the header, so slot entries start at index 1.
            for (int i = 1; i < p_BmobData.zhizaoData.Count; i++)
            {
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '#', false), HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '$', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '#', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '$', false));

                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '%', false), HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '^', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '%', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.zhizaoData[i], '^', false));
            }
        }
        else
        {
            // Same reading for the second queue's list.
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '@', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '!', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '@', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '&', false), HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '*', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '&', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '*', false));

            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '(', false), HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], ')', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], '(', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[0], ')', false));

            for (int i = 1; i < p_BmobData.lianjinData.Count; i++)
            {
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '#', false), HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '$', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '#', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '$', false));

                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '%', false), HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '^', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '%', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.lianjinData[i], '^', false));
            }
        }
    }
    
    /// <summary>
    /// 矮人数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void InputAllHeroData(HeroBmobeData p_BmobData)
    {
        // Writes entry 0 as a header with the load state and the hero count, then one entry per
        // hero in m_HeroBotList. With no heroes the header holds "none" and 0, and no hero entries
        // follow.
        if (GameSetting.gameManager.m_HeroBotList != null
            && GameSetting.gameManager.m_HeroBotList.Count > 0)
        {
            string heroID = string.Empty;
            int heroCount = 0;
            p_BmobData.heroData = new List<string>();
            p_BmobData.heroData.Add(string.Empty);
            p_BmobData.heroData[0] += "heroDataLoadState!";
            p_BmobData.heroData[0] += PlayerPrefs.GetString("heroDataLoadState") + "@";

            string heroDataString = string.Empty;
            foreach (MineBotAI mineBotAI in GameSetting.gameManager.m_HeroBotList)
            {
                heroDataString = string.Empty;
                // Each hero entry starts with heroData plus its position, marked by "位" and "味",
                // so loading rebuilds heroData0, heroData1, ... in the current list order; the
                // per-field pairs from GetInputHeroBaseData follow.
                heroID = mineBotAI.heroProfile.def.id;

                heroDataString += "heroData" + heroCount.ToString() + "位";
                heroDataString += heroID + "味";

                heroDataString += GetInputHeroBaseData(mineBotAI.heroProfile);

                p_BmobData.heroData.Add(heroDataString);
                heroCount++;
            }

            // The count comes from the live list, not from PlayerPrefs, so it matches the number
            // of hero entries written.
            p_BmobData.heroData[0] += "heroDataCount#";
            p_BmobData.heroData[0] += GameSetting.gameManager.m_HeroBotList.Count + "$";
        }
        else
        {
            p_BmobData.heroData = new List<string>();
            p_BmobData.heroData.Add(string.Empty);
            p_BmobData.heroData[0] += "heroDataLoadState!";
            p_BmobData.heroData[0] += "none@";
            p_BmobData.heroData[0] += "heroDataCount#";
            p_BmobData.heroData[0] += "0$";
        }
    }

    /// <summary>
    /// 指定英雄数据存储
    /// </summary>
    /// <param name="p_HeroProfile"></param>
    public static string GetInputHeroBaseData(HeroProfile p_HeroProfile)
    {
        // Builds the per-hero field string keyed by the hero's def id, each field a key and value
        // closed by its own pair of marker characters. Values come from PlayerPrefs, so they
        // reflect the last local save rather than the live profile; a null profile logs and yields
        // an empty string.
        if (p_HeroProfile == null)
        {
            Debug.LogError("英雄数据记录错误!!");
            return string.Empty;
        }

        string heroDataString = string.Empty;
        string heroID = p_HeroProfile.def.id;
        // A profile at level 0 is uploaded as level 1 instead of the stored value.
        if (p_HeroProfile.level == 0)
        {
            heroDataString += "heroDataLevel" + heroID + "级";
            heroDataString += "1机";
        }
        else
        {
            heroDataString += "heroDataLevel" + heroID + "级";
            heroDataString += PlayerPrefs.GetInt("heroDataLevel" + heroID) + "机";
        }

        heroDataString += "heroDataExp" + heroID + "经";
        heroDataString += PlayerPrefs.GetInt("heroDataExp" + heroID) + "精";
        heroDataString += "heroDataEventValue" + heroID + "事";
        heroDataString += PlayerPrefs.GetInt("heroDataEventValue" + heroID) + "是";
        heroDataString += "heroDataTiredPoint" + heroID + "累";
        heroDataString += PlayerPrefs.GetInt("heroDataTiredPoint" + heroID) + "泪";
        heroDataString += "heroDataTiggerLifeSkillID" + heroID + "生";
        heroDataString += PlayerPrefs.GetInt("heroDataTiggerLifeSkillID" + heroID) + "升";
        heroDataString += "heroDataTiggerBattleSkillID" + heroID + "斗";
        heroDataString += PlayerPrefs.GetInt("heroDataTiggerBattleSkillID" + heroID) + "抖";
        heroDataString += "heroDataWuqi" + heroID + "武";
        heroDataString += PlayerPrefs.GetInt("heroDataWuqi" + heroID) + "污";
        heroDataString += "heroDataFangju" + heroID + "防";
        heroDataString += PlayerPrefs.GetInt("heroDataFangju" + heroID) + "放";

        heroDataString += "heroDataFuzhu" + heroID + "辅";
        heroDataString += PlayerPrefs.GetInt("heroDataFuzhu" + heroID) + "服";

        return heroDataString;
    }

    /// <summary>
    /// 矮人数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerHeroData(HeroBmobeData p_BmobData)
    {
        // Restores the header pairs from entry 0, then for each later entry the hero's position
        // key and the nine per-hero integer fields, using the marker pairs GetInputHeroBaseData
        // wrote.
        PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '@', false));
        ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '#', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '$', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '!', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '@', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '#', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[0], '$', false));

        for (int i = 1; i < p_BmobData.heroData.Count; i++)
        {
            // The hero ID is stored as a string under heroData plus the position, which is what
            // ClickHelpLogic iterates over.
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '位', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '味', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '位', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '味', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '级', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '机', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '级', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '机', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '经', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '精', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '经', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '精', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '事', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '是', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '事', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '是', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '累', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '泪', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '累', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '泪', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '生', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '升', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '生', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '升', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '斗', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '抖', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '斗', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '抖', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '武', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '污', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '武', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '污', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '防', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '放', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '防', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '放', false));

            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '辅', false), HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '服', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '辅', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.heroData[i], '服', false));
        }
    }
    
    /// <summary>
    /// 矿井森林数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveKuangForestData(HeroBmobeData p_BmobData, bool p_IsForest)
    {
        // Packs the forest or mine item list, chosen by p_IsForest, into forestData or kuangData:
        // entry 0 holds the item count and logic time, each later entry one item. With a null
        // logic object it returns before creating the list.
        string key = string.Empty;
        ForestLogic data = null;

        if (p_IsForest)
        {
            data = GameSetting.uiManager.forestLogic;
            key = "forest";
        }
        else
        {
            data = GameSetting.uiManager.kuangLogic;
            key = "kuang";
        }

        if (data == null)
        {
            return;
        }

        if (p_IsForest)
        {
            p_BmobData.forestData = new List<string>();
            // When items exist the count comes from PlayerPrefs; when the list is null or empty a
            // count of 0 is written instead.
            if (data.m_KuangItemList != null
                && data.m_KuangItemList.Count > 0)
            {
                int i = 0;
                p_BmobData.forestData.Add(string.Empty);
                p_BmobData.forestData[0] += key + "ItemCount栏";
                p_BmobData.forestData[0] += PlayerPrefs.GetInt(key + "ItemCount") + "烂";

                string forestDataString = string.Empty;
                foreach (KuangPrefabLogic kuangPrefabLogic in data.m_KuangItemList)
                {
                    forestDataString = string.Empty;
                    // An item with a definition uploads its stored ID by position and its stored
                    // amount keyed by definition id; an item without one uploads only an ID of 0.
                    if (kuangPrefabLogic.m_KuangDef != null)
                    {
                        forestDataString += key + "ItemID" + i.ToString() + "矿";
                        forestDataString += PlayerPrefs.GetInt(key + "ItemID" + i.ToString()) + "框";

                        forestDataString += key + "ItemNum" + kuangPrefabLogic.m_KuangDef.id + "量";
                        forestDataString += PlayerPrefs.GetInt(key + "ItemNum"
                            + kuangPrefabLogic.m_KuangDef.id) + "粮";
                    }
                    else
                    {
                        forestDataString += key + "ItemID" + i.ToString() + "矿";
                        forestDataString += "0框";
                    }
                    p_BmobData.forestData.Add(forestDataString);

                    i++;
                }
            }
            else
            {
                p_BmobData.forestData.Add(string.Empty);
                p_BmobData.forestData[0] += key + "ItemCount栏";
                p_BmobData.forestData[0] += "0烂";
            }

            // The logic time is appended to entry 0 after the items, on both the empty and the
            // non-empty path.
            p_BmobData.forestData[0] += key + "LogicTime系";
            p_BmobData.forestData[0] += PlayerPrefs.GetString(key + "LogicTime") + "细";
        }
        else
        {
            // Same packing for the mine under the "kuang" prefix.
            p_BmobData.kuangData = new List<string>();
            if (data.m_KuangItemList != null
                && data.m_KuangItemList.Count > 0)
            {
                int i = 0;
                p_BmobData.kuangData.Add(string.Empty);
                p_BmobData.kuangData[0] += key + "ItemCount栏";
                p_BmobData.kuangData[0] += PlayerPrefs.GetInt(key + "ItemCount") + "烂";

                string forestDataString = string.Empty;
                foreach (KuangPrefabLogic kuangPrefabLogic in data.m_KuangItemList)
                {
                    forestDataString = string.Empty;
                    if (kuangPrefabLogic.m_KuangDef != null)
                    {
                        forestDataString += key + "ItemID" + i.ToString() + "矿";
                        forestDataString += PlayerPrefs.GetInt(key + "ItemID" + i.ToString()) + "框";

                        forestDataString += key + "ItemNum" + kuangPrefabLogic.m_KuangDef.id + "量";
                        forestDataString += PlayerPrefs.GetInt(key + "ItemNum"
                            + kuangPrefabLogic.m_KuangDef.id) + "粮";
                    }
                    else
                    {
                        forestDataString += key + "ItemID" + i.ToString() + "矿";
                        forestDataString += "0框";
                    }
                    p_BmobData.kuangData.Add(forestDataString);

                    i++;
                }
            }
            else
            {
                p_BmobData.kuangData.Add(string.Empty);
                p_BmobData.kuangData[0] += key + "ItemCount栏";
                p_BmobData.kuangData[0] += "0烂";
            }

            p_BmobData.kuangData[0] += key + "LogicTime系";
            p_BmobData.kuangData[0] += PlayerPrefs.GetString(key + "LogicTime") + "细";
        }
    }

    /// <summary>
    /// 矿井森林数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerKuangForestData(HeroBmobeData p_BmobData, bool p_IsForest)
    {
        // Reads back a forest or mine list: the header gives the item count and logic time, and
        // each later entry one position's item ID and the per-definition amount.
        if (p_IsForest)
        {
            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '栏', false), HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '烂', false));
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '系', false), HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '细', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '栏', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '烂', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '系', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[0], '细', false));

            for (int i = 1; i < p_BmobData.forestData.Count; i++)
            {
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '矿', false), HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '框', false));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '量', true), HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '粮', true));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '矿', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '框', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '量', true));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.forestData[i], '粮', true));
            }
        }
        else
        {
            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '栏', false), HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '烂', false));
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '系', false), HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '细', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '栏', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '烂', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '系', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[0], '细', false));

            for (int i = 1; i < p_BmobData.kuangData.Count; i++)
            {
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '矿', false), HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '框', false));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '量', true), HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '粮', true));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '矿', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '框', false));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '量', true));
                if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.kuangData[i], '粮', true));
            }
        }
    }
    
    /// <summary>
    /// 地牢数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveDilaoCompleteData(HeroBmobeData p_BmobData)
    {
        // Writes one packed entry per dungeon definition with its unlock flag as "true" or
        // "false", its complete count and its failure count. Values come from the live DilaoDef
        // objects, so counts raised by the debug buttons are included.
        p_BmobData.dilaoUnlockData = new List<string>();

        if (DilaoConfig.defs != null
            && DilaoConfig.defs.Count > 0)
        {
            string dilaoUnlockString = string.Empty;
            foreach (DilaoDef def in DilaoConfig.defs.Values)
            {
                dilaoUnlockString = string.Empty;
                dilaoUnlockString += "dilaoDataUnlock" + def.id + "!";
                // The flag is written as text and restored as a string key, not as a bool.
                dilaoUnlockString += def.isUnlock == true ? "true" : "false";
                dilaoUnlockString += "@";
                dilaoUnlockString += "dilaoDataCompleteCount" + def.id + "#";
                dilaoUnlockString += def.completeCount + "$";

                // The failure count uses the "%" and "^" marks but is read back as an integer by
                // GetServerDilaoComplete.
                dilaoUnlockString += "dilaoDataFailureCount" + def.id + "%";
                dilaoUnlockString += def.failureCount + "^";

                p_BmobData.dilaoUnlockData.Add(dilaoUnlockString);
            }
        }
    }

    /// <summary>
    /// 地牢数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerDilaoComplete(HeroBmobeData p_BmobData)
    {
        // Writes each dungeon's three values back into PlayerPrefs under the dilaoData keys; the
        // DilaoDef objects themselves are not touched here.
        for (int i = 0; i < p_BmobData.dilaoUnlockData.Count; i++)
        {
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '@', false));
            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '#', false), HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '$', false));
            ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '%', false), HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '^', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '!', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '@', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '#', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '$', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '%', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.dilaoUnlockData[i], '^', false));
        }
    }
    
    //矮人站位UI逻辑处理----------------
    public static void SaveSeverStandPointData(HeroBmobeData p_BmobData)
    {
        // One entry per stand point in list order, keyed by the point's transform name; a point
        // without a hero is stored as an empty string. Nothing is written when any object on the
        // chain to the list is missing or the list is empty.
        p_BmobData.standPointData = new List<string>();
        if (GameSetting.gameManager != null
            && GameSetting.gameManager.senceManager != null
            && GameSetting.gameManager.senceManager.m_StandPointInfoList != null
            && GameSetting.gameManager.senceManager.m_StandPointInfoList.Count > 0)
        {
            string standString = string.Empty;
            foreach (StandPointInfo standPointInfo in GameSetting.gameManager.senceManager.m_StandPointInfoList)
            {
                standString = string.Empty;
                // Keys depend on transform names, so two stand points with the same name share one
                // key and the later one wins on load.
                standString += "StandPointHero" + standPointInfo.pointTran.name + "!";
                if (standPointInfo.standHeroProfile == null)
                {
                    standString += "@";
                }
                else
                {
                    standString += standPointInfo.standHeroProfile.heroID + "@";
                }
                p_BmobData.standPointData.Add(standString);
            }
        }
    }

    /// <summary>
    /// Restores each stand point's hero ID, or the empty string, into PlayerPrefs.
    /// </summary>
    public static void GetServerStandPointData(HeroBmobeData p_BmobData)
    {
        for (int i = 0; i < p_BmobData.standPointData.Count; i++)
        {
            PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.standPointData[i], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.standPointData[i], '@', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.standPointData[i], '!', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.standPointData[i], '@', false));
        }
    }
    
    /// <summary>
    /// 家园数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveServerHomeData(HeroBmobeData p_BmobData)
    {
        //家园家具布局
        p_BmobData.homeData = new List<string>();
        // Entry 0 is reserved for the shared HomeItemTime value, which is appended after the
        // furniture loop.
        p_BmobData.homeData.Add(string.Empty);
        HomeItemLogic logic = null;

        string furnitureDataString = string.Empty;
        // One entry per placed furniture piece across all floors; every object in
        // floorFurnitureList is expected to carry a HomeItemLogic with an itemProfile.
        foreach (HomeFloorLogic item in GameSetting.uiManager.homeManager.floorList)
        {
            foreach (GameObject iItem in item.floorFurnitureList)
            {
                furnitureDataString = string.Empty;
                logic = iItem.GetComponent<HomeItemLogic>();

                furnitureDataString += "HomeItemTime" + logic.itemProfile.def.id + "!";
                // Only items in the "build" state upload their stored float time; all others
                // upload 0, which loading writes back as 0.
                if (logic.itemProfile.buildingState == "build")
                {
                    furnitureDataString += PlayerPrefs.GetFloat("HomeItemTime"
                        + logic.itemProfile.def.id) + "@";
                }
                else
                {
                    furnitureDataString += "0@";
                }

                p_BmobData.homeData.Add(furnitureDataString);
            }
        }

        // HomeItemTime without a suffix is a string key, separate from the per-item float keys
        // made of HomeItemTime plus an id.
        p_BmobData.homeData[0] += "HomeItemTime系";
        p_BmobData.homeData[0] += PlayerPrefs.GetString("HomeItemTime") + "细";
    }

    /// <summary>
    /// 家园数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerHomeData(HeroBmobeData p_BmobData)
    {
        // Restores the shared string from entry 0, then each item's time as a float.
        PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[0], '系', false), HeroBmobeData.PlayerDataParser(p_BmobData.homeData[0], '细', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[0], '系', false));
        if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[0], '细', false));

        for (int i = 1; i < p_BmobData.homeData.Count; i++)
        {
            ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[i], '!', false), HeroBmobeData.PlayerDataParser(p_BmobData.homeData[i], '@', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[i], '!', false));
            if (saveDataDebug) Debug.LogError(HeroBmobeData.PlayerDataParser(p_BmobData.homeData[i], '@', false));
        }
    }
    
    /// <summary>
    /// 建筑数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveServerBuildingData(HeroBmobeData p_BmobData)
    {
        // Flat key/value list: building states per profile, several interval rates and drop lists
        // as strings, CreateSystemManager bonus values as floats and eighteen accessory states as
        // integers.
        p_BmobData.buildingData = new List<string>();
        string key = string.Empty;
        // One state per profile in m_BuildingProfileList; buildings not in that list are not
        // uploaded.
        foreach (BuildingProfile profile in GameSetting.gameManager.m_BuildingProfileList)
        {
            p_BmobData.buildingData.Add("buildingDataState" + profile.def.id + "!");
            p_BmobData.buildingData.Add(PlayerPrefs.GetString("buildingDataState" + profile.def.id) + "@");
        }

        p_BmobData.buildingData.Add("tieJiangIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("tieJiangIntervalTimeRate") + "@");
        p_BmobData.buildingData.Add("lianJinIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("lianJinIntervalTimeRate") + "@");
        p_BmobData.buildingData.Add("kuangIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("kuangIntervalTimeRate") + "@");
        p_BmobData.buildingData.Add("forestIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("forestIntervalTimeRate") + "@");

        p_BmobData.buildingData.Add("tiejiangChoujiangIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("tiejiangChoujiangIntervalTimeRate") + "@");
        p_BmobData.buildingData.Add("lianjinChoujiangIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("lianjinChoujiangIntervalTimeRate") + "@");
        p_BmobData.buildingData.Add("hotelIntervalTimeRate!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("hotelIntervalTimeRate") + "@");

        p_BmobData.buildingData.Add("ForestDropListSaveKey!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("ForestDropListSaveKey") + "@");
        p_BmobData.buildingData.Add("MineDropListSaveKey!");
        p_BmobData.buildingData.Add(PlayerPrefs.GetString("MineDropListSaveKey") + "@");

        // These values use the "%" and "^" pair so that GetServerBuildingData restores them with
        // ServerSaveFloatData.
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddYanzhiValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddYanzhiValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddYanzhiRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddYanzhiRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddHaoyunValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddHaoyunValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddHaoyunRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddHaoyunRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddBiliValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddBiliValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddBiliRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddBiliRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddJizhiValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddJizhiValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddJizhiRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddJizhiRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddZouweiValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddZouweiValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddZouweiRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddZouweiRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddPiqiValue + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddPiqiValue) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_AddPiqiRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddPiqiRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_HotelSleepLessRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_HotelSleepLessRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_ZhiZaoLessRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_ZhiZaoLessRate) + "^");
        p_BmobData.buildingData.Add(CreateSystemManager.SaveKey_LianjinLessRate + "%");
        p_BmobData.buildingData.Add(PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_LianjinLessRate) + "^");

        string accessKey = string.Empty;
        // Builds accessory keys from the counter: i = 0 gives "80001", i = 10 gives "80011" and i
        // = 17 gives "80018", each followed by ItemConfig.AccessoryState_SaveKey.
        for (int i = 0; i < 18; i++)
        {
            if (i < 10)
            {
                accessKey = "8000" + (i + 1).ToString() + ItemConfig.AccessoryState_SaveKey;
            }
            else
            {
                accessKey = "800" + (i + 1).ToString() + ItemConfig.AccessoryState_SaveKey;
            }

            p_BmobData.buildingData.Add(accessKey + "#");
            // A stored state of 2 is uploaded as 1; every other value, including 0, is uploaded as
            // it is.
            if (PlayerPrefs.GetInt(accessKey) == 2)
            {
                p_BmobData.buildingData.Add(1 + "$");
            }
            else
            {
                p_BmobData.buildingData.Add(PlayerPrefs.GetInt(accessKey) + "$");
            }
        }
    }

    /// <summary>
    /// 建筑数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerBuildingData(HeroBmobeData p_BmobData)
    {
        // Same flat-list reader as GetServerPlayerData, here restoring building states, rates,
        // bonus values and accessory states.
        for (int i = 0; i < p_BmobData.buildingData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '!', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("stringK: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '!', true));
                if (saveDataDebug) Debug.LogError("stringV: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '@', true));
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '!', true), HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '@', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '#', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("intK: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '#', true));
                if (saveDataDebug) Debug.LogError("intV: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '$', true));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '#', true), HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '$', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '%', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("floatK: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '%', true));
                if (saveDataDebug) Debug.LogError("floatV: " + HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '^', true));
                ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i], '%', true), HeroBmobeData.PlayerDataParser(p_BmobData.buildingData[i + 1], '^', true));
            }
        }
    }

    /// <summary>
    /// 其他数据上传处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void SaveServerOtherData(HeroBmobeData p_BmobData)
    {
        // Collects the remaining settings, timers, unlock flags, purchase records and referral
        // state as flat key/value pairs, using "!"/"@" for strings, "#"/"$" for integers and
        // "%"/"^" for floats, which GetServerOtherData reads back the same way.
        p_BmobData.otherData = new List<string>();
        p_BmobData.otherData.Add("languageState!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("languageState") + "@");
        // Volumes use the float pair because SetMusicValue and SetSoundValue read them with
        // GetFloat on a 0–100 scale.
        p_BmobData.otherData.Add("musicVolume%");
        p_BmobData.otherData.Add(PlayerPrefs.GetFloat("musicVolume") + "^");
        p_BmobData.otherData.Add("soundVolume%");
        p_BmobData.otherData.Add(PlayerPrefs.GetFloat("soundVolume") + "^");
        p_BmobData.otherData.Add("HelpButtonTime!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("HelpButtonTime") + "@");

        // Slot claims, the return code and the accepted count travel with the save, so a restored
        // save keeps its referral progress; the slot flags are added twice and simply rewritten
        // with the same values on load.
        p_BmobData.otherData.Add(BounsItemKey + "1#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "1") + "$");
        p_BmobData.otherData.Add(BounsItemKey + "2#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "2") + "$");
        p_BmobData.otherData.Add(BounsItemKey + "3#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "3") + "$");
        p_BmobData.otherData.Add(ResetCodeKey + "!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString(ResetCodeKey) + "@");
        p_BmobData.otherData.Add(BounsCountKey + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsCountKey) + "$");
        p_BmobData.otherData.Add(BounsItemKey + "1#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "1") + "$");
        p_BmobData.otherData.Add(BounsItemKey + "2#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "2") + "$");
        p_BmobData.otherData.Add(BounsItemKey + "3#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BounsItemKey + "3") + "$");

        p_BmobData.otherData.Add("AdGemAdTime!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("AdGemAdTime") + "@");
        p_BmobData.otherData.Add(CangkuLogic.PlusCangKuSaveKey + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(CangkuLogic.PlusCangKuSaveKey) + "$");
        p_BmobData.otherData.Add("MaxItemCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("MaxItemCount") + "$");
        p_BmobData.otherData.Add("HotelSleepCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HotelSleepCount") + "$");
        p_BmobData.otherData.Add("KuangAddCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("KuangAddCount") + "$");
        p_BmobData.otherData.Add("ForestAddCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("ForestAddCount") + "$");
        p_BmobData.otherData.Add("NewUnlockYewaiDilao!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("NewUnlockYewaiDilao") + "@");
        p_BmobData.otherData.Add("HeroUnlocknpc_005#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_005") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_004#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_004") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_003#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_003") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_002#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_002") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_001#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_001") + "$");

        // One integer per MarketID enum value, keyed by the value's name.
        foreach (var value in System.Enum.GetValues(typeof(EnumType.MarketID)))
        {
            p_BmobData.otherData.Add(value.ToString() + "#");
            p_BmobData.otherData.Add(PlayerPrefs.GetInt(value.ToString()) + "$");
        }

        p_BmobData.otherData.Add("DealTime!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("DealTime") + "@");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9001#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9001") + "$");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9001#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9001") + "$");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9002#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9002") + "$");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9002#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9002") + "$");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9003#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoCompleteDay_SaveKey + "9003") + "$");
        p_BmobData.otherData.Add(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9003#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DilaoClickLogic.RandomDilaoStartDay_SaveKey + "9003") + "$");

        p_BmobData.otherData.Add(EventUIPanel.SAVEKEY_QUESTINFO + "!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString(EventUIPanel.SAVEKEY_QUESTINFO) + "@");

        // Non-sleeping heroes are uploaded with an empty state; sleeping ones keep "sleep" and
        // also upload their sleep time.
        if (GameSetting.gameManager.m_HeroBotList != null && GameSetting.gameManager.m_HeroBotList.Count > 0)
        {
            foreach (MineBotAI mineBotAI in GameSetting.gameManager.m_HeroBotList)
            {
                if (mineBotAI != null && mineBotAI.heroProfile != null)
                {
                    if (PlayerPrefs.GetString("heroDataState" + mineBotAI.heroProfile.heroID) != "sleep")
                    {
                        p_BmobData.otherData.Add("heroDataState" + mineBotAI.heroProfile.heroID + "!");
                        p_BmobData.otherData.Add("@");
                    }
                    else
                    {
                        p_BmobData.otherData.Add("heroDataState" + mineBotAI.heroProfile.heroID + "!");
                        p_BmobData.otherData.Add("sleep@");
                        p_BmobData.otherData.Add("heroDataSleepTime" + mineBotAI.heroProfile.heroID + "!");
                        p_BmobData.otherData.Add(PlayerPrefs.GetString("heroDataSleepTime" + mineBotAI.heroProfile.heroID) + "@");
                    }
                }
            }
        }

        // Extra slot counts for forest, mine and both production queues; ZHIZAO and LIANJINZHIZAO
        // are also the prefixes InputZhizaoData uses.
        p_BmobData.otherData.Add(SaveLoadData.FOREST + "PlusCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(SaveLoadData.FOREST + "PlusCount") + "$");

        p_BmobData.otherData.Add(SaveLoadData.MINE + "PlusCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(SaveLoadData.MINE + "PlusCount") + "$");
        p_BmobData.otherData.Add(SaveLoadData.ZHIZAO + "PlusCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(SaveLoadData.ZHIZAO + "PlusCount") + "$");
        p_BmobData.otherData.Add(SaveLoadData.LIANJINZHIZAO + "PlusCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(SaveLoadData.LIANJINZHIZAO + "PlusCount") + "$");
        p_BmobData.otherData.Add("webPlusTime!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("webPlusTime") + "@");

        // A removed hero's data is uploaded only when its state is "revival" or "delete" and its
        // stored level is non-zero; state and id are keyed by heroTypeName, the numbers by def id.
        foreach (HeroDef heroDef in HeroConfig.defs.Values)
        {
            if (PlayerPrefs.GetString("DeleteHeroState" + heroDef.heroTypeName) == "revival"
                || PlayerPrefs.GetString("DeleteHeroState" + heroDef.heroTypeName) == "delete")
            {
                if (PlayerPrefs.GetInt("DeleteHeroLevel" + heroDef.id) != 0)
                {
                    p_BmobData.otherData.Add("DeleteHeroState" + heroDef.heroTypeName + "!");
                    p_BmobData.otherData.Add(PlayerPrefs.GetString("DeleteHeroState" + heroDef.heroTypeName) + "@");
                    p_BmobData.otherData.Add("DeleteHeroId" + heroDef.heroTypeName + "!");
                    p_BmobData.otherData.Add(PlayerPrefs.GetString("DeleteHeroId" + heroDef.heroTypeName) + "@");
                    p_BmobData.otherData.Add("DeleteHeroExp" + heroDef.id + "#");
                    p_BmobData.otherData.Add(PlayerPrefs.GetInt("DeleteHeroExp" + heroDef.id) + "$");
                    p_BmobData.otherData.Add("DeleteHeroEventValue" + heroDef.id + "#");
                    p_BmobData.otherData.Add(PlayerPrefs.GetInt("DeleteHeroEventValue" + heroDef.id) + "$");

                    p_BmobData.otherData.Add("DeleteHeroLevel" + heroDef.id + "#");
                    p_BmobData.otherData.Add(PlayerPrefs.GetInt("DeleteHeroLevel" + heroDef.id) + "$");
                }
            }
        }

        p_BmobData.otherData.Add(GameMenu.SAVEKEY_FIRSTENTER + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(GameMenu.SAVEKEY_FIRSTENTER) + "$");
        p_BmobData.otherData.Add("NoWebTime!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("NoWebTime") + "@");
        p_BmobData.otherData.Add("soundFirstInit!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("soundFirstInit") + "@");

        p_BmobData.otherData.Add(DayBounsManager.DayBounsTimeSaveKey + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DayBounsManager.DayBounsTimeSaveKey) + "$");
        p_BmobData.otherData.Add(DayBounsManager.DayBounsRandomSeed + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(DayBounsManager.DayBounsRandomSeed) + "$");

        p_BmobData.otherData.Add(GameButton.SAVEKEY_SHOP + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(GameButton.SAVEKEY_SHOP) + "$");
        p_BmobData.otherData.Add(GameButton.SAVEKEY_LIBRARY + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(GameButton.SAVEKEY_LIBRARY) + "$");
        p_BmobData.otherData.Add(GameButton.SAVEKEY_BUILD + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(GameButton.SAVEKEY_BUILD) + "$");

        p_BmobData.otherData.Add("buyNoAD#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("buyNoAD") + "$");
        p_BmobData.otherData.Add("buyVIP#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("buyVIP") + "$");
        // The count is read first and drives the loop, and order keys are numbered from 1: a count
        // of 2 uploads the entries under "1" and "2" followed by beforeBuyWaitOrderKey.
        int beforeBuyWaitOrderCount = PlayerPrefs.GetInt(AppStore.beforeBuyWaitCountKey);
        p_BmobData.otherData.Add(AppStore.beforeBuyWaitCountKey + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(AppStore.beforeBuyWaitCountKey) + "$");
        for (int i = 0; i < beforeBuyWaitOrderCount; i++)
        {
            p_BmobData.otherData.Add((i + 1).ToString() + AppStore.beforeBuyWaitOrderKey + "!");
            p_BmobData.otherData.Add(PlayerPrefs.GetString((i + 1).ToString() + AppStore.beforeBuyWaitOrderKey) + "@");
        }

        // Same count-then-entries pattern for completed purchases.
        int beforeBuySuccessOrderCount = PlayerPrefs.GetInt(AppStore.beforeBuySuccessCountKey);
        p_BmobData.otherData.Add(AppStore.beforeBuySuccessCountKey + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(AppStore.beforeBuySuccessCountKey) + "$");
        for (int i = 0; i < beforeBuySuccessOrderCount; i++)
        {
            p_BmobData.otherData.Add((i + 1).ToString() + AppStore.beforeBuySuccessOrderKey + "!");
            p_BmobData.otherData.Add(PlayerPrefs.GetString((i + 1).ToString() + AppStore.beforeBuySuccessOrderKey) + "@");
        }

        p_BmobData.otherData.Add("SuccessBuyGem0#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem0") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem21#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem21") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem31#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem31") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem41#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem41") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem51#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem51") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem61#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem61") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem7#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem7") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem8#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem8") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem9#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem9") + "$");
        p_BmobData.otherData.Add("SuccessBuyGem99#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGem99") + "$");
        p_BmobData.otherData.Add("SuccessBuyGemA#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("SuccessBuyGemA") + "$");

        p_BmobData.otherData.Add("buildingDataState#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("buildingDataState") + "$");
        p_BmobData.otherData.Add("buildingDataStateaccessoryLock!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("buildingDataStateaccessoryLock") + "@");
        p_BmobData.otherData.Add("GamePregress!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("GamePregress") + "@");

        p_BmobData.otherData.Add(BuildingButton.SAVEKEY_UNLOCKADMARK + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(BuildingButton.SAVEKEY_UNLOCKADMARK) + "$");
        p_BmobData.otherData.Add(MarketManager.SAVEKEY_MarketUnlockLevel + "#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt(MarketManager.SAVEKEY_MarketUnlockLevel) + "$");

        p_BmobData.otherData.Add("DealNpc!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString("DealNpc") + "@");
        p_BmobData.otherData.Add("HeroUnlocknpc_006#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_006") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_007#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_007") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_008#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_008") + "$");
        p_BmobData.otherData.Add("HeroUnlocknpc_009#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("HeroUnlocknpc_009") + "$");

        p_BmobData.otherData.Add("UnlockItemCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("UnlockItemCount") + "$");
        p_BmobData.otherData.Add("UnlockHeroIDCount#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("UnlockHeroIDCount") + "$");
        p_BmobData.otherData.Add("VersionChange916#");
        p_BmobData.otherData.Add(PlayerPrefs.GetInt("VersionChange916") + "$");

        // The value stored under INPUTPASSWORDKEY is uploaded under the SERVERASSWORDKEY name and
        // then emptied locally, so loading restores it under the server key only.
        p_BmobData.otherData.Add(SavePanelManager.SERVERASSWORDKEY + "!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString(SavePanelManager.INPUTPASSWORDKEY) + "@");
        PlayerPrefs.SetString(SavePanelManager.INPUTPASSWORDKEY, string.Empty);

        // One LoadDataPhoneIDKey entry per element of loadDataPhoneIDList, read from PlayerPrefs
        // by index rather than from the list itself.
        if (SavePanelManager.loadDataPhoneIDList != null
            && SavePanelManager.loadDataPhoneIDList.Count > 0)
        {
            for (int i = 0; i < SavePanelManager.loadDataPhoneIDList.Count; i++)
            {
                p_BmobData.otherData.Add(LOADDATAPHONEIDKEY + i.ToString() + "!");
                p_BmobData.otherData.Add(PlayerPrefs.GetString(LOADDATAPHONEIDKEY + i.ToString()) + "@");
            }
        }
        p_BmobData.otherData.Add(SavePanelManager.saveSystemCoolDownKey + "!");
        p_BmobData.otherData.Add(PlayerPrefs.GetString(SavePanelManager.saveSystemCoolDownKey) + "@");
    }

    /// <summary>
    /// 其他数据读取处理
    /// </summary>
    /// <param name="p_BmobData"></param>
    public static void GetServerOtherData(HeroBmobeData p_BmobData)
    {
        // Same flat-list reader as GetServerPlayerData; when a key appears twice, as the
        // BounsItemKey pairs do, the last write wins.
        for (int i = 0; i < p_BmobData.otherData.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("stringK: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true));
                if (saveDataDebug) Debug.LogError("stringV: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '@', true));
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '!', true), HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '@', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '#', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("intK: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '#', true));
                if (saveDataDebug) Debug.LogError("intV: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '$', true));
                ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '#', true), HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '$', true));
            }
            else if (HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '%', true).Length > 0)
            {
                if (saveDataDebug) Debug.LogError("floatK: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '%', true));
                if (saveDataDebug) Debug.LogError("floatV: " + HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '^', true));
                ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i], '%', true), HeroBmobeData.PlayerDataParser(p_BmobData.otherData[i + 1], '^', true));
            }
        }
    }

    /// <summary>
    /// 存整型数据到PlayerPrefs
    /// </summary>
    /// <param name="p_Key"></param>
    /// <param name="p_Value"></param>
    public static void ServerSaveIntData(string p_Key, string p_Value)
    {
        // Stores an integer parsed from text: null or empty text becomes 0, and text that
        // int.Parse rejects is logged while the existing value is left untouched. Example: "12"
        // stores 12, "" stores 0, "1.5" only logs.
        if (string.IsNullOrEmpty(p_Value) || p_Value.Length == 0)
        {
            PlayerPrefs.SetInt(p_Key, 0);
        }
        else
        {
            try
            {
                PlayerPrefs.SetInt(p_Key, int.Parse(p_Value));
            }
            catch (System.Exception)
            {
                Debug.LogError(p_Key + " 存档转换INT出错:" + p_Value);
            }
        }
    }

    /// <summary>
    /// 存浮点型数据到PlayerPrefs
    /// </summary>
    /// <param name="p_Key"></param>
    /// <param name="p_Value"></param>
    public static void ServerSaveFloatData(string p_Key, string p_Value)
    {
        // Float counterpart of ServerSaveIntData: empty text becomes 0, and unparsable text is
        // logged with the existing value kept. float.Parse follows the current culture, so a value
        // such as "0.5" needs a culture whose decimal separator is a period.
        if (string.IsNullOrEmpty(p_Value) || p_Value.Length == 0)
        {
            PlayerPrefs.SetFloat(p_Key, 0);
        }
        else
        {
            try
            {
                PlayerPrefs.SetFloat(p_Key, float.Parse(p_Value));
            }
            catch (System.Exception)
            {
                Debug.LogError(p_Key + " 存档转换INT出错:" + p_Value);
            }
        }
    }
}
