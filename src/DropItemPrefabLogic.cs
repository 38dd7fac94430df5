/*
 * Animates one dropped pickup or floating text: it pops out in a random arc, waits to be clicked,
 * then plays a rising click effect with rotation and alpha tweens, or fades out once its lifetime
 * runs out. One of the three Init methods sets it up and starts the arc; the manager's update then
 * calls update each frame, which checks the lifetime and advances the arc. Progress is kept in the
 * m_DropItemState string; when a click or time-up effect finishes, the object asks its parent
 * DropItemManager to remove it, by reference for items or by label text for texts.
 */
using System;
using UnityEngine;

public class DropItemPrefabLogic : MonoBehaviour
{
	[HideInInspector]
	public ItemDef m_DropItemDef;

	public AnimationCurve dropAnimX;

	public AnimationCurve dropAnimY;

	public AnimationCurve newDropAnimY;

	public float shopEffectPlusY;

	public AnimationCurve clickAnim;

	public float DropEffectTime = 1f;

	[HideInInspector]
	public UILabel m_DropText;

	private UISprite m_ItemSprite;

	private TweenPosition tweenPos;

	private TweenAlpha tweenAlpha;

	private TweenRotation tweenRotation;

	private DropItemManager dropItemManager;

	private float liveTime;

	private float testTime = -1f;

	[HideInInspector]
	public string m_DropItemType;

	[HideInInspector]
	public string state;

	/// <summary>
	/// Life-cycle string read by the manager: DropEffect, DropEffectFinish, ClickEffect,
	/// ClickEffectFinish, TimeUpEffect, TimeUpEffectFinish.
	/// </summary>
	[HideInInspector]
	public string m_DropItemState;

	private float value;

	private Vector3 TweenToPos;

	private Vector3 orgnalPos;

	private Vector3 lerpPos;

	private Vector3 startPos;

	private Vector3 firstStartPos;

	private bool temp;

	private bool firstStart;

	/// <summary>
	/// Sets up a drop from an item definition; the other two Init variants repeat the same steps
	/// for a text label or a named sprite.
	/// </summary>
	public void Init(ItemDef p_DropItemDef, GameObject p_DropPosObj, string p_DropItemType, bool isShopEffect = false)
	{
		UIEventListener.Get(base.transform.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickDropItem);
		this.m_DropItemDef = p_DropItemDef;
		this.m_ItemSprite = base.transform.GetComponent<UISprite>();
		this.m_ItemSprite.spriteName = this.m_DropItemDef.spriteName;
		this.tweenPos = base.transform.GetComponent<TweenPosition>();
		this.tweenAlpha = base.transform.GetComponent<TweenAlpha>();
		this.tweenRotation = base.transform.GetComponent<TweenRotation>();
		this.dropItemManager = base.transform.parent.GetComponent<DropItemManager>();
		this.tweenPos.enabled = false;
		this.tweenAlpha.enabled = false;
		this.tweenRotation.enabled = false;
		this.m_DropItemType = p_DropItemType;
		this.firstStart = false;
		this.state = "item";
		if (p_DropPosObj != null)
		{
			if (!isShopEffect)
			{
				// Non-shop drops convert the world object's position to UI space; shop drops take
				// the object's position as is.
				base.transform.position = GameSetting.uiManager.WorldToNgui(p_DropPosObj);
			}
			else
			{
				base.transform.position = p_DropPosObj.transform.position;
			}
			this.tweenPos.from = base.transform.localPosition;
		}
		this.StartNewDropEffect(isShopEffect);
		if (!isShopEffect)
		{
			// Shop drops live 3 seconds; others use the global drop lifetime.
			this.liveTime = Time.time + GameSetting.DropItemLifeTiem;
		}
		else
		{
			this.liveTime = Time.time + 3f;
		}
	}

	public void Init(string p_Text, GameObject p_DropPosObj, string p_DropItemType, bool isShopEffect = false)
	{
		UIEventListener.Get(base.transform.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickDropItem);
		this.m_DropText = base.transform.Find("DropLabel").GetComponent<UILabel>();
		this.m_DropText.text = p_Text;
		this.tweenPos = base.transform.GetComponent<TweenPosition>();
		this.tweenAlpha = base.transform.GetComponent<TweenAlpha>();
		this.tweenRotation = base.transform.GetComponent<TweenRotation>();
		this.dropItemManager = base.transform.parent.GetComponent<DropItemManager>();
		this.tweenPos.enabled = false;
		this.tweenAlpha.enabled = false;
		this.tweenRotation.enabled = false;
		this.m_DropItemType = p_DropItemType;
		this.firstStart = false;
		this.state = "text";
		if (p_DropPosObj != null)
		{
			if (!isShopEffect)
			{
				base.transform.position = GameSetting.uiManager.WorldToNgui(p_DropPosObj);
			}
			else
			{
				base.transform.position = p_DropPosObj.transform.position;
			}
			this.tweenPos.from = base.transform.localPosition;
		}
		this.StartNewDropEffect(isShopEffect);
		if (!isShopEffect)
		{
			this.liveTime = Time.time + GameSetting.DropItemLifeTiem;
		}
		else
		{
			this.liveTime = Time.time + 3f;
		}
	}

	public void InitCustomer(string p_spriteName, GameObject p_DropPosObj, string p_DropItemType, bool isShopEffect = false)
	{
		UIEventListener.Get(base.transform.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickDropItem);
		this.m_ItemSprite = base.transform.GetComponent<UISprite>();
		this.m_ItemSprite.spriteName = p_spriteName;
		this.tweenPos = base.transform.GetComponent<TweenPosition>();
		this.tweenAlpha = base.transform.GetComponent<TweenAlpha>();
		this.tweenRotation = base.transform.GetComponent<TweenRotation>();
		this.dropItemManager = base.transform.parent.GetComponent<DropItemManager>();
		this.tweenPos.enabled = false;
		this.tweenAlpha.enabled = false;
		this.tweenRotation.enabled = false;
		// Custom sprites get a fixed 34×32 size.
		this.m_ItemSprite.width = 34;
		this.m_ItemSprite.height = 32;
		this.m_DropItemType = p_DropItemType;
		this.firstStart = false;
		this.state = "item";
		if (p_DropPosObj != null)
		{
			if (!isShopEffect)
			{
				base.transform.position = GameSetting.uiManager.WorldToNgui(p_DropPosObj);
			}
			else
			{
				base.transform.position = p_DropPosObj.transform.position;
			}
			this.tweenPos.from = base.transform.localPosition;
		}
		this.StartNewDropEffect(isShopEffect);
		if (!isShopEffect)
		{
			this.liveTime = Time.time + GameSetting.DropItemLifeTiem;
		}
		else
		{
			this.liveTime = Time.time + 3f;
		}
	}

	/// <summary>
	/// Moves the object along the arc while in DropEffect: value = testTime / effect time drives
	/// the X and Y curves between orgnalPos and TweenToPos.
	/// </summary>
	private void TestCurve(float p_EffectTime)
	{
		if (this.m_DropItemState == "DropEffect")
		{
			this.value = this.testTime / p_EffectTime;
			this.lerpPos.x = Mathf.Lerp(this.orgnalPos.x, this.TweenToPos.x, this.dropAnimX.Evaluate(this.value));
			this.lerpPos.y = Mathf.Lerp(this.orgnalPos.y, this.TweenToPos.y, this.newDropAnimY.Evaluate(this.value));
			// On the first frame the curve position is stored as an offset, so the object starts
			// where it already is: if lerpPos is (10, 5) and the object sits at (0, 0), it stays
			// at (0, 0) and then follows only the change in lerpPos.
			if (this.firstStart)
			{
				this.firstStart = false;
				this.firstStartPos = this.lerpPos;
				this.startPos = base.transform.localPosition;
			}
			// testTime advances after value is read, so the first frame evaluates the curves at 0
			// and the arc ends on the first frame where value reaches 1.
			this.testTime += Time.deltaTime;
			base.transform.localPosition = this.startPos - this.firstStartPos + this.lerpPos;
			if (this.value >= 1f)
			{
				this.DropEffectFinish();
			}
		}
	}

	/// <summary>
	/// Runs the per-frame logic itself only when temp is set; otherwise the manager calls update.
	/// </summary>
	public void Update()
	{
		if (this.temp)
		{
			this.update();
		}
	}

	public void update()
	{
		// The liveTime > 0 check and the reset to -1 make the time-up effect start only once.
		if (Time.time > this.liveTime && this.liveTime > 0f)
		{
			this.liveTime = -1f;
			this.StartTimeUpEffect();
		}
		this.TestCurve(this.DropEffectTime);
		// Holding A shifts the object 2 units right each frame.
		if (Input.GetKey(KeyCode.A))
		{
			this.lerpPos = new Vector3(base.transform.localPosition.x + 2f, base.transform.localPosition.y, base.transform.localPosition.z);
			base.transform.localPosition = this.lerpPos;
		}
	}

	/// <summary>
	/// Tween-based rise straight up by the maximum drop power, ending in DropEffectFinish through
	/// the tween's finish callback.
	/// </summary>
	public void StartDropEffect()
	{
		this.m_DropItemState = "DropEffect";
		this.TweenToPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + GameSetting.DropItemDropMaxPower, base.transform.localPosition.z);
		this.tweenPos.enabled = true;
		this.tweenPos.animationCurve = this.dropAnimY;
		this.tweenPos.to = this.TweenToPos;
		EventDelegate item = new EventDelegate(this, "DropEffectFinish");
		this.tweenPos.onFinished.Add(item);
		this.tweenPos.Play();
	}

	public void StartNewDropEffect(bool isShopEffect = false)
	{
		// A random power in the min–max range (doubled for shop drops) sets both the sideways and
		// upward reach; Range(1, 101) yields 1–100, so each side gets 50 of 100 outcomes.
		float power = UnityEngine.Random.Range(GameSetting.DropItemDropMinPower, GameSetting.DropItemDropMaxPower);
		bool toRight = UnityEngine.Random.Range(1, 101) > 50;
		if (isShopEffect)
		{
			power *= 2f;
		}
		this.m_DropItemState = "DropEffect";
		this.testTime = 0f;
		this.firstStart = true;
		this.TweenToPos = new Vector3(base.transform.localPosition.x + ((!toRight) ? (power * -1f) : power), base.transform.localPosition.y + power, base.transform.localPosition.z);
		// Shop drops start the vertical lerp shopEffectPlusY below the screen's bottom edge,
		// giving a taller vertical span.
		if (isShopEffect)
		{
			this.orgnalPos.x = base.transform.localPosition.x;
			this.orgnalPos.y = GameSetting.screenHeight * -0.5f - this.shopEffectPlusY;
			this.orgnalPos.z = base.transform.localPosition.z;
		}
		else
		{
			this.orgnalPos = base.transform.localPosition;
		}
	}

	/// <summary>
	/// Floats the object up from where it is by the maximum drop power using clickAnim while the
	/// rotation and alpha tweens run; the tween's finish calls ClickEffectFinish.
	/// </summary>
	public void StartClickEffect()
	{
		this.m_DropItemState = "ClickEffect";
		this.tweenRotation.enabled = true;
		this.tweenAlpha.enabled = true;
		this.TweenToPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + GameSetting.DropItemDropMaxPower, base.transform.localPosition.z);
		this.tweenPos.from = base.transform.localPosition;
		this.tweenPos.to = this.TweenToPos;
		this.tweenPos.enabled = true;
		EventDelegate item = new EventDelegate(this, "ClickEffectFinish");
		this.tweenPos.onFinished.Add(item);
		this.tweenPos.animationCurve = this.clickAnim;
		this.tweenPos.to = this.TweenToPos;
		this.tweenPos.Play();
	}

	/// <summary>
	/// Only fades: the alpha tween's finish calls TimeUpEffectFinish.
	/// </summary>
	public void StartTimeUpEffect()
	{
		this.m_DropItemState = "TimeUpEffect";
		this.tweenAlpha.enabled = true;
		EventDelegate item = new EventDelegate(this, "TimeUpEffectFinish");
		this.tweenAlpha.onFinished.Add(item);
	}

	public void DropEffectFinish()
	{
		this.m_DropItemState = "DropEffectFinish";
	}

	/// <summary>
	/// Queues this object for removal; the manager destroys it on a later update.
	/// </summary>
	public void ClickEffectFinish()
	{
		this.m_DropItemState = "ClickEffectFinish";
		this.dropItemManager.DestroyItem(this);
	}

	/// <summary>
	/// Items are queued by reference, texts by label string; any other state is logged as an error.
	/// </summary>
	public void TimeUpEffectFinish()
	{
		this.m_DropItemState = "TimeUpEffectFinish";
		if (this.state == "item")
		{
			this.dropItemManager.DestroyItem(this);
		}
		else if (this.state == "text")
		{
			this.dropItemManager.DestroyTextItem(this.m_DropText.text);
		}
		else
		{
			Debug.LogError("错误:" + this.state);
		}
	}

	/// <summary>
	/// Clicks count only once the drop arc has finished; clicks during the drop, click or time-up
	/// effects are ignored.
	/// </summary>
	public void ClickDropItem(GameObject button)
	{
		if (this.m_DropItemState == "DropEffectFinish")
		{
			GameSetting.gameManager.RayTest.nguiClickLimit = "false";
			this.StartClickEffect();
		}
	}

	/// <summary>
	/// Shows the object only when its type matches the given one.
	/// </summary>
	public void SetItemActive(string p_ActiveType)
	{
		if (this.m_DropItemType == p_ActiveType)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
}
