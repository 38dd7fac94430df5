/*
 * Registers its GameObject in the UI manager's checkLayerObjectList on Start, creating the list if
 * needed. SendCheckEvent then moves this object and every descendant onto layer m_SetLayerIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckLayer : MonoBehaviour 
{

    public int m_SetLayerIndex = 0;
    private bool isSendEvent = false;
	void Start () 
    {
        isSendEvent = false;

        if(GameSetting.uiManager != null)
        {
            isSendEvent = true;

            if(GameSetting.uiManager.checkLayerObjectList == null)
            {
                GameSetting.uiManager.checkLayerObjectList = new List<GameObject>();
            }

            GameSetting.uiManager.checkLayerObjectList.Add(gameObject);
        }
	}

    void CheckTheLayer(GameObject p_Obj)
    {
        if(p_Obj != null && p_Obj.layer != m_SetLayerIndex)
        {
            p_Obj.layer = m_SetLayerIndex;
        }
    }

    void StartCheck(Transform p_TargetTran)
    {
        CheckTheLayer(this.gameObject);

        // Enumerating a Transform yields only its direct children, so the recursive call below
        // reaches deeper levels.
        foreach(Transform item in p_TargetTran)
        {
            CheckTheLayer(item.gameObject);

            if(item.childCount > 0)
            {
                StartCheck(item);
            }
        }
    }

    public void SendCheckEvent()
    {
        if(this.transform != null)
        {
            StartCheck(this.transform);
        }
    }
}
