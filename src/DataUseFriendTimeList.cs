/*
 * A serializable data row holding a rank difference plus over and under values, all exposed
 * read-only. Clone makes a memberwise copy and then applies the base Copy to it.
 */
using UnityEngine;

[System.Serializable]
public class DataUseFriendTimeList : DataBaseFormat
{
	[SerializeField]
	private int m_RankDif;
	
	[SerializeField]
	private int m_OverValue;
	
	[SerializeField]
	private int m_UnderValue;

	public DataUseFriendTimeList( int id ) : base( id )
	{
	}
	
	public override DataBaseFormat Clone()
	{
		DataUseFriendTimeList uft = (DataUseFriendTimeList)MemberwiseClone();
		uft.Copy( this );
		return uft;
	}
	
	public int RankDifference { get{ return m_RankDif; } }
	public int OverValue { get{ return m_OverValue; } }
	public int UnderValue { get{ return m_UnderValue; } }
}
