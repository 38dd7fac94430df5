/*
 * Tints scene sprites, NPC parts and particle systems to suit the hour of day. The hour comes from
 * the system clock, unless GameSetting.gameManager.ChangeGameTime is positive, in which case that
 * value is used instead. The hour selects one of three fixed colors (huangHun, liMing, yeWan) or
 * white. CheckChangeColor applies the color to all three groups, and also switches the background
 * music once while a UI manager exists. The static helpers give the same color to a single sprite.
 * NPCs must first be wrapped by InitNpc or AddNpc before ChangeColorNpc reaches them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorChangeManager : MonoBehaviour 
{
    /// <summary>
    /// InverseLerp(0, 255, x) is x / 255, so 90, 90, 120 gives about 0.35, 0.35, 0.47.
    /// </summary>
    private static Color yeWan = new Color(Mathf.InverseLerp(0, 255, 90), Mathf.InverseLerp(0, 255, 90), Mathf.InverseLerp(0, 255, 120));

    private static Color liMing = new Color(Mathf.InverseLerp(0, 255, 190), Mathf.InverseLerp(0, 255, 220), Mathf.InverseLerp(0, 255, 255));

    private static Color huangHun = new Color(Mathf.InverseLerp(0, 255, 220), Mathf.InverseLerp(0, 255, 190), Mathf.InverseLerp(0, 255, 160));

    public List<GameObject> m_SenceList;
    public List<GameObject> m_NpcList;
    public List<HeroPartsLayerLogic> m_NpcPartList;
    public List<GameObject> m_ParticleList;

    /// <summary>
    /// Stays true until the music has been switched once, so later calls only recolor.
    /// </summary>
    bool isInitChange = true;

	// Use this for initialization
	void Start ()
    {
	    
	}

    /// <summary>
    /// Each range excludes its lower bound and includes its upper one. Checked in order, huangHun
    /// covers hours 17 to 19 and liMing covers 4 to 7. yeWan covers 20 to 23 and 0 to 3, and hours
    /// 8 to 16 give white.
    /// </summary>
    static int huangHunBefore = 16;
    static int huangHunAfter = 19;

    static int linChenBefore = 3;
    static int linChenAfter = 7;

    static int yeWanBefore = 18;
    static int yeWanAfter = 6;

	// Update is called once per frame
	void Update () 
    {
	    if(Input.GetKeyDown(KeyCode.A))
        {
            ChangeColorSence(Color.white);
            ChangeColorNpc(Color.white);
        }
        else if(Input.GetKeyDown(KeyCode.S))
        {
            ChangeColorSence(yeWan);
            ChangeColorNpc(yeWan);
            ChangeColorParticle(yeWan);
        }
        else if(Input.GetKeyDown(KeyCode.I))
        {
            InitNpc();
        }
        else if(Input.GetKeyDown(KeyCode.X))
        {
            ChangeColorSence(huangHun);
            ChangeColorNpc(huangHun);
            ChangeColorParticle(huangHun);
        }
	}

    /// <summary>
    /// 检测颜色变化
    /// </summary>
    public void CheckChangeColor(string l_SpecialLogic = "")
    {
        //默认白色
        Color resultColor = Color.white;

        //获取时间
        int hours = System.DateTime.Now.Hour;

        // Only a positive ChangeGameTime overrides the clock, so an override cannot force hour 0.
        if(GameSetting.gameManager != null && GameSetting.gameManager.ChangeGameTime > 0)
        {
            hours = GameSetting.gameManager.ChangeGameTime;
        }
    
        string switchStr = string.Empty;
        //如果特定时间，更新颜色
        if(hours > huangHunBefore && hours <= huangHunAfter) //16-19 黄昏
        {
            resultColor = huangHun;

            if(isInitChange)
                switchStr = "huanghun";
        }
        else if(hours > linChenBefore && hours <= linChenAfter) //4-7 临晨
        {
            resultColor = liMing;

            if(isInitChange)
                switchStr = "liming";
        }
        else if(hours > yeWanBefore && hours <= 24 || hours >= 0 && hours <= yeWanAfter) //19-24
        {
            resultColor = yeWan;

            if(isInitChange)
                switchStr = "yewan";
        }
        else
        {
            if(isInitChange)
                switchStr = "title";
        }

        if(!string.IsNullOrEmpty(switchStr) && GameSetting.uiManager != null)
        {
            // The flag is cleared only when the UI manager exists, so calls made earlier still
            // attempt the music switch later.
            isInitChange = false;

            GameSetting.gameManager.soundManager.ChangeBGM(switchStr);
        }

        ChangeColorSence(resultColor);
        ChangeColorNpc(resultColor);

        // Passing "noCloud" recolors sprites and NPCs but leaves particle systems unchanged.
        if(l_SpecialLogic != "noCloud")
        {
            ChangeColorParticle(resultColor);
        }
    }

    /// <summary>
    /// 获取当前时间的颜色
    /// </summary>
    /// <returns></returns>
    public Color GetCurrentTimeColor()
    {
        //获取时间
        int hours = System.DateTime.Now.Hour;
        
        if(GameSetting.gameManager != null && GameSetting.gameManager.ChangeGameTime > 0)
        {
            hours = GameSetting.gameManager.ChangeGameTime;
        }

        //如果特定时间，更新颜色
        if(hours > huangHunBefore && hours <= huangHunAfter) //16-19 黄昏
        {
            return huangHun;
        }
        else if(hours > linChenBefore && hours <= linChenAfter) //4-7 临晨
        {
            return liMing;
        }
        else if(hours > yeWanBefore && hours <= 24 || hours >= 0 && hours <= yeWanAfter) //19-24
        {
            return yeWan;
        }

        return Color.white;
    }

    /// <summary>
    /// 设置一次的颜色
    /// </summary>
    /// <param name="p_ChangeColorObject">P_ changeColor object.</param>
    public static void SetOnceColor(GameObject p_ChangeColorObject)
    {
        // Logs an error and returns if the object has no SpriteRenderer.
        if(p_ChangeColorObject.GetComponent<SpriteRenderer>() == null)
        {
            Debug.LogError("颜色更改出错");
            return;
        }

        p_ChangeColorObject.GetComponent<SpriteRenderer>().color = GetTimeColor();
    }

    /// <summary>
    /// Same hour-to-color mapping as GetCurrentTimeColor, but static so it can be used without an
    /// instance.
    /// </summary>
    public static Color GetTimeColor()
    {
        //获取时间
        int hours = System.DateTime.Now.Hour;

        if(GameSetting.gameManager != null && GameSetting.gameManager.ChangeGameTime > 0)
        {
            hours = GameSetting.gameManager.ChangeGameTime;
        }

        //如果特定时间，更新颜色
        if(hours > huangHunBefore && hours <= huangHunAfter) //16-19 黄昏
        {
            return huangHun;
        }
        else if(hours > linChenBefore && hours <= linChenAfter) //4-7 临晨
        {
            return liMing;
        }
        else if(hours > yeWanBefore && hours <= 24 || hours >= 0 && hours <= yeWanAfter) //19-24
        {
            return yeWan;
        }

        return Color.white;
    }

    /// <summary>
    /// 变更场景颜色
    /// </summary>
    /// <param name="p_Color">P_ color.</param>
    public void ChangeColorSence(Color p_Color)
    {
        if(m_SenceList == null || m_SenceList.Count == 0) return;

        SpriteRenderer tmpRender = null;
        foreach(GameObject item in m_SenceList)
        {
            if(item == null)
            {
                continue;
            }

            // Each non-null entry is expected to carry a SpriteRenderer; null entries are skipped.
            tmpRender = item.GetComponent<SpriteRenderer>();
            tmpRender.color = p_Color;
        }
    }

    public void InitNpc()
    {
        if(m_NpcPartList == null)
        {
            m_NpcPartList = new List<HeroPartsLayerLogic>();
        }

        HeroPartsLayerLogic tmpPartLogic = null;
        // Every call appends a new wrapper for each non-null NPC root, and the list is not cleared
        // first.
        foreach(GameObject item in m_NpcList)
        {
            if(item == null)
            {
                continue;
            }

            tmpPartLogic = new HeroPartsLayerLogic();
            tmpPartLogic.Init(item.transform, 1, null, false);
            m_NpcPartList.Add(tmpPartLogic);
        }
    }

    public void AddNpc(GameObject p_RootObject)
    {
        if(p_RootObject == null)
        {
            return;
        }

        HeroPartsLayerLogic tmpPartLogic = null;
        tmpPartLogic = new HeroPartsLayerLogic();
        tmpPartLogic.Init(p_RootObject.transform, 1, null, false);
        // Wraps one NPC root the same way InitNpc does, so ChangeColorNpc will recolor it from
        // then on.
        m_NpcPartList.Add(tmpPartLogic);
    }

    /// <summary>
    /// 变更粒子
    /// </summary>
    /// <param name="p_Color"></param>
    public void ChangeColorParticle(Color p_Color)
    {
        if(m_ParticleList == null || m_ParticleList.Count == 0) return;

        ParticleSystem tmpParticle = null;
        foreach(GameObject item in m_ParticleList)
        {
            if(item == null)
            {
                continue;
            }

            tmpParticle = item.GetComponent<ParticleSystem>();
            tmpParticle.startColor = p_Color;
            // Toggling an active object off and on restarts the effect so the new start color
            // takes hold; inactive objects stay inactive.
            if (tmpParticle.gameObject.activeSelf)
            {
                tmpParticle.gameObject.SetActive(false);
                tmpParticle.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 变更Npc颜色
    /// </summary>
    /// <param name="p_Color">颜色</param>
    public void ChangeColorNpc(Color p_Color)
    {
        if(m_NpcPartList == null || m_NpcPartList.Count == 0) return;

        foreach(HeroPartsLayerLogic item in m_NpcPartList)
        {
            // Each wrapper applies the color to its own parts.
            item.ChangeColor(p_Color);
        }
    }
}
