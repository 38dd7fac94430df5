// Jobs of the start: a new save reaches its village; the naming screen checks and keeps the names.
using System.Linq;
using Xunit;

[Collection("game")]
public class StartTests
{
    public const string Menu = "UI Root/GameMenu/StartButton";
    public const string Names = "UI Root/UIManager/StartName";

    public static string[] NameVillage(string village, string player) => new[]
    {
        $"type {Names}/CunUiInput/InputLabel {village}",
        $"type {Names}/PlayerUiInput/InputLabel {player}",
        $"click {Names}/ShopButton", "frames 5",
    };

    /// <summary>The commands that take a started game past its menu (a saved village opens; a new save reaches the naming screen).</summary>
    public static readonly string[] Restart = { "frames 10", "click " + Menu, "frames 60" };

    /// <summary>The commands that take a new save from the menu into a village named Oakvale.</summary>
    public static string[] NewVillage() => Restart.Concat(NameVillage("Oakvale", "Alice")).Append("frames 50").ToArray();

    [Fact]
    public void NewSaveStartsIntoItsVillageWithTheStartingMoney()
    {
        string output = HostRun.Run(HostRun.NewSave(), NewVillage().Append("show UI Root/UIManager/GameTitle").ToArray());

        Assert.Contains("started after", output);
        Assert.Contains("villageLabel \"Oakvale\"", output);
        Assert.Contains("MoneyLabel \"1000\"", output);
    }

    [Fact]
    public void NamingRefusesShortSpecialAndBannedNamesAndKeepsGoodOnesAcrossARestart()
    {
        string save = HostRun.NewSave();
        var commands = Restart
            .Concat(NameVillage("ab", "Alice")).Append("show UI Root/UIManager/TipsPanel")
            .Concat(NameVillage("Oak@Hill", "Alice")).Append("show UI Root/UIManager/TipsPanel")
            .Concat(NameVillage("Oakvale", "客服Bob"))       // a word of the ban list in the player's name
            .Append($"show {Names}").ToArray();
        string refused = HostRun.Run(save, commands);
        Assert.Contains("名字太短了。", refused);
        Assert.Contains("名字里有不能使用的字。", refused);
        Assert.DoesNotContain("villageLabel \"Oak@Hill\"", refused);
        Assert.False(HostRun.Prefs(save).ContainsKey("CunName"));

        HostRun.Run(save, NewVillage());
        string again = HostRun.Run(save, Restart.Append("show UI Root/UIManager/GameTitle").ToArray());
        Assert.Contains("villageLabel \"Oakvale\"", again);
    }
}
