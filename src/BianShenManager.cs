/*
 * Runs a two-hero transformation scene as a string-keyed state machine that advances on deadlines
 * stored in waitTime. Init caches child objects and must run first. StartEffect builds both hero
 * instances under HeroPos and enters "waitBlack". Each call to the public update() then moves
 * through waitBlack, waitScale, effect3 and clearAnim once Time.time passes the current deadline.
 * Unity's Update only handles debug keys, so update() has to be called from outside for the scene
 * to progress.
 */
using UnityEngine;

public class BianShenManager : MonoBehaviour {
    /// <summary>
    /// Base step in seconds: the swap-duration formula scales it by scaleCount, and Effect3Logic
    /// uses it for its tween length.
    /// </summary>
    private float scaleEffectTime = 0.1F;
    private GameObject skipButton;
    private UILabel skipLabel;
    private GameObject heroPos;
    private GameObject blackBack;
    private UILabel text;
    private TypewriterEffect textWriter;
    private HeroDef oldHeroDef;
    private GameObject oldHero;
    private HeroDefaultAnim oldAnim;
    private HeroDef newHeroDef;
    private GameObject newHero;
    private HeroDefaultAnim newAnim;
    /// <summary>
    /// Full display scale for a hero instance; the hidden hero is tweened to Vector3.zero instead.
    /// </summary>
    private Vector3 normalScale = new Vector3(100, 100, 100);
    private GameObject finishEffect;
    [HideInInspector]
    public string state;
    [HideInInspector]
    public float waitTime = 0;
    private int scaleCount = 0;
    /// <summary>
    /// Direction of the next swap: when true, the old hero grows back and the new one shrinks.
    /// </summary>
    private bool isOldScaleBig = false;

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
        // Each debug key works only while GameManager.CheckDebug() is true. N and B act on the
        // heroes directly and leave state unchanged.
        if (Input.GetKeyDown(KeyCode.M) && GameManager.CheckDebug()) {
            textWriter.ResetToBeginning();
        }

        if (Input.GetKeyDown(KeyCode.N) && GameManager.CheckDebug()) {
            CreateHero(HeroConfig.GetDefinition("hero_001"), true);
            CreateHero(HeroConfig.GetDefinition("hero_002"), false);
            TweenScale.Begin(newHero, 1, Vector3.zero);
        }
        if (Input.GetKeyDown(KeyCode.B) && GameManager.CheckDebug()) {
            ChangeColor(oldHero.transform, new Color(0.05f, 0.05f, 0.05f), 1);
            ChangeColor(newHero.transform, new Color(0.05f, 0.05f, 0.05f), 1);
        }
        if (Input.GetKeyDown(KeyCode.C) && GameManager.CheckDebug()) {
            GameSetting.uiManager.loadingManager.StartLoadingEffect3(null);
        }
        if (Input.GetKeyDown(KeyCode.X) && GameManager.CheckDebug()) {
            StartEffect(HeroConfig.GetDefinition("hero_001"), HeroConfig.GetDefinition("hero_002"));
        }
		
    }

    public void update() {
        // After the 1 s pause set by StartEffect, darken both heroes to near-black over 1 s and
        // start swapping one second later.
        if (state == "waitBlack" && Time.time > waitTime) {
            state = "waitScale";
            ChangeColor(oldHero.transform, new Color(0.05f, 0.05f, 0.05f), 1);
            ChangeColor(newHero.transform, new Color(0.05f, 0.05f, 0.05f), 1);
            waitTime = Time.time + 1;
            scaleCount = 0;
            isOldScaleBig = false;
        }
        if (state == "waitScale" && Time.time > waitTime) {
            // scaleCount starts at 0 and is checked before it is incremented, so 23 swaps play
            // before the 24th due tick moves on to effect3.
            if (scaleCount > 22) {
                GameSetting.gameManager.soundManager.AddSound("changeOver", true);
                state = "effect3";
                waitTime = Time.time + 3;
                skipLabel.text = LanguageConfig.GetLanguageDefText("BianshenButtonText1");
                GameSetting.uiManager.loadingManager.StartLoadingEffect3(Effect3Logic);
                return;
            } else {
                scaleCount++;
                GameSetting.gameManager.soundManager.AddSound("change", true);
                // Each swap gets shorter: scaleCount 1 gives 1 - 1*0.1*0.8 = 0.92 s and scaleCount
                // 5 gives 0.6 s. From scaleCount 10 onward the value stays at the 0.2 s floor.
                float timeValue = 1 - scaleCount * scaleEffectTime * 0.8f;
                if (timeValue < 0.2f) {
                    timeValue = 0.2f;
                }
                // The next swap is due exactly when this tween ends, so the flicker speeds up
                // without tweens overlapping.
                waitTime = Time.time + timeValue;
                if (isOldScaleBig) {
                    TweenScale.Begin(oldHero, timeValue, normalScale);
                    TweenScale.Begin(newHero, timeValue, Vector3.zero);
                } else {
                    TweenScale.Begin(oldHero, timeValue, Vector3.zero);
                    TweenScale.Begin(newHero, timeValue, normalScale);
                }
                isOldScaleBig = !isOldScaleBig;
            }
        }
        // Three seconds after effect3 began, send signal 4 to the new hero and fade the finish
        // sprite in from alpha 0 to 1 over 1 s.
        if (state == "effect3" && Time.time > waitTime) {
            state = "clearAnim";
            newAnim.SendSignalAnim(4, true);
            waitTime = Time.time + 0.5f;
            finishEffect.SetActive(true);
            finishEffect.GetComponent<UISprite>().alpha = 0;
            GameSetting.gameManager.soundManager.AddSound("bianshen1", true);
            TweenAlpha.Begin(finishEffect, 1, 1);
            
        }
        // 变身完成
        if (state == "clearAnim" && Time.time > waitTime) {
            // clearAnim is the last state: after its 0.5 s delay, every later update() call sends
            // signal 0 again.
            newAnim.SendSignalAnim(0, true);
        }
    }

    // Effect3特效时的内容
    private void Effect3Logic() {
        // Passed as the callback to StartLoadingEffect3. It hides the old hero, brings the new one
        // to full scale, tints its descendants back to white and types out the result line.
        TweenScale.Begin(oldHero, scaleEffectTime - scaleCount * scaleEffectTime, Vector3.zero);
        TweenScale.Begin(newHero, scaleEffectTime - scaleCount * scaleEffectTime, normalScale);
        ChangeColor(newHero.transform, new Color(1, 1, 1), 1);
        text.text = oldHeroDef.heroName + LanguageConfig.GetLanguageDefText("BianshenText1") + newHeroDef.heroName + "!";
        textWriter.ResetToBeginning();
    }
    
    public void Init() {
        // Every later step uses these cached children, so Init must run before StartEffect or
        // update().
        skipButton = transform.Find("SkipButton").gameObject;
        skipLabel = transform.Find("SkipButton/SkipLabel").GetComponent<UILabel>();
        text = transform.Find("IconBack/Text").GetComponent<UILabel>();
        textWriter = transform.Find("IconBack/Text").GetComponent<TypewriterEffect>();
        heroPos = transform.Find("IconBack/HeroPos").gameObject;
        blackBack = transform.Find("BlackBack").gameObject;
        finishEffect = transform.Find("IconBack/Effect1").gameObject;
        // Stays hidden until the clearAnim phase fades it in.
        finishEffect.SetActive(false);
        UIEventListener.Get(skipButton).onClick = ClickSkipButton;

        state = "ready";
    }

    // 点击跳过按钮 
    public void ClickSkipButton(GameObject button) {
        GameSetting.gameManager.soundManager.AddSound("click2", true);
        // A press during effect3 or clearAnim closes this UI. An earlier press jumps straight to
        // effect3 with the same setup update() uses after the last swap.
        if(state == "clearAnim" || state == "effect3") {
            GameSetting.uiManager.ReturnUI();
        } else {
            state = "effect3";
            waitTime = Time.time + 3;
            skipLabel.text = LanguageConfig.GetLanguageDefText("BianshenButtonText1");
            GameSetting.uiManager.loadingManager.StartLoadingEffect3(Effect3Logic);
        }
    }

    // 开始播放 P_OldHero 为原来是的英雄, P_NewHero 为变身后的英雄
    public void StartEffect(HeroDef p_OldHero, HeroDef p_NewHero) {
        // Destroy instances from a previous run so repeated calls don't stack heroes under
        // HeroPos.
        if (oldHero != null) {
            NGUITools.Destroy(oldHero);
            oldHero = null;
        }
        if (newHero != null) {
            NGUITools.Destroy(newHero);
            newHero = null;
        }
        finishEffect.SetActive(false);
        GameSetting.gameManager.soundManager.AddSound("startBianshen", true);
        oldHeroDef = p_OldHero;
        newHeroDef = p_NewHero;
        CreateHero(p_OldHero, true);
        CreateHero(p_NewHero, false);

        // A zero-duration tween hides the new hero at once, so only the old hero shows at the
        // start.
        TweenScale.Begin(newHero, 0, Vector3.zero);
        
        text.text = LanguageConfig.GetLanguageDefText("BianshenText2") + "\n" + p_OldHero.heroName +  LanguageConfig.GetLanguageDefText("BianshenText3");
        textWriter.ResetToBeginning();
        
        skipLabel.text = LanguageConfig.GetLanguageDefText("BianshenButtonText2");
        state = "waitBlack";
        waitTime = Time.time + 1;
    }
    
    public static void CheckLayer(GameObject p_Obj, int l_Layer) {
        // Sets the layer on p_Obj and, recursively, on every descendant; a null object is skipped.
        if (p_Obj != null) {
            p_Obj.layer = l_Layer;
            if (p_Obj.transform.childCount > 0) {
                foreach (Transform child in p_Obj.transform) {
                    CheckLayer(child.gameObject, l_Layer);
                }
            }
        }
    }
    
    /// <summary>
    /// 创造英雄的外形
    /// </summary>
    public GameObject CreateHero(HeroDef p_CreateHeroDef, bool p_IsOld) {
        GameObject l_HeroObj = null;
        if (p_IsOld) {
            // Layer 5, Unity's built-in UI layer, is set on the loaded prefab's children before
            // instancing, so the clone made by AddChild carries it.
            l_HeroObj = (GameObject)Resources.Load("Prefab/" + p_CreateHeroDef.prefabName);
            foreach (Transform child in l_HeroObj.transform)
            {
                CheckLayer(child.gameObject, 5);
            }
            
            oldHero = NGUITools.AddChild(heroPos.gameObject, l_HeroObj);
            // The prefab must have a child named "hero" with HeroDefaultAnim; its "shadow" object
            // is turned off for this scene.
            oldAnim = oldHero.transform.Find("hero").GetComponent<HeroDefaultAnim>();
            oldAnim.SetObjectActive("shadow", false);
            oldHero.transform.localScale = normalScale;
            return oldHero;
        } else {
            // Same steps as the old-hero branch, but the results are stored in newHero and
            // newAnim.
            l_HeroObj = (GameObject)Resources.Load("Prefab/" + p_CreateHeroDef.prefabName);
            foreach (Transform child in l_HeroObj.transform)
            {
                CheckLayer(child.gameObject, 5);
            }
            
            newHero = NGUITools.AddChild(heroPos.gameObject, l_HeroObj);
            newAnim = newHero.transform.Find("hero").GetComponent<HeroDefaultAnim>();
            newAnim.SetObjectActive("shadow", false);
            newHero.transform.localScale = normalScale;
            return newHero;
        }
    }
    
    
    /// <summary>
    /// 运用TweenColor改变物体颜色
    /// </summary>
    public static void ChangeColor(Transform p_TargetTran, Color p_ChangeToColor, float p_ChangeTime = 1) {
        
        // Only descendants are tinted, not p_TargetTran itself; each child gets its own
        // TweenColor, and the recursion reaches every level.
        foreach (Transform child in p_TargetTran) {
            TweenColor.Begin(child.gameObject, p_ChangeTime, p_ChangeToColor);
            ChangeColor(child, p_ChangeToColor, p_ChangeTime);
        }
    }
}
