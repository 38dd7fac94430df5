/*
 * Drives localPosition.y alone with a linear blend of from and to.
 */
using UnityEngine;

// 只移动 localPosition.y 的补间（同 NGUI 的 TweenPosition，X、Z 不动），跳跃和按钮弹出用它。
public class TweenPositionY : UITweener
{
	public float from;
	public float to;

	public float value
	{
		get { return transform.localPosition.y; }
		set
		{
			Vector3 pos = transform.localPosition;
			pos.y = value;
			transform.localPosition = pos;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// For example, factor 0.5 with from 20 and to 60 gives y = 40.
		value = from * (1f - factor) + to * factor;
	}
}
