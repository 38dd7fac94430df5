// Job of the cloud save, run as a user: register and upload a village, then download it into a new save folder
// (one cloud for both, through BMOB_STORE_DIR); a wrong password and the cool-down are refused. And the rule the
// download rests on: the decoding of one saved token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[Collection("game")]
public class CloudTests
{
    const string UI = "UI Root/UIManager/";
    const string Panel = UI + "SavePanel/BounsMainBack/";
    const string Dialog = UI + "CommonUIRoot/CommonConfirmUI";
    const string Ok = "click " + Dialog + "/OkButton";
    /// <summary>
    /// Opens the save panel from the title bar: the system button, then the first button of the
    /// system panel, with 30 frames for each to settle; the upload run opens it twice this way.
    /// </summary>
    static readonly string[] OpenSave = { "click " + UI + "GameTitle/SystemButton", "frames 30", "click " + UI + "SystemPanel/button1", "frames 30" };

    /// <summary>
    /// Types into the panel's two text fields; in every call here the second takes the password,
    /// and in the upload run "abc" in both is refused as under five characters before "secret1" is
    /// accepted.
    /// </summary>
    static string[] Typed(string first, string second) =>
        new[] { $"type {Panel}TextWrite/TextLabel {first}", $"type {Panel}TextWrite2/TextLabel {second}" };

    static Dictionary<string, string> Prefs(string save) => HostRun.Prefs(save);

    [Fact]
    public void UploadedVillageDownloadsIntoANewSaveFolderAfterAWrongPasswordIsRefusedAndTheCoolDownHolds()
    {
        // A fresh cloud folder for this test only; the variable makes the upload run and the
        // download run, each in its own save folder, read and write one store, and the finally
        // block clears it so later tests of the collection start without it.
        string cloud = Directory.CreateTempSubdirectory("game-cloud-").FullName;
        Environment.SetEnvironmentVariable("BMOB_STORE_DIR", cloud);
        try
        {
            string first = HostRun.NewSave();
            // The upload run builds a furnace so the uploaded village differs from a new one,
            // tries a password that is too short, registers and uploads with "secret1", then opens
            // the panel again and presses upload once more, which the cool-down refuses.
            string upload = HostRun.Run(first, StartTests.NewVillage().Concat(new[]
            {
                "click " + UI + "GameButton/BuildButton", "frames 80",
                "click " + UI + "CreateSystemPanel/ScrollView/Grid/furnace/TextBack/LikeButton", "frames 20",
                "click " + UI + "GameTitle/ReturnButton", "frames 80",
            }).Concat(OpenSave).Append("show " + Panel.TrimEnd('/')).Concat(Typed("abc", "abc"))
              .Append("click " + Panel + "buttonLabel/button").Append("frames 5").Append("show " + UI + "TipsPanel")
              .Concat(Typed("secret1", "secret1")).Concat(new[] { "click " + Panel + "buttonLabel/button", "frames 60", "show " + Dialog + "/Label" })
              .Concat(OpenSave).Concat(new[] { "show " + Panel.TrimEnd('/'), "click " + Panel + "buttonLabel/button", "frames 5", "show " + UI + "TipsPanel" })
              .ToArray());
            var source = Prefs(first);
            // The save's ID, held in the first save's prefs after the upload; the download run
            // types it as the ID.
            string id = source["HeroDataID"];

            Assert.Contains("buttonLabel \"注册并上传\"", upload);
            Assert.Contains("密码至少5个字。", upload);
            Assert.Contains("Label \"上传成功！\"", upload);
            Assert.Contains($"TextLabel \"{id}\"", upload);                               // the panel now shows the save's ID
            Assert.Matches(@"存档冷却中，请在\d+秒后再试。", upload);
            Assert.Equal("500", source["Money"]);                                         // the furnace was paid

            string second = HostRun.NewSave();
            // The download run in a second new save: a first press with nothing typed, then the
            // wrong password is confirmed and its error dialog read and closed, then the right one
            // is confirmed and given 120 frames to load.
            string download = HostRun.Run(second, StartTests.NewVillage().Concat(OpenSave).Concat(new[] { "click " + Panel + "buttonLabel2/button", "frames 5" })
                .Concat(Typed(id, "wrong1")).Concat(new[] { "click " + Panel + "buttonLabel2/button", "frames 10", Ok, "frames 60", "show " + Dialog + "/Label", Ok, "frames 20" })
                .Concat(Typed(id, "secret1")).Concat(new[] { "click " + Panel + "buttonLabel2/button", "frames 10", Ok, "frames 120" }).ToArray());
            Assert.Contains("Label \"存档ID或密码错误。\"", download);
            // A restart of the second save shows what the game loads from the downloaded data, not
            // what the download run held.
            string again = HostRun.Run(second, StartTests.Restart.Concat(new[] { "show " + UI + "GameTitle", "show HeroRoot" }).ToArray());
            var loaded = Prefs(second);                  // heroes come home to the shop; their load state is the start's own

            Assert.Contains("villageLabel \"Oakvale\"", again);
            Assert.Contains("MoneyLabel \"500\"", again);
            foreach (string hero in new[] { "hero_001", "hero_002", "hero_003", "hero_007" }) Assert.Contains($"{{hero {hero} lv1", again);
            // Every item, building state and hero data key of the uploaded save, except the hero
            // state keys, and the gem count must match in the downloaded one; the key is in the
            // compared pair so a failure names it, and a key the download lacks gives null and
            // fails.
            foreach (var kv in source.Where(kv => kv.Key.StartsWith("ItemList") || kv.Key.StartsWith("buildingDataState")
                                                  || kv.Key.StartsWith("heroData") && !kv.Key.Contains("State") || kv.Key == "Gem"))
                Assert.Equal((kv.Key, kv.Value), (kv.Key, loaded.GetValueOrDefault(kv.Key)));
        }
        finally { Environment.SetEnvironmentVariable("BMOB_STORE_DIR", null); }
    }

    [Fact]
    public void SavedTokenIsTheTextBeforeItsMarkAfterTheLastOtherMark()
    {
        // With no other mark in front, the token runs from the start; "Money#1000$" gives "1000"
        // for '$' and "Money" for '#', and non-ASCII marks such as '位' and '味' split the same way.
        Assert.Equal("Oakvale", HeroBmobeData.PlayerDataParser("Oakvale@", '@'));
        Assert.Equal("1000", HeroBmobeData.PlayerDataParser("Money#1000$", '$'));
        Assert.Equal("Money", HeroBmobeData.PlayerDataParser("Money#1000$", '#'));
        Assert.Equal("hero_001", HeroBmobeData.PlayerDataParser("heroData0位hero_001味heroDataLevel", '味'));
        // With the third argument true, a text without the mark, or null, gives the empty string.
        Assert.Equal(string.Empty, HeroBmobeData.PlayerDataParser("no mark here", '@', true));
        Assert.Equal(string.Empty, HeroBmobeData.PlayerDataParser(null, '@', true));
    }
}
