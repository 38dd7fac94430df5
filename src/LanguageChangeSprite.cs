/*
 * Localizes a UISprite by setting its sprite name from the LanguageConfig text for spriteId, with
 * per-language width and height overrides. Every initialized instance is kept in a static list,
 * which ChangeLanguage walks after a language switch.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 转换语言添加到的组件
/// </summary>
public class LanguageChangeSprite : MonoBehaviour
{

    public static List<LanguageChangeSprite> changeSpriteList;

    public string spriteId;
    /// <summary>
    /// Guards Start so Init runs from there once; ChangeLanguage calls Init directly.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// 修正 每种语言的 image 宽高不同导致的不能对齐的问题
    /// </summary>
    public int englishSpriteWidth = -1;
    public int englishSpriteHeight = -1;

    public int chineseSpriteWidth = -1;
    public int chineseSpriteHeight = -1;

    void Start()
    {
        if (!isInit)
        {
            isInit = true;
            Init();
        }
    }
    private void Init()
    {
        if (string.IsNullOrEmpty(spriteId))
        {
            Debug.LogError(this.gameObject.name + " 转换语言为空");
            return;
        }

        if (this.gameObject.GetComponent<UISprite>() == null)
        {
            Debug.LogError(this.gameObject.name + " 没有UISprite组件");
            return;
        }

        // Width and height follow the same rule independently. A negative English value leaves the
        // size alone, the first Chinese pass saves the current size, and later Chinese passes
        // restore it: width 120 is saved, English 140 is applied, then Chinese sets 120 again.
        if (GameManager.useLanguageType == LanguageType.English && englishSpriteWidth >= 0)
        {
            this.gameObject.GetComponent<UISprite>().width = englishSpriteWidth;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chineseSpriteWidth < 0)
        {
            chineseSpriteWidth = this.gameObject.GetComponent<UISprite>().width;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chineseSpriteWidth >= 0)
        {
            this.gameObject.GetComponent<UISprite>().width = chineseSpriteWidth;
        }


        if (GameManager.useLanguageType == LanguageType.English && englishSpriteHeight >= 0)
        {
            this.gameObject.GetComponent<UISprite>().height = englishSpriteHeight;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chineseSpriteHeight < 0)
        {
            chineseSpriteHeight = this.gameObject.GetComponent<UISprite>().height;
        }
        else if (GameManager.useLanguageType == LanguageType.Chinese && chineseSpriteHeight >= 0)
        {
            this.gameObject.GetComponent<UISprite>().height = chineseSpriteHeight;
        } 

        // The looked-up text is used as the sprite name, so an unknown id yields an empty name.
        this.gameObject.GetComponent<UISprite>().spriteName = LanguageConfig.GetLanguageDefText(spriteId);

        if (changeSpriteList == null)
        {
            changeSpriteList = new List<LanguageChangeSprite>();
        }
        if (changeSpriteList.Contains(this) == false)
        {
            changeSpriteList.Add(this);
        }

    }

    public static void ChangeLanguage()
    {
        if (changeSpriteList == null || changeSpriteList.Count == 0)
        { 
            return;
        }

        // Destroyed components compare equal to null in Unity, so they are removed before the
        // loop. Init does not add entries that are already listed, so the foreach runs over an
        // unchanged list.
        changeSpriteList.RemoveAll(item => item == null);
        foreach (LanguageChangeSprite item in changeSpriteList)
        {
            item.Init();
        }
    }
}
