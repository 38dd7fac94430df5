/*
 * Shows or hides a question-mark badge on its parent UI item, with setup done once on the first
 * Update rather than in Start. Normal and skill badges add a QuestionMarkCtrl to the parent and
 * hide while a PlayerPrefs flag is above zero; normal badges key that flag on the parent's name,
 * skill badges on the parent's Icon sprite name plus this object's name. Alive badges show a
 * language-text tip only while pressed. SetSkillSaveKey writes the skill flag and ResetMark
 * re-reads it to update the badge.
 */
using UnityEngine;

public class QuestionMarkLogic : MonoBehaviour 
{
	public enum  QuestionType{ 
		normal=0,
		skill,
		alive,
	}
	//问号规则
	public QuestionType  questType = QuestionType.normal;
	//问号规则=3 存活问号查看文本
	public string titleID;
	public string textID;
	/// <summary>
	/// Set true after the first pass, including the failed Icon lookup, so setup never repeats.
	/// </summary>
	bool isInit=false;
	QuestionMarkCtrl questCtrl;
	UISprite targetSprite;
	// Use this for initialization
	void Start () 
	{
	}
	// Update is called once per frame
	void Update ()
	{
		if(isInit==false)
		{		
			if(questType==QuestionType.normal)
			{	
				//控制逻辑
				questCtrl = transform.parent.gameObject.AddComponent<QuestionMarkCtrl>();
				questCtrl.questUILogic = this;

				// A stored value above zero means the item was already seen; a missing key reads
				// 0, so a new item keeps its badge.
				if (PlayerPrefs.GetInt(transform.parent.name) > 0)
				{
					this.gameObject.SetActive(false);
				}
				else
				{	
					//选中 为完全透明 (新信息 亮度基于clolor中的alpha值)
					if(this.transform.GetComponent<UISprite>()!=null)
					{
						Color c = this.transform.GetComponent<UISprite>().color;
						// Alpha 1 makes the badge fully visible.
						c.a=1;
						this.transform.GetComponent<UISprite>().color=c;
					}
					this.gameObject.SetActive(true);
				}
			}
			else if(questType==QuestionType.skill)
			{
				questCtrl = transform.parent.gameObject.AddComponent<QuestionMarkCtrl>();
				questCtrl.questUILogic = this;

				if(transform.parent.Find("Icon")!=null
				   && transform.parent.Find("Icon").GetComponent<UISprite>()!=null)
				{
					targetSprite = transform.parent.Find("Icon").GetComponent<UISprite>();
				}
				else
				{
					Debug.LogError("图标初始化出错："+transform.parent.name);
					this.gameObject.SetActive(false);
					//不再被初始化
					isInit=true;
					return;
				}
				// A skill icon with no sprite name also hides the badge.
				if (PlayerPrefs.GetInt(targetSprite.spriteName+transform.name) > 0||string.IsNullOrEmpty(targetSprite.spriteName))
				{
					this.gameObject.SetActive(false);
				}
			}
			else if(questType==QuestionType.alive)
			{//展示生存提示界面
				// Alive badges only register the press handler here; OnPress does the showing and
				// hiding.
				UIEventListener.Get(this.gameObject).onPress = OnPress; 
			}
			isInit=true;
		}
		
	}

	public void OnPress(GameObject button,bool isDown)
	{
		if(isDown==true)
		{
			if(questType==QuestionType.alive)
			{//展示生存提示界面
				GameSetting.uiManager.itemInfoUI.Init(LanguageConfig.GetLanguageDefText(titleID)
				                                      ,LanguageConfig.GetLanguageDefText(textID)
				                                      ,this.transform.position,string.Empty);
			}
		}
		else
		{
			if(questType==QuestionType.alive)
			{//隐藏生存提示界面
				GameSetting.uiManager.itemInfoUI.CloseItemInfo(true);
			}
		}
	}
	//技能获得后记录，以技能存储去除技能图标上的 ？
	public void SetSkillSaveKey()
	{
		if(targetSprite!=null)
		{
			// Uses the same key that Update and ResetMark check, so the badge stays hidden after
			// this.
			PlayerPrefs.SetInt(targetSprite.spriteName+transform.name,1);
		}
	}
	//问题去除后,技能开启，
	public void ResetMark()
	{	
		// Same hide rule as the skill setup in Update; otherwise the badge comes back at full
		// alpha.
		if (targetSprite!=null&&(PlayerPrefs.GetInt(targetSprite.spriteName+transform.name) > 0||string.IsNullOrEmpty(targetSprite.spriteName)))
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			//选中 为完全透明 (新信息 亮度基于clolor中的alpha值)
			if(this.transform.GetComponent<UISprite>()!=null)
			{
				Color c = this.transform.GetComponent<UISprite>().color;
				c.a=1;
				this.transform.GetComponent<UISprite>().color=c;
			}
			this.gameObject.SetActive(true);
		}
	}
}
