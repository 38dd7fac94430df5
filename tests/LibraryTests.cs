// Jobs behind the library pack (a paid purchase): the library's pages and the daily reward. Billing never grants the
// pack here; these tests write its keys into their own save, as a player who bought it would have them.
using System;
using System.IO;
using System.Linq;
using Xunit;

[Collection("game")]
public class LibraryTests
{
    const string U = "UI Root/UIManager";
    static readonly string[] Claim = { $"click {U}/DayBounsPanel/back", "frames 60", $"show {U}/DayBounsPanel/back", $"show {U}/GameTitle/MoneyLabel" };

    // The keys AppStore.SuccessBuyGem21 writes for the pack: the library, its accessory, the accessory slot.
    static string BoughtPackSave()
    {
        string save = HostRun.NewSave();
        File.WriteAllLines(Path.Combine(save, "PlayerPrefs.txt"), new[] { "i\tlibraryButtonUnlcok\t1",
            "i\t80016" + ItemConfig.AccessoryState_SaveKey + "\t1", "s\tbuildingDataStateaccessoryLock\tbuild" });
        return save;
    }

    [Fact]
    public void LibraryOpensFromItsButtonAndPagesThroughTheHeroesWithTheirSkillsAndAccessories()
    {
        string output = HostRun.Run(BoughtPackSave(), StartTests.NewVillage().Concat(new[]
        {
            $"click {U}/DayBounsPanel/back", "frames 60", $"click {U}/GameButton/LibraryButton", "frames 60",
            $"show {U}/LibraryPanel", $"click {U}/LibraryPanel/RightArrow", "frames 30", $"show {U}/LibraryPanel",
        }).ToArray());

        Assert.Contains("pageLabel \"1/6\"", output);
        Assert.Contains("nameLabel \"罗特\"", output);
        Assert.Contains("message \"村里第一位冒险者，擅长用剑，性格直爽。\"", output);
        Assert.Contains("pageLabel \"2/6\"", output);
        Assert.Contains("nameLabel \"莉莉\"", output);
        Assert.Contains("SkillBack3\n    Icon [debuff]", output.Replace("\r", ""));
        Assert.Contains("Icon [accessory_80016]", output);                       // the pack's accessory is listed

        string plain = HostRun.Run(HostRun.NewSave(), StartTests.NewVillage().Concat(new[] { $"show {U}/GameButton", $"show {U}/DayBounsPanel/back" }).ToArray());
        Assert.Contains("LibraryButton (inactive)", plain);                      // without the pack neither shows
        Assert.Contains("back (clear)", plain);
    }

    [Fact]
    public void DailyRewardShowsOnceADayAndItsRewardGoesIntoTheStock()
    {
        string save = BoughtPackSave();
        string first = HostRun.Run(save, StartTests.NewVillage().Append($"show {U}/DayBounsPanel/back").Concat(Claim).ToArray());
        Assert.Contains("back\n", first.Replace("\r", ""));                      // shown once the village is named
        Assert.Contains("MoneyLabel \"1500\"", first);                           // day 1: 500 gold
        Assert.Contains("back (clear)", first);

        string again = HostRun.Run(save, StartTests.Restart.Append($"show {U}/DayBounsPanel/back").ToArray());
        Assert.Contains("back (clear)", again);                                  // not again on the same day

        string file = Path.Combine(save, "PlayerPrefs.txt");                     // a day passes
        File.WriteAllLines(file, File.ReadAllLines(file).Select(l => l.StartsWith("i\tdayBouns")
            ? string.Join("\t", l.Split('\t').Take(2)) + "\t" + (int.Parse(l.Split('\t')[2]) - 1) : l));
        string next = HostRun.Run(save, StartTests.Restart.Append($"show {U}/DayBounsPanel/back").Concat(Claim).ToArray());
        Assert.Contains("back\n", next.Replace("\r", ""));
        Assert.Contains("MoneyLabel \"2100\"", next);                            // day 2: 600 gold
    }
}
