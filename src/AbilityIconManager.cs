/*
 * Fills a fixed array of AbilityIcon slots from one member. It first resolves the unit, switching
 * to the sub unit's id for a double-character sub. It then shows that unit's first abilityCount
 * abilities, marking each learned or not from the member's abilityLevel, and ejects the remaining
 * slots. In the after-evolution phase it also shifts itself sideways so fewer icons stay aligned.
 * The once flag is passed on to every filled icon.
 */
using UnityEngine;

public class AbilityIconManager : MonoBehaviour 
{
	/// <summary>
	/// Set on each update; subclasses use it to size their collider and to limit which icons can be
	/// selected.
	/// </summary>
	protected int AbilityCount { get; set; }

	#region SerializeField
	// アイコンを表示させるオブジェクト
	[SerializeField] 
	protected AbilityIcon[] m_AbilityIcons;
	#endregion

	#region user method
	#region cs method
	
	private UnitEvoDetail.EvoPhase m_evoPhase;

	public void SetOnce( bool flg )
	{
		once = flg;
	}

	public void SetMember( MemberInfo memberInfo, float alpha = 1f )
	{
		OnUpdate( memberInfo, alpha );
	}
	
	/// <summary>
	/// アビリティセットの更新処理
	/// </summary>
	private void OnUpdate( MemberInfo baseMemberInfo, float alpha = 1f )
	{
		GlobalObject global = GlobalObject.instance;

		// 変更される前のメモリを使用すると値の参照が変更されてしまうので
		// 値のコピーを取得する
		MemberInfo memberInfo = baseMemberInfo.Clone();

		// アビリティを表示する
		if( baseMemberInfo.IsDoubleCharacterSub() )
		{
			// サブ側の場合、ユニットデータベースからサブ側のIDを取得する
			Unit unitRO = global.GetUnitFromPairId( memberInfo.unitId );
			// Only the cloned copy gets the paired unit's id and a cleared selfPairId;
			// baseMemberInfo is unchanged.
			memberInfo.unitId = unitRO.id;
			memberInfo.selfPairId = 0;
		}

		// メモリでユニットデータを取得
		Unit unit = global.GetUnit( memberInfo.unitId );

		// 設定されているアビリティの数
		AbilityCount = unit.abilityCount;

		AbilitySkill skill;

		// Slot i counts as learned when abilityLevel > i. For example, abilityLevel 2 marks slots
		// 0 and 1 as learned and slot 2 as not learned.
		for( int i = 0; i < AbilityCount; i++ )
		{
			skill = global.GetAbilitySkill( unit.abilityID[i] );

			// SetOnce comes before SetAbility, because SetAbility reads the flag.
			this[i].SetOnce( once );
			this[i].SetAbility( skill, memberInfo.abilityLevel > i, alpha );
		}

		// 足りない分はアイコンの状態をリセットする
		for (int i = AbilityCount; i < IconCount; i++) 
		{
			this[i].Eject();
		}

		AdjustPosition();
	}

	private void AdjustPosition()
	{
		if( m_evoPhase != UnitEvoDetail.EvoPhase.AfterEvo )
		{
			return;
		}

		GameObject go = this.gameObject;
		if( go != null )
		{
			Vector3 pos = go.transform.localPosition;
			// With IconCount 5 and AbilityCount 3, x = -220 + 2 × 45 = -130.
			pos.x = -220f + ( IconCount - AbilityCount ) * 60f * 0.75f;
			go.transform.localPosition = pos;
		}
	}

	public void SetEvolutionPhase( UnitEvoDetail.EvoPhase phase )
	{
		// Setting the phase repositions at once, using the AbilityCount from the last update.
		m_evoPhase = phase;
		AdjustPosition();
	}
	
	#endregion
	#endregion
	
	
	#region attribute
	// 保持しているアイコンの数
	protected int IconCount
	{
		get{ return m_AbilityIcons.Length; }
	}
	#endregion
	
	#region array indexer
	/// <summary>
	/// オブジェクトの配列のインデクサー
	/// </summary>
	protected AbilityIcon this[int indexer]
	{
		get { return m_AbilityIcons[indexer]; }
	}
	#endregion


	private bool once = false;

}// ClsEnd
