/*
 * Data record for a monster with id, name, level, six k- and six b-prefixed floats, three integer
 * ids, an attack effect type and a prefab name. It also has six static n-prefixed floats shared by
 * every instance.
 */
using UnityEngine;


public class MonsterDef{

	public static float nYanzhi ;
	public static float nHaoyun ;
	public static float nBili ;
	public static float nJizhi ;
	public static float nZouwei ;
	public static float nPiqi ;

	public string id ;
	public string name ;
	public int level;
	public float kYanzhi;
	public float kHaoyun;
	public float kBili;
	public float kJizhi;
	public float kZouwei;
	public float kPiqi;

	public float bYanzhi;
	public float bHaoyun ;
	public float bBili ;
	public float bJizhi ;
	public float bZouwei ;
	public float bPiqi ;
	public int wuqiID ;
	public int fangjuID ;
	public int fuzhuID ;
	public EffectController.EffectControllerType attackEffect;
	public string prefabName;
}
