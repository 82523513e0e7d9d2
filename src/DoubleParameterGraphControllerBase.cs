/*
 * Base for the two-page stat panel: five label slots (value, rank, boost) are shared by both
 * pages. General stats HP, attack, attack speed, range and recovery write slots 0 to 4, and hidden
 * stats stun HP, defence, move speed, critical and stun attack reuse the same slots. Each stat has
 * three setters: an int one that formats a plain number, a MemberInfo one that asks for the total
 * and its mix part and picks a two-value or one-value format, and a string one that writes the
 * value label and refreshes the rank label from m_DoubleParamGraph. SetBoostGeneralParam fills one
 * page's boost labels, and SetTweenAlphaEnabled toggles their fades.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 二重表示による能力値表示の親クラス.
/// </summary>
public class DoubleParameterGraphControllerBase : UnitBase
{
	/// <summary>
	/// 表示するパラメーターの現在状態.
	/// </summary>
	protected enum DrawPhase
	{
		General,
		Hidden,	// 応用パラメーター.
		/// <summary>
		/// Length is not a page: it counts the two entries before it and is the wrap value when the
		/// controller cycles pages, so any new page must be added above it.
		/// </summary>
		Length
	}

	[SerializeField] protected DoubleParameterGraph m_DoubleParamGraph = null;
	[SerializeField] protected UISprite m_parameterGraph; // アップグレードに表示する、ステータスグラフ用スプライト.
	[SerializeField] protected UISprite m_changeIcon; // 切り替えボタンアイコン用スプライト.
	[SerializeField] protected GameObject m_border; // ボーダー.
	[SerializeField] protected UILabel m_attackCount; // 攻撃回数.

	[SerializeField] protected GameObject m_paramTextRoot; // 表示OBJのプレハブがアサインされていない場合はFalse

	// プレハブにアタッチされている GUI 変数.
	[SerializeField]
	protected UILabel[] m_rankText = new UILabel[5]; // ランク表示テキスト.
	[SerializeField]
	protected UILabel[] m_valueText = new UILabel[5]; // 値.
	[SerializeField]
	protected UILabel[] m_boostText = new UILabel[5]; // アビリティブースト値.

	// 2つの表示状態用アイコン.
	[SerializeField]
	protected UISprite[] m_paramSpriteFirst = new UISprite[5];
	/// <summary>
	/// Icons for the hidden page's five slots, paired index for index with m_paramSpriteFirst for
	/// the general page; the controller enables only one of the two sets at a time.
	/// </summary>
	[SerializeField]
	protected UISprite[] m_paramSpriteSecond = new UISprite[5];


	// HP.
	protected void SetHp(int hp)
	{
		SetHp(UnitBase.Hp(hp));
	}

	protected void SetHp(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		// GetAllHp returns the full value and, through mixValue, a portion of it; value is the
		// remainder. Example: total 1200 with mixValue 200 gives value 1000 > 0, so Hp(1200, 1000)
		// formats both numbers; a mixValue of 1200 or more gives value <= 0 and only the total is
		// shown.
		int allHp	= GetAllHp(mi, out mixValue, isAddMixBoost);
		int value	= allHp - mixValue;

		if (value > 0)
		{
			SetHp(UnitBase.Hp(allHp, value));
		}
		else
		{
			SetHp(UnitBase.Hp(allHp));
		}
	}

	protected void SetHp(string hp)
	{
		m_valueText[0].text = hp;
		// The rank label is computed from the graph's current data, so the graph should already
		// hold this member, as UpdateParameter arranges by calling the graph's SetUnit first.
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Hp, m_rankText[0]);
	}

	// 物攻
	protected void SetAttackPower(int atk)
	{
		// Passing hit 0 also clears the attack-count label.
		SetAttackPower(UnitBase.AttackPower(atk), 0);
	}

	protected void SetAttackPower(int atk, int hit)
	{
		SetAttackPower(UnitBase.AttackPowerSum(atk, hit), hit);
	}

	protected void SetAttackPower(MemberInfo mi, int hit, bool isAddMixBoost = false)
	{
		int mixValue;
		int allAtk	= GetAllAttack(mi, out mixValue, isAddMixBoost);
		int value	= allAtk - mixValue;

		if (value > 0)
		{
			SetAttackPower(UnitBase.AttackPower(allAtk, value), hit);
		}
		else
		{
			SetAttackPower(UnitBase.AttackPower(allAtk), hit);
		}
	}

	protected void SetAttackPowerOneLine(int atk, int hit)
	{
		// OneLine variants format through AttackPowerSumOneLine but still write slot 1 and the
		// attack count like the other attack setters.
		SetAttackPower(UnitBase.AttackPowerSumOneLine(atk, hit), hit);
	}

	protected void SetAttackPowerOneLine(MemberInfo mi, int hit, bool isAddMixBoost = false)
	{
		int mixValue;
		int allAtk	= GetAllAttack(mi, out mixValue, isAddMixBoost);
		int value	= allAtk - mixValue;

		if (value > 0)
		{
			// When the remainder is positive the three-argument formatter gets the total, that
			// remainder and the hit count.
			SetAttackPower(UnitBase.AttackPowerSumOneLine(allAtk, value, hit), hit);
		}
		else
		{
			SetAttackPower(UnitBase.AttackPowerSumOneLine(allAtk, hit), hit);
		}
	}

	protected void SetAttackPower(string atk, int hit = 0)
	{
		m_valueText[1].text = atk;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Atk, m_rankText[1]);
		if (m_attackCount != null)
		{
			// Example: hit 3 shows "x3"; a hit of 0 or less empties the label so an earlier count
			// does not stay on screen.
			if (0 < hit)
			{
				m_attackCount.text = "x" + hit;
			}
			else
			{
				m_attackCount.text = string.Empty;
			}
		}
	}

	// 攻撃速度.
	protected void SetAttackSpeed(int atkSpeed)
	{
		SetAttackSpeed(UnitBase.AttackSpeed(atkSpeed));
	}

	protected void SetAttackSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allAtkSpeed	= GetAllAttackSpeed(mi, out mixValue, isAddMixBoost);
		int value		= allAtkSpeed - mixValue;

		if (value > 0)
		{
			SetAttackSpeed(UnitBase.AttackSpeed(allAtkSpeed, value));
		}
		else
		{
			SetAttackSpeed(UnitBase.AttackSpeed(allAtkSpeed));
		}
	}

	protected void SetAttackSpeed(string atkSpeed)
	{
		m_valueText[2].text = atkSpeed;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.AtkSpeed, m_rankText[2]);
	}

	// 射程.
	protected void SetAttackRange(int atkRange)
	{
		SetAttackRange(UnitBase.AttackRange(atkRange));
	}

	protected void SetAttackRange(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allAtkRange	= GetAllAttackRange(mi, out mixValue, isAddMixBoost);
		int value		= allAtkRange - mixValue;

		if (value > 0)
		{
			SetAttackRange(UnitBase.AttackRange(allAtkRange, value));
		}
		else
		{
			SetAttackRange(UnitBase.AttackRange(allAtkRange));
		}
	}

	protected void SetAttackRange(string atkRange)
	{
		m_valueText[3].text = atkRange;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.AtkRange, m_rankText[3]);
	}

	// 回復速度.
	protected void SetRecoverSpeed(int recSpeed)
	{
		SetRecoverSpeed(UnitBase.RecoverSpeed(recSpeed));
	}

	protected void SetRecoverSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allRecSpeed	= UnitBase.GetAllRecoverSpeed(mi, out mixValue, isAddMixBoost);
		int value		= allRecSpeed - mixValue;

		if (value > 0)
		{
			SetRecoverSpeed(UnitBase.RecoverSpeed(allRecSpeed, value));
		}
		else
		{
			SetRecoverSpeed(UnitBase.RecoverSpeed(allRecSpeed));
		}
	}

	protected void SetRecoverSpeed(string recSpeed)
	{
		m_valueText[4].text = recSpeed;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Recovery, m_rankText[4]);
	}

	// スタンHP.
	protected void SetStunHp(int stunHp)
	{
		// Hidden-page int setters write the bare number with ToString rather than through a
		// UnitBase formatter.
		SetStunHp(stunHp.ToString());
	}

	protected void SetStunHp(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allStunHp	= GetAllStunHp(mi, out mixValue, isAddMixBoost);
		int value		= allStunHp - mixValue;

		if (value > 0)
		{
			SetStunHp(UnitBase.StunHp(allStunHp, value));
		}
		else
		{
			SetStunHp(UnitBase.StunHp(allStunHp));
		}
	}

	protected void SetStunHp(string stunHp)
	{
		m_valueText[0].text = stunHp;
		// Stun HP is ranked under RankType.Max, the same type HiddenParameterGraphBase places
		// first in its display order.
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Max, m_rankText[0]);
	}

	// 物防.
	protected void SetDef(int def)
	{
		SetDef(def.ToString());
	}

	protected void SetDef(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allDef	= GetAllDefense(mi, out mixValue, isAddMixBoost);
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

	protected void SetDef(string def)
	{
		m_valueText[1].text = def;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Def, m_rankText[1]);

		// Defence shares slot 1 with attack, so the attack-count label set by SetAttackPower is
		// blanked here.
		if (m_attackCount != null)
		{
			m_attackCount.text = string.Empty;
		}
	}

	// 移動速度.
	protected void SetMoveSpeed(int moveSpeed)
	{
		SetMoveSpeed(moveSpeed.ToString());
	}

	protected void SetMoveSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allMoveSpeed= GetAllMoveSpeed(mi, out mixValue, isAddMixBoost);
		int value		= allMoveSpeed - mixValue;

		if (value > 0)
		{
			SetMoveSpeed(UnitBase.MoveSpeed(allMoveSpeed, value));
		}
		else
		{
			SetMoveSpeed(UnitBase.MoveSpeed(allMoveSpeed));
		}
	}

	protected void SetMoveSpeed(string moveSpeed)
	{
		m_valueText[2].text = moveSpeed;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.MoveSpeed, m_rankText[2]);
	}

	// 会心.
	protected void SetCritical(int critical)
	{
		SetCritical(critical.ToString());
	}

	protected void SetCritical(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allCritical	= GetAllCritical(mi, out mixValue, isAddMixBoost);
		int value		= allCritical - mixValue;

		if (value > 0)
		{
			SetCritical(UnitBase.Critical(allCritical, value));
		}
		else
		{
			SetCritical(UnitBase.Critical(allCritical));
		}
	}

	protected void SetCritical(string critical)
	{
		m_valueText[3].text = critical;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.Critical, m_rankText[3]);
	}

	// スタン攻撃値.
	protected void SetStunAtk(int stunAtk)
	{
		SetStunAtk(stunAtk.ToString());
	}

	protected void SetStunAtk(MemberInfo mi, bool isAddMixBoost = false)
	{
		int mixValue;
		int allStunAtk	= GetAllStunAttack(mi, out mixValue, isAddMixBoost);
		int value		= allStunAtk - mixValue;

		if (value > 0)
		{
			SetStunAtk(UnitBase.Stun(allStunAtk, value));
		}
		else
		{
			SetStunAtk(UnitBase.Stun(allStunAtk));
		}
	}

	protected void SetStunAtk(string stunAtk)
	{
		m_valueText[4].text = stunAtk;
		SetRankParameter(m_DoubleParamGraph, ParamRankList.RankType.StunAtk, m_rankText[4]);
	}

	/// <summary>
	/// ボーナス値を文字列に変換.
	/// </summary>
	/// <returns>The boost value string.</returns>
	/// <param name="value">Value.</param>
	private string CreateBoostValueString(int value, int valueMax)
	{
		// The prefix is an NGUI colour tag chosen by whether the boost has reached its limit.
		// Example: value 50 with limit 50 takes the first tag and yields tag plus "+50"; value 30
		// with the same limit takes the second tag.
		string boostValueString = (value >= valueMax) ? "[FFFF00]+" : "[00FF00]+"; // 頭に付ける + の色. [FF0000]赤 [00FF00]緑 [FFFF00]黄.
		boostValueString += value.ToString();

		return boostValueString;
	}

	/// <summary>
	/// ブーストパラメータを表示.
	/// </summary>
	/// <param name="mi"></param>
	protected void SetBoostGeneralParam(MemberInfo mi, bool hiddenParam)
	{
		// Each limit comes from the unit found by mi.unitId; every label compares one boost field
		// of mi with the limit returned for the index passed beside it.
		Unit unit = GlobalObject.instance.GetUnit(mi.unitId);

		// false fills the general slots in HP, attack, attack speed, range, recovery order; true
		// fills the hidden slots in stun HP, defence, move speed (Spd), critical, stun attack
		// order, matching the slot indices of the value setters.
		if (hiddenParam == false)
		{
			//変身キャラ用ブーストリミット適用：リミット値表示
			int dispHp = unit.GetLimitedBoostParam(0);
			int dispAtk = unit.GetLimitedBoostParam(1);
			int dispAsp = unit.GetLimitedBoostParam(4);
			int dispRng = unit.GetLimitedBoostParam(3);
			int dispRsp = unit.GetLimitedBoostParam(5);

			// 一般パラメータ.
			m_boostText[0].text	= CreateBoostValueString(mi.boost.Hp, dispHp);
			m_boostText[1].text	= CreateBoostValueString(mi.boost.Atk, dispAtk);
			m_boostText[2].text	= CreateBoostValueString(mi.boost.Asp, dispAsp);
			m_boostText[3].text	= CreateBoostValueString(mi.boost.Rng, dispRng);
			m_boostText[4].text	= CreateBoostValueString(mi.boost.Rsp, dispRsp);
		}
		else
		{
			//変身キャラ用ブーストリミット適用：リミット値表示
			int dispStunHp = unit.GetLimitedBoostParam(7);
			int dispDef = unit.GetLimitedBoostParam(2);
			int dispFeild = unit.GetLimitedBoostParam(6);
			int dispCritical = unit.GetLimitedBoostParam(9);
			int dispStunAtk = unit.GetLimitedBoostParam(8);

			// 応用パラメータ.
			m_boostText[0].text	= CreateBoostValueString(mi.boost.StunHp, dispStunHp);
			m_boostText[1].text	= CreateBoostValueString(mi.boost.Def, dispDef);
			m_boostText[2].text	= CreateBoostValueString(mi.boost.Spd, dispFeild);
			m_boostText[3].text	= CreateBoostValueString(mi.boost.Critical, dispCritical);
			m_boostText[4].text	= CreateBoostValueString(mi.boost.StunAtk, dispStunAtk);
		}		
	}

	/// <summary>
	/// パラメーターの値に付いてるTweenAlphaのEnabledを変更.
	/// </summary>
	/// <param name="flag"></param>
	protected void SetTweenAlphaEnabled( bool flag )
	{
		// パラメーターの数だけ回す.
		for( int i = 0; i < 5; i++ )
		{
			// 値にTweenAlphaが付いてるなら、Enabledを変更.
			var valueTw = m_valueText[i].GetComponent<TweenAlpha>();
			// GetComponent returns null when a label has no TweenAlpha, so such labels are
			// skipped; the first five entries of m_valueText and m_boostText must be assigned, or
			// the loop throws.
			if( valueTw != null ) valueTw.enabled = flag;

			// ブーストにTweenAlphaが付いてるなら、Enabledを変更.
			var boostTw = m_boostText[i].GetComponent<TweenAlpha>();
			if( boostTw != null ) boostTw.enabled = flag;
		}
	}
}
