/*
 * Shows two NGUI popups under this object: a tooltip panel (the "Back" sprite with a name label
 * and an info label) and a separate letter panel. Each Init overload plays an open sound and finds
 * any missing child references by name, so any of them can be the first call. Each then sets the
 * text and grows the back to fit the info label's height. Finally it places the back relative to
 * the given position and flips it to one side. The close methods tween the panels back to zero
 * alpha and zero height, and the isShow and letterIsShow flags record which panel is open. The
 * parameterless Init wires the letter's click-to-close and hides both panels silently, so it suits
 * setup before any popup is shown.
 */
using System;
using UnityEngine;

public class ItemInfoUI : MonoBehaviour
{
	[HideInInspector]
	public UISprite back;
	[HideInInspector]
	public UILabel itemNameLabel;
	[HideInInspector]
	public UILabel itemInfoLabel;
	[HideInInspector]
	public UISprite letterBack;
	[HideInInspector]
	public UILabel letterText;
	[HideInInspector]
	public UILabel letterTitle;
	[HideInInspector]
	public bool isShow;
	[HideInInspector]
	public bool letterIsShow;
	/// <summary>
	/// Duration in seconds of the tooltip's fade and vertical-scale tweens, used by both opening
	/// and closing.
	/// </summary>
	public float effectTime = 0.1f;
	[HideInInspector]
	public int plusY = 5;
	/// <summary>
	/// Fixed padding added to the info label height when sizing the back; with plusY 5 and a
	/// 60-pixel label the back becomes 100 high.
	/// </summary>
	private int baseY = 35;
	/// <summary>
	/// Horizontal span used to pick the tooltip's x: the left placement is -202 and the right
	/// placement is 202 minus the back's width.
	/// </summary>
	private float tempWidth = 404f;

	/// <summary>
	/// p_SpecialInfo equal to "building" forces the left-side placement whatever the item's x.
	/// </summary>
	public void Init(string p_ItemName, string p_ItemInfo, Vector3 p_ItemPos, string p_SpecialInfo = "")
	{
		GameSetting.gameManager.soundManager.AddSound("menu_open2", true, false, -1f);
		if (this.back == null)
		{
			this.back = base.transform.FindChild("Back").GetComponent<UISprite>();
		}
		if (this.itemNameLabel == null)
		{
			this.itemNameLabel = this.back.transform.FindChild("ItemNameLabel").GetComponent<UILabel>();
		}
		if (this.itemInfoLabel == null)
		{
			this.itemInfoLabel = this.back.transform.FindChild("ItemInfoLabel").GetComponent<UILabel>();
		}
		// Zero-duration tweens snap alpha and Y scale to 0 first, so the following tweens always
		// grow from nothing even if a close tween was still running.
		TweenAlpha.Begin(this.back.gameObject, 0f, 0f);
		TweenAlpha.Begin(this.back.gameObject, this.effectTime, 1f);
		TweenScaleY.Begin(this.back.gameObject, 0f, 0f);
		TweenScaleY.Begin(this.back.gameObject, this.effectTime, 1f);
		this.back.gameObject.SetActive(true);
		this.itemNameLabel.text = p_ItemName;
		this.itemInfoLabel.text = p_ItemInfo;
		// The world position is set from the item first; the local-space adjustments below are all
		// relative to where that lands.
		this.back.transform.position = p_ItemPos;
		this.isShow = true;
		// Height must be computed after the info text is assigned, since it depends on the label's
		// resulting height.
		this.back.height = this.itemInfoLabel.height + this.plusY + this.baseY;
		// Lifts the panel above the item by half its height plus 20; for height 100 that is 70
		// units up.
		this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, this.back.transform.localPosition.y + (float)this.back.height * 0.5f + 20f, this.back.transform.localPosition.z);
		// Items on the right half (x > 0) get the panel on the left, and others on the right. For
		// a 300-wide back the right-hand x is 202 - 300 = -98.
		if (this.back.transform.localPosition.x > 0f || p_SpecialInfo == "building")
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * -0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		else
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * 0.5f - (float)this.back.width, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		// The checks treat y as the panel's top edge. A top above half the screen height is pulled
		// down to it. Otherwise, a bottom (y - height) below the lower edge is pushed up so the
		// bottom sits on that edge.
		if (this.back.transform.localPosition.y > GameSetting.screenHeight * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, GameSetting.screenHeight * 0.5f, this.back.transform.localPosition.z);
		}
		else if (this.back.transform.localPosition.y - (float)this.back.height < GameSetting.screenHeight * -0.5f)
		{
			this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, GameSetting.screenHeight * -0.5f + (float)this.back.height, this.back.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Letter text is split at its first '-': the part before becomes the title and the part after
	/// becomes the body, and any later dashes stay in the body. For "Hi-Dear @", the title is "Hi"
	/// and the body is "Dear " followed by PlayerData.playerName.
	/// </summary>
	public void InitLetter(string p_ItemInfo)
	{
		if (this.letterBack == null)
		{
			this.letterBack = base.transform.FindChild("LetterBack").GetComponent<UISprite>();
		}
		if (this.letterText == null)
		{
			this.letterText = this.letterBack.transform.FindChild("LetterLabel").GetComponent<UILabel>();
		}
		if (this.letterTitle == null)
		{
			this.letterTitle = this.letterBack.transform.FindChild("LetterTitle").GetComponent<UILabel>();
		}
		GameSetting.gameManager.soundManager.AddSound("paper", true, false, -1f);
		TweenAlpha.Begin(this.letterBack.gameObject, 0f, 0f);
		TweenAlpha.Begin(this.letterBack.gameObject, 0.3f, 1f);
		// The letter opens by growing only its Y scale from 0 to 1 over 0.3 seconds, alongside a
		// fade-in.
		TweenScale.Begin(this.letterBack.gameObject, 0f, new Vector3(1f, 0f, 1f));
		TweenScale.Begin(this.letterBack.gameObject, 0.3f, new Vector3(1f, 1f, 1f));
		this.letterBack.gameObject.SetActive(true);
		string body = string.Empty;
		string title = string.Empty;
		bool afterDash = false;
		foreach (char c in p_ItemInfo)
		{
			if (c == '-' && !afterDash)
			{
				afterDash = true;
			}
			else if (afterDash)
			{
				body += c;
			}
			else if (!afterDash)
			{
				title += c;
			}
		}
		// '@' and '$' are placeholders replaced by PlayerData.playerName and PlayerData.cunName
		// respectively; the title is not substituted.
		body = body.Replace("@", PlayerData.playerName);
		body = body.Replace("$", PlayerData.cunName);
		if (afterDash)
		{
			this.letterText.text = body;
			this.letterTitle.text = title;
		}
		else
		{
			this.letterText.text = title.Replace("@", PlayerData.playerName).Replace("$", PlayerData.cunName);
			this.letterTitle.text = string.Empty;
		}
		this.letterIsShow = true;
	}

	/// <summary>
	/// Skill tooltip: the name label shows one of two localized headings depending on the skill
	/// type, and the info label shows the skill's name.
	/// </summary>
	public void Init(SkillDef p_SkillDef, Vector3 p_ItemPos)
	{
		GameSetting.gameManager.soundManager.AddSound("menu_open2", true, false, -1f);
		if (this.back == null)
		{
			this.back = base.transform.FindChild("Back").GetComponent<UISprite>();
		}
		if (this.itemNameLabel == null)
		{
			this.itemNameLabel = this.back.transform.FindChild("ItemNameLabel").GetComponent<UILabel>();
		}
		if (this.itemInfoLabel == null)
		{
			this.itemInfoLabel = this.back.transform.FindChild("ItemInfoLabel").GetComponent<UILabel>();
		}
		TweenAlpha.Begin(this.back.gameObject, 0f, 0f);
		TweenAlpha.Begin(this.back.gameObject, this.effectTime, 1f);
		TweenScaleY.Begin(this.back.gameObject, 0f, 0f);
		TweenScaleY.Begin(this.back.gameObject, this.effectTime, 1f);
		this.back.gameObject.SetActive(true);
		// KeySkill and LifeBuff share one heading; every other skill type uses the other.
		if (p_SkillDef.skillType == SkillType.KeySkill || p_SkillDef.skillType == SkillType.LifeBuff)
		{
			this.itemNameLabel.text = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText11") + "：";
		}
		else
		{
			this.itemNameLabel.text = LanguageConfig.GetLanguageDefText("EventUIPanelLogicText12") + "：";
		}
		this.itemInfoLabel.text = p_SkillDef.name;
		this.back.transform.position = p_ItemPos;
		this.isShow = true;
		this.back.height = this.itemInfoLabel.height + this.plusY + this.baseY;
		this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, this.back.transform.localPosition.y + (float)this.back.height * 0.5f + 20f, this.back.transform.localPosition.z);
		// Clamps x so the panel's half width stays inside the screen, then the side choice below
		// sets x from the sign of the clamped value.
		if (this.back.transform.localPosition.x < -GameSetting.screenWidth * 0.5f + (float)this.back.width * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(-GameSetting.screenWidth * 0.5f + (float)this.back.width * 0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		else if (this.back.transform.localPosition.x > GameSetting.screenWidth * 0.5f - (float)this.back.width * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(GameSetting.screenWidth * 0.5f - (float)this.back.width * 0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		if (this.back.transform.localPosition.x > 0f)
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * -0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		else
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * 0.5f - (float)this.back.width, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		if (this.back.transform.localPosition.y > GameSetting.screenHeight * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, GameSetting.screenHeight * 0.5f, this.back.transform.localPosition.z);
		}
		else if (this.back.transform.localPosition.y - (float)this.back.height < GameSetting.screenHeight * -0.5f)
		{
			this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, GameSetting.screenHeight * -0.5f + (float)this.back.height, this.back.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Building tooltip. When p_NeedEffect is false the panel appears at full alpha and height at
	/// once instead of tweening. p_FinishTime is a remaining time in seconds that is formatted into
	/// the text.
	/// </summary>
	public void Init(BuildingDef p_BuildingDef, int p_FinishTime, Vector3 p_ItemPos, bool p_NeedEffect)
	{
		GameSetting.gameManager.soundManager.AddSound("menu_open2", true, false, -1f);
		if (this.back == null)
		{
			this.back = base.transform.FindChild("Back").GetComponent<UISprite>();
		}
		if (this.itemNameLabel == null)
		{
			this.itemNameLabel = this.back.transform.FindChild("ItemNameLabel").GetComponent<UILabel>();
		}
		if (this.itemInfoLabel == null)
		{
			this.itemInfoLabel = this.back.transform.FindChild("ItemInfoLabel").GetComponent<UILabel>();
		}
		if (p_NeedEffect)
		{
			TweenAlpha.Begin(this.back.gameObject, 0f, 0f);
			TweenAlpha.Begin(this.back.gameObject, this.effectTime, 1f);
			TweenScaleY.Begin(this.back.gameObject, 0f, 0f);
			TweenScaleY.Begin(this.back.gameObject, this.effectTime, 1f);
		}
		else
		{
			TweenAlpha.Begin(this.back.gameObject, 0f, 1f);
			TweenScaleY.Begin(this.back.gameObject, 0f, 1f);
		}
		this.back.gameObject.SetActive(true);
		// Buildings whose giveItemTimeInterval is below 1 show only their description, with no
		// time or drop list.
		if (p_BuildingDef.giveItemTimeInterval < 1f)
		{
			this.itemInfoLabel.text = p_BuildingDef.buildingShuoMing;
			this.itemNameLabel.text = p_BuildingDef.name;
		}
		else
		{
			string timeText = string.Empty;
			string hourText = string.Empty;
			string minuteText = string.Empty;
			string secondText = string.Empty;
			// Formats the remaining time with two-digit fields and shows only the units needed.
			// For example, 3725 gives "01:02:05", 125 gives "02:05", and 7 gives "07".
			if (p_FinishTime >= 3600)
			{
				int hours = p_FinishTime / 3600;
				int minutes = p_FinishTime % 3600 / 60;
				int seconds = p_FinishTime % 60;
				if (hours < 10)
				{
					hourText = "0" + hours.ToString();
				}
				else
				{
					hourText = hours.ToString();
				}
				if (minutes < 10)
				{
					minuteText = "0" + minutes.ToString();
				}
				else
				{
					minuteText = minutes.ToString();
				}
				if (seconds < 10)
				{
					secondText = "0" + seconds.ToString();
				}
				else
				{
					secondText = seconds.ToString();
				}
				timeText = hourText + ":" + minuteText + ":" + secondText;
			}
			else if (p_FinishTime >= 60)
			{
				int minutes = p_FinishTime / 60;
				int seconds = p_FinishTime % 60;
				if (minutes < 10)
				{
					minuteText = "0" + minutes.ToString();
				}
				else
				{
					minuteText = minutes.ToString();
				}
				if (seconds < 10)
				{
					secondText = "0" + seconds.ToString();
				}
				else
				{
					secondText = seconds.ToString();
				}
				timeText = minuteText + ":" + secondText;
			}
			else
			{
				int seconds = p_FinishTime;
				if (seconds < 10)
				{
					secondText = "0" + seconds.ToString();
				}
				else
				{
					secondText = seconds.ToString();
				}
				timeText = secondText;
			}
			this.itemNameLabel.text = p_BuildingDef.name;
			this.itemInfoLabel.text = p_BuildingDef.buildingShuoMing;
			UILabel uilabel = this.itemInfoLabel;
			uilabel.text = uilabel.text + "\n" + LanguageConfig.GetLanguageDefText("EventUIPanelLogicText13") + "：\n" + timeText;
			string dropText = string.Empty;
			// When the building has a drop list, each dropped item's name goes on its own line,
			// wrapped in an NGUI color tag that [-] closes.
			if (!string.IsNullOrEmpty(p_BuildingDef.dropItemKey))
			{
				dropText = dropText + "\n[FFBB11FF]" + LanguageConfig.GetLanguageDefText("EventUIPanelLogicText14") + ":";
				// Each DropItemInfo's itemID is resolved through ItemConfig to get the displayed
				// name.
				DropListDef definition = DropListConfig.GetDefinition(p_BuildingDef.dropItemKey);
				foreach (DropItemInfo dropItemInfo in definition.m_DropList)
				{
					dropText = dropText + "\n" + ItemConfig.GetDefinition(dropItemInfo.itemID).itemName;
				}
				dropText += "[-]";
			}
			this.itemInfoLabel.text = this.itemInfoLabel.text + dropText;
		}
		this.back.height = this.itemInfoLabel.height + this.plusY + this.baseY;
		// Unlike the other overloads, y comes straight from p_ItemPos.y as a local coordinate and
		// is not lifted or clamped vertically.
		this.back.transform.localPosition = new Vector3(this.back.transform.localPosition.x, p_ItemPos.y, this.back.transform.localPosition.z);
		if (this.back.transform.localPosition.x < -GameSetting.screenWidth * 0.5f + (float)this.back.width * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(-GameSetting.screenWidth * 0.5f + (float)this.back.width * 0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		else if (this.back.transform.localPosition.x > GameSetting.screenWidth * 0.5f - (float)this.back.width * 0.5f)
		{
			this.back.transform.localPosition = new Vector3(GameSetting.screenWidth * 0.5f - (float)this.back.width * 0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		// The side is chosen from the sign of p_ItemPos.x, with zero counting as the right half
		// and placing the panel on the left.
		if (p_ItemPos.x >= 0f)
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * -0.5f, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
		else
		{
			this.back.transform.localPosition = new Vector3(this.tempWidth * 0.5f - (float)this.back.width, this.back.transform.localPosition.y, this.back.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Needs back to be resolved already, so some Init must run first. The panel is only tweened to
	/// invisible and zero height; it stays active.
	/// </summary>
	public void CloseItemInfo(bool p_NeedSound = true)
	{
		this.isShow = false;
		if (p_NeedSound)
		{
			GameSetting.gameManager.soundManager.AddSound("menu_close2", true, false, -1f);
		}
		TweenAlpha.Begin(this.back.gameObject, this.effectTime, 0f);
		TweenScaleY.Begin(this.back.gameObject, this.effectTime, 0f);
	}

	public void CloseLetter()
	{
		// The flag guard stops repeated clicks from restarting the tween and replaying the sound.
		if (this.letterIsShow)
		{
			this.letterIsShow = false;
			TweenScale.Begin(this.letterBack.gameObject, 0.3f, new Vector3(1f, 0f, 1f));
			TweenAlpha.Begin(this.letterBack.gameObject, 0.3f, 0f);
			GameSetting.gameManager.soundManager.AddSound("paper", true, false, -1f);
		}
	}

	/// <summary>
	/// Resolves the tooltip and letter references, hooks the letter click, and hides both panels
	/// without sound. letterTitle is not looked up here; InitLetter finds it on first use.
	/// </summary>
	public void Init()
	{
		if (this.back == null)
		{
			this.back = base.transform.FindChild("Back").GetComponent<UISprite>();
		}
		if (this.itemNameLabel == null)
		{
			this.itemNameLabel = this.back.transform.FindChild("ItemNameLabel").GetComponent<UILabel>();
		}
		if (this.itemInfoLabel == null)
		{
			this.itemInfoLabel = this.back.transform.FindChild("ItemInfoLabel").GetComponent<UILabel>();
		}
		if (this.letterBack == null)
		{
			this.letterBack = base.transform.FindChild("LetterBack").GetComponent<UISprite>();
		}
		if (this.letterText == null)
		{
			this.letterText = this.letterBack.transform.FindChild("LetterLabel").GetComponent<UILabel>();
		}
		UIEventListener.Get(this.letterText.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickLetter);
		this.letterIsShow = false;
		this.isShow = false;
		// Passing false closes the tooltip without the close sound during setup.
		this.CloseItemInfo(false);
		// Zero-duration tweens collapse the letter instantly to transparent and zero height.
		TweenAlpha.Begin(this.letterBack.gameObject, 0f, 0f);
		TweenScale.Begin(this.letterBack.gameObject, 0f, new Vector3(1f, 0f, 1f));
	}

	public void ClickLetter(GameObject button)
	{
		this.CloseLetter();
	}
}
