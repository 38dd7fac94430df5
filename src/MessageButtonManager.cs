/*
 * Shows or hides a clickable message button with a text label, finding its widgets lazily on first
 * use. A click does nothing when uiManager.CheckBouns returns true; otherwise it starts a loading
 * effect that ends in ChangeToYewai and sets the current camera name to "yewai".
 */
using UnityEngine;

public class MessageButtonManager : MonoBehaviour
{
	[HideInInspector]
	public UIWidget m_MessageButtonRoot;
	UILabel m_MessageLabel;
	[HideInInspector]
	public bool m_ShowState = false;
	public void Init()
	{
		m_MessageButtonRoot = transform.Find("MessageButton").GetComponent<UIWidget>();
		m_MessageLabel = transform.Find("MessageButton/MessageButtonLabel").GetComponent<UILabel>();
		
		m_MessageButtonRoot.gameObject.SetActive(false);

		UIEventListener.Get(m_MessageButtonRoot.gameObject).onClick = ClickMessageButton;
	}

	public void ClickMessageButton(GameObject button)
	{
		if (GameSetting.uiManager.CheckBouns())
		{
			return;
		}
		GameSetting.uiManager.loadingManager.StartLoadingEffect(GameSetting.uiManager.ChangeToYewai);
		GameSetting.uiManager.m_CurrentCamera = "yewai";
	}

	public void ShowHideMessageButton(bool p_ShowState , bool p_HighDepth,string p_Message = "")
	{
		m_ShowState = p_ShowState;
		// Calling Init here lets the show/hide method run before Init has been called.
		if (m_MessageButtonRoot == null)
		{
			Init();
		}
		// Only the menu states "uiBackFinish" and "end" toggle the object. The label is set on any
		// show request that gets this far, so a blocked show still updates the text.
		if (m_MessageButtonRoot.gameObject.activeSelf != p_ShowState || p_HighDepth)
		{
			if(GameSetting.uiManager.gameMenu.menuState == "uiBackFinish" || GameSetting.uiManager.gameMenu.menuState == "end")
			{
				m_MessageButtonRoot.gameObject.SetActive(p_ShowState);
			}
			if (p_ShowState)
			{
				m_MessageLabel.text = p_Message;
			}
		}
	}
}
