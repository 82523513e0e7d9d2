/*
 * Maps a unit ID to the ability IDs gained through evolution, using parallel lists where evoIds[i]
 * belongs to unitIds[i]. Find is a binary search, so unitIds must stay sorted in ascending order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 進化アビリティツリーデータ
/// </summary>
public class EvoAbilityTree
{
    public List<int> unitIds = new List<int>(); //!< ユニットIDリスト
    public List<Contents> evoIds = new List<Contents>();	//!< 進化によって獲得するアビリティID(キーはユニットID)リスト

	/// <summary>
	/// アビリティID探索
	/// </summary>
	/// <param name="unitId">ユニットID</param>
	/// <returns>アビリティIDリスト</returns>
	public List<int> Find( int unitId )
	{
		int num = unitIds.Count;
		// cen is the last index, or -1 when there are no IDs, so the loop is skipped.
		int cen = (num <= 0) ? -1 : num -1;

		int lft = 0;
		int rgt = cen;
		while( lft <= rgt )
		{
			int cur = ( lft + rgt ) >> 1;
			if( unitId > unitIds[ cur ]	) { lft = cur + 1; }
			else if( unitId < unitIds[ cur ] ) { rgt = cur - 1; }
			else							 { return evoIds[ cur ].dat; }
		}
		// An unknown ID gives a new empty list rather than null.
		return new List<int>();
	}

	static public string GetBinName() { return "&UnitDataBin/EvolutionAbilityTable"; }

    /// <summary>
    /// アビリティIDリスト管理クラス
    /// </summary>
    public class Contents
    {
        public List<int> dat = new List<int>();
        public Contents(){}
        public Contents( List<int> _dat ){ dat = new List<int>( _dat ); }
        public int this[ int indexer ] { get{ return dat[ indexer ]; } }
    }
}
