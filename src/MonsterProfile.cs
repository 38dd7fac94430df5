/*
 * Holds one monster's battle stats, worked out from its MonsterDef and a level. Each base
 * attribute is the shared static base on MonsterDef plus this monster's own offset, times the
 * level. The derived values (maxHp, attack, cooldown, defence, dodge, crit) are recomputed from
 * these bases and the GameSetting rates on every read. The bases are fixed only at construction or
 * when the level changes, so the "jichu" base values must be loaded before then.
 */
using UnityEngine;

public class MonsterProfile
{
    public MonsterDef monsterDef;
    /// <summary>
    /// Starts at 1; change it only through the level property, so that the bases are recomputed.
    /// </summary>
    int _level;

    public int battleListIndex;

    public int hp;			// 仅战斗内使用，不反映长期数据
    public int tempHp;		// trigger时候才会写回hp
    public float currentCoolDown;
    public float baseYanzhi;
    public float baseHaoyun;
    public float baseBili;
    public float baseJizhi;
    public float baseZouwei;
    public float basePiqi;

    //装备物品使它的属性有所加成
    public ItemProfile wuqi;
    public ItemProfile fangju;
    public ItemProfile fuzhu;

    public MonsterProfile(MonsterDef p_MonsterDef)
    {
        monsterDef = p_MonsterDef;

        _level = 1;

        ResetMonsterValue(p_MonsterDef);
    }

    /// <summary>
    /// Reads the monsterDef field, not its argument. Example: nBili 2, kBili 3 and level 4 give
    /// baseBili (2 + 3) * 4 = 20.
    /// </summary>
    public void ResetMonsterValue(MonsterDef p_MonsterDef)
    {
        baseYanzhi = (MonsterDef.nYanzhi + monsterDef.kYanzhi) * _level;
        baseHaoyun = (MonsterDef.nHaoyun + monsterDef.kHaoyun) * _level;
        baseBili = (MonsterDef.nBili + monsterDef.kBili) * _level;
        baseJizhi = (MonsterDef.nJizhi + monsterDef.kJizhi) * _level;
        baseZouwei = (MonsterDef.nZouwei + monsterDef.kZouwei) * _level;
        basePiqi = (MonsterDef.nPiqi + monsterDef.kPiqi) * _level;

        // Runs after the bases are updated, because maxHp is derived from them; both hp values are
        // refilled to full.
        hp = maxHp;
        tempHp = maxHp;
    }

    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            // Any level change reruns the reset, so the current hp and tempHp return to the new
            // maxHp.
            _level = value;
            ResetMonsterValue(monsterDef);
        }
    }

    //最大生命 = 最小生命 + 怪物体力 * 体力对生命的关系修正 + 怪物毅力 * 毅力对生命的关系修正

    public int maxHp
    {
        get
        {
            // The (int) cast truncates the fractional part, so a total of 99.9 gives 99.
            int HP = (int)(GameSetting.MinHP + baseBili * GameSetting.BiliToHpRate + baseYanzhi * GameSetting.YanzhiToHpRate);
            return HP;
        }
    }

    //攻击 = 最小攻击 + 怪物体力 * 体力对攻击的关系修正 + 怪物智力 * 智力对攻击的关系修正

    public float attack
    {
        get
        {
            float a = GameSetting.MinAttack + baseBili * GameSetting.BiliToAtkRate + baseJizhi * GameSetting.ZhiliToAtkRate;
            return a;
        }
    }

    //攻击冷却 = 最大冷却-最大冷却*怪物走位*走位对冷却的关系修正 
    public float attackCoolDown
    {
        get
        {
            // Cooldown falls linearly as baseZouwei rises. With MaxCD 10, baseZouwei 5 and
            // ZouweiToCD 0.01 it gives 10 - 0.5 = 9.5, and it never drops below MinCD.
            float a = GameSetting.MaxCD - GameSetting.MaxCD * baseZouwei * GameSetting.ZouweiToCD;
            if (a < GameSetting.MinCD)
                a = GameSetting.MinCD;
            return a;
        }
    }

    //防御 = 最小防御 + 怪物毅力 * 毅力对防御的关系修正
    public float defence
    {
        get
        {
            float a = GameSetting.MinDefence + baseYanzhi * GameSetting.YanzhiToDefRate;
            return a;
        }
    }

    //闪避概率 = 最小闪避 + 怪物好运 * 好运对闪避的关系修正 + 怪物走位 * 走位对闪避的关系修正
    public float dodgeProbability
    {
        get
        {
            float a = GameSetting.MinFlee + baseHaoyun * GameSetting.HaoyunToFleeRate + baseZouwei * GameSetting.ZouweiToFleeRate;
            // Capped at 100 only; there is no lower clamp.
            if (a > 100)
                a = 100;

            return a;
        }
    }

    //暴击概率 = 最小暴击 + 怪物好运 * 好运对暴击的关系修正 + 怪物脾气 * 脾气对暴击的关系修正
    public float critProbability
    {
        get
        {
            // Capped at 100 as well, with no lower clamp.
            float a = GameSetting.MinCrit + baseHaoyun * GameSetting.HaoyunToCritRate + basePiqi * GameSetting.PiqiToCritRate;
            if (a > 100)
                a = 100;

            return a;
        }
    }
}
