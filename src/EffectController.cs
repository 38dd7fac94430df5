/*
 * Plays a short-lived visual effect on a game object and destroys the object when it is done. Init
 * must run first: it stores the durations and, for the Star and Wuyu types, finds the child
 * sprites by name and sets their alpha to 0 at once. StartEffect fades them in, and Update then
 * moves the string state from "start" to "finish" through ResetFinishEffect's fade-out, and
 * finally to "end" when it destroys the object. With the defaults of 2 and 0.5, the fade-in takes
 * 0.5 s, the fade-out starts 2 s after StartEffect and the object is destroyed about 2.6 s after
 * StartEffect.
 */
using System.Linq;
using UnityEngine;

public class EffectController : MonoBehaviour
{
    private TweenAlpha wuyu_1;

    private TweenAlpha star_1;
    private TweenAlpha star_2;
    private TweenAlpha star_3;
    private TweenAlpha star_4;

    private GameObject hitFire1;
    private GameObject hitFire2;

    public EffectControllerType effectType;

    /// <summary>
    /// Holds one of "ready", "start", "finish" or "end"; Update acts only on "start" and "finish",
    /// so nothing happens before StartEffect.
    /// </summary>
    private string state;

    private float m_ContinuedTime;
    /// <summary>
    /// m_EffectTime is the length of each fade; m_ContinuedTime counts from StartEffect, so it
    /// includes the fade-in.
    /// </summary>
    private float m_EffectTime;
    private float waitTime;
    /// <summary>
    /// Layer for CheckLayer to apply; any negative value turns it off.
    /// </summary>
    public int checkLayer = -1;

    public void Init(float p_ContinuedTime = 2f, float p_EffectTime = 0.5f)
    {
        m_ContinuedTime = p_ContinuedTime;
        m_EffectTime = p_EffectTime;

        if (effectType == EffectControllerType.Star)
        {
            star_1 = transform.Find("light").GetComponent<TweenAlpha>();
            star_2 = transform.Find("light (1)").GetComponent<TweenAlpha>();
            star_3 = transform.Find("light (2)").GetComponent<TweenAlpha>();
            star_4 = transform.Find("light (3)").GetComponent<TweenAlpha>();


            // A zero-duration tween to 0 hides the lights at once, ready for StartEffect to fade
            // them in.
            TweenAlpha.Begin(star_1.gameObject, 0f, 0f);
            TweenAlpha.Begin(star_2.gameObject, 0f, 0f);
            TweenAlpha.Begin(star_3.gameObject, 0f, 0f);
            TweenAlpha.Begin(star_4.gameObject, 0f, 0f);
        }
        else if (effectType == EffectControllerType.Wuyu)
        {
            wuyu_1 = transform.Find("无语_0").GetComponent<TweenAlpha>();

            TweenAlpha.Begin(wuyu_1.gameObject, 0f, 0f);
        }
        else if (effectType == EffectControllerType.HitFire)
        {
            // HitFire has no tweens, and its children are looked up only for CheckLayer; its
            // timing still runs through Update.
            hitFire1 = transform.Find("Hit_01").gameObject;
            hitFire2 = transform.Find("Hit_02").gameObject;
        }

        state = "ready";
    }

    public void StartEffect()
    {
        if (effectType == EffectControllerType.Star)
        {
            star_1.ResetToBeginning();
            star_1.from = 0f;
            star_1.to = 1f;
            star_1.duration = m_EffectTime;
            star_1.Play();

            star_2.ResetToBeginning();
            star_2.from = 0f;
            star_2.to = 1f;
            star_2.duration = m_EffectTime;
            star_2.Play();

            star_3.ResetToBeginning();
            star_3.from = 0f;
            star_3.to = 1f;
            star_3.duration = m_EffectTime;
            star_3.Play();

            star_4.ResetToBeginning();
            star_4.from = 0f;
            star_4.to = 1f;
            star_4.duration = m_EffectTime;
            star_4.Play();
        }
        else if (effectType == EffectControllerType.Wuyu)
        {
            wuyu_1.ResetToBeginning();
            wuyu_1.from = 0f;
            wuyu_1.to = 1f;
            wuyu_1.duration = m_EffectTime;
            wuyu_1.Play();
        }
        // The fade-out starts once Time.time passes this mark; types with no tweens only go
        // through the timing.
        waitTime = Time.time + m_ContinuedTime;
        state = "start";
    }

    public void Update()
    {
        if (state == "start" && Time.time > waitTime)
        {
            // The extra 0.1 s lets the fade-out finish before the object is destroyed.
            waitTime = Time.time + m_EffectTime + 0.1f;
            ResetFinishEffect();
        }
        if (state == "finish" && Time.time > waitTime)
        {
            state = "end";
            NGUITools.Destroy(gameObject);
        }
    }

    private void ResetFinishEffect()
    {
        if (effectType == EffectControllerType.Star)
        {
            star_1.ResetToBeginning();
            star_1.from = 1f;
            star_1.to = 0f;
            star_1.duration = m_EffectTime;
            star_1.Play();

            star_2.ResetToBeginning();
            star_2.from = 1f;
            star_2.to = 0f;
            star_2.duration = m_EffectTime;
            star_2.Play();

            star_3.ResetToBeginning();
            star_3.from = 1f;
            star_3.to = 0f;
            star_3.duration = m_EffectTime;
            star_3.Play();

            star_4.ResetToBeginning();
            star_4.from = 1f;
            star_4.to = 0f;
            star_4.duration = m_EffectTime;
            star_4.Play();

        }
        else if (effectType == EffectControllerType.Wuyu)
        {
            wuyu_1.ResetToBeginning();
            wuyu_1.from = 1f;
            wuyu_1.to = 0f;
            wuyu_1.duration = m_EffectTime;
            wuyu_1.Play();
        }

        state = "finish";
    }

    public enum EffectControllerType
    {
        Star, Wuyu, HitFire, EleA, FireA, FireABlue, FireAGreen, FireAYellow, IceA, LightA
        , LightB, MiscA, MiscC, Smoke,
    }

    /// <summary>
    /// Only HitFire applies the layer, setting it on itself and on both hit children; Star and Wuyu
    /// are left unchanged.
    /// </summary>
    private void CheckLayer()
    {
        if (checkLayer < 0)
        {
            return;
        }

        if (effectType == EffectControllerType.Star)
        {

        }
        else if (effectType == EffectControllerType.Wuyu)
        {

        }
        else if (effectType == EffectControllerType.HitFire)
        {
            gameObject.layer = checkLayer;
            hitFire1.layer = checkLayer;
            hitFire2.layer = checkLayer;
        }
    }
}
