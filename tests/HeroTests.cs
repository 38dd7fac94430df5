// Jobs of the heroes: they stand in the village, a tap makes one speak, and a restart brings them back as
// they were; and the rules they rest on (the hero save keys and their cloud copy, the hero table).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("game")]
public class HeroTests
{
    const string UI = "UI Root/UIManager/";
    const string Hero1 = "HeroRoot/hero_001heroParent/hero_001hero/heroRoot/hero";
    const string Tap = "click " + Hero1;
    // In the shop: hand the first hero the short sword and send it out to the fields.
    static readonly string[] SendOut =
    {
        "click " + UI + "BuildingButton/ShopButton", "frames 80",
        "click " + UI + "ShopUI/YingxioBack/ScrollView/Grid/putonghero_001", "frames 5",
        "click " + UI + "ShopUI/tanchuUI/ShangpinBack/ScrollView/Grid/shangpinPrefab(Clone)", "frames 5",
        "click " + UI + "ShopUI/tanchuUI/JiaoFuButton", "frames 5",
        "click " + UI + "ShopUI/tanchuUI/ChuFaButton", "frames 300",
    };
    // Tap the hero out there, end its run for a gem, tap it back in the village and buy its loot: it goes to bed.
    static readonly string[] FinishAndPay =
    {
        Tap, "frames 100",
        "click " + UI + "DilaoInfoPanel/DilaoButtonPanel/MaoxianButton", "frames 20",
        "click " + UI + "CommonUIRoot/CommonConfirmUI/OkButton", "frames 400",
        Tap, "frames 100",
        "click " + UI + "DilaoInfoPanel/DilaoButtonPanel/MaoxianButton", "frames 100",
    };

    static string[] Run(params string[][] parts) => parts.SelectMany(p => p).ToArray();
    static string Pref(string save, string key) =>
        File.ReadLines(Path.Combine(save, "PlayerPrefs.txt")).Select(l => l.Split('\t')).Where(p => p.Length == 3 && p[1] == key).Select(p => p[0] + p[2]).FirstOrDefault();

    [Fact]
    public void UnlockedHeroesStandInTheVillageReadyInTheShop()
    {
        string output = HostRun.Run(HostRun.NewSave(), Run(StartTests.NewVillage(), new[] { "show HeroRoot",
            "click " + UI + "BuildingButton/ShopButton", "frames 80", "show " + UI + "ShopUI/YingxioBack" }));

        var heroes = Regex.Matches(output, @"\{hero (\S+) lv(\d+) (\S+)\}").Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value);
        Assert.Equal(new[] { "hero_001 1 ready", "hero_002 1 ready", "hero_003 1 ready", "hero_007 1 ready" }, heroes);
        Assert.Equal(4, Regex.Matches(output, @"heroRoot \(inactive\)").Count);   // waiting inside the shop, not walking
        Assert.Equal(4, Regex.Matches(output, "LiuyanLabel \"Alice，").Count);    // their lines in the shop name the player
    }

    [Fact]
    public void TappedHeroSaysALineOfItsOwnOverItsHead()
    {
        string output = HostRun.Run(HostRun.NewSave(), Run(StartTests.NewVillage(), SendOut,
            new[] { "show HeroRoot/hero_001heroParent", Tap, "frames 100", "show " + UI + "HeroMessagePanel" }));

        Assert.Contains("{hero hero_001 lv1 fsm_DilaoWait}", output);
        // Out in the fields a tap gets one of the hero's random lines (hero_001 in HeroConfig.csv).
        string said = Regex.Matches(output, "MessageLabel \"([^\"]*)\"").Last().Groups[1].Value;
        Assert.Contains(said, new[] { "今天也要努力！", "听说野外有宝物。" });
    }

    [Fact]
    public void RestartBringsBackEachHeroWithItsStateGearAndExperience()
    {
        string save = HostRun.NewSave();
        HostRun.Run(save, Run(StartTests.NewVillage(), SendOut));
        string away = HostRun.Run(save, Run(StartTests.Restart, new[] { "show HeroRoot", Tap, "frames 100", "show " + UI + "DilaoInfoPanel/DilaoHeroScrollBack" }, FinishAndPay));
        Assert.Contains("{hero hero_001 lv1 fsm_DilaoWait}", away);                 // still on its run, the others home
        Assert.Equal(3, Regex.Matches(away, @"lv1 ready\}").Count);
        Assert.Matches(@"WuqiIcon \[duanjian\]", away);                             // with the sword it set out with
        Assert.Equal("s" + "sleep", Pref(save, "heroDataStatehero_001"));
        string exp = Pref(save, "heroDataExphero_001");
        Assert.NotEqual("i0", exp);                                                  // the run paid experience

        string back = HostRun.Run(save, Run(StartTests.Restart, new[] { "frames 1600", "show HeroRoot" }));   // past an autosave
        Assert.Contains("hero_001hero (inactive) {hero hero_001 lv1 wait}", back);   // in bed at the hotel
        Assert.Equal(exp, Pref(save, "heroDataExphero_001"));
        Assert.Equal("s" + "sleep", Pref(save, "heroDataStatehero_001"));
        Assert.Equal("i4", Pref(save, "heroDataCount"));
    }

    // ---- rules ----

    static void Load()
    {
        EngineHost.Reset(AppContext.BaseDirectory, Directory.CreateTempSubdirectory("game-rule-").FullName);
        GameManager.LoadAllConfig();
    }

    [Fact]
    public void HeroSaveKeysRoundTripAndMeetTheCloudCopy()
    {
        Load();
        var hero = new HeroProfile("hero_002") { level = 3, eventValue = 2, TiredPoint = 7, tiggerLifeSkillID = 7, tiggerBattleSkillID = 2 };
        hero.CopyExp(40);
        hero.wuqi = new ItemProfile(10001);
        SaveLoadData.HeroBaseDataSave(hero);

        var loaded = new HeroProfile("hero_002");
        SaveLoadData.HeroBaseDataLoad(loaded);
        Assert.Equal((3, 40, 2, 7, 7, 2), (loaded.level, loaded.Exp, loaded.eventValue, loaded.TiredPoint, loaded.tiggerLifeSkillID, loaded.tiggerBattleSkillID));
        Assert.Equal(10001, loaded.wuqi.objectID);
        Assert.Null(loaded.fangju);
        // The cloud upload reads the same keys: skill ids and gear under this hero's id.
        string cloud = SystemManager.GetInputHeroBaseData(loaded);
        Assert.Contains("heroDataLevelhero_002级3机", cloud);
        Assert.Contains("heroDataTiggerLifeSkillIDhero_002生7升", cloud);
        Assert.Contains("heroDataWuqihero_002武10001污", cloud);
        Assert.Contains("heroDataFangjuhero_002防0放", cloud);

        // A hero with nothing saved keeps what it was built with.
        var fresh = new HeroProfile("hero_003") { TiredPoint = 5 };
        SaveLoadData.HeroBaseDataLoad(fresh);
        Assert.Equal((1, 5), (fresh.level, fresh.TiredPoint));
    }

    [Fact]
    public void DungeonCountsComeBackFromALocalSaveAndFromACloudDownload()
    {
        Load();
        DilaoDef swamp = DilaoConfig.GetDefinition(2000);
        bool unlocked = swamp.isUnlock;
        swamp.isUnlock = true; swamp.completeCount = 3; swamp.failureCount = 2;
        SaveLoadData.SavePlayerData();
        swamp.isUnlock = false; swamp.completeCount = swamp.failureCount = 0;
        SaveLoadData.LoadAllData();
        Assert.Equal((true, 3, 2), (swamp.isUnlock, swamp.completeCount, swamp.failureCount));

        var row = new HeroBmobeData();
        swamp.failureCount = 5;
        SystemManager.SaveDilaoCompleteData(row);
        PlayerPrefs.DeleteAll();
        SystemManager.GetServerDilaoComplete(row);
        swamp.failureCount = 0;
        SaveLoadData.LoadAllData();
        Assert.Equal((true, 3, 5), (swamp.isUnlock, swamp.completeCount, swamp.failureCount));
        swamp.isUnlock = unlocked; swamp.completeCount = swamp.failureCount = 0;
    }

    [Fact]
    public void HeroTableGivesEachHeroItsListsAndLinesWithTheNamesFilledIn()
    {
        Load();
        HeroDef lott = HeroConfig.GetDefinition("hero_001");
        Assert.Equal(("罗特", "luote", true, "NpcRootPrefab1"), (lott.heroName, lott.heroTypeName, lott.isMan, lott.prefabName));
        Assert.Equal(new[] { 1, 5, 12 }, lott.heroSkillIdList);
        Assert.Equal(new[] { "剑", "重甲", "药水" }, lott.heroShiPeiIdList);
        Assert.Equal(4, lott.message_Back.Count);
        Assert.False(HeroConfig.GetDefinition("hero_002").isMan);
        Assert.Null(HeroConfig.GetDefinition("nobody"));

        PlayerData.ChangePlayerName("Alice");
        PlayerData.ChangeCunName("Oakvale");
        var def = new HeroDef { message_Go = new System.Collections.Generic.List<string> { "@ leaves $" } };
        Assert.Equal("Alice leaves Oakvale", def.GetRandomMessage("go"));
        Assert.Equal(LanguageConfig.GetLanguageDefText("HeroSayMessageDefault"), def.GetRandomMessage("back"));   // no lines
    }
}
