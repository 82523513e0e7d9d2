/*
 * Shows a member on the main-stat panel. The graph gets the member and its altered-status overlay
 * before the five stat labels are written, and each step uses the same isParamBoost flag.
 */
using UnityEngine;
using CYSAREX;

public class ParameterGraphController : ParameterGraphControllerBase
{
    public void SetUnit(MemberInfo member, bool isParamBoost = false)
    {
        var unit = GlobalObject.instance.GetDoubleCharacterUnit(member);
        var assistParam = GetAssistParam(member);

        m_ParamGraph.SetUnit(member, -1, isParamBoost);

        (m_ParamGraph as ParameterGraph).SetAlterStatus(member, assistParam);

        m_ParamGraph.SetEnable(true);

        SetHp(member, isParamBoost);
        // unit.hit is passed as the attack count shown beside the attack value.
        SetAttackPower(member, unit.hit, isParamBoost);
        SetAttackSpeed(member, isParamBoost);
        SetAttackRange(member, isParamBoost);
        SetRecoverSpeed(member, isParamBoost);
    }
}
