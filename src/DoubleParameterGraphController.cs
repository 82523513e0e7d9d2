/*
 * Drives a two-page stat panel for one member. SetUnit records the member, whether its unit can
 * battle and whether boosts are added, then resets to the general page. UpdateParameter hands the
 * member to the shared graph and fills the five value, rank and boost slots for the current page.
 * ChangeActive then toggles the page icons and decorations. SwitchParameter flips between the
 * general and hidden pages, re-runs both steps and plays a select sound; units that cannot battle
 * never leave the general page.
 */
using UnityEngine;

/// <summary>
/// 二重表示による能力値表示.
/// </summary>
public class DoubleParameterGraphController : DoubleParameterGraphControllerBase
{
	private DrawPhase m_phase;			// 表示中の項目.
	private MemberInfo m_member;		// 表示対象のメンバー.
	/// <summary>
	/// Set on each SetUnit from !unit.CanBattle. While true, SwitchParameter returns at once and
	/// ChangeActive disables both icon sets, the graph sprite, the change icon and the border.
	/// </summary>
	private bool m_material;			// 戦闘できないキャラかどうか.
	private bool m_isParamBoost;		// ブーストを加算するかどうか.

	/// <summary>
	/// キャラのステータスを更新.
	/// </summary>
	private void UpdateParameter()
	{
		Unit unit		= GlobalObject.instance.GetDoubleCharacterUnit(m_member);
		Chara.AssistParam assistParam = UnitBase.GetAssistParam(m_member);
		m_DoubleParamGraph.SetParam(m_phase == DrawPhase.Hidden);
		m_DoubleParamGraph.SetUnit(m_member, -1, false);
		m_DoubleParamGraph.SetAlterStatus(m_member, assistParam);

		// 表示された項目に応じてパラメーターを更新.
		if (m_phase == DrawPhase.General)
		{
			SetHp(m_member, m_isParamBoost);
			// Only the general page passes the unit's hit count, so the attack-count label can
			// show "xN"; on the hidden page SetDef blanks that label again.
			SetAttackPower(m_member, unit.hit, m_isParamBoost);
			SetAttackSpeed(m_member, m_isParamBoost);
			SetAttackRange(m_member, m_isParamBoost);
			SetRecoverSpeed(m_member, m_isParamBoost);

			// false selects the general boost labels and true the hidden ones, matching the page
			// just filled above.
			SetBoostGeneralParam(m_member, false);
		}
		else
		{
			SetStunHp(m_member, m_isParamBoost);
			SetDef(m_member, m_isParamBoost);
			SetMoveSpeed(m_member, m_isParamBoost);
			SetCritical(m_member, m_isParamBoost);
			SetStunAtk(m_member, m_isParamBoost);

			SetBoostGeneralParam(m_member, true);
		}
	}

	/// <summary>
	/// パラメータを任意の値でセットする.
	/// </summary>
	public void SetUnit(MemberInfo member, bool isParamBoost = false)
	{
		Unit unit = GlobalObject.instance.GetDoubleCharacterUnit(member);
		m_member = member;
		m_material = !unit.CanBattle;
		m_isParamBoost = isParamBoost;
		m_phase = DoubleParameterGraphControllerBase.DrawPhase.General;

		UpdateParameter();
		ChangeActive(m_phase);
		if (m_paramTextRoot)
		{
			m_paramTextRoot.SetActive(!m_material);
		}

		SetTweenAlphaEnabled(true);
	}

	/// <summary>
	/// 表示する情報を切り替える.
	/// </summary>
	private void SwitchParameter()
	{
		if (m_material)
		{
			return;
		}

		// 表示する項目が増えたら、DrawPhaseを修正すること.
		m_phase = (DrawPhase)Mathf.Repeat((float)m_phase + 1, (float)DrawPhase.Length);

		UpdateParameter();
		ChangeActive(m_phase);

		GlobalObject.instance.PlaySe(SeName.button_select);
		TweenAssistUtil.ResetParam(gameObject.name);
	}

	/// <summary>
	/// 現在の表示状態をステートに合わせて切り替える.
	/// </summary>
	private void ChangeActive(DrawPhase phase)
	{
		// 一般パラメータ.
		bool isGeneral = phase == DrawPhase.General;
		bool isActive = isGeneral && !m_material;
		// Both sprite arrays must hold at least five assigned entries, or this loop throws.
		for (int i = 0; i < 5; ++i)
		{
			m_paramSpriteFirst[i].enabled = isActive;
		}

		// 応用パラメータ.
		isActive = !isGeneral && !m_material;
		for (int i = 0; i < 5; ++i)
		{
			m_paramSpriteSecond[i].enabled = isActive;
		}

		if (m_parameterGraph)
		{
			m_parameterGraph.enabled = !m_material;
		}

		if (m_changeIcon)
		{
			m_changeIcon.enabled = !m_material;
		}

		if (m_border)
		{
			m_border.SetActive(!m_material);
		}
	}
}
