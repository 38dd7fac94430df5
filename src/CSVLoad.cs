/*
 * Fills ConfigDataConllection.configs with one table per CSV file found anywhere under a folder,
 * keyed by file name without extension. For example, "BuildingConfig-english.csv" becomes the
 * "BuildingConfig-english" entry that BuildingConfig reads.
 */
using UnityEngine;
using System.Text;
using System.IO;

/// <summary>
/// 加载配置表
/// </summary>
public class CSVLoad
{
    public CSVLoad()
    {

    }
    public static void GetAllConfig(string folder)
    {
        string path = folder;
        // An empty folder falls back to Assets/Config, resolved against the process working
        // directory. A folder that does not exist loads nothing and logs nothing.
        if (string.IsNullOrEmpty(folder))
        {
            string url = "Assets/Config";
            path = Path.GetFullPath(url);
            Debug.Log("path:" + path);
        }

        if (Directory.Exists(path))
        {
            StringBuilder names = new StringBuilder();
            string[] configPath = Directory.GetFiles(path, "*.csv", SearchOption.AllDirectories);
            for (int i = 0; i < configPath.Length; i++)
            {
                string filename = Path.GetFileNameWithoutExtension(configPath[i]);
                ConfigDataConllection.configs.Add(filename, GetTableData(configPath[i]));
                names.Append(filename + " , ");
            }
            names.Replace(',', '\n');
        }

    }

    /// <summary>
    /// 获取表格数据
    /// </summary>
    /// <returns>The table data.</returns>
    /// <param name="path">Path.</param>
    private static TableData GetTableData(string path)
    {
        // No row is dropped as a header, so the first line of each file stays in the table.
        TableData table = CSVProvider.CSVFileToTableData(path, false);
        return table;
    }
}
