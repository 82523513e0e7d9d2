using UnityEngine;

/* Manager.SkillTargets のスキル処理が使うクロージャ */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Collects the ailment bits on a unit for the cure check, with the bits of the cure mask: 1
	/// poison, 2 paralysis, 4 curse, 8 seal.
	/// </summary>
	private sealed class pf
	{
		public int bits;

		public void dus(SkillEffect skillEffect)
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
	private sealed class pg
	{
		public Skill skill;
		public SkillEffect.AutoType isAuto;
		public Chara target;
		public bool isSecond;
		public Manager dut;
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
			dut.CreateSkillEffectRiseLabel(target, skillEffect, paramType, isSecond, paramSign);
		}

		/// <summary>
		/// The rate correction from the script's last word, rounded for amounts.
		/// </summary>
		public int addDelta
		{
			get { return skillParam.FloatToInt(addRate); }
		}
	}

	private sealed class ph
	{
		public pg duu;
		public Manager duv;
		public SkillHPUp skillHPUp;

		public void duw(int frame)
		{
			var e = new SkillEffectHPUp(duu.skill, frame, skillHPUp.rate + duu.addRate);
			// The recover rate is capped at 1, so a recoverPercent above 100 acts as 100.
			e.recoverRate = Mathf.Min(skillHPUp.recoverPercent / 100f, 1f);
			duu.AddEffect(e, Chara.ParamType.Hp, e.rate);
		}
	}

	private sealed class pj
	{
		public pg dux;
		public Manager duy;
		public SkillMSPUp skillMSPUp;

		public void duz(int frame)
		{
			var e = new SkillEffectMSPUp(dux.skill, frame, skillMSPUp.delta + dux.addDelta);
			e.recoverRate = Mathf.Min(skillMSPUp.recoverPercent / 100f, 1f);
			dux.AddEffect(e, Chara.ParamType.SkillPoint, e.delta);
		}
	}

	private sealed class pk
	{
		public pg dva;
		public Manager dvb;
		public SkillAtkUp skillAtkUp;

		public void dvc(int frame)
		{
			var e = new SkillEffectAtkUp(dva.skill, frame, skillAtkUp.rate + dva.addRate);
			dva.AddEffect(e, Chara.ParamType.Atk, e.rate);
		}
	}

	private sealed class pl
	{
		public pg dvd;
		public Manager dve;
		public SkillDefUp skillDefUp;

		public void dvf(int frame)
		{
			// The correction goes to whichever part the script sets: the amount for Offset, the
			// multiplier otherwise.
			SkillEffectDefUp e;
			if (skillDefUp.defUpType == SkillDefUp.DefUpType.Offset)
			{
				e = new SkillEffectDefUp(dvd.skill, frame, skillDefUp.delta + dvd.addDelta, skillDefUp.rate);
			}
			else
			{
				e = new SkillEffectDefUp(dvd.skill, frame, skillDefUp.delta, skillDefUp.rate + dvd.addRate);
			}
			dvd.AddEffect(e, Chara.ParamType.Def, e.delta);
		}
	}

	private sealed class pm
	{
		public pg dvg;
		public Manager dvh;
		public SkillAspUp skillAspUp;

		public void dvi(int frame)
		{
			var e = new SkillEffectAspUp(dvg.skill, frame, skillAspUp.delta + dvg.addDelta);
			dvg.AddEffect(e, Chara.ParamType.Asp, e.delta);
		}
	}

	private sealed class pn
	{
		public pg dvj;
		public Manager dvk;
		public SkillRspUp skillRspUp;

		public void dvl(int frame)
		{
			var e = new SkillEffectRspUp(dvj.skill, frame, skillRspUp.delta + dvj.addDelta);
			dvj.AddEffect(e, Chara.ParamType.Rsp, e.delta);
		}
	}

	private sealed class po
	{
		public pg dvm;
		public Manager dvn;
		public SkillRngUp skillRngUp;

		public void dvo(int frame)
		{
			var e = new SkillEffectRngUp(dvm.skill, frame, skillRngUp.delta + dvm.addDelta);
			dvm.AddEffect(e, Chara.ParamType.Range, e.delta);
		}
	}

	private sealed class pp
	{
		public pg dvp;
		public Manager dvq;
		public SkillSpdUp skillSpdUp;

		public void dvr(int frame)
		{
			var e = new SkillEffectSpdUp(dvp.skill, frame, skillSpdUp.delta + dvp.addDelta);
			dvp.AddEffect(e, Chara.ParamType.Speed, e.delta);
		}
	}
}
