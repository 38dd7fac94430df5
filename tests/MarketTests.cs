// Jobs of the gem market (a real-money order goes out and stays unpaid; a gem price is paid in gems) and of the
// video ads the game offers (halve a craft, double the work gold, halve the dungeon's loot), run as a user.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class MarketTests
{
    const string UI = "UI Root/UIManager/";
    const string Grid = UI + "MarketPanel/ScrollView/Grid/";
    const string Dialog = UI + "CommonUIRoot/CommonConfirmUI";
    const string Ok = "click " + Dialog + "/OkButton";
    const string Smithy = UI + "ZhizaoUI/";
    const string Swamp = "click YewaiRoot/YewaiManager/YewaiMainBack/迷雾泥沼";
    const string Dungeon = UI + "DilaoInfoPanel/";

    static string Pref(string save, string key) => HostRun.Prefs(save).GetValueOrDefault(key);

    [Fact]
    public void MarketListsItsEntriesAndARealMoneyOrderComesBackUnpaidWhileAGemPriceIsPaidInGems()
    {
        string save = HostRun.NewSave();
        string output = HostRun.Run(save, StartTests.NewVillage().Concat(new[]
        {
            "click " + UI + "GameTitle/GemLabel/PlusButton", "frames 60", "show " + Grid.TrimEnd('/'),
            "click " + Grid + "Market1", "frames 5", "show " + Dialog + "/Label",
            "frames 550", "show " + Dialog,                      // the 10 s wait for the channel's answer runs out
            Ok, "frames 5", "show " + Dialog + "/Label",          // asks again
            "frames 550", "click " + Dialog + "/CancelButton", "frames 30", "show " + UI + "GameTitle",
            "click " + Grid + "MoneySet0", "frames 10", "show " + Dialog + "/Label", "show " + UI + "GameTitle",
        }).ToArray());

        Assert.Matches(@"Market1\r?\n\s+Icon \[gem_Market1\]\r?\n\s+Title ""30钻石""\r?\n\s+Price ""￥6""", output);
        Assert.Matches(@"MoneySet0\r?\n\s+Icon \[gold_pack\]\r?\n\s+Title ""2000垣""\r?\n\s+Price ""10""", output);
        Assert.Contains("Label \"请稍候……\"", output);
        Assert.Contains("Label \"订单确认失败，要重试吗？\"", output);
        Assert.Contains("Label \"正在确认订单……\"", output);
        Assert.Matches(@"MoneyLabel ""1000""(.|\n)*GemLabel ""14""", output);      // nothing granted for the unpaid order
        Assert.Contains("Label \"2000垣已到账！\"", output);
        Assert.Matches(@"MoneyLabel ""3000""(.|\n)*GemLabel ""4""", output);      // 10 gems for 2000 money
        Assert.NotNull(Pref(save, "HDCOrderID"));
        Assert.Null(Pref(save, "SuccessBuyGem1"));
        Assert.Equal("4", Pref(save, "Gem"));
    }

    [Fact]
    public void AdOffersAreWatchedAndEachRewardIsGivenOnce()
    {
        string save = HostRun.NewSave();
        string output = HostRun.Run(save, StartTests.NewVillage().Concat(new[]
        {
            // The smithy: a 60 s craft, its ad halves it.
            "click " + UI + "BuildingButton/SmithyButton", "frames 80",
            "click " + Smithy + "PeifangBack/ScrollView/Grid/10001", "click " + Smithy + "TianjiaButton", "frames 10",
            "show " + Smithy + "ADMark", "click " + Smithy + "ADMark", "frames 5", "show " + Dialog + "/Label", Ok, "frames 5",
            "show " + Dialog + "/Label", "show " + Smithy + "JishiBack/ScrollView/Grid", "show " + Smithy + "ADMark", Ok, "frames 30",
            // A hero works half an hour (finished for gems); the ad doubles the gold.
            "click " + Smithy + "ClickPoint1", "frames 10", "click " + UI + "WorkUIRoot/ClickBar1", "click " + UI + "WorkUIRoot/ConfirmButton",
            "frames 30", "click " + Smithy + "Time1/GemIcon", "frames 10", Ok, "frames 60",
            "click " + Smithy + "WorkBouns1", "frames 10", "show " + Dialog + "/Label", Ok, "frames 10", "show " + Dialog + "/Label",
            Ok, "frames 60", "show " + UI + "GameTitle", "click " + UI + "GameTitle/ReturnButton", "frames 60",
            // The swamp: a team skips its battle and comes home; the loot buyer's ad halves the prices.
            "click " + UI + "GameButton/MapButton", "frames 60", Swamp, "frames 60",
        }).Concat(ExpeditionTests.SwampStory).Concat(new[]
        {
            Swamp, "frames 60", "click " + Dungeon + "DilaoButtonPanel/MaoxianButton", "frames 20", Ok, "frames 100",
            "click " + UI + "GameButton/MapButton", "frames 100", "click " + UI + "BuildingButton/ShopButton", "frames 100",
            "click " + UI + "ShopUI/tanchuUI/JiaoFuButton", "frames 10", "click " + UI + "ShopUI/tanchuUI/ChuFaButton", "frames 400",
            "click " + UI + "GameButton/MapButton", "frames 60", Swamp, "frames 60",
            "click " + Dungeon + "DilaoButtonPanel/MaoxianButton", "frames 20", Ok, "frames 1500",
            "click " + UI + "GameTitle/ReturnButton", "frames 60", Swamp, "frames 60",
            "show " + Dungeon + "DropItemScrollView", "show " + Dungeon + "Kuang/ADMark",
            "click " + Dungeon + "Kuang/ADMark", "frames 5", "show " + Dialog + "/Label", Ok, "frames 5",
            "show " + Dialog + "/Label", "show " + Dungeon + "DropItemScrollView", "show " + Dungeon + "Kuang/ADMark",
        }).ToArray());

        Assert.Matches(@"ADMark\r?\n\s+zhizao\r?\n", output);                           // offered while the craft runs
        Assert.Contains("Label \"看广告让制作时间减半，要看吗？\"", output);
        Assert.Contains("Label \"看广告让打造时间减半\"", output);
        Assert.Matches(@"TimeLabel ""00:(29|30)""", output);                            // halved once, not twice
        Assert.Contains("ADMark (inactive)\n  zhizao (inactive)", output.Replace("\r", ""));  // cooling down
        Assert.Contains("Label \"看广告立即收获？\"", output);
        Assert.Contains("Label \"领取打工报酬：1400垣\"", output);                        // 700 doubled
        Assert.Contains("MoneyLabel \"2400\"", output);
        Assert.NotNull(Pref(save, "zhizaoAdTime"));
        Assert.NotNull(Pref(save, "zhizaoWorkAdTime"));

        var costs = Regex.Matches(output, @"CostLabel ""(\d+)垣""").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        var halved = Regex.Matches(output, @"CostLabel ""(\d+)垣>(\d+)垣""").Select(m => (was: int.Parse(m.Groups[1].Value), now: int.Parse(m.Groups[2].Value))).ToList();
        Assert.NotEmpty(costs);
        Assert.Equal(costs, halved.Select(h => h.was));                                  // the same loot, each at about half
        Assert.All(halved, h => Assert.InRange(h.now, 1, (h.was + 1) / 2));
        Assert.Contains("Label \"看广告让战利品半价，要看吗？\"", output);
        Assert.Contains("Label \"战利品已经半价了！\"", output);
        Assert.Matches(@"ADMark\r?\n\s+gold\r?\n(.|\n)*ADMark \(inactive\)\r?\n\s+gold \(inactive\)", output);
        Assert.NotNull(Pref(save, "dilaoInfoUIAdTime"));
    }
}
