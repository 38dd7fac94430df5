/*
 * Holds a parsed table as a list of Row objects, one per string array. Lookups use the first
 * column as the ID, the second as a name and the third as a second name. Each lookup scans every
 * row and keeps the last match, so with duplicate keys the later row wins. When nothing matches,
 * ID lookups return 0 and name lookups return an empty string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TableData: IEnumerable 


{
    private List<Row> tableData;
    //表内条目数
    public int length; 
    //构造函数
    public TableData ()
    {
        
    }
    public TableData(List<string[]> data)
    {
        tableData = new List<Row>();
        // Counts the rows given at construction; the indexer setter replaces rows but does not
        // change it.
        length = data.Count;
            //创建对象,将string数据传递，建立一个新的Row类型对象放入到rows中
        foreach (string[] str in data)
        {
            Row r = new Row(str);
            tableData.Add(r);
        }

    }
	// Register this class to support foreach loop
	// This function is required because we are implementing IEnumerable
	public IEnumerator GetEnumerator ( ) 
	{ 
		return tableData.GetEnumerator ( ); 
	} 
    //根据ID取得Row
    public Row GetRowDataByID(string id) 
    {
        Row r = null;
        foreach (Row tmp in tableData )
        {
            // Compares the ID as text, so "01" and "1" do not match.
            if (tmp[0] == id)
            {
                r = tmp;
            }
        }
        return r;
    }
    //重定义索引取值方法
    public Row this[int rowID]   
    {
        get
        {
            return tableData[rowID];
        }
        set
        {
            tableData[rowID] = value;
        }
    }
    //根据str取得Row ID
    public int GetID(string str)
    {
        int id = 0;
        foreach (Row r in tableData)
        {
            // Case-insensitive match on the second column; the matching row's first column must
            // parse as an integer, or int.Parse throws.
            if (r[1].ToUpper() == str.ToUpper())
            {
                id = int.Parse( r[0] );
            }
        }
        return id;
    }
    //根据名称取得Row ID
    public int GetIDByChineseName(string str)
    {
        int id = 0;
        foreach (Row r in tableData)
        {
            // Matches the second column after trimming spaces, with case kept, and returns the
            // first column parsed as an integer.
            if (r[1].Trim() == str.Trim())
            {
                id = int.Parse(r[0]);
            }
        }
        return id;
    }
    //根据中文名查找资源名
    public string GetEnglishNameByChineseName(string str)
    {
        string name = string.Empty;
        foreach (Row r in tableData)
        {
            // Matches the third column after trimming and returns the second column of that row.
            if (r[2].Trim() == str.Trim())
            {
                name = r[1];
            }
        }
        return name;
    }
}
