/*
 * Maps a unit ID to a list of candidate unit IDs through two parallel lists, where degIds[i]
 * belongs to unitIds[i]. Find is a binary search, so unitIds must stay sorted in ascending order
 * and both lists must keep the same length.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 退化ツリーデータ
/// </summary>
public class DegeneracyTree
{
    public List<int> unitIds = new List<int>(); //!< ユニットIDリスト
    public List<Contents> degIds = new List<Contents>(); //!< 退化ID(キーはユニットID)リスト

    /// <summary>
    /// 退化ID探索
    /// </summary>
    /// <param name="unitId">ユニットID</param>
    /// <returns>退化対象候補ユニットIDリスト</returns>
    public List<int> Find( int unitId )
    {
        int num = unitIds.Count;
        // cen is the last index, or -1 for an empty list, so the loop never runs and an empty list
        // comes back.
        int cen = (num <= 0) ? -1 : num - 1;

        int lft = 0;
        int rgt = cen;
        while( lft <= rgt )
        {
            int cur = ( lft + rgt ) >> 1;
            // Midpoint by shift; for example lft 0 and rgt 6 give cur 3, and each miss discards
            // one half.
            if( unitId > unitIds[ cur ]    ) { lft = cur + 1; }
            else if( unitId < unitIds[ cur ] ) { rgt = cur - 1; }
            else                             { return degIds[ cur ].dat; }
        }
        // An unknown ID gives a new empty list rather than null; a hit returns the stored list
        // itself, so changing it changes the tree.
        return new List<int>();
    }

    /// <summary>
    /// 退化ID群管理クラス
    /// </summary>
    public class Contents
    {
        public List<int> dat = new List<int>();
        public Contents(){}
        public Contents( List<int> _dat ){ dat = new List<int>( _dat ); }
        public int this[ int indexer ] { get{ return dat[ indexer ]; } }
    }
}
