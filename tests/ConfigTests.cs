// Rules of the data layer: CSV text through CSVProvider into the tables the config loaders read.
using Xunit;

[Collection("game")]
public class ConfigTests
{
    [Fact]
    public void LanguageTableReadFromCrlfCsvGivesTextByLanguage()
    {
        string csv = "start,开始,Start,スタート,시작\r\nquit,退出,Quit,終了,종료\r\n";
        ConfigDataConllection.configs["LanguageConfig"] = CSVProvider.CSVStringToTableData(csv, false);
        LanguageConfig.defs = null;
        LanguageConfig.LoadCsv();

        GameManager.useLanguageType = LanguageType.English;
        Assert.Equal("Quit", LanguageConfig.GetLanguageDefText("quit"));
        GameManager.useLanguageType = LanguageType.Chinese;
        Assert.Equal("开始", LanguageConfig.GetLanguageDefText("start"));
        Assert.Equal(2, LanguageConfig.defs.Count);
    }
}
