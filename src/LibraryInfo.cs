using UnityEngine;

/// <summary>
/// 英雄图鉴的info
/// </summary>
public class LibraryInfo
{
    /// <summary>
    /// 英雄的信息
    /// </summary>
    public HeroProfile heroProfile;

    public HeroDef heroDef;

    /// <summary>
    /// 类型
    /// </summary>
    public string type;
}
