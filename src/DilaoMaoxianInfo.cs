/*
 * Runs one dungeon expedition for a party of heroes through a state machine that update() advances
 * each frame: heroes leave one at a time, a battle is fought, then the party goes back to wait for
 * loot or to sleep. On entering the Dilao state, the whole fight is simulated in advance from a
 * stored UnityEngine.Random seed into a list of BattleInfo steps, using cooldowns, crit, dodge and
 * damage on tempHp. The Dilao update then plays the steps one by one against wall-clock deadlines,
 * animating them when the info panel shows this dungeon and applying them silently otherwise. A
 * Victory or Failure step rates the result, grants experience and starts the reward or failure
 * states. Several waiting states poll heroIsReadyCount, which this class only ever resets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using APE;

/// <summary>
/// 地牢信息类
/// </summary>
public class DilaoMaoxianInfo
{
    //实时信息 开始战斗时临时记录
    /// <summary>
    /// 运行时用
    /// </summary>
    [HideInInspector]
    public double dilaoNeedWaitTime = -1;
    /// <summary>
    /// The party. Its order decides the order of the staggered departures and returns, and the
    /// death flags in BuildAllBattleStep look only at the first three entries.
    /// </summary>
    public List<HeroProfile> heroList;
    public DilaoDef targetDilaoDef;
    /// <summary>
    /// String mirror of the FSM state. Every fsm.Jump in this class is paired with setting it, and
    /// the whole object is handed to SaveLoadData.DilaoMaoxianInfoSaveData.
    /// </summary>
    public string maoxianState;
    /// <summary>
    /// Game-time seconds between two heroes in the staggered departure and return loops. With three
    /// heroes and 2 s, they leave on three ticks 2 s apart.
    /// </summary>
    private float heroIntervalTime = 2f;
    /// <summary>
    /// Time.time deadline for the next tick of a staggered state. The Back and GoSleep states do
    /// not set it on entry, so their first tick waits for whatever deadline the previous state
    /// left.
    /// </summary>
    private float intervalWaitTime;
    /// <summary>
    /// Compared with heroList.Count by the Start, FanhuiWaitPoint, FailureBackStart and
    /// WaitSleepReady states to decide that every hero has arrived. Nothing in this class
    /// increments it. IsMaoxianStateBackUpdate zeroes it every frame.
    /// </summary>
    public int heroIsReadyCount = 0;
    /// <summary>
    /// Result rating: "failure", "success" or "perfect" once computed, and empty after a reset. It
    /// selects the loot and tiredness rates and decides whether completeCount grows.
    /// </summary>
    public string bounsState;
    /// <summary>
    /// Collected loot, with one ItemInfo per distinct objectID and num as its count. The random add
    /// and remove helpers pick among entries, not among individual items.
    /// </summary>
    public List<ItemInfo> maoxianGetItemInfoList;
    public bool m_DilaoUIInfoIsTiggerSkill;
    public long l_StartTime;
    public StandPointInfo m_StandPoint = null;
    /// <summary>
    /// Seed shared by ResetBattleInfo and BuildAllBattleStep so both start from the same random
    /// sequence. A value of 0 means no seed has been chosen yet. The Dilao exit action sets it back
    /// to 0, so the next battle draws a new seed.
    /// </summary>
    public int monsterListRandomSeed = 0;

    //生成出来的战斗步骤
    public List<MonsterProfile> dilaoMonsterProfileList;
    /// <summary>
    /// Pre-simulated battle script. Each newly engaged monster gets a Run and a MonsterCome step,
    /// followed by attack steps. A normally finished build ends with one Victory or Failure step.
    /// </summary>
    public List<BattleInfo> dilaoBattleStepList;
    /// <summary>
    /// Monster currently engaged during simulation. It is set to null when that monster dies, and
    /// BuildAllBattleStep then picks the next living one.
    /// </summary>
    public MonsterProfile currentBattleMonster;
    /// <summary>
    /// Index of the next step in dilaoBattleStepList to play. It is advanced only by RunBattleStep,
    /// and the Dilao exit action resets it.
    /// </summary>
    public int battleStepIndex = 0;
    /// <summary>
    /// Set to the dungeon's completeNeedTime in the ready and load setup. Nothing else in this
    /// class changes it.
    /// </summary>
    public float needWaitTime = 0;
    /// <summary>
    /// completeNeedTime divided by newBounsItemCount. For example, 600 and 4 give 150 per loot
    /// roll.
    /// </summary>
    public float getItemTime = 0;
    //临时变量
    public FSM<EnumType.DilaoMaoxianState> fsm;
    /// <summary>
    /// Computed as needWaitTime minus getItemTime. For example, 600 - 150 gives 450.
    /// </summary>
    private float nextGetItemTime;
    /// <summary>
    /// 随机种子数量
    /// </summary>
    static int maxCount = 3000;
    /// <summary>
    /// Running number stamped into each created step's index. CreateRunStep, CreateMonsterCome and
    /// BuildOneBattleStep share it, so numbering is consecutive across all step kinds.
    /// BuildAllBattleStep resets it.
    /// </summary>
    private int l_BattleStepIndex = 0;
    /// <summary>
    /// Cleared when the Dilao state is entered.
    /// </summary>
    private float plusTime = 0f;
    [HideInInspector]
    public BattleInfo targetBattleInfo;
    /// <summary>
    /// 战斗步骤强行过度
    /// </summary>
    public float throughTime = 0;
    private bool onguiLock = true;
    /// <summary>
    /// True while on-panel playback is held back because the panel's animation manager is not in
    /// its Ready state.
    /// </summary>
    public bool isYanchu = false;
    /// <summary>
    /// Wall time that was still left before the step's deadline at the moment playback was held,
    /// capped at 5. It is used to re-base the deadline when playback resumes.
    /// </summary>
    private double yanchuSaveTime = -1;
    /// <summary>
    /// Banked catch-up time. When a silent step runs more than 20 units after the previous silent
    /// step, the gap is added here. While the bank is above 1, each new step fires immediately and
    /// the bank is reduced by that step's waitTime.
    /// </summary>
    private double canUsePlusTime = 0.0d;
    /// <summary>
    /// Timestamp of the last silently run step. It starts at 0, and 0 is below the 100000 guard, so
    /// the first silent step never banks time.
    /// </summary>
    private double beforeDilaoTime = 0.0;
    /// <summary>
    /// One-shot flag. It is raised when FailureBouns is entered and consumed by the first update
    /// that finds questMarkManager present.
    /// </summary>
    private bool l_CompleteMark;
    /// <summary>
    /// Pose index drawn in CheckGoWaitBouns. It is passed to each returning bot and saved with the
    /// wait positions.
    /// </summary>
    private int l_AnimState;
    /// <summary>
    /// chufaIndex is the index of the next hero to send in a staggered loop. It is reset by the
    /// Ready entry action, by CheckGoWaitBouns, by MaoxianStartBack and by MaoxianGoSleep.
    /// </summary>
    [HideInInspector]
    public int chufaIndex;
    /// <summary>
    /// Builds the state machine before targetDilaoDef is assigned. The None state's enter action is
    /// empty, so starting in None reads no dungeon data.
    /// </summary>
    public DilaoMaoxianInfo(DilaoDef p_DilaoDef)
    {
        heroList = new List<HeroProfile>();
        maoxianState = "none";
        BuildFSM();
        m_StandPoint = null;
        targetDilaoDef = p_DilaoDef;
        battleStepIndex = 0;
    }
    /// <summary>
    /// 委外深渊 重置战斗信息
    /// </summary>
    public void ResetBattleInfo()
    {
        // The step cursor and pending step are cleared first, so playback starts again from the
        // first generated step.
        battleStepIndex = 0;
        targetBattleInfo = null;
       
        if (dilaoMonsterProfileList == null)
        {
            dilaoMonsterProfileList = new List<MonsterProfile>();
        }
        else
        {
            dilaoMonsterProfileList.Clear();
        }
        
        // A seed already stored on this object is kept. A nonzero seed therefore regenerates the
        // same monster list and the same battle.
        if (monsterListRandomSeed == 0)
        {
            // Takes the current global generator seed as the new seed and keeps it for the rebuild
            // in BuildAllBattleStep.
            monsterListRandomSeed = UnityEngine.Random.seed;
        }
     
       
        // This reseeds Unity's global generator. The monster picks below consume draws from it,
        // and BuildAllBattleStep reseeds again, so the battle rolls start from the beginning of
        // the same sequence.
        UnityEngine.Random.seed = monsterListRandomSeed;
        //初始化英雄 怪物信息
        if (heroList != null)
        {
            foreach (HeroProfile hero in heroList)
            {
                if (hero != null)
                {
                    // Both hp values are restored. The simulation works only on tempHp, while
                    // RunBattleStep later lowers the persistent hp step by step during playback.
                    hero.hp = hero.maxHp;
                    hero.tempHp = hero.maxHp;
                    // Heroes start with a full cooldown, which makes the first actor the one with
                    // the shortest attackCoolDown.
                    hero.currentCoolDown = hero.attackCoolDown;
                }
            }
        }

        List<MonsterProfile> l_RndList = new List<MonsterProfile>();
        //如果boss队列存在 将boss优先顺序提高
        MonsterProfile l_MonsterProfile = null;
        int tempIndex = 0;
        int bossIndex = 0;
        // Cleared so the first iteration of BuildAllBattleStep picks the first living monster in
        // the list.
        currentBattleMonster = null;
        //随机出来一定数量的战斗怪物队列
        for (int i = 0; i < targetDilaoDef.monsterNumber; i++)
        {            
            // Position 0 is a boss when any boss exists, and so is any position after more than
            // monsterIDList.Count regular monsters in a row, while bosses remain. Example: 2
            // monster IDs, 2 bosses, 6 monsters gives B0 m m m B1 m. With no bosses, every slot is
            // a random regular monster.
            if ((i == 0 && targetDilaoDef.bossIDList.Count > 0) || (tempIndex > targetDilaoDef.monsterIDList.Count && bossIndex + 1 <= targetDilaoDef.bossIDList.Count))
            {
                l_MonsterProfile = new MonsterProfile(BossConfig.GetDefinition(targetDilaoDef.bossIDList[bossIndex]));
                l_MonsterProfile.level = targetDilaoDef.monsterLevel;
                l_MonsterProfile.currentCoolDown = l_MonsterProfile.attackCoolDown;
                l_RndList.Add(l_MonsterProfile);
                bossIndex++;
                tempIndex = 0;
            }
            else
            {
                int tempRndIndex = 0;
                //调整玩法
                tempRndIndex = UnityEngine.Random.Range(0, targetDilaoDef.monsterIDList.Count);
                l_MonsterProfile = new MonsterProfile(MonsterConfig.GetDefinition(targetDilaoDef.monsterIDList[tempRndIndex]));
                l_MonsterProfile.level = targetDilaoDef.monsterLevel;               
                l_MonsterProfile.currentCoolDown = l_MonsterProfile.attackCoolDown;
                l_RndList.Add(l_MonsterProfile);
                tempIndex++;
            }
            // Records the generation position. RunBattleStep finds the monster a step refers to by
            // this number, not by object identity.
            l_MonsterProfile.battleListIndex = i;

        }
        //顺序对调
        for (int i = l_RndList.Count - 1; i >= 0; i--)
        {
            // The list is reversed, and fights take the first living entry, so the opening boss is
            // fought last. B0 m m m B1 m becomes m B1 m m m B0.
            dilaoMonsterProfileList.Add(l_RndList[i]);
        }
        // The old script is cleared here, so the list is empty until BuildAllBattleStep fills it.
        if (dilaoBattleStepList == null)
        {
            dilaoBattleStepList = new List<BattleInfo>();
        }
        else
        {
            dilaoBattleStepList.Clear();
        }
    }

    /// <summary>
    /// Expects ResetBattleInfo to have run first. That call restores tempHp, builds
    /// dilaoMonsterProfileList and fixes the seed this method reseeds with.
    /// </summary>
    public void BuildAllBattleStep()
    {
        foreach (HeroProfile profile in heroList)
        {
            // Hero base data is saved before simulation, while tempHp still equals maxHp.
            SaveLoadData.HeroBaseDataSave(profile);
        }
        l_BattleStepIndex = 0;
        if (dilaoBattleStepList == null)
        {
            dilaoBattleStepList = new List<BattleInfo>();
        }
        else
        {
            dilaoBattleStepList.Clear();
        }

        UnityEngine.Random.seed = monsterListRandomSeed;
        int index = 0;
        BattleInfo tempBattleInfo = null;
        while (true)
        {
            // Limits the loop to 3001 iterations, and the list is then left without a closing
            // Victory or Failure step. An error is logged in that case.
            if (index > maxCount)
            {
                UnityEngine.Debug.LogError("出错");
                break;
            }
            index++;
            tempBattleInfo = null;
            if (currentBattleMonster == null)
            {
                // Picks the first monster in list order whose tempHp is above 0. Monsters killed
                // during simulation have tempHp clamped to 0, so they are skipped.
                foreach (MonsterProfile profile in dilaoMonsterProfileList)
                {
                    if (profile.tempHp > 0)
                    {
                        currentBattleMonster = profile;
                        break;
                    }
                }
                if (currentBattleMonster != null)
                {
                    // A new engagement is announced with a Run step and then a MonsterCome step
                    // before its first attack step.
                    dilaoBattleStepList.Add(CreateRunStep());
                    dilaoBattleStepList.Add(CreateMonsterCome(currentBattleMonster));
                    tempBattleInfo = BuildOneBattleStep();
                }
                else
                {
                    // No monster is left alive here, so BuildOneBattleStep returns the Victory
                    // step that ends the loop.
                    tempBattleInfo = BuildOneBattleStep();
                }
            }
            else
            {
                tempBattleInfo = BuildOneBattleStep();
            }
            if (tempBattleInfo != null)
            {
                // The terminal step is appended and building stops. Death flags are not applied to
                // it.
                if (tempBattleInfo.battleType == DilaoAnimationState.Victory || tempBattleInfo.battleType == DilaoAnimationState.Failure)
                {
                    dilaoBattleStepList.Add(tempBattleInfo);
                    break;
                }
            }

            // Death flags are set only for parties of at least three heroes, and only for the
            // first three. They reflect tempHp after this step's damage.
            if (heroList.Count >= 3)
            {
                if (heroList[0].tempHp < 0.1f)
                {
                    tempBattleInfo.hero1IsDead = true;
                }
                if (heroList[1].tempHp < 0.1f)
                {
                    tempBattleInfo.hero2IsDead = true;
                }
                if (heroList[2].tempHp < 0.1f)
                {
                    tempBattleInfo.hero3IsDead = true;
                }
            }
           

            dilaoBattleStepList.Add(tempBattleInfo);
        }
       
        
    }

    /// <summary>
    /// Simulates one action by the unit with the lowest remaining cooldown, updates tempHp, and
    /// returns the resulting step. Random draws happen in a fixed order, crit roll then dodge roll,
    /// so the same seed gives the same script.
    /// </summary>
    public BattleInfo BuildOneBattleStep()
    {
        float tempMinCoolDownTime = 9999;
        HeroProfile tempHeroProfile = null;
        MonsterProfile tempMonsterProfile = null;
        BattleInfo tempBattleInfo = new BattleInfo();
        //是否暴击
        bool tempIsCrit = false;
        //是否闪避
        bool tempIsDoge = false;
        //是否英雄攻击
        bool tempIsHeroAttack = false;
        tempMonsterProfile = currentBattleMonster;
        // No engaged monster while monsters exist means all are dead, and a Victory step is
        // returned.
        if (tempMonsterProfile == null && dilaoMonsterProfileList.Count > 0)
        {
            tempBattleInfo.battleType = DilaoAnimationState.Victory;
            tempBattleInfo.waitTime = 1.0f;
            return tempBattleInfo;
        }
        foreach (HeroProfile hp in heroList)
        {
            // Picks the living hero (tempHp above 0.1) with the lowest currentCoolDown. The strict
            // comparison makes the earlier hero win a tie.
            if (hp.currentCoolDown < tempMinCoolDownTime  && hp.tempHp > 0.1f)
            {
                tempMinCoolDownTime = hp.currentCoolDown;
                tempHeroProfile = hp;
            }
        }
        //没有英雄了
        if (tempHeroProfile == null && heroList.Count > 0)
        {
            tempBattleInfo.battleType = DilaoAnimationState.Failure;
            tempBattleInfo.waitTime = 1.0f;
            return tempBattleInfo;
        }
        tempBattleInfo.targetHero = tempHeroProfile.def;
        tempBattleInfo.targetMonster = tempMonsterProfile;

        // The hero also acts on equal cooldowns. Example: hero 1.5 and monster 2.0 gives a hero
        // attack with waitTime 1.5, after which the monster has 0.5 left.
        tempIsHeroAttack = tempHeroProfile.currentCoolDown <= tempMonsterProfile.currentCoolDown;
        if (tempIsHeroAttack)
        {
            tempBattleInfo.battleType = DilaoAnimationState.HeroAttackMonster;
            tempIsCrit = CalculateAttackIsCrit(tempHeroProfile, tempMonsterProfile, true);              
            tempIsDoge = CalculateAttackIsDodge(tempHeroProfile, tempMonsterProfile, true);
            //攻击伤害
            tempBattleInfo.battleValue = CalculateAttackValue(tempHeroProfile, tempMonsterProfile, tempIsHeroAttack, tempIsCrit);
            // The step's waitTime is the actor's remaining cooldown, so playback spacing matches
            // the simulated time between actions.
            tempBattleInfo.waitTime = tempHeroProfile.currentCoolDown;
            CalculateCoolDown(tempHeroProfile);
        } 
        else
        {
            tempBattleInfo.battleType = DilaoAnimationState.MonsterAttackHero;
            tempIsCrit = CalculateAttackIsCrit(tempHeroProfile, tempMonsterProfile, false);
            tempIsDoge = CalculateAttackIsDodge(tempHeroProfile, tempMonsterProfile, false);
            //攻击伤害
            tempBattleInfo.battleValue = CalculateAttackValue(tempHeroProfile, tempMonsterProfile, tempIsHeroAttack, tempIsCrit);
            //计算 行动值
            tempBattleInfo.waitTime = tempMonsterProfile.currentCoolDown;
            // Resets the monster's cooldown and lowers every hero's cooldown by the time that
            // passed.
            CalculateCoolDown(tempMonsterProfile);
        }
        
        string duhua = string.Empty;
        //计算闪避
        if(tempIsDoge)
        {
            // Dodge takes priority over crit, and it zeroes a damage value that
            // CalculateAttackValue had already raised to at least 1.
            tempBattleInfo.specialBattleEffect = "dodge";
            //!3D问题 闪避伤害隐藏
            tempBattleInfo.battleValue = 0;
            duhua = "闪避";
        }
        else if(tempIsCrit)
        {
            tempBattleInfo.specialBattleEffect = "crit";
            duhua = "暴击";
        }
        else
        {
           
            tempBattleInfo.specialBattleEffect = "normal";
            duhua = "普通";
        }
        //英雄打怪物
        if (tempIsHeroAttack)
        {
            // A hero hit lowers the monster's tempHp. At 0 or below, tempHp is clamped and the
            // engagement is cleared, so BuildAllBattleStep moves on to the next monster.
            currentBattleMonster.tempHp -= tempBattleInfo.battleValue;
            if (currentBattleMonster.tempHp <= 0)
            {
                currentBattleMonster.tempHp = 0;
                tempBattleInfo.battleResult = "dead";
                currentBattleMonster = null;
            }
            else
            {
                tempBattleInfo.battleResult = "normal";
            }
        }
        else
        {
            // When the engaged monster already has no tempHp, the step is rewritten as a killing
            // HeroAttackMonster step, the engagement is cleared, and an error is logged.
            if (currentBattleMonster.tempHp <= 0)
            {
                tempBattleInfo.battleType = DilaoAnimationState.HeroAttackMonster;
                tempBattleInfo.battleResult = "dead";
                currentBattleMonster = null;
                UnityEngine.Debug.LogError("!@!@!@@!@!@!@!@!@!@!@!@");
            }
            else
            {
                // A monster hit lowers only the chosen hero's tempHp. A hero at 0 is skipped by
                // later target selection.
                tempHeroProfile.tempHp -= tempBattleInfo.battleValue;
                if (tempHeroProfile.tempHp <= 0)
                {
                    tempHeroProfile.tempHp = 0;
                    tempBattleInfo.battleResult = "dead";
                }
                else
                {
                    tempBattleInfo.battleResult = "normal";
                }
            }
        }
        // Attack steps take the next running number after any Run and MonsterCome steps created
        // before them.
        tempBattleInfo.index = l_BattleStepIndex;
        l_BattleStepIndex++;
        return tempBattleInfo;
    }
    
    /// <summary>
    /// Advances simulated time to the hero's action. The actor's cooldown is reset to
    /// attackCoolDown, and every other hero and the engaged monster lose the elapsed time. Example:
    /// actor 1.5, other hero 3.0 and monster 2.0 become attackCoolDown, 1.5 and 0.5.
    /// </summary>
    public void CalculateCoolDown(HeroProfile p_Hero)
    {
        if (p_Hero == null)
        {
            return;
        }
        float tempTime = p_Hero.currentCoolDown;
        foreach (HeroProfile profile in heroList)
        {
            if (profile == p_Hero)
            {
                profile.currentCoolDown = profile.attackCoolDown;
            }
            else
            {
                profile.currentCoolDown -= tempTime;
            }
        }
        if (currentBattleMonster != null)
        {
            currentBattleMonster.currentCoolDown -= tempTime;
        }
    }

    public void CalculateCoolDown(MonsterProfile p_Monster)
    {
        if (p_Monster == null)
        {
            return;
        }
        // Elapsed time is the monster's remaining cooldown. Dead heroes are lowered too, but they
        // are never chosen again.
        float tempTime = p_Monster.currentCoolDown;
        foreach (HeroProfile profile in heroList)
        {
            if (profile == null)
            {
                continue;
            }
            profile.currentCoolDown -= tempTime;
        }
        if (currentBattleMonster != null)
        {
            // Resets currentBattleMonster, which is the same object BuildOneBattleStep passes in.
            currentBattleMonster.currentCoolDown = currentBattleMonster.attackCoolDown;
        }
    }
    /// <summary>
    /// Rolls a crit for the attacking side. Hero attacks use the hero's piqi, haoyun and growth
    /// values; monster attacks use the monster's base values and monsterDef coefficients.
    /// </summary>
    public bool CalculateAttackIsCrit(HeroProfile p_Hero, MonsterProfile p_Monster, bool p_IsHeroAttackMonster)
    {
        float tempAttacker = 0f;
        float tempAttackerBaseSX = 0f;
        float tempAttackerGrow = 0f;
        float tempAttackerIkey = 0f;  
        float tempAttackerLevel = 0f;
        float tempTargetLevel = 0f;
        float tempDodge = 0f;
        // Integer Random.Range(1, 101) yields 1 to 100. It is drawn before the null check, so the
        // draw is consumed even when the method returns false.
        float tempRndValue = UnityEngine.Random.Range(1, 101);
        if (p_Hero == null || p_Monster == null)
        {
            return false;
        }
        
        if (!p_IsHeroAttackMonster)
        {
            tempAttacker = p_Monster.basePiqi;
            tempAttackerBaseSX = p_Monster.monsterDef.kPiqi;
            tempAttackerGrow = p_Monster.baseHaoyun;
            tempAttackerIkey = p_Monster.monsterDef.kHaoyun;
            tempAttackerLevel = p_Monster.level;
            tempTargetLevel = p_Hero.level;
        }
        else
        {
            tempAttacker = p_Hero.piqi;
            tempAttackerBaseSX = p_Hero.def.heroGrowInfo.growPiqi;
            tempAttackerGrow = p_Hero.haoyun;
            tempAttackerIkey = p_Hero.def.heroGrowInfo.growHaoyun;
            tempAttackerLevel = p_Hero.level;
            tempTargetLevel = p_Monster.level;
        }
        // The level term reduces to the target level times CritRate. The chance is MinCrit plus
        // the weighted stat sum divided by the weighted growth sum times CritM1, plus that level
        // term.
        tempDodge = GameSetting.MinCrit + (tempAttacker * GameSetting.PiqiToCritRate + tempAttackerGrow * GameSetting.HaoyunToCritRate) / (GameSetting.CritM1 * (tempAttackerBaseSX * GameSetting.PiqiToCritRate + tempAttackerIkey * GameSetting.HaoyunToCritRate) + (tempAttackerLevel - (tempAttackerLevel - tempTargetLevel)) * GameSetting.CritRate);
        if (tempDodge > 100)
        {
            tempDodge = 100;
        }
        
        // The chance is a percentage. A chance of 15 succeeds on rolls 1 to 15, and a chance of 0
        // or below never succeeds.
        if (tempRndValue <= tempDodge)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rolls whether the side being hit dodges. When a hero attacks, the monster's zouwei and
    /// haoyun values are used, and when a monster attacks, the hero's are used.
    /// </summary>
    public bool CalculateAttackIsDodge(HeroProfile p_Hero, MonsterProfile p_Monster, bool p_IsHeroAttackMonster)
    {
        float tempAttacker = 0f;
        float tempAttackerBaseSX = 0f;
        float tempAttackerGrow = 0f;
        float tempAttackerIkey = 0f;
        float tempAttackerLevel = 0f;
        float tempTargetLevel = 0f;
        float tempDodge = 0f;
        float tempRndValue = UnityEngine.Random.Range(1, 101);
        if (p_Hero == null || p_Monster == null)
        {
            return false;
        }

        if (p_IsHeroAttackMonster)
        {
            tempAttacker = p_Monster.baseZouwei;
            tempAttackerBaseSX = p_Monster.monsterDef.kZouwei;
            tempAttackerGrow = p_Monster.baseHaoyun;
            tempAttackerIkey = p_Monster.monsterDef.kHaoyun;
            tempAttackerLevel = p_Monster.level;
            tempTargetLevel = p_Hero.level;
        }
        else
        {
            tempAttacker = p_Hero.zouwei;
            tempAttackerBaseSX = p_Hero.def.heroGrowInfo.growZouwei;
            tempAttackerGrow = p_Hero.haoyun;
            tempAttackerIkey = p_Hero.def.heroGrowInfo.growHaoyun;
            tempAttackerLevel = p_Hero.level;
            tempTargetLevel = p_Monster.level;
        }
        // The level term reduces to tempTargetLevel, which is the attacker's level here. The
        // chance is then capped at 100 and compared with a roll from 1 to 100.
        tempDodge = GameSetting.MinFlee + (tempAttacker * GameSetting.ZouweiToFleeRate + tempAttackerGrow * GameSetting.HaoyunToFleeRate) / (GameSetting.DodgeM1 * (tempAttackerBaseSX * GameSetting.ZouweiToFleeRate + tempAttackerIkey * GameSetting.HaoyunToFleeRate) + (tempAttackerLevel - (tempAttackerLevel - tempTargetLevel)) * GameSetting.DodgeRate);
        if (tempDodge > 100)
        {
            tempDodge = 100;
        }

        if (tempRndValue <= tempDodge)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Damage is attack minus defence, rounded toward zero, with crits doubling the attack first
    /// and a floor of 1. Example: attack 85 and defence 40 give 45, or 130 on a crit.
    /// </summary>
    public int CalculateAttackValue(HeroProfile p_Hero, MonsterProfile p_Monster, bool p_HeroAttackMonster, bool p_IsCrit)
    {
        float tempAttacker = 0f;
        float tempTarget = 0f;
        int tempResult = 0;
        if (p_Hero == null || p_Monster == null)
        {
            return 0;
        }
        if (p_HeroAttackMonster)
        {
            tempAttacker = p_Hero.attack;
            tempTarget = p_Monster.defence;
        }
        else
        {
            tempAttacker = p_Monster.attack;
            tempTarget = p_Hero.defence;
        }

        //武器不足时攻防都下降
        if (targetDilaoDef != null)
        {

            float tempAttackValue = 0f;
            float tempDefenceValue = 0f;
            int tempItemLimitLevel = 0;
            // Gear penalty tiers by dungeon monster level: 30, 20, 10 and 5 set cost limits of
            // 890, 490, 310 and 110. Below level 5, the limit and rates stay 0, so no penalty
            // applies.
            if (targetDilaoDef.monsterLevel >= 30)
            {
                tempItemLimitLevel = 890;
                tempAttackValue = 0.3f;
                tempDefenceValue = 0.3f;
            }
            else if (targetDilaoDef.monsterLevel >= 20)
            {
                tempItemLimitLevel = 490;
                tempAttackValue = 0.3f;
                tempDefenceValue = 0.3f;
            }
            else if (targetDilaoDef.monsterLevel >= 10)
            {
                tempItemLimitLevel = 310;
                tempAttackValue = 0.3f;
                tempDefenceValue = 0.3f;
            }
            else if (targetDilaoDef.monsterLevel >= 5)
            {
                tempItemLimitLevel = 110;
                tempAttackValue = 0.3f;
                tempDefenceValue = 0.2f;
            }
            if (p_HeroAttackMonster && p_Hero != null)
            {
                // A hero with no weapon loses the full attack rate, and a weapon costing below the
                // tier limit loses half. Example at level 12: attack 100 becomes 70 with no weapon
                // or 85 with a cheap weapon.
                if (p_Hero.wuqi == null)
                {
                    tempAttacker -= tempAttacker * tempAttackValue;
                }
                else if (p_Hero.wuqi != null && p_Hero.wuqi.def._itemCost < tempItemLimitLevel)
                {
                    tempAttacker -= tempAttacker * tempAttackValue * 0.5f;
                }
            }
            if (!p_HeroAttackMonster && p_Hero != null)
            {
                // The same penalty applies to the hero's defence when a monster attacks, based on
                // the armor slot.
                if (p_Hero.fangju == null)
                {
                    tempTarget -= tempTarget * tempDefenceValue;
                }
                else if (p_Hero.fangju != null && p_Hero.fangju.def._itemCost < tempItemLimitLevel)
                {
                    tempTarget -= tempTarget * tempDefenceValue * 0.5f;
                }               
            }
        }

        if (p_IsCrit)
        {
            tempResult = (int)(tempAttacker * 2.0f - tempTarget);
        }
        else
        {
            tempResult = (int)(tempAttacker - tempTarget);
        }
        // Damage never drops below 1, even when defence exceeds attack.
        if (tempResult < 1)
        {
            tempResult = 1;
        }
        return tempResult;
    }
    /// <summary>
    /// Creates a Run step with a fixed one-unit wait. It uses the shared step counter.
    /// </summary>
    public BattleInfo CreateRunStep()
    {
        BattleInfo tempStep = new BattleInfo();
        tempStep.waitTime = 1.0f;
        tempStep.battleType = DilaoAnimationState.Run;
        tempStep.index = l_BattleStepIndex;
        l_BattleStepIndex++;
        return tempStep;
    }
    /// <summary>
    /// Creates a MonsterCome step for the monster about to fight, with a one-unit wait.
    /// </summary>
    public BattleInfo CreateMonsterCome(MonsterProfile p_MonsterDef)
    {
        BattleInfo tempStep = new BattleInfo();
        tempStep.battleType = DilaoAnimationState.MonsterCome;
        tempStep.targetMonster = p_MonsterDef;
        tempStep.waitTime = 1.0f;
        tempStep.index = l_BattleStepIndex;
        l_BattleStepIndex++;
        return tempStep;
    }
    #region 委外状态机 控制活动过程
    /// <summary>
    /// Creates 13 states. Only Dilao has an exit action. The machine starts in None, and
    /// StartMaoxian moves it to Ready.
    /// </summary>
    void BuildFSM()
    {
        fsm = new FSM<EnumType.DilaoMaoxianState>();

        FSMState<EnumType.DilaoMaoxianState> st_None =
                fsm.CreateState(EnumType.DilaoMaoxianState.None, null, null, null);
        st_None.onEnterAction = IsMaoxianStateNoneEnter;

        FSMState<EnumType.DilaoMaoxianState> st_Ready =
                fsm.CreateState(EnumType.DilaoMaoxianState.Ready, null, null, null);
        st_Ready.onEnterAction = IsMaoxianStateReadyEnter;
        st_Ready.onUpdateAction = IsMaoxianStateReadyUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_Start =
                fsm.CreateState(EnumType.DilaoMaoxianState.Start, null, null, null);
        st_Start.onEnterAction = IsMaoxianStateStartEnter;
        st_Start.onUpdateAction = IsMaoxianStateStartUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_Dilao =
                fsm.CreateState(EnumType.DilaoMaoxianState.Dilao, null, null, null);
        st_Dilao.onEnterAction = IsMaoxianStateDilaoEnter;
        st_Dilao.onUpdateAction = IsMaoxianStateDilaoUpdate;
        st_Dilao.onExitAction = IsMaoxianStateDilaoExit;

        FSMState<EnumType.DilaoMaoxianState> st_FailureBouns =
                fsm.CreateState(EnumType.DilaoMaoxianState.FailureBouns, null, null, null);
        st_FailureBouns.onEnterAction = IsMaoxianStateFailureBounsEnter;
        st_FailureBouns.onUpdateAction = IsMaoxianStateFailureBounsUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_FailureBack =
               fsm.CreateState(EnumType.DilaoMaoxianState.FailureBack, null, null, null);
        st_FailureBack.onEnterAction = IsMaoxianStateFailureBackEnter;
        st_FailureBack.onUpdateAction = IsMaoxianStateFailureBackUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_FailureBackStart =
               fsm.CreateState(EnumType.DilaoMaoxianState.FailureBackStart, null, null, null);
        st_FailureBackStart.onEnterAction = IsMaoxianStateFailureBackStartEnter;
        st_FailureBackStart.onUpdateAction = IsMaoxianStateFailureBackStartUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_WaitStandPointEmpty =
                fsm.CreateState(EnumType.DilaoMaoxianState.WaitStandPointEmpty, null, null, null);
        st_WaitStandPointEmpty.onEnterAction = IsMaoxianStateWaitStandPointEmptyEnter;
        st_WaitStandPointEmpty.onUpdateAction = IsMaoxianStateWaitStandPointEmptyUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_Back =
                fsm.CreateState(EnumType.DilaoMaoxianState.Back, null, null, null);
        st_Back.onEnterAction = IsMaoxianStateBackEnter;
        st_Back.onUpdateAction = IsMaoxianStateBackUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_FanhuiWaitPoint =
                fsm.CreateState(EnumType.DilaoMaoxianState.FanhuiWaitPoint, null, null, null);
        st_FanhuiWaitPoint.onEnterAction = IsMaoxianStateFanhuiWaitPointEnter;
        st_FanhuiWaitPoint.onUpdateAction = IsMaoxianStateFanhuiWaitPointUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_WaitBouns =
                fsm.CreateState(EnumType.DilaoMaoxianState.WaitBouns, null, null, null);
        st_WaitBouns.onEnterAction = IsMaoxianStateWaitBounsEnter;
        st_WaitBouns.onUpdateAction = IsMaoxianStateWaitBounsUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_GoSleep =
                fsm.CreateState(EnumType.DilaoMaoxianState.GoSleep, null, null, null);
        st_GoSleep.onEnterAction = IsMaoxianStateGoSleepEnter;
        st_GoSleep.onUpdateAction = IsMaoxianStateGoSleepUpdate;

        FSMState<EnumType.DilaoMaoxianState> st_WaitSleepReady =
                fsm.CreateState(EnumType.DilaoMaoxianState.WaitSleepReady, null, null, null);
        st_WaitSleepReady.onEnterAction = IsMaoxianStateWaitSleepReadyEnter;
        st_WaitSleepReady.onUpdateAction = IsMaoxianStateWaitSleepReadyUpdate;
        fsm.Start(EnumType.DilaoMaoxianState.None);
    }

    #region none
    void IsMaoxianStateNoneEnter()
    {
    }
    #endregion 
    #region ready
    /// <summary>
    /// Records the first departure deadline one interval ahead and restarts the dispatch from the
    /// first hero.
    /// </summary>
    void IsMaoxianStateReadyEnter()
    {
        maoxianState = "ready";
        intervalWaitTime = Time.time + heroIntervalTime;
        chufaIndex = 0;

    }
    /// <summary>
    /// Every heroIntervalTime, sends the hero at chufaIndex and stops. Three heroes go on ticks 1,
    /// 2 and 3. On tick 3, the last index jumps to Start and saves before that hero is sent.
    /// </summary>
    void IsMaoxianStateReadyUpdate()
    {
        if (Time.time > intervalWaitTime)
        {
            intervalWaitTime = Time.time + heroIntervalTime;
            l_StartTime = GameSetting.GetSystemTime();


            // These timing and loot fields are rewritten on every tick. The values from the final
            // tick remain.
            needWaitTime = targetDilaoDef.completeNeedTime;
            getItemTime = targetDilaoDef.completeNeedTime / targetDilaoDef.newBounsItemCount;
            nextGetItemTime = needWaitTime - getItemTime;

            m_DilaoUIInfoIsTiggerSkill = false;
            if (maoxianGetItemInfoList == null)
            {
                maoxianGetItemInfoList = new List<ItemInfo>();
            }
            maoxianGetItemInfoList.Clear();
            if (heroList == null)
            {
                return;
            }
            for (int i = 0; i < heroList.Count; i++)
            {
                // On the last index, the state jump and saves happen on the same tick that the
                // last hero leaves. A single hero therefore leaves and triggers Start on the first
                // tick.
                if (i == heroList.Count - 1)
                {
                    maoxianState = "start";
                    fsm.Jump(EnumType.DilaoMaoxianState.Start);
                    foreach (HeroProfile profile in heroList)
                    {
                        SaveLoadData.DilaoMaoxianSaveData(profile);
                    }
                    SaveLoadData.DilaoMaoxianInfoSaveData(this);
                }
                if (i == chufaIndex)
                {
                    chufaIndex++;
                    MineBotAI tempBotAI = GameSetting.gameManager.GetBotByHeroPorille(heroList[i]);
                    // A hero without a bot is skipped after chufaIndex has advanced, so continue
                    // lands on the next index and sends that hero in the same tick.
                    if (tempBotAI == null)
                    {
                        continue;
                    }
                    tempBotAI.SetTargetDilao(targetDilaoDef);
                    tempBotAI.maoxianIndex = i;
                    tempBotAI.gameObject.SetActive(true);
                    tempBotAI.heroRoot.SetActive(true);
                    tempBotAI.ChangeAIState("fsm_dilaoChufa");
                    tempBotAI.heroProfile.CheckTiggerBattleSkill();
                    tempBotAI.fsm.Jump(EnumType.HeroFsmState.DilaoChufa);
                    break;
                }
            }
        }
    }
    #endregion 
    #region start
    void IsMaoxianStateStartEnter()
    {
    }
    /// <summary>
    /// Waits until heroIsReadyCount reaches the party size before the battle starts.
    /// </summary>
    void IsMaoxianStateStartUpdate()
    {
        if (heroList == null)
        {
            return;
        }
        if (heroIsReadyCount >= heroList.Count)
        {
            maoxianState = "dilao";
            fsm.Jump(EnumType.DilaoMaoxianState.Dilao);
        }
    }
    #endregion 
    #region dilao
    /// <summary>
    /// ResetBattleInfo must come before BuildAllBattleStep, because it restores hp, builds the
    /// monster list and fixes the seed. Clearing dilaoNeedWaitTime to -1 makes the update set a new
    /// deadline before anything runs.
    /// </summary>
    void IsMaoxianStateDilaoEnter()
    {      
        ResetBattleInfo();
        BuildAllBattleStep();      
        dilaoNeedWaitTime = -1;
        canUsePlusTime = 0.0d;
        plusTime = 0;
    }
    void IsMaoxianStateDilaoExit()
    {
        battleStepIndex = 0;
        // Clearing the seed makes the next battle draw fresh monsters. Clearing the index restarts
        // playback from 0.
        monsterListRandomSeed = 0;     
    }
    /// <summary>
    /// 强制委外深渊进入结束状态
    /// </summary>
    public void SkipBattle()
    {
        // Runs only the last step, which closes a normally built list with Victory or Failure, so
        // rewards or failure are settled without replaying the attacks before it.
        if(dilaoBattleStepList == null)
        {
            return;
        }
        RunBattleStep(dilaoBattleStepList[dilaoBattleStepList.Count - 1], true);
    }
    void IsMaoxianStateDilaoUpdate()
    {
        // Pressing X logs every step type in the script.
        if (Input.GetKeyDown(KeyCode.X))
        {
            foreach (BattleInfo info in dilaoBattleStepList)
            {

                UnityEngine.Debug.LogError("123:"   + info.battleType);
            }
        }
        if (targetBattleInfo == null)
        {
            // Running past the end of the script only logs and waits. The state changes after the
            // last step come from RunBattleStep.
            if (battleStepIndex >= dilaoBattleStepList.Count)
            {
                UnityEngine.Debug.LogError("出错 i :" + battleStepIndex + " c:" + dilaoBattleStepList.Count);
                return;
            }
           
            targetBattleInfo = dilaoBattleStepList[battleStepIndex];
            if (targetBattleInfo == null)
            {
                return;
            }
            
            // While more than 1 unit is banked, the step becomes due at once and its waitTime is
            // paid from the bank. Otherwise it becomes due waitTime from now.
            if (canUsePlusTime > 1)
            {
                dilaoNeedWaitTime = GameSetting.GetSystemTimeDouble();
                canUsePlusTime -= targetBattleInfo.waitTime;
             
            }
            else
            {
                dilaoNeedWaitTime = GameSetting.GetSystemTimeDouble() + targetBattleInfo.waitTime;
            }

            throughTime = 0;
         
        }
        #region 战斗状态更新 控制战斗时间过度 以及显示战斗过程

        onguiLock = false;
       
        // On-panel playback requires the open dungeon panel to show this same dungeon and, for
        // YEWAI dungeons, one of this party's heroes in its animation slots.
        if (GameSetting.uiManager.IsShowDilaoInfo() && GameSetting.uiManager.dilaoInfoUI != null 
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo != null 
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef != null
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef.id == targetDilaoDef.id
            //视野判断
            && CheckYewaiDilao(this)
            )
        {
            // Steps run only when a deadline is set and the panel's animation manager is idle in
            // Ready, so animations never overlap.
            if (dilaoNeedWaitTime > 0   && GameSetting.uiManager.dilaoInfoUI.dilaoAnimManager.fsm.currentStateID  ==  DilaoAnimationState.Ready)
             {
                // When resuming from a hold, the deadline is re-based to now plus the saved
                // remaining time.
                if(isYanchu)
                {
                    isYanchu = false;
                    dilaoNeedWaitTime = GameSetting.GetSystemTimeDouble() + yanchuSaveTime;
                }
                if (GameSetting.GetSystemTimeDouble() > dilaoNeedWaitTime )
                {
                    // Runs the step with animation, saves the party and this object, and clears
                    // the pending step so the next frame fetches the next one.
                    RunBattleStep(targetBattleInfo, false);
                    throughTime = 0;
                    foreach (HeroProfile profile in heroList)
                    {
                        SaveLoadData.DilaoMaoxianSaveData(profile);
                    }
                    SaveLoadData.DilaoMaoxianInfoSaveData(this);
                    targetBattleInfo = null;
                }              
            }
            else
            {
                if(!isYanchu)
                {
                    // On the first held frame, the remaining wait is stored with a cap of 5.
                    // Example: 8 left is stored as 5.
                    isYanchu = true;
                    yanchuSaveTime = dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble();
                    if (yanchuSaveTime > 5.0d)
                    {
                        yanchuSaveTime = 5.0d;
                    }
                }
                // While held, the deadline moves forward by half of each frame's deltaTime.
                dilaoNeedWaitTime += Time.deltaTime * 0.5f;
            }
        }
        //下次是 动画状态已成功完全监控 但还是系统没有强行适用时间过度取消战斗步骤
        else if (dilaoNeedWaitTime > 0 && !GameSetting.uiManager.IsShowDilaoInfo() )
        {
            isYanchu = false;
            throughTime += Time.deltaTime * 0.5f;

            if (GameSetting.GetSystemTimeDouble() > dilaoNeedWaitTime )
            {
                //20秒间隔算是在线时间
                if (((GameSetting.GetSystemTimeDouble() - beforeDilaoTime) > 20.0d) && (beforeDilaoTime > 100000.0d))
                {
                    canUsePlusTime += GameSetting.GetSystemTimeDouble() - beforeDilaoTime;
                }
                beforeDilaoTime = GameSetting.GetSystemTimeDouble();
                RunBattleStep(targetBattleInfo, true);
                throughTime = 0;
                foreach (HeroProfile profile in heroList)
                {
                    SaveLoadData.DilaoMaoxianSaveData(profile);
                }
                SaveLoadData.DilaoMaoxianInfoSaveData(this);
                targetBattleInfo = null;
            }
            
            // With the panel closed, this dungeon's on-screen entry is removed every frame.
            if (targetDilaoDef != null)
            {
                GameSetting.uiManager.RemoveOnguiDict(targetDilaoDef.name); 
            }

        }
        else
        {
            if (targetDilaoDef != null)
            {
                GameSetting.uiManager.RemoveOnguiDict(targetDilaoDef.name);
            }
            // Here the panel shows another dungeon, none of this party is visible, or no deadline
            // is set. No step runs, and only throughTime accumulates at full deltaTime.
            isYanchu = false;
            //强制过关时间累计
            throughTime += Time.deltaTime;
        }


        #endregion
    }
    /// <summary>
    /// 委外深渊视野判断
    /// </summary>
    /// <param name="p_DilaoMaoxian"></param>
    /// <returns></returns>
    private bool CheckYewaiDilao(DilaoMaoxianInfo p_DilaoMaoxian)
    {
        // Non-YEWAI dungeons, missing data and a missing panel all count as visible.
        if (p_DilaoMaoxian == null || p_DilaoMaoxian.heroList == null || p_DilaoMaoxian.targetDilaoDef.dilaoType != EnumType.DilaoType.YEWAI)
        {
            return true;
        }
        DilaoInfoUI tempUI = GameSetting.uiManager.dilaoInfoUI;
        if (tempUI == null)
        {
            return true;
        }
        // Returns true as soon as any party hero's def.id matches the hero in any of the panel's
        // three animation slots.
        foreach (HeroProfile profile in p_DilaoMaoxian.heroList)
        {
            if (tempUI.heroAnim1 != null && tempUI.heroAnim1.heroDef != null && tempUI.heroAnim1.heroDef.id == profile.def.id)
            {
                return true;
            }
            else if (tempUI.heroAnim2 != null && tempUI.heroAnim2.heroDef != null && tempUI.heroAnim2.heroDef.id == profile.def.id)
            {
                return true;
            }
            else if (tempUI.heroAnim3 != null && tempUI.heroAnim3.heroDef != null && tempUI.heroAnim3.heroDef.id == profile.def.id)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 跳跃战斗步骤
    /// </summary>
    /// <param name="p_JumpIndex"></param>
    public void JumpBattleStep(int p_JumpIndex)
    {
        int tempIndex = 0;
        while (true)
        {
            // Only moves forward. It silently runs steps until battleStepIndex reaches the target,
            // and stops with an error when the target is beyond the last step or after 3001
            // passes.
            if (tempIndex > maxCount || p_JumpIndex > dilaoBattleStepList.Count - 1)
            {
                UnityEngine.Debug.LogError("战斗跳跃错误");
                break;
            }
            tempIndex++;
            if (battleStepIndex != p_JumpIndex)
            {
                RunBattleStep(dilaoBattleStepList[battleStepIndex], true);
            }
            else
            {
                break;
            }
        }

    }
    /// <summary>
    /// 计算战斗过程 传入委外深渊运行过的时长
    /// </summary>
    /// <param name="p_ThroughTime"></param>
    public void ThroughBattleStep(double p_ThroughTime)
    { 
        // Spends the given elapsed time on steps silently.
        int tempIndex = 0;
        BattleInfo tempInfo = null;
        if (dilaoBattleStepList == null)
        {
            return;
        }
        while (true)
        {
            // Stops before the final step, so a Victory or Failure step is never run from here.
            // The loop is also capped at 1001 passes.
            if (tempIndex > 1000 || battleStepIndex >= dilaoBattleStepList.Count - 1 || p_ThroughTime <= 0)
            {
                break;
            }
            tempIndex++;
            tempInfo = dilaoBattleStepList[battleStepIndex];
            // Only steps whose waitTime is strictly below the remaining time run. Example: 2.5
            // with waits of 1.0 each runs two steps, and the third stops at 0.5.
            if (p_ThroughTime > tempInfo.waitTime)
            {
                p_ThroughTime -= tempInfo.waitTime;
                RunBattleStep(tempInfo, true);
            }
            else
            {
                p_ThroughTime = 0;
                break;
            }
        }
    }
    /// <summary>
    /// 执行一个战斗逻辑步骤
    /// </summary>
    /// <param name="p_BattleStep"></param>
    /// <param name="p_IsStaticMode"></param>
    private void RunBattleStep(BattleInfo p_BattleStep, bool p_IsStaticMode)
    {
        // The cursor position is read before it advances. It is used at the end to choose the
        // monster shown.
        int tempIndex = battleStepIndex;
        
        // Animation is triggered only in live mode. Static mode only changes data.
        if (!p_IsStaticMode)
        {
            GameSetting.uiManager.dilaoInfoUI.dilaoAnimManager.TriggerAnimEvent(p_BattleStep);
        }
        battleStepIndex++;
        if (p_BattleStep.battleType == DilaoAnimationState.HeroAttackMonster)
        {
            // Monster damage goes to persistent hp, matched by battleListIndex to the monster the
            // simulation hit. Monster hp is not clamped at 0.
            foreach (MonsterProfile profile in dilaoMonsterProfileList)
            {
                if (profile == null)
                {
                    continue;
                }
                if (profile.battleListIndex == p_BattleStep.targetMonster.battleListIndex)
                {
                    profile.hp -= p_BattleStep.battleValue;
                    break;
                }
            }
        }
        else if (p_BattleStep.battleType == DilaoAnimationState.MonsterAttackHero)
        {
            foreach (HeroProfile profile in heroList)
            {
                if (profile == null)
                {
                    continue;
                }
                // Hero damage is matched by def.id and clamped at 0.
                if (profile.def.id == p_BattleStep.targetHero.id)
                {
                    profile.hp -= p_BattleStep.battleValue;
                    if (profile.hp < 0)
                    {
                        profile.hp = 0;
                    }
                    break;
                }
            }
        }
        else if (p_BattleStep.battleType == DilaoAnimationState.Victory)
        {
            // Victory rates the run, then either heads to a free stand point or waits for one,
            // then checks the tutorial hint.
            NewCalculateMaoxianAssess();
            CheckGoWaitBouns(this);
            CheckTipText();
        }
        else if (p_BattleStep.battleType == DilaoAnimationState.Failure)
        {
            // Failure rates the run, then starts the failure flow.
            NewCalculateMaoxianAssess();
            MaoxianFailure();
        }

        // The executing monster comes from the step at the pre-increment cursor. For SkipBattle,
        // this differs from the step that was actually run.
        if (dilaoBattleStepList[tempIndex].targetMonster != null)
        {
            GameSetting.uiManager.dilaoInfoUI.dilaoAnimManager.executeMonster = dilaoBattleStepList[tempIndex].targetMonster;
        }
        p_BattleStep = null;
    }
    /// <summary>
    /// 新手教程提示文本指示
    /// </summary>
    private void CheckTipText()
    {
        // Requires both tutorial event entries, 10004 and 10005, to be present.
        if (EventManager.eventProfileDict == null || !EventManager.eventProfileDict.ContainsKey(10004) || !EventManager.eventProfileDict.ContainsKey(10005))
        {
            return;
        }
        // The hint is stored only while the first event is complete and the second is not.
        if (EventManager.eventProfileDict[10004].isComplete && !EventManager.eventProfileDict[10005].isComplete)
        {
            PlayerPrefs.SetString(EventUIPanel.SAVEKEY_QUESTINFO, "goToTieJiangQuestInfo");
        }
    }
    /// <summary>
    /// 委外失败
    /// </summary>
    private void MaoxianFailure()
    {
        if (targetDilaoDef == null)
        {
            return;
        }
        // The panel's button text is restored only when the panel is showing this dungeon.
        if (GameSetting.uiManager.IsShowDilaoInfo() && GameSetting.uiManager.dilaoInfoUI != null
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo != null
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef != null
          && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef.id == targetDilaoDef.id)
        {
            GameSetting.uiManager.dilaoInfoUI.maoxianButtonLabel.text = DilaoInfoUI.DILAOBUTTON_TEXT;
        }
        MineBotAI tempAI = null;
        // For YEWAI dungeons, each party bot gets the fail animation state. A hero without a bot
        // is only logged.
        if (targetDilaoDef.dilaoType == EnumType.DilaoType.YEWAI)
        {
            foreach (HeroProfile profile in heroList)
            {
                tempAI = GameSetting.gameManager.GetBotByHeroPorille(profile);
                if (tempAI != null)
                {
                    tempAI.tanxianAnimState = "fail";
                }
                else
                {
                    UnityEngine.Debug.LogError("冒险逻辑出错");
                }

            }
        }
        
        string temp = LanguageConfig.GetLanguageDefText("tanchuTipMaoxianShibai");
        string tempTuijian = LanguageConfig.GetLanguageDefText("tanchuDilaoTuiJianLevel");
        int tempValue = targetDilaoDef.difficultyValue;
        GameSetting.uiManager.ShowHideMessageButton("yewai", true, true, (targetDilaoDef.showName + temp));
        // The popup adds the dungeon's difficultyValue after the recommendation text.
        GameSetting.uiManager.TanChuTip(targetDilaoDef.showName + temp + "\n" + tempTuijian  + tempValue, "normal", false);
        // failureCount is raised once per failed run before the state changes.
        targetDilaoDef.failureCount++;
        maoxianState = "bouns";
        fsm.Jump(EnumType.DilaoMaoxianState.FailureBouns);
       
    }
    void IsMaoxianStateFailureBounsEnter()
    {
        l_CompleteMark = true;
    }
    void IsMaoxianStateFailureBounsUpdate()
    {
        // Runs once, and only after questMarkManager exists. For non-YEWAI dungeons, the click
        // logic is marked complete with true.
        if (l_CompleteMark && GameSetting.uiManager.questMarkManager != null)
        {
            l_CompleteMark = false;
            if (targetDilaoDef.dilaoType != EnumType.DilaoType.YEWAI)
            {
                //失败就立刻开启换挑战
                DilaoClickLogic tempLogic = GameSetting.gameManager.yewaiManager.GetDilaoClickLogic(targetDilaoDef.id);
                if (tempLogic != null)
                {
                    tempLogic.SetComplete(true);
                }
            }
        }
    }
    void IsMaoxianStateFailureBackEnter()
    {
        // The first returning hero leaves one interval after entry.
        intervalWaitTime = Time.time + heroIntervalTime;
    }
    /// <summary>
    /// Same staggered pattern as the Ready update, with heroes sent to the village point. The last
    /// index closes dungeon UI and saves each hero as sleeping.
    /// </summary>
    void IsMaoxianStateFailureBackUpdate()
    {
        if (Time.time > intervalWaitTime)
        {
            intervalWaitTime = Time.time + heroIntervalTime;
            for (int i = 0; i < heroList.Count; i++)
            {
                if (i == heroList.Count - 1)
                {
                    maoxianState = "backStart";
                    fsm.Jump(EnumType.DilaoMaoxianState.FailureBackStart);
                    DilaoInfoUI.CheckNeedCloseRandomDilao(targetDilaoDef.id);
                    // Returns from the UI only when the dungeon info panel is the open first-level
                    // UI.
                    if (GameSetting.uiManager.m_OneLevelUI != null && GameSetting.uiManager.m_OneLevelUI.name == "DilaoInfoPanel")
                    {
                        GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
                    }
                    foreach (HeroProfile profile in heroList)
                    {
                        SaveLoadData.HeroHotelSleepSaveData(profile);
                    }
                    SaveLoadData.DilaoMaoxianInfoSaveData(this);
                }
                if (i == chufaIndex)
                {
                    chufaIndex++;
                    MineBotAI tempBotAI = GameSetting.gameManager.GetBotByHeroPorille(heroList[i]);
                
                    tempBotAI.gameObject.SetActive(true);
                    tempBotAI.heroRoot.SetActive(true);
                    tempBotAI.maoxianIndex = i;
                    tempBotAI.SetTargetPos(GameSetting.gameManager.yewaiManager.m_VillagePoint.position, "fsm_dilaoBack");
                    tempBotAI.heroAnimState = 2;
                    break;
                }
            }
        }
    }
    void IsMaoxianStateFailureBackStartEnter()
    {
    }
    void IsMaoxianStateFailureBackStartUpdate()
    {
        // Once all heroes are back, the run is torn down. Non-YEWAI click logic is reset, the
        // object is removed from the update list, and the party is cleared.
        if (heroIsReadyCount >= heroList.Count)
        { 
            // heroIsReadyCount is zeroed both before and after the cleanup.
            heroIsReadyCount = 0;
            if (targetDilaoDef.dilaoType != EnumType.DilaoType.YEWAI)
            {
                //失败就立刻开启换挑战
                DilaoClickLogic tempLogic = GameSetting.gameManager.yewaiManager.GetDilaoClickLogic(targetDilaoDef.id);
                if (tempLogic != null)
                {
                    tempLogic.SetComplete(false);
                }
               
            }

            maoxianState = "none";
            fsm.Jump(EnumType.DilaoMaoxianState.None);
            GameSetting.gameManager.RemoveUpdateMaoxianInfo(this);
            heroList.Clear();
            heroIsReadyCount = 0;
            bounsState = String.Empty;
        }
    }
    void IsMaoxianStateWaitStandPointEmptyEnter()
    {
        // Checks for a free stand point every 5 seconds.
        intervalWaitTime = Time.time + 5f;
    }
    void IsMaoxianStateWaitStandPointEmptyUpdate()
    {
        if (Time.time > intervalWaitTime)
        {
            intervalWaitTime = Time.time + 5f;
            // CheckGoWaitBouns either repeats this wait or jumps to Back.
            CheckGoWaitBouns(this);
        }
    }
    void IsMaoxianStateBackEnter()
    {
    }
    void IsMaoxianStateBackUpdate()
    {
        if (heroList == null)
        {
            return;
        }
        // Because of this per-frame reset, counting for FanhuiWaitPoint begins from 0 after the
        // jump.
        heroIsReadyCount = 0;
        if (Time.time > intervalWaitTime)
        {
            intervalWaitTime = Time.time + heroIntervalTime;
            for (int i = 0; i < heroList.Count; i++)
            {
                // On the last index, loot is rolled before the completion logic applies skill
                // changes to it, and the popup shows the rating text.
                if (i == heroList.Count - 1)
                {
                    maoxianState = "fanhuiWaitPoint";
                    fsm.Jump(EnumType.DilaoMaoxianState.FanhuiWaitPoint);
                    DilaoCalculateGetItem();
                    DilaoCompleteLogic();
                    //委外深渊任务判断
                    string temp = string.Empty;
                    if (bounsState == "perfect")
                    {
                        temp = LanguageConfig.GetLanguageDefText("tanchuMaoxianPerfect");
                    }
                    else if (bounsState == "success")
                    {
                        temp = LanguageConfig.GetLanguageDefText("tanchuMaoxianSuccess");
                    }
                    else
                    {
                        temp = LanguageConfig.GetLanguageDefText("tanchuMaoxianFailure");
                    }
                    string temp2 = LanguageConfig.GetLanguageDefText("tanxianJieguo1");
                    GameSetting.uiManager.TanChuTip(targetDilaoDef.showName + temp2 + temp, "normal", false);
                   
                    MineBotAI l_BotAI = null;
                    StandPointInfo l_WaitSakura = null;
                    bool l_IsSakuraNull = false;
                    // If any bot has no wait point, every bot is moved to one empty stand point,
                    // or to m_ChairPoint1 when none is free.
                    foreach (HeroProfile l_Profile in heroList)
                    {
                        l_BotAI = GameSetting.gameManager.GetBotByHeroPorille(l_Profile);
                        if (l_BotAI.m_WaitBounsPoint == null)
                        {
                            l_IsSakuraNull = true;
                        }
                    }
                    //有问题的话直接选一个位置
                    if (l_IsSakuraNull)
                    {
                        UnityEngine.Debug.LogError("等待地点读取异常警告!");
                        l_WaitSakura = GameSetting.gameManager.senceManager.GetEmptyStandPoing();
                        if (l_WaitSakura == null)
                        {
                            l_WaitSakura = GameSetting.gameManager.senceManager.m_ChairPoint1;
                        }
                        foreach (HeroProfile l_Profile in heroList)
                        {
                            l_BotAI = GameSetting.gameManager.GetBotByHeroPorille(l_Profile);
                            l_BotAI.m_WaitBounsPoint = l_WaitSakura;
                            l_WaitSakura.standHeroProfile = l_BotAI.heroProfile;
                        }
                        SaveLoadData.SaveStandPointData();
                    }
                    //保存了原地待机状态 ！！~
                    foreach (HeroProfile l_Profile in heroList)
                    {
                        if (l_Profile == null)
                        {
                            continue;
                        }
                        l_BotAI = GameSetting.gameManager.GetBotByHeroPorille(l_Profile);
                        // A lone hero is saved at stand slot 1. Otherwise each hero uses the slot
                        // index CheckGoWaitBouns assigned.
                        if (heroList.Count == 1)
                        {
                            SaveLoadData.HeroWaitBounsSaveData(l_BotAI.heroProfile, l_BotAI.m_WaitBounsPoint.GetStandPos(1), l_AnimState);
                        }
                        else
                        {
                            SaveLoadData.HeroWaitBounsSaveData(l_BotAI.heroProfile, l_BotAI.m_WaitBounsPoint.GetStandPos(l_BotAI.m_WaitBounsIndex), l_AnimState);
                        }
                    }
                    SaveLoadData.DilaoMaoxianInfoSaveData(this);
                }
                // Sends the hero at chufaIndex home with the shared pose and resets its animator
                // state to 0.
                if (i == chufaIndex)
                {
                    chufaIndex++;
                    MineBotAI tempBotAI = GameSetting.gameManager.GetBotByHeroPorille(heroList[i]);
                    if (tempBotAI == null)
                    {
                        continue;
                    }
                    tempBotAI.gameObject.SetActive(true);
                    tempBotAI.hero.SetActive(true);
                    tempBotAI.maoxianIndex = i;
                    tempBotAI.m_RandomAnimIndex = l_AnimState;
                    tempBotAI.SetTargetPos(GameSetting.gameManager.yewaiManager.m_VillagePoint.position, "fsm_waitBounsBack");
                    tempBotAI.heroAnimState = 0;
                    tempBotAI.heroAnimator.SetInteger("state", tempBotAI.heroAnimState);
                    break;
                }
            }
        }
    }
    void IsMaoxianStateFanhuiWaitPointEnter()
    {
    }
    void IsMaoxianStateFanhuiWaitPointUpdate()
    {
        if (heroList == null)
        {
            return;
        }
        // Waits for every hero to arrive, then holds in WaitBouns.
        if (heroIsReadyCount >= heroList.Count)
        {
            maoxianState = "waitBouns";
            fsm.Jump(EnumType.DilaoMaoxianState.WaitBouns);
        }
    }
    void IsMaoxianStateWaitBounsEnter()
    {
    }
    /// <summary>
    /// WaitBouns has no update. The run stays here until MaoxianGoSleep or another external jump.
    /// </summary>
    void IsMaoxianStateWaitBounsUpdate()
    {

    }  
    void IsMaoxianStateGoSleepEnter()
    {
    }
    void IsMaoxianStateGoSleepUpdate()
    {
        if (heroList == null)
        {
            return;
        }
        // Staggered like the other return loops, with each tick sending one hero to sleep at the
        // hotel.
        if (Time.time > intervalWaitTime)
        {
            intervalWaitTime = Time.time + heroIntervalTime;
            for (int i = 0; i < heroList.Count; i++)
            {
                if (i == heroList.Count - 1)
                {
                    // The last index frees the stand point claimed in CheckGoWaitBouns, or logs an
                    // error when none was claimed.
                    if (m_StandPoint != null)
                    {
                        m_StandPoint.standHeroProfile = null;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("流程出错");
                    }
                    SaveLoadData.SaveStandPointData();
                    maoxianState = "waitSleepReady";
                    fsm.Jump(EnumType.DilaoMaoxianState.WaitSleepReady);
                    foreach (HeroProfile profile in heroList)
                    {
                        if(profile == null)
                        {
                            continue;
                        }
                        SaveLoadData.HeroHotelSleepSaveData(profile);
                    }
                    // These PlayerPrefs keys are scoped by the dungeon's name.
                    PlayerPrefs.SetInt("dilaoMaoxianInfoItemCount" + targetDilaoDef.name, 0);
                    PlayerPrefs.SetString("dilaoMaoxianInfoBounsState" + targetDilaoDef.name, bounsState);
                    PlayerPrefs.SetString("dilaoMaoxianInfoState" + targetDilaoDef.name, "none");
                }
                if (i == chufaIndex)
                {
                    chufaIndex++;
                    MineBotAI tempBotAI = GameSetting.gameManager.GetBotByHeroPorille(heroList[i]);
                    if (tempBotAI == null)
                    {
                        continue;
                    }
                    
                    tempBotAI.gameObject.SetActive(true);
                    tempBotAI.heroRoot.SetActive(true);
                    tempBotAI.maoxianIndex = i;
                    tempBotAI.heroFsmState = "fsm_sleepHotel";
                    tempBotAI.fsm.Jump(EnumType.HeroFsmState.SleepHotel);
                  

                    tempBotAI.heroAnimState = 0;
                    tempBotAI.SendSignalAnim(0);
                    break;
                }
            }
        }
    }
    void IsMaoxianStateWaitSleepReadyEnter()
    {
    }
    void IsMaoxianStateWaitSleepReadyUpdate()
    {
        // Same teardown as FailureBackStart, once every hero is ready.
        if (heroIsReadyCount >= heroList.Count)
        {
            heroIsReadyCount = 0;

            if (targetDilaoDef.dilaoType != EnumType.DilaoType.YEWAI)
            {
                //失败就立刻开启换挑战
                DilaoClickLogic tempLogic = GameSetting.gameManager.yewaiManager.GetDilaoClickLogic(targetDilaoDef.id);
                if (tempLogic != null)
                {
                    tempLogic.SetComplete(false);
                }

            }
            maoxianState = "none";
            fsm.Jump(EnumType.DilaoMaoxianState.None);
            GameSetting.gameManager.RemoveUpdateMaoxianInfo(this);
            heroList.Clear();
            heroIsReadyCount = 0;
            bounsState = String.Empty;
        }
    }
    #endregion 
    #endregion
    /// <summary>
    /// Must be called each frame. It is the only place the state machine's update actions run.
    /// </summary>
    public void update()
    {
        fsm.Update();
    }

    /// <summary>
    /// 检查是否者前往战利品领取
    /// </summary>
    /// <param name="p_MaoxianInfo"></param>
    public static void CheckGoWaitBouns(DilaoMaoxianInfo p_MaoxianInfo)
    {
        // Resets the dispatch cursor and tries to claim one free stand point for the whole party.
        StandPointInfo l_WaitSakura = null;
        if (p_MaoxianInfo == null)
        {
            return;
        }
        p_MaoxianInfo.chufaIndex = 0;
        //获取空闲位置
        l_WaitSakura = GameSetting.gameManager.senceManager.GetEmptyStandPoing();
        //没有空闲位置就乖乖等待
        if (l_WaitSakura == null)
        {
            // With no free point, the run waits in WaitStandPointEmpty and retries every 5
            // seconds.
            p_MaoxianInfo.maoxianState = "waitStandPointEmpty";
            p_MaoxianInfo.fsm.Jump(EnumType.DilaoMaoxianState.WaitStandPointEmpty);
            return;
        }
        p_MaoxianInfo.m_StandPoint = l_WaitSakura;
        // The point is claimed under the first hero.
        l_WaitSakura.standHeroProfile = p_MaoxianInfo.heroList[0];
        int l_StandIndex = 0;
        MineBotAI tempBotAI = null;
        //回家并且就地待机
        foreach (HeroProfile profile in p_MaoxianInfo.heroList)
        {
            if (profile == null)
            {
                continue;
            }
            tempBotAI = GameSetting.gameManager.GetBotByHeroPorille(profile);
            tempBotAI.m_WaitBounsPoint = l_WaitSakura;
            tempBotAI.m_WaitBounsIndex = l_StandIndex;
            l_StandIndex++;
        }
        p_MaoxianInfo.maoxianState = "back";
        p_MaoxianInfo.fsm.Jump(EnumType.DilaoMaoxianState.Back);
        //1 独坐  2依靠 3 搂抱
        p_MaoxianInfo.l_AnimState = UnityEngine.Random.Range(0, 3);
        
        SaveLoadData.SaveStandPointData();
    }
    /// <summary>
    /// 计算要奖励的物品
    /// </summary>
    public void DilaoCalculateGetItem()
    {
        if (targetDilaoDef == null)
        {
            return;
        }
        //塞入必须道具
        for (int i = 0; i < targetDilaoDef.newBounsItemCount; i++)
        {
            GetItemFromDropList();
        }
        float tempRate = 1f;
        if (bounsState == "perfect")
        {
            tempRate = GameSetting.DilaoBounsPerfectRate;
        }
        else if (bounsState == "success")
        {
            tempRate = GameSetting.DilaoBounsSuccessRate;
        }
        else if (bounsState == "failure")
        {
            tempRate = GameSetting.DilaoBounsFailureRate;
        }
        if (maoxianGetItemInfoList == null)
        {
            return;
        }
        //随机额外增加 或者 随机减少
        int tempRpt = (int)(maoxianGetItemInfoList.Count * tempRate) - maoxianGetItemInfoList.Count;
        if (tempRpt > 0)
        {
            for (int i = 0; i < tempRpt; i++)
            {
                RandomAddDropItem();
            }
        }
        else if (tempRpt < 0)
        {
            tempRpt *= -1;
            for (int i = 0; i < tempRpt; i++)
            {
                RandomDestroyDropItem();
            }
        }
    }
    /// <summary>
    /// 计算要掉落物品后续效果 结算
    /// </summary>
    public void DilaoCompleteLogic()
    {
        int tempSkillID = 0;
        float tempResult = 0;
        SkillDef tempSkillDef = null;
        HeroProfile tempProfile = null;
        //钩子
        if (heroList != null)
        {
            // The first hero in party order whose BounsItemChange skill triggers is the only one
            // used.
            foreach (HeroProfile l_HeroPorfile in heroList)
            {
                if (tempSkillID == 0)
                {
                    tempSkillID = l_HeroPorfile.IsTargetEffectSkill(SkillTiggerEffect.BounsItemChange, true);
                    tempProfile = l_HeroPorfile;
                }
            }
        }
        if (tempSkillID != 0)
        {

            int tempChange = 0;
            int tempRnd = 0;
            tempSkillDef = SkillConfig.GetDefinition(tempSkillID);
            tempProfile.SkillTriggerVisualEffect(tempSkillID, "bouns");
            tempResult = SkillConfig.GetDefinition(tempSkillID).CalculateSkillEffectResult();
            if (tempProfile != null && tempSkillDef != null && tempSkillDef.skillValueChangeIsPlus)
            {
              
                // Flat skills add or remove that many items, truncated toward zero.
                tempChange = (int)tempResult;
                //随机额外增加 或者 随机减少
                if (tempChange > 0)
                {
                    for (int i = 0; i < tempChange; i++)
                    {
                        RandomAddDropItem();
                    }
                }
                else if (tempChange < 0)
                {
                    tempChange *= -1;
                    for (int i = 0; i < tempChange; i++)
                    {
                        RandomDestroyDropItem();
                    }
                }
                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    UnityEngine.Debug.LogError("Debug信息 发动技能 " + SkillConfig.GetDefinition(tempSkillID).name + " 战利品增加:" + tempResult + "个");
                }
            }
            else
            {
                // Percentage skills scale by the number of distinct entries. For example, 0.5 with
                // 6 entries gives 3 additions.
                tempChange = (int)(tempResult * maoxianGetItemInfoList.Count);
                if (tempChange > 0)
                {
                    for (int i = 0; i < tempChange; i++)
                    {
                        RandomAddDropItem();
                    }
                }
                else if (tempChange < 0)
                {
                    tempChange *= -1;
                    for (int i = 0; i < tempChange; i++)
                    {
                        RandomDestroyDropItem();
                    }
                }

                if (GameSetting.uiManager.ShowDebugMessage)
                {
                    UnityEngine.Debug.LogError("Debug信息 发动技能 " + SkillConfig.GetDefinition(tempSkillID).name + " 战利品增加:" + tempResult + "%");
                }
            }
        }
        //刷新界面显示的战利品
        if (GameSetting.uiManager.dilaoInfoUI != null
            && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo != null
            && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef != null
            && GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo.targetDilaoDef.id == targetDilaoDef.id
            && CheckIsSameDilaoInfo(GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo, this)
            )
        {
            GameSetting.uiManager.dilaoInfoUI.dilaoMaoxianInfo = this;
            GameSetting.uiManager.dilaoInfoUI.CalculateBounsItem();
        }
        else
        {
            DilaoInfoUI.CalculateBounsItem(bounsState, maoxianGetItemInfoList);
        }
        //成功或者完美的话 完成数量增加
        if (bounsState == "success" || bounsState == "perfect")
        {
            targetDilaoDef.completeCount++;
            QuestPointManager.needCheckQuestInfo = true;
            GameSetting.uiManager.fubenTitleManager.ResetAllDilaoCompleteCount();
            GameSetting.uiManager.needUpdateDilao = true;
        }
    }
    /// <summary>
    /// 检查是否不同委外实例
    /// </summary>
    /// <param name="p_Maoxian1"></param>
    /// <param name="p_Maoxian2"></param>
    /// <returns></returns>
    private bool CheckIsSameDilaoInfo(DilaoMaoxianInfo p_Maoxian1, DilaoMaoxianInfo p_Maoxian2)
    {
        // Empty or missing parties never match.
        if (p_Maoxian1 == null || p_Maoxian1.heroList == null || p_Maoxian1.heroList.Count == 0 ||
            p_Maoxian2 == null || p_Maoxian2.heroList == null || p_Maoxian2.heroList.Count == 0)
        {
            return false;
        }
        bool tempHasJudge = false;
        // Every hero in the first party needs a matching heroID in the second, so the check is
        // one-directional. [A,B] vs [A,B,C] is true, and the reverse is false.
        foreach (HeroProfile profile in p_Maoxian1.heroList)
        {
            tempHasJudge = false;
            foreach (HeroProfile profile2 in p_Maoxian2.heroList)
            {
                // Any null hero makes the whole comparison false.
                if (profile == null || profile2 == null)
                {
                    return false;
                }
                if (profile.heroID == profile2.heroID)
                {
                    tempHasJudge = true;
                }
            }
            if (!tempHasJudge)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// 随机增加道具
    /// </summary>
    private void RandomAddDropItem()
    {
        if (maoxianGetItemInfoList == null || maoxianGetItemInfoList.Count == 0)
        {
            return;
        }
        // Picks a random distinct entry and adds one more of the same objectID. Entries with
        // larger counts are no more likely to be picked.
        int tempRndValue = UnityEngine.Random.Range(0, maoxianGetItemInfoList.Count);
        AddDropItem(maoxianGetItemInfoList[tempRndValue].objectID);
    }
    /// <summary>
    /// 随机减少道具
    /// </summary>
    private void RandomDestroyDropItem()
    {
        if (maoxianGetItemInfoList == null || maoxianGetItemInfoList.Count == 0)
        {
            return;
        }
        // Removes one item from a random entry and drops that entry at 0.
        int tempRndValue = UnityEngine.Random.Range(0, maoxianGetItemInfoList.Count);
        maoxianGetItemInfoList[tempRndValue].num--;
        if (maoxianGetItemInfoList[tempRndValue].num <= 0)
        {
            maoxianGetItemInfoList.Remove(maoxianGetItemInfoList[tempRndValue]);
        }
    }

    /// <summary>
    /// Increments an existing entry with the same ID, or adds a new one with num 1. Either way, an
    /// open panel is flagged to refresh its drop list.
    /// </summary>
    public void AddDropItem(int p_DropItemID)
    {
        if (maoxianGetItemInfoList == null)
        {
            maoxianGetItemInfoList = new List<ItemInfo>();
        }
        foreach (ItemInfo info in maoxianGetItemInfoList)
        {
            if (info.objectID == p_DropItemID)
            {
                info.num++;
                if (GameSetting.uiManager.dilaoInfoUI != null)
                {
                    GameSetting.uiManager.dilaoInfoUI.needUpdateDropList = true;
                }
                return;
            }
        }
        maoxianGetItemInfoList.Add(new ItemInfo(p_DropItemID, 1, false));
        if (GameSetting.uiManager.dilaoInfoUI != null)
        {
            GameSetting.uiManager.dilaoInfoUI.needUpdateDropList = true;
        }
    }
    public void GetItemFromDropList()
    {
        // A drop-list result of 0 or below is treated as no drop.
        int tempRnd = DropListConfig.RandomDropList(DropListConfig.GetDefinition(targetDilaoDef.dropListKey));
        if (tempRnd <= 0)
        {
            return;
        }
        AddDropItem(tempRnd);
    }
    /// <summary>
    /// 重置深渊信息
    /// </summary>
    public void ResetValue()
    {
        // Clearing targetDilaoDef leaves the instance without a dungeon. Most other methods here
        // read it.
        intervalWaitTime = 0f;
        maoxianState = string.Empty;
        targetDilaoDef = null;
    }
    /// <summary>
    /// 委外消息通知
    /// </summary>
    public void NoticeMaoxianMessage()
    {
        if (heroList == null || heroList.Count <= 0)
        {
            return;
        }
        // Sets only the string state. The state machine is not moved.
        maoxianState = "wait";
        if (GameSetting.uiManager.waitMaoxianMessageUI != null)
        {
            // The wait-message UI is cleared, filled with each hero's name, then started.
            GameSetting.uiManager.waitMaoxianMessageUI.YewaiClear();
        }
        foreach (HeroProfile profile in heroList)
        {
            if (GameSetting.uiManager.waitMaoxianMessageUI != null)
            {
                GameSetting.uiManager.waitMaoxianMessageUI.AddMaoxianHeroName(profile.def.heroName);
            }
        }
        if (GameSetting.uiManager.waitMaoxianMessageUI != null)
        {
            GameSetting.uiManager.waitMaoxianMessageUI.YewaiStartEffect();
        }
    }
    /// <summary>
    /// 新委外深渊 系统判断 战斗结果
    /// </summary>
    public void NewCalculateMaoxianAssess()
    {
        // Cleared first, so when no terminal step exists the result stays empty and only an error
        // is logged.
        bounsState = string.Empty;
        if (dilaoBattleStepList == null)
        {
            return;
        }
        // The last Victory or Failure step in the list decides between success and failure.
        foreach (BattleInfo battle in dilaoBattleStepList)
        {
            if (battle.battleType == DilaoAnimationState.Failure)
            {
                bounsState = "failure";
            }
            else if (battle.battleType == DilaoAnimationState.Victory)
            {
                bounsState = "success";
            }
        }
        float tempRate = 0.0f;
        float tempTiredRate = 0.0f;
        if (bounsState == "success")
        {
            int tempMaxValue = 0;
            int tempCurrentValue = 0;
            if (heroList != null)
            {
                foreach (HeroProfile profile in heroList)
                {
                    UnityEngine.Debug.LogError(profile.def.heroName + ":" + profile.tempHp + "/" + profile.maxHp);
                    tempMaxValue += profile.maxHp;
                    tempCurrentValue += profile.tempHp;
                }
            }
            // Success becomes perfect when the party keeps more than 70% of total max hp in
            // tempHp. Example: 150 of 200 is 0.75, which counts as perfect.
            if ((float)tempCurrentValue / (float)tempMaxValue > 0.7f)
            {
                bounsState = "perfect";
            }
            if (bounsState == "perfect")
            {
                tempRate = GameSetting.DilaoBounsPerfectRate;
                tempTiredRate = GameSetting.DilaoTiredPerfectRate;
            }
            else if (bounsState == "success")
            {
                tempRate = GameSetting.DilaoBounsSuccessRate;
                tempTiredRate = GameSetting.DilaoTiredSuccessRate;
            }
            if (heroList != null)
            {
                foreach (HeroProfile profile in heroList)
                {
                    if (profile == null)
                    {
                        continue;
                    }
                    float tempLevelRate = 1.0f;
                    // Heroes above level 10 get an exp factor of level times 0.075. Level 20 gives
                    // 1.5, level 11 gives 0.825, and level 10 or below uses 1.0.
                    if (profile.level > 10)
                    {
                        tempLevelRate = profile.level * 0.075f;
                    }
                    // Tiredness is set to 100 times the rate, replacing the previous value rather
                    // than adding to it.
                    profile.TiredPoint = (int)((float)100f * tempTiredRate);
                    profile.Exp += (int)(GameSetting.GetDilaoBounsExp(targetDilaoDef.monsterLevel) * tempRate * tempLevelRate * GameSetting.GetExpItemBouns());
                    profile.CheckLevelUp();
                }
            }
        }
        //无战利品
        else if (String.IsNullOrEmpty(bounsState))
        {
            UnityEngine.Debug.LogError("冒险结果计算错误");
        }
        //少部分战利品
        else if (bounsState == "failure")
        {
            tempRate = GameSetting.DilaoBounsFailureRate;
            tempTiredRate = GameSetting.DilaoTiredFailureRate;
            if (heroList != null)
            {
                foreach (HeroProfile profile in heroList)
                {
                    if (profile == null)
                    {
                        continue;
                    }
                    profile.TiredPoint = (int)((float)100f * tempTiredRate);
                    // Failure exp uses neither the level factor nor the item bonus.
                    profile.Exp += (int)(GameSetting.GetDilaoBounsExp(targetDilaoDef.monsterLevel) * tempRate);
                    profile.CheckLevelUp();
                }
            }
        }
    }
    /// <summary>
    /// 计算委外评价
    /// </summary>
    public void CalculateMaoxianAssess()
    {
        // Rates the party by attributes rather than by a simulated battle, then grants exp, sets
        // tiredness and signals bot animations.
        float tempAssess = 0;
        float tempHeroAssess = 0;
        int tempChufaType = 0;//1  fail  2 success-pefect
        //先计算最低需求值
        //判断是否发动区域技能

        if (heroList != null && heroList.Count > 0)
        {
            int tempSkillID = 0;
            SkillDef tempSkillDef = null;
            float tempSkillResult = 0f;
            float tempValue = 0f;
            bool tempIsTarget = false;
            //区域技能加成计算
            foreach (HeroProfile profile in heroList)
            {
                // Each of the six attributes is multiplied by one plus the dungeon's rate for that
                // attribute, and the total is multiplied by one plus the gear additions.
                tempHeroAssess = 0;
                #region  计算英雄加成
                //颜值加成
                tempHeroAssess += profile.yanzhi * (1 + GetAdditionRate("颜值", targetDilaoDef));
                //好运加成
                tempHeroAssess += profile.haoyun * (1 + GetAdditionRate("好运", targetDilaoDef));
                //臂力加成
                tempHeroAssess += profile.bili * (1 + GetAdditionRate("臂力", targetDilaoDef));
                //机智加成
                tempHeroAssess += profile.jizhi * (1 + GetAdditionRate("机智", targetDilaoDef));
                //走位加成
                tempHeroAssess += profile.zouwei * (1 + GetAdditionRate("走位", targetDilaoDef));
                //脾气加成
                tempHeroAssess += profile.piqi * (1 + GetAdditionRate("脾气", targetDilaoDef));
                //武装增幅
                tempHeroAssess *= 1 + CalculateHeroItemAddition(profile, targetDilaoDef);

                #endregion
                #region  技能影响值 技能加成
                // A self skill adds its result flat when skillValueChangeIsPlus is set. Otherwise
                // it multiplies the hero's value by one plus the result.
                tempSkillID = profile.IsTargetEffectSkill(SkillTiggerEffect.SelfPowerChange, true);
                if (tempSkillID != 0)
                {
                    tempSkillDef = SkillConfig.GetDefinition(tempSkillID);
                    profile.SkillTriggerVisualEffect(tempSkillID, "dilao");
                    if (tempSkillDef != null)
                    {
                        tempSkillResult = tempSkillDef.CalculateSkillEffectResult();
                    }
                    if (tempSkillDef != null && tempSkillDef.skillValueChangeIsPlus)
                    {
                        tempAssess += tempHeroAssess + tempSkillResult;
                        if (GameSetting.uiManager.ShowDebugMessage)
                        {
                            UnityEngine.Debug.LogError("Debug信息 发动技能 " + tempSkillDef.name + " 单体属性增减变化 " + tempValue + " 变化前:" + tempHeroAssess + " 变化后:" + (tempHeroAssess + tempSkillResult));
                        }
                    }
                    else
                    {
                        tempAssess += tempHeroAssess + tempHeroAssess * tempSkillResult;
                        if (GameSetting.uiManager.ShowDebugMessage)
                        {
                            UnityEngine.Debug.LogError("Debug信息 发动技能 " + tempSkillDef.name + " 单体属性百分比增减变化 " + tempValue + " 变化前:" + tempHeroAssess + " 变化后:" + (tempHeroAssess + tempHeroAssess * tempSkillResult));
                        }

                    }

                }
                else
                {
                    tempAssess += tempHeroAssess;
                }
                // For team skills, a later hero's result overwrites an earlier one, so the last
                // triggering hero decides the team bonus.
                tempSkillID = profile.IsTargetEffectSkill(SkillTiggerEffect.TeamPowerChange, true);
                if (tempSkillID != 0)
                {
                    tempSkillDef = SkillConfig.GetDefinition(tempSkillID);
                    profile.SkillTriggerVisualEffect(tempSkillID, "dilao");
                    if (tempSkillDef != null)
                    {
                        tempValue = tempSkillDef.CalculateSkillEffectResult();
                        tempIsTarget = tempSkillDef.skillValueChangeIsPlus;
                    }
                }
                #endregion
            }
            //全体平凡技能加成
            if (tempIsTarget)
            {
                if (GameSetting.uiManager.ShowDebugMessage && tempSkillID != 0)
                {
                    UnityEngine.Debug.LogError("Debug信息 发动技能 " + tempSkillDef.name + " 全体属性增减变化:" + tempValue + " 变化前:" + (tempAssess) + " 变化后:" + (tempAssess + (tempValue * heroList.Count)));
                }
                tempAssess += tempValue * heroList.Count;
            }
            else
            {
                if (GameSetting.uiManager.ShowDebugMessage && tempSkillID != 0)
                {
                    UnityEngine.Debug.LogError("Debug信息 发动技能 " + tempSkillDef.name + " 全体属性百分比增减变化:" + tempValue + " 变化前:" + (tempAssess) + " 变化后:" + (tempAssess + (tempAssess * tempValue)));
                }
                tempAssess += tempAssess * tempValue;
            }
        }

        // Thresholds are percentages of difficultyValue. If difficulty is 1000, NormalPassRate is
        // 120 and FailureRate is 80, then 1300 rates perfect, 900 success and 700 failure.
        if (tempAssess >= targetDilaoDef.difficultyValue * GameSetting.NormalPassRate * 0.01f)
        {
            bounsState = "perfect";
            tempChufaType = 2;
        }
        else if (tempAssess < targetDilaoDef.difficultyValue * GameSetting.NormalPassRate * 0.01f && tempAssess >= targetDilaoDef.difficultyValue * GameSetting.FailureRate * 0.01f)
        {
            bounsState = "success";
            tempChufaType = 2;
        }
        else if (tempAssess < targetDilaoDef.difficultyValue * GameSetting.FailureRate * 0.01f)
        {
            bounsState = "failure";
            tempChufaType = 1;
        }
        else
        {
            UnityEngine.Debug.LogError("评价计算错误！！！");
        }

        GameSetting.uiManager.TanChuTip("副本战斗力要求:" + targetDilaoDef.difficultyValue + " 英雄整体战斗力:" + tempAssess , "normal", true);
        if (heroList != null && heroList.Count > 0)
        {
            float tempRate = 0.0f;
            float tempTiredRate = 0.0f;
            if (bounsState == "perfect")
            {
                tempRate = GameSetting.DilaoBounsPerfectRate;
                tempTiredRate = GameSetting.DilaoTiredPerfectRate;
            }
            else if (bounsState == "success")
            {
                tempRate = GameSetting.DilaoBounsSuccessRate;
                tempTiredRate = GameSetting.DilaoTiredSuccessRate;
            }
            else if (bounsState == "failure")
            {
                tempRate = GameSetting.DilaoBounsFailureRate;
                tempTiredRate = GameSetting.DilaoTiredFailureRate;
            }
            foreach (HeroProfile profile in heroList)
            {
                if (profile == null)
                {
                    continue;
                }
                // Exp and tiredness come from the rating's rates. The bot signal is 1 for failure
                // and 2 for success or perfect.
                profile.Exp += (int)(GameSetting.GetDilaoBounsExp(targetDilaoDef.monsterLevel) * tempRate);
                profile.CheckLevelUp();
                profile.TiredPoint = (int)((float)100f * tempTiredRate);
                GameSetting.gameManager.GetBotByHeroPorille(profile).SendSignalAnim(tempChufaType);
            }
        }
       
    }

    public static string CalculateMaoxianAssess(DilaoDef p_DilaoDef, HeroProfile p_Hero)
    {
        // Only logs an error and returns an empty string.
        UnityEngine.Debug.LogError("废弃代码！！");
        return string.Empty;
    }

    /// <summary>
    /// Sums the dungeon's rates for the equipped weapon, armor and accessory item IDs. Empty slots
    /// add 0.
    /// </summary>
    public static float CalculateHeroItemAddition(HeroProfile p_hp, DilaoDef p_DilaoDef)
    {
        if (p_hp == null || p_DilaoDef == null)
        {
            return 0f;
        }
        float tempResult = 0f;

        if (p_hp.wuqi != null)
        {
            tempResult += GetAdditionRate(p_hp.wuqi.objectID, p_DilaoDef);
        }
        if (p_hp.fangju != null)
        {
            tempResult += GetAdditionRate(p_hp.fangju.objectID, p_DilaoDef);
        }
        if (p_hp.fuzhu != null)
        {
            tempResult += GetAdditionRate(p_hp.fuzhu.objectID, p_DilaoDef);
        }

        return tempResult;
    }
    /// <summary>
    /// Returns the rate of the first entry whose attribute name matches, or 0 when there is none.
    /// </summary>
    public static float GetAdditionRate(string p_ShuxingName, DilaoDef p_DilaoDef)
    {
        if (p_DilaoDef == null || p_DilaoDef.dilaopertyAddInfoList == null || p_DilaoDef.dilaopertyAddInfoList.Count == 0)
        {
            return 0f;
        }
        foreach (DilaoPropertyAdditionInfo info in p_DilaoDef.dilaopertyAddInfoList)
        {
            if (info.additionPropetryType == p_ShuxingName)
            {
                return info.additionRate;
            }
        }
        return 0f;
    }
    /// <summary>
    /// Same lookup as the name version, matched by item ID.
    /// </summary>
    public static float GetAdditionRate(int p_ItemID, DilaoDef p_DilaoDef)
    {
        if (p_DilaoDef == null || p_DilaoDef.dilaopertyAddInfoList == null || p_DilaoDef.dilaopertyAddInfoList.Count == 0)
        {
            return 0f;
        }
        foreach (DilaoPropertyAdditionInfo info in p_DilaoDef.dilaopertyAddInfoList)
        {
            if (info.additionItemID == p_ItemID)
            {
                return info.additionRate;
            }
        }
        return 0f;
    }
    public void StartMaoxian()
    {
        // Jumps to Ready, then registers this run in the game manager's update list once. The list
        // must already exist.
        fsm.Jump(EnumType.DilaoMaoxianState.Ready);
        if (GameSetting.gameManager.dilaoMaoxianUpdateList != null && !GameSetting.gameManager.dilaoMaoxianUpdateList.Contains(this))
        {
            GameSetting.gameManager.dilaoMaoxianUpdateList.Add(this);
        }
    }

    /// <summary>
    /// 地牢冒险回家
    /// </summary>
    public void MaoxianStartBack()
    {
        // Clears each hero's click flag for this dungeon before the failure return starts.
        if (heroList != null)
        {
            foreach (HeroProfile profile in heroList)
            {
                PlayerPrefs.SetString("ClickDilaoChangeValueEvent" + targetDilaoDef.id + profile.def.id, "none");
            }
        }

        maoxianState = "failureBack";
        fsm.Jump(EnumType.DilaoMaoxianState.FailureBack);
        // The cursor and ready count are reset after the jump. The FailureBack entry action reads
        // neither of them.
        chufaIndex = 0;
        heroIsReadyCount = 0;
    }
    /// <summary>
    ///  **地牢冒险回家睡觉
    /// </summary>
    public void MaoxianGoSleep()
    {
        // Clears each hero's click flag for this dungeon, then starts the sleep return from the
        // first hero.
        if (heroList != null)
        {
            foreach (HeroProfile profile in heroList)
            {
                PlayerPrefs.SetString("ClickDilaoChangeValueEvent" + targetDilaoDef.id + profile.def.id, "none");
            }
        }

        maoxianState = "goSleep";
        fsm.Jump(EnumType.DilaoMaoxianState.GoSleep);
        chufaIndex = 0;
        heroIsReadyCount = 0;
    }

    public void SaveLoadInitData()
    {       
        // Repeats the timing and loot setup of the Ready update without dispatching heroes,
        // leaving an empty loot list.
        intervalWaitTime = Time.time + heroIntervalTime;
        l_StartTime = GameSetting.GetSystemTime();
        needWaitTime = targetDilaoDef.completeNeedTime;
        getItemTime = targetDilaoDef.completeNeedTime/targetDilaoDef.newBounsItemCount;
        nextGetItemTime = needWaitTime - getItemTime;

        m_DilaoUIInfoIsTiggerSkill = false;
        if (maoxianGetItemInfoList == null)
        {
            maoxianGetItemInfoList = new List<ItemInfo>();
        }
        else
        {
            maoxianGetItemInfoList.Clear();
        }
    }
}
