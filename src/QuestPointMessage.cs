/// <summary>
/// 任务提示的一条信息: text1 高亮显示(物品/地牢/英雄名), text2 接在后面(数量等)
/// </summary>
public class QuestPointMessage
{
    public string text1 = string.Empty;
    public string text2 = string.Empty;

    public QuestPointMessage()
    {
    }

    public QuestPointMessage(string p_Text1, string p_Text2)
    {
        text1 = p_Text1;
        text2 = p_Text2;
    }
}
