/*
 * Groups a skill's script with its condition and limit settings.
 */
using UnityEngine;
public class AbilitySkillParam
{
  public string script;
  public AbilitySkillAssist.Condition condition;
  public int conditionParam;
  public int conditionParam2;
  public AbilitySkillAssist.Limited limited;
}
