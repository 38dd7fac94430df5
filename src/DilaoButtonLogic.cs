/*
 * Sends a clicked button's GameObject name to GameSetting.uiManager.ClickDilaoButton. Init and
 * ResetDilaoButtonActive have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class DilaoButtonLogic : MonoBehaviour
{

	private GameObject dilao1;
	private GameObject dilao2;
	
	//关卡上方的地牢按钮，用来依次更改显示转态
	//创建一个地牢按钮的集合
	private List<GameObject> dilaoList;

	public void Init ()
	{
	}

	//这个方法将被按钮的点击事件触发
	public void ClickDilao(GameObject button)
	{
		GameSetting.uiManager.ClickDilaoButton(button.name);
	}

	public void ResetDilaoButtonActive(bool active)
	{
	}
}
