/*
 * Plays the open or close animation of a UI object with NGUI tweens: opening fades alpha from 0 to
 * 1 and grows scale from MinScale to MaxScale, closing fades out and shrinks to MinScale. When the
 * scale tween finishes, the UI manager method named by finishEventName is called. Init must run
 * first, since MaxScale otherwise stays at zero.
 */
using UnityEngine;

public class ScaleEffectManager : MonoBehaviour
{
	public static Vector3 MaxScale;
	public static Vector3 MinScale;

	static EventDelegate eventDelegate;
	public static void Init()
	{
		MaxScale = new Vector3(1f, 1f, 1f);
		MinScale = new Vector3(0f, 0f, 0f);
	}
	public static void StartScaleEffect(string finishEventName, GameObject targetObject, bool isMax)
	{
		if(targetObject == null)
		{
			Debug.LogError("ScaleEffect error");
			return;
		}
		if(targetObject.name.IndexOf("CommonConfirmUI") >= 0)
		{
			GameSetting.gameManager.soundManager.AddSound("menu_close", true, false, -1);
		}
		GameSetting.uiManager.m_IsScaling = true;

		//ui动画用曲线
		AnimationCurve uiEffectCurve = null;
		if(GameSetting.uiManager != null && GameSetting.uiManager.commonUIManager != null && GameSetting.uiManager.commonUIManager.effectCurve != null)
		{
			uiEffectCurve = GameSetting.uiManager.commonUIManager.effectCurve;
		}

		if(isMax)
		{
			targetObject.SetActive(true);
			// Zero-duration calls set the starting values before the timed tweens. Opening gives
			// the fade 1.5 times the scale's duration; closing gives it to the scale, so
			// onFinished fires after the fade ends.
			TweenAlpha.Begin(targetObject, 0f, 0f);
			TweenAlpha.Begin(targetObject, GameSetting.ScaleEffectTime*1.5f, 1);
			TweenScale.Begin(targetObject, 0f, MinScale);
			TweenScale.Begin(targetObject, GameSetting.ScaleEffectTime, MaxScale);
			if(uiEffectCurve != null)
			{
				targetObject.GetComponent<TweenScale>().animationCurve = uiEffectCurve;
			}
		}
		else
		{
			TweenAlpha.Begin(targetObject, GameSetting.ScaleEffectTime, 0);
			TweenScale.Begin(targetObject, GameSetting.ScaleEffectTime*1.5f, MinScale);
		}
		eventDelegate = new EventDelegate(GameSetting.uiManager, finishEventName);
		targetObject.GetComponent<TweenScale>().onFinished.Add(eventDelegate);

	}
}
