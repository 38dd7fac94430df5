using System.Collections.Generic;

/// <summary>
/// 已读取的全部配置表, 表名 -> 表数据 (CSVLoad 与 GameManager 填入)
/// </summary>
public static class ConfigDataConllection
{
    public static Dictionary<string, TableData> configs = new Dictionary<string, TableData>();
}
