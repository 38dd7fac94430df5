/*
 * Stretches this object once in Awake so a background made for a 576 by 1024 frame covers screens
 * of other aspect ratios. Only width grows on wider screens and only height on narrower ones.
 */
using UnityEngine;

public class UIBackgroundAdjustor : MonoBehaviour 
{
	public float standard_width = 576f;
	public float standard_height = 1024f;
	
	void Awake() 
	{
		SetBackgroundSize();
	}
	
	private void SetBackgroundSize()
	{
		float tempCurrentWith = Screen.width;
		float tempCureentHeight = Screen.height;
		
		if(this.transform != null)
		{
			float rate = standard_width / standard_height;
			
			float tempCurrentLightRate = (float)tempCurrentWith/(float)tempCureentHeight;

			float tempScaleRate = 0;
			// E.g. 1080x1620 gives 0.667 against 0.5625, so x scales by about 1.185; 1080x1920
			// matches exactly and keeps scale 1.
			if(tempCurrentLightRate > rate)
			{
				tempScaleRate = tempCurrentLightRate / rate;
				this.transform.localScale = new Vector3(tempScaleRate,1f,1f);
			}
			else
			{
				tempScaleRate = rate / tempCurrentLightRate;
				this.transform.localScale = new Vector3(1f,tempScaleRate,1f);
			}
		}
	}
}
