// Jobs of the story events: a mark shows where an event's needs are met, a tap plays its steps and pays its
// reward for good, and the hints show what waits (quest list, full mine, free hero in the shop); and the rules
// they rest on (the event table, the event conditions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class EventTests
{
    const string U = "UI Root/UIManager";
    const string Marks = U + "/QuestMarkRoot";
    const string Panel = U + "/EventPanel";
    static readonly string[] ToMap = { $"click {U}/GameButton/MapButton", "frames 60" };

    static string[] Run(string save, params string[][] parts) =>
        HostRun.Run(save, parts.SelectMany(p => p).ToArray()).Split('\n').Select(l => l.Trim()).ToArray();

    // The printed line of NAME, the first one after the line that starts with AFTER.
    static string Line(string[] output, string name, string after = null)
    {
        int start = after == null ? 0 : Array.FindIndex(output, l => l.StartsWith(after));
        return output.Skip(Math.Max(start, 0)).First(l => l.StartsWith(name));
    }

    static Dictionary<string, string> Prefs(string save) => HostRun.Prefs(save);

    [Fact]
    public void MarkShowsOnTheDungeonOfAnEventWhoseNeedsAreMetAndNotOnABuildingWhoseEventWaits()
    {
        string[] output = Run(HostRun.NewSave(), StartTests.NewVillage(), new[] { "show " + Marks }, ToMap,
            new[] { "show " + Marks, $"show {U}/FubenTitleRoot" });

        Assert.Equal("Village102 (clear)", Line(output, "Village102"));      // the smith's event needs the first one done
        Assert.Equal("Dilao2000 (clear)", Line(output, "Dilao2000"));        // dungeon marks show on the map only
        Assert.Equal("Dilao2000", output.Last(l => l.StartsWith("Dilao2000")));
        Assert.Equal("MarkType [red]", output[Array.LastIndexOf(output, "Dilao2000") + 1]);   // an important event
        string[] swamp = output.SkipWhile(l => l != "迷雾泥沼 Title").ToArray();   // the dungeon's title tells of it
        Assert.Equal(new[] { "tip", "Label \"有新的事件\"" }, swamp.Skip(2).Take(2));
    }

    [Fact]
    public void TappingTheMarkWalksTheStepsPaysTheRewardAndTheEventStaysFinishedAfterARestart()
    {
        string save = HostRun.NewSave();
        string[] output = Run(save, StartTests.NewVillage(), ToMap, new[]
        {
            $"click {Marks}/Dilao2000", "frames 60", "show " + Panel,
            $"click {Panel}/NextButton", "frames 2", $"click {Panel}/NextButton", "frames 2", "show " + Panel,
            $"click {Panel}/Option1", "frames 2", $"click {Panel}/Option1", "frames 60",
            $"show {U}/GameTitle", $"show {U}/TipsPanel",
        });
        Assert.Equal("TitleLabel \"初次冒险\"", Line(output, "TitleLabel"));
        Assert.Equal("TextLabel \"迷雾泥沼前，大家第一次集合。\"", Line(output, "TextLabel"));
        string[] options = output.SkipWhile(l => l != "TextLabel \"听说铁匠正在找人帮忙。\"").ToArray();   // a step with options
        Assert.Equal("NextButton (inactive)", Line(options, "NextButton"));
        Assert.Equal("Label \"再逛逛泥沼\"", Line(options, "Label", "Option2"));
        Assert.Equal("MoneyLabel \"1300\"", Line(output, "MoneyLabel"));
        Assert.Contains("TipLabel \"金币 x300\"", output);
        var prefs = Prefs(save);
        Assert.Equal("true", prefs["10004isComplete"]);
        Assert.Equal("1", prefs["ItemList11006"]);

        output = Run(save, StartTests.Restart, new[] { "show " + Marks, $"show {U}/QuestInfoPanel", $"click {U}/QuestInfoPanel", "frames 60",
            $"show {U}/QuestPointPanel", $"click {U}/QuestPointPanel/ExitButton", "frames 60" }, ToMap, new[] { "show " + Marks });
        Assert.Equal("Village102", Line(output, "Village102"));              // the smith's event is next
        Assert.Equal("Label \"去铁匠铺看看吧。\"", Line(output, "Label", "QuestInfoPanel"));
        Assert.Contains("旅馆的客人:", Line(output, "Label", "childPrefab(Clone)"));
        Assert.Contains("乔斯达[-][634343FF]聊一聊他的事情(0/10)", Line(output, "Label", "childPrefab(Clone)"));
        Assert.Equal("Dilao2000 (clear)", output.Last(l => l.StartsWith("Dilao2000")));
    }

    [Fact]
    public void VillageHintsShowAFullMineAndAFreeHeroInTheShopAndATapOpensTheMine()
    {
        string save = HostRun.NewSave();
        HostRun.Run(save, StartTests.NewVillage().Concat(new[]
        {
            $"click {U}/GameButton/BuildButton", "frames 80", $"click {U}/CreateSystemPanel/ScrollView/Grid/mine/TextBack/LikeButton", "frames 20",
        }).ToArray());
        string file = Path.Combine(save, "PlayerPrefs.txt");   // an hour passes on the wall clock
        File.WriteAllLines(file, File.ReadAllLines(file).Select(l => l.StartsWith("s\tkuangLogicTime\t")
            ? "s\tkuangLogicTime\t" + (long.Parse(l.Split('\t')[2]) - 3600) : l));

        string[] output = Run(save, StartTests.Restart, new[] { "show " + Marks, $"click {Marks}/KuangIsFull108", "frames 80", $"show {U}/KuangPanel/NumLabel",
            $"show {U}/KuangPanel/TimeLabel" });

        Assert.Equal("KuangIsFull108", Line(output, "KuangIsFull108"));
        Assert.Equal("ShopHasHero106", Line(output, "ShopHasHero106"));
        Assert.Equal("ZhizaoIsComplete102 (clear)", Line(output, "ZhizaoIsComplete102"));   // nothing is being crafted
        Assert.Equal("NumLabel \"35/35\"", Line(output, "NumLabel"));
        Assert.Equal("TimeLabel", Line(output, "TimeLabel"));                 // full: the timer stops
    }

    // ---- rules ----

    static void Load()
    {
        EngineHost.Reset(AppContext.BaseDirectory, Directory.CreateTempSubdirectory("game-rule-").FullName);
        GameManager.LoadAllConfig();
        EventManager.Init();
    }

    [Fact]
    public void EventTableGivesStepsWithTheirOptionJumpsRewardsNeedsAndHeroValues()
    {
        Load();
        EventDef first = EventConfig.GetDefinition(10004);
        Assert.Equal(EnumType.EventType.zhongyao, first.eventType);
        Assert.Equal(new[] { "2000" }, first.questMarkPosList);
        Assert.Equal(0, first.eventStepList[0].heroPos);
        Assert.Equal(new[] { "去铁匠铺看看", "再逛逛泥沼" }, first.eventStepList[2].optionTextList);
        Assert.Equal(new[] { 3, 4 }, first.eventStepList[2].optionNextStepList);
        Assert.Equal(new[] { (111, 300), (11006, 1) }, first.eventBounsItemList.Select(i => (i.objectID, i.num)));
        EventDef smith = EventConfig.GetDefinition(10005);
        Assert.Equal(new[] { 10004 }, smith.needCompleteEventIDList);
        Assert.Equal(new[] { 2004 }, smith.eventUnlockDungeonIDList);
        Assert.Equal((101, 3), (smith.eventNeedItemList[0].objectID, smith.eventNeedItemList[0].num));
        EventDef inn = EventConfig.GetDefinition(10007);
        Assert.Equal(("qiaosida", 10, 100), (inn.heroEventValueNeedList[0].heroTypeName, inn.heroEventValueNeedList[0].minValue, inn.heroEventValueNeedList[0].maxValue));
        Assert.Equal(5, inn.heroEventValueChangeList[0].changeValue);
        Assert.True(inn.timeRangeList[0].InRange(0) && inn.timeRangeList[0].InRange(23));
        // Story events go on marks; the ones with a special logic id wait for an expedition or a job.
        Assert.True(EventManager.eventProfileDict.ContainsKey(10004));
        Assert.Equal("901", EventManager.eventProfileDict2[901].def.eventSpecialLogicId);
        EventConfig.LoadCsv("english");
        Assert.Equal("First Adventure", EventConfig.GetDefinition(10004).name);
    }

    [Fact]
    public void EventWaitsForItsEarlierEventItsItemsAndItsDungeonsAndADailyEventComesBackNextDay()
    {
        Load();
        EventDef smith = EventConfig.GetDefinition(10005);
        Assert.False(EventManager.CheckEventComplete(smith));
        EventManager.eventProfileDict[10004].Complete();
        Assert.True(EventManager.CheckEventComplete(smith));
        Assert.Equal("true", PlayerPrefs.GetString("10004isComplete"));
        Assert.True(new EventProfile(EventConfig.GetDefinition(10004)).isComplete);   // read back as after a restart

        PlayerPrefs.SetInt("ItemList101", 2);
        QuestPointMessage lack = EventManager.CheckNeedItem(smith);
        Assert.Equal("(2/3)", lack.text2);
        PlayerPrefs.SetInt("ItemList101", 3);
        Assert.Null(EventManager.CheckNeedItem(smith));

        EventDef secret = EventConfig.GetDefinition(10006);
        DilaoConfig.GetDefinition(2000).completeCount = 1;
        Assert.Equal("(1/2)", EventManager.GetNeedCompleteDilao(secret).text2);
        DilaoConfig.GetDefinition(2000).completeCount = 2;
        Assert.Null(EventManager.GetNeedCompleteDilao(secret));

        // A finished event shuts out the events that name it as one that must not be done.
        smith.canNotNeedCompleteEventIDList.Add(10004);
        Assert.False(EventManager.CheckCanNotNeedCompeteEvent(smith));

        // A daily event finished on another day is open again; one finished today stays done.
        EventDef daily = EventConfig.GetDefinition(10008);
        daily.eventType = EnumType.EventType.dayChongfu;
        int today = (int)GameSetting.GetDay();
        PlayerPrefs.SetString("10008isComplete", "true");
        PlayerPrefs.SetInt("10008CompleteDay", today == 1 ? 2 : today - 1);
        EventProfile yesterday = new EventProfile(daily);
        yesterday.CheckDayReset();
        Assert.False(yesterday.isComplete);
        yesterday.Complete();
        yesterday.CheckDayReset();
        Assert.True(yesterday.isComplete);
    }
}
