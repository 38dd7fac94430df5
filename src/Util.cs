/*
 * Joins a random head and tail character into a village name; integer Random.Range excludes its
 * max, so all 80 pairs can occur.
 */
using UnityEngine;

public static class Util
{
    static string[] m_NameHead = { "林", "溪", "石", "松", "竹", "枫", "月", "云", "泉", "花" };
    static string[] m_NameTail = { "村", "谷", "庄", "镇", "屯", "坡", "湾", "寨" };

    /// <summary>
    /// 随机村庄名
    /// </summary>
    public static string GetRandomName()
    {
        return m_NameHead[Random.Range(0, m_NameHead.Length)] + m_NameTail[Random.Range(0, m_NameTail.Length)];
    }
}
