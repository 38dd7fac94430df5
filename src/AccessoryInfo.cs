/*
 * Holds the attachment point name and X/Y offsets for an accessory, plus a separate sp set with
 * its own scale for the hero named in specialHeroID.
 */
using UnityEngine;

/// <summary>
/// 饰品预制体上的挂点信息,specialHeroID 的英雄使用 sp 开头的挂点与偏移
/// </summary>
public class AccessoryInfo : MonoBehaviour
{
    public string specialHeroID;
    public string spParentObjectName;
    public float spPlusX;
    public float spPlusY;
    public float spScale;

    public string parentObjectName;
    public float plusX;
    public float plusY;
}
