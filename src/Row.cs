/*
 * Wraps one table row's string fields. Reading an index at or past the end returns an empty string
 * instead of throwing, while writing goes straight to the array.
 */
using UnityEngine;

public class Row
{
    public string[] rowData;
    public int length;
    //构造函数
    public Row(string[] data)
    {
        // The length is taken once here and backs the bounds check in the getter.
        length = data.Length;
        rowData = data;
    }
    public string this [int i]
    {
        get
        {
            if (i < length)
            {
                return rowData[i];
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            rowData[i] = value;
        }
    }
}
