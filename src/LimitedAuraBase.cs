/*
 * Declares the enums and lookup tables shared by the LimitedAura classes. commandKeys,
 * commandNames and commandIconNames are indexed by Command, paramKeys by Param and diseaseKeys by
 * Disease. Adding an enum value needs a matching entry at the same position in each related table.
 */
using UnityEngine;

/// <summary>
/// 自伝データベース定数類
/// </summary>
public abstract class LimitedAuraBase
{
	/// <summary>
	/// 命令リスト
	/// </summary>
	public enum Command
	{
		None,			//なし
		AddSkillPhase,	//スキルの効果時間延長
		AddSkillAttack,	//スキルのダメージ倍率増加
		Resurrect,		//ＨＰ０になった時にその場で復活し、しばらく無敵になる
		ParamUpInNoMove,//移動しないでいると徐々にパラメータアップ
		DoubleAttack,	//一定確率で２回連続で攻撃する（攻撃速度を無視する）
		AddHpHeal,		//味方のＨＰを回復するときに回復量アップ
		CriticalInStun,	//スタン中の敵に対してクリティカルヒットする
		SpHealAtClearMap,//ＭＡＰクリア時にＳＰ回復する
		SpNoCost,		//一定確率でＳＰの消費０（若しくはボーナスタイム）
		ParamUpInAutoMode,//オートモード時にパラメータがアップする
		HpHealAtFront,	//前衛にいてもＨＰ回復する
		AttackRange,	//攻撃対象に攻撃するとまわりの敵にもダメージ
		HpNoDamage,		//一定確率で受けるダメージを０にする
		ParamUpRange,	//周りの味方のパラメータをアップさせる
		
		AddDisease,		//一定確率で相手を状態異常にする
		HealAdd,		//一定確率で回復行動時に追加効果を付与する
	}

	/// <summary>
	/// シリーズ(仮)
	/// </summary>
	public enum Series
	{
		None = 0,
	}

	/// <summary>
	/// 操作パラメータ
	/// </summary>
	public enum Param
	{
		Atk,
		Def,
		Asp,
		Rsp,
		Range,
		Speed,
		Hp,
		Msp,
	}

	/// <summary>
	/// 状態異常
	/// </summary>
	public enum Disease
	{
		Poison = 0,
		Paralyze,
		Seal,
		Stun,
	}

	/// <summary>
	/// Spells each Command name in enum order, so a key's index is its Command value.
	/// </summary>
	public static string[] commandKeys = new string[]
	{
		"None",
		"AddSkillPhase",
		"AddSkillAttack",
		"Resurrect",
		"ParamUpInNoMove",
		"DoubleAttack",
		"AddHpHeal",
		"CriticalInStun",
		"SpHealAtClearMap",
		"SpNoCost",
		"ParamUpInAutoMode",
		"HpHealAtFront",
		"AttackRange",
		"HpNoDamage",
		"ParamUpRange",
		"AddDisease",
		"HealAdd"
	};

	public static string[] commandNames = new string[]
	{
		"なし",
		"スキルの効果時間延長",
		"スキルのダメージ倍率増加",
		"ＨＰ０になった時にその場で復活し、しばらく無敵になる",
		"移動しないでいると徐々にパラメータアップ",
		"一定確率で、２回連続で攻撃する（攻撃速度を無視する）",
		"味方のＨＰを回復するときに回復量アップ",
		"スタン中の敵に対してクリティカルヒットする",
		"ＭＡＰクリア時にＳＰ回復する",
		"一定確率でＳＰの消費０",
		"オートモード時にパラメータがアップする",
		"前衛にいてもＨＰ回復する",
		"攻撃対象に攻撃するとまわりの敵にもダメージ",
		"一定確率で受けるダメージを０にする",
		"周りの味方のパラメータをアップさせる",
		"一定確率で相手を状態異常にする",
		"一定確率で回復行動時に追加効果を付与する"
	};
	
	/// <summary>
	/// Entry 0, for None, has no icon.
	/// </summary>
	private static readonly string[] commandIconNames = new string[]
	{
		string.Empty,
		"Limited01_sk_extension",
		"Limited02_sk_damage_increase",
		"Limited03_revival_matchless",
		"Limited05_stand_parameterup",
		"Limited06_two_attack",
		"Limited07_recovery_up",
		"Limited08_stan_critical",
		"Limited09_clear_sprecovery",
		"Limited10_probability_spzero",
		"Limited11_at_parameterup",
		"Limited12_advance_hprecovery",
		"Limited13_diffusion_damage",
		"Limited14_probability_damagezero",
		"Limited15_probability_spreadbuff",
		"Limited16_probability_Badstatus",
		"Limited17_probability_Badstatus_recovery"
	};
	
	public static string GetCommandIconName( Command command )
	{
		// Out-of-range commands are clamped: a negative value gives the empty first entry, and a
		// value past HealAdd gives HealAdd's icon.
		int index = Mathf.Clamp( (int)command, 0, commandIconNames.Length-1 );
		return commandIconNames[index];
	}

	/// <summary>
	/// Same keys and order as the first eight leader skill paramKeys.
	/// </summary>
	public static string[] paramKeys = {
		"ATK",	// 攻撃力
		"DEF",	// 防御力
		"ASP",	// 攻撃速度
		"RSP",	// 回復速度
		"RNG",	// 射程
		"SPD",	// 移動速度
		"HP",	// HP
		"MSP",	// 発動SP
	};

	/// <summary>
	/// Indexed by Disease: POISON is 0 and STUN is 3.
	/// </summary>
	public static string[] diseaseKeys = {
		"POISON", // 毒
		"PARALYZE", // 麻痺
		"SEAL", // 封印
		"STUN", // スタン
	};

	public static string[] seriesNameTable = 
	{
		"なし",
	};
}
