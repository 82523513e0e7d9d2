/*
 * Holds an enemySetId and a rate. Clone returns a memberwise copy, which copies both int fields
 * independently.
 */
using System;

using Constants = MapItem.Constants;

[Serializable]
public class EnemySet
{
	public int enemySetId;
	public int rate;
	public EnemySet()
	{
	}
	public EnemySet(int enemySetId,int rate)
	{
		this.enemySetId = enemySetId;
		this.rate = rate;
	}
	public EnemySet Clone()
	{
		var cln = (EnemySet)this.MemberwiseClone();
		return cln;
	}
}
