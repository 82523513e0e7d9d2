/*
 * Base for the single-page hidden-stat panel, where stun HP, defence, move speed, critical and
 * stun attack each have their own value and rank label instead of shared slots. As in the two-page
 * base, each stat has an int, a MemberInfo and a string setter. The MemberInfo one splits the
 * total from its mix portion, and the string one writes the label and refreshes the rank from
 * m_ParamGraph.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 応用パラメータ表示のベース
/// </summary>
public class HiddenParameterGraphControllerBase : UnitBase
{
	[SerializeField]
	protected HiddenParameterGraphBase	m_ParamGraph = null;		//	パラメータグラフスクリプト

	// プレハブにアタッチされているGUI変数
	[SerializeField] protected UILabel	m_StunHp = null;			//	スタンHP
	[SerializeField] protected UILabel	m_StunHpRank = null;		//	スタンHPランク
	[SerializeField] protected UILabel	m_Def = null;				//	物防
	[SerializeField] protected UILabel	m_DefRank = null;			//	物防ランク
	[SerializeField] protected UILabel	m_MoveSpeed = null;			//	移動速度
	[SerializeField] protected UILabel	m_MoveSpeedRank = null;		//	移動速度ランク
	[SerializeField] protected UILabel	m_Critical = null;			//	会心力
	[SerializeField] protected UILabel	m_CriticalRank = null;		//	会心力ランク
	[SerializeField] protected UILabel	m_StunAtk = null;			//	STUN-ATK
	[SerializeField] protected UILabel	m_StunAtkRank = null;		//	STUN-ATK ランク
	/// <summary>
	/// Boost labels; InitParameterBoostLabelList replaces null entries with new placeholder labels.
	/// </summary>
	[SerializeField]
	protected List<UILabel> m_ParameterBoostLabelList = null;

	/// <summary>
	/// スタンHP
	/// </summary>
	/// <param name="stunHp"></param>
	protected void SetStunHp(int stunHp)
	{
		SetStunHp(stunHp.ToString());
	}

	/// <summary>
	/// スタンHP
	/// </summary>
	/// <param name="mi"></param>
	protected void SetStunHp(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allStunHp = UnitBase.GetAllStunHp(mi, out mixValue, isAddMixBoost);
		int value = allStunHp - mixValue;
		// Example: total 300 with mixValue 100 leaves 200 > 0, so StunHp(300, 200) shows both
		// numbers; if mixValue covers the whole total, only StunHp(300) is shown.
		if (0 < value)
		{
			SetStunHp(UnitBase.StunHp(allStunHp, value));
		}
		else
		{
			SetStunHp(UnitBase.StunHp(allStunHp));
		}
	}

	/// <summary>
	/// スタンHP
	/// </summary>
	/// <param name="stunHp"></param>
	protected void SetStunHp(string	stunHp)
	{
		m_StunHp.text = stunHp;
		// Stun HP is ranked under RankType.Max, matching its first place in the hidden graph's
		// display order; the rank reads the graph, so the graph should already hold this member.
		UnitBase.SetRankParameter(m_ParamGraph, ParamRankList.RankType.Max, m_StunHpRank);
	}

	/// <summary>
	/// 物防
	/// </summary>
	/// <param name="def"></param>
	protected void SetDef(int def)
	{
		SetDef(def.ToString());
	}

	/// <summary>
	/// 物防
	/// </summary>
	/// <param name="mi"></param>
	protected void SetDef(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allDef	= UnitBase.GetAllDefense(mi, out mixValue, isAddMixBoost);
		int value	= allDef - mixValue;

		if (value > 0)
		{
			SetDef(UnitBase.Def(allDef, value));
		}
		else
		{
			SetDef(UnitBase.Def(allDef));
		}
	}

	/// <summary>
	/// 物防
	/// </summary>
	/// <param name="def"></param>
	protected void SetDef(string	def)
	{
		m_Def.text = def;
		UnitBase.SetRankParameter(m_ParamGraph, ParamRankList.RankType.Def, m_DefRank);
	}

	/// <summary>
	/// 移動速度
	/// </summary>
	/// <param name="moveSpeed"></param>
	protected void SetMoveSpeed(int moveSpeed)
	{
		SetMoveSpeed(moveSpeed.ToString());
	}

	/// <summary>
	/// 移動速度
	/// </summary>
	/// <param name="mi"></param>
	protected void SetMoveSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allMoveSpeed = UnitBase.GetAllMoveSpeed(mi, out mixValue, isAddMixBoost);
		int value = allMoveSpeed - mixValue;

		if (value > 0)
		{
			SetMoveSpeed(UnitBase.MoveSpeed(allMoveSpeed, value));
		}
		else
		{
			SetMoveSpeed(UnitBase.MoveSpeed(allMoveSpeed));
		}
	}

	/// <summary>
	/// 移動速度
	/// </summary>
	/// <param name="moveSpeed"></param>
	protected void SetMoveSpeed(string	moveSpeed)
	{
		m_MoveSpeed.text = moveSpeed;
		UnitBase.SetRankParameter(m_ParamGraph, ParamRankList.RankType.MoveSpeed, m_MoveSpeedRank);
	}

	/// <summary>
	/// 会心
	/// </summary>
	/// <param name="critical"></param>
	protected void SetCritical(int critical)
	{
		SetCritical(critical.ToString());
	}

	/// <summary>
	/// 会心
	/// </summary>
	/// <param name="mi"></param>
	protected void SetCritical(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allCritical = UnitBase.GetAllCritical(mi, out mixValue, isAddMixBoost);
		int value = allCritical - mixValue;

		if (value > 0)
		{
			SetCritical(UnitBase.Critical(allCritical, value));
		}
		else
		{
			SetCritical(UnitBase.Critical(allCritical));
		}
	}

	/// <summary>
	/// 会心
	/// </summary>
	/// <param name="critical"></param>
	protected void SetCritical(string	critical)
	{
		m_Critical.text = critical;
		UnitBase.SetRankParameter(m_ParamGraph, ParamRankList.RankType.Critical, m_CriticalRank);
	}

	/// <summary>
	/// STUN-ATK
	/// </summary>
	/// <param name="stunAtk"></param>
	protected void SetStunAtk(int stunAtk)
	{
		// Unlike the other int setters, which use ToString, stun attack goes through UnitBase.Stun
		// even for a bare number.
		SetStunAtk(UnitBase.Stun(stunAtk));
	}

	/// <summary>
	/// STUN-ATK
	/// </summary>
	/// <param name="mi"></param>
	protected void SetStunAtk(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allStunAtk = UnitBase.GetAllStunAttack(mi, out mixValue, isAddMixBoost);
		int value = allStunAtk - mixValue;

		if (value > 0)
		{
			SetStunAtk(UnitBase.Stun(allStunAtk, value));
		}
		else
		{
			SetStunAtk(UnitBase.Stun(allStunAtk));
		}
	}

	/// <summary>
	/// STUN-ATK
	/// </summary>
	/// <param name="stunAtk"></param>
	protected void SetStunAtk(string	stunAtk)
	{
		m_StunAtk.text = stunAtk;
		UnitBase.SetRankParameter(m_ParamGraph, ParamRankList.RankType.StunAtk, m_StunAtkRank);
	}

	/// <summary>
	/// ブースト表示用ラベルの初期化.
	/// 使えるやつないからあえて自前でGameObject生成＆Componentアタッチ
	/// </summary>
	private void InitParameterBoostLabelList()
	{
		// Only null entries are replaced and the list keeps its serialized length; the list itself
		// must be assigned.
		for( int i = 0; i < m_ParameterBoostLabelList.Count; ++i)
		{
			if( null == m_ParameterBoostLabelList[i] )
			{
				// The new label sits on a fresh GameObject with no parent, outside the panel's
				// hierarchy; the error is logged with the slot index and the placeholder text
				// reads +0 behind a colour tag.
				var addObj = new GameObject();
				m_ParameterBoostLabelList[i] = addObj.AddComponent<UILabel>();
				CYSAREX.DebugUtility.LogError(GetType(), string.Format("EssentialComponent is {0} index = {1}", m_ParameterBoostLabelList[i],i), CYSAREX.DebugUtility.ERROR_TYPE.NotFound);
				m_ParameterBoostLabelList[i].text = "[ffff00]" + "+" + "0";
			}

		}
	}
}
