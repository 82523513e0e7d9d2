/*
 * Holds the upper limits for unit parameters and maps each parameter-boost type to its limit, so
 * code that caps a boosted stat reads one table instead of naming each constant.
 */
using UnityEngine;
using System;

public static class ConstParam
{
    // マスタデータ参照分の定数 //

    #region パラメータ上限
    public const int MaxUnitHp            = 99999;
    public const int MaxUnitAttack        = 99999;
    public const int MaxUnitDefense       = 9999;
    public const int MaxUnitRange         = 9;
    public const int MaxUnitAttackSpeed   = 19;
    public const int MaxUnitRecover       = 9999;
    public const int MaxUnitMoveSpeed     = 9;
    public const int MaxUnitStunHp        = 9999;
    public const int MaxUnitStunAttack    = 9999;
    public const int MaxUnitCritical      = 100;

    /// <summary>
    /// Looks up the cap with a switch on the boost type; for example Power returns 99999 and Range
    /// returns 9.
    /// </summary>
    public static int GetMaxUnitParam(ParameterBoostData.ParameterType type)
    {
        switch (type)
        {
            case ParameterBoostData.ParameterType.HP:               return MaxUnitHp;
            case ParameterBoostData.ParameterType.Power:            return MaxUnitAttack;
            case ParameterBoostData.ParameterType.Defence:          return MaxUnitDefense;
            case ParameterBoostData.ParameterType.Range:            return MaxUnitRange;
            case ParameterBoostData.ParameterType.AttackSpeed:      return MaxUnitAttackSpeed;
            case ParameterBoostData.ParameterType.RecoverySpeed:    return MaxUnitRecover;
            case ParameterBoostData.ParameterType.Speed:            return MaxUnitMoveSpeed;
            case ParameterBoostData.ParameterType.StunHP:           return MaxUnitStunHp;
            case ParameterBoostData.ParameterType.StunPower:        return MaxUnitStunAttack;
            case ParameterBoostData.ParameterType.Critical:         return MaxUnitCritical;
        }

        // A type with no case falls through to 0, so a caller clamping to this result would bring
        // that parameter down to zero.
        return 0;
    }
    #endregion
}
