/*
 * Holds one ability skill record as plain serializable fields and builds its default explanation
 * text. The int overload casts the stored condition and limited codes to their enum types and
 * forwards to the enum overload, which expands the script into assists and joins their texts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
[Serializable]
public class AbilitySkill
{
  public int id;
  public int series;
  public string nameJP = string.Empty;
  public string nameUS = string.Empty;
  public string script = string.Empty;
  public string explanation = string.Empty;
  public int condition;
  public int conditionParam;
  public int conditionParam2;
  public int limited;
  public int iconType;
  public int iconLevel;
  public int frameType;

  public bool HasFrameType
  {
    get
    {
      return this.frameType != 0;
    }
  }

  /// <summary>
  /// MemberwiseClone makes a shallow copy, and every field is an int or a string, so fields of the
  /// copy can be reassigned without affecting the original.
  /// </summary>
  public AbilitySkill Clone()
  {
    AbilitySkill abilitySkill = (AbilitySkill) this.MemberwiseClone();
    return abilitySkill;
  }

  public static string GetAbilitySkillDefaultExplanation(string script, int conditionType, int param1, int param2, int limitedType, PlayerParamInfo playerParamInfo, Dictionary<int, Unit> units)
  {
    return AbilitySkill.GetAbilitySkillDefaultExplanation(script, (AbilitySkillAssist.Condition) conditionType, param1, param2, (AbilitySkillAssist.Limited) limitedType, playerParamInfo, units);
  }

  public static string GetAbilitySkillDefaultExplanation(string script, AbilitySkillAssist.Condition conditionType, int param1, int param2, AbilitySkillAssist.Limited limitedType, PlayerParamInfo playerParamInfo, Dictionary<int, Unit> units)
  {
    // Each assist built from the script and condition adds one Japanese explanation, and the
    // pieces are joined with "/", so two assists give "A/B".
    return string.Join("/", AbilitySkillAssist.CreateAssists(script, conditionType, param1, param2, limitedType).ConvertAll<string>(a => a.GetAbilitySkillExplanationJP(playerParamInfo, units)).ToArray());
  }
}
