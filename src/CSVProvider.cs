/*
 * Turns CSV text into TableData. A file is read as GB2312 and cut into rows at carriage returns,
 * then FromCsvLine splits each row into fields while honouring double quotes, and ReplaceQuote
 * removes the quoting. ConvertCSVToTableData is a simpler variant with plain comma splitting, and
 * the To*Array helpers split a single comma list into strings or numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// 处理CSV表格数据
/// </summary>
public class CSVProvider
{
    /// <summary>
    /// CSV文件转化为ITableData 
    /// </summary>
    /// <param name="csvFilePath">Csv file path.</param>
    /// <param name="isRowHead">Is row head.</param>
    public static TableData CSVFileToTableData(string csvFilePath, bool isRowHead)
    {
        TableData table = null;

        // A missing or empty file returns null rather than an empty table.
        if (File.Exists(csvFilePath))
        {
            string csv = File.ReadAllText(csvFilePath, Encoding.GetEncoding("GB2312"));

            if (!string.IsNullOrEmpty(csv))
            {
                table = CSVStringToTableData(csv, isRowHead);
            }
        }

        return table;
    }

    /// <summary>
    /// CSV格式的字符串转成ITableData 
    /// </summary>
    /// <returns>The string to table data.</returns>
    /// <param name="csv">Csv.</param>
    /// <param name="isRowHead">Is row head.</param>
    public static TableData CSVStringToTableData(string csv, bool isRowHead)
    {

        List<string[]> collection = null;

        if (!string.IsNullOrEmpty(csv))
        {
            collection = new List<string[]>();
            // Splits rows on '\r' only and drops empty pieces. In a CRLF file every row after the
            // first therefore starts with '\n', which callers strip from the id cell. A '\r'
            // inside a quoted field also ends the row.
            string[] rows = csv.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            string[] items = null;
            if (rows.Length > 0)
            {
                if (isRowHead)
                {
                    // Nulling the first row drops the header without shifting indexes; the loop
                    // below skips null rows.
                    rows[0] = null;
                }

                for (int i = 0; i < rows.Length; ++i)
                {
                    if (rows[i] != null)
                    {
                        items = FromCsvLine(rows[i]);
                        collection.Add(items);

                    }
                }

            }
        }

        // Built even for an empty string, in which case the collection passed is null.
        TableData table = new TableData(collection);
        return table;
    }

    /// <summary>
    /// 转成TableData
    /// </summary>
    /// <returns>The CS vt table data.</returns>
    public static TableData ConvertCSVToTableData(string csv)
    {
        TableData table = null;
        List<string[]> collection = new List<string[]>();
        if (!string.IsNullOrEmpty(csv))
        {
            string[] rows = csv.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length > 0)
            {
                // Always skips row 0 and splits on every comma, dropping empty fields, so "a,,c"
                // gives two fields and later values move left. Quotes are not handled.
                for (int i = 1; i < rows.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(rows[i]))
                    {
                        string[] items = rows[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (items.Length > 0)
                        {
                            Console.WriteLine(items);
                            collection.Add(items);
                        }
                    }
                }
                table = new TableData(collection);
            }
        }
        return table;
    }


    public static string ConvertToGB2312(string str)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
        return System.Text.Encoding.GetEncoding("UTF-8").GetString(bytes);
    }



    /// <summary>
    /// 从CSV字符串转化成数组
    /// </summary>
    /// <returns>The from CSV line.</returns>
    /// <param name="csv">Csv.</param>
    public static string[] FromCsvLine(string csv)
    {

        List<string> fieldCollection = new List<string>();
        List<string> extraCollection = new List<string>();

        if (!string.IsNullOrEmpty(csv))
        {

            int start = 0;
            int quoteCount = 0;
            string extra = string.Empty;

            // In the first pass, a comma splits only when an even number of quotes has been seen
            // so far. For "x,y",z the comma inside the quotes is passed over and "x,y" is emitted,
            // and whatever follows the last split comma becomes extra, here z. A trailing comma
            // leaves extra empty, so a,b, gives just a and b.
            for (int i = 0; i < csv.Length; ++i)
            {
                if (csv[i] == '\"')
                {
                    quoteCount++;
                }
                else if (csv[i] == ',')
                {
                    if (quoteCount % 2 == 0)
                    {
                        fieldCollection.Add(ReplaceQuote(csv.Substring(start, i - start)));
                        start = i + 1;
                    }
                }

                if (i == csv.Length - 1 && start < csv.Length)
                {
                    extra = csv.Substring(start, i - start + 1);
                }
            }


            // The second pass reads extra backwards, so when a quote is left open, commas are
            // split by counting quotes from the line end. A lone opening quote followed by a,b
            // yields a and b. The pieces come out last-first, hence the reversal before appending.
            if (!string.IsNullOrEmpty(extra))
            {
                start = 0;
                quoteCount = 0;
                string reverseChars = Reverse(extra);
                for (int i = 0; i < reverseChars.Length; ++i)
                {
                    if (reverseChars[i] == '\"')
                    {
                        quoteCount++;
                    }
                    else if (reverseChars[i] == ',')
                    {
                        if (quoteCount % 2 == 0)
                        {
                            extraCollection.Add(ReplaceQuote(Reverse(reverseChars.Substring(start, i - start))));
                            start = i + 1;
                        }
                    }

                    if (i == reverseChars.Length - 1 && start < reverseChars.Length)
                    {
                        extraCollection.Add(ReplaceQuote(Reverse(reverseChars.Substring(start, i - start + 1))));
                        start = i + 1;
                    }
                }

                string[] tempArray = extraCollection.ToArray();
                System.Array.Reverse(tempArray);
                fieldCollection.AddRange(tempArray);
            }
        }

        return fieldCollection.ToArray();
    }

    /// <summary>
    /// 倒叙输出字符串
    /// </summary>
    /// <returns>The reverse.</returns>
    /// <param name="str">String.</param>
    private static string Reverse(string str)
    {
        string returnStr = string.Empty;
        foreach (var c in str)
        {
            returnStr = c + returnStr;
        }

        return returnStr;
    }
    /// <summary>
    /// 去掉cs里面的引号
    /// </summary>
    /// <returns>The quote.</returns>
    /// <param name="csvValue">Csv value.</param>
    private static string ReplaceQuote(string csvValue)
    {
        string str = csvValue;
        if (!string.IsNullOrEmpty(csvValue))
        {
            // A value wrapped in quotes at both ends loses them and has doubled quotes collapsed,
            // so "say ""hi""" becomes say "hi". Any other value just has every quote removed. The
            // pattern's dot does not match a newline, so a value holding a line feed always takes
            // the second path.
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(csvValue, "^\"(.*?)\"$");

            if (match.Success)
            {
                str = match.Result("${1}").Replace("\"\"", "\"");
            }
            else
            {
                str = str.Replace("\"", string.Empty);
            }
        }

        return str;
    }

    /// <summary>
    /// 逗号分隔的字符串转成数组
    /// </summary>
    /// <returns>The string array.</returns>
    /// <param name="str">String.</param>
    public static string[] ToStringArray(string str)
    {
        string[] collection = new string[] { };
        if (str != string.Empty)
        {
            // Turns full-width commas into ASCII commas first, so "1，2" splits into "1" and "2".
            // An empty string gives an empty array, and pieces are not trimmed.
            str = str.Replace("，", ",");
            collection = str.Split(',');
        }
        return collection;
    }

    public static float[] ToFloatArray(string str)
    {
        // A blank or whitespace-only input returns four zeros, while ToIntArray returns an empty
        // array for the same input; "1，2.5" gives 1 and 2.5.
        float[] collection = new float[4];
        if (str.Trim() != string.Empty)
        {
            var list = ToStringArray(str);
            collection = new float[list.Length];

            for (int i = 0; i < list.Length; ++i)
            {
                collection[i] = float.Parse(list[i], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return collection;
    }


    public static int[] ToIntArray(string str)
    {
        int[] collection = new int[] { };
        if (str.Trim() != string.Empty)
        {
            var list = ToStringArray(str);
            collection = new int[list.Length];
            for (int i = 0; i < list.Length; ++i)
            {
                collection[i] = int.Parse(list[i]);
            }
        }

        return collection;
    }


}
