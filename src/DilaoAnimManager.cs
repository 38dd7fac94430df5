/*
 * Runs the battle animation for a party of up to three heroes against one monster, as a state
 * machine that an outside caller ticks through the lowercase update() method. Init binds each hero
 * slot (its mover transform, X/Y position tweens, animation component and HP bar), spawns the
 * monster from a Resources prefab and starts the FSM in Init, which falls through to Ready after
 * half a second. From Ready, TriggerAnimEvent or ChangeAnim jumps to Run, MonsterCome,
 * HeroAttackMonster or MonsterAttackHero. Each of these runs a timed sequence driven by the
 * animState string and the shared absolute deadline waitTime, then jumps back to Ready. ResetAnim
 * and CheckResetCdBar rebuild the scene and cooldown bars from a saved DilaoMaoxianInfo, and
 * DilaoComplete poses the heroes for the final outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using APE;

/// <summary>
/// Hero data is kept in three parallel sets of fields (hero1*, hero2*, hero3*). Every lookup in
/// this class finds a hero's slot by comparing HeroDef ids against heroNAnim.heroDef.id, so the
/// same id placed in two slots resolves to the lower-numbered slot.
/// </summary>
public class DilaoAnimManager : MonoBehaviour {
    //初始化变量。
    private Transform hero1Pos; //第一个位置。
    /// <summary>
    /// Tween components on the slot's mover transform. Init ensures they exist through
    /// CheckHasTweenPos before fetching them, and HeroGotoAttack and HeroDodge overwrite from, to,
    /// curve and duration on every use.
    /// </summary>
    private TweenPositionX hero1TweenPosX;
    private TweenPositionY hero1TweenPosY;
    /// <summary>
    /// The slot's animation component; its heroDef.id identifies which hero occupies the slot.
    /// </summary>
    private HeroDefaultAnim hero1Anim;
    /// <summary>
    /// Created once through the UI manager in the first Init that has a profile for this hero, then
    /// reused and re-attached by later Init calls. Besides HP it holds the cooldown bar that the
    /// Ready state advances.
    /// </summary>
    private HeroMessageLogic hero1HpBar;

    private Transform hero2Pos; //第二个位置。
    private TweenPositionX hero2TweenPosX;
    private TweenPositionY hero2TweenPosY;
    private HeroDefaultAnim hero2Anim;
    private HeroMessageLogic hero2HpBar;

    private Transform hero3Pos; //第三个位置。
    private TweenPositionX hero3TweenPosX;
    private TweenPositionY hero3TweenPosY;
    private HeroDefaultAnim hero3Anim;
    private HeroMessageLogic hero3HpBar;

    private GameObject monster;                 //怪物游戏物体。
    /// <summary>
    /// Set by CreateMonsterPrefab: true when the prefab has a "hero" child, false when it has a
    /// "picture" child. Branches throughout choose monsterAnim signals for the human-type case and
    /// monsterAnimator triggers otherwise.
    /// </summary>
    private bool monsterIsHumanType;            //怪物是否有手（人形怪）。
    /// <summary>
    /// Set to null whenever a non-human monster is created, so code touching it is guarded by
    /// monsterIsHumanType or a null check.
    /// </summary>
    private HeroDefaultAnim monsterAnim;        //人形怪时使用。
    /// <summary>
    /// For a human-type monster this holds the Animator on the "hero" child; SlimeHit uses it for
    /// both monster types.
    /// </summary>
    private Animator monsterAnimator;           //史莱姆动画器。
    /// <summary>
    /// Shown by MonsterCome and ResetAnim, hidden by Init, DilaoComplete and ResetAnim outside the
    /// "dilao" state.
    /// </summary>
    [HideInInspector]
    public HeroMessageLogic monsterHpBar;       //怪物的血条。

    /// <summary>
    /// These tweens are added to the monster by CreateMonsterPrefab and must be fetched again each
    /// time a new monster is spawned. SlimeGo, MonsterGotoAttack, SlimeDodge and SlimeFly each
    /// reconfigure them before playing.
    /// </summary>
    private TweenPositionX slimeTweenPosX;      //史莱姆X方向移动
    private TweenPositionY slimeTweenPosY;      //史莱姆Y方向移动
    private TweenRotation slimeTweenRotate;    //史莱姆旋转。

    /// <summary>
    /// Duration of the SlimeGo entrance tween.
    /// </summary>
    public float slimeGoTime;                   //史莱姆说前进时间。
    public float slimeFlyTime;                  //史莱姆被打飞的时间。
    /// <summary>
    /// Used as the duration of the full -360 degree spin in SlimeFly, so a larger value spins more
    /// slowly.
    /// </summary>
    public float slimeRotatePower;              //史莱姆被打飞时旋转的速度。

    /// <summary>
    /// HeroGotoAttack and HeroDodge set the hero's resetSignalTime to half of this and
    /// waitClearSwordTime to all of it; with 0.6 that is 0.3 s and 0.6 s after the call.
    /// </summary>
    public float heroAttackAnimTime = 0.6f;     //英雄攻击时随动画移动的时间。
    /// <summary>
    /// Duration of every hero jump tween and of the monster's attack and return tweens.
    /// </summary>
    public float heroAttackMoveTime;            //从移动到攻击点用的时间。
    /// <summary>
    /// StartRunEffect uses it as the run deadline, and HeroAttackLogic as the length of the
    /// jump-back ("toReady") phase.
    /// </summary>
    public float runWaitTime = 1.0f;            //跑步的时间。
    /// <summary>
    /// Delay between entering either attack state and the attack animation starting; it covers the
    /// jump to the attack position.
    /// </summary>
    public float heroAttackRunTime = 1.0f;      //从站位到攻击点的时间。
    /// <summary>
    /// How long MonsterCome waits before moving on to Ready. If it is shorter than slimeGoTime,
    /// Ready begins while the monster is still moving in.
    /// </summary>
    public float slimeGoWaitTime = 1.0f;
    /// <summary>
    /// Length of the "attack" phase in both attack states, measured from the attack animation
    /// starting.
    /// </summary>
    public float heroAttackHitTime = 0.5f;      //攻击时间。
    /// <summary>
    /// Length of the "waitBack" phase after a hero attack. The monster attack uses a fixed 0.5 s
    /// instead.
    /// </summary>
    public float heroWaitBackTime = 0.5f;
    /// <summary>
    /// Arms stopTweenPosTime relative to the attack animation starting; when it passes, both attack
    /// updates only set the timer back to -1.
    /// </summary>
    public float attackWaitTweenTime = 0.5f;    //播动画在动画播到一部分时停止位移。

    /// <summary>
    /// Curves assigned to the hero X and Y tweens for jumps and dodges.
    /// </summary>
    public AnimationCurve heroAttackPosXCurve;
    public AnimationCurve heroAttackPosYCurve;
    /// <summary>
    /// Curves for the monster's attack, return and dodge moves.
    /// </summary>
    public AnimationCurve slimeMovePosXCurve;
    public AnimationCurve slimeMovePosYCurve;
    /// <summary>
    /// Used on both axes by SlimeGo and SlimeFly.
    /// </summary>
    public AnimationCurve slimeFlyPosCurve;
    public AnimationCurve slimeFlyRotateCurve;

    /// <summary>
    /// CreateMonsterPrefab places every new monster here, SlimeGo starts from it, and a killed
    /// monster is put back here before the state returns to Ready.
    /// </summary>
    public Transform slimeStartPoint;            //史莱姆的起点这个起点是拉返回最后的终点。
    /// <summary>
    /// Where the monster stands while fighting: end of SlimeGo, X target of the monster's return
    /// jump, and full target of its dodge return.
    /// </summary>
    public Transform slimeStopPoint;             //史莱姆的停止点。
    /// <summary>
    /// Target of SlimeFly when the monster is knocked away.
    /// </summary>
    public Transform slimeFlyPoint;              //史莱姆被打飞后转移的点。

    public Transform heroAttackPoint1;           //英雄攻击史莱姆时的位置。
    /// <summary>
    /// HeroGotoAttack uses this point for a single attack. If it is missing, HeroGotoAttack returns
    /// without moving anyone.
    /// </summary>
    public Transform heroAttackPoint2;          
    public Transform heroAttackPoint3;
    /// <summary>
    /// Only its Y is read. It replaces the Y of the hero jump targets in both directions and of the
    /// monster's attack and return targets.
    /// </summary>
    public Transform heroJumpYPoint;             //Y轴跳跃时仅做跳跃用。 
 
    /// <summary>
    /// Vector3.zero doubles as "not captured yet". Init copies the mover's localPosition only while
    /// this is zero, so the first Init fixes the home spot and later calls snap the hero back to
    /// it. A hero whose mover really sits at the origin is recaptured on every Init.
    /// </summary>
    public Vector3 hero1StandPos = Vector3.zero; //保存伙伴原始位置。
    public Vector3 hero2StandPos = Vector3.zero; 
    public Vector3 hero3StandPos = Vector3.zero;

    public GameObject slimePrefab;              //史莱姆预制件。

    [HideInInspector]
    public DilaoBackMoveLogic frontBackMoveLogic;
    [HideInInspector]
    public DilaoBackMoveLogic backMoveLogic;

    /// <summary>
    /// Built once by BuildFSM on the first Init and restarted in Init by every later Init call.
    /// </summary>
    [HideInInspector]
    public FSM<DilaoAnimationState> fsm;
    //添加战斗步骤,传给FSM。
    [HideInInspector]
    public BattleInfo currentBattleStep;                //当前战斗步骤。

    /// <summary>
    /// The hero acting in a HeroAttackMonster step, or the hero being hit in a MonsterAttackHero
    /// step. TriggerAnimEvent sets it from the battle step.
    /// </summary>
    [HideInInspector]
    public HeroDef executeTargetHero = null;            //执行战斗的英雄。
    /// <summary>
    /// Set from the battle step by TriggerAnimEvent, and overridden by Init and ResetAnim when the
    /// current info names a different target monster.
    /// </summary>
    [HideInInspector]
    public MonsterProfile executeMonster = null;        //执行战斗的怪物。
  
    /// <summary>
    /// Absolute time at which a monster attack lands: 0.7 s after the attack animation for a
    /// human-type monster, 0.2 s for the other kind. A value of -1 means not armed.
    /// </summary>
    private float l_MonsterHitHeroTime = -1;            //怪物攻击的英雄伤害触发时间。
    /// <summary>
    /// Set 0.2 s after a non-crit human-type monster attack starts; when it passes, the monster
    /// gets signal 0 back.
    /// </summary>
    private float l_AnimResetTime = -1;                 //攻击伤害发生时，从某个状态到普通状态的动画切换时间。

    private float stopTweenPosTime = -1;                //停止位移时间——播完动画_heroAttackHitTime时间后，再检测到这个时间受影响。
    /// <summary>
    /// Armed 1.5 s after a hero attack resolves; when it passes, the target hero is set back to
    /// Idle. MonsterAttackNormalUpdate disarms it when its attack phase ends.
    /// </summary>
    private float startBackMoveTime = -1;               //1.5s后，开始从上跳回最初站位。

    /// <summary>
    /// Armed 0.7 s after the hero's attack animation starts; this is when damage effects, drop text
    /// and the monster HP bar update happen.
    /// </summary>
    float hitWaitTime = -1;                             //攻击的受击时间。
    /// <summary>
    /// Armed 0.6 s after the hero attack phase ends; when it passes, the target hero returns to
    /// Idle.
    /// </summary>
    float returnEffectTime1 = -1;                       //用于回到Idle前的时间。

    /// <summary>
    /// Any negative value means not armed. Both attack states share it: after a dodge it is armed
    /// one second ahead, and when it passes the dodging side (monster or hero) tweens back.
    /// </summary>
    float dodgeReturnTime = -11;                        //闪避回到起点的时间。
    /// <summary>
    /// Absolute Time.time deadline shared by every state. Each Enter handler sets it, and the
    /// attack updates push it forward phase by phase.
    /// </summary>
    float waitTime;                                     //当前剩余等待时间。
    /// <summary>
    /// Sub-phase label. The attack states step through "toAttack", "attack", "waitBack" and
    /// "toReady". Other code writes "ready", "run", "justRun" or "go", but no state compares
    /// against those values.
    /// </summary>
    string animState;                                   //状态设置。

    void Start() {
    }

    /// <summary>
    /// Registers an enter and an update handler for each of the eight states, all on one FSM. The
    /// Victory and Failure handlers have empty bodies. Init calls this only while fsm is null, so
    /// the states are registered once.
    /// </summary>
    private void BuildFSM() {
        fsm = new FSM<DilaoAnimationState>();

        //创建待机状态。
        FSMState<DilaoAnimationState> initState = fsm.CreateState(DilaoAnimationState.Init);
        initState.onEnterAction = IsDilaoAnimInitEnter;
        initState.onUpdateAction = IsDilaoAnimInitUpdate;
        //进入战斗的自由等待状态,FSM入口。
        FSMState<DilaoAnimationState> readyState = fsm.CreateState(DilaoAnimationState.Ready);
        readyState.onEnterAction = IsDilaoAnimReadyEnter;
        readyState.onUpdateAction = IsDilaoAnimReadyUpdate;

        FSMState<DilaoAnimationState> runState = fsm.CreateState(DilaoAnimationState.Run);
        runState.onEnterAction = IsDilaoAnimRunEnter;
        runState.onUpdateAction = IsDilaoAnimRunUpdate;

        FSMState<DilaoAnimationState> monsterComeState = fsm.CreateState(DilaoAnimationState.MonsterCome);
        monsterComeState.onEnterAction = IsDilaoAnimMonsterComeEnter;
        monsterComeState.onUpdateAction = IsDilaoAnimMonsterComeUpdate;

        FSMState<DilaoAnimationState> heroNormalAttackState = fsm.CreateState(DilaoAnimationState.HeroAttackMonster);
        heroNormalAttackState.onEnterAction = IsDilaoAnimHeroAttackNoramlEnter;
        heroNormalAttackState.onUpdateAction = IsDilaoAnimHeroAttackNoramlUpdate;

        FSMState<DilaoAnimationState> monsterAttackState = fsm.CreateState(DilaoAnimationState.MonsterAttackHero);
        monsterAttackState.onEnterAction = IsDilaoAnimMonsterAttackNormalEnter;
        monsterAttackState.onUpdateAction = IsDilaoAnimMonsterAttackNormalUpdate;

        FSMState<DilaoAnimationState> victoryState = fsm.CreateState(DilaoAnimationState.Victory);
        victoryState.onEnterAction = IsDilaoAnimVictoryEnter;
        victoryState.onUpdateAction = IsDilaoAnimVictoryUpdate;

        FSMState<DilaoAnimationState> failureState = fsm.CreateState(DilaoAnimationState.Failure);
        failureState.onEnterAction = IsDilaoAnimFailureEnter;
        failureState.onUpdateAction = IsDilaoAnimFailureUpdate;
    }
    /*
     * 初始化状态。
     */
    private void IsDilaoAnimInitEnter() { }
    /*
     * 初始化状态持续时间。
     */
    private void IsDilaoAnimInitUpdate() {
        // Init sets waitTime half a second ahead, so an Init call at t=10 reaches Ready on the
        // first tick after t=10.5.
        if (Time.time > waitTime) {
            fsm.Jump(DilaoAnimationState.Ready);
        }
    }

    /*
     * 站位待机 进入。
     */
    private void IsDilaoAnimReadyEnter() {
        // Clearing the step marks that nothing is executing; TriggerAnimEvent supplies the next
        // one.
        currentBattleStep = null;
    }
    /*
     * 站位待机 阶段。
     */
    private void IsDilaoAnimReadyUpdate() {
        // updateCDLock is set true by CheckResetCdBar("dilao") and at the end of MonsterCome, and
        // false by CheckResetCdBar with any other state. While it is false the cooldown bars stay
        // frozen.
        if (updateCDLock) {
            // Bars also stay frozen when there is no current info or its isYanchu flag is set.
            if (currentMaoxianInfo == null || currentMaoxianInfo.isYanchu) {
                return;
            }
            if (hero1HpBar != null) {
                // Each bar advances by this frame's deltaTime, so cooldowns fill only while the
                // FSM sits in Ready and update() is being called.
                hero1HpBar.CalculateCDBar(Time.deltaTime);
            }
            if (hero2HpBar != null) {
                hero2HpBar.CalculateCDBar(Time.deltaTime);
            }
            if (hero3HpBar != null) {
                hero3HpBar.CalculateCDBar(Time.deltaTime);
            }
            if (monsterHpBar != null) {
                monsterHpBar.CalculateCDBar(Time.deltaTime);
            }
        }
    }
    /// <summary>
    /// Sets each present slot's cooldown bar so it fills exactly when that side next acts. Starting
    /// at p_Index it sums step waitTimes up to and including that side's next attack step, then
    /// sets the bar to maxCD minus the sum. Example: maxCD 5 with steps of wait 1 and 1.5, the
    /// second being hero1's attack, gives a sum of 2.5 and a bar of 2.5. A side that never acts
    /// again keeps its bar unchanged. A null list leaves every bar unchanged.
    /// </summary>
    public void ResetCdBar(List<BattleInfo> p_BattleInfos , int p_Index) {
        if (p_BattleInfos == null) {
            return;
        }

        float l_TotalWaitTime = 0.0f;
        if (hero1Anim != null) {
            // The running sum restarts for each slot, so every side measures from p_Index on its
            // own.
            l_TotalWaitTime = 0;
            for (int i = p_Index ; i < p_BattleInfos.Count; i++) {
                l_TotalWaitTime += p_BattleInfos[i].waitTime;
                // The step's waitTime is added before the match test, so the acting step's own
                // wait is included in the sum.
                if (p_BattleInfos[i].battleType == DilaoAnimationState.HeroAttackMonster && p_BattleInfos[i].targetHero.id == hero1Anim.heroDef.id) {
                    Debug.LogError("pos1 max:" + hero1HpBar.maxCD + " waitTime:" + l_TotalWaitTime);
                    hero1HpBar.SetCDBar(hero1HpBar.maxCD - l_TotalWaitTime, -1);
                    break;
                }
            }
        }
        if (hero2Anim != null) {
            l_TotalWaitTime = 0;
            for (int i = p_Index; i < p_BattleInfos.Count; i++) {
                l_TotalWaitTime += p_BattleInfos[i].waitTime;
                if (p_BattleInfos[i].battleType == DilaoAnimationState.HeroAttackMonster && p_BattleInfos[i].targetHero.id == hero2Anim.heroDef.id) {
                    Debug.LogError("pos2 max:" + hero2HpBar.maxCD + " waitTime:" + l_TotalWaitTime);
                    hero2HpBar.SetCDBar(hero2HpBar.maxCD - l_TotalWaitTime, -1);
                    break;
                }
            }
        }
        if (hero3Anim != null) {
            l_TotalWaitTime = 0;
            for (int i = p_Index; i < p_BattleInfos.Count; i++) {
                l_TotalWaitTime += p_BattleInfos[i].waitTime;
                if (p_BattleInfos[i].battleType == DilaoAnimationState.HeroAttackMonster && p_BattleInfos[i].targetHero.id == hero3Anim.heroDef.id) {
                    Debug.LogError("pos3 max:" + hero3HpBar.maxCD + " waitTime:" + l_TotalWaitTime);
                    hero3HpBar.SetCDBar(hero3HpBar.maxCD - l_TotalWaitTime, -1);
                    break;
                }
            }
        }
        if (monsterHpBar != null) {
            l_TotalWaitTime = 0;
            for (int i = p_Index; i < p_BattleInfos.Count; i++) {
                l_TotalWaitTime += p_BattleInfos[i].waitTime;
                // The monster matches its first MonsterAttackHero step; no id check is needed
                // because there is only one monster.
                if (p_BattleInfos[i].battleType == DilaoAnimationState.MonsterAttackHero) {
                    monsterHpBar.SetCDBar(monsterHpBar.maxCD - l_TotalWaitTime, -1);
                    break;
                }
            }
        }
    }
    /*
     * 跑进状态 进入。
     */
    private void IsDilaoAnimRunEnter() {
        // Heroes switch to Run and both background layers scroll. The 0.3 s deadline set next
        // overwrites the runWaitTime deadline from StartRunEffect, so Run lasts 0.3 s.
        StartRunEffect(true);
        frontBackMoveLogic.StartEffect();
        backMoveLogic.StartEffect();
        waitTime = Time.time + 0.3f;
    }
    /*
     * 跑进状态 阶段。
     */
    private void IsDilaoAnimRunUpdate() {
        if (Time.time > waitTime) {
            fsm.Jump(DilaoAnimationState.Ready);
        }
    }

    /*
     * 怪物出现状态 进入。
     */
    private void IsDilaoAnimMonsterComeEnter() {
        // The previous monster is destroyed before a new one is spawned, so at most one monster
        // object exists at a time.
        if (monster != null) {
            NGUITools.Destroy(monster);
        }
        // With no executeMonster the monster is built from definition "1".
        if (executeMonster == null) {
            Debug.LogError("若非DEBUG状态出现此问题需要检查");
            monster = CreateMonsterPrefab(MonsterConfig.GetDefinition("1"));
        }
        else {
            monster = CreateMonsterPrefab(executeMonster.monsterDef);
        }
        // The tween references must be fetched again because the old ones belonged to the
        // destroyed monster.
        slimeTweenPosX = monster.GetComponent<TweenPositionX>();
        slimeTweenPosY = monster.GetComponent<TweenPositionY>();
        slimeTweenPosX.animationCurve = slimeMovePosXCurve;
        slimeTweenPosY.animationCurve = slimeMovePosXCurve;
        slimeTweenRotate = monster.GetComponent<TweenRotation>();
        slimeTweenRotate.animationCurve = slimeFlyRotateCurve;

        // Plays the walk-in from slimeStartPoint to slimeStopPoint over slimeGoTime.
        SlimeGo();

        monsterHpBar.gameObject.SetActive(true);
        monsterHpBar.SetBot(monster);
        if (executeMonster != null) {
            // The monster's HP is refilled before the bar is refreshed, so a newly arrived monster
            // shows full health.
            executeMonster.hp = executeMonster.maxHp;
        }
        ResetMonsterHpBar(executeMonster);
        animState = "go";
        waitTime = Time.time + slimeGoWaitTime;
    }
    /*
     * 怪物出现状态 阶段。
     */
    private void IsDilaoAnimMonsterComeUpdate() {
        // After slimeGoWaitTime the backgrounds stop and every present figure is set to Idle.
        // Cooldown bars are then recomputed from the current info and unfrozen, and the state
        // returns to Ready.
        if (Time.time > waitTime) {
            frontBackMoveLogic.StopEffect();
            backMoveLogic.StopEffect();
            CheckHeroDeadAnim();
            if (monsterIsHumanType) {
                monsterAnim.SetAnim(DefaultAnimType.Idle);
                monsterAnim.SendSignalAnim(0, true);
            }
            if (hero1Anim != null) {
                hero1Anim.SetAnim(DefaultAnimType.Idle);
                hero1Anim.SendSignalAnim(0, true);
            }
            if (hero2Anim != null) {
                hero2Anim.SetAnim(DefaultAnimType.Idle);
                hero2Anim.SendSignalAnim(0, true);
            }
            if (hero3Anim != null) {
                hero3Anim.SetAnim(DefaultAnimType.Idle);
                hero3Anim.SendSignalAnim(0, true);
            }
            fsm.Jump(DilaoAnimationState.Ready);
            CheckResetCdBar("dilao", currentMaoxianInfo);
            updateCDLock = true;
        }
    }

    /*
     * 英雄普通攻击状态 进入。
     */
    private void IsDilaoAnimHeroAttackNoramlEnter() {
        // The acting hero's cooldown bar is emptied as its turn starts.
        CheckCdBarIsFull(executeTargetHero , null);
        // Starts the jump from the hero's current position toward heroAttackPoint2.
        HeroGotoAttack(executeTargetHero, true , true);
        frontBackMoveLogic.StopEffect();
        backMoveLogic.StopEffect();
        animState = "toAttack";
        // The attack animation itself starts in HeroAttackLogic once this deadline passes.
        waitTime = Time.time + heroAttackRunTime;
        // Drops the monster's sort order to 1 so the jumping hero draws in front of it;
        // MonsterGotoAttack raises it again to 5000.
        SetSlimeLayer(false);

        //伙伴跳起前重新给伙伴idle。
        HeroDefaultAnim l_HeroAnim = GetHeroAnimByHeroDef(executeTargetHero);
        if (l_HeroAnim != null) {
            l_HeroAnim.SetAnim(DefaultAnimType.Idle);
            l_HeroAnim.SendSignalAnim(0, true);
            // The "jump" trigger runs the jump animation alongside the position tween started
            // above.
            l_HeroAnim.heroAni.SetTrigger("jump");
            CheckHeroDeadAnim();
        }
    }
    /*
     * 英雄普通攻击时阶段。
     */
    private void IsDilaoAnimHeroAttackNoramlUpdate() {
        // All timing for the hero attack lives in HeroAttackLogic, which reads the step stored by
        // TriggerAnimEvent.
        HeroAttackLogic(currentBattleStep);
    }

    /*
     * 怪物普通攻击状态 进入。
     */
    private void IsDilaoAnimMonsterAttackNormalEnter() {
        // The monster's cooldown bar is emptied as its turn starts.
        CheckCdBarIsFull(null, executeMonster);
        // Starts the monster's jump to 60 units right of the target hero's mover, at
        // heroJumpYPoint's height.
        MonsterGotoAttack(true);
        animState = "toAttack" ;
        waitTime = Time.time + heroAttackRunTime;

        //强制更新立绘一次，防止BUG没人扶的情况出现(2014-10-07 02:12)
        CheckHeroDeadAnim();
    }
    /*
     * 怪物普通攻击时阶段。
     */
    private void IsDilaoAnimMonsterAttackNormalUpdate() {
        //带有跳动作的攻击情况。
        if (animState == "toAttack" && Time.time > waitTime) {
            // Once the jump time is over the attack starts. A human-type monster shows its sword
            // and gets the "crit" trigger or signal 6; the other kind gets its Animator's "attack"
            // trigger.
            if (monsterIsHumanType) {
                ShowHideMonsterSword(true);
                if (currentBattleStep.specialBattleEffect == "crit") {
                    monsterAnim.heroAni.SetTrigger("crit");
                }
                else if(monsterAnim != null){
                    monsterAnim.SendSignalAnim(6, false);       //伤害发生，开启特定状态的动画计时。
                    l_AnimResetTime = Time.time + 0.2f;         //动画状态重置时间为0.2f.
                }
                else {
                    // Returning here leaves animState at "toAttack", so this block is retried on
                    // every frame.
                    return;
                }
            }
            else {
                monsterAnimator.SetTrigger("attack");
            }
            animState = "attack";
            //怪物攻击人形怪和史莱姆动作时间轴不同。
            if (monsterIsHumanType) {
                // Human-type monsters land their hit 0.7 s after the animation starts, the other
                // kind 0.2 s after, to match their different animation timelines.
                l_MonsterHitHeroTime = Time.time + 0.7f;
            }
            else {
                l_MonsterHitHeroTime = Time.time + 0.2f;
            }
            // The attack phase lasts heroAttackHitTime from now.
            waitTime = Time.time + heroAttackHitTime;
            stopTweenPosTime = Time.time + attackWaitTweenTime;
        }

        //攻击伤害发生后，动画在一定时间后返回idle.
        if (l_AnimResetTime > 0 && Time.time > l_AnimResetTime) {
            // Disarmed first so the reset runs only once.
            l_AnimResetTime = -1;
            if (monsterAnim != null) { 
                monsterAnim.SendSignalAnim(0, true);
            }
        }

        //定时停止位移。
        if (stopTweenPosTime > 0 && Time.time > stopTweenPosTime) {
            //监测到位移时间。
            stopTweenPosTime = -1;
        }

        //检测到怪物攻击的伤害触发时间。
        if (l_MonsterHitHeroTime > 0 && Time.time > l_MonsterHitHeroTime) {
            // Disarmed first so the hit resolves exactly once per attack.
            l_MonsterHitHeroTime = -1;
            // On a dodge the hero hops 40 units left and 10 up over 0.3 s, plays the "huijian"
            // sound, and tweens back one second later via dodgeReturnTime.
            if (currentBattleStep.specialBattleEffect == "dodge") {
                HeroDodge(executeTargetHero, true);
                dodgeReturnTime = Time.time + 1.0f;
                GameSetting.gameManager.soundManager.AddSound("huijian", true, false, -1);
            }
            else if (currentBattleStep.specialBattleEffect == "crit") {
                // A crit plays the hero's "hit" trigger, spawns the monster's attackEffect (or
                // LightB when the monster is unknown), shows the damage number and refreshes the
                // hero's HP bar.
                if (GetHeroAnimByHeroDef(executeTargetHero) != null) {
                    GetHeroAnimByHeroDef(executeTargetHero).heroAni.SetTrigger("hit");

                    //伤害特效添加。
                    if (executeMonster != null) {
                        SkillEffectManager.AddSkillEffect(GetHeroAnimByHeroDef(executeTargetHero).gameObject,executeMonster.monsterDef.attackEffect, "ui", 0.05f, 2.5f,0.5f);
                    }
                    else {
                        SkillEffectManager.AddSkillEffect(GetHeroAnimByHeroDef(executeTargetHero).gameObject, EffectController.EffectControllerType.LightB, "ui", 0.05f, 2.5f, 0.5f);
                    }
                    GameSetting.uiManager.dropItemManager.CreateDropText(currentBattleStep.battleValue.ToString(), GetHeroAnimByHeroDef(executeTargetHero).gameObject, "battle", true,true);
                    // ResetHpBar reads the current hp from the hero's profile; battleValue is only
                    // shown as text here and is not applied to hp.
                    ResetHpBar(executeTargetHero);
                }
            }
            else {
                // A normal hit follows the same steps as a crit, but its fallback effect is
                // HitFire.
                if (GetHeroAnimByHeroDef(executeTargetHero) != null) {
                    GetHeroAnimByHeroDef(executeTargetHero).heroAni.SetTrigger("hit");
                    ResetHpBar(executeTargetHero);
                    //伤害特效添加。
                    if (executeMonster != null) {
                        SkillEffectManager.AddSkillEffect(GetHeroAnimByHeroDef(executeTargetHero).gameObject, executeMonster.monsterDef.attackEffect, "ui", 0.05f, 2.5f, 0.5f);
                    }
                    else {
                        SkillEffectManager.AddSkillEffect(GetHeroAnimByHeroDef(executeTargetHero).gameObject, EffectController.EffectControllerType.HitFire, "ui", 0.05f, 2.5f, 0.5f);
                    }
                    GameSetting.uiManager.dropItemManager.CreateDropText(currentBattleStep.battleValue.ToString(), GetHeroAnimByHeroDef(executeTargetHero).gameObject, "battle", true);
                }
            }
            
        }

        //闪避恢复计时。
        if (dodgeReturnTime > 0 && Time.time > dodgeReturnTime) {
            // HeroDodge(false) tweens from the dodge position back to the hero's stand position,
            // ten units higher.
            dodgeReturnTime = -1;
            HeroDodge(executeTargetHero,false);
        }
        // After heroAttackHitTime the monster waits a fixed 0.5 s before jumping back.
        if (animState == "attack" && Time.time > waitTime) {
            animState = "waitBack";
            waitTime = Time.time + 0.5f;
            //打完后从上方跳回来的位置需要重计时。
            startBackMoveTime = -1;
        }
        //等待到跳槽位置时间。
        if (animState == "waitBack" && Time.time > waitTime) {
            // The return jump starts and Ready follows one second later. MonsterGotoAttack(false)
            // targets slimeStopPoint's X but heroJumpYPoint's Y.
            animState = "toReady";
            waitTime = Time.time + 1;
            MonsterGotoAttack(false);
        }
        if (Time.time > waitTime && animState == "toReady") {
            fsm.Jump(DilaoAnimationState.Ready);
        }
    }

    /*
     * 胜利状态 进入。
     */
    private void IsDilaoAnimVictoryEnter() { }
    /*
     * 胜利状态 阶段。
     */
    private void IsDilaoAnimVictoryUpdate() { }
    /*
     * 失败状态 进入。
     */
    private void IsDilaoAnimFailureEnter() { }
    /*
     * 失败状态 阶段。
     */
    private void IsDilaoAnimFailureUpdate() { }

    /// <summary>
    /// Switches any present hero whose HP bar sprite fill is below 0.1 to the Daodi animation. It
    /// does nothing when no hero bar exists.
    /// </summary>
    private void CheckHeroDeadAnim() {
        if (hero1HpBar == null && hero2HpBar == null && hero3HpBar == null) {
            return;
        }
        if(hero1HpBar != null && hero1HpBar.hpBarSprite.fillAmount < 0.1f && hero1Anim != null) {
            hero1Anim.SetAnim(DefaultAnimType.Daodi);
            hero1Anim.SendSignalAnim(0, true);
        }
        if(hero2HpBar != null && hero2HpBar.hpBarSprite.fillAmount < 0.1f && hero2Anim != null) {
            hero2Anim.SetAnim(DefaultAnimType.Daodi);
            hero2Anim.SendSignalAnim(0, true);
        }
        if (hero3HpBar != null && hero3HpBar.hpBarSprite.fillAmount < 0.1f && hero3Anim != null) {
            hero3Anim.SetAnim(DefaultAnimType.Daodi);
            hero3Anim.SendSignalAnim(0, true);
        }
    }

    // Update is called once per frame
    void Update() {
        // Debug shortcuts, active only when GameManager.CheckDebug() passes: Z starts both
        // scrolling backgrounds and X stops them.
        if (Input.GetKeyDown(KeyCode.Z) && GameManager.CheckDebug()) {
            if (frontBackMoveLogic != null) {
                frontBackMoveLogic.StartEffect();
            }
            if (backMoveLogic != null) {
                backMoveLogic.StartEffect();
            }
        }
        if (Input.GetKeyDown(KeyCode.X) && GameManager.CheckDebug()) {
            if (frontBackMoveLogic != null) {
                frontBackMoveLogic.StopEffect();
            }
            if (backMoveLogic != null) {
                backMoveLogic.StopEffect();
            }
        }
    }
    private bool l_UpdateDebug = false;
    /// <summary>
    /// Unity does not call this lowercase method itself, so the owner must call it every frame to
    /// advance the FSM. Calls made before the first Init do nothing, because fsm is still null.
    /// </summary>
    public void update() {
        if (fsm != null) {
            // When enabled, logs the current state on every tick.
            if (l_UpdateDebug) {
                Debug.LogError("dilaoFsm: " + fsm.currentStateID);
            }
            fsm.Update();
        }
    }

    public void Init(HeroDefaultAnim p_Hero1, HeroDefaultAnim p_Hero2, HeroDefaultAnim p_Hero3, MonsterDef p_MonsterDef = null) {
        HeroPartsLayerLogic l_HeroPartsLayerLogic = null;
        // All hero bars are hidden first and shown again only for the slots passed in, so an empty
        // slot keeps its old bar hidden.
        if (hero1HpBar != null) {
            hero1HpBar.gameObject.SetActive(false);
        }
        if (hero2HpBar != null) {
            hero2HpBar.gameObject.SetActive(false);
        }
        if (hero3HpBar != null) {
            hero3HpBar.gameObject.SetActive(false);
        }
        if (p_Hero1 != null) {
            p_Hero1.canRunHasSword = true;
            hero1Anim = p_Hero1;
            // The mover is the hero's grandparent transform; rotation, stand position and the
            // position tweens all act on it, not on the animated object.
            hero1Pos = p_Hero1.transform.parent.parent;
            if (hero1StandPos == Vector3.zero && hero1Pos != null) {
                hero1StandPos = hero1Pos.localPosition;
            }
            if (hero1Pos != null) {
                hero1Pos.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                // Ensures the X/Y tweens exist and are disabled, so the GetComponent calls below
                // find them and no leftover tween keeps moving the hero.
                CheckHasTweenPos(hero1Pos);
                hero1TweenPosX = hero1Pos.GetComponent<TweenPositionX>();
                hero1TweenPosY = hero1Pos.GetComponent<TweenPositionY>();
            }
            l_HeroPartsLayerLogic = new HeroPartsLayerLogic();
            // Slots 1, 2 and 3 pass 3, 2 and 1 respectively to the parts layer setup.
            l_HeroPartsLayerLogic.Init(p_Hero1.transform.parent, 3, p_Hero1.heroDef);
            l_HeroPartsLayerLogic.InitLayer();
            if (hero1Pos != null) {
                // Snapping to the stand position cancels any offset left by an interrupted tween.
                hero1Pos.transform.localPosition = hero1StandPos;
            }
            HeroProfile l_HeroProfile = GameSetting.gameManager.GetHeroProfileByID(p_Hero1.heroDef.id);
            // The bar is created only on the first Init for this slot; later calls refresh its HP
            // and re-attach it to the current hero. Without a profile the bar is neither created
            // nor updated.
            if (hero1HpBar == null && l_HeroProfile != null) {
                hero1HpBar = GameSetting.uiManager.heroMessageManager.CreateHeroHpBar(p_Hero1.gameObject, l_HeroProfile.hp, l_HeroProfile.maxHp, "pos1",true);
            }
            else if (l_HeroProfile != null && hero1HpBar != null) {
                hero1HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
                hero1HpBar.SetBot(p_Hero1.gameObject);
            }
            if (hero1HpBar != null) {
                hero1HpBar.gameObject.SetActive(true);
            }
        }
        if (p_Hero2 != null) {
            p_Hero2.canRunHasSword = true;
            hero2Anim = p_Hero2;
            hero2Pos = p_Hero2.transform.parent.parent;
            if (hero2StandPos == Vector3.zero && hero2Pos != null) {
                hero2StandPos = hero2Pos.localPosition;
            }
            if (hero2Pos != null) {
                hero2Pos.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                CheckHasTweenPos(hero2Pos);
                hero2TweenPosX = hero2Pos.GetComponent<TweenPositionX>();
                hero2TweenPosY = hero2Pos.GetComponent<TweenPositionY>();
            }
            l_HeroPartsLayerLogic = new HeroPartsLayerLogic();
            l_HeroPartsLayerLogic.Init(p_Hero2.transform.parent, 2, p_Hero2.heroDef);
            l_HeroPartsLayerLogic.InitLayer();
            if (hero2Pos != null) {
                hero2Pos.transform.localPosition = hero2StandPos;
            }
            HeroProfile l_HeroProfile = GameSetting.gameManager.GetHeroProfileByID(p_Hero2.heroDef.id);
            if (hero2HpBar == null && l_HeroProfile != null) {
                hero2HpBar = GameSetting.uiManager.heroMessageManager.CreateHeroHpBar(p_Hero2.gameObject, l_HeroProfile.hp, l_HeroProfile.maxHp, "pos2",true);
            }
            else if (hero2HpBar != null && l_HeroProfile != null) {
                hero2HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
                hero2HpBar.SetBot(p_Hero2.gameObject);
            }
            if (hero2HpBar != null) {
                hero2HpBar.gameObject.SetActive(true);
            }
        }
        if (p_Hero3 != null) {
            p_Hero3.canRunHasSword = true;
            hero3Anim = p_Hero3;
            hero3Pos = p_Hero3.transform.parent.parent;
            if (hero3StandPos == Vector3.zero && hero3Pos != null) {
                hero3StandPos = hero3Pos.localPosition;
            }
            if (hero3Pos != null) {
                hero3Pos.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                CheckHasTweenPos(hero3Pos);
                hero3TweenPosX = hero3Pos.GetComponent<TweenPositionX>();
                hero3TweenPosY = hero3Pos.GetComponent<TweenPositionY>();
            }
            l_HeroPartsLayerLogic = new HeroPartsLayerLogic();
            l_HeroPartsLayerLogic.Init(p_Hero3.transform.parent, 1, p_Hero3.heroDef);
            l_HeroPartsLayerLogic.InitLayer();
            if (hero3Pos != null) {
                hero3Pos.transform.localPosition = hero3StandPos;
            }
            HeroProfile l_HeroProfile = GameSetting.gameManager.GetHeroProfileByID(p_Hero3.heroDef.id);
            if (hero3HpBar == null && l_HeroProfile != null) {
                hero3HpBar = GameSetting.uiManager.heroMessageManager.CreateHeroHpBar(p_Hero3.gameObject, l_HeroProfile.hp, l_HeroProfile.maxHp, "pos3",true);
            }
            else if (hero3HpBar != null && l_HeroProfile != null) {
                hero3HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
                hero3HpBar.SetBot(p_Hero3.gameObject);
            }
            if (hero3HpBar != null) {
                hero3HpBar.gameObject.SetActive(true);
            }
        }
        // The monster survives across Init calls and is spawned only when none exists, defaulting
        // to definition "slime_pt".
        if (monster == null) {
            if (p_MonsterDef == null) {
                monster = CreateMonsterPrefab(MonsterConfig.GetDefinition("slime_pt"));
            }
            else {
                monster = CreateMonsterPrefab(p_MonsterDef);
            }
        }
        //比较容易出现在设置上出现问题的逻辑。
        if (currentMaoxianInfo != null && currentMaoxianInfo.targetBattleInfo != null && currentMaoxianInfo.targetBattleInfo.targetMonster != null && currentMaoxianInfo.targetBattleInfo.targetMonster != executeMonster) {
            // Keeps executeMonster in step with the target monster of the stored info, so the HP
            // bar below shows the right monster.
            executeMonster = currentMaoxianInfo.targetBattleInfo.targetMonster;
        }

        //初始化怪物血条。
        monsterHpBar = GameSetting.uiManager.heroMessageManager.CreateHeroHpBar(monster, 1.0f, 1.0f, "monster" , true);
        // Every Init call creates a new monster bar through the UI manager. It starts at 1/1,
        // takes executeMonster's HP when known, and stays hidden until MonsterCome or ResetAnim
        // shows it.
        monsterHpBar.gameObject.SetActive(true);
        monsterHpBar.SetBot(monster);
        if (executeMonster != null) {
            monsterHpBar.SetHpBar(executeMonster.hp, executeMonster.maxHp);
        }
        if (monsterHpBar != null) {
            monsterHpBar.gameObject.SetActive(false);
        }

        if (monster != null) {
            slimeTweenPosX = monster.GetComponent<TweenPositionX>();
            slimeTweenPosY = monster.GetComponent<TweenPositionY>();
            slimeTweenPosX.animationCurve = slimeMovePosXCurve;
            slimeTweenPosY.animationCurve = slimeMovePosYCurve;
            slimeTweenRotate = monster.GetComponent<TweenRotation>();
            slimeTweenRotate.animationCurve = slimeFlyRotateCurve;
        }
        // isAdd is never reset, so the SlimeGoComplete delegate is registered only on the X tween
        // that exists at the first such call.
        if(!isAdd) {
            EventDelegate l_EventDelegate = new EventDelegate(this, "SlimeGoComplete");
            if (slimeTweenPosX != null) {
                slimeTweenPosX.onFinished.Add(l_EventDelegate);
            }
            isAdd = true;
        }
        if (slimeTweenPosX != null) {
            // The tweens are disabled so the monster rests until a move explicitly starts them.
            slimeTweenPosX.enabled = false;
        }
        if (slimeTweenPosY != null) {
            slimeTweenPosY.enabled = false;
        }
        // Init without a monster definition leaves the monster at slimeStartPoint, ready to walk
        // in. Init with a definition places it directly at slimeStopPoint.
        if (p_MonsterDef == null && monster != null && slimeStartPoint != null) {
            monster.transform.localPosition = slimeStartPoint.localPosition;
        }
        else if(monster != null && slimeStartPoint != null) {
            monster.transform.localPosition = slimeStopPoint.localPosition;
        }

        // Both scrolling layers are looked up by child name on every Init and stopped, so the
        // scene starts still.
        frontBackMoveLogic = transform.Find("DilaoFront").GetComponent<DilaoBackMoveLogic>();
        backMoveLogic = transform.Find("DilaoBack").GetComponent<DilaoBackMoveLogic>();
        if (frontBackMoveLogic != null) {
            frontBackMoveLogic.StopEffect();
        }
        if (backMoveLogic != null) {
            backMoveLogic.StopEffect();
        }
        //默认主角装备武器。
        ShowHideHeroSword(true);
        animState = "ready";
        // Leaves the Init state half a second from now.
        waitTime = Time.time + 0.5f;
       
        if (fsm == null) {
            BuildFSM();
        }
        // Restarts at Init on every call, even when the FSM was in the middle of another state.
        fsm.Start(DilaoAnimationState.Init);
    }

    /// <summary>
    /// Loads "Prefab/" + prefabName from Resources, instantiates it under this object, adds the
    /// three tweens, scales it and places it at slimeStartPoint. It then classifies the monster and
    /// sets monsterIsHumanType, monsterAnimator and monsterAnim. It returns null for a null
    /// definition, a missing prefab, or a prefab with neither a "picture" nor a "hero" child.
    /// </summary>
    public GameObject CreateMonsterPrefab(MonsterDef p_MonsterDef) {
        if (p_MonsterDef == null) {
            return null;
        }
        GameObject l_Prefab = Resources.Load("Prefab/" + p_MonsterDef.prefabName) as GameObject;
        if (l_Prefab == null) {
            Debug.LogError("找不到怪物预制件：" + p_MonsterDef.prefabName);
            return null;
        }
        GameObject l_Go = NGUITools.AddChild(this.gameObject, l_Prefab);
        //默认状态效果。
        l_Go.AddComponent<TweenPositionX>();
        l_Go.AddComponent<TweenPositionY>();
        l_Go.AddComponent<TweenRotation>();
        // The instance's scale is the prefab's scale times 100; a prefab scale of 0.01 gives 1.
        l_Go.transform.localScale = l_Prefab.transform.localScale * 100;
        l_Go.transform.localPosition = slimeStartPoint.localPosition;
        // A "picture" child marks the non-human kind. The Animator on the root is preferred, with
        // the one on "picture" as the fallback.
        if (l_Go.transform.Find("picture") != null) {
            monsterAnim = null;
            monsterIsHumanType = false;
            monsterAnimator = l_Go.GetComponent<Animator>();
            if (monsterAnimator == null) {
                monsterAnimator = l_Go.transform.Find("picture").GetComponent<Animator>();
            }
        }
        else if (l_Go.transform.Find("hero") != null) {
            monsterIsHumanType = true;
            if (l_Go.transform.Find("hero") != null) {
                monsterAnimator = l_Go.transform.Find("hero").GetComponent<Animator>();
            }
            if (l_Go.transform.Find("hero") != null) {
                monsterAnim = l_Go.transform.Find("hero").GetComponent<HeroDefaultAnim>();
                monsterAnim.CheckSwordSpriteChange(p_MonsterDef);
            }
        }else {
            Debug.LogError("生成英雄出错:" + p_MonsterDef.prefabName);
            return null;
        }
        return l_Go;
    }

    /// <summary>
    /// Puts every present hero into Run and sets animState to "run", or to "justRun" when the flag
    /// is false. The deadline becomes runWaitTime from now. The scrolling backgrounds are not
    /// touched; callers start them.
    /// </summary>
    public void StartRunEffect(bool l_WithSlime = true) {
        if (hero1Anim != null) {
            hero1Anim.SetAnim(DefaultAnimType.Run);
            hero1Anim.SendSignalAnim(0, true);
        }
        if (hero2Anim != null) {
            hero2Anim.SetAnim(DefaultAnimType.Run);
            hero2Anim.SendSignalAnim(0, true);
        }
        if (hero3Anim != null) {
            hero3Anim.SetAnim(DefaultAnimType.Run);
            hero3Anim.SendSignalAnim(0, true);
        }
        if (l_WithSlime) {
            animState = "run";
        }
        else {
            animState = "justRun";
        }
        waitTime = Time.time + runWaitTime;
    }
    /// <summary>
    /// Tweens the monster from slimeStartPoint to slimeStopPoint on both axes over slimeGoTime,
    /// using slimeFlyPosCurve. ResetToBeginning before Play restarts each tween from its from value
    /// even after an earlier run finished. A human-type monster also plays Run.
    /// </summary>
    public void SlimeGo() {
        if (slimeTweenPosX != null) {
            slimeTweenPosX.from = slimeStartPoint.localPosition.x;
            slimeTweenPosX.to = slimeStopPoint.localPosition.x;
            slimeTweenPosX.animationCurve = slimeFlyPosCurve;
            slimeTweenPosX.enabled = true;
            slimeTweenPosX.duration = slimeGoTime;
            slimeTweenPosX.ResetToBeginning();
            slimeTweenPosX.Play();
        }
        if (slimeTweenPosY != null) {
            slimeTweenPosY.from = slimeStartPoint.localPosition.y;
            slimeTweenPosY.to = slimeStopPoint.localPosition.y;
            slimeTweenPosY.animationCurve = slimeFlyPosCurve;
            slimeTweenPosY.enabled = true;
            slimeTweenPosY.duration = slimeGoTime;
            slimeTweenPosY.ResetToBeginning();
            slimeTweenPosY.Play();
        }
        if (monsterIsHumanType && monsterAnim != null) {
            monsterAnim.SetAnim(DefaultAnimType.Run);
            monsterAnim.SendSignalAnim(0, true);
        }
    }
     
    /// <summary>
    /// With p_IsAttackOrReturn true, the monster jumps from its current spot to the target hero's
    /// mover X plus 60; with false, it jumps to slimeStopPoint's X. Both use heroJumpYPoint's Y. A
    /// hero at x=-200 gives a landing X of -140. If no slot matches the target hero, the base is
    /// the origin, giving x=60. The move also stops the backgrounds, plays "jump" and draws the
    /// monster at the front.
    /// </summary>
    public void MonsterGotoAttack(bool p_IsAttackOrReturn) {
        if (monster == null || frontBackMoveLogic == null || backMoveLogic == null) {
            return;
        }
        Vector3 l_StartPos = Vector3.zero;
        Vector3 l_EndPos = Vector3.zero;
        Vector3 l_HeroPos = Vector3.zero;

        if (hero1Pos != null && hero1Anim != null && hero1Anim.heroDef != null && executeTargetHero.id == hero1Anim.heroDef.id) {
            l_HeroPos = hero1Pos.localPosition;
        }
        else if (hero2Pos != null && hero2Anim != null && hero2Anim.heroDef != null && executeTargetHero.id == hero2Anim.heroDef.id) {
            l_HeroPos = hero2Pos.localPosition;
        }
        else if (hero3Pos != null && hero3Anim != null && hero3Anim.heroDef != null && executeTargetHero.id == hero3Anim.heroDef.id) {
            l_HeroPos = hero3Pos.localPosition;
        }
        l_HeroPos.x += 60;

        if (p_IsAttackOrReturn) {
            l_StartPos = monster.transform.localPosition;
            l_EndPos = l_HeroPos;
            l_EndPos.y = heroJumpYPoint.localPosition.y;
        }
        else {
            l_StartPos = monster.transform.localPosition;
            l_EndPos = slimeStopPoint.localPosition;
            l_EndPos.y = heroJumpYPoint.localPosition.y;
        }
        frontBackMoveLogic.StopEffect();
        backMoveLogic.StopEffect();
        if (slimeTweenPosX != null) {
            slimeTweenPosX.from = l_StartPos.x;
            slimeTweenPosX.to = l_EndPos.x;
            slimeTweenPosX.animationCurve = slimeMovePosXCurve;
            slimeTweenPosX.enabled = true;
            slimeTweenPosX.duration = heroAttackMoveTime;
            slimeTweenPosX.ResetToBeginning();
            slimeTweenPosX.Play();
        }
        if (slimeTweenPosY != null) {
            slimeTweenPosY.to = l_EndPos.y;
            slimeTweenPosY.from = l_StartPos.y;
            slimeTweenPosY.animationCurve = slimeMovePosYCurve;
            slimeTweenPosY.enabled = true;
            slimeTweenPosY.duration = heroAttackMoveTime;
            slimeTweenPosY.ResetToBeginning();
            slimeTweenPosY.Play();
        }
        if (GameSetting.gameManager.soundManager != null) {
            GameSetting.gameManager.soundManager.AddSound("jump");
        }
        SetSlimeLayer(true);
    }
    /// <summary>
    /// Finds the slot holding p_HeroDef and tweens its mover. Going out, it moves from the current
    /// position to the attack point; coming back, from the attack point to the stand position. Both
    /// use heroJumpYPoint's Y as the Y target and last heroAttackMoveTime. A hero in no slot leaves
    /// l_HeroAnim null, so nothing moves and no sound plays.
    /// </summary>
    public void HeroGotoAttack(HeroDef p_HeroDef,bool p_IsSingleAttack, bool p_IsAttackOrReturn) {
        HeroDefaultAnim l_HeroAnim = null;
        TweenPositionX l_HeroTweenPosX = null;
        TweenPositionY l_HeroTweenPosY = null;
        Transform l_TargetAttackPoint = null;
        Vector3 l_StartPos = Vector3.zero;
        Vector3 l_AttackPos = Vector3.zero;
        if (p_HeroDef == null) {
            Debug.LogError("地牢动画出错");
            return;
        }
        if (p_IsSingleAttack) {
            l_TargetAttackPoint = heroAttackPoint2;
        }
        if (heroAttackPoint2 == null) {
            return;
        }

        // Each iteration skips unless hero slot i holds p_HeroDef, so only the matching slot's
        // branch below runs.
        for (int i = 0 ; i < 3 ; i ++) {
            if (hero1Anim != null && p_HeroDef.id == hero1Anim.heroDef.id && i == 0) {
            }else if (hero2Anim != null && p_HeroDef.id == hero2Anim.heroDef.id && i == 1) {
            }else if (hero3Anim != null && p_HeroDef.id == hero3Anim.heroDef.id && i == 2) {
            }else {
                continue;
            }
            if (i == 0) {
                l_HeroAnim = hero1Anim;
                l_HeroTweenPosX = hero1TweenPosX;
                l_HeroTweenPosY = hero1TweenPosY;
                if (p_IsAttackOrReturn) {
                    if (hero1Pos != null) {
                        l_StartPos = hero1Pos.localPosition;
                    }
                    l_AttackPos = l_TargetAttackPoint.localPosition;
                }else {
                    l_AttackPos = hero1StandPos;
                    l_StartPos = l_TargetAttackPoint.localPosition;
                }
            }
            else if (i == 1) {
                l_HeroAnim = hero2Anim;
                l_HeroTweenPosX = hero2TweenPosX;
                l_HeroTweenPosY = hero2TweenPosY;
                if (p_IsAttackOrReturn) {
                    if (hero2Pos != null) {
                        l_StartPos = hero2Pos.localPosition;
                    }
                    l_AttackPos = l_TargetAttackPoint.localPosition;
                }else {
                    l_AttackPos = hero2StandPos;
                    l_StartPos = l_TargetAttackPoint.localPosition;
                }
            }
            else if (i == 2) {
                l_HeroAnim = hero3Anim;
                l_HeroTweenPosX = hero3TweenPosX;
                l_HeroTweenPosY = hero3TweenPosY;
                if (p_IsAttackOrReturn) {
                    if (hero3Pos != null) {
                        l_StartPos = hero3Pos.localPosition;
                    }
                    l_AttackPos = l_TargetAttackPoint.localPosition;
                }else {
                    l_AttackPos = hero3StandPos;
                    l_StartPos = l_TargetAttackPoint.localPosition;
                }
            }
            // The Y target is replaced after both directions are set, so the return trip's Y
            // target is heroJumpYPoint's Y rather than the stand position's Y.
            l_AttackPos.y = heroJumpYPoint.localPosition.y;
        }
        if (l_HeroAnim != null) {
            //试试加时间。
            l_HeroAnim.resetSignalTime = Time.time + heroAttackAnimTime * 0.5f;
            l_HeroAnim.waitClearSwordTime = Time.time + heroAttackAnimTime;
            if (l_HeroTweenPosX != null) {
                l_HeroTweenPosX.animationCurve = heroAttackPosXCurve;
                l_HeroTweenPosX.from = l_StartPos.x;
                 l_HeroTweenPosX.to = l_AttackPos.x;
                l_HeroTweenPosX.enabled = true;
                l_HeroTweenPosX.duration = heroAttackMoveTime;
                l_HeroTweenPosX.ResetToBeginning();
                l_HeroTweenPosX.Play();
            }
            if (l_HeroTweenPosY != null) {
                l_HeroTweenPosY.animationCurve = heroAttackPosYCurve;
                l_HeroTweenPosY.from = l_StartPos.y;
                l_HeroTweenPosY.to = l_AttackPos.y;
                l_HeroTweenPosY.enabled = true;
                l_HeroTweenPosY.duration = heroAttackMoveTime;
                l_HeroTweenPosY.ResetToBeginning();
                l_HeroTweenPosY.Play();
            }
            if (GameSetting.gameManager.soundManager != null) {
                GameSetting.gameManager.soundManager.AddSound("jump");
            }
        }
    }
    /// <summary>
    /// Finds the slot holding p_HeroDef and plays a 0.3 s hop. A dodge goes 40 units left of the
    /// current position; a return goes to the stand position. Ten units are added to the Y target
    /// in both cases. Example: a mover at (-200,-50) dodges to (-240,-40) and returns to its stand
    /// position with Y raised by 10.
    /// </summary>
    public void HeroDodge(HeroDef p_HeroDef ,bool p_IsDodgeOrReturn) {
        HeroDefaultAnim l_HeroAnim = null;
        TweenPositionX l_HeroTweenPosX = null;
        TweenPositionY l_HeroTweenPosY = null;
        Vector3 l_StartPos = Vector3.zero;
        Vector3 l_AttackPos = Vector3.zero;
        if (p_HeroDef == null) {
            Debug.LogError("地牢动画出错");
            return;
        }
        for (int i = 0; i < 3 ; i ++) {
            if (hero1Anim != null && p_HeroDef.id == hero1Anim.heroDef.id && i == 0) {
            }else if (hero2Anim != null && p_HeroDef.id == hero2Anim.heroDef.id && i == 1) {
            }else if (hero3Anim != null && p_HeroDef.id == hero3Anim.heroDef.id && i == 2) {
            }else {
                continue;
            }
            if (i == 0) {
                l_HeroAnim = hero1Anim;
                l_HeroTweenPosX = hero1TweenPosX;
                l_HeroTweenPosY = hero1TweenPosY;
                if (p_IsDodgeOrReturn) {
                    if (hero1Pos != null) {
                        l_StartPos = hero1Pos.localPosition;
                    }
                    l_AttackPos = l_StartPos;
                    l_AttackPos.x -= 40;
                }else {
                    l_AttackPos = hero1StandPos;
                    if (hero1Pos != null) {
                        l_StartPos = hero1Pos.localPosition;
                    }
                }
            }
            else if (i == 1) {
                l_HeroAnim = hero2Anim;
                l_HeroTweenPosX = hero2TweenPosX;
                l_HeroTweenPosY = hero2TweenPosY;
                if (p_IsDodgeOrReturn) {
                    if (hero2Pos != null) {
                        l_StartPos = hero2Pos.localPosition;
                    }
                    l_AttackPos = l_StartPos;
                    l_AttackPos.x -= 40;
                }else {
                    l_AttackPos = hero2StandPos;
                    if (hero2Pos != null) {
                        l_StartPos = hero2Pos.localPosition;
                    }
                }
            }
            else if (i == 2) {
                l_HeroAnim = hero3Anim;
                l_HeroTweenPosX = hero3TweenPosX;
                l_HeroTweenPosY = hero3TweenPosY;
                if (p_IsDodgeOrReturn) {
                    if (hero3Pos != null) {
                        l_StartPos = hero3Pos.localPosition;
                    }
                    l_AttackPos = l_StartPos;
                    l_AttackPos.x -= 40;
                } else {
                    l_AttackPos = hero3StandPos;
                    if (hero3Pos != null) {
                        l_StartPos = hero3Pos.localPosition;
                    }
                }
            }
            l_AttackPos.y += 10;
        }
        if (l_HeroAnim != null) {
            //试试加时间。
            l_HeroAnim.resetSignalTime = Time.time + heroAttackAnimTime * 0.5f;
            l_HeroAnim.waitClearSwordTime = Time.time + heroAttackAnimTime;
            if (l_HeroTweenPosX != null) {
                l_HeroTweenPosX.animationCurve = heroAttackPosXCurve;
                l_HeroTweenPosX.from = l_StartPos.x;
                l_HeroTweenPosX.to = l_AttackPos.x;
                l_HeroTweenPosX.enabled = true;
                l_HeroTweenPosX.duration = 0.3f;
                l_HeroTweenPosX.ResetToBeginning();
                l_HeroTweenPosX.Play();
            }
            if (l_HeroTweenPosY != null) {
                l_HeroTweenPosY.animationCurve = heroAttackPosYCurve;
                l_HeroTweenPosY.from = l_StartPos.y;
                l_HeroTweenPosY.to = l_AttackPos.y;
                l_HeroTweenPosY.enabled = true;
                l_HeroTweenPosY.duration = 0.3f;
                l_HeroTweenPosY.ResetToBeginning();
                l_HeroTweenPosY.Play();
            }
        }
    }
    /// <summary>
    /// Sends attack signal 6 to every present hero and shows all their swords.
    /// </summary>
    public void HeroStartAttackAnim() {
        HeroDefaultAnim l_HeroAnim = null;
        for (int i = 0 ; i < 3 ; i ++) {
            if (i == 0) {
                l_HeroAnim = hero1Anim;
            }
            else if (i == 1) {
                l_HeroAnim = hero2Anim;
            }
            else if (i == 2) {
                l_HeroAnim = hero3Anim;
            }
            if (l_HeroAnim != null) {
                l_HeroAnim.SendSignalAnim(6, false);
            }
        }
        ShowHideHeroSword(true);
    }
    /// <summary>
    /// Starts the attack animation for one hero: the "crit" trigger when p_AttackEffect is "crit",
    /// otherwise signal 6. Only that hero's sword is then shown. A hero in no slot returns with no
    /// change.
    /// </summary>
    public void HeroStartAttackAnim(HeroDef p_Hero,string p_AttackEffect) {
        if (p_Hero == null) {
            return;
        }
        HeroDefaultAnim l_HeroAnim = null;
        for (int i = 0; i < 3; i++) {
            if (i == 0 && hero1Anim != null && hero1Anim.heroDef != null && p_Hero.id == hero1Anim.heroDef.id) {
                l_HeroAnim = hero1Anim;
            }
            else if (i == 1 && hero2Anim != null && hero2Anim.heroDef != null && p_Hero.id == hero2Anim.heroDef.id) {
                l_HeroAnim = hero2Anim;
            }
            else if (i == 2 && hero3Anim != null && hero3Anim.heroDef != null && p_Hero.id == hero3Anim.heroDef.id) {
                l_HeroAnim = hero3Anim;
            }
        }
        //在启动攻击设置中增加暴击的判断。
        if (l_HeroAnim != null && p_AttackEffect == "crit") {
            l_HeroAnim.heroAni.SetTrigger("crit");
        }
        else if (l_HeroAnim != null) {
            l_HeroAnim.SendSignalAnim(6, false);
        }
        else {
            return;
        }
        ShowHideHeroSword(true, p_Hero);
    }
    /// <summary>
    /// Shows or hides the sword of every present hero. A sword not yet cached is looked up under
    /// bodyup/righthand1/righthand3 as "sword", then as "sword1". canRunHasSword is set true
    /// afterwards in every case.
    /// </summary>
    public void ShowHideHeroSword(bool p_ShowState) {
        HeroDefaultAnim l_HeroAnim = null;
        for (int i = 0; i < 3; i++) {
            if (i == 0) {
                l_HeroAnim = hero1Anim;
            }
            else if (i == 1) {
                l_HeroAnim = hero2Anim;
            }
            else if (i == 2) {
                l_HeroAnim = hero3Anim;
            }
            if (l_HeroAnim != null) {
                if (l_HeroAnim.sword == null) {
                    if (l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword") != null) {
                        l_HeroAnim.sword = l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword").gameObject;
                    }
                    else if (l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword1") != null) {
                        l_HeroAnim.sword = l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject;
                    }
                }
                l_HeroAnim.sword.SetActive(p_ShowState);
                l_HeroAnim.canRunHasSword = true;   //攻击完成剑的贴图还原。
            }
        }
    }
    /// <summary>
    /// Same sword toggle as for the heroes, for a human-type monster only; the other kind has no
    /// sword.
    /// </summary>
    public void ShowHideMonsterSword(bool p_ShowState) {
        if (monsterIsHumanType) {
            if (monsterAnim != null && monsterAnim.sword == null) {
                if (monsterAnim.transform.Find("bodyup/righthand1/righthand3/sword") != null) {
                    monsterAnim.sword = monsterAnim.transform.Find("bodyup/righthand1/righthand3/sword").gameObject;
                }
                else if (monsterAnim.transform.Find("bodyup/righthand1/righthand3/sword1") != null) {
                    monsterAnim.sword = monsterAnim.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject;
                }
            }
            monsterAnim.sword.SetActive(p_ShowState);
            monsterAnim.canRunHasSword = true;   //攻击完成剑的贴图还原。
        }
    }
    /// <summary>
    /// Same as the all-hero toggle, limited to the slot whose hero id matches p_HeroDef; a null
    /// definition changes nothing.
    /// </summary>
    public void ShowHideHeroSword(bool p_ShowState , HeroDef p_HeroDef) {
        if (p_HeroDef == null) {
            return;
        }
        HeroDefaultAnim l_HeroAnim = null;
        for (int i = 0; i < 3; i++) {
            if (i == 0 && hero1Anim != null && hero1Anim.heroDef != null && p_HeroDef.id == hero1Anim.heroDef.id) {
                l_HeroAnim = hero1Anim;
            }
            else if (i == 1 && hero2Anim != null && hero2Anim.heroDef != null && p_HeroDef.id == hero2Anim.heroDef.id) {
                l_HeroAnim = hero2Anim;
            }
            else if (i == 2 && hero3Anim != null && hero3Anim.heroDef != null && p_HeroDef.id == hero3Anim.heroDef.id) {
                l_HeroAnim = hero3Anim;
            }
            if (l_HeroAnim != null) {
                if (l_HeroAnim.sword == null) {
                    if (l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword") != null) {
                        l_HeroAnim.sword = l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword").gameObject;
                    }
                    else if (l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword1") != null) {
                        l_HeroAnim.sword = l_HeroAnim.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject;
                    }
                }
                l_HeroAnim.sword.SetActive(p_ShowState);
                l_HeroAnim.canRunHasSword = true;   //攻击完成剑的贴图还原。
            }
        }
    }
    /// <summary>
    /// Fires the "hit" trigger on the monster's Animator for both monster kinds; with no Animator
    /// nothing happens.
    /// </summary>
    public void SlimeHit() {
        if (monsterAnimator == null) {
            return;
        }
        if (monsterIsHumanType) {
            monsterAnimator.SetTrigger("hit");
        }else {
            monsterAnimator.SetTrigger("hit");
        }
    }
    /// <summary>
    /// Plays the monster's 0.3 s dodge hop. A dodge (true) goes from the current position to 40
    /// units right and 10 up; a monster at (300,0) ends at (340,10). A return (false) goes from the
    /// current position to slimeStopPoint on both axes.
    /// </summary>
    public void SlimeDodge(bool p_IsGoOrReturnDodge) {
        if (monster == null || slimeStopPoint == null) {
            return;
        }
        Vector3 l_StartPos = Vector3.zero;
        Vector3 l_EndPos = Vector3.zero;
        Vector3 l_OldEndPos = monster.transform.localPosition;
        if (p_IsGoOrReturnDodge) {
            l_OldEndPos.x += 40;
        }
        else {
            l_OldEndPos.x -= 40;
        }
        l_OldEndPos.y += 10;
        if (p_IsGoOrReturnDodge) {
            l_StartPos = monster.transform.localPosition;
            l_EndPos = l_OldEndPos;
        }
        else {
            l_StartPos = monster.transform.localPosition;
            l_EndPos = slimeStopPoint.localPosition;
        }


        if (slimeTweenPosX != null) {
        slimeTweenPosX.from = l_StartPos.x;
        slimeTweenPosX.to = l_EndPos.x;
        slimeTweenPosX.animationCurve = slimeMovePosXCurve;
        slimeTweenPosX.enabled = true;
        slimeTweenPosX.duration = 0.3f;
        slimeTweenPosX.ResetToBeginning();
        slimeTweenPosX.Play();
        }
        if (slimeTweenPosY != null) {
        slimeTweenPosY.from = l_StartPos.y;
        slimeTweenPosY.to = l_EndPos.y;
        slimeTweenPosY.animationCurve = slimeMovePosYCurve;
        slimeTweenPosY.enabled = true;
        slimeTweenPosY.duration = 0.3f;
        slimeTweenPosY.ResetToBeginning();
        slimeTweenPosY.Play();
        }
    }
    /// <summary>
    /// Knocks the monster toward slimeFlyPoint over slimeFlyTime. It first snaps the monster to the
    /// tweens' from values, then spins it from 0 to -360 degrees about Z over slimeRotatePower.
    /// </summary>
    public void SlimeFly() {
        if (slimeTweenPosX != null) {
        slimeTweenPosX.from = monster.transform.localPosition.x;
        slimeTweenPosX.to = slimeFlyPoint.localPosition.x;
        slimeTweenPosX.enabled = true;
        slimeTweenPosX.duration = slimeFlyTime;
        slimeTweenPosX.animationCurve = slimeFlyPosCurve;
        slimeTweenPosX.ResetToBeginning();
        slimeTweenPosX.Play();
        
        }
        if (slimeTweenPosX != null) {
        slimeTweenPosY.from = monster.transform.localPosition.y;
        slimeTweenPosY.to = slimeFlyPoint.localPosition.y;
        slimeTweenPosY.enabled = true;
        slimeTweenPosY.duration = slimeFlyTime;
        slimeTweenPosY.animationCurve = slimeFlyPosCurve;
        slimeTweenPosY.ResetToBeginning();
        slimeTweenPosY.Play();
        }
        if (monster == null) {
            return;
        }
        Vector3 l_SlimeStartPos = monster.transform.localPosition;
        if (slimeTweenPosX != null) {
        l_SlimeStartPos.x = slimeTweenPosX.from;
        }
        if (slimeTweenPosY != null) {
        l_SlimeStartPos.y = slimeTweenPosY.from;
        }
        monster.transform.localPosition = l_SlimeStartPos;
        if (slimeTweenRotate != null) {
        slimeTweenRotate.from = Vector3.zero;
        slimeTweenRotate.to = new Vector3(0, 0, -360);
        slimeTweenRotate.enabled = true;
        slimeTweenRotate.animationCurve = slimeFlyRotateCurve;
        slimeTweenRotate.duration = slimeRotatePower;
        slimeTweenRotate.ResetToBeginning();
        slimeTweenRotate.Play();
        }
    }
    /// <summary>
    /// Makes sure the transform carries both position tweens and leaves them disabled, whether they
    /// already existed or were just added.
    /// </summary>
    private void CheckHasTweenPos(Transform p_Obj) {
        if (p_Obj == null) {
            return;
        }
        if (p_Obj.GetComponent<TweenPositionX>() == null) {
            p_Obj.gameObject.AddComponent<TweenPositionX>().enabled = false;
        }
        else {
            p_Obj.GetComponent<TweenPositionX>().enabled = false;
        }
        if (p_Obj.GetComponent<TweenPositionY>() == null) {
            p_Obj.gameObject.AddComponent<TweenPositionY>().enabled = false;
        }
        else {
            p_Obj.GetComponent<TweenPositionY>().enabled = false;
        }
    }
    /// <summary>
    /// Ends the dungeon scene: the monster flies off, the backgrounds stop, all bars hide, and
    /// every present hero snaps to its stand position with a pose. "success" and "perfect" choose
    /// Tiaowu, "failure" Daodi and "waitEmpty" ZuoXia. Any other string still flies the monster and
    /// hides the bars, but leaves the hero animations and positions unchanged.
    /// </summary>
    public void DilaoComplete(string p_BounsState) {
        SlimeFly();
        BackMoveStop(false);
        if (hero1HpBar != null) {
            hero1HpBar.gameObject.SetActive(false);
        }
        if (hero2HpBar != null) {
            hero2HpBar.gameObject.SetActive(false);
        }
        if (hero3HpBar != null) {
            hero3HpBar.gameObject.SetActive(false);
        }
        if (monsterHpBar != null) {
            monsterHpBar.gameObject.SetActive(false);
        }

        if (p_BounsState == "success" || p_BounsState == "perfect") {
            if (hero1Anim != null) {
                hero1Anim.SetAnim(DefaultAnimType.Tiaowu);
                hero1Anim.SendSignalAnim(0, true);
                if (hero1Pos != null) {
                    hero1Pos.transform.localPosition = hero1StandPos;
                }
            }
            if (hero2Anim != null) {
                hero2Anim.SetAnim(DefaultAnimType.Tiaowu);
                hero2Anim.SendSignalAnim(0, true);
                if (hero2Pos != null) {
                    hero2Pos.transform.localPosition = hero2StandPos;
                }
            }
            if (hero3Anim != null) {
                hero3Anim.SetAnim(DefaultAnimType.Tiaowu);
                hero3Anim.SendSignalAnim(0, true);
                if (hero3Pos != null) {
                    hero3Pos.transform.localPosition = hero3StandPos;
                }
            }
        }else if(p_BounsState == "failure") {
            if (hero1Anim != null) {
                hero1Anim.SetAnim(DefaultAnimType.Daodi);
                hero1Anim.SendSignalAnim(0, true);
                if (hero1Pos != null) {
                    hero1Pos.transform.localPosition = hero1StandPos;
                }
            }
            if (hero2Anim != null) {
                hero2Anim.SetAnim(DefaultAnimType.Daodi);
                hero2Anim.SendSignalAnim(0, true);
                if (hero2Pos != null) {
                    hero2Pos.transform.localPosition = hero2StandPos;
                }
            }
            if (hero3Anim != null) {
                hero3Anim.SetAnim(DefaultAnimType.Daodi);
                hero3Anim.SendSignalAnim(0, true);
                if (hero3Pos != null) {
                    hero3Pos.transform.localPosition = hero3StandPos;
                }
            }
        }else if (p_BounsState == "waitEmpty") {
            if (hero1Anim != null) {
                hero1Anim.SetAnim(DefaultAnimType.ZuoXia);
                hero1Anim.SendSignalAnim(0, true);
                if (hero1Pos != null) {
                    hero1Pos.transform.localPosition = hero1StandPos;
                }
            }
            if (hero2Anim != null) {
                hero2Anim.SetAnim(DefaultAnimType.ZuoXia);
                hero2Anim.SendSignalAnim(0, true);
                if (hero2Pos != null) {
                    hero2Pos.transform.localPosition = hero2StandPos;
                }
            }
            if (hero3Anim != null) {
                hero3Anim.SetAnim(DefaultAnimType.ZuoXia);
                hero3Anim.SendSignalAnim(0, true);
                if (hero3Pos != null) {
                    hero3Pos.transform.localPosition = hero3StandPos;
                }
            }
        }
    }
    /// <summary>
    /// True starts both scrolling layers and false stops them; a missing layer is skipped.
    /// </summary>
    public void BackMoveStop(bool p_State) {
        if (p_State) {
            if (frontBackMoveLogic != null) {
                frontBackMoveLogic.StartEffect();
            }
            if (backMoveLogic != null) {
                backMoveLogic.StartEffect();
            }
        }
        else {
            if (frontBackMoveLogic != null) {
                frontBackMoveLogic.StopEffect();
            }
            if (backMoveLogic != null) {
                backMoveLogic.StopEffect();
            }
        }
    }
    /// <summary>
    /// Enables or disables the position tweens of every hero slot at once.
    /// </summary>
    public void ChangeHeroTweenPosState(bool l_State) {
        if (hero1TweenPosX != null) {
            hero1TweenPosX.enabled = l_State;
        }
        if (hero1TweenPosY != null) {
            hero1TweenPosY.enabled = l_State;
        }
        if (hero2TweenPosX != null) {
            hero2TweenPosX.enabled = l_State;
        }
        if (hero2TweenPosY != null) {
            hero2TweenPosY.enabled = l_State;
        }
        if (hero3TweenPosX != null) {
            hero3TweenPosX.enabled = l_State;
        }
        if (hero3TweenPosY != null) {
            hero3TweenPosY.enabled = l_State;
        }
    }
    /// <summary>
    /// Toggles only the slot holding p_HeroDef, which must not be null; its Y tween is toggled only
    /// when that slot has an X tween.
    /// </summary>
    public void ChangeHeroTweenPosState(bool l_State,HeroDef p_HeroDef) {
        if (hero1TweenPosX != null && hero1Anim != null && hero1Anim.heroDef != null && p_HeroDef.id == hero1Anim.heroDef.id) {
            hero1TweenPosX.enabled = l_State;
            if (hero1TweenPosY != null) {
                hero1TweenPosY.enabled = l_State;
            }
        }
        if (hero2TweenPosX != null && hero2Anim != null && hero2Anim.heroDef != null && p_HeroDef.id == hero2Anim.heroDef.id) {
            hero2TweenPosX.enabled = l_State;
            if (hero2TweenPosY != null) {
                hero2TweenPosY.enabled = l_State;
            }
        }
        if (hero3TweenPosX != null && hero3Anim != null && hero3Anim.heroDef != null && p_HeroDef.id == hero3Anim.heroDef.id) {
            hero3TweenPosX.enabled = l_State;
            if (hero3TweenPosY != null) {
                hero3TweenPosY.enabled = l_State;
            }
        }
    }
    /// <summary>
    /// 强制切换动画状态到指定状态开始执行。
    /// </summary>
    /// <param name="p_BattleInfo">要执行的战斗步骤，其战斗类型即切换的状态ID</param>
    public void TriggerAnimEvent(BattleInfo p_BattleInfo) {
        // Stores the step and its hero and monster, then jumps to the state named by the step's
        // battleType. Outside Ready it logs an error but still jumps, cutting off the running
        // sequence. A null step clears currentBattleStep and changes nothing else.
        currentBattleStep = p_BattleInfo;
        if (currentBattleStep == null) {
            return;
        }
        executeTargetHero = currentBattleStep.targetHero;
        executeMonster = currentBattleStep.targetMonster;
        if (fsm.currentStateID != DilaoAnimationState.Ready) {
            Debug.LogError("事件跳转错误");
        }
        fsm.Jump(p_BattleInfo.battleType);
    }
    /// <summary>
    /// Once set, the onFinished delegate is never registered again, even for monsters spawned
    /// later.
    /// </summary>
    private bool isAdd;

    /// <summary>
    /// NGUI's EventDelegate binds this method by the name string passed in Init and ResetAnim, so
    /// renaming it requires changing those strings too.
    /// </summary>
    private void SlimeGoComplete() {
    }
    
    /// <summary>
    /// Runs the hero attack timeline each tick. With the default times and entry at t=0: the attack
    /// animation starts after 1.0, the result is applied after 1.5, and the hit lands after 1.7.
    /// The jump back starts after 2.0, the hero idles after 2.1, and Ready follows after 3.0. A
    /// result of "dead" therefore sends the monster flying 0.2 s before the hit effect appears.
    /// </summary>
    private void HeroAttackLogic(BattleInfo p_BattleInfo) {
        if (p_BattleInfo == null || executeTargetHero == null) {
            return;
        }
        // After the jump time, the attack animation starts and the hit and position timers are
        // armed relative to this moment.
        if (animState == "toAttack" && Time.time > waitTime) {
            HeroStartAttackAnim(executeTargetHero, p_BattleInfo.specialBattleEffect);
            animState = "attack";
            waitTime = Time.time + heroAttackHitTime;
            //开启英雄攻击高标准位移控制延迟。
            stopTweenPosTime = Time.time + attackWaitTweenTime;
            //开启受击时间。
            hitWaitTime = Time.time + 0.7f;
        }
        //定时停止位移。
        if (stopTweenPosTime > 0 && Time.time > stopTweenPosTime) {
            //监测到位移时间。
            stopTweenPosTime = -1;
        }
        //开始攻击动作执行。
        if (animState == "attack" && Time.time > waitTime) {
            // Results: "normal" adds nothing; "dead" knocks the monster away with SlimeFly and the
            // "fly" sound; any other value is only logged. The same timers are armed whatever the
            // result.
            if (p_BattleInfo == null) {
                Debug.LogError("若不是DEBUG状态出现此条信息。需要检查错误");
            }
            else if (p_BattleInfo.battleResult == "normal") {
            }
            else if (p_BattleInfo.battleResult == "dead") {
                SlimeFly();
                if (GameSetting.gameManager.soundManager != null) {
                    GameSetting.gameManager.soundManager.AddSound("fly");
                }
            }
            else {
                Debug.LogError("未知数据:" + p_BattleInfo.battleResult);
            }

            returnEffectTime1 = Time.time + 0.6f;

            animState = "waitBack";
            // The hero waits heroWaitBackTime at the attack spot before jumping back.
            waitTime = Time.time + heroWaitBackTime;

            //开始从上跳回最初站位计时。
            startBackMoveTime = Time.time + 1.5f;
        }

        //跳走动画恢复。
        if (returnEffectTime1 > 0 && Time.time > returnEffectTime1) {
            // Disarmed first so the Idle reset runs once.
            returnEffectTime1 = -1;
            HeroDefaultAnim l_TargetHeroAnim = GetHeroAnimByHeroDef(executeTargetHero);
            if (l_TargetHeroAnim != null) {
                l_TargetHeroAnim.SetAnim(DefaultAnimType.Idle);
                l_TargetHeroAnim.SendSignalAnim(0, true);
            }
        }

        //攻击伤害发生。
        if (hitWaitTime > 0 && Time.time > hitWaitTime) {
            // Disarmed first so damage resolves once per attack.
            hitWaitTime = -1;
            // On "dodge" the monster hops aside with the "huijian" sound and returns one second
            // later through dodgeReturnTime.
            if (p_BattleInfo.specialBattleEffect == "dodge") {
                if (GameSetting.gameManager.soundManager != null) {
                    GameSetting.gameManager.soundManager.AddSound("huijian");
                }
                SlimeDodge(true);
                dodgeReturnTime = Time.time + 1.0f;
            }
            else if (p_BattleInfo.specialBattleEffect == "crit") {
                // The hit effect comes from the attacker's equipped weapon (wuqi) definition when
                // the profile has one, otherwise from LightB for a crit or HitFire for a normal
                // hit.
                if (executeTargetHero != null && GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id) != null && GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id).wuqi != null) {
                    ItemDef l_ItemDef = GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id).wuqi.def;
                    if (l_ItemDef != null && monster != null) {
                        SkillEffectManager.AddSkillEffect(monster, l_ItemDef.hitEffect, "ui", -0.05f, 2.5f, 0.5f);
                    }
                }else {
                    SkillEffectManager.AddSkillEffect(monster, EffectController.EffectControllerType.LightB, "ui", -0.05f, 2.5f, 0.5f);
                }
                GameSetting.uiManager.dropItemManager.CreateDropText(currentBattleStep.battleValue.ToString(), monster, "battle", true, true);
                SlimeHit();
                // The bar shows the monster profile's current HP; battleValue appears only as drop
                // text.
                ResetMonsterHpBar(executeMonster);
            }else {
                SlimeHit();
                if (executeTargetHero != null && GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id) != null && GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id).wuqi != null) {
                    ItemDef l_ItemDef = GameSetting.gameManager.GetHeroProfileByID(executeTargetHero.id).wuqi.def;
                    if (l_ItemDef != null && monster != null) {
                        SkillEffectManager.AddSkillEffect(monster, l_ItemDef.hitEffect, "ui", -0.05f, 2.5f, 0.5f);
                    }
                } else {
                    SkillEffectManager.AddSkillEffect(monster, EffectController.EffectControllerType.HitFire, "ui", -0.05f, 2.5f, 0.5f);
                }
                GameSetting.uiManager.dropItemManager.CreateDropText(currentBattleStep.battleValue.ToString(), monster, "battle", true);
                ResetMonsterHpBar(executeMonster);
            }
        }

        //闪避恢复计时。
        if (dodgeReturnTime > 0 && Time.time > dodgeReturnTime) {
            // SlimeDodge(false) returns the monster to slimeStopPoint.
            dodgeReturnTime = -1;
            SlimeDodge(false);
        }
        if (startBackMoveTime > 0 && Time.time > startBackMoveTime) {
            // A late Idle reset of the target hero, 1.5 s after the result was applied.
            startBackMoveTime = -1;
            HeroDefaultAnim l_TargetHeroAnim = GetHeroAnimByHeroDef(executeTargetHero);
            if (l_TargetHeroAnim != null) {
                l_TargetHeroAnim.SetAnim(DefaultAnimType.Idle);
                l_TargetHeroAnim.SendSignalAnim(0, true);
            }
        }
        //英雄第一次开始返回。
        if (animState == "waitBack" && Time.time > waitTime) {
            // The return jump starts with a fresh Idle and the "jump" trigger, and lasts
            // runWaitTime.
            animState = "toReady";
            waitTime = Time.time + runWaitTime;
            HeroGotoAttack(executeTargetHero, true, false);
            HeroDefaultAnim l_TargetHeroAnim = GetHeroAnimByHeroDef(executeTargetHero);
            if (l_TargetHeroAnim != null) {
                l_TargetHeroAnim.SetAnim(DefaultAnimType.Idle);
                l_TargetHeroAnim.SendSignalAnim(0, true);
                l_TargetHeroAnim.heroAni.SetTrigger("jump");
            }
        }

        //全部流程结束，返回站位。
        if (Time.time > waitTime && animState == "toReady") {
            // A killed monster is placed back at slimeStartPoint before the state returns to
            // Ready.
            if (p_BattleInfo == null) {
                Debug.LogError("若不是DEBUG状态出现此条信息。需要检查错误");
            }else if (p_BattleInfo.battleResult == "dead" && slimeStartPoint != null && monster != null) {
                monster.transform.localPosition = slimeStartPoint.localPosition;
            }
            fsm.Jump(DilaoAnimationState.Ready);
            
        }
    }

    /// <summary>
    /// Jumps to p_JumpType only from Ready and reports whether it did. Unlike TriggerAnimEvent, it
    /// leaves the current step and the targets untouched.
    /// </summary>
    public bool ChangeAnim(DilaoAnimationState p_JumpType) {
        if (fsm == null || fsm.currentStateID != DilaoAnimationState.Ready) {
            return false;
        }
        fsm.Jump(p_JumpType);
        return true;
    }
    /// <summary>
    /// Copies the profile's HP into the monster bar; when the debug overlay is on, it also lists
    /// the monster's base stats.
    /// </summary>
    public void ResetMonsterHpBar(MonsterProfile p_Monster) {
        if (p_Monster != null && monsterHpBar != null) {
            monsterHpBar.SetHpBar(p_Monster.hp, p_Monster.maxHp);
            if (GameSetting.uiManager.ShowDebugMessage) {
                GameSetting.uiManager.AddOnguiList("debugMonster", "当前怪物信息 "+p_Monster.monsterDef.name + " bili:"+p_Monster.baseBili + " yanzhi:"+p_Monster.baseYanzhi + " zouwei:"+p_Monster.baseZouwei + " jizhi:"+p_Monster.baseJizhi + " piqi:"+p_Monster.basePiqi + " haoyun:"+p_Monster.baseHaoyun);
            }
        }
    }
    /// <summary>
    /// Refreshes the HP bar of the slot holding p_HeroDef from that hero's profile. It logs and
    /// returns when the hero is in no slot, and returns quietly when no profile exists.
    /// </summary>
    public void ResetHpBar(HeroDef p_HeroDef) {
        if (p_HeroDef == null) {
            return;
        }
        HeroDefaultAnim l_TargetHeroAnim = GetHeroAnimByHeroDef(p_HeroDef);
        HeroProfile l_HeroProfile = null;
        if (l_TargetHeroAnim == null) {
            Debug.LogError("重置HP条出错");
            return;
        }
        l_HeroProfile = GameSetting.gameManager.GetHeroProfileByID(p_HeroDef.id);
        if (l_HeroProfile == null) {
            return;
        }
        if (l_TargetHeroAnim == hero1Anim && hero1HpBar != null) {
            hero1HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
        }
        else if (l_TargetHeroAnim == hero2Anim && hero2HpBar != null) {
            hero2HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
        }
        else if (l_TargetHeroAnim == hero3Anim && hero3HpBar != null) {
            hero3HpBar.SetHpBar(l_HeroProfile.hp, l_HeroProfile.maxHp);
        }
    }
    /// <summary>
    /// Returns the first slot, in order 1 to 3, whose hero has the same id as p_HeroDef, or null
    /// when none does.
    /// </summary>
    public HeroDefaultAnim GetHeroAnimByHeroDef(HeroDef p_HeroDef) {
        if (p_HeroDef == null) {
            return null;
        }
        if (hero1Anim != null && hero1Anim.heroDef != null && hero1Anim.heroDef.id == p_HeroDef.id) {
            return hero1Anim;
        }
        else if (hero2Anim != null && hero2Anim.heroDef != null && hero2Anim.heroDef.id == p_HeroDef.id) {
            return hero2Anim;
        }
        else if (hero3Anim != null && hero3Anim.heroDef != null && hero3Anim.heroDef.id == p_HeroDef.id) {
            return hero3Anim;
        }
        return null;
    }
    /// <summary>
    /// 设置史莱姆的怪物显示层次。
    /// </summary>
    /// <param name="p_IsMaxOrMin">在最前面还是最后面。</param>
    public void SetSlimeLayer(bool p_IsMaxOrMin) {
        // Only non-human monsters change. A "picture" child is used when present, otherwise body,
        // eye1 and eye2, which must all exist. Each gets layer 5, Unity's built-in UI layer. In
        // front mode the sort orders are 5000, or 5001 to 5003; behind, they are 1, or 1 to 3. The
        // eyes always sort above the body.
        Transform l_Body = null;
        Transform l_Eye1 = null;
        Transform l_Eye2 = null;
        Transform l_Picture = null;
        int l_SlimeMaxLayer = 5000; //5000 设置了5000层，其他伙伴层数都不会超过这个层数。
        
        if (monster == null) {
            return;
        }
        if(monsterIsHumanType) {
            return;
        }
        l_Body = monster.transform.Find("body");
        l_Eye1 = monster.transform.Find("body/eye1");
        l_Eye2 = monster.transform.Find("body/eye2");
        l_Picture = monster.transform.Find("picture");
        if (l_Picture != null) {
            l_Picture.gameObject.layer = 5;
            if (p_IsMaxOrMin) {
                l_Picture.GetComponent<SpriteRenderer>().sortingOrder = l_SlimeMaxLayer;
            }
            else {
                l_Picture.GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
        }
        else if (l_Body != null && l_Eye1 != null && l_Eye2 != null) {
            l_Body.gameObject.layer = 5;
            l_Eye1.gameObject.layer = 5;
            l_Eye2.gameObject.layer = 5;
            if (p_IsMaxOrMin) {
                l_Body.GetComponent<SpriteRenderer>().sortingOrder = l_SlimeMaxLayer + 1;
                l_Eye1.GetComponent<SpriteRenderer>().sortingOrder = l_SlimeMaxLayer + 2;
                l_Eye2.GetComponent<SpriteRenderer>().sortingOrder = l_SlimeMaxLayer + 3;
            }
            else {
                l_Body.GetComponent<SpriteRenderer>().sortingOrder = 1;
                l_Eye1.GetComponent<SpriteRenderer>().sortingOrder = 2;
                l_Eye2.GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
        }
    }
    /// <summary>
    /// 重置动画。
    /// </summary>
    /// <param name="p_Info">当前的猫仙信息。</param>
    public void ResetAnim(DilaoMaoxianInfo p_Info) {
        // Rebuilds the scene from a saved info. It first stores the info and freezes and empties
        // every cooldown bar, and hides all bars unless the state is "dilao". Bonus states and
        // waiting states get their final pose. At step index 0 it does nothing more. Otherwise it
        // restores the pose of the current step and shows the monster bar.
        if (p_Info == null) {
            return;
        }
        BattleInfo l_BattleInfo = null;
        currentMaoxianInfo = p_Info;
        CheckResetCdBar("reset", p_Info);
        if (p_Info.maoxianState != "dilao") {
            if (hero1HpBar != null) {
                hero1HpBar.gameObject.SetActive(false);
            }
            if (hero2HpBar != null) {
                hero2HpBar.gameObject.SetActive(false);
            }
            if (hero3HpBar != null) {
                hero3HpBar.gameObject.SetActive(false);
            }
            if (monsterHpBar != null) {
                monsterHpBar.gameObject.SetActive(false);
            }
        }
        //在这儿说明需要知道当时的狀態。
        if ((p_Info.targetBattleInfo == null && p_Info.battleStepIndex != 0) || 
            (p_Info.maoxianState == "bouns" || p_Info.maoxianState == "waitBouns")) {
            // Reached for the bonus states, or when no target step exists past index 0. In the
            // second case only "waitStandPointEmpty" gets a pose; any other state returns with
            // nothing posed.
            if (p_Info.maoxianState == "bouns" || p_Info.maoxianState == "waitBouns") {
                DilaoComplete(p_Info.bounsState);
            }
            else if (p_Info.maoxianState == "waitStandPointEmpty") {
                DilaoComplete("waitEmpty");
            }
            return;
        }
        else if (p_Info.battleStepIndex == 0) {
            return;
        }
        // An index past the end of the step list is logged and ends the restore.
        if(p_Info.dilaoBattleStepList != null && p_Info.battleStepIndex < p_Info.dilaoBattleStepList.Count) {
            l_BattleInfo = p_Info.dilaoBattleStepList[p_Info.battleStepIndex];
        }else {
            Debug.LogError("战斗步骤疑似出错:" + p_Info.battleStepIndex + " count:" + (p_Info.dilaoBattleStepList != null ? p_Info.dilaoBattleStepList.Count : 0));
            return ;
        }
        // A run or arrival step resumes running with scrolling backgrounds and the monster waiting
        // at slimeStartPoint.
        if (l_BattleInfo.battleType == DilaoAnimationState.Run || l_BattleInfo.battleType == DilaoAnimationState.MonsterCome) {
            StartRunEffect(true);
            if (frontBackMoveLogic != null) {
                frontBackMoveLogic.StartEffect();
            }
            if (backMoveLogic != null) {
                backMoveLogic.StartEffect();
            }
            if (monster != null && slimeStartPoint != null) {
                monster.transform.localPosition = slimeStartPoint.localPosition;
            }
        }
        else if (l_BattleInfo.battleType == DilaoAnimationState.HeroAttackMonster || l_BattleInfo.battleType == DilaoAnimationState.MonsterAttackHero) {
            // An attack step needs the step's monster already standing in place, so it is
            // recreated at slimeStopPoint and the cooldowns are recomputed.
            if (monster != null) {
                NGUITools.Destroy(monster);
                monster = null;
            }
            if (l_BattleInfo.targetMonster == null) {
                monster = CreateMonsterPrefab(MonsterConfig.GetDefinition("1"));
            }
            else {
                monster = CreateMonsterPrefab(l_BattleInfo.targetMonster.monsterDef);
            }
            if (monster != null) {
                slimeTweenPosX = monster.GetComponent<TweenPositionX>();
                slimeTweenPosY = monster.GetComponent<TweenPositionY>();
                slimeTweenPosX.animationCurve = slimeMovePosXCurve;
            }
            if (slimeTweenPosY != null) {
                slimeTweenPosY.animationCurve = slimeMovePosXCurve;
            }
            if (monster != null) {
                slimeTweenRotate = monster.GetComponent<TweenRotation>();
                slimeTweenRotate.animationCurve = slimeFlyRotateCurve;
            }
            if(!isAdd) {
                EventDelegate l_EventDelegate = new EventDelegate(this, "SlimeGoComplete");
                if (slimeTweenPosX != null) {
                    slimeTweenPosX.onFinished.Add(l_EventDelegate);
                }
                isAdd = true;
            }
            if(slimeTweenPosX != null) {
                slimeTweenPosX.enabled = false;
            }
            if (slimeTweenPosY != null) {
                slimeTweenPosY.enabled = false;
            }
            if (monster != null && slimeStopPoint != null) {
                monster.transform.localPosition = slimeStopPoint.localPosition;
            }
            CheckResetCdBar("dilao", p_Info);
        }
        //比较容易出现在设置上出现问题的逻辑。怪物选择错误
        //比较容易出现在设置上出现问题的逻辑。伙伴CD没有重置
        if (currentMaoxianInfo != null && currentMaoxianInfo.targetBattleInfo != null && currentMaoxianInfo.targetBattleInfo.targetMonster != null && currentMaoxianInfo.targetBattleInfo.targetMonster != executeMonster) {
            // Keeps executeMonster in step with the info's target monster, so the bar below shows
            // the right HP.
            executeMonster = currentMaoxianInfo.targetBattleInfo.targetMonster;
        }

        monsterHpBar.gameObject.SetActive(true);
        monsterHpBar.SetBot(monster);
        //比较容易出现在设置上出现问题的逻辑。
        if (currentMaoxianInfo != null && executeMonster != null) {
            ResetMonsterHpBar(executeMonster);
        }
        
    }
    /// <summary>
    /// With "dilao", recomputes each hero's and the monster's cooldown from the saved info, fills
    /// in the bars and unfreezes them. With any other state, it freezes and empties every cooldown
    /// bar.
    /// </summary>
    public void CheckResetCdBar(string p_State , DilaoMaoxianInfo p_MaoxianInfo) {
        if (p_MaoxianInfo == null) {
            return;
        }
        if (p_State == "dilao") {
            if (p_MaoxianInfo.heroList == null || p_MaoxianInfo.heroList.Count == 0 || p_MaoxianInfo.dilaoMonsterProfileList == null || p_MaoxianInfo.dilaoMonsterProfileList.Count == 0) {
                Debug.LogError("重置CD出错!!");
                return;
            }
            HeroMessageLogic l_Hero = null;
            HeroDefaultAnim l_HeroAnim = null;
            foreach (HeroProfile l_Profile in p_MaoxianInfo.heroList) {
                l_HeroAnim = GetHeroAnimByHeroDef(l_Profile.def);
                if (l_HeroAnim == null || l_Profile == null) {
                    continue;
                }
                // Each hero starts from the seconds remaining until dilaoNeedWaitTime.
                l_Profile.currentCoolDown = (float)(p_MaoxianInfo.dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble());

                if (l_HeroAnim == null) {
                    Debug.LogError("CD重置错误！");
                    return;
                }
                if (l_HeroAnim == hero1Anim) {
                    l_Hero = hero1HpBar;
                }
                else if (l_HeroAnim == hero2Anim) {
                    l_Hero = hero2HpBar;
                }
                else if (l_HeroAnim == hero3Anim) {
                    l_Hero = hero3HpBar;
                }
                
                if (l_Hero == null || p_MaoxianInfo.dilaoBattleStepList == null) {
                    continue;
                }
                // Steps before battleStepIndex replay the cooldown: each attack step subtracts its
                // waitTime, wrapping by adding attackCoolDown when the result reaches zero or
                // below. At the current index throughTime is subtracted and the bar is set.
                // Example: 4 remaining, then steps of 3 and 2 with attackCoolDown 5, gives 1, then
                // -1+5=4. With throughTime 0.5 the bar shows 3.5.
                for (int i = 0; i < p_MaoxianInfo.dilaoBattleStepList.Count;i ++) {
                    if (i >= p_MaoxianInfo.battleStepIndex) {
                        l_Profile.currentCoolDown -= p_MaoxianInfo.throughTime;
                        l_Hero.SetCDBar(l_Profile.currentCoolDown, l_Profile.attackCoolDown);
                        break;
                    }
                    else if (p_MaoxianInfo.dilaoBattleStepList[i].battleType == DilaoAnimationState.HeroAttackMonster || p_MaoxianInfo.dilaoBattleStepList[i].battleType == DilaoAnimationState.MonsterAttackHero) {
                        l_Profile.currentCoolDown -= p_MaoxianInfo.dilaoBattleStepList[i].waitTime;
                        if (l_Profile.currentCoolDown <= 0.0f) {
                            l_Profile.currentCoolDown += l_Profile.attackCoolDown;
                        }
                    }
                }
            }

            //重置怪物CD值。
            MonsterProfile l_MonsterProfile = null;
            // The monster continues from whatever currentCoolDown its profile already holds; it is
            // not reset from the clock like the heroes.
            HeroMessageLogic l_HeroMessageLogic = monsterHpBar;
            int l_MonsterIndex = 0;
            if (p_MaoxianInfo.dilaoMonsterProfileList == null || p_MaoxianInfo.dilaoMonsterProfileList.Count == 0) {
                return;
            }
            l_MonsterProfile = p_MaoxianInfo.dilaoMonsterProfileList[l_MonsterIndex];

            if (l_MonsterProfile == null) {
                return;
            }
            for (int i = 0; i < p_MaoxianInfo.dilaoBattleStepList.Count; i++) {
                if (i >= p_MaoxianInfo.battleStepIndex) {
                    l_MonsterProfile.currentCoolDown -= p_MaoxianInfo.throughTime;
                    if (l_HeroMessageLogic != null) {
                        l_HeroMessageLogic.SetCDBar(l_MonsterProfile.currentCoolDown, l_MonsterProfile.attackCoolDown);
                    }
                    break;
                }
                else if (p_MaoxianInfo.dilaoBattleStepList[i].battleType == DilaoAnimationState.HeroAttackMonster && p_MaoxianInfo.dilaoBattleStepList[i].battleResult == "dead") {
                    //怪物死掉。
                    Debug.LogError("打败怪物:" + p_MaoxianInfo.dilaoBattleStepList[i].index);
                    // Each killing step before the current index switches to the next monster
                    // profile. The list therefore needs one more entry than the number of such
                    // kills, or this indexing throws.
                    l_MonsterIndex ++;
                    l_MonsterProfile = p_MaoxianInfo.dilaoMonsterProfileList[l_MonsterIndex];
                }
                else if (p_MaoxianInfo.dilaoBattleStepList[i].battleType == DilaoAnimationState.HeroAttackMonster || p_MaoxianInfo.dilaoBattleStepList[i].battleType == DilaoAnimationState.MonsterAttackHero) {
                    l_MonsterProfile.currentCoolDown -= p_MaoxianInfo.dilaoBattleStepList[i].waitTime;
                    if (l_MonsterProfile.currentCoolDown <= 0.0f) {
                        l_MonsterProfile.currentCoolDown += l_MonsterProfile.attackCoolDown;
                    }
                }
            }
            //无变量Reset靠这段顶着。
            if (hero1HpBar != null) {
                // Every present bar is then set again from the seconds remaining until
                // dilaoNeedWaitTime, replacing the per-step values set above.
                hero1HpBar.SetCDBar((float)(p_MaoxianInfo.dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble()), -1);
            }
            if (hero2HpBar != null) {
                hero2HpBar.SetCDBar((float)(p_MaoxianInfo.dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble()), -1);
            }
            if (hero3HpBar != null) {
                hero3HpBar.SetCDBar((float)(p_MaoxianInfo.dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble()),-1 );
            }
            if (monsterHpBar != null) {
                monsterHpBar.SetCDBar((float)(p_MaoxianInfo.dilaoNeedWaitTime - GameSetting.GetSystemTimeDouble()), -1);
            }
            updateCDLock = true;
        }
        else {
            updateCDLock = false;
            if (hero1HpBar != null) {
                hero1HpBar.SetCDBarFillAmount(0.0f);
            }
            if (hero2HpBar != null) {
                hero2HpBar.SetCDBarFillAmount(0.0f);
            }
            if (hero3HpBar != null) {
                hero3HpBar.SetCDBarFillAmount(0.0f);
            }
            if (monsterHpBar != null) {
                monsterHpBar.SetCDBarFillAmount(0.0f);
            }
        }
    }
    /// <summary>
    /// Empties the acting side's cooldown bar when its turn starts: the hero's slot bar when p_Hero
    /// is given, otherwise the monster's bar. It logs and returns when the hero is in no slot.
    /// </summary>
    public void CheckCdBarIsFull(HeroDef p_Hero, MonsterProfile p_MonsterProfile) {
        if (p_Hero != null) {
            HeroDefaultAnim l_TargetHeroAnim = GetHeroAnimByHeroDef(p_Hero);
            if (l_TargetHeroAnim == null) {
                Debug.LogError("重置HP条出错");
                return;
            }
            if (l_TargetHeroAnim == hero1Anim) {
                hero1HpBar.SetCDBarFillAmount(0.0f);
            }
            else if (l_TargetHeroAnim == hero2Anim) {
                hero2HpBar.SetCDBarFillAmount(0.0f);
            }
            else if (l_TargetHeroAnim == hero3Anim) {
                hero3HpBar.SetCDBarFillAmount(0.0f);
            }
        }
        else if (p_MonsterProfile != null && monsterHpBar != null) {
            monsterHpBar.SetCDBarFillAmount(0.0f);
        }
    }
    /// <summary>
    /// Gates cooldown ticking in the Ready state; see CheckResetCdBar for where it is set.
    /// </summary>
    private bool updateCDLock = false; //默认CD锁定非张。
    /// <summary>
    /// Set only by ResetAnim. Ready ticking, Init and MonsterCome read it, and the bars stay frozen
    /// while it is null.
    /// </summary>
    private DilaoMaoxianInfo currentMaoxianInfo = null;     //当前地牢信息。
    private HeroPartsLayerLogic monsterPartsLogic = null;
}
