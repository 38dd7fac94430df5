// Rules of the data layer: CSV text through CSVProvider into the tables the config loaders read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

[Collection("game")]
public class ConfigTests
{
    [Fact]
    public void LanguageTableReadFromCrlfCsvGivesTextByLanguage()
    {
        // Keeps the table already held, so the game's own language texts can be put back at the
        // end.
        var table = ConfigDataConllection.configs.GetValueOrDefault("LanguageConfig");
        // Each row is a key, then its text in each language: English takes "Quit" from the third
        // column, Chinese "开始" from the second; with CRLF line ends, the count of two shows the
        // final line end makes no empty row.
        string csv = "start,开始,Start,スタート,시작\r\nquit,退出,Quit,終了,종료\r\n";
        ConfigDataConllection.configs["LanguageConfig"] = CSVProvider.CSVStringToTableData(csv, false);
        LanguageConfig.defs = null;
        LanguageConfig.LoadCsv();

        GameManager.useLanguageType = LanguageType.English;
        Assert.Equal("Quit", LanguageConfig.GetLanguageDefText("quit"));
        GameManager.useLanguageType = LanguageType.Chinese;
        Assert.Equal("开始", LanguageConfig.GetLanguageDefText("start"));
        Assert.Equal(2, LanguageConfig.defs.Count);
        // The game's own tables come back for the tests that run a game in this process.
        ConfigDataConllection.configs.Remove("LanguageConfig");
        if (table != null) ConfigDataConllection.configs["LanguageConfig"] = table;
        LanguageConfig.defs = null;
    }

    [Fact]
    public void DecimalCellsReadTheSameWhereTheDeviceWritesACommaForTheDecimalPoint()
    {
        // Loads the shipped CSV files from Resources/Config beside the test binaries, replacing
        // any tables held, so both cultures read the same text.
        foreach (string name in new[] { "CommonConfig", "BuildingConfig" })
            ConfigDataConllection.configs[name] = CSVProvider.CSVStringToTableData(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", name + ".csv")), false);
        // Reloads both tables and returns seven decimal settings and the two sprite offsets of
        // building 103, so every value is parsed again under the culture then current.
        Func<float[]> read = () =>
        {
            GameSetting.LoadCsv();
            BuildingConfig.LoadCsv(null);
            BuildingDef furnace = BuildingConfig.GetDefinition("103");
            return new[] { GameSetting.BiliToAtkRate, GameSetting.ZhiliToAtkRate, GameSetting.MinDefence, GameSetting.YanzhiToDefRate,
                           GameSetting.ZouweiToCD, GameSetting.HaoyunToFleeRate, GameSetting.PiqiToCritRate, furnace.spritePlusX, furnace.spritePlusY };
        };
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            float[] expected = read();
            // German culture writes ',' for the decimal point, so the values must come out equal
            // to those read under the invariant culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(expected, read());
        }
        finally
        {
            // Restores the culture, then reloads so the static settings left for later tests are
            // read under it.
            CultureInfo.CurrentCulture = culture;
            read();
        }
    }
}
