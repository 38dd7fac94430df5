/// <summary>
/// Skill categories numbered 0 to 7: battle and life buffs and debuffs, plus others.
/// </summary>
public enum SkillType
{
    Normal = 0,
    BattleBuff = 1,     //战斗增益技能
    BattleDebuff = 2,   //战斗减益技能
    LifeBuff = 3,       //生活增益技能
    LifeDebuff = 4,     //生活减益技能
    KeySkill = 5,
    PhysicalBuffer = 6,
    liveAtkBuff = 7,
}
