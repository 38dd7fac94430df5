// Jobs of the expeditions: the world map, a team of three set out from the shop, the battle and its
// skip, a restart mid-expedition; and the rules they rest on (battle rolls, loot, skills, unlocks).
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the same xUnit collection never run in parallel. These tests share the engine's static
/// state (EngineHost.Reset, GameSetting.MinCrit, the loaded configs), so they must run one at a
/// time.
/// </summary>
[Collection("game")]
public class ExpeditionTests
{
    const string UI = "UI Root/UIManager/";
    /// <summary>
    /// This is the world map's root, kept apart from the UI tree. Its children are the dungeon
    /// buttons that the map taps and the "show" commands print.
    /// </summary>
    const string Map = "YewaiRoot/YewaiManager/YewaiMainBack/";
    const string Panel = UI + "DilaoInfoPanel/";

    /// <summary>
    /// Each entry is one command line for the host. A "frames N" entry lets the game advance N
    /// frames so the click before it takes effect before the next command.
    /// </summary>
    static readonly string[] ToMap = { "click " + UI + "GameButton/MapButton", "frames 60" };
    static readonly string[] Tap = { "click " + Map + "迷雾泥沼", "frames 60" };
    static readonly string[] OpenSwamp = ToMap.Concat(Tap).ToArray();
    // The first tap on the swamp plays its story event: two steps, then its first choice twice (it pays 300); the next
    // tap opens the dungeon's panel.
    internal static readonly string[] SwampStory = { "click " + UI + "EventPanel/NextButton", "frames 20", "click " + UI + "EventPanel/NextButton",
        "frames 20", "click " + UI + "EventPanel/Option1", "frames 20", "click " + UI + "EventPanel/Option1", "frames 60" };
    /// <summary>
    /// The order matters. The first tap on the swamp plays its story instead of opening the panel,
    /// so only the second Tap lands on the dungeon's panel.
    /// </summary>
    static readonly string[] FirstSwamp = OpenSwamp.Concat(SwampStory).Concat(Tap).ToArray();
    // From the swamp's panel: start a match, confirm the team, open the shop, equip the first hero and send all three.
    static readonly string[] SendTeam =
    {
        "click " + Panel + "DilaoButtonPanel/MaoxianButton", "frames 20",
        "show " + UI + "CommonUIRoot/CommonConfirmUI/Label",
        "click " + UI + "CommonUIRoot/CommonConfirmUI/OkButton", "frames 100",
        "click " + UI + "GameButton/MapButton", "frames 100",
        "click " + UI + "BuildingButton/ShopButton", "frames 100",
        "show " + UI + "ShopUI/YingxioBack/ScrollView/Grid",
        "click " + UI + "ShopUI/tanchuUI/JiaoFuButton", "frames 10",
        "click " + UI + "ShopUI/tanchuUI/ChuFaButton", "frames 400",
    };

    /// <summary>
    /// This flattens the command groups in the order given, so later groups run after earlier ones
    /// within a single host process.
    /// </summary>
    static string[] Run(params string[][] parts) => parts.SelectMany(p => p).ToArray();
    /// <summary>
    /// Dictionary.GetValueOrDefault gives null for a key the save never wrote, which is why callers
    /// add ?? "0" where absence means zero.
    /// </summary>
    static string Pref(string save, string key) => HostRun.Prefs(save).GetValueOrDefault(key);

    [Fact]
    public void WorldMapShowsTheDungeonsOpenOrLockedWithTheirTitles()
    {
        // The path constants end in '/' so they can be joined with child names. TrimEnd drops the
        // slash so "show" names the object itself.
        string output = HostRun.Run(HostRun.NewSave(), Run(StartTests.NewVillage(), ToMap,
            new[] { "show " + Map.TrimEnd('/'), "show " + UI + "FubenTitleRoot", "show " + UI + "GameButton" }));

        Assert.Contains("MapButtonLabel \"村子\"", output);
        // This asserts a line holding only the dungeon's name, indented by two spaces. An inactive
        // object prints with an "(inactive)" suffix, so a bare name means it is active.
        Assert.Matches(@"\n  迷雾泥沼\r?\n", output);             // the first dungeon is open from the start
        Assert.Contains("平原闸口 (inactive)", output);             // the others wait for their unlock
        Assert.Contains("矿洞阶段1 (inactive)", output);
        Assert.Matches(@"迷雾泥沼 Title\r?\n\s+Label ""迷雾泥沼""", output);
        Assert.Contains("平原闸口 Title (inactive)", output);
    }

    [Fact]
    public void DungeonPanelShowsLootThenATeamOfThreeIsEquippedPaidAndSetsOut()
    {
        string save = HostRun.NewSave();
        // The panel is printed before SendTeam starts the match, so the loot list checked below is
        // the one shown before any expedition.
        string output = HostRun.Run(save, Run(StartTests.NewVillage(), FirstSwamp,
            new[] { "show " + Panel.TrimEnd('/') }, SendTeam, new[] { "show " + UI + "GameTitle", "show HeroRoot" }));

        Assert.Contains("DilaoName \"迷雾泥沼\"", output);
        Assert.Contains("MaoxianLabel \"开始冒险\"", output);
        Assert.Contains("DropItem1012000 [wood]", output);                          // the loot list of the dungeon
        Assert.Contains("Label \"凯瑟琳、乔斯达、莉莉\\n即将出发冒险，确定吗？\"", output); // three heroes closest in level
        Assert.Contains("dilaohero_002", output);                                   // the shop's team tab holds them
        Assert.Contains("MoneyLabel \"1400\"", output);                             // the sword handed over is paid: 1300 + 100
        Assert.Equal(3, Regex.Matches(output, @"lv1 fsm_DilaoWait").Count);        // all three reached the dungeon
        Assert.Equal("dilaoMaoxian", Pref(save, "heroDataStatehero_007"));
        Assert.Equal("1", Pref(save, "ItemList10001"));
    }

    // From the map with the team out: open the swamp's panel, skip the battle for a gem, let the team walk home.
    static readonly string[] SkipAndComeHome = OpenSwamp.Concat(new[]
    {
        "show " + Panel + "Kuang", "show " + Panel + "DilaoButtonPanel",
        "click " + Panel + "DilaoButtonPanel/MaoxianButton", "frames 20",
        "show " + UI + "CommonUIRoot/CommonConfirmUI/Label",
        "click " + UI + "CommonUIRoot/CommonConfirmUI/OkButton", "frames 1500",
        "show " + UI + "GameTitle", "show HeroRoot",
    }).ToArray();

    [Fact]
    public void SkippedBattleGivesItsResultAndTheClearOpensTheDungeonsItUnlocks()
    {
        string save = HostRun.NewSave();
        // After the skip, the panel is closed with its back button and the map is opened again.
        // The 1100-frame wait between the forest check and the mine check gives the mine time to
        // open.
        string output = HostRun.Run(save, Run(StartTests.NewVillage(), FirstSwamp, SendTeam, SkipAndComeHome, new[] { "click " + Panel + "Back/ChaButton", "frames 60" }, ToMap, ToMap,
            new[] { "show " + Map + "森林阶段1", "frames 1100", "show " + Map + "矿洞阶段1", "show " + UI + "FubenTitleRoot/矿洞阶段1 Title" }));

        Assert.Contains("MaoxianLabel \"跳过\"", output);
        // This matches the stage's first hero slot, its hidden quest mark, and then a spawned hero
        // prefab, in that order.
        Assert.Matches(@"HeroPos1\r?\n\s+QuestMark \(inactive\)\r?\n\s+NpcRootPrefab2\(Clone\)", output); // the team on the stage
        Assert.Contains("Label \"花费1钻石立即结束冒险吗？\"", output);
        Assert.Contains("GemLabel \"13\"", output);                                // 14 starting gems, one spent
        Assert.Equal(3, Regex.Matches(output, @"lv1 waitBouns").Count);            // home, waiting for the loot buyer
        // The battle's rolls are random, so either winning grade is accepted as the stored result.
        Assert.Contains(Pref(save, "dilaoMaoxianInfoBounsState迷雾泥沼"), new[] { "success", "perfect" });
        Assert.True(int.Parse(Pref(save, "heroDataExphero_002")) > 0);
        Assert.True(int.Parse(Pref(save, "heroDataTiredPointhero_002")) > 0);
        Assert.True(int.Parse(Pref(save, "dilaoMaoxianInfoItemCount迷雾泥沼")) > 0);
        // 2000 is the swamp's id here, the same id that the rule tests below load as the swamp.
        Assert.Equal("1", Pref(save, "dilaoDataCompleteCount2000"));
        Assert.Matches(@"森林阶段1\r?\n", output);                                // opened by the clear
        Assert.DoesNotContain("森林阶段1 (inactive)", output);
        Assert.DoesNotContain("矿洞阶段1 (inactive)", output);                     // the random mine opens by the hour
        Assert.Matches(@"矿洞阶段1 Title\r?\n\s+Label ""矿洞阶段1""", output);
    }

    [Fact]
    public void BoughtLootGoesToTheStockAndTheTiredTeamSleepsAtTheHotelUntilRested()
    {
        string save = HostRun.NewSave();
        string first = HostRun.Run(save, Run(StartTests.NewVillage(), FirstSwamp, SendTeam, SkipAndComeHome, OpenSwamp,
            new[] { "show " + Panel + "DropItemScrollView" }));
        // Drop entries are named DropItem + item id + dungeon id. The greedy (\d+) backtracks to
        // leave the final "2000", so "DropItem1012000" yields id "101". The lazy (?:.|\n)*? then
        // reaches that entry's nearest CostLabel across lines.
        var loot = Regex.Matches(first, @"DropItem(\d+)2000 \[[^\]]*\]\r?\n\s+KuangLabel ""(\d+)""(?:.|\n)*?CostLabel ""(\d+)")
            .Select(m => (id: m.Groups[1].Value, num: int.Parse(m.Groups[2].Value), cost: int.Parse(m.Groups[3].Value))).ToList();
        Assert.NotEmpty(loot);
        // Before anything is bought, the stock key may be absent. It then counts as zero.
        int stockBefore = int.Parse(Pref(save, "ItemList" + loot[0].id) ?? "0");

        // One click buys one unit, so each item's click and wait pair is repeated num times. For
        // example, 3 units means three clicks.
        var buy = loot.SelectMany(l => Enumerable.Repeat(new[] { $"click {Panel}DropItemScrollView/Grid/DropItem{l.id}2000", "frames 20" }, l.num).SelectMany(c => c));
        string hotel = UI + "HotelPanel/ScrollView/Grid/";
        // This second run restarts on the same save, buys the loot, buys a hotel bed for a gem,
        // and waits 4500 frames for the tired heroes to rest.
        string output = HostRun.Run(save, Run(StartTests.Restart, OpenSwamp, buy.ToArray(), new[]
        {
            "frames 600", "show " + UI + "GameTitle", "show HeroRoot",
            "click " + UI + "GameButton/MapButton", "frames 100", "click " + UI + "BuildingButton/HotelButton", "frames 100",
            "show " + UI + "HotelPanel",
            "click " + hotel + "1/PlusButton", "frames 20", "show " + UI + "CommonUIRoot/CommonConfirmUI/Label",
            "click " + UI + "CommonUIRoot/CommonConfirmUI/OkButton", "frames 20",
            "show " + UI + "HotelPanel/ScrollView", "show " + UI + "GameTitle",
            "frames 4500", "show HeroRoot", "show " + UI + "HotelPanel/ScrollView/Grid",
        }));

        // The expected gold is the 1400 left after sending the team, minus each item's count times
        // cost. For example, 2 at 50 plus 1 at 100 leaves 1200.
        Assert.Contains($"MoneyLabel \"{1400 - loot.Sum(l => l.num * l.cost)}\"", output);   // the player paid for what was bought
        // Only the first bought item's stock is checked. It must grow by exactly the number
        // bought.
        Assert.Equal(stockBefore + loot[0].num, int.Parse(Pref(save, "ItemList" + loot[0].id)));
        Assert.Contains("HeroNameLabel \"凯瑟琳\"", output);                     // the tired heroes sleep in beds
        Assert.Contains("Label \"花费1钻石立即完成吗？\"", output);
        Assert.Contains("GemLabel \"12\"", output);                              // a bed bought for a gem
        Assert.Matches(@"\n\s+4\r?\n\s+HeroIcon", output);
        Assert.Equal("0", Pref(save, "heroDataTiredPointhero_002"));                // rested and out of bed
        // This keeps only the text from the last printed Grid onward. That listing must still
        // start with a child named "1", so the bed remains after the heroes leave it.
        Assert.Matches(@"^Grid\r?\n\s+1\r?\n", output[output.LastIndexOf("\nGrid")..].TrimStart());   // the beds stay
        Assert.All(new[] { "hero_002", "hero_003", "hero_007" }, h => Assert.Equal("shop", Pref(save, "heroDataState" + h)));
    }

    [Fact]
    public void QuitDuringAnExpeditionGoesOnAfterARestartCountingTimeAway()
    {
        string save = HostRun.NewSave();
        // The first run quits with the team still out. The real three-second sleep is the time
        // away that the restarted run must account for.
        HostRun.Run(save, Run(StartTests.NewVillage(), FirstSwamp, SendTeam));
        Thread.Sleep(3000);
        string output = HostRun.Run(save, Run(StartTests.Restart, OpenSwamp,
            new[] { "show " + Panel + "DilaoButtonPanel", "show HeroRoot" }));

        // The host writes its Debug.Log lines to standard error. This reads the first logged
        // l_ThroughTIme value and requires at least the 3 seconds slept.
        Assert.True(int.Parse(Regex.Match(HostRun.Log, @"l_ThroughTIme:(\d+)").Groups[1].Value) >= 3);
        Assert.Contains("MaoxianLabel \"跳过\"", output);
        Assert.Equal(3, Regex.Matches(output, @"lv1 fsm_DilaoWait").Count);
    }

    [Fact]
    public void SkipWithTooFewGemsSaysSoSpendsNothingAndTheBattleGoesOn()
    {
        string save = HostRun.NewSave();
        string ok = "click " + UI + "CommonUIRoot/CommonConfirmUI/OkButton", build = UI + "CreateSystemPanel/ScrollView/Grid/";
        // The 14 gems go on a bed (2) and the home's second floor (12), as in the village's own test.
        string[] spendGems =
        {
            "click " + UI + "GameButton/BuildButton", "frames 80", $"click {build}home/TextBack/LikeButton", "frames 20",
            $"click {build}bed/TextBack/LikeButton", "frames 20", ok, "frames 20", "click " + UI + "GameTitle/ReturnButton", "frames 80",
            "click " + UI + "BuildingButton/HomeButton", "frames 80", "click " + UI + "HomePanel/floor2/PlusButton", "frames 20", ok, "frames 20", ok, "frames 20",
            "click " + UI + "GameTitle/ReturnButton", "frames 80",
        };
        // The gems are spent before the swamp is first opened. The later skip attempt on the
        // team's running battle then meets an empty gem count.
        string output = HostRun.Run(save, Run(StartTests.NewVillage(), spendGems, FirstSwamp, SendTeam, OpenSwamp, new[]
        {
            "click " + Panel + "DilaoButtonPanel/MaoxianButton", "frames 20", ok, "frames 20",
            "show " + UI + "CommonUIRoot/CommonConfirmUI/Label", "show " + UI + "GameTitle", "frames 300", "show " + Panel + "DilaoButtonPanel", "show HeroRoot",
        }));

        Assert.Contains("Label \"钻石不足，要去商城看看吗？\"", output);
        Assert.Contains("GemLabel \"0\"", output);
        Assert.Contains("MaoxianLabel \"跳过\"", output);                            // still a battle to skip
        Assert.Equal(3, Regex.Matches(output, @"lv1 fsm_DilaoWait").Count);
        Assert.Equal("0", Pref(save, "Gem"));
        Assert.Equal("dilaoMaoxian", Pref(save, "heroDataStatehero_007"));
        // The completion count is still 0, so the refused skip did not end the expedition.
        Assert.Equal("0", Pref(save, "dilaoDataCompleteCount2000"));
    }

    // ---- rules ----

    static DilaoMaoxianInfo Team(int dilaoId)
    {
        // Each call resets the engine onto a fresh temporary save and reloads every config table.
        // Rule tests built on it therefore start from clean state.
        EngineHost.Reset(AppContext.BaseDirectory, Directory.CreateTempSubdirectory("game-rule-").FullName);
        GameManager.LoadAllConfig();
        var info = new DilaoMaoxianInfo(DilaoConfig.GetDefinition(dilaoId));
        // These are the same three heroes that SendTeam sends out from the shop.
        foreach (var id in new[] { "hero_002", "hero_003", "hero_007" }) info.heroList.Add(new HeroProfile(id));
        return info;
    }

    /// <summary>
    /// This returns the fraction of 4000 calls that returned true. For example, 1000 hits give
    /// 0.25.
    /// </summary>
    static double Rate(Func<bool> roll) { int n = 0; for (int i = 0; i < 4000; i++) if (roll()) n++; return n / 4000.0; }

    [Fact]
    public void CritChanceIsTheAttackersOwnAndUsesTheCritConstants()
    {
        var info = Team(2000);
        var hero = info.heroList[0];
        var weak = new MonsterProfile(MonsterConfig.GetDefinition("1"));
        var strong = new MonsterProfile(MonsterConfig.GetDefinition("1")) { level = 30 };
        // A hero's crit does not change with the monster's luck and temper; a monster's does with its own.
        Assert.InRange(Math.Abs(Rate(() => info.CalculateAttackIsCrit(hero, weak, true)) - Rate(() => info.CalculateAttackIsCrit(hero, strong, true))), 0, 0.04);
        // MinCrit is a shared static setting. It is restored in finally so a failed assertion
        // cannot leak a 100 floor into later tests.
        float saved = GameSetting.MinCrit;
        GameSetting.MinCrit = 100;   // MinCrit, not MinFlee, is the floor of the crit chance
        try { Assert.Equal(1.0, Rate(() => info.CalculateAttackIsCrit(hero, weak, false))); }
        finally { GameSetting.MinCrit = saved; }
    }

    [Fact]
    public void BattleIsBuiltInAdvanceFromRunToItsEnd()
    {
        var info = Team(2000);
        // The battle state is reset first, so the step list is built from an empty start.
        info.ResetBattleInfo();
        info.BuildAllBattleStep();
        var steps = info.dilaoBattleStepList;
        Assert.Equal(DilaoAnimationState.Run, steps[0].battleType);
        Assert.Equal(DilaoAnimationState.MonsterCome, steps[1].battleType);
        Assert.Contains(steps.Last().battleType, new[] { DilaoAnimationState.Victory, DilaoAnimationState.Failure });
        // Each monster of the dungeon gets exactly one MonsterCome step.
        Assert.Equal(info.targetDilaoDef.monsterNumber, steps.Count(s => s.battleType == DilaoAnimationState.MonsterCome));
    }

    [Fact]
    public void AHerosLevelRaisesOnlyItsOwnExperienceFromAWin()
    {
        // This runs the host's program in this process on a new save with the village-start
        // commands, discarding the printed output. The game state is then set up for the local
        // function below.
        Program.Run(HostRun.NewSave(), new StringReader(string.Join("\n", StartTests.NewVillage())), new StringWriter());
        (int, int) Reward(int firstLevel)
        {
            var info = new DilaoMaoxianInfo(DilaoConfig.GetDefinition(2000));
            foreach (var id in new[] { "hero_002", "hero_003" }) info.heroList.Add(new HeroProfile(id));
            info.heroList[0].level = firstLevel;
            // A single Victory step stands in for a full battle, so the assessment sees a win
            // without any random rolls.
            info.dilaoBattleStepList = new List<BattleInfo> { new BattleInfo { battleType = DilaoAnimationState.Victory } };
            info.NewCalculateMaoxianAssess();
            return (info.heroList[1].level, info.heroList[1].Exp);
        }
        // The tuples compare the second hero's level and experience when the first hero is level 1
        // and when it is level 20.
        Assert.Equal(Reward(1), Reward(20));   // a level-20 hero ahead leaves the level-1 one's reward as it is
    }

    [Fact]
    public void TeamsWithTheSameHeroesInAnyOrderAreTheSameExpedition()
    {
        var a = Team(2000);
        var b = new DilaoMaoxianInfo(a.targetDilaoDef);
        // Team b shares a's HeroProfile objects in reverse order. Team c keeps two of them and
        // swaps the third for hero_001.
        b.heroList.AddRange(a.heroList.AsEnumerable().Reverse());
        var c = new DilaoMaoxianInfo(a.targetDilaoDef);
        c.heroList.AddRange(new[] { a.heroList[0], a.heroList[1], new HeroProfile("hero_001") });
        // The comparison method is private, so reflection invokes it on a, passing both infos as
        // its arguments.
        var same = typeof(DilaoMaoxianInfo).GetMethod("CheckIsSameDilaoInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        Assert.True((bool)same.Invoke(a, new object[] { a, b }));
        Assert.False((bool)same.Invoke(a, new object[] { a, c }));
    }

    [Fact]
    public void AnEmptyLootListTakesNoRandomAddOrRemove()
    {
        var info = Team(2000);
        info.maoxianGetItemInfoList = new System.Collections.Generic.List<ItemInfo>();
        // Both private methods are invoked with no arguments on the empty list. It must stay empty
        // afterward.
        foreach (string name in new[] { "RandomAddDropItem", "RandomDestroyDropItem" })
            typeof(DilaoMaoxianInfo).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(info, null);
        Assert.Empty(info.maoxianGetItemInfoList);
    }

    [Fact]
    public void SkillForAllValuesChangesEachValueAndATargetedSkillOnlyItsOwn()
    {
        var all = new SkillDef { changeTargetValueType = ChangeTargetValueType.All, skillValueChangeType = SkillValueChangeType.NormalPlus, skillChangeValue = 5 };
        var bili = new SkillDef { changeTargetValueType = ChangeTargetValueType.Bili, skillValueChangeType = SkillValueChangeType.PercentagePlus, skillChangeValue = 50 };

        // NormalPlus adds the value: 10 + 5 = 15. The All target applies it to any value type,
        // here Yanzhi.
        Assert.Equal(15f, all.CalculateSkillEffectResult(10f, ChangeTargetValueType.Yanzhi));
        // PercentagePlus scales by the percentage: 10 × (1 + 50/100) = 15. It applies to Bili
        // only, so Piqi stays 10.
        Assert.Equal(15f, bili.CalculateSkillEffectResult(10f, ChangeTargetValueType.Bili));
        Assert.Equal(10f, bili.CalculateSkillEffectResult(10f, ChangeTargetValueType.Piqi));
    }

    [Fact]
    public void DungeonTableListsWhatAClearUnlocks()
    {
        // Team is called only to reset the engine and load the dungeon table. The team it builds
        // is not used.
        Team(2000);
        // Single also asserts that dungeon 1001 has exactly one unlock entry.
        var field = DilaoConfig.GetDefinition(1001).dilaoUnlockInfoList.Single();
        Assert.Equal((0, 2000), (field.unlockCompleteCount, field.unlockDilaoID));      // open from the start
        Assert.Equal(new[] { 8001, 9001 }, DilaoConfig.GetDefinition(2000).dilaoUnlockInfoList.Select(u => u.unlockDilaoID));
        Assert.All(DilaoConfig.GetDefinition(2000).dilaoUnlockInfoList, u => Assert.Equal(1, u.unlockCompleteCount));
        // Dungeon 9003's clear unlocks no other dungeon.
        Assert.Empty(DilaoConfig.GetDefinition(9003).dilaoUnlockInfoList);
    }
}
