/*
 * Base for the main-stat radar graph. It sets the five-axis display order once (Hp, Atk, AtkSpeed,
 * AtkRange, Recovery) and then runs Initialize.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer))]
[Serializable]
public abstract class ParameterGraphBase : CommonParameterGraphBase
{
    private bool isInitialize = false;

    private void Awake()
    {
        InitParam();
    }

    public void InitParam()
    {
        // The flag makes repeat calls from Awake and SetUnit do nothing.
        if (isInitialize)
        {
            return;
        }

        isInitialize = true;

        IsHiddenParam = false;

        DISP_ORDER[0] = ParamRankList.RankType.Hp;
        DISP_ORDER[1] = ParamRankList.RankType.Atk;
        DISP_ORDER[2] = ParamRankList.RankType.AtkSpeed;
        DISP_ORDER[3] = ParamRankList.RankType.AtkRange;
        DISP_ORDER[4] = ParamRankList.RankType.Recovery;

        Initialize();
    }

    public override void SetUnit(MemberInfo member, int deckIndexId = -1, bool isParamBoost = false)
    {
        // Runs first so that a SetUnit arriving before Awake still finds the display order set.
        InitParam();
        base.SetUnit(member, deckIndexId, isParamBoost);
    }
}
