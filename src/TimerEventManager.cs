/*
 * Runs one-shot delays: a static factory instantiates a timer prefab from Resources as a child of
 * a manager object, configures the TimerEventManager on it, and starts CheckIfAlive. That
 * coroutine waits waitTime seconds, fires whichever callback was set, then destroys the timer
 * object. The scale variant also copies the prefab's TweenScale range onto a new TweenScale added
 * to the target. timerPrefab is one static cache shared by all factories, so whichever prefab
 * loads first is the one every later call instantiates, whatever path that method names, except
 * that the scale variant loads its own prefab when the cached one has no TweenScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerEventManager : MonoBehaviour 
{
	public delegate void TimerDelegate();
	public delegate void TimerDelegateObj(GameObject p_Obj);
	
	/// <summary>
	/// Curve handed to the TweenScale that AddScaleObjectTime adds to its target.
	/// </summary>
	public AnimationCurve animCurve1;
	private float waitTime;
	private GameObject targetObj;

	/// <summary>
	/// Parameterless callback; CheckIfAlive runs it before finishEvent2.
	/// </summary>
	private TimerDelegate finishEvent;
	/// <summary>
	/// Callback taking the target object; CheckIfAlive calls it only if targetObj still exists when
	/// the wait ends.
	/// </summary>
	private TimerDelegateObj finishEvent2;

	/// <summary>
	/// Loaded once by whichever factory runs first and never replaced afterwards.
	/// </summary>
	private static GameObject timerPrefab;
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
	}
	
	/// <summary>
	/// 添加一般的计时器
	/// </summary>
	/// <param name="p_WaitTime">P_ wait time.</param>
	public static void AddTimer (float p_WaitTime)
	{
		if (timerPrefab == null)
		{
			timerPrefab = (GameObject)Resources.Load("Prefab/TimerPrefab_Normal");	
		}
		GameObject go = NGUITools.AddChild(GameSetting.gameManager.gameObject, timerPrefab);
		TimerEventManager timerLogic = go.GetComponent<TimerEventManager>();
		// Only the delay is set, so CheckIfAlive fires no callback and just destroys the timer
		// object after p_WaitTime seconds.
		timerLogic.TestWaitTime(p_WaitTime);
	}
	
	/// <summary>
	/// 添加带有参数的计时器
	/// </summary>
	/// <param name="p_EffectTime">P_ effect time.</param>
	/// <param name="p_TargetObject">P_ target object.</param>
	/// <param name="p_FinishEvent">P_ finish event.</param>
	public static void AddEventTimer(float p_EffectTime, GameObject p_TargetObject, TimerDelegateObj p_FinishEvent)
	{
		// A null callback returns before any object is created, so no timer runs.
		if (p_FinishEvent == null)
		{
			return;
		}
        
		if (timerPrefab == null)
		{
			timerPrefab = (GameObject)Resources.Load("Prefab/TimerPrefab_Alpha");	
		}

		GameObject go = NGUITools.AddChild(GameSetting.gameManager.gameObject, timerPrefab);
		TimerEventManager timerLogic = go.GetComponent<TimerEventManager>();
		if(timerLogic == null)
		{
			return;
		}

		timerLogic.targetObj = p_TargetObject;
		timerLogic.finishEvent2 = p_FinishEvent;
		timerLogic.waitTime = p_EffectTime;		
		// StartCoroutine runs CheckIfAlive up to its first yield at once, so waitTime and the
		// callbacks must already be set here.
		timerLogic.StartCoroutine("CheckIfAlive");
	}
	
	/// <summary>
	/// 添加带有回调的计时器
	/// </summary>
	/// <param name="p_EffectTime">P_ effect time.</param>
	/// <param name="p_FinishEvent">P_ finish event.</param>
	public static void AddEventTimer(float p_EffectTime, TimerDelegate p_FinishEvent)
	{
		if (p_FinishEvent == null)
		{
			return;
		}
		
		if (timerPrefab == null)
		{
			timerPrefab = (GameObject)Resources.Load("Prefab/TimerPrefab_Normal");	
		}
		
		// Unlike the other factories, this timer is parented under the scene manager object.
		GameObject go = NGUITools.AddChild(GameSetting.senceManager.gameObject, timerPrefab);
		TimerEventManager timerLogic = go.GetComponent<TimerEventManager>();
		if(timerLogic == null)
		{
			return;
		}
		
		timerLogic.finishEvent = p_FinishEvent;
		timerLogic.waitTime = p_EffectTime;		
		timerLogic.StartCoroutine("CheckIfAlive");
	}
	
	public static void AddScaleObjectTime(float p_EffectTime, GameObject p_TargetObject)
	{
		// The tween range comes from the TweenScale on the timer prefab; without one, nothing is
		// added to the target.
		if (p_TargetObject == null)
		{
			return;
		}
		
		if (timerPrefab == null)
		{
			timerPrefab = (GameObject)Resources.Load("Prefab/TimerPrefab_Scale");	
		}
		
		GameObject scalePrefab = timerPrefab;
		if (scalePrefab.GetComponent<TweenScale>() == null)
		{
			scalePrefab = (GameObject)Resources.Load("Prefab/TimerPrefab_Scale");
		}
		
		GameObject go = NGUITools.AddChild(GameSetting.gameManager.gameObject, scalePrefab);
		TimerEventManager timerLogic = go.GetComponent<TimerEventManager>();
		TweenScale selfTs = timerLogic.transform.GetComponent<TweenScale>();
		if(selfTs == null)
		{
			Destroy(go);
			return;
		}
		
		// A fresh TweenScale is added on every call and stays on the target after the timer
		// destroys itself; e.g. p_EffectTime 0.3 plays the prefab's from-to scale over 0.3 s and
		// removes the timer after the same 0.3 s.
		TweenScale ts = p_TargetObject.AddComponent<TweenScale>();
		timerLogic.targetObj = p_TargetObject;
		ts.from = selfTs.from;
		ts.to = selfTs.to;
		ts.duration = p_EffectTime;
		ts.animationCurve = timerLogic.animCurve1;
		ts.ResetToBeginning();
		ts.Play();
		timerLogic.waitTime = p_EffectTime;		
		timerLogic.StartCoroutine("CheckIfAlive");
	}

	public void TestWaitTime(float p_WaitTime)
	{
		waitTime = p_WaitTime;
		StartCoroutine("CheckIfAlive");
	}

	/// <summary>
	/// The loop body runs once: wait, call finishEvent, then finishEvent2, destroy the own
	/// GameObject, break.
	/// </summary>
	IEnumerator CheckIfAlive()
	{
		while(true)
		{
			yield return new WaitForSeconds(waitTime);
			if(finishEvent != null)
			{
				finishEvent();
			}
			
			if(finishEvent2 != null && targetObj != null)
			{
				finishEvent2(targetObj);
			}
			Destroy(this.gameObject);
			break;
		}
	}
}
