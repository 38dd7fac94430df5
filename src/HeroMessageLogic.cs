/*
 * A floating NGUI widget that follows a unit (the "bot") in one of three modes, chosen by which
 * initialiser is called: a speech bubble with typewriter text, a buff or debuff skill icon, or an
 * HP bar with a cooldown bar. m_LogicState holds the mode and its lifecycle (message to
 * messageEnd, skill to skillDelete to skillEnd, or hpBar), and m_ParentIsUI ("local", "3d" or
 * "world") chooses how the position is derived from the bot. Unity's Update is empty, and Unity
 * does not call the lowercase update() itself, so the owner must call it each frame. Each update()
 * call moves the widget, eases the HP bar, fades the widget out and hands it to
 * HeroMessageManager.DestroyItem when destroyWaitTime passes, and advances the rising animation.
 * StartEffect fades the widget in, and TextFinish, bound to the typewriter's finish event, sets
 * the message deadline.
 */
using UnityEngine;

public class HeroMessageLogic : MonoBehaviour
{
    [HideInInspector]
    public GameObject m_MessageHeroBot;
    [HideInInspector]
    public UISprite m_MessageBackSprite;
    [HideInInspector]
    public UISprite m_MessageArror;
    [HideInInspector]
    public UILabel m_MessageLabel;
    [HideInInspector]
    public TypewriterEffect m_writeEffect;

    private HeroMessageManager messageManager;
    private Vector3 messagePos;
    /// <summary>
    /// True from StartEffect or ResetText until the message is destroyed; it gates both TextFinish
    /// and the message's destroy step.
    /// </summary>
    private bool messageActive;
    [HideInInspector]
    public float destroyWaitTime;
    [HideInInspector]
    public bool textEffectSwitch;
    [HideInInspector]
    public bool changeUINeedClose;

    /// <summary>
    /// True while a rising step is animating.
    /// </summary>
    private bool upEffectSwtich;
    /// <summary>
    /// Extra vertical offset added when a message or a "3d" skill icon is positioned.
    /// </summary>
    private float upEffectY;
    /// <summary>
    /// Rising steps requested while one is already running; each is played after the current one.
    /// </summary>
    private int waitUpCount;
    /// <summary>
    /// Padding, in pixels, added around the label to size the bubble background.
    /// </summary>
    private static int BackSpritePlusX = 20;
    private static int BackSpritePlusY = 15;
    /// <summary>
    /// Height gained by each rising step.
    /// </summary>
    private static float UpEffectValue = 0.07f;
    /// <summary>
    /// local/3d/world
    /// </summary>
    private string m_ParentIsUI;
    /// <summary>
    /// Mode and lifecycle stage; every branch in update() checks it, so an empty value leaves the
    /// widget idle.
    /// </summary>
    private string m_LogicState = string.Empty;

    public string tempName;
    [HideInInspector]
    public UISprite hpBarSprite;
    [HideInInspector]
    public UISprite hpBarBackSprite;
    [HideInInspector]
    public UILabel hpBarLabel;
    private float onguiMaxHp;

    [HideInInspector]
    public UISprite cdBarSprite;
    /// <summary>
    /// Fill fraction the HP bar eases toward, nominally 0 to 1.
    /// </summary>
    [HideInInspector]
    public float targetHpValue;
    [HideInInspector]
    public float maxCD;
    /// <summary>
    /// Remaining cooldown in the same units as maxCD; the cooldown bar shows the elapsed part.
    /// </summary>
    [HideInInspector]
    public float currentCD;
    private float cdValue;
    private UISprite m_SkillIconSprite;
    private UISprite m_ArrowSprite;
    /// <summary>
    /// Maps rising progress (0 to 1) to the interpolation factor between originalY and targetY.
    /// </summary>
    public AnimationCurve UpEffectCurve;
    void Start()
    {
        tempName = this.transform.name;
    }

    void Update()
    {

    }
    public void update()
    {
        if (m_MessageHeroBot != null && m_LogicState == "hpBar")
        {
            // Moves the fill by 0.01 per call toward the target, with a ±0.01 dead zone: from 0.50
            // to a target of 0.80 takes about 30 calls.
            if ((targetHpValue - hpBarSprite.fillAmount) > 0.01f)
            {
                hpBarSprite.fillAmount += 0.01f;
            }
            else
            if ((targetHpValue - hpBarSprite.fillAmount) < -0.01f)
            {
                hpBarSprite.fillAmount -= 0.01f;
            }
        }
        // Only the state and mode pairs listed here are repositioned each call; a "world" message,
        // a "world" skill icon and a "local" or "3d" HP bar stay where their Init placed them.
        if (m_MessageHeroBot != null && m_ParentIsUI == "3d" && m_LogicState == "message")
        {
            messagePos = GameSetting.uiManager.WorldToNgui(m_MessageHeroBot);
            messagePos.y += GameSetting.HeroMessagePlusY + upEffectY;
            this.transform.position = messagePos;
        }
        else if (m_MessageHeroBot != null && m_ParentIsUI == "local" && m_LogicState == "message")
        {
            messagePos = m_MessageHeroBot.transform.position;
            messagePos.y += (GameSetting.HeroMessagePlusY * 1.2f) + upEffectY;
            this.transform.position = messagePos;
        }
        else if (m_MessageHeroBot != null && m_ParentIsUI == "3d" && m_LogicState == "skill")
        {
            // A "3d" skill icon is raised only by upEffectY (0.28 from Init), so the extra height
            // Init added applies only until the first update() call.
            messagePos = GameSetting.uiManager.WorldToNgui(m_MessageHeroBot);
            messagePos.y += upEffectY;
            this.transform.position = messagePos;
        }
        else if (m_MessageHeroBot != null && m_ParentIsUI == "world" && m_LogicState == "skill")
        {
        }
        else if (m_MessageHeroBot != null && m_ParentIsUI == "world" && m_LogicState == "hpBar")
        {
            // A "world" HP bar sits 0.07 below the bot, although InitHpBar first placed it 0.2
            // above.
            messagePos = m_MessageHeroBot.transform.position;
            messagePos.y -= (0.07f);
            this.transform.position = messagePos;
        }

        // Fade-out begins one effect time before the deadline; for example, with an effect time of
        // 0.5 and a deadline of 10, it starts once Time.time passes 9.5. The message is guarded by
        // textEffectSwitch and the skill by its change to skillDelete, so each tween starts only
        // once.
        if (destroyWaitTime > 0
            && Time.time > (destroyWaitTime - GameSetting.HeroMessageEffectTime)
            && textEffectSwitch == true && m_LogicState == "message")
        {
            TweenAlpha.Begin(this.gameObject, GameSetting.HeroMessageEffectTime, 0);
            textEffectSwitch = false;
        }else
             if (destroyWaitTime > 0
            && Time.time > (destroyWaitTime - GameSetting.HeroMessageEffectTime) && m_LogicState == "skill")
        {
            TweenAlpha.Begin(this.gameObject, GameSetting.HeroMessageEffectTime, 0);
            m_LogicState = "skillDelete";
        }
        // At the deadline, a message is handed to DestroyItem with false and a skill icon with
        // true; the state change that follows ensures DestroyItem is called only once.
        if (destroyWaitTime > 0 && Time.time > destroyWaitTime && messageActive == true && m_LogicState == "message")
        {
            messageActive = false;
            messageManager.DestroyItem(this, false);
            m_LogicState = "messageEnd";
        }
        else
            if (destroyWaitTime > 0 && Time.time > destroyWaitTime && m_LogicState == "skillDelete")
        {
            messageManager.DestroyItem(this, true);
            m_LogicState = "skillEnd";
        }

        // Runs every call, but only has an effect for messages with a rising step in progress.
        UpEffectUpdate(GameSetting.HeroMessageEffectTime);
    }

    /// <summary>
    /// Resets all per-use state before binding to the bot. Depths use a band of 6 per sort index:
    /// index 0 gives background 7, fill 8 and label 9, and index 1 gives 13, 14 and 15.
    /// </summary>
    public void InitHpBar(GameObject p_HeroBot, float p_Hp, float p_MaxHp, int p_SortIndex, string p_TransformType = "local")
    {
        messageManager = GameSetting.uiManager.heroMessageManager;
        messageActive = false;
        textEffectSwitch = false;
        upEffectSwtich = false;
        changeUINeedClose = false;
        m_LogicState = "hpBar";
        upEffectY = 0;
        waitUpCount = 0;
        originalY = 0f;
        targetY = 0f;
        m_MessageHeroBot = p_HeroBot;
        hpBarSprite = this.transform.GetComponent<UISprite>();
        cdBarSprite = this.transform.Find("CdBar").GetComponent<UISprite>();
        hpBarBackSprite = this.transform.Find("Back").GetComponent<UISprite>();
        hpBarLabel = this.transform.Find("Label").GetComponent<UILabel>();
        m_ParentIsUI = p_TransformType;
        destroyWaitTime = -1;
        hpBarLabel.depth = 3;
        hpBarSprite.depth = 2;
        hpBarBackSprite.depth = 1;
        hpBarLabel.depth = hpBarLabel.depth + (6 * (p_SortIndex + 1));
        hpBarSprite.depth = hpBarSprite.depth + (6 * (p_SortIndex + 1));
        hpBarBackSprite.depth = hpBarBackSprite.depth + (6 * (p_SortIndex + 1));

        if (m_ParentIsUI == "local")
        {
            messagePos = m_MessageHeroBot.transform.localPosition;
            this.transform.localPosition = messagePos;
        }
        else
        if (m_ParentIsUI == "3d")
        {
            // A "3d" bar is placed below the bot's projected point, and upEffectY is set to 0.28,
            // although update() does not move hpBar widgets in this mode.
            messagePos = GameSetting.uiManager.WorldToNgui(m_MessageHeroBot);
            messagePos.y -= (GameSetting.HeroMessagePlusY + 0.1f);
            upEffectY = 0.28f;
            this.transform.position = messagePos;

        }
        else
        if (m_ParentIsUI == "world")
        {
            messagePos = m_MessageHeroBot.transform.position;
            messagePos.y += 0.2f;
            this.transform.position = messagePos;

        }
        // Both the fill and its target start at the true ratio, so there is no easing on the first
        // frame; the label truncates to whole numbers, so 75.9 out of 100 shows as "75/100".
        float tempv = p_Hp / p_MaxHp;
        onguiMaxHp = p_MaxHp;
        hpBarSprite.fillAmount = tempv;
        cdBarSprite.fillAmount = 0;
        targetHpValue = tempv;
        hpBarLabel.text = ((int)p_Hp).ToString() + "/" + ((int)(p_MaxHp)).ToString();

    }

    /// <summary>
    /// A null bot is logged as an error but still assigned.
    /// </summary>
    public void SetBot(GameObject p_Bot)
    {
        if(p_Bot == null)
            Debug.LogError("!!!");
        m_MessageHeroBot = p_Bot;
    }

    /// <summary>
    /// The target ratio uses the unclamped value; the clamp to 0 below affects only the label text.
    /// update() then eases the bar toward the target.
    /// </summary>
    public void SetHpBar(float p_TargetHp,float p_MaxHp)
    {
        onguiMaxHp = p_MaxHp;
        targetHpValue = (p_TargetHp / p_MaxHp);

        if (p_TargetHp < 0)
        { p_TargetHp = 0; }
        hpBarLabel.text = ((int)p_TargetHp).ToString() + "/" + ((int)(p_MaxHp)).ToString();
    }

    public void CheckCdBarIsFull()
    {
        // When the bar is full or nothing remains, the cooldown restarts: currentCD is set back to
        // maxCD and the fill to 0.
        if (cdBarSprite.fillAmount >= 1.0f || currentCD <= 0)
        {
            currentCD = maxCD;
            cdBarSprite.fillAmount = 0;
        }
    }

    /// <summary>
    /// 通过百分比填充
    /// </summary>
    /// <param name="p_Fillamount">填充值 0-1</param>
    public void SetCDBarFillAmount(float p_Fillamount)
    {
        cdBarSprite.fillAmount = p_Fillamount;
        currentCD = maxCD*(1-p_Fillamount);
        if (currentCD > maxCD)
        {
            currentCD = maxCD;
        }
    }

    /// <summary>
    /// A p_MaxCD of zero or below keeps the previous maxCD. The fill is elapsed over max: with max
    /// 10 and 4 remaining, the fill is 0.6. It shows 0 when nothing has elapsed or when the
    /// cooldown is over.
    /// </summary>
    public void SetCDBar(float p_TargetCD, float p_MaxCD = -1)
    {
        cdValue = 0;
        if (p_MaxCD > 0)
        {
            maxCD = p_MaxCD;
        }
        currentCD = p_TargetCD;
        cdValue = maxCD - currentCD;
        if (cdValue <= 0 || currentCD <= 0)
        {
            cdBarSprite.fillAmount = 0;
        }
        else
        {
            cdBarSprite.fillAmount = (float)(cdValue / maxCD);
        }
    }

    /// <summary>
    /// 依次次毫秒改CD值  可使用 UpdateInterval[Time] GameSetting.HeroMessageUpdateInterval
    /// </summary>
    public void CalculateCDBar(float p_TargetCD)
    {
        cdValue = 0;
        currentCD -= p_TargetCD;
        cdValue = maxCD - currentCD;
        if (cdValue < 0)
        {
            cdBarSprite.fillAmount = 1f;
        }
        else
        if (currentCD <= 0)
        {
            cdBarSprite.fillAmount = 1f;
        }
        else
        {
            cdBarSprite.fillAmount = (float)(cdValue / maxCD);


        }


    }
    /// <summary>
    /// An empty p_text keeps the label's existing text. The background is the label size plus
    /// padding, and any width under 60 becomes 100: a 30-pixel label gives 50, which is raised to
    /// 100. The widget is made fully transparent and stays hidden until StartEffect.
    /// </summary>
    public void Init(GameObject p_HeroBot, string p_text, string p_TransformType = "local")
    {
        messageManager = GameSetting.uiManager.heroMessageManager;
        messageActive = false;
        textEffectSwitch = false;
        upEffectSwtich = false;
        changeUINeedClose = false;
        upEffectY = 0;
        waitUpCount = 0;
        originalY = 0f;
        targetY = 0f;
        m_MessageHeroBot = p_HeroBot;
        m_writeEffect = this.transform.GetComponent<TypewriterEffect>();
        m_MessageBackSprite = this.transform.GetComponent<UISprite>();
        m_MessageArror = this.transform.Find("Sprite").GetComponent<UISprite>();
        m_MessageLabel = this.transform.Find("MessageLabel").GetComponent<UILabel>();
        // The TypewriterEffect on MessageLabel replaces the one looked up on the root, and it is
        // the one that drives TextFinish.
        m_writeEffect = this.transform.Find("MessageLabel").GetComponent<TypewriterEffect>();

        m_ParentIsUI = p_TransformType;
        if (!string.IsNullOrEmpty(p_text))
        {
            m_MessageLabel.text = p_text;
        }
        m_MessageBackSprite.width = m_MessageLabel.width + BackSpritePlusX;
        m_MessageBackSprite.height = m_MessageLabel.height + BackSpritePlusY;
        if(m_MessageBackSprite.width < 60)
        {
            m_MessageBackSprite.width = 100;
        }
        // NGUI's EventDelegate locates TextFinish by name, which is how the private method is
        // reached from the typewriter's finish event.
        EventDelegate tempDE = new EventDelegate(this, "TextFinish");
        m_writeEffect.onFinished.Add(tempDE);
        TweenAlpha.Begin(this.gameObject, 0, 0);
        destroyWaitTime = -1;

        if (m_ParentIsUI == "local")
        {
            messagePos = m_MessageHeroBot.transform.localPosition;
            this.transform.localPosition = messagePos;
        }
        else
        if (m_ParentIsUI == "3d")
        {
            messagePos = GameSetting.uiManager.WorldToNgui(m_MessageHeroBot);
            messagePos.y += GameSetting.HeroMessagePlusY;
            this.transform.position = messagePos;

        }
        else
            if (m_ParentIsUI == "world")
        {
            messagePos = m_MessageHeroBot.transform.position;
            messagePos.y += GameSetting.HeroMessagePlusY;
            this.transform.position = messagePos;

        }
        m_LogicState = "message";
    }

    /// <summary>
    /// Skill types Normal and LifeBuff get the "buff" arrow and every other type gets "debuff".
    /// Fixed depths of 99 to 101 draw the icon above other widgets. destroyWaitTime stays -1 until
    /// StartEffect sets a lifetime.
    /// </summary>
    public void Init(GameObject p_HeroBot, int p_SkillID, string p_TransformType = "local", float p_PlusY = 0f)
    {
        SkillDef tempDef = SkillConfig.GetDefinition(p_SkillID);
        
        messageManager = GameSetting.uiManager.heroMessageManager;
        messageActive = false;
        textEffectSwitch = false;
        upEffectSwtich = false;
        changeUINeedClose = false;
        m_LogicState = "skill";
        upEffectY = 0;
        waitUpCount = 0;
        originalY = 0f;
        targetY = 0f;
        m_MessageHeroBot = p_HeroBot;
        m_MessageBackSprite = this.transform.GetComponent<UISprite>();
        m_SkillIconSprite = this.transform.Find("Icon").GetComponent<UISprite>();
        m_SkillIconSprite.spriteName = tempDef.skillIconName; ;
        m_ArrowSprite = this.transform.Find("Arrow").GetComponent<UISprite>();
        m_ParentIsUI = p_TransformType;
        if (tempDef.skillType == SkillType.Normal || tempDef.skillType == SkillType.LifeBuff)
        {
            m_ArrowSprite.spriteName = "buff";
        }
        else
        {
            m_ArrowSprite.spriteName = "debuff";
        }
        TweenAlpha.Begin(this.gameObject, 0, 0);
        destroyWaitTime = -1;
        m_MessageBackSprite.depth = 99;
        m_SkillIconSprite.depth = 100;
        m_ArrowSprite.depth = 101;
        if (m_ParentIsUI == "local")
        {
            messagePos = m_MessageHeroBot.transform.localPosition;
            messagePos.y += p_PlusY;
            this.transform.localPosition = messagePos;
        }
        else
        if (m_ParentIsUI == "3d")
        {
            messagePos = GameSetting.uiManager.WorldToNgui(m_MessageHeroBot);
            messagePos.y += GameSetting.HeroMessagePlusY + 0.1f + p_PlusY;
            upEffectY = 0.28f;
            this.transform.position = messagePos;

        }
        else
            if (m_ParentIsUI == "world")
        {
            messagePos = m_MessageHeroBot.transform.position;
            messagePos.y += GameSetting.HeroMessagePlusY + 0.1f + p_PlusY;
            this.transform.position = messagePos;

        }
    }


    /// <summary>
    /// 更新UP特效
    /// </summary>
    private void UpEffectUpdate(float p_EffectTime)
    {
        // Progress is elapsed time over the effect time, shaped by UpEffectCurve. When a step ends
        // and more are queued, the next one starts where the last ended: 0 to 0.07, then 0.07 to
        // 0.14.
        if (upEffectSwtich == true && m_LogicState == "message")
        {
            value = effectTime / p_EffectTime;
            upEffectY = Mathf.Lerp(originalY, targetY, UpEffectCurve.Evaluate(value));
            effectTime += Time.deltaTime;
            if (value >= 1)
            {
                if (waitUpCount > 0)
                {
                    waitUpCount--;
                    originalY += UpEffectValue;
                    targetY = originalY + UpEffectValue;
                    effectTime = 0;
                }
                else
                {
                    upEffectSwtich = false;
                }
            }
        }
    }
    private float value;
    private float effectTime;
    private float originalY;
    private float targetY;

    /// <summary>
    /// A skill icon fades in and gets a fixed 3.5-second lifetime. A message fades in and restarts
    /// its typewriter, and its deadline is set later, when typing finishes.
    /// </summary>
    public void StartEffect()
    {
        if (m_LogicState == "skill")
        {
            TweenAlpha.Begin(this.gameObject, GameSetting.HeroMessageEffectTime, 1);
            destroyWaitTime = Time.time + 3.5f;
        }
        else
        if (m_LogicState == "message")
        {
            TweenAlpha.Begin(this.gameObject, GameSetting.HeroMessageEffectTime, 1);
            m_writeEffect.ResetToBeginning();
            messageActive = true;
            textEffectSwitch = true;
        }
    }

    /// <summary>
    /// The wait after typing uses a fixed 15 characters' worth of per-character time, not the
    /// text's real length; ResetText uses the real length.
    /// </summary>
    private void TextFinish()
    {
        if (messageActive == true)
        {
            destroyWaitTime = GameSetting.HeroMessageDefaultWaitTime + (15 * GameSetting.HeroMessageCharWaitTime) + Time.time;
        }
    }

    /// <summary>
    /// Because the fade starts one effect time before the deadline, setting the deadline this close
    /// makes the next update() call begin the fade-out at once.
    /// </summary>
    public void StartDestroyAndEffect()
    {
        destroyWaitTime = GameSetting.HeroMessageEffectTime + Time.time;
    }

    /// <summary>
    /// A request made during a rise is queued. Otherwise, after an earlier rise (targetY above 0)
    /// the new step starts one step higher: a first rise goes 0 to 0.07, and the next call goes
    /// 0.07 to 0.14.
    /// </summary>
    public void StartUpEffect()
    {
        if (upEffectSwtich == true)
        {
            waitUpCount++;
        }
        else
        {
            upEffectSwtich = true;
            if (targetY > 0)
            {
                originalY += UpEffectValue;
                targetY = originalY + UpEffectValue;
            }
            else
            {
                targetY = originalY + UpEffectValue;
            }
            effectTime = 0;
            waitUpCount = 0;
        }


    }


    /// <summary>
    /// 设置图层
    /// </summary>
    public void SetDepth(int index)
    {
        // Each index takes two depths: the background at index*2, and the label and arrow one
        // above. Index 3 gives 6 and 7, so neighbouring indices never share a depth.
        int depth = index * 2;
        int label = depth + 1;
        m_MessageLabel.depth = label;
        m_MessageBackSprite.depth = depth;
        m_MessageArror.depth = depth + 1;
    }

    public void ResetText(string p_text = "")
    {
        if (!string.IsNullOrEmpty(p_text))
        {
            m_MessageLabel.text = p_text;
        }

        // The deadline scales with the text length: the default wait plus one per-character wait
        // for each character, counted from now. The flags re-arm the fade-out and destroy steps in
        // update().
        destroyWaitTime = GameSetting.HeroMessageDefaultWaitTime + (m_MessageLabel.text.Length * GameSetting.HeroMessageCharWaitTime) + Time.time;
        m_writeEffect.ResetToBeginning();
        messageActive = true;
        textEffectSwitch = true;
    }
}
