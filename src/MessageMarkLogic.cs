/*
 * Animates a mark that is raised by plusY, fades and scales in, then fills its spot sprite. A
 * string state machine, advanced in Update, moves it through ready, start, spotEffect, finish and
 * destroy. Init must run before StartEffect. Finish lets a click move the mark from finish to
 * destroy before the wait expires.
 */
using UnityEngine;

public class MessageMarkLogic : MonoBehaviour {

	UISprite back;
	UISprite spot;

	string state;

	float effectTime = 0.3f;
	float alphaTime;
	public float finishWaitTime = 0.5f;
	float finishTime;
	float destroyTime;

	public float effectSpeed = 2f;
	float plusY = 80f;

	public void Update()
	{
		if (state == "start" && Time.time > alphaTime)
		{
			state = "spotEffect";
		}
		if (state == "spotEffect")
		{
			// The fill grows effectSpeed per second, so at 2 the spot fills in 0.5 s.
			spot.fillAmount += Time.deltaTime * effectSpeed;
			if (spot.fillAmount >= 1)
			{
				spot.fillAmount = 1;
				state = "finish";
				finishTime = Time.time + finishWaitTime;
			}
		}
		// When finishWaitTime is zero or below, the mark stays in finish until Finish is called.
		if (state == "finish" && finishWaitTime > 0 && Time.time > finishTime)
		{
			state = "destroy";
			destroyTime = Time.time + effectTime;
		}
		if (state == "destroy" && Time.time > destroyTime)
		{
		}
	}

	public void Init()
	{
		back = transform.GetComponent<UISprite>();
		spot = transform.Find("spot").GetComponent<UISprite>();

		Vector3 temp = transform.localPosition;
		temp.y += plusY;
		transform.localPosition = temp;

		// The mark starts fully transparent with an empty spot, so nothing shows until StartEffect
		// runs.
		TweenAlpha.Begin(gameObject, 0, 0);
		spot.fillAmount = 0;
		state = "ready";
	}

	/// <summary>
	/// 开始进入动画
	/// </summary>
	public void StartEffect()
	{
		state = "start";
		TweenAlpha.Begin(gameObject, 0, 1);
		TweenScale.Begin(gameObject, 0, Vector3.zero);
		TweenScale.Begin(gameObject, effectTime, Vector3.one);

		// With effectTime 0.3 this gives 0.1 s, so the spot starts filling 0.2 s before the
		// scale-in ends.
		alphaTime = Time.time + effectTime - 0.2f;
	}

	/// <summary>
	/// 开始退出动画
	/// </summary>
	public void EndEffect()
	{
		TweenScale.Begin(gameObject, effectTime, Vector3.zero);
	}

	/// <summary>
	/// 点击以后的结束操作
	/// </summary>
	public void Finish()
	{
		if (state == "finish")
		{
			state = "destroy";
			destroyTime = Time.time + effectTime;
		}
	}
}
