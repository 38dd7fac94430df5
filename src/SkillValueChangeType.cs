public enum SkillValueChangeType
{
    PercentagePlus = 0,     //百分比数值增加
    PercentageNegative = 1, //百分比数值减少
    NormalPlus = 2,         //直接数值增加
    NormalNegative = 3,     //直接数值减少
}
