/*
 * Spawns visual hit and buff effects, with matching sounds, under a given GameObject. Init loads
 * every effect prefab from Resources into static fields once. AddSkillEffect calls CheckInit
 * first, picks a prefab and sound by effect type, and places the instance according to a
 * transform-type string. It then starts the instance through its EffectController, or failing
 * that, enables an auto-destruct component on its "effect" child. All state is static and shared
 * by every caller, and sounds go through GameSetting.gameManager.soundManager.
 */
using UnityEngine;

public class SkillEffectManager
{
    static GameObject m_WuyuPrefab;
    static GameObject m_HitFirePrefab;
    /// <summary>
    /// The FxHit prefabs from here down to m_HitSmoke are used when the transform type does not
    /// contain "3d".
    /// </summary>
    static GameObject m_HitEleA;
    static GameObject m_HitFireA;
    static GameObject m_HitFireA_Blue;
    static GameObject m_HitFireA_Green;
    static GameObject m_HitFireA_Yellow;
    static GameObject m_HitIceA;
    static GameObject m_HitLightA;
    static GameObject m_HitLightB;
    static GameObject m_HitMiscA;
    static GameObject m_HitMiscC;
    static GameObject m_HitSmoke;

    /// <summary>
    /// These are chosen instead of the plain variants whenever the transform type contains "3d",
    /// which also covers "3dns", "bot3d" and "bot3dns".
    /// </summary>
    static GameObject m_HitEleA_3d;
    static GameObject m_HitFireA_3d;
    static GameObject m_HitFireA_Blue_3d;
    static GameObject m_HitFireA_Green_3d;
    static GameObject m_HitFireA_Yellow_3d;
    static GameObject m_HitIceA_3d;
    static GameObject m_HitLightA_3d;
    static GameObject m_HitLightB_3d;
    static GameObject m_HitMiscA_3d;
    static GameObject m_HitMiscC_3d;
    static GameObject m_HitSmoke_3d;
    /// <summary>
    /// Also serves as the loaded check in CheckInit.
    /// </summary>
    static GameObject m_StarPrefab = null;
    /// <summary>
    /// Set before loading begins, so every later Init call returns at once, even if some loads
    /// returned null.
    /// </summary>
    static bool isInit;
    public static void Init()
    {

        if (isInit)
        {
            return;
        }
        isInit = true;
        // Paths are relative to a Resources folder. A missing asset leaves its field null, which
        // the checks below report.
        m_StarPrefab = (GameObject)Resources.Load("Prefab/SkillEffect_Star");
        m_WuyuPrefab = (GameObject)Resources.Load("Prefab/SkillEffect_Wuyu");
        m_HitFirePrefab = (GameObject)Resources.Load("Prefab/hit fire");
        m_HitEleA = (GameObject)Resources.Load("Prefab/effect/FxHit_EleA");
        m_HitFireA = (GameObject)Resources.Load("Prefab/effect/FxHit_FireA");
        m_HitFireA_Blue = (GameObject)Resources.Load("Prefab/effect/FxHit_FireA_Blue");
        m_HitFireA_Green = (GameObject)Resources.Load("Prefab/effect/FxHit_FireA_Green");
        m_HitFireA_Yellow = (GameObject)Resources.Load("Prefab/effect/FxHit_FireA_Yellow");
        m_HitIceA = (GameObject)Resources.Load("Prefab/effect/FxHit_IceA");
        m_HitLightA = (GameObject)Resources.Load("Prefab/effect/FxHit_LightA");
        m_HitLightB = (GameObject)Resources.Load("Prefab/effect/FxHit_LightB");
        m_HitMiscA = (GameObject)Resources.Load("Prefab/effect/FxHit_MiscA");
        m_HitMiscC = (GameObject)Resources.Load("Prefab/effect/FxHit_MiscC");
        m_HitSmoke = (GameObject)Resources.Load("Prefab/effect/FxHit_Smoke");

        m_HitEleA_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Electric_A_Air");
        m_HitFireA_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Fire_A_Air");
        m_HitFireA_Blue_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Fire_A_Air (Blue)");
        m_HitFireA_Green_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Fire_A_Air (Green)");
        m_HitFireA_Yellow_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Fire_A_Air (Yellow)");
        m_HitIceA_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Ice_A_Air");
        m_HitLightA_3d = (GameObject)Resources.Load("Prefab/effect/CFXM3_Hit_Light_A_Air");
        m_HitLightB_3d = (GameObject)Resources.Load("Prefab/effect/CFXM3_Hit_Light_B_Air");
        m_HitMiscA_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Misc_A");
        m_HitMiscC_3d = (GameObject)Resources.Load("Prefab/effect/CFX3_Hit_Misc_C");
        m_HitSmoke_3d = (GameObject)Resources.Load("Prefab/effect/CFXM3_Hit_SmokePuff");

        // Every null field logs the same generic message, so the log does not say which prefab is
        // missing.
        CheckEffectIsEmpty(m_StarPrefab);
        CheckEffectIsEmpty(m_WuyuPrefab);
        CheckEffectIsEmpty(m_HitFirePrefab);
        CheckEffectIsEmpty(m_HitEleA);
        CheckEffectIsEmpty(m_HitFireA);
        CheckEffectIsEmpty(m_HitFireA_Blue);
        CheckEffectIsEmpty(m_HitFireA_Green);
        CheckEffectIsEmpty(m_HitFireA_Yellow);
        CheckEffectIsEmpty(m_HitIceA);
        CheckEffectIsEmpty(m_HitLightA);
        CheckEffectIsEmpty(m_HitLightB);
        CheckEffectIsEmpty(m_HitMiscA);
        CheckEffectIsEmpty(m_HitMiscC);
        CheckEffectIsEmpty(m_HitSmoke);
        CheckEffectIsEmpty(m_HitEleA_3d);
        CheckEffectIsEmpty(m_HitFireA_3d);
        CheckEffectIsEmpty(m_HitFireA_Blue_3d);
        CheckEffectIsEmpty(m_HitFireA_Green_3d);
        CheckEffectIsEmpty(m_HitFireA_Yellow_3d);
        CheckEffectIsEmpty(m_HitIceA_3d);
        CheckEffectIsEmpty(m_HitLightA_3d);
        CheckEffectIsEmpty(m_HitLightB_3d);
        CheckEffectIsEmpty(m_HitMiscA_3d);
        CheckEffectIsEmpty(m_HitMiscC_3d);
        CheckEffectIsEmpty(m_HitSmoke_3d);
    }

    /// <summary>
    /// Only logs. It neither stops loading nor replaces the missing prefab.
    /// </summary>
    public static void CheckEffectIsEmpty(GameObject p_TargetGo)
    {
        if (p_TargetGo == null)
        {
            Debug.LogError("有特效为空");
        }
    }
    /// <summary>
    /// Uses m_StarPrefab as the sign that loading has happened. Because Init returns early once
    /// isInit is set, this call only loads anything when Init has never run.
    /// </summary>
    static void CheckInit()
    {
        if (m_StarPrefab == null)
        {
            Debug.LogError("23423");
            Init();
        }
    }
    /// <summary>
    /// A null p_EffectParent returns before anything happens. p_TransformType must be non-null
    /// because IndexOf and equality tests run on it. Exact "3d"/"3dns", exact "bot3d"/"bot3dns", or
    /// any string containing "ui" select a placement. p_PlusY shifts world z in the 3d placements
    /// and world y in the ui placement. p_ContinuedTime and p_EffectTime reach only an
    /// EffectController on the spawned object.
    /// </summary>
    public static void AddSkillEffect(GameObject p_EffectParent, EffectController.EffectControllerType p_EffectType, string p_TransformType, float p_PlusY = 0.0f, float p_ContinuedTime = 2.0f, float p_EffectTime = 0.5f)
    {
        if (p_EffectParent == null)
        {
            return;
        }
        CheckInit();
        GameObject _Temp = null;
        GameObject _ResoucesGameObject = null;
        EffectController _EffectController = null;
        CFX_AutoDestructShuriken _AutoDestructShuriken = null;
        // Despite its name, this value is used only as the local scale in the exact "3d"/"3dns"
        // placement.
        Vector3 _Pos = Vector3.one;
        // Extra world z offset, nonzero only for Wuyu, added to p_PlusY in both 3d placements.
        float _PlusZ = 0.0f;
        if (p_EffectType == EffectController.EffectControllerType.Star)
        {
            _ResoucesGameObject = m_StarPrefab;
            _Pos = new Vector3(2, 2, 2);
            GameSetting.gameManager.soundManager.AddSound("powerUp", true, false, -1f);
        }
        else if (p_EffectType == EffectController.EffectControllerType.Wuyu)
        {
            _ResoucesGameObject = m_WuyuPrefab;
            _Pos = new Vector3(3, 3, 3);
            _PlusZ = 0.3f;
            GameSetting.gameManager.soundManager.AddSound("powerDown", true, false, -1f);
        }
        else if (p_EffectType == EffectController.EffectControllerType.HitFire)
        {
            _ResoucesGameObject = m_HitFirePrefab;
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            // A transform type containing "3dns" suppresses the sound. Every other type plays it,
            // "ui" types included.
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("hit", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.EleA)
        {
            // This test also matches "3dns", "bot3d" and "bot3dns", so all of them use the _3d
            // prefab, while "ui" types use the plain one.
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitEleA_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitEleA;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Ele", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.FireA)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitFireA_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitFireA;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Fire", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.FireABlue)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitFireA_Blue_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitFireA_Blue;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                // The blue, green and yellow fire variants share this same sound.
                GameSetting.gameManager.soundManager.AddSound("effect_Slime", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.FireAGreen)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitFireA_Green_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitFireA_Green;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Slime", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.FireAYellow)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitFireA_Yellow_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitFireA_Yellow;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Slime", true, false, -1f);
            }
        }
        else if (p_EffectType == EffectController.EffectControllerType.IceA)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitIceA_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitIceA;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Ice", true, false, -1f);
            }

        }
        else if (p_EffectType == EffectController.EffectControllerType.LightA)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitLightA_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitLightA;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_LightA", true, false, -1f);
            }

        }
        else if (p_EffectType == EffectController.EffectControllerType.LightB)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitLightB_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitLightB;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("Crit", true, false, -1f);
            }

        }
        else if (p_EffectType == EffectController.EffectControllerType.MiscA)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitMiscA_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitMiscA;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Misc", true, false, -1f);
            }

        }
        else if (p_EffectType == EffectController.EffectControllerType.MiscC)
        {
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitMiscC_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitMiscC;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
            if (p_TransformType.IndexOf("3dns") < 0)
            {
                GameSetting.gameManager.soundManager.AddSound("effect_Arrow", true, false, -1f);
            }

        }
        else if (p_EffectType == EffectController.EffectControllerType.Smoke)
        {
            // Smoke plays no sound for any transform type.
            if (p_TransformType.IndexOf("3d") >= 0)
            {
                _ResoucesGameObject = m_HitSmoke_3d;
            }
            else
            {
                _ResoucesGameObject = m_HitSmoke;
            }
            _Pos = new Vector3(1.0f, 1.0f, 1.0f);
        }
        // The effect becomes a child at the parent's origin with a fixed world rotation, then is
        // pushed along world z by p_PlusY plus _PlusZ. For example, Wuyu with p_PlusY 1 moves 1.3.
        if (p_TransformType == "3d" || p_TransformType == "3dns")
        {
            _Temp = NGUITools.AddChild(p_EffectParent, _ResoucesGameObject);
            _EffectController = _Temp.GetComponent<EffectController>();
            _Temp.transform.localPosition = Vector3.zero;
            _Temp.transform.localScale = _Pos;
            _Temp.transform.rotation = Quaternion.Euler(new Vector3(-90, -180, 0));
            Vector3 _FinalPos = _Temp.transform.position;
            _FinalPos.z += p_PlusY + _PlusZ;
            _Temp.transform.position = _FinalPos;
        }
        else if (p_TransformType == "bot3d" || p_TransformType == "bot3dns")
        {
            // The effect is spawned as a sibling of p_EffectParent and given the parent's local
            // position, so it sits at the same spot. This requires p_EffectParent to have a parent
            // transform.
            _Temp = NGUITools.AddChild(p_EffectParent.transform.parent.gameObject, _ResoucesGameObject);
            _EffectController = _Temp.GetComponent<EffectController>();
            _Temp.transform.localPosition = p_EffectParent.transform.localPosition;
            _Temp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _Temp.transform.rotation = Quaternion.Euler(new Vector3(-90, -180, 0));
            // Layer 0 is applied to the root and its direct children only, because iterating a
            // Transform does not visit grandchildren. Child SpriteRenderers are moved to the
            // "Front" sorting layer at order 99.
            _Temp.layer = 0;
            foreach (Transform _Child in _Temp.transform)
            {

                if (_Child.GetComponent<SpriteRenderer>() != null)
                {
                    _Child.GetComponent<SpriteRenderer>().sortingLayerName = "Front";
                    _Child.GetComponent<SpriteRenderer>().sortingOrder = 99;
                }
                _Child.gameObject.layer = 0;
            }
            Vector3 _FinalPos = _Temp.transform.position;
            _FinalPos.z += p_PlusY + _PlusZ;
            _Temp.transform.position = _FinalPos;
        }
        else if (p_TransformType.IndexOf("ui") >= 0)
        {
            _Temp = NGUITools.AddChild(p_EffectParent, _ResoucesGameObject);
            _EffectController = _Temp.GetComponent<EffectController>();
            // Under ui parents, HitFire is scaled 0.5 while every other effect is scaled 130. Here
            // p_PlusY moves world y instead of z.
            if (p_EffectType == EffectController.EffectControllerType.HitFire)
            {
                _Temp.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                _Temp.transform.localScale = new Vector3(130, 130, 130);
            }
            Vector3 _FinalPos = _Temp.transform.position;
            _FinalPos.y += p_PlusY;
            _Temp.transform.position = _FinalPos;
            if (p_TransformType == "uiParent")
            {
                // Runs after the offset is applied. Assigning transform.parent keeps the world
                // position, but the effect now sits under the UI manager and no longer follows
                // p_EffectParent.
                _Temp.transform.parent = GameSetting.uiManager.transform;
            }
            else if (p_TransformType == "uiDilao")
            {
                // Only the child named "effect" is moved to layer 11; the root keeps its layer.
                if (_Temp.transform.Find("effect") != null)
                {
                    _Temp.transform.Find("effect").gameObject.layer = 11;
                }
            }
        }
        else
        {
            // Any other transform type logs an error and returns without spawning anything.
            Debug.LogError("p_TransformTypeError:" + p_TransformType);
            return;
        }
        // An EffectController receives the two durations and is started. Without one, an "effect"
        // child carrying CFX_AutoDestructShuriken is enabled instead. A prefab with neither gets
        // no further setup.
        if (_EffectController != null)
        {
            _EffectController.Init(p_ContinuedTime, p_EffectTime);
            _EffectController.StartEffect();
        }
        else if (_EffectController == null && _Temp.transform.Find("effect") != null)
        {
            _AutoDestructShuriken = _Temp.transform.Find("effect").GetComponent<CFX_AutoDestructShuriken>();
            if (_AutoDestructShuriken != null)
            {
                _AutoDestructShuriken.enabled = true;
            }
        }
    }
}
