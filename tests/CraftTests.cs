// Jobs of the smithy, hero work and the furnace, run as a user; rules of recipes and work pay.
// Where a job is "when the time is up", a test moves the saved SystemTime / finish time back in
// PlayerPrefs.txt between two runs: that stands for the wall-clock time passing, nothing else.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[Collection("game")]
public class CraftTests
{
    const string UI = "UI Root/UIManager/";
    const string Smithy = UI + "ZhizaoUI/";
    /// <summary>
    /// The first entry of the smithy's queue list; a click on it offers to finish it with gems, and
    /// once done a click collects it.
    /// </summary>
    const string Jishi = Smithy + "JishiBack/ScrollView/Grid/jishiPrefab(Clone)";
    const string Ok = UI + "CommonUIRoot/CommonConfirmUI/OkButton";
    const string Furnace = UI + "YaojiangPanel/";

    static string Pref(string save, string key) => HostRun.Prefs(save).GetValueOrDefault(key);
    /// <summary>
    /// A key missing from the prefs counts as 0.
    /// </summary>
    static int Num(string save, string key) => int.Parse(Pref(save, key) ?? "0");

    // Moves a saved time (seconds) back, standing for that much wall-clock time passing.
    static void TimePasses(string save, string key, int seconds)
    {
        string file = Path.Combine(save, "PlayerPrefs.txt");
        File.WriteAllLines(file, File.ReadAllLines(file).Select(l =>
        {
            // Each line of PlayerPrefs.txt has three tab-separated fields, a tag, the key and the
            // value; only the line whose key matches is rewritten, its value less the seconds, so
            // 1000 with 100 seconds gives 900, and the value is parsed only on that line.
            var p = l.Split('\t');
            return p[1] == key ? $"{p[0]}\t{p[1]}\t{long.Parse(p[2]) - seconds}" : l;
        }));
    }

    /// <summary>
    /// A new village's commands, then these.
    /// </summary>
    static string[] Village(params string[] commands) => StartTests.NewVillage().Concat(commands).ToArray();

    [Fact]
    public void SmithyQueuesRecipesBuysLackingMaterialsFinishesWithGemsAndKeepsItsQueue()
    {
        string save = HostRun.NewSave();
        // One run: queue the short sword, then the leather armour, whose lacking ball is bought
        // with one gem at the dialog, then finish the first entry with a gem and collect it.
        string output = HostRun.Run(save, Village(
            "click " + UI + "BuildingButton/SmithyButton", "frames 100",
            "click " + Smithy + "PeifangBack/ScrollView/Grid/10001", "click " + Smithy + "TianjiaButton",
            // 皮甲 needs a rubber ball the start has not: the game offers to buy it with gems.
            "click " + Smithy + "PeifangBack/ScrollView/Grid/10005", "click " + Smithy + "TianjiaButton", "frames 5",
            "show " + UI + "CommonUIRoot", "click " + Ok, "frames 5",
            "show " + Smithy + "JishiBack", "show " + UI + "GameTitle",
            // The first in the queue: finish it with a gem, then collect it.
            "click " + Jishi, "frames 5", "click " + Ok, "frames 5", "click " + Jishi, "frames 20"));

        Assert.Contains("材料不足，花费1钻石补足吗？", output);
        Assert.Contains("Icon [duanjian]", output);
        Assert.Contains("Icon [pijia]", output);
        Assert.Equal(3, Num(save, "ItemList101"));   // 5 wood, one for each recipe
        Assert.Equal(3, Num(save, "ItemList10001")); // 2 at the start and the one collected
        // With the short sword collected, the leather armour is in the first queue slot.
        Assert.Equal(10005, Num(save, "zhizaoid0"));
        // Kept to show below that collecting once the time is up costs no gem.
        int gemsAfter = Num(save, "Gem");

        // A restart keeps the queue; when the leather armour's time is up it is collected into the stock.
        TimePasses(save, "zhizaoSystemTime", 100);
        string again = HostRun.Run(save, StartTests.Restart.Concat(new[] {
            "click " + UI + "BuildingButton/SmithyButton", "frames 100", "show " + Smithy + "JishiBack",
            "click " + Jishi, "frames 20", "show " + UI + "GameTitle" }).ToArray());
        Assert.Contains("Icon [pijia]", again);
        Assert.Contains("TimeLabel \"00:00\"", again);
        Assert.Equal(2, Num(save, "ItemList10005"));
        // 0 in the first slot: the queue holds nothing.
        Assert.Equal(0, Num(save, "zhizaoid0"));
        Assert.Equal(gemsAfter, Num(save, "Gem"));
    }

    [Fact]
    public void HeroWorksHalfAnHourThenGainsExperienceAndThePlayerCollectsTheGold()
    {
        string save = HostRun.NewSave();
        // Sends a hero to work at the smithy's first work point on the first plan, the half-hour
        // one.
        string output = HostRun.Run(save, Village(
            "click " + UI + "BuildingButton/SmithyButton", "frames 100",
            "click " + Smithy + "ClickPoint1", "frames 10", "show " + UI + "WorkUIRoot",
            "click " + UI + "WorkUIRoot/ClickBar1", "click " + UI + "WorkUIRoot/ConfirmButton", "frames 20",
            "show " + Smithy + "Time1"));
        Assert.Contains("TimeLabel \"30分钟\"", output);
        Assert.Contains("ExpLabel \"经验：少\"", output);         // no figure: the experience grows with the hero's level
        // 30 or 29 minutes, as the countdown may already have dropped below 30 when it is shown.
        Assert.Matches("Time1 \"(30分|29分)", output);
        // The job may go to any of the four start heroes; the one whose state is "tiejiang" took
        // it, and First throws if none did.
        string hero = Pref(save, "heroDataStatehero_001") == "tiejiang" ? "hero_001"
            : new[] { "hero_002", "hero_003", "hero_007" }.First(h => Pref(save, "heroDataState" + h) == "tiejiang");

        // 1800 seconds is the whole half hour.
        TimePasses(save, "heroDataWorkFinishTime" + hero, 1800);
        string again = HostRun.Run(save, StartTests.Restart.Concat(new[] {
            "click " + UI + "BuildingButton/SmithyButton", "frames 100", "show " + UI + "TipsPanel",
            // The gold: the offer of an ad for double pay is declined, then the pay is taken.
            "click " + Smithy + "WorkBouns1", "frames 5", "click " + UI + "CommonUIRoot/CommonConfirmUI/CancelButton",
            "frames 50", "show " + UI + "CommonUIRoot", "click " + Ok, "frames 20", "show " + UI + "GameTitle" }).ToArray());
        // 54 is the level-1 figure of the first plan, checked by the rule test below; the 700 pay
        // on top of 1000 gives 1700.
        Assert.Contains("打工结束了,获得经验54", again);
        Assert.Contains("领取打工报酬：700垣", again);
        Assert.Contains("MoneyLabel \"1700\"", again);
        Assert.Equal(54, Num(save, "heroDataExp" + hero));
        // The hero is back in the shop once the job ends.
        Assert.Equal("shop", Pref(save, "heroDataState" + hero));
    }

    /// <summary>
    /// Builds the furnace, leaves the build panel and opens the furnace, with frames for each panel
    /// to open.
    /// </summary>
    static readonly string[] BuildAndOpenFurnace =
    {
        "click " + UI + "GameButton/BuildButton", "frames 60",
        "click " + UI + "CreateSystemPanel/ScrollView/Grid/furnace/TextBack/LikeButton", "frames 110",
        "click " + UI + "GameTitle/ReturnButton", "frames 60",
        "click " + UI + "BuildingButton/FurnaceButton", "frames 100",
    };

    [Fact]
    public void FurnaceReelsShowARecipeThatIsMixedKeptOverARestartFinishedWithGemsAndCollected()
    {
        string save = HostRun.NewSave();
        // The first run lets the reels spin 500 frames after ShouqiButton, prints the three reels,
        // starts the mix and prints the panel.
        string output = HostRun.Run(save, Village(BuildAndOpenFurnace.Concat(new[] {
            "click " + Furnace + "BackPanel/ShouqiButton", "frames 500",
            "show " + Furnace + "ScrollBack1", "show " + Furnace + "ScrollBack2", "show " + Furnace + "ScrollBack3",
            "click " + Furnace + "BackPanel/StartButton", "frames 10", "show " + Furnace + "BackPanel" }).ToArray()));
        // After a restart the mix is still running: StartButton now offers to finish it with gems,
        // Ok accepts, and FinishItem collects the item.
        output += HostRun.Run(save, StartTests.Restart.Concat(new[] { "click " + UI + "BuildingButton/FurnaceButton", "frames 100",
            "click " + Furnace + "BackPanel/StartButton", "frames 5", "click " + Ok, "frames 100",
            "show " + Furnace + "BackPanel", "click " + Furnace + "BackPanel/FinishItem", "frames 10" }).ToArray());

        // Each reel heads with its ingredient of a recipe the stock can pay: 短剑 or 木锤.
        string[] reels = output.Split("ScrollBack").Skip(1).Take(3)
            .Select(r => r.Split('\n')[3].Trim().Split(' ')[0]).ToArray();
        // If the sorted heads are 101, 102 and 107 the recipe is the short sword 10001; otherwise
        // they must be 101, 104 and 107 and the item is 10002.
        string target = reels.OrderBy(x => x).SequenceEqual(new[] { "101", "102", "107" }) ? "10001" : "10002";
        Assert.Equal(target == "10001" ? new[] { "101", "102", "107" } : new[] { "101", "104", "107" }, reels.OrderBy(x => x));
        Assert.Contains("StartLabel \"制作中\"", output);
        Assert.Contains("FinishTimeLabel \"01:00\"", output);
        Assert.Contains(target == "10001" ? "FinishItem [duanjian]" : "FinishItem [muchui]", output);
        // One wood of the start's five is used.
        Assert.Equal(4, Num(save, "ItemList101"));
        // The short sword adds to the two the start holds; of 10002 the start holds none.
        Assert.Equal(target == "10001" ? 3 : 1, Num(save, "ItemList" + target));
        // The furnace is empty again after collecting.
        Assert.Equal("none", Pref(save, "yaojiangTiejiangState"));
    }

    [Fact]
    public void FurnaceUnknownMixGivesTheFallbackAndARestartDoesNotTakeItsMaterialsAgain()
    {
        string save = HostRun.NewSave();
        // The first item of the furnace's list, wood, clicked three times to fill the three slots.
        string first = Furnace + "ItemScrollBack/ScrollView/Grid/YaojiangItem(Clone)";
        HostRun.Run(save, Village(BuildAndOpenFurnace.Concat(new[] {
            // Three woods into the three slots: no recipe.
            "click " + first, "click " + first, "click " + first,
            "click " + Furnace + "BackPanel/StartButton", "frames 10" }).ToArray()));
        // Five woods less the three put in.
        Assert.Equal(2, Num(save, "ItemList101"));
        // The third slot's wood is kept in the save, so the mix is known after a restart.
        Assert.Equal(101, Num(save, "yaojiangTiejiangPeifang3"));

        TimePasses(save, "yaojiangTiejiangSystemTime", 100);
        string again = HostRun.Run(save, StartTests.Restart.Concat(new[] {
            "click " + UI + "BuildingButton/FurnaceButton", "frames 100", "show " + Furnace + "BackPanel",
            "click " + Furnace + "BackPanel/FinishItem", "frames 10" }).ToArray());
        // A mix with no recipe gives the short sword; wood stays at 2, so loading the running mix
        // took nothing again, and the sword count is 2 + 1.
        Assert.Contains("FinishItem [duanjian]", again);
        Assert.Equal(2, Num(save, "ItemList101"));
        Assert.Equal(3, Num(save, "ItemList10001"));
    }

    [Fact]
    public void SmithsRequestLeavesAQuestInfoThatPointsOnToThePlainsGate()
    {
        string save = HostRun.NewSave();
        string marks = UI + "QuestMarkRoot/", next = "click " + UI + "EventPanel/NextButton", option = "click " + UI + "EventPanel/Option1";
        // The first run plays the event at dungeon 2000 through its steps and options; the second
        // taps the smith's mark in the village and steps through it, after which the quest info
        // points to the plains gate.
        HostRun.Run(save, Village("click " + UI + "GameButton/MapButton", "frames 60", "click " + marks + "Dilao2000", "frames 60",
            next, "frames 2", next, "frames 2", option, "frames 2", option, "frames 60"));
        string again = HostRun.Run(save, StartTests.Restart.Concat(new[] { "click " + marks + "Village102", "frames 60",
            next, "frames 20", next, "frames 20", next, "frames 60", "show " + UI + "QuestInfoPanel" }).ToArray());
        Assert.Contains("Label \"去平原闸口的路通了，去看看吧。\"", again);
    }

    [Fact]
    public void RecipeMatchesItsIngredientsInAnyOrderButNotARepeat()
    {
        ItemFormulaConfig.Load();
        // Added with its ingredients in the order 102, 101, 107; the key "10001_1" gives 10001 as
        // the item the recipe makes.
        ItemFormulaConfig.AddFormula("10001_1", new[] { new ItemInfo(102, 1), new ItemInfo(101, 1), new ItemInfo(107, 1) });
        ItemFormulaDef def = ItemFormulaConfig.GetDefinition("10001_1");

        Assert.Equal(10001, def.targetItemId);
        // The same three in any order match; a repeated 101 in place of 102 does not, nor does 104
        // in place of 107.
        Assert.True(def.CheckEnough(107, 102, 101));
        Assert.False(def.CheckEnough(101, 101, 107));
        Assert.False(def.CheckEnough(102, 101, 104));
        // A key that names no item gives 9999.
        Assert.Equal(9999, ItemFormulaConfig.FormulaKeyTransformItemID("garbage"));
    }

    [Fact]
    public void WorkExperienceGrowsWithThePlanAndTheHalfHourPlanPays()
    {
        WorkInfoConfig.Load();
        // Level-1 experience for plans 1 to 4; plan 1 gives the 54 of the hero job test, each
        // later plan gives more, and so does a higher level.
        int[] exp = Enumerable.Range(1, 4).Select(i => GameSetting.GetHeroWorkExp(1, WorkInfoConfig.GetDefinition(i))).ToArray();

        Assert.Equal(54, exp[0]);
        Assert.True(exp[0] < exp[1] && exp[1] < exp[2] && exp[2] < exp[3]);
        Assert.True(GameSetting.GetHeroWorkExp(5, WorkInfoConfig.GetDefinition(1)) > exp[0]);
        Assert.True(GameSetting.GetHeroWorkExp(11, WorkInfoConfig.GetDefinition(1)) > GameSetting.GetHeroWorkExp(10, WorkInfoConfig.GetDefinition(1)));
    }
}
