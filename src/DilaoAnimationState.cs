/// <summary>
/// Eight states coded 0 to 7, with Init as the zero default.
/// </summary>
public enum DilaoAnimationState
{
    Init = 0,
    Ready = 1,
    Run = 2,
    MonsterCome = 3,
    HeroAttackMonster = 4,
    MonsterAttackHero = 5,
    Victory = 6,
    Failure = 7,
}
