/*
 * Localizes a UILabel: Init looks up languageID in LanguageConfig for the current language and
 * adjusts letter spacing. It also registers the component in a static list, so ChangeLanguage can
 * re-run Init on every registered label after a language switch.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 转换语言添加到的组件
/// </summary>
public class LanguageChangeLabel : MonoBehaviour
{ 
	


    /// <summary>
    /// Shared by all labels; ChangeLanguage prunes destroyed entries.
    /// </summary>
    public static List<LanguageChangeLabel> changeLabelList;
	public string languageID;

    [HideInInspector]
    public bool isInit = false;

    /// <summary>
    /// 修正 每种语言的label间隔不同导致的不能对齐的问题
    /// </summary>
    public int englishPlusSpacing = -1;
    public int chinesePlusSpacing = -1;

    void Awake()
    {
        // Start initializes once, and later refreshes come only through ChangeLanguage.
        isInit = false;
    }
    void Start()
    {
		if(!isInit){
			isInit = true;
			Init();
		}
    }

    public  void Init()
    {
        if (string.IsNullOrEmpty(languageID))
        {
            Debug.LogError(this.gameObject.name + " 转换语言为空 " + languageID);
            return;
        }

        if (this.gameObject.GetComponent<UILabel>() == null)
        {
            Debug.LogError(this.gameObject.name + " 没有UILabel组件");
            return; 
        }

        // Chinese spacing is captured from the label on the first pass, so a later switch back
        // restores it. For example, a Chinese spacing of 2 is saved, English with
        // englishPlusSpacing 0 sets 0, and Chinese again sets 2. An English value of -1 leaves
        // spacing as it is.
        if (GameManager.useLanguageType == LanguageType.English && englishPlusSpacing >= 0)
        {
            this.gameObject.GetComponent<UILabel>().spacingX = englishPlusSpacing;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chinesePlusSpacing < 0)
        {
            chinesePlusSpacing = this.gameObject.GetComponent<UILabel>().spacingX;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chinesePlusSpacing >= 0)
        {
            this.gameObject.GetComponent<UILabel>().spacingX = chinesePlusSpacing;
        }

		this.gameObject.GetComponent<UILabel> ().text = LanguageConfig.GetLanguageDefText (languageID);
        if (changeLabelList == null)
        {
            changeLabelList = new List<LanguageChangeLabel>();
        }
        if (changeLabelList.Contains(this) == false)
        {
            changeLabelList.Add(this);
        }
    }


    public static void ChangeLanguage()
    {
        if (changeLabelList == null || changeLabelList.Count == 0)
        {
            return;
        }
        // After each step i is reset to the count, and m steps back after a removal. This drops
        // entries that Unity has destroyed without skipping the entry that follows.
        for (int i = changeLabelList.Count, m = 0; m < i; m++)
        {
            if (m >= changeLabelList.Count)
            {
                break;
            }
            if (changeLabelList[m] == null)
            {
                changeLabelList.Remove(changeLabelList[m]);
                m--;
            }
            else
            {
                changeLabelList[m].Init();
            }
            i = changeLabelList.Count;
        }

    }
}
