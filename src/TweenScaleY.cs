using UnityEngine;

// 只缩放 localScale.y 的补间（同 NGUI 的 TweenScale，X、Z 不动），面板上下展开、收起用它。
public class TweenScaleY : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { return transform.localScale.y; }
		set
		{
			Vector3 scale = transform.localScale;
			scale.y = value;
			transform.localScale = scale;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	// 从当前 Y 缩放在 duration 秒内变到 y；duration 为 0 时立即到位。
	public static TweenScaleY Begin(GameObject go, float duration, float y)
	{
		TweenScaleY comp = UITweener.Begin<TweenScaleY>(go, duration);
		comp.from = comp.value;
		comp.to = y;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
