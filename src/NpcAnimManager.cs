/*
 * Keeps named groups of NPC GameObjects and can show, hide or destroy a whole group at once. Init
 * must run first: it creates the group dictionary and loads the NPC root prefab from Resources.
 * Every group operation checks that the dictionary exists and that the key is present, so calls
 * before Init or for unknown names do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcAnimManager : MonoBehaviour {

    /// <summary>
    /// key：npcListName，value：每组facet上npcList
    /// </summary>
    private Dictionary<string, List<GameObject>> npcListDict;
    private GameObject m_NpcPrefab;
    /// <summary>
    /// 初始化管理器
    /// </summary>
    public void Init() 
    {
        npcListDict = new Dictionary<string, List<GameObject>>();
        // The "as" cast yields null if the resource is missing or is not a GameObject.
        m_NpcPrefab = Resources.Load("Prefab/NpcRootPrefab") as GameObject;
	}

    /// <summary>
    /// 添加一个新的Npc（此系统已停用）
    /// </summary>
    /// <param name="p_ListName"></param>
    /// <param name="npcName"></param>
    /// <param name="p_UIPosObject"></param>
    public void AddNewNpc(string p_ListName, string npcName, GameObject p_UIPosObject) 
    {
	}
    /// <summary>
    /// （点击时）Npc说话逻辑
    /// </summary>
    /// <returns></returns>
    public bool ClickNpcSayMessage()
    {
        // Always reports that no NPC spoke.
        return false;
    }
    /// <summary>
    /// 设置Npc组显示/隐藏
    /// </summary>
    /// <param name="p_GroupName"></param>
    /// <param name="p_State"></param>
    public void SetNpcGroupActive(string p_GroupName, bool p_State) 
    {
        // A call before Init, or with an unknown group name, returns without doing anything.
        if (npcListDict != null && npcListDict.ContainsKey(p_GroupName))
        {
            foreach (var npc in npcListDict[p_GroupName])
            {
                npc.SetActive(p_State);
            }
        }
    }
    /// <summary>
    /// 删除组
    /// </summary>
    /// <param name="p_GroupName"></param>
    /// <param name="p_State"></param>
    public void DestroyNpcGroup(string p_GroupName, bool p_State) 
    {
        if (npcListDict != null && npcListDict.ContainsKey(p_GroupName))
        {
            foreach (var npc in npcListDict[p_GroupName])
            {
                // Destroys through NGUITools, which handles Unity's play and edit modes.
                NGUITools.Destroy(npc);
            }
            // Empties the list but keeps the key, so the group name stays in the dictionary with
            // no members.
            npcListDict[p_GroupName].Clear();
        }
    }
}
