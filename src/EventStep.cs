using System.Collections.Generic;

/// <summary>
/// 事件的一步剧情：说话的英雄位置、剧情文本，以及可选的选项（选项文本与选择后跳转到的步骤）
/// </summary>
public class EventStep
{
    //说话的英雄位置 1-3，0为旁白
    public int heroPos;
    //剧情文本
    public string text;
    //选项文本
    public List<string> optionTextList = new List<string>();
    //选择选项后跳转的步骤序号（超出步骤数即事件完成）
    public List<int> optionNextStepList = new List<int>();
}
