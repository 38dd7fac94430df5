// Jobs of the village screens: the build menu, the home floors, the mine and the forest, the warehouse, the trader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the village screens through HostRun text commands and checks the printed tree, split into
/// lines, along with the parsed prefs. Small helpers build the command arrays: Village puts the
/// new-village start first, BuildRow presses a build-menu row and can confirm the dialog that
/// follows, and Run joins any number of parts into one session. Line picks one node line,
/// optionally after a block header. The first furniture test instead calls Program.Run in this
/// process and then works on GameSetting's live objects. That lets it set the bed's timer and step
/// frames with EngineHost.RunFrame, without waiting for the timer to run out.
/// </summary>
[Collection("game")]
public class VillageTests
{
    const string U = "UI Root/UIManager";
    const string Build = U + "/CreateSystemPanel/ScrollView/Grid/";
    const string Ok = "click " + U + "/CommonUIRoot/CommonConfirmUI/OkButton";

    static string[] Village(params string[] commands) => StartTests.NewVillage().Concat(commands).ToArray();
    /// <summary>
    /// The confirming form also presses OK on the common confirm dialog after 20 frames. Rows whose
    /// cost the player can't pay outright need it, so the gem offer for the lack is accepted.
    /// </summary>
    static string[] BuildRow(string row, bool confirm = false) =>
        confirm ? new[] { $"click {Build}{row}/TextBack/LikeButton", "frames 20", Ok, "frames 20" }
                : new[] { $"click {Build}{row}/TextBack/LikeButton", "frames 20" };
    /// <summary>
    /// The 80-frame waits give the build menu, and the village after Back, time to open before the
    /// next click or show.
    /// </summary>
    static readonly string[] OpenBuildMenu = { $"click {U}/GameButton/BuildButton", "frames 80" };
    static readonly string[] Back = { $"click {U}/GameTitle/ReturnButton", "frames 80" };

    static Dictionary<string, string> Prefs(string save) => HostRun.Prefs(save);

    /// <summary>
    /// The parts run in order in one HostRun session on the save. Output is split only at '\n', so
    /// lines keep their indentation and may keep a trailing '\r', which is why Line and most
    /// asserts trim.
    /// </summary>
    static string[] Run(string save, params string[][] parts) => HostRun.Run(save, parts.SelectMany(p => p).ToArray()).Split('\n');

    // The line of the printed tree for NAME (first match after the line that starts the block for AFTER).
    static string Line(string[] output, string name, string after = null)
    {
        // FindIndex gives -1 when no line starts with after, and Math.Max turns that into 0, so
        // the search then starts at the top. Matching is by prefix on trimmed lines, so a short
        // name also hits longer node names, and the first such line wins. First throws when
        // nothing matches, which fails the test.
        int start = after == null ? 0 : Array.FindIndex(output, l => l.Trim().StartsWith(after));
        return output.Skip(Math.Max(start, 0)).First(l => l.Trim().StartsWith(name)).Trim();
    }

    [Fact]
    public void BuildingTakesMaterialsOrGemsForTheLackAndOpensItsButtonWithNeitherOnlyATip()
    {
        string save = HostRun.NewSave();
        // Gems traced: the start's 14, minus 2 for the house, 6 for home and 5 for building_tj01,
        // leaves 1, which the GemLabel assert expects. The mine row is pressed last, without
        // confirming, and the test expects MineButton still inactive afterwards.
        string[] output = Run(save, StartTests.NewVillage(), OpenBuildMenu,
            new[] { "key A", "frames 5", $"show {U}/CreateSystemPanel/ScrollView/Grid" },   // A lists the rows again, adding none
            BuildRow("furnace"),                                   // 500 money, 3 iron: the start holds them
            BuildRow("house", true), new[] { $"show {Build}pot" },  // lacks 300 money and 2 glass: 2 gems; the pot waits for the swamp
            BuildRow("home", true), BuildRow("building_tj01", true), // 6 and 5 gems: 1 gem left
            BuildRow("mine"), new[] { $"show {U}/CommonUIRoot" }, new[] { Ok, "frames 60", $"show {U}/CommonUIRoot" },
            Back, new[] { $"show {U}/BuildingButton", "show SenceManager/VillageMainBack", $"show {U}/GameTitle" });

        // After key A lists the rows again, the grid must show exactly one furnace line.
        Assert.Single(output, l => l.Trim() == "furnace");
        Assert.Contains("Label \"材料不足，花费3钻石补足吗？\"", output.Select(l => l.Trim()));
        Assert.Contains("Label \"钻石不足，要去商城看看吗？\"", output.Select(l => l.Trim()));
        // Anchoring on the pot's row reads its own LikeLabel, which shows it as locked.
        Assert.Equal("LikeLabel \"未解锁\"", Line(output, "LikeLabel", "pot"));
        Assert.Equal("FurnaceButton", Line(output, "FurnaceButton"));
        Assert.Equal("AlchemyButton", Line(output, "AlchemyButton"));
        Assert.Equal("HomeButton", Line(output, "HomeButton"));
        Assert.Equal("MineButton (inactive)", Line(output, "MineButton"));
        // Without the VillageMainBack anchor, the prefix match would stop at the earlier
        // FurnaceButton line from BuildingButton, so the anchor makes this read the scene's
        // Furnace object.
        Assert.Equal("Furnace", Line(output, "Furnace", "VillageMainBack"));
        Assert.Equal("FurnaceDiji (inactive)", Line(output, "FurnaceDiji"));
        Assert.Equal("MoneyLabel \"0\"", Line(output, "MoneyLabel"));
        Assert.Equal("GemLabel \"1\"", Line(output, "GemLabel"));
        var prefs = Prefs(save);
        Assert.Equal("build", prefs["buildingDataState103"]);
        Assert.Equal("build", prefs["buildingDataState104"]);
        Assert.False(prefs.ContainsKey("buildingDataState108"));
        Assert.Equal("0", prefs["ItemList102"]);    // 5 iron: 3 for the furnace, the rest and 3 bought for the smithy's upgrade
        Assert.Equal("0", prefs["ItemList105"]);    // the glass bought with gems went into the house
        Assert.Equal("5", prefs["ItemList107"]);    // the mine took nothing
    }

    [Fact]
    public void HomeFloorExpandsWithMoneyAfterGemsPayTheShortfallAndTheFurnitureShows()
    {
        string save = HostRun.NewSave();
        // The floor2 button is pressed twice, each time followed by OK. GameTitle is printed only
        // between the two presses, so the first MoneyLabel line is the 2000 held then. The prefs
        // show the money and gems spent down to 0 after the second press.
        string[] output = Run(save, StartTests.NewVillage(), OpenBuildMenu, BuildRow("home"), BuildRow("bed", true), Back,
            new[] { $"click {U}/BuildingButton/HomeButton", "frames 80",
                    $"click {U}/HomePanel/floor2/PlusButton", "frames 20", Ok, "frames 20", $"show {U}/CommonUIRoot", Ok, "frames 20",
                    $"show {U}/GameTitle",
                    $"click {U}/HomePanel/floor2/PlusButton", "frames 20", Ok, "frames 20", $"show {U}/HomePanel" });

        Assert.Contains("Label \"金币不足，花费12钻石补足吗？\"", output.Select(l => l.Trim()));
        Assert.Equal("MoneyLabel \"2000\"", Line(output, "MoneyLabel"));
        Assert.Equal("bed01", Line(output, "bed01"));
        // The floor2 and floor3 anchors make each floor's own child be read: floor2's mask is off
        // once it is expanded, and floor3 shows the next PlusButton.
        Assert.Equal("mask (inactive)", Line(output, "mask", "floor2"));
        Assert.Equal("PlusButton", Line(output, "PlusButton", "floor3"));
        var prefs = Prefs(save);
        Assert.Equal("build", prefs["buildingDataStatefloor002"]);
        Assert.Equal("0", prefs["Money"]);
        Assert.Equal("0", prefs["Gem"]);
    }

    [Fact]
    public void MineAndForestBringItemsOverTimeThePlayerBuysOneWithGemsForTheLackAndStorageIsExpanded()
    {
        string save = HostRun.NewSave();
        string K = U + "/KuangPanel";
        string[] output = Run(save, StartTests.NewVillage(), OpenBuildMenu, BuildRow("mine"), BuildRow("forest"), BuildRow("furnace", true), Back,
            new[] { $"click {U}/BuildingButton/MineButton", "frames 80", $"show {K}/NumLabel", "frames 3000",
                    $"show {K}/NumLabel", $"show {K}/ScrollBack/ScrollView/Grid/Kuang0",
                    $"click {K}/ScrollBack/ScrollView/Grid/Kuang0", "frames 20", Ok, "frames 200", $"show {K}/NumLabel", $"show {U}/GameTitle",
                    $"click {K}/PlusButton", "frames 20", Ok, "frames 20", $"show {K}/NumLabel" },
            Back, new[] { $"click {U}/BuildingButton/ForestButton", "frames 80", $"show {U}/ForestPanel/NumLabel" });

        // Only unindented NumLabel lines are taken; these are the labels printed as roots by the
        // five NumLabel shows, in command order.
        var labels = output.Where(l => l.StartsWith("NumLabel")).ToArray();
        // The mine's count traced: 0 when opened, 1 after 3000 frames, 0 again once the item is
        // bought, then 0/40 when the capacity grows from 35 by the five places bought with gems.
        Assert.Equal(new[] { "NumLabel \"0/35\"", "NumLabel \"1/35\"", "NumLabel \"0/35\"", "NumLabel \"0/40\"" }, labels.Take(4));
        Assert.Equal("NumLabel \"1/35\"", labels[4]);               // the forest has run a minute since it was built
        Assert.Equal("KuangLabel \"1\"", Line(output, "KuangLabel"));   // the mine's one item, before it is bought
        Assert.Equal("MoneyLabel \"0\"", Line(output, "MoneyLabel"));   // the furnace left 0: a gem pays the price shown, no more
        var prefs = Prefs(save);
        Assert.Equal("5", prefs["Gem"]);                           // 14 at the start, 2 for the furnace, 1 for the item, 6 for five more places
        // The mine's expansion count is saved under SaveLoadData.MINE with "PlusCount" appended.
        Assert.Equal("1", prefs[SaveLoadData.MINE + "PlusCount"]);
    }

    [Fact]
    public void HotelHasItsBedsAndABedBoughtWithAGemIsKeptAfterARestart()
    {
        string save = HostRun.NewSave();
        string[] openHotel = { $"click {U}/BuildingButton/HotelButton", "frames 100" };
        // OK on bed 3's PlusButton buys a bed for one gem. The later click on bed 1's button goes
        // to an inactive node, so the host answers with a "not shown" line and no click.
        string[] bought = Run(save, StartTests.NewVillage(), openHotel, new[] { $"click {U}/HotelPanel/ScrollView/Grid/3/PlusButton", "frames 20", Ok, "frames 20",
            $"show {U}/HotelPanel/ScrollView/Grid", $"click {U}/HotelPanel/ScrollView/Grid/1/PlusButton" });
        Assert.Equal(new[] { "PlusButton (inactive)", "PlusButton (inactive)", "PlusButton (inactive)", "PlusButton" },
            bought.Where(l => l.Trim().StartsWith("PlusButton")).Select(l => l.Trim()));   // the "+" moves to the last bed
        Assert.Contains($"not shown: {U}/HotelPanel/ScrollView/Grid/1/PlusButton", bought);
        string[] output = Run(save, StartTests.Restart, openHotel, new[] { $"show {U}/HotelPanel/ScrollView/Grid" });

        // Lines indented by exactly two spaces are the grid's direct children, so after the
        // restart the grid holds beds 1 to 4.
        Assert.Equal(new[] { "1", "2", "3", "4" }, output.Where(l => l.StartsWith("  ") && !l.StartsWith("   ")).Select(l => l.Trim()));
        // 14 gems at the start, minus the 1 for the bed, leaves 13 after the restart.
        Assert.Equal("13", Prefs(save)["Gem"]);
    }

    [Fact]
    public void HeldPressOnAWarehouseItemShowsItsInfoUntilReleasedAndAShortPressShowsNothing()
    {
        string G = U + "/CangkuPanel/ScrollBack/ScrollView/Grid/", Info = $"show {U}/ItemInfoPanel/Back";
        string[] output = Run(HostRun.NewSave(), StartTests.NewVillage(), new[] { $"click {U}/GameButton/ItemButton", "frames 80",
            $"press {G}Item0", "frames 30", Info, $"release {G}Item0", "frames 30", Info,
            $"press {G}Item5", "frames 30", Info, $"release {G}Item5", "frames 30",
            $"press {G}Item2", $"release {G}Item2", "frames 30", Info });

        // Unindented Back lines are the panel roots printed by the four Info shows. "(clear)"
        // after a release means the panel has closed.
        string[] backs = output.Where(l => l.StartsWith("Back")).ToArray();
        string[] names = output.Where(l => l.Contains("ItemNameLabel")).Select(l => l.Trim()).ToArray();
        string[] texts = output.Where(l => l.Contains("ItemInfoLabel")).Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] { "Back", "Back (clear)", "Back", "Back (clear)" }, backs);   // shown while held, closed on release
        // The fourth show follows a press released at once on Item2, and it still carries Item5's
        // name, so that short press opened nothing.
        Assert.Equal(new[] { "木材", "木材", "短剑", "短剑" }.Select(n => $"ItemNameLabel \"{n}\""), names);   // the short press on the leaf: nothing
        // Each Info show prints one ItemInfoLabel, so texts[0] is from the held wood and texts[2]
        // from the held Item5.
        Assert.Equal("ItemInfoLabel \"制作装备和道具用的材料。\"", texts[0]);
        Assert.Equal("ItemInfoLabel \"铁匠打造的武器。\"", texts[2]);
    }

    [Fact]
    public void WarehouseListsTheStockAndHoldsMoreWhenExpanded()
    {
        string save = HostRun.NewSave();
        string[] output = Run(save, StartTests.NewVillage(),
            new[] { $"click {U}/GameButton/ItemButton", "frames 80", $"show {U}/CangkuPanel",
                    $"click {U}/CangkuPanel/PlusButton", "frames 20", $"show {U}/CommonUIRoot/CommonConfirmUI/Label", Ok, "frames 20", $"show {U}/CangkuPanel/MaxLabel" });

        Assert.Equal("Item0 [wood]", Line(output, "Item0"));
        Assert.Equal("KuangLabel \"5\"", Line(output, "KuangLabel", "Item0"));
        Assert.Equal("Item7 [huifuyao]", Line(output, "Item7"));
        Assert.Equal("MaxLabel \"99\"", Line(output, "MaxLabel"));
        // The first MaxLabel comes from the full panel show and the last from the show after
        // expanding, so the limit doubles from 99 to 198.
        Assert.Equal("MaxLabel \"198\"", output.Last(l => l.Trim().StartsWith("MaxLabel")).Trim());
        Assert.Contains("Label \"花费6钻石提高每种道具的存放上限吗？\"", output.Select(l => l.Trim()));
        var prefs = Prefs(save);
        Assert.Equal("1", prefs[CangkuLogic.PlusCangKuSaveKey]);
        // 14 gems at the start, minus the 6 the expansion dialog asks for, leaves 8.
        Assert.Equal("8", prefs["Gem"]);
    }

    [Fact]
    public void TraderBuysOneThenTenAtATimeForMoneyAndLeavesWhenClosed()
    {
        string save = HostRun.NewSave();
        string D = U + "/DealPanel";
        string[] output = Run(save, StartTests.NewVillage(),
            new[] { $"click {U}/BuildingButton/DealButton", "frames 80", $"show {D}/ScrollBack/ScrollView/Grid",
                    $"click {D}/ScrollBack/ScrollView/Grid/m_KuangPrefab(Clone)", "frames 5",   // one wood
                    $"click {D}/MainBack/ClickMark", "frames 5",
                    $"click {D}/ScrollBack/ScrollView/Grid/m_KuangPrefab(Clone)", "frames 5",   // the other 4 wood
                    $"show {U}/GameTitle", $"click {U}/GameTitle/ReturnButton", $"show {U}/TipsPanel", "frames 80", $"show {U}/BuildingButton/DealButton" });

        Assert.Equal("m_KuangPrefab(Clone) [wood]", Line(output, "m_KuangPrefab(Clone)"));
        // The text between the first pair of quotes is the first CostLabel, and TakeWhile stops at
        // the first non-digit, so only the number is parsed.
        int price = int.Parse(new string(Line(output, "CostLabel").Split('"')[1].TakeWhile(char.IsDigit).ToArray()));
        // Five wood are sold in all, one and then four, so the money is the starting 1000 plus
        // five times the read price.
        Assert.Equal($"MoneyLabel \"{1000 + 5 * price}\"", Line(output, "MoneyLabel"));
        Assert.Equal("DealButton (inactive)", output.Last(l => l.Trim().StartsWith("DealButton")).Trim());
        Assert.DoesNotContain("TipLabel \"return\"", output.Select(l => l.Trim()));   // closing the trader shows no tip
        var prefs = Prefs(save);
        Assert.Equal("0", prefs["ItemList101"]);
        // After closing, the stored DealTime lies more than 1700 past GetSystemTime() as read
        // here, which keeps the trader away and leaves DealButton inactive.
        Assert.True(long.Parse(prefs["DealTime"]) > GameSetting.GetSystemTime() + 1700);
    }

    [Fact]
    public void FurnitureShowsItsMarkWhenItsTimeIsUpAndATapDropsAnItem()
    {
        // In this process, so that the half hour of the bed's timer can be set instead of waited for.
        string save = HostRun.NewSave();
        // The commands are joined into one newline-separated script for a StringReader, and the
        // run's output is thrown away into a StringWriter.
        string commands = string.Join("\n", Village(OpenBuildMenu).Concat(BuildRow("home")).Concat(BuildRow("bed", true))
            .Concat(Back).Concat(new[] { $"click {U}/BuildingButton/HomeButton", "frames 80" }));
        Program.Run(save, new StringReader(commands), new StringWriter());
        // After Program.Run returns, the game's objects are still reachable through
        // GameSetting.uiManager, so the test steps frames itself from here.
        HomeItemLogic bed = GameSetting.uiManager.homeManager.GetHomeItemLogic("bed01");
        Assert.True(bed.itemSprite.gameObject.activeSelf);
        Assert.False(bed.mark.gameObject.activeSelf);

        // Setting the timer just short of the item's interval means the next RunFrame pushes it
        // past the interval, which turns the mark on.
        bed.currentTime = bed.itemProfile.def.giveItemTimeInterval - 0.01f;
        EngineHost.RunFrame();
        Assert.True(bed.mark.gameObject.activeSelf);

        // The drop manager's children are counted before the tap, so the check can see that
        // exactly one dropped item is added.
        int drops = GameSetting.uiManager.dropItemManager.transform.childCount;
        bed.ClickMark(bed.mark.gameObject);
        Assert.False(bed.mark.gameObject.activeSelf);
        Assert.Equal(0f, bed.currentTime);
        Assert.Equal(drops + 1, GameSetting.uiManager.dropItemManager.transform.childCount);
    }

    [Fact]
    public void FurnitureTimerIsSavedAndGoesOnAfterARestart()
    {
        string save = HostRun.NewSave();
        // 1600 frames after the bed is built, a stored value above 0 shows that an autosave wrote
        // the running timer.
        Run(save, Village(OpenBuildMenu), BuildRow("home"), BuildRow("bed", true), Back, new[] { "frames 1600" });
        float first = float.Parse(Prefs(save)["HomeItemTimebed01"]);
        Assert.True(first > 0, "the autosave keeps the bed's timer");

        // This second session repeats StartTests.Restart's first two steps but then runs 1600
        // frames in the village.
        Run(save, new[] { "frames 10", "click " + StartTests.Menu, "frames 1600" });
        // A value at least 25 above the first one shows the timer went on from the saved value and
        // did not start again from 0.
        Assert.True(float.Parse(Prefs(save)["HomeItemTimebed01"]) >= first + 25);   // read back, then half a minute more
    }
}
