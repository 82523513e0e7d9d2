using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Table of parameter thresholds, one for each rank from E to SSS.
/// </summary>
[System.Serializable]
public class DataParamRankList : DataBaseFormat
{
	/// <summary>
	/// Values index RankString and RankColor, so the three must stay the same length and order.
	/// </summary>
	public enum Rank
	{
		E = 0,	// F -> E
		D = 1,	// G -> D
		C = 2,	// H -> C
		B = 3,	// I -> B
		A = 4,	// J -> A

        APlus = 5,  // J+ -> A+
        S = 6,  // K -> S
        SPlus = 7,  // K+ -> S+
        SS = 8, // L -> SS
        SSS = 9,    // L+ -> SSS

        Max,
    }
    /// <summary>
    /// Equals Max; m_RankParam is filled to this length.
    /// </summary>
    public const int MAX_RANK = 10;

	public static readonly string[] RankString = 
	{
        "E",	// "F",	-> E
        "D",	// "G",	-> D
        "C",	// "H",	-> C
        "B",	// "I",	-> B
        "A",	// "J",	-> A
        "A+",   // "J+" -> A+
        "S",    // "K" -> S
        "S+",   // "K+" -> S+
        "SS", // "L" -> SS
        "SSS", // "L+" -> SSS
    };	

	public static readonly Color[] RankColor = 
	{
		Color.white,
		new Color(0.0f, 1.0f, 1.0f),
		Color.green,
		Color.yellow,
		new Color(1.0f, 0.5f, 0.0f),
        new Color(1.0f, 0.5f, 0.0f),
        Color.red,
        Color.red,
        Color.red,
        Color.red,
	};
	
	[SerializeField]
	private List<int> m_RankParam = new List<int>();
	
	public DataParamRankList( int id ) : base( id )
	{
		for( int i = 0 ; i < MAX_RANK ; i++ )
		{
			m_RankParam.Add( 0 );
		}
	}
	
	/// <summary>
	/// MemberwiseClone alone would share m_RankParam, so Copy is called on the clone afterwards.
	/// </summary>
	public override DataBaseFormat Clone()
	{
		DataParamRankList id = (DataParamRankList)MemberwiseClone();
		id.Copy( this );
		return id;
	}
	
	public List<int> ParamRankList
	{
		get{ return m_RankParam; }
		set{ m_RankParam = value; }
	}
}
