/*
 * Stores ten integer parameter boosts, one per ParameterType member before Max. GetBoostType finds
 * the first positive boost in a fixed priority order, and GetBoostParam reads a boost back by
 * type. GetGraphParam maps a ParamRankList category onto a ParameterType before reading. Other
 * methods build boosts from an array or a difference, add one set into another in place, clamp,
 * copy and compare them.
 */
using System;

[Serializable]
public class ParameterBoostData
{
	public enum ParameterType
	{
		HP = 0,
		Power,
		Defence,
		Range,			//射程
		AttackSpeed,	//攻撃速度
		RecoverySpeed,	//回復速度
		Speed,			//移動速度
		StunHP,			//きぜつ時HP
		StunPower,		//きぜつ時攻撃力
		Critical,		//クリティカル確率
		Max,
	}

	/// <summary>
	/// Checks the fields in this order: hp, atk, rng, asp, rsp, stunHp, def, cri, spd, stunAtk. It
	/// returns the ParameterType of the first positive field. For example, def 5 and cri 3 give
	/// Defence (2). Zero or negative fields are skipped, and -1 means none is positive.
	/// </summary>
	public int GetBoostType()
	{
		if (hp > 0) {
			return (int)ParameterType.HP;
		}

		if (atk > 0) {
			return (int)ParameterType.Power;
		}

		if (rng > 0) {
			return (int)ParameterType.Range;
		}

		if (asp > 0) {
			return (int)ParameterType.AttackSpeed;
		}

		if (rsp > 0) {
			return (int)ParameterType.RecoverySpeed;
		}

		if (stunHp > 0) {
			return (int)ParameterType.StunHP;
		}

		if (def > 0) {
			return (int)ParameterType.Defence;
		}

		if (cri > 0) {
			return (int)ParameterType.Critical;
		}

		if (spd > 0) {
			return (int)ParameterType.Speed;
		}

		if (stunAtk > 0) {
			return (int)ParameterType.StunPower;
		}

		return -1;
	}

	/// <summary>
	/// A negative type, Max or any undefined value returns -1. Otherwise the method returns the
	/// field for that type.
	/// </summary>
	public int GetBoostParam (int type)
	{
		if (type < 0) {
			return -1;
		}

		switch ((ParameterType)type) {
		case ParameterType.HP:
			return Hp;
		case ParameterType.Power:
			return Atk;
		case ParameterType.Range:
			return Rng;
		case ParameterType.AttackSpeed:
			return Asp;
		case ParameterType.RecoverySpeed:
			return Rsp;
		case ParameterType.StunHP:
			return StunHp;
		case ParameterType.Defence:
			return Def;
		case ParameterType.Critical:
			return Critical;
		case ParameterType.Speed:
			return Spd;
		case ParameterType.StunPower:
			return StunAtk;
		}

		return -1;
	}

	/// <summary>
	/// Categories with no mapping convert to Max, which GetBoostParam turns into -1.
	/// </summary>
	public int GetGraphParam(int category)
	{
		return GetBoostParam (ConvertParameterType (category));
	}

	private int ConvertParameterType (int category)
	{
		ParamRankList.RankType rankType = (ParamRankList.RankType)category;
		switch( rankType )
		{
		case ParamRankList.RankType.Hp:
			return (int)ParameterType.HP;
		case ParamRankList.RankType.Atk:
			return (int)ParameterType.Power;
		case ParamRankList.RankType.AtkRange:
			return (int)ParameterType.Range;
		case ParamRankList.RankType.AtkSpeed:
			return (int)ParameterType.AttackSpeed;
		case ParamRankList.RankType.Recovery:
			return (int)ParameterType.RecoverySpeed;
		case ParamRankList.RankType.Max:
			return (int)ParameterType.StunHP;
		case ParamRankList.RankType.Def:
			return (int)ParameterType.Defence;
		case ParamRankList.RankType.Critical:
			return (int)ParameterType.Critical;
		case ParamRankList.RankType.MoveSpeed:
			return (int)ParameterType.Speed;
		case ParamRankList.RankType.StunAtk:
			return (int)ParameterType.StunPower;
		default:
			return (int)ParameterType.Max;
		}
	}

	public ParameterBoostData ()
	{
	}

	/// <summary>
	/// A null array leaves every field at 0. Otherwise the array is indexed by ParameterType
	/// values, so it needs at least ten entries, for indexes 0 through 9.
	/// </summary>
	public ParameterBoostData(int[] bstParams)
	{
		if (bstParams == null) return;

		hp = bstParams [ (int)ParameterType.HP ];
		atk = bstParams [ (int)ParameterType.Power ];
		rng = bstParams [ (int)ParameterType.Range ];
		asp = bstParams [ (int)ParameterType.AttackSpeed ];
		rsp = bstParams [ (int)ParameterType.RecoverySpeed ];
		def = bstParams [ (int)ParameterType.Defence ];
		spd = bstParams [ (int)ParameterType.Speed ];
		stunHp = bstParams [ (int)ParameterType.StunHP ];
		stunAtk = bstParams [ (int)ParameterType.StunPower ];
		cri = bstParams [ (int)ParameterType.Critical ];
	}

	/// <summary>
	/// Each field becomes after minus before, so it can be negative when a boost dropped. Both
	/// members and their boost objects must be non-null.
	/// </summary>
	public ParameterBoostData (MemberInfo after, MemberInfo before)
	{
		ParameterBoostData f = after.boost;
		ParameterBoostData b = before.boost;
		hp = f.Hp - b.Hp;
		atk = f.Atk - b.Atk;
		rng = f.Rng - b.Rng;
		asp = f.Asp - b.Asp;
		rsp = f.Rsp - b.Rsp;
		def = f.Def - b.Def;
		spd = f.Spd - b.Spd;
		stunHp = f.StunHp - b.StunHp;
		stunAtk = f.StunAtk - b.StunAtk;
		cri = f.Critical - b.Critical;
	}

	public int hp;
	public int atk;
	public int rng;
	public int asp;
	public int rsp;
	public int def;
	public int spd;
	public int stunHp;
	public int stunAtk;
	public int cri;

	public int Hp { get { return hp; } }
	public int Atk { get { return atk; } }
	public int Rng { get { return rng; } }
	public int Asp { get { return asp; } }
	public int Rsp { get { return rsp; } }
	public int Def { get { return def; } }
	public int Spd { get { return spd; } }
	public int StunHp { get { return stunHp; } }
	public int StunAtk { get { return stunAtk; } }
	public int Critical { get { return cri; } }

	/// <summary>
	/// Adds param's ten values onto this instance in place. Overflow wraps, because the arithmetic
	/// is unchecked int addition.
	/// </summary>
	public void AddBoostParams(ParameterBoostData param)
	{
		this.hp += param.Hp;
		this.atk += param.Atk;
		this.def += param.Def;
		this.rng += param.Rng;
		this.asp += param.Asp;
		this.rsp += param.Rsp;
		this.spd += param.Spd;
		this.stunHp += param.StunHp;
		this.stunAtk += param.StunAtk;
		this.cri += param.Critical;
	}

	/// <summary>
	/// Returns a new object in which each of param's values is clamped between 0 and this
	/// instance's matching value. For example, with this.hp 10, param.hp 15 gives 10 and param.hp
	/// -3 gives 0.
	/// </summary>
	public ParameterBoostData RoundParameter(ParameterBoostData param)
	{
		var boost = new ParameterBoostData ();
		boost.hp = UnityEngine.Mathf.Clamp(param.Hp, 0, Hp);
		boost.atk = UnityEngine.Mathf.Clamp(param.Atk, 0, Atk);
		boost.def = UnityEngine.Mathf.Clamp(param.Def, 0, Def);
		boost.rng = UnityEngine.Mathf.Clamp(param.Rng, 0, Rng);
		boost.asp = UnityEngine.Mathf.Clamp(param.Asp, 0, Asp);
		boost.rsp = UnityEngine.Mathf.Clamp(param.Rsp, 0, Rsp);
		boost.spd = UnityEngine.Mathf.Clamp(param.Spd, 0, Spd);
		boost.stunHp = UnityEngine.Mathf.Clamp(param.StunHp, 0, StunHp);
		boost.stunAtk = UnityEngine.Mathf.Clamp(param.StunAtk, 0, StunAtk);
		boost.cri = UnityEngine.Mathf.Clamp(param.Critical, 0, Critical);
		return boost;
	}

	public bool IsExistBoost()
	{
		return GetBoostType() > -1;
	}

	/// <summary>
	/// All fields are ints, so the clone is fully independent.
	/// </summary>
	public ParameterBoostData Clone()
	{
		return (ParameterBoostData)MemberwiseClone();
	}


	/// <summary>
	/// Returns false if either side is null, including when both are null. Otherwise it compares
	/// all ten fields.
	/// </summary>
	public static bool isParamSame(ParameterBoostData l,ParameterBoostData r)
	{
		if (l == null || r == null) {
			return false;
		}
		return l.hp == r.hp && l.atk == r.atk && l.rng == r.rng && l.asp == r.asp && l.rsp == r.rsp && l.def == r.def && l.spd == r.spd && l.stunHp == r.stunHp && l.stunAtk == r.stunAtk && l.cri == r.cri;
	}
};
