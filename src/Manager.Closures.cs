using UnityEngine;

/* Manager.SkillTargets のスキル処理が使うクロージャ */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Collects the ailment bits on a unit for the cure check, with the bits of the cure mask: 1
	/// poison, 2 paralysis, 4 curse, 8 seal.
	/// </summary>
	private sealed class AilmentBitsClosure
	{
		public int bits;

		public void AddBits(SkillEffect skillEffect)
		{
			if (skillEffect is SkillEffectPoison)
			{
				bits |= 1;
			}
			if (skillEffect.IsParalyzed())
			{
				bits |= 2;
			}
			if (skillEffect.IsCursed())
			{
				bits |= 4;
			}
			if (skillEffect.IsSkillSeal())
			{
				bits |= 8;
			}
		}
	}

	/// <summary>
	/// What AddSkillParamChange shares with the parameter closures below.
	/// </summary>
	private sealed class ParamChangeClosure
	{
		public Skill skill;
		public SkillEffect.AutoType isAuto;
		public Chara target;
		public bool isSecond;
		public Manager manager;
		public string[] words;
		public Manager.SkillParam skillParam;
		public float addRate;

		/// <summary>
		/// Puts the effect on the target with the skill's label, as the other skill effects are
		/// put on, and raises the label over the target.
		/// </summary>
		public void AddEffect(SkillEffect skillEffect, Chara.ParamType paramType, float paramSign)
		{
			skillEffect.labelText = skillParam.GetSkillParamText(skill);
			skillEffect._isAutoSkill = isAuto;
			target.skillEffects.Add(skillEffect);
			manager.CreateSkillEffectRiseLabel(target, skillEffect, paramType, isSecond, paramSign);
		}

		/// <summary>
		/// The rate correction from the script's last word, rounded for amounts.
		/// </summary>
		public int addDelta
		{
			get { return skillParam.FloatToInt(addRate); }
		}
	}

	private sealed class HPUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillHPUp skillHPUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectHPUp(paramChange.skill, frame, skillHPUp.rate + paramChange.addRate);
			// The recover rate is capped at 1, so a recoverPercent above 100 acts as 100.
			e.recoverRate = Mathf.Min(skillHPUp.recoverPercent / 100f, 1f);
			paramChange.AddEffect(e, Chara.ParamType.Hp, e.rate);
		}
	}

	private sealed class MSPUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillMSPUp skillMSPUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectMSPUp(paramChange.skill, frame, skillMSPUp.delta + paramChange.addDelta);
			e.recoverRate = Mathf.Min(skillMSPUp.recoverPercent / 100f, 1f);
			paramChange.AddEffect(e, Chara.ParamType.SkillPoint, e.delta);
		}
	}

	private sealed class AtkUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillAtkUp skillAtkUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectAtkUp(paramChange.skill, frame, skillAtkUp.rate + paramChange.addRate);
			paramChange.AddEffect(e, Chara.ParamType.Atk, e.rate);
		}
	}

	private sealed class DefUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillDefUp skillDefUp;

		public void Apply(int frame)
		{
			// The correction goes to whichever part the script sets: the amount for Offset, the
			// multiplier otherwise.
			SkillEffectDefUp e;
			if (skillDefUp.defUpType == SkillDefUp.DefUpType.Offset)
			{
				e = new SkillEffectDefUp(paramChange.skill, frame, skillDefUp.delta + paramChange.addDelta, skillDefUp.rate);
			}
			else
			{
				e = new SkillEffectDefUp(paramChange.skill, frame, skillDefUp.delta, skillDefUp.rate + paramChange.addRate);
			}
			paramChange.AddEffect(e, Chara.ParamType.Def, e.delta);
		}
	}

	private sealed class AspUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillAspUp skillAspUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectAspUp(paramChange.skill, frame, skillAspUp.delta + paramChange.addDelta);
			paramChange.AddEffect(e, Chara.ParamType.Asp, e.delta);
		}
	}

	private sealed class RspUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillRspUp skillRspUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectRspUp(paramChange.skill, frame, skillRspUp.delta + paramChange.addDelta);
			paramChange.AddEffect(e, Chara.ParamType.Rsp, e.delta);
		}
	}

	private sealed class RngUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillRngUp skillRngUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectRngUp(paramChange.skill, frame, skillRngUp.delta + paramChange.addDelta);
			paramChange.AddEffect(e, Chara.ParamType.Range, e.delta);
		}
	}

	private sealed class SpdUpClosure
	{
		public ParamChangeClosure paramChange;
		public Manager manager;
		public SkillSpdUp skillSpdUp;

		public void Apply(int frame)
		{
			var e = new SkillEffectSpdUp(paramChange.skill, frame, skillSpdUp.delta + paramChange.addDelta);
			paramChange.AddEffect(e, Chara.ParamType.Speed, e.delta);
		}
	}
}
