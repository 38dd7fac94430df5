/*
 * Holds one skill row as parsed by SkillConfig. It turns its change type and value into either a
 * signed amount or a modified target value.
 */
using UnityEngine;

public class SkillDef
{
    public int id;
    public string name;
    public SkillType skillType;
    public SkillTiggerType skillTiggerType;
    public SkillTiggerEffect skillTiggetEffect;
    public ChangeTargetValueType changeTargetValueType;
    public SkillValueChangeType skillValueChangeType;
    public string skillTiggerSayMessage;
    public float skillChangeValue;
    public string skillIconName;
    /// <summary>
    /// True for the two direct-value kinds, NormalPlus and NormalNegative, whatever their sign.
    /// False for both percentage kinds.
    /// </summary>
    public bool skillValueChangeIsPlus
    {
        get
        {
            if (skillValueChangeType == SkillValueChangeType.NormalNegative || skillValueChangeType == SkillValueChangeType.NormalPlus)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Returns the change as a signed number: direct kinds keep the value, and percentage kinds are
    /// scaled by 0.01. With skillChangeValue 20, NormalNegative gives -20 and PercentagePlus gives
    /// 0.2. A type outside the four gives 0.
    /// </summary>
    public float CalculateSkillEffectResult()
    {
        float _Result = 0.0f;
        if (skillValueChangeType == SkillValueChangeType.NormalPlus)
        {
            _Result = skillChangeValue;
        }
        else if (skillValueChangeType == SkillValueChangeType.NormalNegative)
        {
            _Result = skillChangeValue * -1;
        }
        else if (skillValueChangeType == SkillValueChangeType.PercentagePlus)
        {
            _Result = skillChangeValue * 0.01f;
        }
        else if (skillValueChangeType == SkillValueChangeType.PercentageNegative)
        {
            _Result = skillChangeValue * -0.01f;
        }
        return _Result;
    }
    /// <summary>
    /// Returns p_TargetValue unchanged unless changeTargetValueType is All or equals p_Type. A
    /// percentage applies to the target itself: 100 with PercentageNegative 20 gives 100 - 20 = 80,
    /// and 100 with NormalPlus 20 gives 120.
    /// </summary>
    public float CalculateSkillEffectResult(float p_TargetValue, ChangeTargetValueType p_Type)
    {
        if (changeTargetValueType != ChangeTargetValueType.All && changeTargetValueType != p_Type)
        {
            return p_TargetValue;
        }
        if (skillValueChangeType == SkillValueChangeType.NormalPlus)
        {
            p_TargetValue += skillChangeValue;
        }
        else if (skillValueChangeType == SkillValueChangeType.NormalNegative)
        {
            p_TargetValue -= skillChangeValue;
        }
        else if (skillValueChangeType == SkillValueChangeType.PercentagePlus)
        {
            p_TargetValue += p_TargetValue * skillChangeValue * 0.01f;
        }
        else if (skillValueChangeType == SkillValueChangeType.PercentageNegative)
        {
            p_TargetValue -= p_TargetValue * skillChangeValue * 0.01f;
        }
        return p_TargetValue;
    }
}
