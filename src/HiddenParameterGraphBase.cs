/*
 * Sets up a radar graph for hidden stats: InitParam runs once, from Awake or from SetUnit,
 * switches the graph to hidden mode, fixes the five-axis display order and calls Initialize.
 */
using System;
using UnityEngine;

/// <summary>
/// 応用情報の表示.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[Serializable]
public abstract class HiddenParameterGraphBase : CommonParameterGraphBase
{
	#region variable
	// 初期化したかどうかのフラグ
	private bool m_isInitialize = false;

	#endregion //variable

	#region method
	private void Awake()
	{
		this.InitParam();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void InitParam()
	{
		// 初期化チェック
		if(this.m_isInitialize == true)
		{
			// Both Awake and SetUnit call InitParam, so the flag turns every call after the first
			// into a no-op.
			return;
		}

		this.m_isInitialize = true;

		// 応用パラメータの表示パラメータに切り替える
		this.IsHiddenParam = true;

		// 表示するパラメータの順番を決めておく
		this.DISP_ORDER[0] = ParamRankList.RankType.Max; // スタン回復
		this.DISP_ORDER[1] = ParamRankList.RankType.Def; // 物理防御力
		this.DISP_ORDER[2] = ParamRankList.RankType.MoveSpeed; // 移動速度
		this.DISP_ORDER[3] = ParamRankList.RankType.Critical; // 会心力
		this.DISP_ORDER[4] = ParamRankList.RankType.StunAtk; // スタン攻撃力

		this.Initialize();
	}

	public override void SetUnit(MemberInfo member, int deckIndexId, bool isParamBoost = false)
	{
		// 初期化しとく
		this.InitParam();

		base.SetUnit(member, deckIndexId, isParamBoost);
	}
	#endregion //method
}
