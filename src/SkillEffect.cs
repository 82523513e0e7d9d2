/*
 * Timed status effects applied to characters. SkillEffect holds the remaining and elapsed frame
 * counts, plus virtual hooks that subclasses override to adjust stats passed by ref or to report
 * states, and it classifies itself into a StatusType from its runtime type and IsLoss. Update
 * counts an effect down until restFrame reaches zero, and a negative restFrame lasts forever.
 * Export flattens an effect into SkillEffectParam, with subclass data in paramText, and Import
 * rebuilds it by matching className to a constructor that parses that text back.
 */
using System;

/// <summary>
/// Plain record used to save and restore a SkillEffect; Export fills it and Import reads it.
/// </summary>
public class SkillEffectParam
{
    /// クラス名.
    /// 実際のC#クラス名と同じ.
    public string className;
    
    /// エフェクト名.
    public string name;
    /// 残りフレーム数.
    public int restFrame;
    
    /// 経過フレーム数.
    public int frame;
    
    /// パラメータ文字列.
    /// 必要に応じて各クラスが解釈する.
    public string paramText;
    
    /// 説明.
    public string caption;
}

public abstract class SkillEffect
{
    /// <summary>
    /// Bitmask over StatusType values: 16320 has bits 6 to 13 set, which are Spd, Rng, Rsp, Asp,
    /// Def, Atk, HP and MSP.
    /// </summary>
    public const int StatusTypeAttr = 16320;
	public int restFrame;
    public int frame;
	public string name;
	public string labelText;
	public AutoType _isAutoSkill = AutoType.None;

	public bool	isAutoSkill { get { return _isAutoSkill != AutoType.None; } }
	public enum AutoType
	{
		None,
		Tokkou,
		Map,
	}	

	public enum StatusType
	{
		Invalid = 0,
		None,
		StatusLoss,
		Curse,
		DamageReturn,
		NoDamage,
		Spd,
		Rng,
		Rsp,
		Asp,
		Def,
		Atk,
		HP,
		MSP,
		Hate,
		Reflect,
		ReflectNormal,
		Regenerate,
		RangeAttack,
		Absorb,
	}

	/// パラメータ上昇検査.
	public bool CheckParamUp()
	{
		// A loss effect never counts as a raise; for a gain, the status bit is tested against
		// StatusTypeAttr. For example, SkillEffectAtkUp with rate 1.2 gives Atk (bit 11), which is
		// in the mask.
		if (IsLoss()) {
			return false;
		}
		StatusType status = SkillStatusType;
		return ((1 << (int)status) & StatusTypeAttr) > 0;
	}

	/// パラメータ低下検査.
	public bool CheckParamDown()
	{
		// Mirror of CheckParamUp: only loss effects qualify, so SkillEffectAtkUp with rate 0.8
		// gives Atk and returns true.
		if (!IsLoss()) {
			return false;
		}
		StatusType status = SkillStatusType;
		return ((1 << (int)status) & StatusTypeAttr) > 0;
	}
	
	public StatusType SkillStatusType
	{
		get {
			// The loss branch checks fewer types than the gain branch; an unlisted loss effect
			// becomes StatusLoss, while an unlisted gain effect stays None.
			StatusType status = StatusType.None;
			
			if (IsLoss ()) {
				if (this is SkillEffectCurse) {
					status = StatusType.Curse;
				} else if (this is SkillEffectSpdUp) {
					status = StatusType.Spd;
				} else if (this is SkillEffectRngUp) {
					status = StatusType.Rng;
				} else if (this is SkillEffectRspUp) {
					status = StatusType.Rsp;
				} else if (this is SkillEffectAspUp) {
					status = StatusType.Asp;
				} else if (this is SkillEffectDefUp) {
					status = StatusType.Def;
				} else if (this is SkillEffectAtkUp) {
					status = StatusType.Atk;
				} else if (this is SkillEffectHPUp) {
					status = StatusType.HP;
				} else if (this is SkillEffectMSPUp) {
					status = StatusType.MSP;
				} else {
					status = StatusType.StatusLoss;
				}
			} else {
				if (this is SkillEffectDamageReturn) {
					status = StatusType.DamageReturn;
				} else if (this is SkillEffectNoDamage) {
					status = StatusType.NoDamage;
				} else if (this is SkillEffectSpdUp) {
					status = StatusType.Spd;
				} else if (this is SkillEffectRngUp) {
					status = StatusType.Rng;
				} else if (this is SkillEffectRspUp) {
					status = StatusType.Rsp;
				} else if (this is SkillEffectAspUp) {
					status = StatusType.Asp;
				} else if (this is SkillEffectDefUp) {
					status = StatusType.Def;
				} else if (this is SkillEffectAtkUp) {
					status = StatusType.Atk;
				} else if (this is SkillEffectHPUp) {
					status = StatusType.HP;
				} else if (this is SkillEffectMSPUp) {
					status = StatusType.MSP;
				} else if (this is SkillEffectHate) {
					status = StatusType.Hate;
				} else if (this is SkillEffectReflect) {
					status = StatusType.Reflect;
				} else if (this is SkillEffectReflectNormal) {
					status = StatusType.ReflectNormal;
				} else if (this is SkillEffectRegenerate) {
					status = StatusType.Regenerate;
				} else if (this is SkillEffectRangeAttack) {
					status = StatusType.RangeAttack;
				} else if (this is SkillEffectAbsorb) {
					status = StatusType.Absorb;
				}
			}

			return status;
		}
	}
	
	public bool isInfinity {
		get {
			// Constructors map a frame count of zero or less to -1, so any negative restFrame
			// means the effect never expires.
			return restFrame < 0;
		}
	}
	
	// 効果がマイナスならtrue
	public virtual bool IsLoss()
	{
		return false;
	}
	
	// コピー.
	public virtual SkillEffect Clone()
	{
		// Shallow copy: reference fields such as name are shared with the original, while value
		// fields are copied.
		return MemberwiseClone() as SkillEffect;
	}

	/// 攻撃補正検査.
	public virtual void ModifyAtk(ref float atk)
	{
	}
	
	/// 防御補正検査.
	public virtual void ModifyDef(ref int def, ref float mul)
	{
	}
	
	/// 反撃回避補正検査.
	public virtual void ModifyAsp(ref int asp)
	{
	}
	
	/// 反撃補正検査.
	public virtual void ModifyRsp(ref int rsp)
	{
	}

	/// 範囲補正検査.
	public virtual void ModifyRng(ref int rng)
	{
	}

	/// 速度補正検査.
	public virtual void ModifySpd(ref int spd)
	{
	}
	
	/// HP補正検査.
	public virtual void ModifyHP(ref float hp)
	{
	}
	
	/// SP補正検査.
	public virtual void ModifyMSP(ref int sp)
	{
	}

	/// ダメージ無効化検査.
	public virtual bool IsNoDamage()
	{
		return false;
	}
	
	/// ダメージ反射検査.
	public virtual bool IsDamageReturn()
	{
		return false;
	}
	
	/// 通常攻撃反射検査.
	public virtual bool IsNormalAttackReturn()
	{
		return false;
	}

	/// スキル無効化効果.
	public virtual bool	IsSkillSeal()
	{
		return false;
	}
	
	/// 毒ダメージ取得、効果有効検査.
	public virtual int PoisonDamage(Chara chara)
	{
		return -1;
	}
	
	/// 毒状態検査.
	public virtual bool IsPoisoned()
	{
		return false;
	}
	
	/// 痺れ状態検査.
	public virtual bool	IsParalyzed()
	{
		return false;
	}
	
	/// 気絶状態検査.
	public virtual bool IsStunned()
	{
		return false;
	}
	
	/// 呪い状態検査.
	public virtual bool IsCursed()
	{
		return false;
	}
	
	/// 時限呪い検査.
	public virtual SkillEffect GetDelaySkillEffect()
	{
		return null;
	}
	
	/// リジェネレータ検査.
	public virtual bool IsRegenerate()
	{
		return false;
	}
	
	/// 範囲攻撃检查.
	public virtual bool IsRangeAttack()
	{
		return false;
	}

	/// 効果リミット検査.
	public bool Update()
	{ 
		// frame always advances; restFrame counts down only while it is positive, and the result
		// is false once it reaches zero. With restFrame 2, the first call returns true (restFrame
		// 1) and the second returns false (restFrame 0); with -1, every call returns true.
		frame++;
		if (!isInfinity && restFrame > 0) {
			restFrame--;
		}
		return restFrame != 0; 
	}

	/// 効果リミット強制終了.
	public void Finish() 
	{ 
		// The next Update then returns false, even for an infinite effect, because restFrame stays
		// at 0.
		restFrame = 0;  
	}

	/// パラメータ文字列化.
	public virtual string ExportParam()
	{
		return string.Empty;
	}

	/// パラメータ文字列解釈.
	public virtual void ImportParam(string paramText)
	{
	}

	/// スキルエフェクトを文字列化.
	public SkillEffectParam Export()
	{
		SkillEffectParam sep = new SkillEffectParam();
		// GetType().ToString() gives the full type name; for these global-namespace classes that
		// is the bare class name that Import's switch matches.
		sep.className = this.GetType().ToString();
		sep.name = name;
		sep.restFrame = restFrame;
		sep.frame = frame;
		sep.paramText = ExportParam();
		sep.caption = labelText;
		return sep;
	}

	/// 文字列からスキルエフェクトを作成.
	public static SkillEffect Import(SkillEffectParam sep)
	{
		try {
			// Unknown class names fall through to null. Any exception from a constructor, such as
			// a paramText that fails to parse, is swallowed and also yields null.
			switch (sep.className) {
			case "SkillEffectAtkUp":
				return new SkillEffectAtkUp(sep);
			case "SkillEffectDefUp":
				return new SkillEffectDefUp(sep);
			case "SkillEffectAspUp":
				return new SkillEffectAspUp(sep);
			case "SkillEffectRspUp":
				return new SkillEffectRspUp(sep);
			case "SkillEffectRngUp":
				return new SkillEffectRngUp(sep);;
			case "SkillEffectSpdUp":
				return new SkillEffectSpdUp(sep);
			case "SkillEffectNoDamage":
				return new SkillEffectNoDamage(sep);
			case "SkillEffectDamageReturn":
				return new SkillEffectDamageReturn(sep);
			case "SkillEffectPoison":
				return new SkillEffectPoison(sep);
			case "SkillEffectParalyze":
				return new SkillEffectParalyze(sep);
			case "SkillEffectCurse":
				return new SkillEffectCurse(sep);
			case "SkillEffectSeal":
				return new SkillEffectSeal(sep);
			case "SkillEffectDelayCurse":
				return new SkillEffectDelayCurse(sep);
			case "SkillEffectHPUp":
				return new SkillEffectHPUp(sep);
			// Both names build SkillEffectMSPUp, so data saved under either name loads as the same
			// type.
			case "SkillEffectSPUp":
			case "SkillEffectMSPUp":
				return new SkillEffectMSPUp(sep);
			case "SkillEffectHate":
				return new SkillEffectHate(sep);
			case "SkillEffectReflect":
				return new SkillEffectReflect(sep);
			case "SkillEffectReflectNormal":
				return new SkillEffectReflectNormal(sep);
			case "SkillEffectRangeAttack":
				return new SkillEffectRangeAttack(sep);
			case "SkillEffectRegenerate":
				return new SkillEffectRegenerate(sep);
			case "SkillEffectStun":
				return new SkillEffectStun(sep);
			case "SkillEffectAbsorb":
				return new SkillEffectAbsorb(sep);
			}
		} catch {
		}
		return null;
	}

	public SkillEffect()
	{
	}
	
	public SkillEffect(Skill skill, int frame)
	{
		name = skill.effectExplanationJP;
		// A frame count of zero or less means no time limit, stored as -1 so that isInfinity is
		// true.
		restFrame = frame > 0 ? frame : -1;
		this.frame = 0;
	}
	
	public SkillEffect(string name, int frame)
	{
		this.name = name;
		restFrame = frame > 0 ? frame : -1;
		this.frame = 0;
	}

	public SkillEffect(SkillEffectParam sep)
	{
		this.name = sep.name;
		// restFrame is restored exactly as saved, without the -1 mapping, so infinite and expired
		// effects round-trip unchanged.
		this.restFrame = sep.restFrame;
		this.frame = sep.frame;
		this.labelText = sep.caption;
	}
}

public class SkillEffectHPUp : SkillEffect
{
	public float recoverRate;
	public float rate = 1.0f;
	
	public SkillEffectHPUp(SkillEffectParam sep)
		: base(sep)
	{
		rate = float.Parse(sep.paramText);
	}
	
	public SkillEffectHPUp(Skill skill, int frame, float rate)
		: base(skill, frame)
	{
		this.rate = rate;
	}
	
	public override string ExportParam()
	{
		return rate.ToString();
	}
	
	/// HP補正検査.
	public override void ModifyHP(ref float hp)
	{
		// Multiplicative: rate 1.5 turns hp 100 into 150, and any rate below 1 makes IsLoss true.
		hp = hp * rate;
	}

	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return rate < 1;
	}
}

public class SkillEffectMSPUp : SkillEffect
{
	public int delta;
	public float recoverRate;
	
	public SkillEffectMSPUp(SkillEffectParam sep)
		: base(sep)
	{
		delta = int.Parse(sep.paramText);
	}
	
	public SkillEffectMSPUp(Skill skill, int frame, int delta)
		: base(skill, frame)
	{
		this.delta = delta;
	}
	
	public override string ExportParam()
	{
		return delta.ToString();
	}
	
	/// SP補正検査.
	public override void ModifyMSP(ref int sp)
	{
		// Additive: delta -20 turns sp 100 into 80 and makes IsLoss true.
		sp = sp + delta;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return delta < 0;
	}
}

public class SkillEffectAtkUp : SkillEffect
{
	public float rate = 1.0f;

	public SkillEffectAtkUp(SkillEffectParam sep)
		: base(sep)
	{
		rate = float.Parse(sep.paramText);
	}

	public SkillEffectAtkUp(Skill skill, int frame, float rate)
		: base(skill, frame)
	{
		this.rate = rate;
	}
	
	public override string ExportParam()
	{
		return rate.ToString();
	}

	/// 攻撃補正検査.
	public override void ModifyAtk(ref float atk)
	{
		atk = atk * rate;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return rate < 1;
	}
}

public class SkillEffectDefUp : SkillEffect
{
	public int delta;
	public float rate = 1.0f;
	
	public SkillEffectDefUp(SkillEffectParam sep)
		: base(sep)
	{
		// Accepts three paramText forms: a bare integer for delta, "d,N" for delta, or "r,X" for
		// rate. Any other prefix leaves both values at their defaults.
		string[] param = sep.paramText.Split(new char[] { ',' });
		if (param.Length == 1) {
			delta = int.Parse(sep.paramText);
		} else if (param.Length == 2) {
			if (param[0] == "d") {
				delta = int.Parse(param[1]);
			} else if (param[0] == "r") {
				rate = float.Parse(param[1]);
			}
		}
	}
	
	public SkillEffectDefUp(Skill skill, int frame, int delta, float rate = 1.0f)
		: base(skill, frame)
	{
		this.delta = delta;
		this.rate = rate;
	}
	
	public override string ExportParam()
	{
		// Only one of the two values is written: delta when it is nonzero, otherwise rate when it
		// is not 1, otherwise "0", which parses back as delta 0. Delta 0 with rate 0.5 gives
		// "r,0.5".
		if (delta != 0) {
			return "d," + delta.ToString();
		} else if (rate != 1) {
			return "r," + rate.ToString();
		}
		return "0";
	}
	
	/// 防御補正検査.
	public override void ModifyDef(ref int def, ref float mul)
	{
		// delta shifts the base defense, while rate scales the separate multiplier that the caller
		// passes in.
		def = def + delta;
		mul = mul * rate;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return rate < 1 || delta < 0;
	}
}

public class SkillEffectAspUp : SkillEffect
{
	public int delta;
	
	public SkillEffectAspUp(SkillEffectParam sep)
		: base(sep)
	{
		delta = int.Parse(sep.paramText);
	}

	public SkillEffectAspUp(Skill skill, int frame, int delta)
		: base(skill, frame)
	{
		this.delta = delta;
	}
	
	public override string ExportParam()
	{
		return delta.ToString();
	}
	
	/// 反撃回避補正検査.
	public override void ModifyAsp(ref int asp)
	{
		// The Asp, Rsp, Rng and Spd effects share one pattern: a signed integer delta is added to
		// the stat and exported as plain text, and a negative delta counts as a loss.
		asp = asp + delta;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return delta < 0;
	}
}

public class SkillEffectRspUp : SkillEffect
{
	public int delta;
	
	public SkillEffectRspUp(SkillEffectParam sep)
		: base(sep)
	{
		delta = int.Parse(sep.paramText);
	}

	public SkillEffectRspUp(Skill skill, int frame, int delta)
		: base(skill, frame)
	{
		this.delta = delta;
	}
	
	public override string ExportParam()
	{
		return delta.ToString();
	}
	
	/// 反撃補正検査.
	public override void ModifyRsp(ref int rsp)
	{
		rsp = rsp + delta;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return delta < 0;
	}
}

public class SkillEffectRngUp : SkillEffect
{
	public int delta;
	
	public SkillEffectRngUp(SkillEffectParam sep)
		: base(sep)
	{
		delta = int.Parse(sep.paramText);
	}
	
	public SkillEffectRngUp(Skill skill, int frame, int delta)
		: base(skill, frame)
	{
		this.delta = delta;
	}
	
	public override string ExportParam()
	{
		return delta.ToString();
	}
	
	/// 範囲補正検査.
	public override void ModifyRng(ref int rng)
	{
		rng = rng + delta;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return delta < 0;
	}
}

public class SkillEffectSpdUp : SkillEffect
{
	public int delta;
	
	public SkillEffectSpdUp(SkillEffectParam sep)
		: base(sep)
	{
		delta = int.Parse(sep.paramText);
	}

	public SkillEffectSpdUp(Skill skill, int frame, int delta)
		: base(skill, frame)
	{
		this.delta = delta;
	}
	
	public override string ExportParam()
	{
		return delta.ToString();
	}

	/// 速度補正検査.
	public override void ModifySpd(ref int spd)
	{
		// delta 2 raises spd 5 to 7; delta -2 lowers it to 3 and makes IsLoss true.
		spd = spd + delta;
	}
	
	/// 効果がマイナスならtrue
	public override bool IsLoss()
	{
		return delta < 0;
	}
}

public class SkillEffectNoDamage : SkillEffect
{
    public bool isAIIgnore;

	public SkillEffectNoDamage(SkillEffectParam sep):base(sep){}

	public SkillEffectNoDamage(Skill skill, int frame)
		: base(skill, frame)
	{
	}
	
	public SkillEffectNoDamage(Skill skill, int frame, bool isAIIgnore)
		: base(skill, frame)
	{
        // isAIIgnore is only stored here; IsNoDamage returns true whatever its value.
        this.isAIIgnore = isAIIgnore;
	}
	
	/// ダメージ無効化検査.
	public override bool IsNoDamage()
	{
		return true;
	}
}

public class SkillEffectReflectNormal : SkillEffect
{
	public float damageToTargetScale;
	public float damageToCasterScale = 1.0f;

	private SkillEffectReflectNormal()
	{
		
	}
	public SkillEffectReflectNormal(SkillEffectParam param)
		: base(param)
	{
		// The saved form is targetScale/casterScale. Empty pieces are dropped, and fewer than two
		// pieces makes p[1] throw, which Import turns into null.
		var p = param.paramText.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		damageToTargetScale = float.Parse(p[0]);
		damageToCasterScale = float.Parse(p[1]);
	}
	
	public SkillEffectReflectNormal(Skill skill, int frame)
		: base(skill, frame)
	{
		// Reads percentages from the space-separated skill script; the first token is skipped.
		var p = skill.script.Split(new char[] { ' ' });
		MakeParams(this, p);
	}

	public override string ExportParam()
	{
		// Written in the slash form that the SkillEffectParam constructor parses back.
		return damageToTargetScale.ToString() + "/" + damageToCasterScale.ToString();
	}

	/// 通常攻撃反射検査.
	public override bool IsNormalAttackReturn()
	{
		return true;
	}
	
	private static void MakeParams(SkillEffectReflectNormal instance, string[] commands)
	{
		if (commands.IsValidIndex(1)) {
			// Integer percentages become fractions: script tokens "x 30" give target 0.3 and
			// caster 0.7, while "x 30 50" give 0.3 and 0.5.
			instance.damageToTargetScale = int.Parse(commands[1]) * 0.01f;
		}
		if (commands.IsValidIndex(2)) {
			instance.damageToCasterScale = int.Parse(commands[2]) * 0.01f;
		} else {
			// Without a third token, the caster gets the rest of 1.0. With no second token either,
			// target stays 0 and the caster gets 1.0.
			instance.damageToCasterScale = 1.0f - instance.damageToTargetScale;
		}
	}
}
