// Jobs of the settings panel (SystemPanel): the language switch, the help button's cool-down, the phone bonus code,
// the volumes.
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Drives the game through HostRun with command lists that start from StartTests' new-village
/// steps, then checks the printed UI tree and the saved prefs. Each test opens the settings panel
/// with the title's system button. Two tests run a second HostRun on the same save after
/// StartTests.Restart to see what a restart keeps. Prefs here reads PlayerPrefs.txt as raw text, so
/// checks search for "key\tvalue" strings and not a parsed map.
/// </summary>
[Collection("game")]
public class SettingsTests
{
    const string Panel = "UI Root/UIManager/SystemPanel";
    const string Confirm = "UI Root/UIManager/CommonUIRoot/CommonConfirmUI";
    static readonly string[] Open = { "click UI Root/UIManager/GameTitle/SystemButton", "frames 10" };
    static readonly string[] Help = { $"click {Panel}/buttonHelp", "frames 5" };

    /// <summary>
    /// A bare key check such as "HelpButtonTime" passes whatever value is stored, because the whole
    /// file is searched as one string.
    /// </summary>
    static string Prefs(string save) => File.ReadAllText(Path.Combine(save, "PlayerPrefs.txt"));

    [Fact]
    public void EnglishAndBackChangesTheTextsShownAndIsSaved()
    {
        string save = HostRun.NewSave();
        string output = HostRun.Run(save, StartTests.NewVillage().Concat(Open)
            .Append($"click {Panel}/LanguageEnglish").Concat(Help).Append($"show {Confirm}").Append($"click {Confirm}/CancelButton")
            .Append($"click {Panel}/LanguageChinese").Concat(Help).Append($"show {Confirm}").Append($"show {Panel}/LanguageChinese").ToArray());

        Assert.Contains("Label \"Ask another village for help?\"", output);
        Assert.Contains("Label \"要向其他村子求助吗？\"", output);
        // Carriage returns are removed so the two-line match holds for either line ending;
        // SelectIcon printed directly under LanguageChinese means Chinese is selected again.
        Assert.Contains("LanguageChinese\n  SelectIcon\n", output.Replace("\r", ""));
        Assert.Contains("languageState\tchinese", Prefs(save));
    }

    [Fact]
    public void HelpIsAskedOnceThenCoolsDownAcrossARestartInTheKeptLanguage()
    {
        string save = HostRun.NewSave();
        HostRun.Run(save, StartTests.NewVillage().Concat(Open).Append($"click {Panel}/LanguageEnglish")
            .Concat(Help).Append($"click {Confirm}/OkButton").ToArray());
        Assert.Contains("HelpButtonTime", Prefs(save));
        Assert.Contains("languageState\tenglish", Prefs(save));

        // The restart run never presses a language button, so an English tip here shows the saved
        // languageState came back after the restart, with the cool-down stored in HelpButtonTime.
        string again = HostRun.Run(save, StartTests.Restart.Concat(Open).Concat(Help)
            .Append($"click {Confirm}/OkButton").Append("show UI Root/UIManager/TipsPanel").ToArray());
        Assert.Contains("TipLabel \"Help is still cooling down.\"", again);
    }

    [Fact]
    public void MusicAndSoundSlidersAreSavedAndComeBackAtTheirValuesAfterARestart()
    {
        string save = HostRun.NewSave();
        HostRun.Run(save, StartTests.NewVillage().Concat(Open)
            .Append($"type {Panel}/MusicSlider 0.3").Append($"type {Panel}/SoundSlider 0.75").ToArray());
        // Typing 0.3 and 0.75 into the sliders stores 30 and 75, and after the restart the sliders
        // print 0.30 and 0.75.
        Assert.Contains("musicVolume\t30", Prefs(save));                    // saved on the 0-100 scale
        Assert.Contains("soundVolume\t75", Prefs(save));

        string again = HostRun.Run(save, StartTests.Restart.Append($"show {Panel}/MusicSlider").Append($"show {Panel}/SoundSlider").ToArray());
        Assert.Contains("MusicSlider <0.30>", again);
        Assert.Contains("SoundSlider <0.75>", again);
    }

    [Fact]
    public void BonusCodeIsRefusedWhereTheDeviceIsNotAPhone()
    {
        string save = HostRun.NewSave();
        string output = HostRun.Run(save, StartTests.NewVillage().Concat(Open)
            .Append($"type {Panel}/BounsMainBack/TextWrite/TextLabel 123456789")
            .Append($"click {Panel}/BounsMainBack/YesButton").Append("frames 2")
            .Append("show UI Root/UIManager/TipsPanel").Append($"show {Panel}/BounsMainBack").ToArray());

        Assert.Contains("TipLabel \"不支持的机型\"", output);
        Assert.DoesNotContain("我的邀请码", output);
        // The prefs file must not contain the bonus count key at all, so a refused code leaves no
        // count behind.
        Assert.DoesNotContain(SystemManager.BounsCountKey, Prefs(save));
    }
}
