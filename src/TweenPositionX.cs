/*
 * Drives localPosition.x alone with a linear blend of from and to.
 */
using UnityEngine;

// 只移动 localPosition.x 的补间（同 NGUI 的 TweenPosition，Y、Z 不动），地牢里英雄和史莱姆的横向移动用它。
public class TweenPositionX : UITweener
{
	public float from;
	public float to;

	public float value
	{
		get { return transform.localPosition.x; }
		set
		{
			Vector3 pos = transform.localPosition;
			pos.x = value;
			transform.localPosition = pos;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// For example, factor 0.25 with from 0 and to 100 gives x = 25.
		value = from * (1f - factor) + to * factor;
	}
}
