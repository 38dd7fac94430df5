/*
 * Turns left clicks and single touches on 3D colliders into game actions. A miner hit (named
 * "hero" or containing it) gets MineBotAI.ClickEvent at once. Any other object's cleaned name goes
 * to ClickSenceObject, held back 0.15 s, or sent on the next frame when no drop items exist.
 * Releasing the button closes an open item info panel.
 */
using UnityEngine;
public class RayTest : MonoBehaviour
{
	[HideInInspector]
	public string nguiClickLimit;

	string objectName;
	void Start()
	{
		// String state: "false" is idle, "wait" is a delayed click pending, "noneDrop" sends the
		// click on the next frame.
		nguiClickLimit="false";
		objectName=string.Empty;
		m_camera=this.GetComponent<Camera>();
		testState=10;

	}
	Camera m_camera;
	int testState;
	MineBotAI clickBot;
	float targetTime;
	float waitNguiTime=0.15f;

	void Update ()
	{
		// Example: a click at Time.time 10.0 sets targetTime 10.0, so the name is sent on the
		// first frame after 10.15.
		if((nguiClickLimit=="wait"&&Time.time>targetTime+waitNguiTime)//延迟放置物品直到Nwi收到事件后响应
			||nguiClickLimit=="noneDrop")//但是若收到的当前并没有掉落物品，则立刻响应
		{
			GameSetting.uiManager.ClickSenceObject(objectName);
			nguiClickLimit="false";
		}


		if(Input.GetMouseButtonDown(0))
		{
			if (Camera.main == null||m_camera.enabled==false) //crash patching -- https://fogbugz.unity3d.com/default.asp?796334_m1iathqck4h68agr
				return;
			RaycastHit hit;
			Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);	
			// Layer mask 1 limits the ray to the Default layer, up to 10000 units.
			if ( Physics.Raycast(ray,out hit,10000,1))		//控制按键的射线是从one定点发出到hit点的射线
			{
				if(GameSetting.uiManager!=null){

					GameObject tmpSenceObj=hit.collider.gameObject;

					if(tmpSenceObj.name=="hero")
					{
						// An object named exactly "hero" expects its MineBotAI two levels up.
						clickBot=tmpSenceObj.transform.parent.parent.GetComponent<MineBotAI>();
						clickBot.ClickEvent();
						nguiClickLimit="false";
						objectName=string.Empty;
					}
					else if(tmpSenceObj.name.IndexOf("hero")!=-1)
					{
						clickBot=tmpSenceObj.transform.GetComponent<MineBotAI>();

						if(clickBot!=null)
						{
							clickBot.ClickEvent();
							nguiClickLimit="false";
							objectName=string.Empty;
						}
						
					}
					else
					{
						targetTime=Time.time;
						nguiClickLimit="wait";
	
						//去掉后台的"，yz的某一个机制是 value存储的时候需要用到多个“
						objectName=tmpSenceObj.name;
						// Quotes and spaces are stripped before the name is used as a lookup key.
						objectName=objectName.Replace("\"",string.Empty);

						objectName=objectName.Replace(" ",string.Empty);


						// With no drop items there is nothing to wait for.
						if(GameSetting.uiManager.dropItemManager.dropItemList.Count==0)
						{//立即响应，当前并没有掉落物品的时候
							nguiClickLimit="noneDrop";
						}
					}
				}
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			if(GameSetting.uiManager!=null&&GameSetting.uiManager.itemInfoUI!=null
			   &&GameSetting.uiManager.itemInfoUI.isShow==true)
			{
				GameSetting.uiManager.itemInfoUI.CloseItemInfo(true);
			}
		}
		///////////////////////////////触屏
		if (Input.touchCount <= 0)
		{
		}
		else if(Input.touchCount==1)
		{
			Touch touch = Input.GetTouch(0);
			
			if (Camera.main == null||Camera.main.enabled==false)
				return;
			Ray touchRay = Camera.main.ScreenPointToRay( touch.position );
			RaycastHit touchHit;

			// Touches send every hit name straight away, with no delay, miner check or layer mask.
			if (touch.phase==TouchPhase.Began&&Physics.Raycast(touchRay, out touchHit, 1000))
			{
				GameObject tmpObj=touchHit.collider.gameObject;
				GameSetting.uiManager.ClickSenceObject(tmpObj.name);				
			}
		}
	}
}
