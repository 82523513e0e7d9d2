/*
 * Status effect configured from slash-separated words: a command word, an attack type, an amount
 * and a condition value. The amount becomes a percentage rate when any word contains '%', and a
 * fixed integer otherwise. ExportParam writes the same layout, so its output can be parsed again
 * by the SkillEffectParam constructor.
 */
using UnityEngine;

public class SkillEffectAbsorb : SkillEffect
{
	public enum AttackType
	{
		Attack,
	}

	public enum ValueType
	{
		Rate,
		Fixed,
	}
	
	public AttackType attackType = AttackType.Attack;
	public ValueType valueType = ValueType.Rate;
	public int conditionValue = 0;
    public float rateValue = 0f;
    public int fixedValue = 0;

	public SkillEffectAbsorb(SkillEffectParam sep):base(sep)
	{
		var words = sep.paramText.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
		MakeParams(words);
	}
	public SkillEffectAbsorb(Skill skill,int frame,string[] words):base(skill,frame)
	{
		MakeParams(words);
	}
	public SkillEffectAbsorb(string name,int frame):base(name,frame)
	{
		
	}
	public override string ExportParam()
	{
		// The rate is written with a trailing '%' so that parsing the text again picks Rate rather
		// than Fixed.
		return string.Format("{0}/{1}/{2}/{3}",
                             "Absorb", attackType, valueType == ValueType.Rate ? (rateValue + "%") : (fixedValue.ToString()),
		                     conditionValue);
	}

	void MakeParams(string[] words)
	{
		// Word 0, the command word, is skipped. For example, "Absorb/Attack/20%/3" gives Rate 20
		// with condition 3, while "Absorb/Attack/50/3" gives Fixed 50.
		attackType = (AttackType)System.Enum.Parse(typeof(AttackType), words[1]);
        valueType = ValueType.Fixed;
        foreach (string word in words)
        {
            if (word.Contains("%"))
            {
                valueType = ValueType.Rate;
            }
        }
        if (valueType == ValueType.Rate)
        {
            var value = words[2].Split('%');
            rateValue = float.Parse(value[0]);
        }
        else
        {
            fixedValue = int.Parse(words[2]);
        }

		// Attack is the enum's only member, so a fourth word is always read, and text with fewer
		// than four words throws.
		if (attackType == AttackType.Attack)
		{
			conditionValue = int.Parse(words[3]);
		}
	}
}
