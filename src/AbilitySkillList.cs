/*
 * Parses tab-separated text into ability skill records, using the first line as a header that maps
 * each column to a field by name. Every later non-empty line becomes one record. The global player
 * parameters and unit table are read once up front so the explanation column can be compared with
 * a generated default.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
[Serializable]
public class AbilitySkillList : MonoBehaviour
{
  public List<AbilitySkill> abilitySkills;

  public static List<AbilitySkill> Import(string serial)
  {
    PlayerParamInfo playerParamInfo = GlobalObject.instance.playerParamInfo;
    Dictionary<int, Unit> units = GlobalObject.instance.units;
    List<AbilitySkill> abilitySkillList = new List<AbilitySkill>();
    if (string.IsNullOrEmpty(serial))
      return abilitySkillList;
    // Removing carriage returns makes CRLF and LF input split into the same lines.
    string[] lines = serial.Replace("\r", string.Empty).Split('\n');
    if (lines.Length > 0)
    {
      string[] header = lines[0].Split('\t');
      for (int row = 1; row < lines.Length; ++row)
      {
        if (lines[row] == string.Empty)
          continue;
        string[] columns = lines[row].Split('\t');
        AbilitySkill abilitySkill = new AbilitySkill();
        // Cells past the end of the header are ignored, and header columns missing from a short
        // row leave their fields at the defaults.
        for (int col = 0; col < columns.Length && col < header.Length; ++col)
        {
          string value = columns[col];
          // Every cell is tried as an integer, and a failed parse leaves 0, so a non-numeric id
          // becomes 0 while text columns keep the raw value.
          int number = 0;
          try
          {
            number = int.Parse(value);
          }
          catch
          {
          }
          // Header names that match no case are ignored.
          switch (header[col])
          {
            case "id":
              abilitySkill.id = number;
              break;
            case "series":
              abilitySkill.series = number;
              break;
            case "nameJP":
              abilitySkill.nameJP = value;
              break;
            case "nameUS":
              abilitySkill.nameUS = value;
              break;
            case "script":
              abilitySkill.script = value;
              break;
            case "explanation":
              // The default uses only fields set so far, so only the script, condition, parameter
              // and limited columns placed before "explanation" in the header affect it.
              string defaultExplanation = AbilitySkill.GetAbilitySkillDefaultExplanation(abilitySkill.script, abilitySkill.condition, abilitySkill.conditionParam, abilitySkill.conditionParam2, abilitySkill.limited, playerParamInfo, units);
              // Text equal to the generated default is stored as empty, so only custom
              // explanations are kept.
              abilitySkill.explanation = value != defaultExplanation ? value : string.Empty;
              break;
            case "condition":
              abilitySkill.condition = number;
              break;
            case "conditionParam":
              abilitySkill.conditionParam = number;
              break;
            case "conditionParam2":
              abilitySkill.conditionParam2 = number;
              break;
            case "limited":
              abilitySkill.limited = number;
              break;
            case "iconType":
              abilitySkill.iconType = number;
              break;
            case "iconLevel":
              abilitySkill.iconLevel = number;
              break;
            case "frameType":
              abilitySkill.frameType = number;
              break;
          }
        }
        abilitySkillList.Add(abilitySkill);
      }
    }
    return abilitySkillList;
  }

  public static string GetAssetPath()
  {
    return "Assets/SourceResources/UnitData/AbilitySkillList.prefab";
  }

  public static string GetBinName()
  {
    return "&UnitDataBin/AbilitySkillList";
  }
}
