/*
 * Keeps one hero's state (level, experience, equipped items and triggered skill IDs) and works out
 * combat numbers from it on every read instead of caching them. Each of the six attributes yanzhi,
 * haoyun, bili, jizhi, zouwei and piqi is built from a level-scaled base, PlayerPrefs bonuses, the
 * active battle skill, a gear-match multiplier and flat item values. maxHp, attack,
 * attackCoolDown, defence, dodgeProbability and critProbability then combine those attributes with
 * GameSetting rates. The gear-match count from GetHeroWeaponShipei drives the stat multiplier, the
 * buff/debuff roll in CheckSkillTigger and which speech line GetShipeiMessage returns. Changing
 * experience never levels the hero by itself; CheckLevelUp must run afterwards, and every level
 * change rebuilds the bases and refills hp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HeroProfile 英雄档案类
/// </summary>
public class HeroProfile
{
    #region 适配 (此时定义 是通过技能配置表的)
    /// <summary>
    /// The SHIPEI Buff and Debuff fields are percent thresholds that CheckSkillTigger compares
    /// against a 1–100 roll, chosen by gear-match level 0–3; fields here without an initializer
    /// start at 0.
    /// </summary>
    public static float SHIPEI0None;
    public static float SHIPEI1None;
    public static float SHIPEI2None;
    public static float SHIPEI3None;
    public static float SHIPEI3Debuff;

    //最大
    public static float SHIPEI0Buff = 10;
    //最大
    public static float SHIPEI0Debuff = 50;
    //中配 
    public static float SHIPEI1Buff = 30;
    //中配 
    public static float SHIPEI1Debuff = 30;
    //低配
    public static float SHIPEI2Buff = 60;
    //低配
    public static float SHIPEI2Debuff = 20;

    //无装备 
    public static float SHIPEI3Buff = 100;
    #endregion

    #region 冒险
    /// <summary>
    /// 大成功 和 正面  触发正面技能 失败触发负面  
    /// </summary>
    public static float MAOXIANPREFECTBUFF = 60;

    /// <summary>
    /// 大成功 和 正面 没触发效果
    /// </summary>
    public static float MAOXIANPREFECTNONE = 90;

    //无装备
    public static float MAOXIANPREFECTDEBUFF = 100;
    /// <summary>
    /// 成功 和 正面  触发正面技能 失败触发负面  
    /// </summary>
    public static float MAOXIANSUCCESSBUFF = 30;

    /// <summary>
    /// 成功 和 正面 没有触发效果
    /// </summary>
    public static float MAOXIANSUCCESSNONE = 70;

    //无装备
    public static float MAOXIANSUCCESSDEBUFF = 100;
    /// <summary>
    /// 失败 和 正面 触发正面技能 失败触发负面  
    /// </summary>
    public static float MAOXIANPFAILUREBUFF = 10;

    /// <summary>
    /// 失败 和 正面 没有触发效果
    /// </summary>
    public static float MAOXIANFAILURENONE = 40;

    //无装备
    public static float MAOXIANFAILUREDEBUFF = 50;
    #endregion
    #region 实体类
    /// <summary>
    /// 英雄档案构造 
    /// </summary>
    /// <param name="id">英雄编号</param>
    public HeroProfile(string id)
    {
        // Set before ResetHeroValue, which multiplies by it; isChangeRandomSeed is still false
        // here because field initializers run before the constructor body, so o_level is stored as
        // exactly 1.
        _level = 1;
        exp = 0;
        eventValue = 0;
        isInTanXianTeam = false;
        heroID = id;
        // def must be loaded before ResetHeroValue, which reads its growth info.
        def = HeroConfig.GetDefinition(id);
        // Builds the level-1 bases and fills hp and tempHp to maxHp; all item slots are still null
        // at this point.
        ResetHeroValue(def);
    }
    #endregion
    #region 实际值类

    /// <summary>
    /// 最大血量
    /// +（坚韧力*血量系数）+（毅力力*血量系数）+（皮糙力*血量系数）
    /// </summary>
    public int maxHp
    { get {
            // The int cast truncates toward zero. Each attribute read here reruns its whole chain
            // (PlayerPrefs, skill effect, gear match, items), so one maxHp read evaluates three
            // attribute getters.
            int _hp = (int)(GameSetting.MinHP + bili * GameSetting.BiliToHpRate + yanzhi * GameSetting.YanzhiToHpRate + piqi * GameSetting.PiqiToHpRate);
            return _hp;
        } }

    /// <summary>
    /// 攻击力
    /// </summary>
    public float attack
    { get {
            // jizhi is weighted by ZhiliToAtkRate. Nothing is clamped, so attributes below zero
            // can push attack under MinAttack.
            float _atk = GameSetting.MinAttack + bili * GameSetting.BiliToAtkRate + jizhi * GameSetting.ZhiliToAtkRate + zouwei * GameSetting.ZouweiToAtkRate + haoyun * GameSetting.HaoyunToAtkRate;
            return _atk;
        } }

    /// <summary>
    /// 攻击间隔
    /// </summary>
    public float attackCoolDown
    {
        get
        {
            // Cooldown shrinks linearly with zouwei. For example, with MaxCD 2, ZouweiToCD 0.01
            // and zouwei 30, _cd = 2 - 2*30*0.01 = 1.4. A large zouwei would drive it below zero,
            // which the floor below stops.
            float _cd = GameSetting.MaxCD - GameSetting.MaxCD * zouwei * GameSetting.ZouweiToCD;
            // Only a lower bound is applied, so a zouwei below zero gives a cooldown above MaxCD.
            if (_cd < GameSetting.MinCD)
            {
                _cd = GameSetting.MinCD;
            }
            return _cd;
        }
    }
    /// <summary>
    /// 防御力
    /// </summary>
    public float defence
    {
        get
        {
            // Only yanzhi feeds defence, and no clamp is applied.
            float _def = GameSetting.MinDefence + yanzhi * GameSetting.YanzhiToDefRate;
            return _def;
        }
    }
    /// <summary>
    /// 闪避几率
    /// </summary>
    public float dodgeProbability
    {
        get
        {
            // Treated as a percentage: capped at 100 but not floored at 0.
            float _dod = GameSetting.MinFlee + haoyun *GameSetting.HaoyunToFleeRate + zouwei * GameSetting.ZouweiToFleeRate;
            if (_dod>100)
            {
                _dod = 100;
            }
            return _dod;
        }
    }
    /// <summary>
    /// 暴击几率
    /// </summary>
    public float critProbability
    {
        get
        {
            // Both haoyun and piqi raise it; it is capped at 100 as a percentage, with no lower
            // bound.
            float _crit = GameSetting.MinCrit + haoyun * GameSetting.HaoyunToCritRate + piqi * GameSetting.PiqiToCritRate;
            if (_crit > 100)
            {
                _crit = 100;
            }
            return _crit;
        }
    }
    #endregion
    /// <summary>
    /// 英雄编号
    /// </summary>
    public string heroID;
    /// <summary>
    /// 英雄配置
    /// </summary>
    public HeroDef def;
    /// <summary>
    /// 武器
    /// </summary>
    public ItemProfile wuqi;
    /// <summary>
    /// 防具
    /// </summary>
    public ItemProfile fangju;
    /// <summary>
    /// 辅助
    /// </summary>
    public ItemProfile fuzhu;
    /// <summary>
    /// 时装
    /// </summary>
    public ItemDef shizhuang;

    /// <summary>
    /// 生命
    /// </summary>
    public int hp;
    /// <summary>
    /// 临时生命
    /// </summary>
    public int tempHp;
    /// <summary>
    /// 当前冷却CD
    /// </summary>
    public float currentCoolDown;

    /// <summary>
    /// 是否改变随机种子 (使用加密种子和加密等级储存)
    /// </summary>
    public bool isChangeRandomSeed = false;
    /// <summary>
    /// Scratch holder shared by all six attribute getters. Each getter overwrites it with the
    /// current battle skill's definition, so after a read it only reflects the last getter that
    /// ran.
    /// </summary>
    private SkillDef calcuteSkill = null;
    #region 增益总和 
    /// <summary>
    /// 基础演示
    /// </summary>
    public float baseYanzhi;

    /// <summary>
    /// 基础好运
    /// </summary>
    public float baseHaoyun;

    /// <summary>
    /// 基础毕力
    /// </summary>
    public float baseBili;

    /// <summary>
    /// 基础集值
    /// </summary>
    public float baseJizhi;

    /// <summary>
    /// 基础走位
    /// </summary>
    public float baseZouwei;

    /// <summary>
    /// 基础皮器
    /// </summary>
    public float basePiqi;
    #endregion
    #region 等级

    /// <summary>
    /// Raw stored level. When isChangeRandomSeed is true it holds the real level plus
    /// GameSetting.randomSeed, so read the level through level, not this field.
    /// </summary>
    public int o_level;
    #endregion
    #region 事件值
    /// <summary>
    /// Backing value for eventValue; the constructor also sets it to 0.
    /// </summary>
    public int _eventValue = 0;
    #endregion
    #region 冒险用
    public int TiredPoint = 0;
    /// <summary>
    /// 被触发的生活技能
    /// </summary>
    public int tiggerLifeSkillID = 0;

    /// <summary>
    /// 被触发的战斗技能
    /// </summary>
    public int tiggerBattleSkillID = 0;

    /// <summary>
    /// 是否在探险队伍中
    /// </summary>
    public bool isInTanXianTeam;

    #endregion
    #region 属性
    #region 实际属性
    /// <summary>
    /// 演示(最高属性)
    /// </summary>
    public float yanzhi
    { 
        get
        {
            float tempYanzhi = 0;
            
            // Order matters. The PlayerPrefs rate scales only the base, and the flat PlayerPrefs
            // value is added after it. Then come the battle skill and the gear-match multiplier,
            // and item values last, so items are never multiplied. Example: base 20, rate 0.5 and
            // flat 5 give 35; two matching slots make it 36.75, and a weapon's 10 gives 46.75.
            // Missing PlayerPrefs keys read as 0.
            tempYanzhi += baseYanzhi * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddYanzhiRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddYanzhiValue);
           
            //一些触发的技能处理
            if (tiggerBattleSkillID != 0)
            {
                // Looked up on every read, so a new tiggerBattleSkillID takes effect at once and
                // clearing it to 0 removes the effect.
                calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
                if (calcuteSkill != null)
                {
                    // The skill gets the already-bonused value and the attribute type, and its
                    // result replaces the running total.
                    tempYanzhi = calcuteSkill.CalculateSkillEffectResult(tempYanzhi, ChangeTargetValueType.Yanzhi);
                }
            }
            //潜在适配
            tempYanzhi = GetShiPeiPlusValue(this,tempYanzhi);
            // Item values are added unscaled; each slot is optional and a null slot adds nothing.
            if (wuqi != null)
            {
                tempYanzhi += wuqi.def.itemYanzhi;
            }

            if (fangju != null)
            {
                tempYanzhi += fangju.def.itemYanzhi;
            }

            if (fuzhu != null)
            {
                tempYanzhi += fuzhu.def.itemYanzhi;
            }
			
			//时装
            if (shizhuang != null)
            {
                // The costume is held as an ItemDef rather than an ItemProfile, so its value is
                // read without .def.
                tempYanzhi += shizhuang.itemYanzhi;
            }
            return tempYanzhi;
        }
    }

    /// <summary>
    /// 好运(推高暴击率和闪避率)
    /// </summary>
    public float haoyun
    {
        get
        {
            float tempHaoyun = 0;
            // Same pipeline as yanzhi with the Haoyun keys and itemLuck; the result feeds attack,
            // dodgeProbability and critProbability.
            tempHaoyun += baseHaoyun * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddHaoyunRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddHaoyunValue);
            //一些触发的技能处理
            if (tiggerBattleSkillID != 0)
            {
                calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
                if (calcuteSkill != null)
                {
                    tempHaoyun = calcuteSkill.CalculateSkillEffectResult(tempHaoyun, ChangeTargetValueType.Haoyun);
                }
            }
            //潜在适配
            tempHaoyun = GetShiPeiPlusValue(this, tempHaoyun);
            if (wuqi != null)
            {
                tempHaoyun += wuqi.def.itemLuck;
            }

            if (fangju != null)
            {
                tempHaoyun += fangju.def.itemLuck;
            }

            if (fuzhu != null)
            {
                tempHaoyun += fuzhu.def.itemLuck;
            }

            if (shizhuang != null)
            {
                tempHaoyun += shizhuang.itemLuck;
            }
            return tempHaoyun;
        }
    }

    /// <summary>
    /// 笔力(最高攻击力)
    /// </summary>
    public float bili
    {
        get
        {
            float tempBili = 0;
            // Same pipeline as yanzhi; bili feeds both maxHp and attack, so a skill affecting bili
            // changes both.
            tempBili += baseBili * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddBiliRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddBiliValue);
            //一些触发的技能处理
            if (tiggerBattleSkillID != 0)
            {
                calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
                if (calcuteSkill != null)
                {
                    tempBili = calcuteSkill.CalculateSkillEffectResult(tempBili, ChangeTargetValueType.Bili);
                }
            }
            //潜在适配
            tempBili = GetShiPeiPlusValue(this, tempBili);
            if (wuqi != null)
            {
                tempBili += wuqi.def.itemBili;
            }

            if (fangju != null)
            {
                tempBili += fangju.def.itemBili;
            }

            if (fuzhu != null)
            {
                tempBili += fuzhu.def.itemBili;
            }

            if (shizhuang != null)
            {
                tempBili += shizhuang.itemBili;
            }
            return tempBili;
        }
    }

    /// <summary>
    /// 智力(推高攻速)
    /// </summary>
    public float jizhi
    {
        get
        {
            float tempJizhi = 0;
            // Same pipeline as yanzhi; jizhi only feeds attack in this class.
            tempJizhi += baseJizhi * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddJizhiRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddJizhiValue);
            //一些触发的技能处理
            if (tiggerBattleSkillID != 0)
            {
                calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
                if (calcuteSkill != null)
                {
                    tempJizhi = calcuteSkill.CalculateSkillEffectResult(tempJizhi, ChangeTargetValueType.Jizhi);
                }
            }
            //潜在适配
            tempJizhi = GetShiPeiPlusValue(this, tempJizhi);
            if (wuqi != null)
            {
                tempJizhi += wuqi.def.itemJizhi;
            }

            if (fangju != null)
            {
                tempJizhi += fangju.def.itemJizhi;
            }

            if (fuzhu != null)
            {
                tempJizhi += fuzhu.def.itemJizhi;
            }

            if (shizhuang != null)
            {
                tempJizhi += shizhuang.itemJizhi;
            }
            return tempJizhi;
        }
    }

    /// <summary>
    /// 走位(推高攻速和闪避率)
    /// </summary>
    public float zouwei
    {
        get
        {
            float tempZouwei = 0;
            // Same pipeline as yanzhi; zouwei feeds attack, attackCoolDown and dodgeProbability.
            tempZouwei += baseZouwei * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddZouweiRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddZouweiValue);
            //一些触发的技能处理
            if (tiggerBattleSkillID != 0)
            {
                calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
                if (calcuteSkill != null)
                {
                    tempZouwei = calcuteSkill.CalculateSkillEffectResult(tempZouwei, ChangeTargetValueType.Zouwei);
                }
            }
            //潜在适配
            tempZouwei = GetShiPeiPlusValue(this, tempZouwei);
            if (wuqi != null)
            {
                tempZouwei += wuqi.def.itemZouwei;
            }

            if (fangju != null)
            {
                tempZouwei += fangju.def.itemZouwei;
            }

            if (fuzhu != null)
            {
                tempZouwei += fuzhu.def.itemZouwei;
            }
			
            if (shizhuang != null)
            {
                tempZouwei += shizhuang.itemZouwei;
            }
            return tempZouwei;
        }
    }

    /// <summary>
    /// 皮气(使高暴击率)
    /// </summary>
    public float piqi
    {
        get
        {
            float tempPiqi = 0;
			
			// Same pipeline as yanzhi; piqi feeds maxHp and critProbability.
			tempPiqi += basePiqi * (1 + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddPiqiRate)) + PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_AddPiqiValue);
			//一些触发的技能处理
			if(tiggerBattleSkillID!=0)
			{
				calcuteSkill = SkillConfig.GetDefinition(tiggerBattleSkillID);
				if(calcuteSkill!=null)
				{
					   tempPiqi = calcuteSkill.CalculateSkillEffectResult(tempPiqi, ChangeTargetValueType.Piqi);
				}
			}
		   //潜在适配
		   tempPiqi = GetShiPeiPlusValue(this,tempPiqi);
		   if (wuqi != null)
                {
                    tempPiqi += wuqi.def.itemPiqi;
                }

		   if (fangju != null)
                {
                    tempPiqi += fangju.def.itemPiqi;
                }

		   if (fuzhu != null)
                {
                    tempPiqi += fuzhu.def.itemPiqi;
                }

		   if (shizhuang != null)
                {
                    tempPiqi += shizhuang.itemPiqi;
                }
		   return tempPiqi; 
        }
    }
    #endregion 

    /// <summary>
    /// 更新角色属性
    /// </summary>
    /// <param name="p_HeroDef">英雄配置表</param>
    public void ResetHeroValue(HeroDef p_HeroDef)
    {
        // Each base is (default + grow) times the current level, so level 3 with default 5 and
        // grow 2 gives 21. The default is scaled by level too, not added once.
        baseYanzhi = (p_HeroDef.heroGrowInfo.defaultYanzhi + p_HeroDef.heroGrowInfo.growYanzhi) * _level;
        baseHaoyun = (p_HeroDef.heroGrowInfo.defaultHaoyun + p_HeroDef.heroGrowInfo.growHaoyun) * _level;
        baseBili = (p_HeroDef.heroGrowInfo.defaultBili + p_HeroDef.heroGrowInfo.growBili) * _level;
        baseJizhi = (p_HeroDef.heroGrowInfo.defaultJizhi + p_HeroDef.heroGrowInfo.growJizhi) * _level;
        baseZouwei = (p_HeroDef.heroGrowInfo.defaultZouwei + p_HeroDef.heroGrowInfo.growZouwei) * _level;
        basePiqi = (p_HeroDef.heroGrowInfo.defaultPiqi + p_HeroDef.heroGrowInfo.growPiqi) * _level;

        // Read after the bases change, so maxHp already reflects them. Any level change therefore
        // fully heals the hero.
        hp = maxHp;
        tempHp = maxHp;
    }

    /// <summary>
    /// 获取适配后的某种技能的值
    /// </summary>
    public static float GetShiPeiPlusValue(HeroProfile p_HeroProfile,float p_TargetValue)
    {
        // A null profile logs and returns 0, not the value passed in.
        if (p_HeroProfile==null)
        {
            Debug.LogError("获取适配发生错误");
            return 0;
        }
        // Counts 0–3 matching slots; any other count leaves the multiplier at 1.
        int heroShipei = p_HeroProfile.GetHeroWeaponShipei();
        float tempShipei = 1;
        if (heroShipei == 0)
        {
            tempShipei = 1;
        }
        else if (heroShipei == 1)
        {
            tempShipei = 1.025f;
        }
        else if (heroShipei == 2)
        {
            tempShipei = 1.05f;
        }
        else if (heroShipei == 3)  //最高级 的运算
        {
            tempShipei = 1.1f;
        }
        // Example: a value of 40 with two matching slots gives 1.05 * 40 = 42.
        return tempShipei * p_TargetValue;
    }
    #endregion
    #region 等级处理
    /// <summary>
    /// 获取实际等级
    /// </summary>
    private int _level
    {
        get
        {
            // Reading and writing must use the same GameSetting.randomSeed. With seed 100, a real
            // level of 4 is stored as 104; changing the seed or the flag while a value is stored
            // shifts what is read back.
            if (isChangeRandomSeed)
            {
                return o_level - GameSetting.randomSeed;
            }
            return o_level;
        }
        set
        {
            if (isChangeRandomSeed)
            {
                o_level = value + GameSetting.randomSeed;
            }
            else
            {
                o_level = value;
            }
        }
    }

    public int eventValue
    {
        get
        {
            return _eventValue;
        }
        set
        {
            _eventValue = value;
        }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            // Setting the level rebuilds the bases from def and refills hp, so def must already be
            // loaded.
            _level = value;
            ResetHeroValue(def);
        }
    }

    /// <summary>
    /// Raw stored experience, offset by GameSetting.randomSeed in the same way as o_level when
    /// isChangeRandomSeed is set.
    /// </summary>
    public int _exp;
    /// <summary>
    /// 当前等级经验
    /// </summary>
    private int exp
    {
        get
        {
            if (isChangeRandomSeed)
            {
                return _exp - GameSetting.randomSeed;
            }
            else
            {
                return _exp;
            }
        }
        set
        {
            if (isChangeRandomSeed)
            {
                _exp = value + GameSetting.randomSeed;
            }
            else
            {
                _exp = value;
            }
        }
    }

    /// <summary>
    /// 当前等级经验
    /// </summary>
    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            // Only logs when debug messages are on. Assigning Exp never levels the hero, so
            // callers run CheckLevelUp afterwards.
            if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("原EXP:" + exp + " 新EXP:" + value.ToString() + " 升级所需经验:" + GameSetting.GetLevelUpNeedExp(level) * def.heroLevelUpExpRate);
            }
           
            exp = value;
        }
    }

    /// <summary>
    /// 角色获取经验后，具体升级逻辑关系的检查处理。
    /// 角色获取经验后的逻辑处理
    /// </summary>
    public void CheckLevelUp()
    {
        while (true)
        {
            // Loops so one large gain can pass several levels, and the threshold uses the level
            // before the increment. Example: a base need of 100 with rate 1.5 and exp 400: 400 ≥
            // 150, so exp becomes 250 and level 2. The next pass checks against level 2's
            // requirement.
            if (exp >= GameSetting.GetLevelUpNeedExp(level) * def.heroLevelUpExpRate)
            {
                // The comparison uses the float threshold but the subtraction uses the truncated
                // one. With a threshold of 150.6, exp 151 passes but only 150 is removed.
                exp -= (int)(GameSetting.GetLevelUpNeedExp(level) * def.heroLevelUpExpRate);
                // The level setter rebuilds base stats and refills hp before the save below.
                level++;
                //英雄升级，需要保存上次的数据
                SaveLoadData.HeroBaseDataSave(this);
                string tiaozhen = LanguageConfig.GetLanguageDefText("isLevelUp");

                GameSetting.uiManager.TanChuTip(def.heroName + tiaozhen + level.ToString(),"normal",false);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// 下一个级别需要的经验
    /// </summary>
    /// <returns></returns>
    public int GetNextLevelNeedExp()
    {
        // Returns the same truncated threshold that CheckLevelUp subtracts.
        return (int)(GameSetting.GetLevelUpNeedExp(level) * def.heroLevelUpExpRate);
    }


    /// <summary>
    /// 复制经验
    /// </summary>
    /// <param name="p_exp"></param>
    public void CopyExp(int p_exp)
    {
        // Writes through the seeded setter, skipping the debug log and any level-up check.
        exp = p_exp;
    }
    #endregion
    #region 技能适配
    /// <summary>
    /// 检查适配技能
    /// </summary>
    /// <param name="p_ShipeiLevel">适配等级</param>
    /// <param name="p_SkillType1">技能类型1</param>
    /// <param name="p_SkillType2">技能类型2</param>
    /// <returns>最终触发的技能ID</returns>
    public int CheckSkillTigger(int p_ShipeiLevel, SkillType p_SkillType1, SkillType p_SkillType2)
    {
        float BuffRate = 0;
        float DebuffRate = 0;
        List<SkillDef> BuffSkillsList = new List<SkillDef>();
        List<SkillDef> DebuffSkillsList = new List<SkillDef>();
        SkillDef tempSkillDef = null;

        //从英雄的技能表中查询 已经装备的技能
        foreach (int skillID in def.heroSkillIdList)
        {
            // Only skills listed in the hero's definition are considered, and IDs with no
            // definition are skipped. A skill must match one of the two requested types; it is
            // then sorted by whether its type is a buff or a debuff.
            tempSkillDef = SkillConfig.GetDefinition(skillID);
            if (tempSkillDef != null)
            {
                if (tempSkillDef.skillType == p_SkillType1 || tempSkillDef.skillType == p_SkillType2)
                {
                    if (tempSkillDef.skillType == SkillType.BattleBuff || tempSkillDef.skillType == SkillType.LifeBuff)
                    {
                        BuffSkillsList.Add(tempSkillDef);
                    }
                    else if (tempSkillDef.skillType == SkillType.BattleDebuff || tempSkillDef.skillType == SkillType.LifeDebuff)
                    {
                        DebuffSkillsList.Add(tempSkillDef);
                    }
                    else
                    {
                        Debug.LogError("技能类型错误 " + tempSkillDef.skillType.ToString());
                    }
                }
            }
        }

        //如果都为0 无任何要求时 
        if(BuffSkillsList.Count==0&&DebuffSkillsList.Count==0)
        {
            // With no candidate skills the method returns before rolling, so no random number is
            // drawn.
            return 0;
        }


        // Thresholds come from the static SHIPEI fields. An out-of-range level logs and leaves
        // both at 0, so only a debug override can trigger anything.
        if (p_ShipeiLevel == 0)
        {
            BuffRate = SHIPEI0Buff; DebuffRate = SHIPEI0Debuff;
        }
        else if (p_ShipeiLevel == 1)
        {
            BuffRate = SHIPEI1Buff; DebuffRate = SHIPEI1Debuff;
        }
        else if (p_ShipeiLevel == 2)
        {
            BuffRate = SHIPEI2Buff; DebuffRate = SHIPEI2Debuff;
        }
        else if (p_ShipeiLevel == 3)
        {
            BuffRate = SHIPEI3Buff; DebuffRate = SHIPEI3Debuff;
        }
        else
        {
            Debug.LogError("适配等级异常:" + p_ShipeiLevel);
        }

        // Integer Random.Range excludes its maximum, so the roll runs from 1 to 100 inclusive.
        int randomIndex = UnityEngine.Random.Range(1, 101);
        List<SkillDef> tempUseSkillsList = null;
        // && binds tighter than ||. A forced Buff debug mode always takes this branch, a forced
        // Debuff mode skips it, and otherwise a roll at or below BuffRate wins. Because buff is
        // tested first, the debuff branch only sees rolls above BuffRate. Example at level 0 (10,
        // 50): roll 7 gives a buff, roll 30 a debuff, roll 80 nothing.
        if (randomIndex <= BuffRate && GameSetting.uiManager.m_DebugTiggerSkillType!= DebugTiggerSkillType.Debuff || (GameSetting.uiManager.m_DebugTiggerSkillType == DebugTiggerSkillType.Buff))//触发正面技能
        {
            tempUseSkillsList = BuffSkillsList;
            if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("正面触发 适配等级:" + p_ShipeiLevel.ToString() + " index:" + randomIndex.ToString());
            }
        }
        else if (randomIndex <= DebuffRate || GameSetting.uiManager.m_DebugTiggerSkillType == DebugTiggerSkillType.Debuff)//触发负面技能 
        {
            if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("负面触发 适配等级:" + p_ShipeiLevel.ToString() + " index:" + randomIndex.ToString());
            }
            tempUseSkillsList = DebuffSkillsList;
        }
        else
        {
            if (GameSetting.uiManager.ShowDebugMessage)
            {
                Debug.LogError("没有触发 适配等级:" + p_ShipeiLevel.ToString() + " index:" + randomIndex.ToString());
            }
            return 0;
        }

            // The chosen side can be empty, such as a buff roll for a hero with only debuff
            // skills, and then nothing triggers.
            if (tempUseSkillsList.Count == 0)
            {
                return 0;
            }
            else if (tempUseSkillsList.Count == 1)
            {
                return tempUseSkillsList[0].id;
            }
            else
            {
                //调用随机技能
                int tempIndex = UnityEngine.Random.Range(0, tempUseSkillsList.Count);
                // tempIndex runs from 0 to Count - 1, so every skill in the chosen list is equally
                // likely.
                return tempUseSkillsList[tempIndex].id;
            }

    }

    /// <summary>
    /// 检查技能 触发
    /// </summary>
    /// <param name="p_MaoxianState">冒险状态</param>
    /// <param name="p_SkillTiggerEffect">触发技能效果</param>
    /// <returns></returns>
    public int CheckSkillTigger(string p_MaoxianState, SkillTiggerEffect p_SkillTiggerEffect)
    {
        return 0;
    }

    /// <summary>
    /// 获取英雄适配度
    /// </summary>
    /// <returns></returns>
    public int GetHeroWeaponShipei()
    {
        //计算英雄的适配位置
        int tempShipei = 0;
        //赋上武器的适配 List<string> 定义模板
        if (wuqi != null && def.heroShiPeiIdList.Count > 0)
        {
            // The break means each slot adds at most one point, even if its type appears more than
            // once in the list. The total is 0–3, and an empty match list gives 0.
            foreach (string shipei in def.heroShiPeiIdList)
            {
                if (shipei == wuqi.def.shipeiType)
                {
                    tempShipei++;
                    break;
                }
            }
        }
        if (fangju != null && def.heroShiPeiIdList.Count > 0)
        {
            foreach (string shipei in def.heroShiPeiIdList)
            {
                if (shipei == fangju.def.shipeiType)
                {
                    tempShipei++;
                    break;
                }
            }
        }
        if (fuzhu != null && def.heroShiPeiIdList.Count > 0)
        {
            foreach (string shipei in def.heroShiPeiIdList)
            {
                if (shipei == fuzhu.def.shipeiType)
                {
                    tempShipei++;
                    break;
                }
            }
        }
        // This count feeds GetShiPeiPlusValue, CheckSkillTigger's level argument and the line
        // index in GetShipeiMessage.
        return tempShipei;
    }

    /// <summary>
    /// 获取适配的讲话信息
    /// </summary>
    /// <param name="p_GetMessageType"></param>
    /// <returns></returns>
    public string GetShipeiMessage(string p_GetMessageType)
    {
        List<string> tempStringList =null;
        switch (p_GetMessageType)
        {
            case "sleep":
                tempStringList = def.message_SleepUI;
                break;
            case "ready":
                tempStringList = def.message_ReadyUI;
                break;
            case "go":
                tempStringList = def.message_Go;
                break;
            case "back":
                tempStringList = def.message_Back;
                break;
            case "random":
                tempStringList = def.message_RandomMessage;
                break;
            // An unknown message type returns an empty string rather than the default text.
            default:
                return string.Empty;
        }

        // An empty list gives the shared default line.
        if (tempStringList.Count <= 0)
        {
            return LanguageConfig.GetLanguageDefText("HeroSayMessageDefault");
        }
        int heroShipei = this.GetHeroWeaponShipei();
      
        string tempMessage = string.Empty;
        // The gear-match count indexes the list, so entry 0 is for no matching gear and entry 3
        // for all three. A two-entry list with two matches falls back to the default.
        if(tempStringList.Count>= heroShipei + 1)
        {
            tempMessage = tempStringList[heroShipei];
        }
        else
        {
            return LanguageConfig.GetLanguageDefText("HeroSayMessageDefault");
        }
               
       // Only lines taken from the list go through ReplaceMessageHeroVillageName; the default text
       // is returned as is.
       return def.ReplaceMessageHeroVillageName(tempMessage);
    }

    /// <summary>
    /// 检查触发技能
    /// </summary>
    public void CheckTiggerBattleSkill()
    {
        // Both IDs are cleared first, so a battle roll also drops any pending life skill.
        this.tiggerLifeSkillID = 0;
        tiggerBattleSkillID = 0;

        // From here on, a non-zero ID changes every attribute getter, since each applies this
        // skill's effect.
        tiggerBattleSkillID = this.CheckSkillTigger(GetHeroWeaponShipei(), SkillType.BattleBuff, SkillType.BattleDebuff);
        if (tiggerBattleSkillID != 0)
        {
            // The bot's flag mirrors whether a battle skill is now active.
            GameSetting.gameManager.GetBotByHeroPorille(this).m_IsTriggerBattleSkill = true;
        }
        else
        {
            GameSetting.gameManager.GetBotByHeroPorille(this).m_IsTriggerBattleSkill = false;
        }

        // Saves after every roll, whether or not a skill triggered.
        SaveLoadData.HeroBaseDataSave(this);
    }

    /// <summary>
    /// 检查触发技能
    /// </summary>
    public void CheckTiggerLifeSkill()
    {
        //触发天赋技能
        tiggerLifeSkillID = this.CheckSkillTigger(GetHeroWeaponShipei(), SkillType.LifeBuff, SkillType.LifeDebuff);
        // Unlike the battle version, neither ID is cleared first and the bot flag is only ever set
        // to true here, never reset.
        if (tiggerLifeSkillID != 0)
        {
            GameSetting.gameManager.GetBotByHeroPorille(this).m_IsTriggerLifeSkill = true;
        }

        SaveLoadData.HeroBaseDataSave(this);
    }

    /// <summary>
    /// 获取目标效果是不是技能效果
    /// </summary>
    /// <param name="p_TargetEffect"></param>
    /// <param name="p_SkillIsBattle"></param>
    /// <returns></returns>
    public int IsTargetEffectSkill(SkillTiggerEffect p_TargetEffect, bool p_SkillIsBattle = false)
    {
        int tempSkillID = 0;
        SkillDef tempSkillDef = null;
        if (p_SkillIsBattle)
        {
            tempSkillID = tiggerBattleSkillID;
        }
        else
        {
            tempSkillID = this.tiggerLifeSkillID;
        }

        // Returns the stored skill ID only when that skill's trigger effect equals the requested
        // one; no stored skill or an unknown definition gives 0.
        if (tempSkillID == 0)
        {
            return 0;
        }
        tempSkillDef = SkillConfig.GetDefinition(tempSkillID);

        if (tempSkillID == 0 || tempSkillDef == null)
        {
            return 0;
        }
        if (tempSkillDef.skillTiggetEffect == p_TargetEffect)
        {
            return tempSkillDef.id;
        }
        return 0;

    }

    /// <summary>
    /// 技能触发的视觉效果
    /// </summary>
    public void SkillTriggerVisualEffect(int p_TiggerSkillID,string p_TiggerType)
    {
        SkillDef tempSkill = SkillConfig.GetDefinition(p_TiggerSkillID);
        // The definition is looked up before this check, but a "cost" trigger never shows
        // anything.
        if (p_TiggerType == "cost") //如果是花费类型的 返回 不会有视觉效果
        {
            return;
        }

        if (tempSkill!=null)
        {
            // The bot found for this hero shows the skill's trigger line, with the "3d" mode
            // string.
            GameSetting.uiManager.SayMessage(GameSetting.gameManager.GetBotByHeroPorille(this), tempSkill.skillTiggerSayMessage, false, "3d");
        }
    }
    #endregion
}
