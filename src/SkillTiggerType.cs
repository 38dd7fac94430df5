public enum SkillTiggerType
{
    None = 0,
    Day = 1,   //白天
    Night = 2, //夜晚
    Rain = 3,  //下雨天
}
