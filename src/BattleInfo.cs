/// <summary>
/// Holds one battle step's target, effect, result, value, wait time and a death flag for each of
/// three heroes.
/// </summary>
public class BattleInfo
{
	public int index;

	public DilaoAnimationState battleType;

	public HeroDef targetHero;

	public MonsterProfile targetMonster;

	public string specialBattleEffect;

	public string battleResult;

	public int battleValue;

	public float waitTime;

	public bool hero1IsDead;

	public bool hero2IsDead;

	public bool hero3IsDead;
}
