/*
 * Drives a hero's Animator through an integer "state" parameter and a short-lived "Signal"
 * parameter, and manages the weapon sprite held in the right hand. SetAnim turns a DefaultAnimType
 * or a state name into aniState and shows or hides the sword. Update then writes aniState to the
 * Animator every frame while needUpdateResetAnim is set, and clears Signal once resetSignalTime
 * has passed. The weapon methods find the sword child lazily under bodyup/righthand1/righthand3,
 * cache it in sword, and swap its sprite for a texture loaded from Resources under "NewItem/".
 * InitLayer builds a HeroPartsLayerLogic once, with a sort index cycled through PlayerPrefs.
 */
using UnityEngine;


public class HeroDefaultAnim : MonoBehaviour
{
    /// <summary>
    /// State that Start applies when no other state was set and that ResetAnim returns to; the
    /// string SetAnim overload overwrites it.
    /// </summary>
    public DefaultAnimType defaultAnimType;
    [HideInInspector]
    public Animator heroAni;

    /// <summary>
    /// When true, Update writes aniState into the Animator's "state" integer every frame, so the
    /// value set by SetAnim keeps being reapplied.
    /// </summary>
    public bool needUpdateResetAnim = true;

    /// <summary>
    /// Value written to the Animator "state" parameter; 0 is Idle, and Start only applies
    /// defaultAnimType while this is still 0.
    /// </summary>
    private int aniState;
    [HideInInspector]
    public GameObject sword;
    [HideInInspector]
    public float waitClearSwordTime;
    /// <summary>
    /// true:默认跑能持有武器，false:默认跑不持有武器
    /// </summary>
    [HideInInspector]
    public bool canRunHasSword;

    [HideInInspector]
    public HeroDef heroDef;
    /// <summary>
    /// Created once by InitLayer and kept for the life of this component.
    /// </summary>
    HeroPartsLayerLogic heroPartsLogic;
    /// <summary>
    /// Scale reapplied to the sword every time its sprite is changed.
    /// </summary>
    Vector3 swordScale = new Vector3(0.5f, 0.5f, 0.5f);

    AnimatorStateInfo stateinfo;

    /// <summary>
    /// Euler angles for the parent; facing left is a 180 degree turn about Y, facing right is no
    /// rotation.
    /// </summary>
    Vector3 lookAtLeft = new Vector3(0, 180, 0);
    Vector3 lookAtRight = new Vector3(0, 0, 0);
    /// <summary>
    /// Time.time after which Update resets "Signal" to 0; any value of zero or below means no reset
    /// is pending.
    /// </summary>
    [HideInInspector] public float resetSignalTime = -1.0f;
    /// <summary>
    /// A non-zero state set through SetAnim before Start runs is kept; only a still-zero state is
    /// replaced by defaultAnimType.
    /// </summary>
    void Start()
    {
        heroAni = transform.GetComponent<Animator>();
        if(aniState==0)
            SetAnim(defaultAnimType);
    }
    /// <summary>
    /// An existing heroDef is kept, so the argument is used only when none was assigned yet; the
    /// parts logic is built only on the first call.
    /// </summary>
    public void InitLayer(HeroDef p_HeroDef = null)
    {
        if (heroDef == null)
        {
            heroDef = p_HeroDef;
        }
        if (heroPartsLogic == null)
        {
            // Reads the last index handed out (0 when the key is missing), adds one and wraps
            // after 11, so successive heroes get 1, 2, ... 11, 1, and the counter survives
            // restarts because it is stored in PlayerPrefs.
            int npcSort =  PlayerPrefs.GetInt("npcSortIndex") + 1 ;
            if (npcSort > 11)
            { npcSort = 1; }
            PlayerPrefs.SetInt("npcSortIndex", npcSort);
            heroPartsLogic = new HeroPartsLayerLogic();
            // The layer logic works on the parent transform, and ResetLayer is given the same sort
            // index used at Init.
            heroPartsLogic.Init(this.transform.parent, npcSort, heroDef, false);
            heroPartsLogic.ResetLayer(npcSort);
        }
    }

    void Update()
    {
        // The else branch runs both when the Animator is missing and when per-frame updating is
        // switched off; in either case it looks the Animator up again.
        if ((heroAni == null) == false && needUpdateResetAnim == true)
        {
            heroAni.SetInteger("state", aniState);
        }
        else
        {
            heroAni = this.transform.GetComponent<Animator>();
        }
        // Clears the signal once after its deadline, then sets -1 so the reset is not repeated.
        if (resetSignalTime > 0f && heroAni != null && Time.time > resetSignalTime)
        {
            heroAni.SetInteger("Signal", 0);
            resetSignalTime = -1f;
        }
    }

    public void ResetAnim()
    {
        SetAnim(defaultAnimType);
    }

    public void SetAnim(DefaultAnimType p_State)
    {
        if (sword==null)
        {
            if (this.transform.Find("bodyup/righthand1/righthand3/sword") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword").gameObject; }
            else if (this.transform.Find("bodyup/righthand1/righthand3/sword1") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject; }
        }
        // Battle, WaKuang and WaKuang2 show the sword and every other state hides it (unless
        // canRunHasSword); WaKuang maps to 8 and WaKuang2 to 20, while any enum member without its
        // own case is passed through as its numeric value.
        switch (p_State)
        {
            case DefaultAnimType.Idle:
                aniState = 0;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
            case DefaultAnimType.Walk:
                aniState = 1;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
            case DefaultAnimType.Run:
                aniState = 2;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
            case DefaultAnimType.Battle:
                aniState = 3;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(true);
                }
                break;
            case DefaultAnimType.Tiaowu:
                aniState = 4;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
            case DefaultAnimType.Daodi:
                aniState = 5;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
            case DefaultAnimType.WaKuang:
                aniState = 8;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(true);
                }
                break;
            case DefaultAnimType.WaKuang2:
                aniState = 20;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(true);
                }
                break;
            default:
                aniState = (int)p_State;
                if (sword != null && canRunHasSword == false)
                {
                    sword.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Accepts only idle, walk, run and battle, in all-lowercase or capitalised form; it also
    /// changes defaultAnimType so ResetAnim later returns here, leaves the sword untouched, and
    /// ignores any other string.
    /// </summary>
    public void SetAnim(string p_State)
    {
        if (p_State == "idle" || p_State == "Idle")
        {
            aniState = (int)DefaultAnimType.Idle;
            defaultAnimType = DefaultAnimType.Idle;
        }
        else if (p_State == "walk" || p_State == "Walk")
        {
            aniState = (int)DefaultAnimType.Walk;
            defaultAnimType = DefaultAnimType.Walk;
        }
        else if (p_State == "run" || p_State == "Run")
        {
            aniState = (int)DefaultAnimType.Run;
            defaultAnimType = DefaultAnimType.Run;
        }
        else if (p_State == "battle" || p_State == "Battle")
        {
            aniState = (int)DefaultAnimType.Battle;
            defaultAnimType = DefaultAnimType.Battle;
        }
    }

    public enum HeroAnimState { Fallen = 5 } //倒地，同 DefaultAnimType.Daodi
    /// <summary>
    /// Passes the enum's numeric value, so Fallen sends 5 as the signal.
    /// </summary>
    public void SendSignalAnim(HeroAnimState p_State, bool p_IsHighCover = false) { SendSignalAnim((int)p_State, p_IsHighCover); }

    /// <summary>
    /// A pending non-zero Signal is kept unless p_IsHighCover is true. When the Animator first has
    /// to be fetched here, the check is skipped and the signal is written directly. Clearing it
    /// back to 0 is done by Update through resetSignalTime.
    /// </summary>
    public void SendSignalAnim(int p_SignalState, bool p_IsHighCover = false)
    {
        if (heroAni == null)
        {
            heroAni = this.transform.GetComponent<Animator>();
        }else
        if (heroAni.GetInteger("Signal") != 0 && p_IsHighCover == false)
        {
            return;
        }
        heroAni.SetInteger("Signal", p_SignalState);
    }

    /// <summary>
    /// With no weapon in the profile the sprite is cleared; otherwise the weapon's texture becomes
    /// the sprite, and CheckAddWeponEffect may attach an effect.
    /// </summary>
    public void CheckSwordSpriteChange(HeroProfile p_HeroProfile)
    {
        if (p_HeroProfile == null) { return; }
        if (sword == null)
        {
            if (this.transform.Find("bodyup/righthand1/righthand3/sword") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword").gameObject; }
            else if (this.transform.Find("bodyup/righthand1/righthand3/sword1") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject; }
        }
        if (sword == null) { return; }
        sword.transform.localScale = swordScale;
        if (p_HeroProfile.wuqi == null)
        {
            sword.GetComponent<SpriteRenderer>().sprite = null;
            return;
        }
        Texture2D texture = (Texture2D)Resources.Load("NewItem/" + p_HeroProfile.wuqi.def.spriteName);
        if (texture == null) { return; }
        // Takes the 80x80 region from the texture's bottom-left corner, with the pivot at its
        // centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 80, 80), new Vector2(0.5f, 0.5f));
        sword.GetComponent<SpriteRenderer>().sprite = sprite;
        CheckAddWeponEffect(sword, p_HeroProfile.wuqi.def);
    }
    /// <summary>
    /// Does nothing when the sword already has a child named "effect". Only the two listed item ids
    /// get the fire-ball prefab, each at its own local offset; any other id adds nothing.
    /// </summary>
    public void CheckAddWeponEffect(GameObject p_SwordObj,ItemDef p_WuqiDef)
    {
        if (p_SwordObj == null || p_WuqiDef == null)
        { return; }
        if ( p_SwordObj.transform.Find("effect") != null)
        { return; }
        GameObject goprefab = (GameObject)Resources.Load("Prefab/effect/FxWepon_FireBall_UI");
        GameObject goEffect=null;
        if (p_WuqiDef.id == 11071 && goprefab != null)
        {
            goEffect = NGUITools.AddChild(p_SwordObj, goprefab);
            goEffect.transform.localPosition = new Vector3(-0.257f, 0.258f, 1.0f);
        }
        else if (p_WuqiDef.id == 11072 && goprefab != null)
        {
            goEffect = NGUITools.AddChild(p_SwordObj, goprefab);
            goEffect.transform.localPosition = new Vector3(0.029f, 0.041f, 1.0f);
        }
    }

    public void CheckSwordSpriteChange(MonsterDef p_MonsterDef)
    {
        // A wuqiID of 0 means the monster has no weapon, and the sprite is left as it is.
        if (p_MonsterDef == null || p_MonsterDef.wuqiID == 0) { return; }
        if (sword == null)
        {
            if (this.transform.Find("bodyup/righthand1/righthand3/sword") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword").gameObject; }
            else if (this.transform.Find("bodyup/righthand1/righthand3/sword1") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject; }
        }
        sword.transform.localScale = swordScale;
        // The monster's weapon id is resolved to an item definition, whose spriteName names the
        // texture under "NewItem/".
        ItemDef tempItem = ItemConfig.GetDefinition(p_MonsterDef.wuqiID);
        if (tempItem == null) { return; }
        Texture2D texture = (Texture2D)Resources.Load("NewItem/" + tempItem.spriteName);
        if (texture == null) { return; }
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 80, 80), new Vector2(0.5f, 0.5f));
        sword.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// Instantiates the prefab under righthand3 with a mirrored X scale, then copies the prefab's
    /// local position and rotation so it keeps its offset relative to the hand. Naming it "sword"
    /// lets the lazy lookups find it before "sword1", which is hidden even when the prefab fails to
    /// load.
    /// </summary>
    public void AddSword(string p_PrefabName)
    {
        GameObject temp = (GameObject)Resources.Load("Prefab/" + p_PrefabName);
        if (temp != null && this.transform.Find("bodyup/righthand1/righthand3/") != null)
        {
            GameObject child = GameObject.Instantiate(temp) as GameObject;
            child.transform.parent = this.transform.Find("bodyup/righthand1/righthand3/");
            child.transform.localScale = new Vector3(-0.4f, 0.4f, 0.4f);
            child.transform.localPosition = temp.transform.localPosition;
            child.transform.localRotation = temp.transform.localRotation;
            child.name = "sword";
        }
        if (this.transform.Find("bodyup/righthand1/righthand3/sword1") != null)
        {
            this.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only "shadow" is handled, and it is looked up as a sibling under the parent transform; other
    /// names do nothing.
    /// </summary>
    public void SetObjectActive(string p_ObjectName, bool p_State)
    {
        GameObject temp = null;
        if (p_ObjectName == "shadow")
        {
            Transform shadowTransform = this.transform.parent.Find("shadow");
            temp = shadowTransform != null ? shadowTransform.gameObject : null;
            if (temp != null)
            {
                temp.SetActive(p_State);
            }
        }
    }

    /// <summary>
    /// Same as the profile overload, but takes the texture name under "NewItem/" directly and adds
    /// no effect.
    /// </summary>
    public void ChangeSword(string p_WuqiName)
    {
        if (string.IsNullOrEmpty(p_WuqiName))
        { return; }
        if (sword == null)
        {
            if (this.transform.Find("bodyup/righthand1/righthand3/sword") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword").gameObject; }
            else if (this.transform.Find("bodyup/righthand1/righthand3/sword1") != null)
            { sword = this.transform.Find("bodyup/righthand1/righthand3/sword1").gameObject; }
        }
        if (sword == null) { return; }
        sword.transform.localScale = swordScale;
        Texture2D texture = (Texture2D)Resources.Load("NewItem/" + p_WuqiName);
        if (texture == null) { return; }
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 80, 80), new Vector2(0.5f, 0.5f));
        sword.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// Turns the parent, not this object, so everything under the parent faces the same way.
    /// </summary>
    public void LookAt(bool l_IsLeft)
    {
        if (l_IsLeft)
        {
            this.transform.parent.localRotation = Quaternion.Euler(lookAtLeft);
        }
        else
        {
            this.transform.parent.localRotation = Quaternion.Euler(lookAtRight);
        }
    }

}
