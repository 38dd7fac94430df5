using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("game")]
public class ExpeditionTests
{
    readonly ITestOutputHelper output;
    public ExpeditionTests(ITestOutputHelper o) { output = o; }

    [Fact]
    public void Scratch()
    {
        EngineHost.Reset(AppContext.BaseDirectory, Directory.CreateTempSubdirectory("h5-").FullName);
        GameManager.LoadAllConfig();
        var info = new DilaoMaoxianInfo(DilaoConfig.GetDefinition(2000));
        foreach (var id in new[] { "hero_002", "hero_003", "hero_007" }) info.heroList.Add(new HeroProfile(id));
        info.ResetBattleInfo();
        info.BuildAllBattleStep();
        float t = 0;
        foreach (var s in info.dilaoBattleStepList) { t += s.waitTime; output.WriteLine($"{s.index} {s.battleType} {s.targetHero?.id} {s.battleValue} {s.specialBattleEffect} {s.battleResult} {s.waitTime}"); }
        output.WriteLine("total " + t);
        foreach (var h in info.heroList) output.WriteLine($"{h.heroID} hp{h.maxHp} atk{h.attack} def{h.defence} cd{h.attackCoolDown}");
        foreach (var m in info.dilaoMonsterProfileList) output.WriteLine($"{m.monsterDef.id} hp{m.maxHp} atk{m.attack} def{m.defence} cd{m.attackCoolDown}");
    }
}
