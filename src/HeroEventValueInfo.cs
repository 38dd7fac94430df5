/// <summary>
/// 英雄事件值信息：需求时为某类英雄的事件值范围（含首尾），改变时为事件完成后的增减量
/// </summary>
public class HeroEventValueInfo
{
    //英雄类型名（HeroDef.heroTypeName）
    public string heroTypeName;
    //需求范围
    public int minValue;
    public int maxValue;
    //完成后改变量
    public int changeValue;
}
