/*
 * A slot in a crafting queue owned by a ZhizaoUI found four parents up. It is either a "plus" slot
 * that sells an extra slot for gems, or a normal slot holding an ItemProfile and a countdown in
 * m_FinishTime (seconds, -1 meaning empty). Unity's Update is empty, so the countdown only
 * advances when the owner calls the lowercase update(). Slots share the owner's levelAppPlusTime
 * pool: surplus seconds are taken from it or added back to it. Clicking buys a slot, collects a
 * finished item via the owner's JishiFinish, or offers a gem skip while running.
 */
using UnityEngine;

public class JishiPrefabLogic : MonoBehaviour
{
	private UISprite backSprite;
	private Transform Icon;
	private Transform timeBack;
	private Transform timeLabel;
	private UIManager uiManager;
	private int currentTime;
	private int objectID;
	private int keyID;
	public ItemProfile itemProfile;
	[HideInInspector]
	public int m_FinishTime;
	/// <summary>
	/// Set once to the game-time finish moment when the countdown starts; -1 means not yet set.
	/// </summary>
	private float l_finishTime = -1f;
	private ZhizaoUI m_ZhizaoLogic;
	[HideInInspector]
	public string m_JishiState;
	[HideInInspector]
	public string m_FsmState;
	[HideInInspector]
	public GameObject m_EffectObject;
	/// <summary>
	/// Game-time moment of the next one-second tick.
	/// </summary>
	private float l_SignalTiem;
	private float IntervalTime = 1f;
	/// <summary>
	/// Last GetSystemTime reading, used to measure time that passed outside the per-frame ticks.
	/// </summary>
	private long l_StartTime;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Called each frame by the owner. It ticks once every IntervalTime * TimeSpeed seconds of
	/// Time.time.
	/// </summary>
	public void update()
	{
		if (this.m_FsmState != "update")
		{
			this.m_FsmState = "update";
			this.l_StartTime = GameSetting.GetSystemTime();
		}
		if (this.m_FinishTime > 0)
		{
			if (this.l_finishTime < 0f)
			{
				this.l_finishTime = Time.time + this.m_FinishTime;
				this.l_SignalTiem = Time.time + this.IntervalTime * GameSetting.TimeSpeed;
			}
			// A remaining time longer than the item's own createTime is cut to half of createTime;
			// for createTime 100 and remaining 150 it becomes 50.
			if (this.itemProfile != null && this.itemProfile.def != null && this.itemProfile.def.createTime > 0 && this.m_FinishTime > this.itemProfile.def.createTime)
			{
				this.m_FinishTime = (int)(this.itemProfile.def.createTime * 0.5f);
			}
			if (Time.time > this.l_SignalTiem)
			{
				this.l_SignalTiem = Time.time + this.IntervalTime * GameSetting.TimeSpeed;
				this.m_FinishTime--;
				// Seconds in the shared pool are spent on this slot. With pool 10 and remaining 4,
				// the pool becomes 6 and remaining 0; with pool 3 and remaining 8, remaining
				// becomes 5 and the pool 0.
				if (this.m_ZhizaoLogic.levelAppPlusTime > 0)
				{
					if (this.m_ZhizaoLogic.levelAppPlusTime >= this.m_FinishTime)
					{
						this.m_ZhizaoLogic.levelAppPlusTime -= this.m_FinishTime;
						this.m_FinishTime = 0;
					}
					else if (this.m_ZhizaoLogic.levelAppPlusTime < this.m_FinishTime)
					{
						this.m_FinishTime -= this.m_ZhizaoLogic.levelAppPlusTime;
						this.m_ZhizaoLogic.levelAppPlusTime = 0;
					}
				}
				if (this.m_FinishTime <= 0)
				{
					this.m_FinishTime = 0;
					this.SetEffectActive(true);
					UIManager.SetTime(ref this.timeLabel, this.m_FinishTime);
				}
				else
				{
					// If more than 1 has passed between GetSystemTime readings, the gap is also
					// subtracted. Any overshoot goes back to the shared pool: remaining 3 with a
					// gap of 5 leaves 0 and adds 2 to the pool.
					if (GameSetting.GetSystemTime() - this.l_StartTime > 1L)
					{
						this.m_FinishTime -= (int)(GameSetting.GetSystemTime() - this.l_StartTime);
						if (this.m_FinishTime < 0)
						{
							this.m_ZhizaoLogic.levelAppPlusTime += -this.m_FinishTime;
							this.m_FinishTime = 0;
						}
					}
					UIManager.SetTime(ref this.timeLabel, this.m_FinishTime);
					this.l_StartTime = GameSetting.GetSystemTime();
				}
			}
		}
		else if (this.itemProfile != null && this.m_FinishTime <= 0 && !this.m_EffectObject.activeInHierarchy)
		{
			this.m_EffectObject.SetActive(true);
		}
	}

	/// <summary>
	/// Sets this up as an empty slot, or as the buy-a-slot button when p_IsPlus is true. The icon
	/// and time are hidden and no countdown runs.
	/// </summary>
	public void Init(bool p_IsPlus = false)
	{
		this.uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		if (UIManager.InitUIObject(base.transform, ref this.Icon, "Icon"))
		{
		}
		if (UIManager.InitUIObject(base.transform, ref this.timeBack, "TimeBack") && UIManager.InitUIObject(this.timeBack, ref this.timeLabel, "TimeLabel"))
		{
			this.timeLabel.GetComponent<UILabel>().text = string.Empty;
		}
		this.m_EffectObject = base.transform.Find("effect").gameObject;
		this.m_FsmState = "init";
		this.backSprite = base.transform.GetComponent<UISprite>();
		if (p_IsPlus)
		{
			this.backSprite.spriteName = "substrate_a02";
			this.m_JishiState = "plus";
		}
		else
		{
			this.backSprite.spriteName = "substrate_a01";
			this.m_JishiState = "normal";
		}
		this.objectID = 0;
		this.keyID = 0;
		this.m_FinishTime = -1;
		this.itemProfile = null;
		this.ResetUI(null);
		this.m_ZhizaoLogic = base.transform.parent.parent.parent.parent.GetComponent<ZhizaoUI>();
		this.SetEffectActive(false);
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickJishi);
	}

	public void SetEffectActive(bool l_State)
	{
		if (l_State && this.m_EffectObject == null)
		{
			this.m_EffectObject = base.transform.Find("effect").gameObject;
		}
		this.m_EffectObject.SetActive(l_State);
	}

	/// <summary>
	/// Sets this up as an item slot for item id and key kID. A p_FinishTime of -1 computes the time
	/// from the item's createTime. Any other value is used as given, and 0 shows the finished
	/// effect at once.
	/// </summary>
	public void Init(int id, int kID, int p_FinishTime = -1)
	{
		this.uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		if (UIManager.InitUIObject(base.transform, ref this.Icon, "Icon"))
		{
		}
		if (UIManager.InitUIObject(base.transform, ref this.timeBack, "TimeBack") && UIManager.InitUIObject(this.timeBack, ref this.timeLabel, "TimeLabel"))
		{
			this.timeLabel.GetComponent<UILabel>().text = string.Empty;
		}
		this.m_EffectObject = base.transform.Find("effect").gameObject;
		this.backSprite = base.transform.GetComponent<UISprite>();
		this.m_JishiState = "normal";
		this.m_FsmState = "init";
		this.objectID = id;
		this.keyID = kID;
		this.m_FinishTime = 0;
		this.itemProfile = new ItemProfile(this.objectID);
		this.m_ZhizaoLogic = base.transform.parent.parent.parent.parent.GetComponent<ZhizaoUI>();
		string createType = string.Empty;
		if (this.m_ZhizaoLogic.isTieJiang)
		{
			createType = "tiejiang";
		}
		else
		{
			createType = "lianjin";
		}
		if (p_FinishTime > 0 || p_FinishTime != -1)
		{
			this.m_FinishTime = p_FinishTime;
		}
		else
		{
			// createTime scaled by the rate and reduction for this workshop type, then halved for
			// VIP. For example, 100 * 1.0 * 0.8 gives 80, and 40 with VIP.
			this.m_FinishTime = (int)(this.itemProfile.def.createTime * float.Parse(GameSetting.GetInvertalTimeRate(createType, false)));
			this.m_FinishTime = (int)(this.m_FinishTime * GameSetting.GetLessCreateTime(createType));
			if (PlayerPrefs.GetInt("buyVIP") != 0)
			{
				this.m_FinishTime = (int)(this.m_FinishTime * 0.5f);
			}
		}
		this.SetEffectActive(false); //重用的预制体先关掉上一件的完成特效
		if (p_FinishTime == 0)
		{
			this.SetEffectActive(true);
		}
		// Starts the wall-clock baseline so the first update does not subtract time from before
		// this slot existed.
		this.l_StartTime = GameSetting.GetSystemTime();
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickJishi);
		this.ResetUI(this.itemProfile);
	}

	public void CheckTime()
	{
		UIManager.SetTime(ref this.timeLabel, this.m_FinishTime);
	}

	public void SetIconInvisible()
	{
		UIManager.SetObjectInvisible(this.Icon.gameObject);
		UIManager.SetObjectInvisible(this.timeBack.gameObject);
	}

	public void SetIconVisible()
	{
		UIManager.SetObjectVisible(this.Icon.gameObject);
		UIManager.SetObjectVisible(this.timeBack.gameObject);
	}

	/// <summary>
	/// Shows currentTime modulo 60, so only the seconds part appears.
	/// </summary>
	public void SetTimeAdd(int num)
	{
		this.currentTime -= num;
		UIManager.SetUIObjectText(ref this.timeLabel, this.currentTime % 60, string.Empty, string.Empty);
		if (this.currentTime <= 0)
		{
		}
	}

	/// <summary>
	/// A null profile hides the icon and time background; otherwise it shows them with the item's
	/// sprite and the current remaining time.
	/// </summary>
	private void ResetUI(ItemProfile profile)
	{
		if (profile == null)
		{
			this.SetIconInvisible();
			return;
		}
		this.SetIconVisible();
		UIManager.SetTime(ref this.timeLabel, this.m_FinishTime);
		UIManager.SetUIObjectSpriteName(ref this.Icon, profile.def.spriteName);
	}

	public ItemProfile GetObjectProfile()
	{
		return this.itemProfile;
	}

	public int GetKeyID()
	{
		return this.keyID;
	}

	public void ClickJishi(GameObject button)
	{
		// Any click resets the loading manager's save wait time before it is handled.
		GameSetting.uiManager.loadingManager.saveWaitTime = 0f;
		if (this.m_JishiState == "plus")
		{
			// The owner's list may hold at most 9 slots; beyond that only a tip is shown.
			if (this.m_ZhizaoLogic.jishiList.Count >= 9)
			{
				string return_text = LanguageConfig.GetLanguageDefText("fieldIsMax");
				GameSetting.uiManager.TanChuTip(return_text, "normal", false);
				return;
			}
			string saveKey = string.Empty;
			if (this.m_ZhizaoLogic.isTieJiang)
			{
				saveKey = SaveLoadData.ZHIZAO;
			}
			else
			{
				saveKey = SaveLoadData.LIANJINZHIZAO;
			}
			// The number of slots bought so far is kept per workshop in PlayerPrefs and sets the
			// price shown.
			int plusCount = PlayerPrefs.GetInt(saveKey + "PlusCount");
			string languageDefText = LanguageConfig.GetLanguageDefText("addFieldText1");
			string languageDefText2 = LanguageConfig.GetLanguageDefText("addFieldText2");
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI(languageDefText + this.GetPlusNeedGem(plusCount).ToString() + languageDefText2, new UIEventListener.VoidDelegate(this.ClickPlusButtonEvent), null, string.Empty);
		}
		else if (this.itemProfile != null && this.m_FinishTime <= 0)
		{
			SkillEffectManager.AddSkillEffect(base.gameObject, EffectController.EffectControllerType.Smoke, "uiParent", 0f, 0.7f, 0.5f);
			GameSetting.uiManager.dropItemManager.CreateDropItem(this.itemProfile.def.id, base.gameObject, "zhizao", true);
			KuangPrefabLogic.SendBuyKuangSound();
			this.m_ZhizaoLogic.JishiFinish(this);
		}
		else if (this.m_FinishTime > 0)
		{
			// The confirm dialog shows the cost for the current remaining time; SkipCreateEvent
			// recomputes it on confirm, since the countdown keeps running meanwhile.
			int needGem = GameSetting.GetNeedGem(this.m_FinishTime);
			GameSetting.uiManager.commonUIManager.ShowCommonConfirmUI("确定花费" + needGem.ToString() + "鉆快速完成吗？", new UIEventListener.VoidDelegate(this.SkipCreateEvent), null, string.Empty);
		}
	}

	private void SkipCreateEvent(GameObject button)
	{
		int needGem = GameSetting.GetNeedGem(this.m_FinishTime);
		if (PlayerData.gem >= needGem)
		{
			PlayerData.AddGem(needGem * -1);
			this.m_FinishTime = 0;
			UIManager.SetTime(ref this.timeLabel, this.m_FinishTime);
			GameSetting.gameManager.soundManager.AddSound("get", true, false, -1f);
			this.m_EffectObject.SetActive(true);
			GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
		}
		else
		{
			string languageDefText = LanguageConfig.GetLanguageDefText("gemNouEnough");
			GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
			this.uiManager.GemNoEnough();
		}
	}

	/// <summary>
	/// Price grows by 3 per purchase, capped at 30 and not below the base. With a base of 5, count
	/// 4 costs 17 and count 10 costs 30.
	/// </summary>
	public int GetPlusNeedGem(int p_AddCount)
	{
		int needGem = GameSetting.ZhizaoPlusNeedGem + p_AddCount * 3;
		if (needGem > 30)
		{
			needGem = 30;
		}
		else if (needGem < GameSetting.ZhizaoPlusNeedGem)
		{
			needGem = GameSetting.ZhizaoPlusNeedGem;
		}
		return needGem;
	}

	private void ClickPlusButtonEvent(GameObject button)
	{
		int needGem = 0;
		string saveKey = string.Empty;
		if (this.m_ZhizaoLogic.isTieJiang)
		{
			saveKey = SaveLoadData.ZHIZAO;
		}
		else
		{
			saveKey = SaveLoadData.LIANJINZHIZAO;
		}
		// The count is read again on confirm so the charge matches the stored count. It is
		// incremented only after payment, and the workshop data is saved.
		int plusCount = PlayerPrefs.GetInt(saveKey + "PlusCount");
		needGem = this.GetPlusNeedGem(plusCount);
		if (PlayerData.gem >= needGem)
		{
			PlayerData.AddGem(needGem * -1);
			// After the new empty slot is added, the plus button is repositioned to follow it.
			this.m_ZhizaoLogic.AddEmptyJishiUI(false, string.Empty);
			this.m_ZhizaoLogic.ResetPlusButtonPos();
			GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
			PlayerPrefs.SetInt(saveKey + "PlusCount", plusCount + 1);
			SaveLoadData.SaveZhizaoData(this.m_ZhizaoLogic.isTieJiang);
		}
		else
		{
			string languageDefText = LanguageConfig.GetLanguageDefText("gemNouEnough");
			GameSetting.uiManager.ReturnUI(null, string.Empty, false, true);
			this.uiManager.GemNoEnough();
		}
	}
}
