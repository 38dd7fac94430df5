/*
 * Holds one building's definition as public fields with no logic: ItemInfo and BuildingInfo lists,
 * string keys and names, a float interval, an item count, and sprite size and offset values.
 */
using System.Collections.Generic;

public class BuildingDef{
    public string id;
    public string name;
    public string type;
    public List<ItemInfo> createNeedItemList;
    public string dropItemKey;
    public float giveItemTimeInterval;          // 给予道具的间隔时间
    public List<BuildingInfo> heroWorkTimeList;
    public List<string> needCreateBuildingList;
    public ItemInfo needCompleteDilaoCountInfo;
    public int clickCreateItemNum;
    public List<BuildingInfo> heroWokrBounsExpList;
    public string spriteName;
    public float spritePlusX;
    public float spritePlusY;
    public int spriteWidth;
    public int spriteHeight;
    public string createStartLogic;
    public string buildingShuoMing;
    public string bannerText;
}
