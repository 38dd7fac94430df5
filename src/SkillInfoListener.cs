/*
 * Shows a skill's info popup when its widget is held: Init stores the skill and hooks OnPress, a
 * press sets a deadline 0.1 seconds ahead, and Update opens the popup after that deadline unless
 * it is already open. Releasing closes the popup only if this listener opened it.
 */
using UnityEngine;

public class SkillInfoListener : MonoBehaviour 
{
	[HideInInspector]
	public SkillDef m_SkillDef;
	float m_PressTime;
	float m_WaitTiem = 0.1f;
	bool isShow;

	void Start ()
	{

	}
		
	public void Update(){
		// A press time of 0 means no press is pending; pressed at 5.0, the popup opens on the
		// first frame after 5.1, and a popup already open drops the pending press.
		if(m_PressTime>0 && Time.time>m_PressTime){
			if(!GameSetting.uiManager.itemInfoUI.isShow){
				isShow = true;
				if(transform.GetComponent<QuestionMarkCtrl>()!=null){
					transform.GetComponent<QuestionMarkCtrl>().questUILogic.gameObject.SetActive(false);
				}
				PlayerPrefs.SetInt(transform.name,1);
				if(transform.GetComponent<QuestionMarkCtrl>()!=null){
					transform.GetComponent<QuestionMarkCtrl>().questUILogic.SetSkillSaveKey();
				}
				GameSetting.uiManager.itemInfoUI.Init(m_SkillDef,transform.position);
			}else{
				m_PressTime = 0;
			}
		}
	}

	public void Init(SkillDef p_Skilldef)
	{
		m_SkillDef = p_Skilldef;
		UIEventListener.Get(this.gameObject).onPress = OnPress;
		m_PressTime = 0;
		isShow = false;
	}

	public void OnPress(GameObject button, bool isDown)
	{
		if(m_SkillDef==null){
			return;
		}

		if(isDown)
		{
			isShow = false;
			m_PressTime = Time.time + m_WaitTiem;
		}
		else
		{
			if(isShow){
				GameSetting.uiManager.itemInfoUI.CloseItemInfo(true);
			}
			m_PressTime = 0;
			isShow = false;
		}
	}
}
