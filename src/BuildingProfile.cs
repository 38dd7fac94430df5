/*
 * Ties a building id to its definition and decides whether the dungeon clears that definition
 * requires have been reached.
 */
using UnityEngine;

public class BuildingProfile
{
    public string buildingID;
    public BuildingDef def;
    public int nextGiveItemTime;
    public string buildingState;

    //初始化
    public BuildingProfile(string id)
    {
        buildingID = id;
        // Null when the id is unknown; GetDefinition logs an error in that case.
        def = BuildingConfig.GetDefinition(id);
    }
    public bool dilaoComplete
    {
        get
        {
            // A set GameButtonUnlock flag overrides every requirement. Otherwise a zero objectID,
            // a dungeon missing from DilaoConfig or a null def all count as done. Only a
            // completeCount below num returns false, so with num 2 and completeCount 1 the result
            // is false.
            if (GameSetting.uiManager != null && GameSetting.uiManager.GameButtonUnlock)
            {
                return true;
            }

            if (def != null && def.needCompleteDilaoCountInfo.objectID == 0)
            {
                return true;
            }
            if (def != null && def.needCompleteDilaoCountInfo.objectID != 0)
            {
                var dilaoDef = DilaoConfig.GetDefinition(def.needCompleteDilaoCountInfo.objectID);
                if (dilaoDef == null)
                {
                    Debug.LogError("获取地牢出错:" + def.needCompleteDilaoCountInfo.objectID);
                    return true;
                }
                if (dilaoDef.completeCount >= def.needCompleteDilaoCountInfo.num)
                {
                    return true;
                }
                if (dilaoDef.completeCount < def.needCompleteDilaoCountInfo.num)
                {
                    return false;
                }
                Debug.LogError("未知的情况");
            }
            Debug.LogError("未知的情况");
            return true;

        }
    }

}
