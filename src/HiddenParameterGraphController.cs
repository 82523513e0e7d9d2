/*
 * Fills the hidden-stat panel for one member: the graph gets the member and its assist-based
 * status band and is enabled, then the five hidden labels are written.
 */
using UnityEngine;

public class HiddenParameterGraphController : HiddenParameterGraphControllerBase
{
	/// <summary>
	///	ユニットをセット
	/// </summary>
	/// <param name="unit"></param>
	public void SetUnit(MemberInfo member, bool isParamBoost = false)
	{
		var unit = GlobalObject.instance.GetDoubleCharacterUnit(member);
		Chara.AssistParam assistParam = UnitBase.GetAssistParam(member);
		// m_ParamGraph must be a HiddenParameterGraph, since the cast on the next line gives null
		// otherwise.
		m_ParamGraph.SetUnit(member, -1, isParamBoost);
		(m_ParamGraph as HiddenParameterGraph).SetAlterStatus(member, assistParam);
		m_ParamGraph.SetEnable(true);

		SetStunHp(member, isParamBoost);
		SetDef(member, isParamBoost);
		SetMoveSpeed(member, isParamBoost);
		SetCritical(member, isParamBoost);
		SetStunAtk(member, isParamBoost);
	}
}
