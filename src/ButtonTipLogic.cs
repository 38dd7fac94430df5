/*
 * Drives the hint bubble on one button. Init finds the child objects and registers the button with
 * the shared ButtonTipsManager under its own object name; the manager then shows or hides the
 * bubble, sets its text and stores the quest to jump to. Buttons with a nonzero DilaoID also show
 * a completion count built from DilaoConfig and two language texts.
 */
using UnityEngine;

public class ButtonTipLogic : MonoBehaviour
{

    GameObject m_ButtonObject;
    /// <summary>
    /// 按钮下方的文字
    /// </summary>
    UILabel m_TipLabel;
    /// <summary>
    /// 底部提示文字
    /// </summary>
    UILabel m_CompleteLabel;
    /// <summary>
    /// 按钮类型
    /// </summary>
    public BuildingType ButtonBuildingType;
    /// <summary>
    /// 如果没有地牢就默认为空
    /// </summary>
    public int DilaoID = 0;
    /// <summary>
    /// 记录跳转的函数
    /// </summary>
    [HideInInspector]
    public QuestUILogic jumpEventLogic;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Expects a child named "tip" holding a child "Label"; if either is absent, the chained
        // call throws. GameSetting.uiManager.buttonTipsManager.Init must run first, or the button
        // is not registered.
        m_ButtonObject = transform.Find("tip").gameObject;
        m_TipLabel = m_ButtonObject.transform.Find("Label").GetComponent<UILabel>();

        //按钮放进管理列表
        GameSetting.uiManager.buttonTipsManager.AddButtonLogic(this.transform.name, this);
        // Runs after m_ButtonObject is set, since SetTipActive returns early while it is null.
        // m_CompleteLabel is still unset at this point, so the label is not touched.
        SetTipActive(false);


        if (this.transform.Find("CompleteLabel") != null && DilaoID != 0)
        {
            m_CompleteLabel = this.transform.Find("CompleteLabel").GetComponent<UILabel>();
            m_CompleteLabel.gameObject.SetActive(true);
        }
        else if (this.transform.Find("CompleteLabel") != null)
        {
            m_CompleteLabel = this.transform.Find("CompleteLabel").GetComponent<UILabel>();
            m_CompleteLabel.gameObject.SetActive(false);
        }
    }
    public void ResetDilaoComplete()
    {
        if (DilaoID == 0 || m_CompleteLabel == null)
        {
            return;
        }
        // Reads the current clear count of this button's dungeon, for example 3, and shows text1 +
        // "3" + text2.
        int num = DilaoConfig.GetDefinition(this.DilaoID).completeCount;
        string tipText1 = LanguageConfig.GetLanguageDefText("FubenSetCompleteLabelText1");
        string tipText2 = LanguageConfig.GetLanguageDefText("FubenSetCompleteLabelText2");
        this.SetCompleteLabelText(tipText1 + num.ToString() + tipText2);
    }
    /// <summary>
    /// 设置大框框显示与隐藏
    /// </summary>
    /// <param name="p_State">为true时显示，反之隐藏</param>
    public void SetTipActive(bool p_State)
    {
        if (m_ButtonObject == null)
        {
            Debug.LogError("按钮为空!");
            return;
        }
        if (m_CompleteLabel != null && p_State && DilaoID != 0)
        {
            // Begin with duration 0 snaps alpha to 0, then the second call fades it to 1 over one
            // second. The bubble's reset runs on hide too, before the object is deactivated.
            TweenAlpha.Begin(this.m_CompleteLabel.gameObject, 0f, 0f);
            TweenAlpha.Begin(this.m_CompleteLabel.gameObject, 1f, 1);
            this.m_CompleteLabel.gameObject.SetActive(true);

        }
        TweenAlpha.Begin(this.m_ButtonObject.gameObject, 0f, 0f);
        TweenAlpha.Begin(this.m_ButtonObject.gameObject, 1f, 1);
        m_ButtonObject.SetActive(p_State);

    }

    /// <summary>
    /// 设置对话框文字
    /// </summary>
    /// <param name="p_Text">String.</param>
    public void SetTipLabel(string p_Text)
    {
        // When p_Text is a language key with non-empty text, the key is handed to a
        // LanguageChangeLabel, which is added on first use and reused after. Otherwise p_Text is
        // shown as is.
        if (this.m_TipLabel.GetComponent<LanguageChangeLabel>() == null && !string.IsNullOrEmpty(LanguageConfig.GetLanguageDefText(p_Text)))
        {
            LanguageChangeLabel lab = this.m_TipLabel.gameObject.AddComponent<LanguageChangeLabel>();
            lab.languageID = p_Text;
            lab.isInit = true;
            lab.Init();
        }
        else if (this.m_TipLabel.GetComponent<LanguageChangeLabel>() != null && !string.IsNullOrEmpty(LanguageConfig.GetLanguageDefText(p_Text)))
        {
            LanguageChangeLabel lab = this.m_TipLabel.gameObject.GetComponent<LanguageChangeLabel>();
            lab.languageID = p_Text;
            lab.isInit = true;
            lab.Init();
        }
        else
        {
            this.m_TipLabel.text = p_Text;
        }
    }

    /// <summary>
    /// 设置完成次数
    /// </summary>
    /// <param name="p_Text">String.</param>
    public void SetCompleteLabelText(string p_Text)
    {
        if (m_CompleteLabel != null)
        {
            this.m_CompleteLabel.text = p_Text;
        }
        else
        {
            Debug.LogError(this.gameObject.name + " 的完成次数LABEL为空!!");
        }
    }

}
