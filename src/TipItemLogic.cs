/*
 * Drives one floating tip. Init sets its start and end positions by type, finds its label and
 * plays the TweenPosition and TweenAlpha on the same object. When the position tween finishes,
 * Finished reports tipId to the parent TipsManager, which destroys the tip. TipsManager calls
 * SetTipLabel and SetDepth right after Init, and later StartUpEffect or StartDestroyEffect to push
 * the tip up or fade it out as newer tips arrive. Each Init sets UpEffectValue for this tip alone,
 * so its own type decides its rise step.
 */
using UnityEngine;

/// <summary>
/// 一条消息记录的TIP
/// </summary>
public class TipItemLogic : MonoBehaviour 
{
	private Transform m_TipBack;
	private Transform m_TipLabel;
	private TipsManager m_RootTipsManager;

	private TweenPosition m_TipPos;
	private TweenAlpha m_TipAlpha;

	private Vector3 tipPos;

	[HideInInspector] public bool isDestroy;
	[HideInInspector] public int tipId;
	/// <summary>
	/// Rise per step for StartUpEffect and StartDestroyEffect: 120 after a normal Init, 40 after a
	/// skill Init.
	/// </summary>
	[HideInInspector] private float UpEffectValue = 120f;
	/// <summary>
	/// Fixed duration in seconds of both fade-out tweens.
	/// </summary>
	private static float DestroyEffectTime = 0.5f;

	public AnimationCurve upEffectAniCurve;
	public AnimationCurve destroyAniCurve;

	/// <summary>
	/// normal or skill; handed back to TipsManager.DestroyItem so it searches the matching list.
	/// </summary>
	private string m_TipType;

	public void Init(int p_TipID,string p_TipType)
	{
		Vector3 tempFromPos = Vector3.zero;
		Vector3 tempToPos = Vector3.zero;
		m_TipType = p_TipType;

		// Offsets are taken from this.transform.localPosition: normal tips go from 100 below to 100
		// above it, skill tips sit 100 to the right and go from 350 below to 150 below.
		if(m_TipType == "normal")
		{
			UpEffectValue = 120f;
			tempFromPos = new Vector3(this.transform.localPosition.x,this.transform.localPosition.y - 100f,this.transform.localPosition.z);
			tempToPos = new Vector3(this.transform.localPosition.x,this.transform.localPosition.y + 100f,this.transform.localPosition.z);
		}
		else if(m_TipType == "skill")
		{
			UpEffectValue = 40f;
			tempFromPos = new Vector3(this.transform.localPosition.x + 100f,this.transform.localPosition.y - 350f,this.transform.localPosition.z);
			tempToPos = new Vector3(this.transform.localPosition.x + 100f,this.transform.localPosition.y - 150f,this.transform.localPosition.z);
		}
		else
		{
			// An unknown type logs and returns before any label or tween is set up.
			Debug.LogError("tips类型出错:" + m_TipType);
			return;
		}

		m_TipBack = this.transform;

		tipId = p_TipID;
		isDestroy = false;

		// Tween lookup and the parent TipsManager lookup happen only when UIManager.InitUIObject
		// succeeds for the TipLabel child.
		if(UIManager.InitUIObject(m_TipBack,ref m_TipLabel,"TipLabel"))
		{
			m_TipPos = this.transform.GetComponent<TweenPosition>();
			m_TipAlpha = this.transform.GetComponent<TweenAlpha>();
			if(m_TipPos == null || m_TipAlpha == null)
			{
				Debug.LogError("m_TipPos or m_TipAlpha == null!!");
			}
			else
			{
				m_TipPos.from = tempFromPos;
				m_TipPos.to = tempToPos;
			}
			m_RootTipsManager = this.transform.parent.GetComponent<TipsManager>();
		}

		if(m_TipType == "skill")
		{
		}

		// NGUI reads the tipId field and passes it to Finished each time the position tween ends.
		EventDelegate tempOneEndDele = new EventDelegate(this,"Finished");
		tempOneEndDele.parameters[0] = new EventDelegate.Parameter(this,"tipId");
		m_TipPos.onFinished.Add(tempOneEndDele);
		m_TipPos.Play(true);
		m_TipAlpha.Play(true);
	}

	public void StartEffect()
	{
		m_TipPos.ResetToBeginning();
		m_TipPos.Play(true);
		
		m_TipAlpha.ResetToBeginning();
		m_TipAlpha.Play(true);
	}

	public void SetTipLabel(string text)
	{
		float tempEffectTimeValue = 1f;
		// Duration factor by text length: more than 15 characters gives 2x, 10 to 15 gives 1.5x,
		// shorter keeps 1x. The +e marker forces 3x and is stripped from the shown text. E.g. a
		// 12-character text on a 1 s tween runs 1.5 s. The factor multiplies the current duration,
		// so repeat calls compound.
		if(m_TipAlpha !=  null && m_TipPos != null && text.Length > 15)
		{
			tempEffectTimeValue = 2f;
		}
		else if(m_TipAlpha !=  null && m_TipPos != null && text.Length > 9)
		{
			tempEffectTimeValue = 1.5f;
		}

		if(text.IndexOf("+e") >= 0)
		{
			text = text.Replace("+e",string.Empty);
			tempEffectTimeValue = 3f;
		}
		UIManager.SetUIObjectText(ref m_TipLabel,text);

		m_TipAlpha.duration *= tempEffectTimeValue;
		m_TipPos.duration *= tempEffectTimeValue;
	}
	
	public void SetTipBack (string spriteName)
	{
		UIManager.SetUIObjectSpriteName(ref m_TipBack,spriteName);
	}

	public void SetDepth(int p_DepthIndex)
	{
		// Two depth slots per tip keep the label just above its own background: ID 3 gives back 6
		// and label 7, and higher IDs draw over lower ones.
		int tempBackDepth = p_DepthIndex * 2;
		int tempLabelDepth = tempBackDepth + 1;
		m_TipBack.GetComponent<UISprite>().depth = tempBackDepth;
		m_TipLabel.GetComponent<UILabel>().depth = tempLabelDepth;
	}
	
	/// <summary>
	/// 上升动画
	/// </summary>
	public void StartUpEffect()
	{
		// Starts from where the tip is now and raises the end point by UpEffectValue, so each call
		// stacks the tip higher; alpha runs from 0 to 1 on upEffectAniCurve.
		Vector3 tempFromPos = m_TipPos.from;
		m_TipPos.from = this.transform.localPosition;
		
		m_TipPos.to = new Vector3(m_TipPos.to.x,m_TipPos.to.y + UpEffectValue,m_TipPos.to.z);
		m_TipPos.ResetToBeginning();
		
		m_TipAlpha.from = 0f;
		m_TipAlpha.to = 1f;
		m_TipAlpha.animationCurve = upEffectAniCurve;
		m_TipAlpha.ResetToBeginning();
	}
	
	/// <summary>
	/// 删除动画
	/// </summary>
	public void StartDestroyEffect()
	{
		// Set first so TipsManager.CheckMessageLogicState skips this tip on every later pass.
		isDestroy = true;
		Vector3 tempFromPos = m_TipPos.from;
		m_TipPos.from = this.transform.localPosition;
		
		m_TipPos.duration = DestroyEffectTime;
		m_TipPos.animationCurve = destroyAniCurve;
		m_TipPos.to = new Vector3(m_TipPos.to.x,m_TipPos.to.y + UpEffectValue,m_TipPos.to.z);
		m_TipPos.ResetToBeginning();
		
		m_TipAlpha.from = 1f;
		m_TipAlpha.to = 0f;
		m_TipAlpha.duration = DestroyEffectTime;
		m_TipAlpha.animationCurve = destroyAniCurve;
		m_TipAlpha.ResetToBeginning();
	}

	/// <summary>
	/// Reached whenever m_TipPos finishes, after the first rise or after the fade-out, since both
	/// reuse that tween.
	/// </summary>
	public void Finished(int p_FinishTipID)
	{
		m_RootTipsManager.DestroyItem(p_FinishTipID,m_TipType);
	}
}
