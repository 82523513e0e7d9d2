/*
 * Fixes which five stats the radar shows, choosing the normal or the hidden set. It makes sure
 * that this choice and Initialize happen once before the first SetUnit, whether Awake or SetUnit
 * comes first.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public abstract class DoubleParameterGraphBase : CommonParameterGraphBase
{
	bool m_isInitialize;
	void Awake()
	{
		InitParam();
	}

	public void InitParam()
	{
		// Only the first call sets the normal order, so a SetParam(true) made before it is reset
		// to the normal set.
		if(m_isInitialize == true)
		{
			return;
		}

		m_isInitialize = true;

		IsHiddenParam = false;
		SetParam(IsHiddenParam);
		Initialize();
	}

	public void SetParam(bool isHiddenParam)
	{
		IsHiddenParam = isHiddenParam;
		
		if(isHiddenParam == false)
		{
			DISP_ORDER[0] = ParamRankList.RankType.Hp;
			DISP_ORDER[1] = ParamRankList.RankType.Atk;
			DISP_ORDER[2] = ParamRankList.RankType.AtkSpeed;
			DISP_ORDER[3] = ParamRankList.RankType.AtkRange;
			DISP_ORDER[4] = ParamRankList.RankType.Recovery;
		}
		else
		{
			DISP_ORDER[0] = ParamRankList.RankType.Max;
			DISP_ORDER[1] = ParamRankList.RankType.Def;
			DISP_ORDER[2] = ParamRankList.RankType.MoveSpeed;
			DISP_ORDER[3] = ParamRankList.RankType.Critical;
			DISP_ORDER[4] = ParamRankList.RankType.StunAtk;
		}
	}

	public override void SetUnit(MemberInfo member, int deckIndexId, bool isParamBoost = false)
	{
		InitParam();
		base.SetUnit(member, deckIndexId, isParamBoost);
	}
}
