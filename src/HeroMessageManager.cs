/*
 * Manages the floating UI that follows heroes: chat bubbles, skill icons and HP bars, each built
 * from a prefab that carries a HeroMessageLogic component. Init must run first, because it creates
 * the collections and loads the prefabs that every other method uses. Objects go under this object
 * or under a high-depth child panel, and they are tracked in three collections: per-key message
 * lists, a skill icon list and a slot-keyed HP bar dictionary. The lowercase update is called from
 * outside, not by Unity. It ticks every tracked item, then removes at most one item that
 * DestroyItem queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroMessageManager : MonoBehaviour {

    [HideInInspector]
    public GameObject m_HeroMessagePrefab;

    [HideInInspector]
    public GameObject m_HeroSkillIconPrefab;

    [HideInInspector]
    public GameObject m_HpBarPrefab;

    [HideInInspector]
    public Dictionary<string, HeroMessageLogic> m_HpBarDict;

    [HideInInspector]
    public Dictionary<string, List<HeroMessageLogic>> m_MessageLogicDict;

    [HideInInspector]
    public List<HeroMessageLogic> m_SkillIconList;


    /// <summary>
    /// Items waiting for deferred destruction. DestroyItem fills this list and update empties it,
    /// one item per call.
    /// </summary>
    private List<HeroMessageLogic> deleteMessageList;

    private GameObject m_HighDepthMessagePanel;

    /// <summary>
    /// Running depth counter shared by all heroes' messages and never reset, so each new message
    /// gets a higher depth than any earlier one.
    /// </summary>
    private int count = 0;

    // Use this for initialization
    public void Init()
    {
        m_MessageLogicDict = new Dictionary<string, List<HeroMessageLogic>>();
        m_HpBarDict = new Dictionary<string, HeroMessageLogic>();
        m_SkillIconList = new List<HeroMessageLogic>();
        deleteMessageList = new List<HeroMessageLogic>();

        m_HeroMessagePrefab = Resources.Load("Prefab/HeroMessagePrefab") as GameObject;
        m_HeroSkillIconPrefab = Resources.Load("Prefab/SkillIcon") as GameObject;
        m_HpBarPrefab = Resources.Load("Prefab/HpBar") as GameObject;

        // Find throws here if the child panel is missing, because .gameObject is read on a null
        // result.
        m_HighDepthMessagePanel = transform.Find("HighDepthMessagePanel").gameObject;

    }
	
	/// <summary>
	/// Lowercase name, so Unity does not call this itself. The owner must call it each frame after
	/// Init.
	/// </summary>
	public void update (){
        if (m_HighDepthMessagePanel != null)
        {
            // The panel's layer is forced back to 13 on every call, which undoes any change made
            // elsewhere.
            if (m_HighDepthMessagePanel.layer != 13)
            {
                m_HighDepthMessagePanel.layer = 13;
            }
        }

        foreach (List<HeroMessageLogic> value in m_MessageLogicDict.Values)
        {
            foreach (HeroMessageLogic item in value)
            {   
                // A stale entry is removed and the inner loop breaks at once, so at most one stale
                // entry per list is dropped per call. This also avoids changing the list while it
                // is being enumerated.
                if(item != null && item.transform != null)
                {
                    item.update();
                }
                else
                {
                    Debug.LogError("1:" + item.tempName);
                    value.Remove(item);
                    break;
                }
                
            }
        }

       

        foreach (HeroMessageLogic value in m_SkillIconList)
        {
            value.update();
        }

        foreach (HeroMessageLogic value in m_HpBarDict.Values)
        {
            value.update();
        }

        //删除
        foreach (HeroMessageLogic item in deleteMessageList)
        {
            foreach (List<HeroMessageLogic> value in m_MessageLogicDict.Values)
            {
                if (value.Contains(item))
                {
                    // The body always runs on the first element and returns, so it acts only on
                    // item, never on messageItem.
                    foreach (HeroMessageLogic messageItem in value)
                    {
                        if (item.gameObject != null)
                        {
                            NGUITools.Destroy(item.gameObject);
                        }
                        else
                        {
                            Debug.LogError("2:" + item.tempName);
                        }
                        value.Remove(item);
                        deleteMessageList.Remove(item);
                        return;
                    }
                    
                }
            }

            foreach (HeroMessageLogic value in m_SkillIconList)
            {
                if (value == item)
                {
                    NGUITools.Destroy(value.gameObject);
                    m_SkillIconList.Remove(value);
                    deleteMessageList.Remove(value);
                    return;
                }
            }


            // Removing during key enumeration is allowed here only because the method returns
            // immediately afterward.
            foreach (string key in m_HpBarDict.Keys)
            {
                if (m_HpBarDict[key] == item)
                {
                    NGUITools.Destroy(m_HpBarDict[key].gameObject);
                    m_HpBarDict.Remove(key);
                    deleteMessageList.Remove(item);
                    return;
                }
            }
           
        }
    }

    /// <summary>
    /// 创建英雄聊天UI
    /// </summary>
    public void CreateHeroMessage(MineBotAI p_HeroBot, string p_MessageText,bool isHighDepth = false ,string p_TransformType = "local")
    {
        // Returns silently if Init has not loaded the prefab yet.
        if (p_HeroBot == null || m_HeroMessagePrefab == null)
        {
            return;
        }

        GameObject tempTalKeobj = null;
        if (isHighDepth)
        {
            tempTalKeobj = NGUITools.AddChild(m_HighDepthMessagePanel, m_HeroMessagePrefab);
        }
        else
        {
            tempTalKeobj = NGUITools.AddChild(gameObject, m_HeroMessagePrefab);
        }

        // The parent is set again to the same target AddChild used, chosen by isHighDepth.
        tempTalKeobj.transform.parent = isHighDepth ? m_HighDepthMessagePanel.transform : transform;
        tempTalKeobj.transform.localScale = Vector3.one;

        tempTalKeobj.GetComponent<HeroMessageLogic>().Init(p_HeroBot.gameObject, p_MessageText, p_TransformType);

        // This flag marks the object for ChangeUICloseChild, so only high-depth items are hidden
        // there.
        tempTalKeobj.GetComponent<HeroMessageLogic>().changeUINeedClose = isHighDepth;

        tempTalKeobj.GetComponent<HeroMessageLogic>().StartEffect();

        // This overload groups messages by heroProfile.heroID. The GameObject overload uses the
        // object name instead, so the two overloads never share a list unless those strings are
        // equal.
        if (m_MessageLogicDict.ContainsKey(p_HeroBot.heroProfile.heroID))
        {
            count++;
            m_MessageLogicDict[p_HeroBot.heroProfile.heroID].Add(tempTalKeobj.GetComponent<HeroMessageLogic>());
            tempTalKeobj.GetComponent<HeroMessageLogic>().SetDepth(count);
        }
        else
        {
            count++;
            List<HeroMessageLogic> messagelist = new List<HeroMessageLogic>();
            messagelist.Add(tempTalKeobj.GetComponent<HeroMessageLogic>());
            m_MessageLogicDict.Add(p_HeroBot.heroProfile.heroID, messagelist);
            tempTalKeobj.GetComponent<HeroMessageLogic>().SetDepth(count);
        }

        // Re-evaluates every list, so each older message floats up again every time a new one
        // arrives.
        CheckMessageLogicState();
    }

    /// <summary>
    /// 创建或修改血条UI
    /// </summary>
    public HeroMessageLogic CreateHeroHpBar(GameObject p_HeroObj, float p_Hp, float p_MaxHp, string p_Key, bool isHighDepth = false,string p_TransformType = "local")
    {
        if (p_HeroObj == null)
        {
            return null;
        }

        GameObject tempHpObj = null;

        //代表是修改血条
        if (m_HpBarDict.ContainsKey(p_Key))
        {
            tempHpObj = m_HpBarDict[p_Key].gameObject;
            tempHpObj.GetComponent<HeroMessageLogic>().SetHpBar(p_Hp, p_MaxHp);
            return tempHpObj.GetComponent<HeroMessageLogic>();
        }

        if (isHighDepth)
        {
            tempHpObj = NGUITools.AddChild(m_HighDepthMessagePanel, m_HpBarPrefab);
            tempHpObj.transform.parent = m_HighDepthMessagePanel.transform;
        }
        else
        {
            tempHpObj = NGUITools.AddChild(gameObject, m_HpBarPrefab);
            tempHpObj.transform.parent = transform;
        }
        
        tempHpObj.transform.localScale = Vector3.one;
        tempHpObj.name = p_Key;

        // Maps the slot key to the ID passed to InitHpBar: pos1 gives 1, pos2 gives 2, pos3 gives
        // 3 and monster gives 4. Any other key gives 5 and logs an error, but the bar is still
        // created.
        int layerID = 0;
        if (p_Key == "pos1")
        {
            layerID = 1;
        }
        else if (p_Key == "pos2")
        {
            layerID = 2;
        }
        else if (p_Key == "pos3")
        {
            layerID = 3;
        }
        else if (p_Key == "monster")
        {
            layerID = 4;
        }
        else
        {
            layerID = 5;
            Debug.LogError("未知的KEY ID:" + p_Key);
        }

        tempHpObj.GetComponent<HeroMessageLogic>().InitHpBar(p_HeroObj, p_Hp, p_MaxHp, layerID, p_TransformType);

        tempHpObj.GetComponent<HeroMessageLogic>().changeUINeedClose = isHighDepth;

        // Add cannot throw on a duplicate key here, because the ContainsKey branch above already
        // returned.
        m_HpBarDict.Add(p_Key, tempHpObj.GetComponent<HeroMessageLogic>());

        return tempHpObj.GetComponent<HeroMessageLogic>();
    }

    /// <summary>
    /// 创建技能ICON显示
    /// </summary>
    public void CreateHeroSkillIcon(GameObject p_HeroObj, int p_SkillID,bool isHighDepth = false, string p_TransformType = "local",float p_PlusY = 0f)
    {
        if (p_HeroObj == null)
        {
            return;
        }

        GameObject tempSkillObj = null;
        if (isHighDepth)
        {
            tempSkillObj = NGUITools.AddChild(m_HighDepthMessagePanel, m_HeroSkillIconPrefab);
            tempSkillObj.transform.parent = m_HighDepthMessagePanel.transform;
        }
        else
        {
            tempSkillObj = NGUITools.AddChild(gameObject, m_HeroSkillIconPrefab);
            tempSkillObj.transform.parent = transform;
        }
        tempSkillObj.transform.localScale = Vector3.one;

        tempSkillObj.GetComponent<HeroMessageLogic>().Init(p_HeroObj, p_SkillID, p_TransformType, p_PlusY);

        tempSkillObj.GetComponent<HeroMessageLogic>().changeUINeedClose = isHighDepth;

        tempSkillObj.GetComponent<HeroMessageLogic>().StartEffect();

        // Icons are appended without any duplicate check, so each call adds a new tracked icon.
        m_SkillIconList.Add(tempSkillObj.GetComponent<HeroMessageLogic>());
    }

    /// <summary>
    /// 创建一个聊天UI
    /// </summary>
    public void CreateHeroMessage(GameObject p_HeroObj, string p_MessageText,bool isHighDepth, string p_TransformType = "local")
    {
        if (p_HeroObj == null)
        {
            return;
        }

        GameObject tempTalKeobj = null;
        if (isHighDepth)
        {
            tempTalKeobj = NGUITools.AddChild(m_HighDepthMessagePanel, m_HeroMessagePrefab);
            tempTalKeobj.transform.parent = m_HighDepthMessagePanel.transform;
        }
        else
        {
            tempTalKeobj = NGUITools.AddChild(gameObject, m_HeroMessagePrefab);
            tempTalKeobj.transform.parent = transform;
        }

        tempTalKeobj.transform.localScale = Vector3.one;

        tempTalKeobj.GetComponent<HeroMessageLogic>().Init(p_HeroObj, p_MessageText, p_TransformType);

        tempTalKeobj.GetComponent<HeroMessageLogic>().changeUINeedClose = isHighDepth;

        tempTalKeobj.GetComponent<HeroMessageLogic>().StartEffect();

        if (m_MessageLogicDict.ContainsKey(p_HeroObj.name))
        {
            count++;
            m_MessageLogicDict[p_HeroObj.name].Add(tempTalKeobj.GetComponent<HeroMessageLogic>());
            tempTalKeobj.GetComponent<HeroMessageLogic>().SetDepth(count);
        }
        else
        {
            count++;
            List<HeroMessageLogic> messagelist = new List<HeroMessageLogic>();
            messagelist.Add(tempTalKeobj.GetComponent<HeroMessageLogic>());
            m_MessageLogicDict.Add(p_HeroObj.name, messagelist);
            tempTalKeobj.GetComponent<HeroMessageLogic>().SetDepth(count);
        }

        CheckMessageLogicState();
    }

    /// <summary>
    /// 检查当前挑战条UI
    /// </summary>
    private void CheckMessageLogicState()
    {
        int tempCount = 0;
        int tempMessageCount = 0;
        // For each item, tempMessageCount - tempCount is the number of newer messages after it in
        // the list. For example, with 5 messages, the first has 4 newer and floats up and is
        // destroyed. The second has 3 newer and is handled by the threshold case. The third and
        // fourth float up only, and the newest is left alone.
        foreach (List<HeroMessageLogic> value in m_MessageLogicDict.Values)
        {
            tempCount = 0;
            tempMessageCount = value.Count;
            foreach (HeroMessageLogic item in value)
            {
                tempCount++;
                if (tempMessageCount - tempCount == 0)
                {
                    //当前的第一个
                }
                else if (tempMessageCount - tempCount == 3)
                {
                    //上一个挑战条UI是否要向上浮动消失 并且等待时间大于0   或者上个挑战条UI的特效是否播放完毕
                    if (tempCount - 1 > 0 && value[tempCount - 2].destroyWaitTime > 0 && !value[tempCount - 2].textEffectSwitch)
                    {
                        //上一个挑战条还在播放特效  让当前挑战条不向上浮动并且消失
                        item.StartUpEffect();
                    }
                    else
                    {
                        //临界点的挑战条UI向上浮动时间并且消失
                        item.StartUpEffect();
                        item.StartDestroyAndEffect();
                    }
                }
                else if (tempMessageCount - tempCount > 3)
                {
                    //当前的挑战条UI向上浮动时间并且消失
                    item.StartUpEffect();
                    item.StartDestroyAndEffect();
                }
                else
                {
                    //当前挑战条UI向上浮动时间不消失
                    item.StartUpEffect();
                }
            }
        }
    }

    /// <summary>
    /// 如果当前的摄像头转向了BOSS 隐藏相关挑战条UI
    /// </summary>
    public void ChangeUICloseChild()
    {
        //头顶UI
        foreach (List<HeroMessageLogic> value in m_MessageLogicDict.Values)
        {
            foreach (HeroMessageLogic item in value)
            {
                if (item.changeUINeedClose)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        //chib_icon
        foreach (HeroMessageLogic value in m_SkillIconList)
        {
            if (value.changeUINeedClose)
            {
                value.gameObject.SetActive(false);
            }
        }
        //血条
        foreach (HeroMessageLogic value in m_HpBarDict.Values)
        {
            if (value.changeUINeedClose)
            {
                value.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Items are only queued here, and update destroys them later. With p_IsSkill set, the item is
    /// queued without any lookup, which is also how skill icons and HP bars reach the HP bar and
    /// icon checks in update. Otherwise, the item is queued only if some message list contains it.
    /// The Contains checks keep the queue free of duplicates.
    /// </summary>
    public void DestroyItem(HeroMessageLogic p_DestroyLogic,bool p_IsSkill = false)
    {
        if (p_IsSkill)
        {
            if (!deleteMessageList.Contains(p_DestroyLogic))
            {
                deleteMessageList.Add(p_DestroyLogic);
            }
        }
        else
        {
            foreach (List<HeroMessageLogic> value in m_MessageLogicDict.Values)
            {
                if (value.Contains(p_DestroyLogic))
                {
                    if (!deleteMessageList.Contains(p_DestroyLogic))
                    {
                        deleteMessageList.Add(p_DestroyLogic);
                    }
                }
            }
        }
    }

}
